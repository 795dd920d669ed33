// Stand-in for Unity's engine API: TrailRenderer, a trail behind a moving object (kept, not drawn).
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		[SerializeField] float m_Time = 5f;
		[SerializeField] float m_StartWidth = 1f;
		[SerializeField] float m_EndWidth = 1f;

		// Seconds a point of the trail lasts.
		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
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

		// Drops the trail's points; no points are kept here.
		public void Clear()
		{
		}
	}
}
