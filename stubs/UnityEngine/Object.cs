// Stand-in for Unity's engine API: Object, the base of everything the engine keeps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_LastInstanceID;

		int m_InstanceID;
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get
			{
				Component component = this as Component;
				if ((object)component != null && (object)component.m_GameObject != null)
					return component.m_GameObject.m_Name;
				return m_Name;
			}
			set
			{
				Component component = this as Component;
				if ((object)component != null && (object)component.m_GameObject != null)
					component.m_GameObject.m_Name = value;
				else
					m_Name = value;
			}
		}

		public int GetInstanceID()
		{
			if (m_InstanceID == 0)
				m_InstanceID = ++s_LastInstanceID;
			return m_InstanceID;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public override bool Equals(object other)
		{
			Object otherObject = other as Object;
			if ((object)otherObject == null && (object)other != null)
				return false;
			return Same(this, otherObject);
		}

		public override string ToString()
		{
			return IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";
		}

		// Unity's rule: a destroyed object counts as null.
		internal static bool IsAlive(Object obj)
		{
			return (object)obj != null && !obj.m_Destroyed;
		}

		static bool Same(Object x, Object y)
		{
			bool xNull = !IsAlive(x);
			bool yNull = !IsAlive(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y)
		{
			return Same(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !Same(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return IsAlive(exists);
		}

		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)ObjectCloner.Clone(original);
		}

		// Takes effect at the end of the frame, or t seconds from now.
		public static void Destroy(Object obj, float t = 0f)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj, false);
		}

		// There is only one scene and it is never unloaded.
		public static void DontDestroyOnLoad(Object target)
		{
			var component = target as Component;
			// This stub takes a child game object without checking it. Unity warns that only root
			// game objects are kept across loads.
			Engine.s_KeptOnLoad.Add(component != null ? (Object)component.gameObject : target);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// The live objects and components of active game objects in the scene.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.s_Objects)
			{
				if (!go.m_ActiveNow)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component component in go.m_Components)
					if (type.IsInstanceOfType(component) && IsAlive(component))
						found.Add(component);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			var result = new T[found.Length];
			Array.Copy(found, result, found.Length);
			return result;
		}
	}
}
