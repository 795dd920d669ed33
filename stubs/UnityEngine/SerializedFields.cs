// Stand-in for Unity's engine API: Unity's serialization rules (which fields a component or data
// object carries, and that such strings, arrays, lists and [Serializable] classes are never null),
// used by Instantiate, AddComponent and the JSON loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// Unity's limit for [Serializable] classes nested in each other.
		const int MaxDepth = 10;

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Object, Object> s_NoMap = new Dictionary<Object, Object>();

		// Public or [SerializeField] instance fields, not [NonSerialized] or readonly, of a type Unity
		// can serialize, declared in the type or its bases.
		internal static FieldInfo[] Of(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields))
				return fields;
			var found = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(Declared))
				{
					if (!field.IsInitOnly && !field.IsNotSerialized && CanSerialize(field.FieldType)
						&& (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
						found.Add(field);
				}
			}
			fields = found.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		internal static FieldInfo Find(Type type, string name)
		{
			foreach (FieldInfo field in Of(type))
				if (field.Name == name)
					return field;
			return null;
		}

		internal static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		static bool CanSerialize(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
			if (IsList(type))
				return IsElement(type.GetGenericArguments()[0]);
			return IsElement(type);
		}

		static bool IsElement(Type type)
		{
			if (type.IsArray || IsList(type))
				return false;
			return type.IsPrimitive || type.IsEnum || type == typeof(string)
				|| typeof(Object).IsAssignableFrom(type) || IsEngineValue(type) || IsComposite(type);
		}

		// Vector3, Color, AnimationCurve and the like: copied as they are.
		static bool IsEngineValue(Type type)
		{
			return type.Namespace == "UnityEngine" && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type);
		}

		// A [Serializable] class or struct of the game: copied field by field.
		static bool IsComposite(Type type)
		{
			return type.IsSerializable && !type.IsAbstract && !type.IsInterface && !type.IsPrimitive && !type.IsEnum
				&& type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type)
				&& type.Namespace != "UnityEngine" && !(type.Namespace ?? "").StartsWith("System");
		}

		// A new instance; field initializers run where the type has a constructor without parameters.
		internal static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return FormatterServices.GetUninitializedObject(type);
		}

		// Copies the serialized fields; references found in the map point at their copies.
		internal static void Copy(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in Of(from.GetType()))
				field.SetValue(to, CloneValue(field.GetValue(from), field.FieldType, map, 0));
		}

		static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				var obj = value as Object;
				Object copy;
				return (object)obj != null && map.TryGetValue(obj, out copy) ? copy : value;
			}
			if (type == typeof(string))
				return value ?? "";
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				var source = value as Array;
				Array copy = Array.CreateInstance(element, source == null ? 0 : source.Length);
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CloneValue(source.GetValue(i), element, map, depth + 1), i);
				return copy;
			}
			if (IsList(type))
			{
				Type element = type.GetGenericArguments()[0];
				var copy = (IList)Activator.CreateInstance(type);
				if (value != null)
					foreach (object item in (IList)value)
						copy.Add(CloneValue(item, element, map, depth + 1));
				return copy;
			}
			if (IsComposite(type))
			{
				if (depth >= MaxDepth)
					return type.IsValueType ? value : null;
				if (value == null)
					return CreateFilled(type, depth);
				Type actual = value.GetType();
				// A struct arrives boxed afresh, so it can be filled in place.
				object copy = actual.IsValueType ? value : Create(actual);
				foreach (FieldInfo field in Of(actual))
					field.SetValue(copy, CloneValue(field.GetValue(value), field.FieldType, map, depth + 1));
				return copy;
			}
			return value;
		}

		// Gives null strings, arrays, lists and [Serializable] class fields their empty values, as Unity's
		// serialization does.
		internal static void FillNulls(object target)
		{
			Fill(target, 0);
		}

		static void Fill(object target, int depth)
		{
			foreach (FieldInfo field in Of(target.GetType()))
			{
				Type type = field.FieldType;
				object value = field.GetValue(target);
				bool composite = IsComposite(type) && depth < MaxDepth;
				if (value == null && (type == typeof(string) || type.IsArray || IsList(type) || composite))
				{
					field.SetValue(target, CloneValue(null, type, s_NoMap, depth + 1));
				}
				else if (value != null && composite)
				{
					Fill(value, depth + 1);
					if (type.IsValueType)
						field.SetValue(target, value);
				}
			}
		}

		static object CreateFilled(Type type, int depth)
		{
			object created = Create(type);
			Fill(created, depth + 1);
			return created;
		}
	}
}
