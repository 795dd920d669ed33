// Stand-in for Unity's engine API: builds prefab templates and data objects from the JSON files under
// Assets/Resources. A prefab: { "name", "active", "position", "rotation", "scale", "tag", "layer",
// "components": [ { "type", "enabled", "fields" } ], "children": [ ... ] }; a data object:
// { "type", "fields" }. Field values: numbers, strings, booleans, enums by name, vectors and colours
// as arrays, arrays, lists, objects for [Serializable] classes and engine objects,
// { "ref": "A/B" } for an object inside the same prefab, { "asset": "Prefabs/X" } for another file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static bool s_LoadedGameAssemblies;

		// Reads the file; remember gets the result before its fields are set, so that files that
		// refer to each other resolve.
		internal static Object Load(string file, string name, Action<Object> remember)
		{
			JObject json;
			try
			{
				json = JObject.Parse(File.ReadAllText(file));
			}
			catch (JsonException e)
			{
				Debug.LogError("Resources: " + file + ": " + e.Message);
				return null;
			}
			if (json["components"] == null && json["children"] == null && json["type"] != null)
				return LoadData(json, name, remember);
			return LoadPrefab(json, name, remember);
		}

		static Object LoadData(JObject json, string name, Action<Object> remember)
		{
			string typeName = (string)json["type"];
			Type type = FindType(typeName);
			if (type == null || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Resources: no data type '" + typeName + "' for " + name + ".");
				return null;
			}
			var data = (Object)SerializedFields.Create(type);
			data.m_Name = name;
			remember(data);
			if (json["fields"] is JObject fields)
				SetMembers(data, fields, null, false);
			SerializedFields.FillNulls(data);
			(data as ScriptableObject)?.Wake();
			return data;
		}

		// Components are added in order, then fields are set, so a ref may point anywhere in the tree.
		static GameObject LoadPrefab(JObject json, string name, Action<Object> remember)
		{
			var fieldsOf = new List<KeyValuePair<Component, JObject>>();
			GameObject root = Build(json, name, null, fieldsOf);
			remember(root);
			foreach (KeyValuePair<Component, JObject> pair in fieldsOf)
			{
				SetMembers(pair.Key, pair.Value, root, false);
				SerializedFields.FillNulls(pair.Key);
			}
			return root;
		}

		static GameObject Build(JObject node, string defaultName, Transform parent, List<KeyValuePair<Component, JObject>> fieldsOf)
		{
			GameObject go = GameObject.CreateOffScene((string)node["name"] ?? defaultName);
			go.m_ActiveSelf = (bool?)node["active"] ?? true;
			if (node["tag"] != null)
				go.tag = (string)node["tag"];
			if (node["layer"] != null)
				go.layer = (int)node["layer"];
			Transform transform = go.m_Transform;
			if (node["position"] != null)
				transform.localPosition = (Vector3)Read(node["position"], typeof(Vector3), null);
			if (node["rotation"] != null)
				transform.localRotation = (Quaternion)Read(node["rotation"], typeof(Quaternion), null);
			if (node["scale"] != null)
				transform.localScale = (Vector3)Read(node["scale"], typeof(Vector3), null);
			transform.AttachTo(parent);

			foreach (JToken entry in node["components"] ?? new JArray())
			{
				string typeName = (string)entry["type"];
				Type type = FindType(typeName);
				if (type == null || !typeof(Component).IsAssignableFrom(type))
				{
					Debug.LogError("Resources: no component type '" + typeName + "' on " + go.m_Name + ".");
					// This stub skips a component whose type cannot be found and logs an error.
					// Unity is different: it keeps an empty entry in its place and warns that the
					// referenced script is missing.
					continue;
				}
				Component component = go.Attach(type);
				if ((object)component == null)
					continue;
				if (entry["enabled"] != null && component is Behaviour behaviour)
					behaviour.m_Enabled = (bool)entry["enabled"];
				if (entry["fields"] is JObject fields)
					fieldsOf.Add(new KeyValuePair<Component, JObject>(component, fields));
			}
			go.AttachRequired();
			foreach (JToken child in node["children"] ?? new JArray())
				Build((JObject)child, "GameObject", transform, fieldsOf);
			return go;
		}

		// Sets each member on a serialized field of that name, else on a property with a setter.
		static void SetMembers(object target, JObject members, GameObject root, bool skipType)
		{
			Type type = target.GetType();
			foreach (JProperty member in members.Properties())
			{
				if (skipType && member.Name == "type")
					continue;
				try
				{
					FieldInfo field = SerializedFields.Find(type, member.Name);
					// Falling back to a property setter goes beyond Unity, whose serializer writes
					// fields only and never calls property setters.
					PropertyInfo property = field == null ? FindProperty(type, member.Name) : null;
					if (field != null)
						field.SetValue(target, Read(member.Value, field.FieldType, root));
					else if (property != null)
						property.SetValue(target, Read(member.Value, property.PropertyType, root), null);
					else
						Debug.LogError("Resources: " + type.Name + " has no field or settable property '" + member.Name + "'.");
				}
				catch (Exception e)
				{
					Debug.LogError("Resources: " + type.Name + "." + member.Name + ": " + e.Message);
				}
			}
		}

		static PropertyInfo FindProperty(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (PropertyInfo property in t.GetProperties(Declared))
					if (property.Name == name && property.CanWrite && property.GetIndexParameters().Length == 0)
						return property;
			return null;
		}

		static object Read(JToken token, Type type, GameObject root)
		{
			if (token.Type == JTokenType.Null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			var obj = token as JObject;
			var array = token as JArray;
			if (obj != null && typeof(Object).IsAssignableFrom(type))
			{
				if (obj["ref"] != null)
					return Resolve(root, (string)obj["ref"], type);
				if (obj["asset"] != null)
					return Resources.Load((string)obj["asset"], type);
				return MakeObject(obj, type, root);
			}
			if (type == typeof(string))
				return token is JValue text ? Convert.ToString(text.Value, CultureInfo.InvariantCulture) : token.ToString();
			if (type.IsEnum)
				return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (long)token);
			if (type.IsPrimitive)
				return Convert.ChangeType(((JValue)token).Value, type, CultureInfo.InvariantCulture);
			if (array != null)
			{
				if (type.IsArray)
				{
					Type element = type.GetElementType();
					Array result = Array.CreateInstance(element, array.Count);
					for (int i = 0; i < array.Count; i++)
						result.SetValue(Read(array[i], element, root), i);
					return result;
				}
				if (SerializedFields.IsList(type))
				{
					Type element = type.GetGenericArguments()[0];
					var list = (IList)Activator.CreateInstance(type);
					foreach (JToken item in array)
						list.Add(Read(item, element, root));
					return list;
				}
				if (type == typeof(Quaternion) && array.Count == 3)
					return Quaternion.Euler((float)array[0], (float)array[1], (float)array[2]);
				return Construct(type, array, root);
			}
			if (obj != null)
			{
				object made = SerializedFields.Create(type);
				SetMembers(made, obj, root, false);
				return made;
			}
			throw new FormatException("cannot read " + token.ToString(Formatting.None) + " as " + type.Name);
		}

		// A value such as Vector3 or Color from an array: the constructor taking that many values.
		static object Construct(Type type, JArray values, GameObject root)
		{
			foreach (ConstructorInfo constructor in type.GetConstructors())
			{
				ParameterInfo[] parameters = constructor.GetParameters();
				if (parameters.Length != values.Count)
					continue;
				var arguments = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
					arguments[i] = Read(values[i], parameters[i].ParameterType, root);
				return constructor.Invoke(arguments);
			}
			throw new FormatException(type.Name + " has no constructor taking " + values.Count + " values");
		}

		// An engine object written out in place (an AnimationClip, a Material, ...); "type" may name a subclass.
		static Object MakeObject(JObject members, Type type, GameObject root)
		{
			Type actual = members["type"] != null ? FindType((string)members["type"]) : type;
			if (actual == null || !type.IsAssignableFrom(actual) || actual.IsAbstract
				|| typeof(Component).IsAssignableFrom(actual) || actual == typeof(GameObject))
				throw new FormatException("cannot make a " + type.Name + " from " + members.ToString(Formatting.None) + " (use ref or asset)");
			var made = (Object)SerializedFields.Create(actual);
			if (made.m_Name == null)
				made.m_Name = "";
			SetMembers(made, members, root, true);
			SerializedFields.FillNulls(made);
			return made;
		}

		// A path inside the prefab, from its root ("" is the root itself).
		static Object Resolve(GameObject root, string path, Type type)
		{
			if ((object)root == null)
				throw new FormatException("a ref is only possible inside a prefab");
			Transform found = path.Length == 0 ? root.m_Transform : root.m_Transform.Find(path);
			if ((object)found == null)
				throw new FormatException("no object at '" + path + "' in " + root.m_Name);
			if (type.IsAssignableFrom(typeof(GameObject)))
				return found.m_GameObject;
			Component component = found.m_GameObject.GetComponent(type);
			if ((object)component == null)
				throw new FormatException("no " + type.Name + " on '" + path + "' in " + root.m_Name);
			return component;
		}

		// A type by full or plain name in the loaded assemblies; the game's own first when names clash.
		internal static Type FindType(string name)
		{
			Type type;
			if (name == null)
				return null;
			if (s_Types.TryGetValue(name, out type))
				return type;
			type = Search(name);
			if (type == null && !s_LoadedGameAssemblies)
			{
				s_LoadedGameAssemblies = true;
				foreach (string assembly in new[] { "Assembly-CSharp", "Plugins" })
				{
					try
					{
						Assembly.Load(assembly);
					}
					catch (IOException)
					{
					}
				}
				type = Search(name);
			}
			if (type != null)
				s_Types[name] = type;
			return type;
		}

		static Type Search(string name)
		{
			var byName = new List<Type>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic || IsFramework(assembly.GetName().Name))
					continue;
				foreach (Type type in TypesOf(assembly))
				{
					if (type.FullName != null && type.FullName.Replace('+', '.') == name.Replace('+', '.'))
						return type;
					if (type.Name == name)
						byName.Add(type);
				}
			}
			return byName.OrderBy(type => type.Assembly.GetName().Name == "Assembly-CSharp" ? 0 : 1).FirstOrDefault();
		}

		static IEnumerable<Type> TypesOf(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(type => type != null);
			}
		}

		static bool IsFramework(string assembly)
		{
			foreach (string prefix in new[] { "System", "mscorlib", "Microsoft.", "Mono.", "netstandard", "Newtonsoft.", "xunit", "nunit" })
				if (assembly.StartsWith(prefix))
					return true;
			return false;
		}
	}
}
