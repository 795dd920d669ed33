// Stand-in for Unity's engine API: SkinnedMeshRenderer, a mesh bent by bones (here it keeps them).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;
		[SerializeField] Transform[] m_Bones;
		[SerializeField] Transform m_RootBone;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Transform[] bones
		{
			get { return (Transform[])m_Bones.Clone(); }
			set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; }
		}

		public Transform rootBone
		{
			get { return m_RootBone; }
			set { m_RootBone = value; }
		}
	}
}
