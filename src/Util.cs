using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game.
/// </summary>
public static class Util
{
	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string Number2StringComma(long value)
	{
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// True with the given chance in percent: 0 never, 100 always.
	/// </summary>
	public static bool Percent(int percent)
	{
		return Random.Range(0, 100) < percent;
	}

	/// <summary>
	/// The point nearest to position; position itself when there are no points.
	/// </summary>
	public static Vector3 GetNearPoint(Vector3 position, IList<Vector3> points)
	{
		if (points == null || points.Count == 0)
		{
			return position;
		}
		Vector3 nearest = points[0];
		float nearestDistance = (nearest - position).sqrMagnitude;
		for (int i = 1; i < points.Count; i++)
		{
			float distance = (points[i] - position).sqrMagnitude;
			if (distance < nearestDistance)
			{
				nearest = points[i];
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Number of set bits: 5 (binary 101) gives 2.
	/// </summary>
	public static int GetBitCount(int bits)
	{
		int count = 0;
		uint rest = (uint)bits;
		while (rest != 0)
		{
			count += (int)(rest & 1);
			rest >>= 1;
		}
		return count;
	}
}
