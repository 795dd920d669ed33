using System;
using System.Collections.Generic;

/// <summary>
/// Binary searches on sorted arrays.
/// </summary>
public static class ArrayBoundUtility
{
	/// <summary>
	/// Index of the first element not less than value in an ascending list, or its length when
	/// every element is less: {0.5, 1, 2} and 0.7 give 1.
	/// </summary>
	public static int LowerBound<T>(IList<T> list, T value) where T : IComparable<T>
	{
		int first = 0;
		int last = list.Count;
		while (first < last)
		{
			int middle = first + (last - first) / 2;
			if (list[middle].CompareTo(value) < 0)
			{
				first = middle + 1;
			}
			else
			{
				last = middle;
			}
		}
		return first;
	}
}
