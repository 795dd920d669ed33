// Stand-in for Unity's engine API: MeshCollider, taken as the box around the mesh of the object's
// MeshFilter, or a unit cube around the origin where there is no mesh.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		[SerializeField] bool m_Convex;

		// Kept; the box is convex either way.
		public bool convex
		{
			get { return m_Convex; }
			set { m_Convex = value; }
		}

		internal override Bounds LocalBounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
			}
		}
	}
}
