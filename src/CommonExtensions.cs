using System.Collections.Generic;
using UnityEngine;

namespace CommonExtensions
{
	/// <summary>
	/// Extensions for collections.
	/// </summary>
	public static class CommonExtensions
	{
		/// <summary>
		/// A random element; the list must not be empty.
		/// </summary>
		public static T RandomElement<T>(this IList<T> list)
		{
			return list[Random.Range(0, list.Count)];
		}
	}
}
