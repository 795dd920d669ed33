using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Array and list helpers.
/// </summary>
public static class ArrayUtility_
{
	/// <summary>
	/// Puts the elements in a random order in place.
	/// </summary>
	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
}
