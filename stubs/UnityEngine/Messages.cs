// Stand-in for Unity's engine API: finds and calls message methods of scripts by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods of that name with at most one parameter, declared in the type or a base of it
		// outside the engine, most derived first.
		static MethodInfo[] Candidates(Type type, string name)
		{
			MethodInfo[] methods;
			if (s_Methods.TryGetValue((type, name), out methods))
				return methods;
			var found = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (MethodInfo method in t.GetMethods(Declared))
					if (method.Name == name && method.GetParameters().Length <= 1 && !method.IsGenericMethodDefinition)
						found.Add(method);
			methods = found.ToArray();
			s_Methods[(type, name)] = methods;
			return methods;
		}

		// With a value: a method taking it, else one without parameters. Without: one without
		// parameters, else one whose parameter may be null.
		internal static MethodInfo Find(Type type, string name, object value)
		{
			MethodInfo[] methods = Candidates(type, name);
			foreach (MethodInfo method in methods)
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1 && value != null && parameters[0].ParameterType.IsInstanceOfType(value))
					return method;
			}
			foreach (MethodInfo method in methods)
				if (method.GetParameters().Length == 0)
					return method;
			if (value == null)
			{
				foreach (MethodInfo method in methods)
				{
					Type parameter = method.GetParameters()[0].ParameterType;
					if (!parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null)
						return method;
				}
			}
			return null;
		}

		// Calls the method; an exception in it is logged, as Unity does, and the call answers null.
		internal static object Invoke(object target, MethodInfo method, object value)
		{
			object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		// SendMessage to every script of an active game object; true if any had the method.
		internal static bool Deliver(GameObject go, string name, object value)
		{
			if (!go.m_ActiveNow)
				return false;
			bool received = false;
			foreach (Component component in go.m_Components.ToArray())
			{
				var script = component as MonoBehaviour;
				if (!Object.IsAlive(script) || Find(script.GetType(), name, value) == null)
					continue;
				received = true;
				script.Send(name, value);
			}
			return received;
		}
	}
}
