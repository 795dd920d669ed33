using UnityEngine;

/// <summary>
/// A ring of the fishing circle: fades out (and hides) when hit, fades back in, blinks while the
/// fish nibbles, and can pulse in size.
/// </summary>
public class CircleFadeout : MonoBehaviour
{
	[SerializeField]
	private float m_FadeTime = 0.3f;
	[SerializeField]
	private float m_ScalingTime = 0.5f;

	private enum Fade
	{
		NONE,
		IN,
		OUT,
	}

	private Fade m_Fade = Fade.NONE;
	private float m_Alpha = 1.0f;
	private bool m_Blinking = false;
	private float m_BlinkTurnTime = 0.5f;
	private float m_BlinkTime = 0.0f;
	private bool m_Scaling = false;
	private float m_ScaleTo = 1.0f;
	private float m_ScaleTime = 0.0f;
	private Vector3 m_BaseScale = Vector3.one;
	private bool m_HasBaseScale = false;

	void Awake()
	{
		KeepBaseScale();
	}

	public void Fadeout()
	{
		m_Fade = Fade.OUT;
	}

	public void Fadein()
	{
		gameObject.SetActive(true);
		m_Alpha = 0.0f;
		m_Fade = Fade.IN;
		ApplyAlpha(0.0f);
	}

	/// <summary>Blinks, dark and light in turns of turnTime; stopping shows it plainly again.</summary>
	public void SetBlinking(bool blinking, float turnTime)
	{
		m_Blinking = blinking;
		m_BlinkTurnTime = Mathf.Max(0.01f, turnTime);
		m_BlinkTime = 0.0f;
		if (!blinking)
		{
			ApplyAlpha(m_Alpha);
		}
	}

	/// <summary>Pulses between its size and scale times it; stopping leaves it at scale times its size.</summary>
	public void SetScaling(bool scaling, float scale)
	{
		KeepBaseScale();
		m_Scaling = scaling;
		m_ScaleTo = scale;
		m_ScaleTime = 0.0f;
		if (!scaling)
		{
			transform.localScale = m_BaseScale * scale;
		}
	}

	void Update()
	{
		switch (m_Fade)
		{
		case Fade.OUT:
			m_Alpha -= Time.deltaTime / m_FadeTime;
			if (m_Alpha <= 0.0f)
			{
				m_Alpha = 0.0f;
				m_Fade = Fade.NONE;
				ApplyAlpha(0.0f);
				gameObject.SetActive(false);
				return;
			}
			break;
		case Fade.IN:
			m_Alpha += Time.deltaTime / m_FadeTime;
			if (m_Alpha >= 1.0f)
			{
				m_Alpha = 1.0f;
				m_Fade = Fade.NONE;
			}
			break;
		}

		float alpha = m_Alpha;
		if (m_Blinking)
		{
			m_BlinkTime += Time.deltaTime;
			// Light in even turns, half dark in odd ones.
			alpha *= ((int)(m_BlinkTime / m_BlinkTurnTime) % 2 == 0) ? 1.0f : 0.5f;
		}
		ApplyAlpha(alpha);

		if (m_Scaling)
		{
			m_ScaleTime += Time.deltaTime;
			float rate = Mathf.PingPong(m_ScaleTime / m_ScalingTime, 1.0f);
			transform.localScale = m_BaseScale * Mathf.Lerp(1.0f, m_ScaleTo, rate);
		}
	}

	private void KeepBaseScale()
	{
		if (!m_HasBaseScale)
		{
			m_BaseScale = transform.localScale;
			m_HasBaseScale = true;
		}
	}

	private void ApplyAlpha(float alpha)
	{
		exSpriteBase sprite = GetComponent<exSpriteBase>();
		if (sprite != null)
		{
			Color color = sprite.color;
			sprite.color = new Color(color.r, color.g, color.b, alpha);
		}
	}
}
