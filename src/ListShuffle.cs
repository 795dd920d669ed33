/*
 * Adds in-place Fisher–Yates shuffle extension methods for lists and arrays that draw from Unity's
 * random generator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class ListShuffle
{
	// リストのシャッフル
	public static void Shuffle<T>(this IList<T> list)
	{
		var count = list.Count;
		for(int i = 0; i < count - 1; i++)
		{
			// The integer Random.Range excludes its upper bound, so r lies in [i, count-1]. For
			// example, with count 3 and i 0, r is 0, 1 or 2.
			var r = Random.Range(i, count);
			var tmp = list[i];
			list[i] = list[r];
			list[r] = tmp;
		}
	}
	
	// 配列のシャッフル
	public static void Shuffle<T>(this T[] list)
	{
		var count = list.Length;
		for(int i = 0; i < count - 1; i++)
		{
			var r = Random.Range(i, count);
			var tmp = list[i];
			list[i] = list[r];
			list[r] = tmp;
		}
	}
}
