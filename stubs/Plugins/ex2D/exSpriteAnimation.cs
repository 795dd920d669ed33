// Stand-in for the ex2D sprite plug-in: exSpriteAnimation, which plays clips by name on the
// object's exSprite, advancing each frame by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
	public exSpriteAnimClip defaultAnimation;
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
	public bool playAutomatically;

	private exSprite m_Sprite;
	private exAtlas m_DefaultAtlas;
	private int m_DefaultIndex = -1;
	private exSpriteAnimClip m_Clip;
	private float m_Time;
	private bool m_Playing;
	private int m_Frame = -1;

	void Awake()
	{
		m_Sprite = GetComponent<exSprite>();
		if (m_Sprite != null)
		{
			m_DefaultAtlas = m_Sprite.atlas;
			m_DefaultIndex = m_Sprite.index;
		}
	}

	void Start()
	{
		if (playAutomatically)
		{
			PlayDefault();
		}
	}

	/// <summary>
	/// Plays the clip of that name from its start; an unknown name changes nothing.
	/// </summary>
	public void Play(string clipName)
	{
		exSpriteAnimClip clip = FindClip(clipName);
		if (clip == null)
		{
			return;
		}
		m_Clip = clip;
		m_Time = 0.0f;
		m_Playing = true;
		m_Frame = -1;
		ShowFrame(0.0f);
	}

	public void PlayDefault()
	{
		if (defaultAnimation != null)
		{
			Play(defaultAnimation.name);
		}
	}

	// The sprite keeps the frame it shows.
	public void Stop()
	{
		m_Playing = false;
	}

	public bool IsPlaying(string clipName = "")
	{
		return m_Playing && (string.IsNullOrEmpty(clipName) || m_Clip.name == clipName);
	}

	public int GetCurFrameIndex()
	{
		return m_Frame;
	}

	/// <summary>
	/// Puts back the element the sprite showed before any clip played.
	/// </summary>
	public void SetDefaultSprite()
	{
		if (m_Sprite != null)
		{
			m_Sprite.SetSprite(m_DefaultAtlas, m_DefaultIndex);
		}
	}

	void Update()
	{
		if (!m_Playing)
		{
			return;
		}
		m_Time += Time.deltaTime;
		float length = m_Clip.length;
		float t;
		switch (m_Clip.wrapMode)
		{
		case WrapMode.Loop:
			t = length > 0.0f ? m_Time % length : 0.0f;
			break;
		case WrapMode.PingPong:
			t = length > 0.0f ? length - Mathf.Abs(m_Time % (2.0f * length) - length) : 0.0f;
			break;
		default:
			t = Mathf.Min(m_Time, length);
			if (m_Time >= length && m_Clip.wrapMode != WrapMode.ClampForever)
			{
				m_Playing = false;
			}
			break;
		}
		ShowFrame(t);
	}

	exSpriteAnimClip FindClip(string clipName)
	{
		if (animations != null)
		{
			foreach (exSpriteAnimClip clip in animations)
			{
				if (clip != null && clip.name == clipName)
				{
					return clip;
				}
			}
		}
		return (defaultAnimation != null && defaultAnimation.name == clipName) ? defaultAnimation : null;
	}

	void ShowFrame(float t)
	{
		int frame = m_Clip.GetFrameIndex(t);
		if (frame == m_Frame)
		{
			return;
		}
		m_Frame = frame;
		if (m_Sprite == null)
		{
			m_Sprite = GetComponent<exSprite>();
		}
		if (frame >= 0 && m_Sprite != null)
		{
			exSpriteAnimClip.FrameInfo info = m_Clip.frameInfos[frame];
			m_Sprite.SetSprite(info.atlas != null ? info.atlas : m_Sprite.atlas, info.index);
		}
	}
}
