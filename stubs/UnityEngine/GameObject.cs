// Stand-in for Unity's engine API: GameObject, a node of the scene that holds components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// Active in hierarchy as last announced to the components.
		internal bool m_ActiveNow;
		// False for prefab templates and for clones still being built.
		internal bool m_InScene;
		internal bool m_Destroying;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
			RefreshActive();
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			RefreshActive();
			foreach (Type type in components)
				AddComponent(type);
		}

		GameObject(string name, bool inScene)
		{
			m_Name = name;
			m_InScene = inScene;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.s_Objects.Add(this);
		}

		// A game object outside the scene: it stays inactive in hierarchy and its scripts do not wake.
		internal static GameObject CreateOffScene(string name)
		{
			return new GameObject(name, false);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any string is kept as the tag here; Unity throws when the tag is not defined in its tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_ActiveNow; }
		}

		public void SetActive(bool value)
		{
			m_ActiveSelf = value;
			RefreshActive();
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public ParticleEmitter particleEmitter
		{
			get { return GetComponent<ParticleEmitter>(); }
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType != null)
				foreach (Type required in RequireComponent.TypesFor(componentType))
					if ((object)GetComponent(required) == null)
						AddComponent(required);
			Component component = Attach(componentType);
			if ((object)component != null && m_ActiveNow)
				component.OnActiveChanged(true);
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Adds the components that those present require and lack, without waking them.
		internal void AttachRequired()
		{
			foreach (Component component in m_Components.ToArray())
				foreach (Type required in RequireComponent.TypesFor(component.GetType()))
					if ((object)GetComponent(required) == null)
						Attach(required);
		}

		// Adds a component without waking it; the caller announces the active state.
		internal Component Attach(Type type)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.");
				return null;
			}
			if (type == typeof(Transform))
				return m_Transform;
			var component = (Component)Activator.CreateInstance(type, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			SerializedFields.FillNulls(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in m_Components)
				if (type.IsInstanceOfType(component))
					return component;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			var found = new List<Component>();
			AddComponentsOf(type, found);
			return found.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			Component[] found = GetComponentsInChildren(type, includeInactive);
			return found.Length > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		// Depth first, this object first; inactive objects only when asked.
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			CollectInChildren(type, IsActiveChain(), includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.IsActiveChain())
					continue;
				Component component = t.m_GameObject.GetComponent(type);
				if ((object)component != null)
					return component;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		void AddComponentsOf(Type type, List<Component> found)
		{
			foreach (Component component in m_Components)
				if (type.IsInstanceOfType(component))
					found.Add(component);
		}

		void CollectInChildren(Type type, bool active, bool includeInactive, List<Component> found)
		{
			if (active || includeInactive)
				AddComponentsOf(type, found);
			foreach (Transform child in m_Transform.m_Children)
			{
				bool childActive = active && child.m_GameObject.m_ActiveSelf;
				if (childActive || includeInactive)
					child.m_GameObject.CollectInChildren(type, childActive, includeInactive, found);
			}
		}

		// activeSelf up the parent chain; unlike activeInHierarchy it holds for prefab templates too.
		bool IsActiveChain()
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				if (!t.m_GameObject.m_ActiveSelf)
					return false;
			return true;
		}

		static T[] Cast<T>(Component[] components)
		{
			var result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
				result[i] = (T)(object)components[i];
			return result;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = Messages.Deliver(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				received |= Messages.Deliver(t.m_GameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object value)
		{
			bool received = Messages.Deliver(this, methodName, value);
			foreach (Transform child in m_Transform.m_Children.ToArray())
				received |= child.m_GameObject.Broadcast(methodName, value);
			return received;
		}

		// Works out active-in-hierarchy again here and, where it changed, below; then tells the
		// components of each object whose state changed, parents first.
		internal void RefreshActive()
		{
			var changed = new List<GameObject>();
			CollectChanges(changed);
			foreach (GameObject go in changed)
			{
				bool now = go.m_ActiveNow;
				foreach (Component component in go.m_Components.ToArray())
				{
					// A callback may have flipped the state again; that call has told the rest.
					if (go.m_ActiveNow != now)
						break;
					if (IsAlive(component))
						component.OnActiveChanged(now);
				}
			}
		}

		void CollectChanges(List<GameObject> changed)
		{
			Transform parent = m_Transform.m_Parent;
			bool now = m_InScene && m_ActiveSelf && !m_Destroying
				&& ((object)parent == null || parent.m_GameObject.m_ActiveNow);
			if (now == m_ActiveNow)
				return;
			m_ActiveNow = now;
			changed.Add(this);
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.CollectChanges(changed);
		}

		internal void SetInScene(bool inScene)
		{
			m_InScene = inScene;
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.SetInScene(inScene);
		}

		// Finds an active object by name, or by a path such as "Game/CATHOUSE" ("/" first: from a root).
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			foreach (GameObject go in Engine.s_Objects)
				if (go.m_ActiveNow && go.m_Name == parts[parts.Length - 1] && go.MatchesPath(parts, fromRoot))
					return go;
			return null;
		}

		bool MatchesPath(string[] parts, bool fromRoot)
		{
			Transform t = m_Transform.m_Parent;
			for (int i = parts.Length - 2; i >= 0; i--, t = t.m_Parent)
				if ((object)t == null || t.m_GameObject.m_Name != parts[i])
					return false;
			return !fromRoot || (object)t == null;
		}

		/// <summary>
		/// So a tag that is not defined gives null here rather than Unity's exception.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (GameObject go in Engine.s_Objects)
				if (go.m_ActiveNow && go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}
	}
}
