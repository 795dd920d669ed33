// Stand-in for Unity's engine API: ScriptableObject, a data object outside the scene (data tables).
using System;
using System.Reflection;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var created = (ScriptableObject)Activator.CreateInstance(type, true);
			SerializedFields.FillNulls(created);
			created.Wake();
			return created;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		// Awake and OnEnable, as Unity calls them when the object is made or loaded.
		internal void Wake()
		{
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				MethodInfo method = Messages.Find(GetType(), message, null);
				if (method != null)
					Messages.Invoke(this, method, null);
			}
		}
	}
}
