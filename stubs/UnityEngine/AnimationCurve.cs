// Stand-in for Unity's engine API: AnimationCurve, keys joined by Hermite curves through their tangents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		// Sorted by time.
		List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_Keys.Count; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(
				new Keyframe(timeStart, valueStart, 0f, tangent),
				new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
		{
			return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
		}

		// Outside the keys the curve holds the first or last value.
		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0)
			{
				return 0f;
			}
			if (time <= m_Keys[0].time)
			{
				return m_Keys[0].value;
			}
			if (time >= m_Keys[count - 1].time)
			{
				return m_Keys[count - 1].value;
			}
			int i = 1;
			while (m_Keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = m_Keys[i - 1];
			Keyframe k1 = m_Keys[i];
			// An infinite tangent makes a step.
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value
				+ (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value
				+ (s3 - s2) * dt * k1.inTangent;
		}

		// The index of the new key, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time)
			{
				i++;
			}
			if (i < m_Keys.Count && m_Keys[i].time == key.time)
			{
				return -1;
			}
			m_Keys.Insert(i, key);
			return i;
		}

		// The new key's tangents follow the slope between its neighbours.
		public int AddKey(float time, float value)
		{
			int i = AddKey(new Keyframe(time, value));
			if (i > 0 && i < m_Keys.Count - 1)
			{
				Keyframe prev = m_Keys[i - 1];
				Keyframe next = m_Keys[i + 1];
				float slope = (next.value - prev.value) / (next.time - prev.time);
				m_Keys[i] = new Keyframe(time, value, slope, slope);
			}
			return i;
		}

		public void RemoveKey(int index)
		{
			m_Keys.RemoveAt(index);
		}
	}
}
