using UnityEngine;

/// <summary>
/// Quadratic Bezier curve from p0 to p2 pulled towards the control point p1.
/// </summary>
public class Bezier2
{
	private const int LENGTH_DIVISION = 16;

	private Vector3 m_P0;
	private Vector3 m_P1;
	private Vector3 m_P2;

	public Bezier2(Vector3 p0, Vector3 p1, Vector3 p2)
	{
		m_P0 = p0;
		m_P1 = p1;
		m_P2 = p2;
	}

	/// <summary>The point at t, from 0 (start) to 1 (end).</summary>
	public Vector3 GetPointAtTime(float t)
	{
		float u = 1f - t;
		return m_P0 * (u * u) + m_P1 * (2f * u * t) + m_P2 * (t * t);
	}

	/// <summary>Length along the curve, summed over short straight steps.</summary>
	public float GetLength()
	{
		float length = 0f;
		Vector3 before = m_P0;
		for (int i = 1; i <= LENGTH_DIVISION; i++)
		{
			Vector3 p = GetPointAtTime((float)i / LENGTH_DIVISION);
			length += (p - before).magnitude;
			before = p;
		}
		return length;
	}
}
