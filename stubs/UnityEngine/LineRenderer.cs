// Stand-in for Unity's engine API: LineRenderer, a line through points (kept, not drawn).
using System;

namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		// Unity's new line: two points, one unit long.
		[SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
		[SerializeField] float m_StartWidth = 1f;
		[SerializeField] float m_EndWidth = 1f;
		[SerializeField] bool m_UseWorldSpace = true;

		public bool useWorldSpace
		{
			get { return m_UseWorldSpace; }
			set { m_UseWorldSpace = value; }
		}

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}

		public float startWidth
		{
			get { return m_StartWidth; }
			set { m_StartWidth = value; }
		}

		public float endWidth
		{
			get { return m_EndWidth; }
			set { m_EndWidth = value; }
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		/// <summary>
		/// An index outside the array throws IndexOutOfRangeException here; Unity logs an error
		/// instead.
		/// </summary>
		public void SetPosition(int index, Vector3 position)
		{
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return m_Positions[index];
		}

		public void SetWidth(float start, float end)
		{
			m_StartWidth = start;
			m_EndWidth = end;
		}
	}
}
