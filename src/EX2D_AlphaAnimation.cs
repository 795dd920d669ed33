/*
 * Fades an ex2D sprite's alpha linearly over m_Time, driven by Update, and keeps its colour
 * channels. SetAnimation applies the start value at once: alpha 0 for a fade-in, 1 for a fade-out.
 */
using UnityEngine;

/// <summary>
/// Fades an ex2D sprite in or out over a time.
/// </summary>
public class EX2D_AlphaAnimation : MonoBehaviour
{
	public enum AnimationType
	{
		FADE_IN,
		FADE_OUT,
	}

	private exSpriteBase m_Sprite = null;
	private AnimationType m_Type = AnimationType.FADE_OUT;
	private float m_Time = 0.0f;
	private float m_Elapsed = 0.0f;
	private bool m_Playing = false;

	public void SetAnimation(exSpriteBase sprite, AnimationType type, float time)
	{
		m_Sprite = sprite;
		m_Type = type;
		m_Time = time;
		m_Elapsed = 0.0f;
		m_Playing = sprite != null;
		Apply(0.0f);
	}

	void Update()
	{
		if (!m_Playing)
		{
			return;
		}
		m_Elapsed += Time.deltaTime;
		// With m_Time 0.5 and 0.2 seconds passed, rate is 0.4 and a fade-out shows alpha 0.6. A
		// time of zero or less finishes in the first frame.
		float rate = (m_Time > 0.0f) ? Mathf.Clamp01(m_Elapsed / m_Time) : 1.0f;
		Apply(rate);
		if (rate >= 1.0f)
		{
			m_Playing = false;
		}
	}

	private void Apply(float rate)
	{
		if (m_Sprite == null)
		{
			return;
		}
		float alpha = (m_Type == AnimationType.FADE_IN) ? rate : 1.0f - rate;
		Color color = m_Sprite.color;
		m_Sprite.color = new Color(color.r, color.g, color.b, alpha);
	}
}
