/*
 * An integer x,y pair with component-wise + and -, equality on both fields, a hash and "(x, y)"
 * text; zero and minValue are shared readonly values.
 */
using System;

/// <summary>
/// A map grid coordinate. minValue stands for "no coordinate".
/// </summary>
[Serializable]
public struct Vector2Int : IEquatable<Vector2Int>
{
	public int x;
	public int y;

	public static readonly Vector2Int zero = new Vector2Int(0, 0);
	public static readonly Vector2Int minValue = new Vector2Int(int.MinValue, int.MinValue);

	public Vector2Int(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static Vector2Int operator +(Vector2Int a, Vector2Int b)
	{
		return new Vector2Int(a.x + b.x, a.y + b.y);
	}

	public static Vector2Int operator -(Vector2Int a, Vector2Int b)
	{
		return new Vector2Int(a.x - b.x, a.y - b.y);
	}

	public static bool operator ==(Vector2Int a, Vector2Int b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Vector2Int a, Vector2Int b)
	{
		return !(a == b);
	}

	public bool Equals(Vector2Int other)
	{
		return this == other;
	}

	public override bool Equals(object obj)
	{
		return obj is Vector2Int && this == (Vector2Int)obj;
	}

	public override int GetHashCode()
	{
		// The multiply binds before the XOR, so (1, 0) hashes to 397 and (0, 1) to 1; overflow
		// wraps silently in the default unchecked context.
		return x * 397 ^ y;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
