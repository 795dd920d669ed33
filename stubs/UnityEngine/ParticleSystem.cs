// Stand-in for Unity's engine API: ParticleSystem; it keeps its settings and whether it plays, and
// shows nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] float m_StartLifetime = 5f;
		[SerializeField] float m_StartSpeed = 5f;
		bool m_Playing;

		public float startLifetime
		{
			get { return m_StartLifetime; }
			set { m_StartLifetime = value; }
		}

		public float startSpeed
		{
			get { return m_StartSpeed; }
			set { m_StartSpeed = value; }
		}

		public bool isPlaying
		{
			get { return m_Playing; }
		}

		// With children: the particle systems below it too, as Unity's.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.m_Playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.m_Playing = false;
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
