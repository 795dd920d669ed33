// Stand-in for Unity's engine API: Animation, the legacy animation player. It holds clips by name
// and plays their states for their length, advancing them each frame; it poses nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		// Animations that may have a state playing; they advance in Engine.BeforeUpdate.
		static readonly List<Animation> s_Advancing = new List<Animation>();

		// The clips, as data files give them: "clips": [ { "name": "Open", "length": 0.5 } ].
		[SerializeField] AnimationClip[] clips;
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] bool m_PlayAutomatically = true;
		[SerializeField] WrapMode m_WrapMode;

		// Made from the clips on first use, in their order.
		List<AnimationState> m_States;
		// Live as last seen by Refresh.
		bool m_Live;

		static Animation()
		{
			Engine.BeforeUpdate += AdvanceAll;
			Engine.Resetting += s_Advancing.Clear;
		}

		// The default clip, played by Play() and when the animation becomes active.
		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if (value != null && m_States != null && Find(value.name) == null)
					m_States.Add(new AnimationState(this, value, value.name));
			}
		}

		public bool playAutomatically
		{
			get { return m_PlayAutomatically; }
			set { m_PlayAutomatically = value; }
		}

		// Setting it sets every state's wrap mode, as Unity does.
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				m_WrapMode = value;
				foreach (AnimationState state in States)
					state.wrapMode = value;
			}
		}

		public bool isPlaying
		{
			get { return States.Exists(state => state.enabled); }
		}

		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					if (clips != null)
						foreach (AnimationClip each in clips)
							if (each != null && Find(each.name) == null)
								m_States.Add(new AnimationState(this, each, each.name));
					if (m_Clip != null && Find(m_Clip.name) == null)
						m_States.Add(new AnimationState(this, m_Clip, m_Clip.name));
				}
				return m_States;
			}
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState state in States)
				if (state.name == name)
					return state;
			return null;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = Find(name);
			return state != null && state.enabled;
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			return m_Clip != null && Play(m_Clip.name, mode);
		}

		// Stops the others; a state already playing goes on from where it is, as Unity's does.
		// Nothing plays while the animation is disabled or its object inactive.
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			if (!Live)
				return false;
			AnimationState state = Find(animation);
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in States)
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
					other.Stop();
			state.enabled = true;
			return true;
		}

		// Nothing blends here: the same as Play.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation, mode);
		}

		// Stops and rewinds every state.
		public void Stop()
		{
			foreach (AnimationState state in States)
				state.Stop();
		}

		public void Stop(string name)
		{
			Find(name)?.Stop();
		}

		// Applies the current pose; there is nothing to pose.
		public void Sample()
		{
		}

		public AnimationClip GetClip(string name)
		{
			return Find(name)?.clip;
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		// Adds a state of that name for the clip, or gives the clip to the state of that name.
		public void AddClip(AnimationClip clip, string newName)
		{
			List<AnimationState> states = States;
			AnimationState old = Find(newName);
			var state = new AnimationState(this, clip, newName);
			if (old != null)
				states[states.IndexOf(old)] = state;
			else
				states.Add(state);
			AnimationClip[] grown = clips ?? new AnimationClip[0];
			Array.Resize(ref grown, grown.Length + 1);
			grown[grown.Length - 1] = clip;
			clips = grown;
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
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

		bool Live
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		// Becoming active plays the default clip when set to (unless a script already played
		// one); going inactive stops everything.
		void Refresh(bool live)
		{
			if (live == m_Live)
				return;
			m_Live = live;
			if (!live)
				Stop();
			else if (m_PlayAutomatically && m_Clip != null && !isPlaying)
				Play();
		}

		internal void StartAdvancing()
		{
			if (!s_Advancing.Contains(this))
				s_Advancing.Add(this);
		}

		static void AdvanceAll()
		{
			float deltaTime = Time.deltaTime;
			foreach (Animation animation in s_Advancing.ToArray())
			{
				if (!IsAlive(animation))
				{
					s_Advancing.Remove(animation);
					continue;
				}
				if (!animation.Live)
					continue;
				foreach (AnimationState state in animation.States.ToArray())
					if (state.enabled)
						state.Advance(deltaTime);
				if (!animation.isPlaying)
					s_Advancing.Remove(animation);
			}
		}
	}
}
