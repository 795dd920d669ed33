// Stand-in for Unity's engine API: MeshFilter, which holds the mesh an object shows.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		// True while m_Mesh is this filter's own copy made by the mesh getter.
		bool m_OwnMesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set
			{
				m_Mesh = value;
				m_OwnMesh = false;
			}
		}

		// The filter's own mesh: on first use a copy of the shared one (a new mesh when there is
		// none), as Unity makes; one set here is taken as its own.
		public Mesh mesh
		{
			get
			{
				if (!m_OwnMesh)
				{
					Mesh own = m_Mesh != null ? Instantiate(m_Mesh) : new Mesh();
					if (m_Mesh != null)
						own.name = m_Mesh.name + " Instance";
					m_Mesh = own;
					m_OwnMesh = true;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				m_OwnMesh = true;
			}
		}
	}
}
