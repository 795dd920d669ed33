// Stand-in for Unity's engine API: AudioSource, which plays its clip (and one-shot clips) for their
// length, advancing each frame; nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		// Sources that may be playing; they advance in Engine.BeforeUpdate.
		static readonly List<AudioSource> s_Advancing = new List<AudioSource>();

		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;

		bool m_Playing;
		bool m_Paused;
		float m_Time;
		// Seconds left of each one-shot still sounding.
		readonly List<float> m_OneShots = new List<float>();
		// Live as last seen by Refresh.
		bool m_Live;

		static AudioSource()
		{
			Engine.BeforeUpdate += AdvanceAll;
			Engine.Resetting += s_Advancing.Clear;
		}

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool playOnAwake
		{
			get { return m_PlayOnAwake; }
			set { m_PlayOnAwake = value; }
		}

		// Seconds into the clip.
		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public bool isPlaying
		{
			get { return m_Playing || m_OneShots.Count > 0; }
		}

		// From the start, or from where Pause left it.
		public void Play()
		{
			if (!CanPlay() || m_Clip == null)
				return;
			if (!m_Paused)
				m_Time = 0f;
			m_Paused = false;
			m_Playing = true;
			StartAdvancing();
		}

		// Stops the clip and the one-shots, and rewinds.
		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
			m_OneShots.Clear();
		}

		public void Pause()
		{
			if (!m_Playing)
				return;
			m_Playing = false;
			m_Paused = true;
		}

		// Sounds the clip once beside whatever plays; the source's clip is untouched.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null)
			{
				Debug.LogError("PlayOneShot was called with a null AudioClip.");
				return;
			}
			if (!CanPlay())
				return;
			m_OneShots.Add(m_Pitch != 0f ? clip.length / Math.Abs(m_Pitch) : float.PositiveInfinity);
			StartAdvancing();
		}

		bool CanPlay()
		{
			bool live = Live;
			if (!live)
				Debug.LogWarning("Can not play a disabled audio source");
			return live;
		}

		// Enabled and on an active game object.
		bool Live
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		// False also just before the component is destroyed.
		internal override void OnActiveChanged(bool active)
		{
			Refresh(active && enabled);
		}

		internal override void OnEnabledChanged()
		{
			Refresh(Live);
		}

		// Becoming active plays the clip when set to; going inactive stops it.
		void Refresh(bool live)
		{
			if (live == m_Live)
				return;
			m_Live = live;
			if (!live)
				Stop();
			else if (m_PlayOnAwake)
				Play();
		}

		void StartAdvancing()
		{
			if (!s_Advancing.Contains(this))
				s_Advancing.Add(this);
		}

		// Sound runs in real time: the time scale does not slow it.
		void Advance(float deltaTime)
		{
			for (int i = m_OneShots.Count - 1; i >= 0; i--)
			{
				m_OneShots[i] -= deltaTime;
				if (m_OneShots[i] <= 0f)
					m_OneShots.RemoveAt(i);
			}
			if (!m_Playing)
				return;
			float length = m_Clip != null ? m_Clip.length : 0f;
			m_Time += deltaTime * m_Pitch;
			if (m_Time >= 0f && m_Time < length)
				return;
			if (m_Loop && length > 0f)
				m_Time = (m_Time % length + length) % length;
			else
			{
				m_Playing = false;
				m_Time = 0f;
			}
		}

		static void AdvanceAll()
		{
			foreach (AudioSource source in s_Advancing.ToArray())
			{
				if (!IsAlive(source))
				{
					s_Advancing.Remove(source);
					continue;
				}
				source.Advance(Engine.FrameStep);
				if (!source.isPlaying)
					s_Advancing.Remove(source);
			}
		}
	}
}
