// Stand-in for Unity's engine API: ParticleEmitter (legacy particles); it keeps its settings and
// emits nothing that is seen.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		[SerializeField] bool m_Emit = true;
		[SerializeField] float m_MinEmission = 50f;
		[SerializeField] float m_MaxEmission = 50f;
		[SerializeField] Vector3 m_LocalVelocity;
		[SerializeField] Vector3 m_RndVelocity;

		// Whether it is emitting.
		public bool emit
		{
			get { return m_Emit; }
			set { m_Emit = value; }
		}

		// Particles a second.
		public float minEmission
		{
			get { return m_MinEmission; }
			set { m_MinEmission = value; }
		}

		public float maxEmission
		{
			get { return m_MaxEmission; }
			set { m_MaxEmission = value; }
		}

		public Vector3 localVelocity
		{
			get { return m_LocalVelocity; }
			set { m_LocalVelocity = value; }
		}

		public Vector3 rndVelocity
		{
			get { return m_RndVelocity; }
			set { m_RndVelocity = value; }
		}
	}
}
