// Stand-in for Unity's engine API: AnimationClip, a named clip of a known length; its curves, where a
// data file gives them, pose a transform's localPosition, localScale or localEulerAngles by linear
// keys: "curves": [ { "path": "Info", "property": "localScale", "times": [0, 0.3], "values": [[0,0,1], [1,1,1]] } ].
using System;

#pragma warning disable 0649 // set from data files

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		[Serializable]
		internal class Curve
		{
			public string path = "";
			public string property;
			public float[] times;
			public Vector3[] values;
		}

		[SerializeField] float m_Length;
		[SerializeField] WrapMode m_WrapMode;
		[SerializeField] Curve[] curves;

		// Settable so that data files and tests can give a clip its length (read-only in Unity).
		public float length
		{
			get { return m_Length; }
			set { m_Length = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		// Poses the object (and the children its curves name) as the clip has them at that time.
		public void SampleAnimation(GameObject go, float time)
		{
			if (curves == null || go == null)
				return;
			foreach (Curve curve in curves)
			{
				Transform target = string.IsNullOrEmpty(curve.path) ? go.transform : go.transform.Find(curve.path);
				if (target == null || curve.times == null || curve.values == null || curve.times.Length == 0)
					continue;
				int last = Mathf.Min(curve.times.Length, curve.values.Length) - 1;
				Vector3 value = curve.values[last];
				for (int i = 0; i < last; i++)
				{
					if (time < curve.times[i + 1])
					{
						float span = curve.times[i + 1] - curve.times[i];
						float rate = span > 0f ? Mathf.Clamp01((time - curve.times[i]) / span) : 1f;
						value = Vector3.Lerp(curve.values[i], curve.values[i + 1], rate);
						break;
					}
				}
				switch (curve.property)
				{
				case "localPosition":
					target.localPosition = value;
					break;
				case "localScale":
					target.localScale = value;
					break;
				case "localEulerAngles":
					target.localEulerAngles = value;
					break;
				}
			}
		}
	}
}
