using System;
using UnityEngine;

/// <summary>
/// A way through points on the map, walked one point after another.
/// </summary>
public class MovePath
{
	public class Point
	{
		public Vector3 position;

		public Point(Vector3 position_)
		{
			position = position_;
		}
	}

	public Point[] points;

	public MovePath(Vector3[] positions)
	{
		points = Array.ConvertAll(positions, p => new Point(p));
	}
}
