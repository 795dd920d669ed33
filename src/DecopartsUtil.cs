using UnityEngine;

/// <summary>
/// Helpers for decorations.
/// </summary>
public static class DecopartsUtil
{
	/// <summary>How a clone is placed under its parent.</summary>
	public enum CloneMode
	{
		/// <summary>The clone keeps the prefab's local place, size and turn, now under the parent, and moves with it.</summary>
		FollowParent,
	}

	public static class PrefabController
	{
		/// <summary>Makes a copy of the prefab as a child of parent.</summary>
		public static GameObject CloneAsChildren(GameObject prefab, Transform parent, CloneMode mode)
		{
			var clone = (GameObject)Object.Instantiate(prefab);
			switch (mode) {
			case CloneMode.FollowParent:
				clone.transform.SetParent(parent, false);
				break;
			}
			return clone;
		}
	}
}
