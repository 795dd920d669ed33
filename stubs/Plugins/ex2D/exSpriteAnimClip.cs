// Stand-in for the ex2D sprite plug-in: exSpriteAnimClip, a sprite animation asset (frames of
// atlas elements, each shown for its length).
using System;
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : ScriptableObject
{
	[Serializable]
	public class FrameInfo
	{
		public float length;
		public exAtlas atlas;	// null: the sprite's own atlas
		public int index;
	}

	public WrapMode wrapMode = WrapMode.Once;
	public List<FrameInfo> frameInfos = new List<FrameInfo>();

	[SerializeField] private float m_Length;

	/// <summary>
	/// The frames' total length; a clip without frames keeps the length it was given.
	/// </summary>
	public float length
	{
		get
		{
			if (frameInfos == null || frameInfos.Count == 0)
			{
				return m_Length;
			}
			float total = 0.0f;
			foreach (FrameInfo frame in frameInfos)
			{
				total += frame.length;
			}
			return total;
		}
		set { m_Length = value; }
	}

	/// <summary>
	/// The frame shown time seconds into the clip (the last one from its end on), -1 when the
	/// clip has no frames.
	/// </summary>
	public int GetFrameIndex(float time)
	{
		if (frameInfos == null || frameInfos.Count == 0)
		{
			return -1;
		}
		float end = 0.0f;
		for (int i = 0; i < frameInfos.Count; i++)
		{
			end += frameInfos[i].length;
			if (time < end)
			{
				return i;
			}
		}
		return frameInfos.Count - 1;
	}
}
