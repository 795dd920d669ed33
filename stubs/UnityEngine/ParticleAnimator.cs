// Stand-in for Unity's engine API: ParticleAnimator (legacy particles), which moves an emitter's
// particles; it keeps its settings.
namespace UnityEngine
{
	public class ParticleAnimator : Component
	{
		[SerializeField] Vector3 m_Force;

		public Vector3 force
		{
			get { return m_Force; }
			set { m_Force = value; }
		}
	}
}
