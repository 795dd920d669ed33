// Stand-in for Unity's engine API: AnimationState, the playing state of one clip of an Animation.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		readonly Animation m_Owner;
		bool m_Enabled;
		float m_Time;
		float m_Speed = 1f;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_Owner = owner;
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public string name { get; set; }

		public AnimationClip clip { get; }

		public int layer { get; set; }

		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		// Seconds from the start of the clip; a looping clip's time keeps growing past its length.
		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? m_Time / length : 0f; }
			set { m_Time = value * length; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		// An enabled state is playing.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				m_Enabled = value;
				if (value)
					m_Owner.StartAdvancing();
			}
		}

		internal void Stop()
		{
			m_Enabled = false;
			m_Time = 0f;
		}

		// Once (and Clamp) stop and rewind at the end of the clip, or at its start when playing
		// backwards, keeping the pose of that end; Loop, PingPong and ClampForever play on.
		internal void Advance(float deltaTime)
		{
			m_Time += deltaTime * m_Speed;
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
			{
				float at = length <= 0f ? 0f : mode == WrapMode.Loop ? Mathf.Repeat(m_Time, length) : Mathf.PingPong(m_Time, length);
				clip.SampleAnimation(m_Owner.gameObject, at);
				return;
			}
			clip.SampleAnimation(m_Owner.gameObject, Mathf.Clamp(m_Time, 0f, length));
			if (mode != WrapMode.ClampForever && (m_Speed >= 0f ? m_Time >= length : m_Time <= 0f))
				Stop();
		}
	}
}
