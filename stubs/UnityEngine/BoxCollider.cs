// Stand-in for Unity's engine API: BoxCollider, a box of the given size around center in local space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Bounds LocalBounds
		{
			get { return new Bounds(m_Center, m_Size); }
		}
	}
}
