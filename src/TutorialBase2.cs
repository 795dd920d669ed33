using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A tutorial whose steps are the members of its nested StateList enum, in order: the progress is
/// the member's number, and going to a step calls T's public method named after the member. A
/// progress past the last member ends the tutorial. Instance is the running tutorial of T.
/// </summary>
public abstract class TutorialBase2<T> : TutorialBase where T : TutorialBase2<T>
{
	private static Dictionary<int, MethodInfo> s_Steps = null;

	/// <summary>The running tutorial of this kind, or null.</summary>
	public static T Instance { get; private set; }

	protected override void OnBegin()
	{
		Instance = (T)this;
	}

	protected override void OnEnd()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	protected override bool RunStep(int progress)
	{
		MethodInfo step;
		if (!Steps().TryGetValue(progress, out step))
		{
			return false;
		}
		step.Invoke(this, null);
		return true;
	}

	/// <summary>The step name of the progress, or null past the last one.</summary>
	public static string GetStateName(int progress)
	{
		MethodInfo step;
		return Steps().TryGetValue(progress, out step) ? step.Name : null;
	}

	private static Dictionary<int, MethodInfo> Steps()
	{
		if (s_Steps != null)
		{
			return s_Steps;
		}
		s_Steps = new Dictionary<int, MethodInfo>();
		Type stateList = typeof(T).GetNestedType("StateList", BindingFlags.Public | BindingFlags.NonPublic);
		if (stateList == null || !stateList.IsEnum)
		{
			return s_Steps;
		}
		foreach (object value in Enum.GetValues(stateList))
		{
			string name = Enum.GetName(stateList, value);
			MethodInfo method = typeof(T).GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (method == null)
			{
				Debug.LogError(typeof(T).Name + ": no step " + name);
				continue;
			}
			s_Steps[Convert.ToInt32(value)] = method;
		}
		return s_Steps;
	}
}
