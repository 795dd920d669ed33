// Stand-in for Unity's engine API: Touch, one finger on the screen in this frame.
namespace UnityEngine
{
	public struct Touch
	{
		internal int m_FingerId;
		internal Vector2 m_Position;
		internal Vector2 m_DeltaPosition;
		internal TouchPhase m_Phase;

		public int fingerId
		{
			get { return m_FingerId; }
		}

		public Vector2 position
		{
			get { return m_Position; }
		}

		public Vector2 deltaPosition
		{
			get { return m_DeltaPosition; }
		}

		public TouchPhase phase
		{
			get { return m_Phase; }
		}
	}
}
