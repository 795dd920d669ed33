// Stand-in for Unity's engine API: Engine, the frame loop that the player and the tests step
// (not Unity's API; the hook that stands in for the engine's main loop).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Engine
	{
		internal sealed class Invocation
		{
			internal readonly MonoBehaviour Owner;
			internal readonly string Method;
			internal float Time;
			internal readonly float Repeat;

			internal Invocation(MonoBehaviour owner, string method, float time, float repeat)
			{
				Owner = owner;
				Method = method;
				Time = time;
				Repeat = repeat;
			}
		}

		// Every game object that is not destroyed, prefab templates included, in creation order.
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		// Scripts that have had Awake and are not destroyed.
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();
		static string s_AssetsRoot;
		static string s_PendingLevel;
		internal static readonly HashSet<Object> s_KeptOnLoad = new HashSet<Object>();

		// Builds the scene of the given name: set by the player, which holds the scenes.
		public static Action<string> LevelLoader { get; set; }

		// After Time advances: Input takes the player's events, animations and sounds advance.
		internal static event Action BeforeUpdate;
		// After the WaitForEndOfFrame coroutines: per-frame input and GUI state is cleared.
		internal static event Action EndOfFrame;
		// At the end of Reset: pending input and other held state is dropped.
		internal static event Action Resetting;

		// Slack for comparing due times with Time.time, which adds up float steps.
		internal const float TimeSlack = 0.0001f;

		// Time.deltaTime of each frame before the time scale.
		public static float FrameStep { get; set; } = 1f / 30f;

		// The folder that holds Resources/: by default the nearest folder named Assets found
		// walking up from the current directory, then from the application's base directory.
		public static string AssetsRoot
		{
			get
			{
				if (s_AssetsRoot == null)
				{
					s_AssetsRoot = FindAssets(Directory.GetCurrentDirectory())
						?? FindAssets(AppDomain.CurrentDomain.BaseDirectory)
						?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
				}
				return s_AssetsRoot;
			}
			set
			{
				s_AssetsRoot = value;
				Resources.ClearCache();
			}
		}

		static string FindAssets(string start)
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				if (dir.Name == "Assets")
					return dir.FullName;
				string inside = Path.Combine(dir.FullName, "Assets");
				if (Directory.Exists(inside))
					return inside;
			}
			return null;
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		// Runs as many frames as cover the given seconds at FrameStep.
		public static void RunFor(float seconds)
		{
			Run((int)Math.Ceiling(seconds / FrameStep - 0.0001f));
		}

		public static void Step()
		{
			Time.frameCount++;
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += FrameStep;
			BeforeUpdate?.Invoke();

			foreach (MonoBehaviour script in s_Behaviours.ToArray())
			{
				if (script.m_EnabledNow && !script.m_Started)
				{
					script.m_Started = true;
					script.Send("Start");
				}
			}
			RunFixedUpdates();
			SendToStarted("Update");
			ResumeCoroutines(false);
			RunInvokes();
			SendToStarted("LateUpdate");
			SendToStarted("OnGUI");
			ResumeCoroutines(true);
			EndOfFrame?.Invoke();
			DestroyPending();
			if (s_PendingLevel != null)
				LoadPendingLevel();
		}

		internal static void LoadLevel(string name)
		{
			s_PendingLevel = name;
		}

		// Unity's level load: every scene object but those kept by DontDestroyOnLoad goes, then
		// the level is built.
		static void LoadPendingLevel()
		{
			string name = s_PendingLevel;
			s_PendingLevel = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (Object.IsAlive(go) && go.m_InScene && (object)go.m_Transform.m_Parent == null && !s_KeptOnLoad.Contains(go))
					DestroyNow(go, false);
			Application.loadedLevelName = name;
			LevelLoader?.Invoke(name);
		}

		static void SendToStarted(string message)
		{
			foreach (MonoBehaviour script in s_Behaviours.ToArray())
				if (script.m_EnabledNow && script.m_Started)
					script.Send(message);
		}

		// FixedUpdate as often as whole fixed steps fit into the scaled time passed.
		static void RunFixedUpdates()
		{
			float time = Time.time;
			float deltaTime = Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= time + TimeSlack)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				SendToStarted("FixedUpdate");
			}
			Time.time = time;
			Time.deltaTime = deltaTime;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in s_Coroutines.ToArray())
				if (coroutine.IsDue(endOfFrame))
					coroutine.Resume();
		}

		static void RunInvokes()
		{
			foreach (Invocation invoke in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(invoke) || Time.time + TimeSlack < invoke.Time)
					continue;
				if (invoke.Repeat > 0f)
					invoke.Time += invoke.Repeat;
				else
					s_Invokes.Remove(invoke);
				invoke.Owner.Send(invoke.Method);
			}
		}

		// Sends OnApplicationQuit to the scripts of active objects.
		public static void Quit()
		{
			SendToActive("OnApplicationQuit", null);
		}

		// Sends OnApplicationPause(paused) to the scripts of active objects.
		public static void Pause(bool paused)
		{
			SendToActive("OnApplicationPause", paused);
		}

		static void SendToActive(string message, object value)
		{
			foreach (MonoBehaviour script in s_Behaviours.ToArray())
				if (Object.IsAlive(script) && script.m_GameObject.m_ActiveNow)
					script.Send(message, value);
		}

		// Destroys every object at once and clears time and all pending work.
		public static void Reset()
		{
			// OnDestroy may make new objects; destroy those too.
			for (int round = 0; round < 10 && s_Objects.Count > 0; round++)
				foreach (GameObject go in s_Objects.ToArray())
					if (Object.IsAlive(go) && (object)go.m_Transform.m_Parent == null)
						DestroyNow(go, true);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_TimedDestroy.Clear();
			s_KeptOnLoad.Clear();
			s_PendingLevel = null;
			Resources.ClearCache();
			Time.Reset();
			Resetting?.Invoke();
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (!Object.IsAlive(obj))
				return;
			if (t > 0f)
				s_TimedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!s_PendingDestroy.Exists(pending => ReferenceEquals(pending, obj)))
				s_PendingDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			for (int i = 0; i < s_TimedDestroy.Count; i++)
			{
				if (Time.time + TimeSlack >= s_TimedDestroy[i].Value)
				{
					s_PendingDestroy.Add(s_TimedDestroy[i].Key);
					s_TimedDestroy.RemoveAt(i--);
				}
			}
			// OnDestroy may destroy more; those go in this frame too.
			while (s_PendingDestroy.Count > 0)
			{
				Object obj = s_PendingDestroy[0];
				s_PendingDestroy.RemoveAt(0);
				DestroyNow(obj, false);
			}
		}

		internal static void DestroyNow(Object obj, bool evenAssets)
		{
			if (!Object.IsAlive(obj))
				return;
			var go = obj as GameObject;
			var component = obj as Component;
			GameObject owner = go ?? component?.m_GameObject;
			if (!evenAssets && (object)owner != null && !owner.m_InScene)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if ((object)go != null)
			{
				DestroyGameObject(go);
			}
			else if (component is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			}
			else if ((object)owner != null)
			{
				var script = component as MonoBehaviour;
				if ((object)script != null)
					script.m_Dying = true;
				if (owner.m_ActiveNow)
					component.OnActiveChanged(false);
				script?.Die();
				owner.m_Components.Remove(component);
				component.m_Destroyed = true;
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		// OnDisable for the whole tree first, then OnDestroy, parents before children.
		static void DestroyGameObject(GameObject go)
		{
			MarkDestroying(go);
			go.RefreshActive();
			Dispose(go);
			Transform parent = go.m_Transform.m_Parent;
			if ((object)parent != null)
			{
				parent.m_Children.RemoveAll(child => ReferenceEquals(child, go.m_Transform));
				go.m_Transform.m_Parent = null;
			}
			go.m_Destroyed = true;
		}

		static void MarkDestroying(GameObject go)
		{
			go.m_Destroying = true;
			foreach (Transform child in go.m_Transform.m_Children)
				MarkDestroying(child.m_GameObject);
		}

		static void Dispose(GameObject go)
		{
			foreach (Component component in go.m_Components.ToArray())
			{
				(component as MonoBehaviour)?.Die();
				component.m_Destroyed = true;
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				Dispose(child.m_GameObject);
				child.m_GameObject.m_Destroyed = true;
			}
			s_Objects.Remove(go);
		}
	}
}
