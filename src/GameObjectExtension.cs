using UnityEngine;

/// <summary>
/// Shortcuts on GameObject.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// Moves the object under parent, keeping its world position.
	/// </summary>
	public static void SetParent(this GameObject gameObject, Transform parent)
	{
		gameObject.transform.parent = parent;
	}

	public static void SetlocalPosition(this GameObject gameObject, Vector3 position)
	{
		gameObject.transform.localPosition = position;
	}

	/// <summary>
	/// The first T on the object or on one of its parents, nearest first; null when none has one.
	/// </summary>
	public static T GetComponentInParents<T>(GameObject gameObject) where T : Component
	{
		for (Transform current = gameObject.transform; current != null; current = current.parent)
		{
			T component = current.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}
}
