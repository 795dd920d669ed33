using UnityEngine;

/// <summary>
/// Darkens the screen behind an open dialog: the background sprite fades in to its shade when a
/// dialog opens and fades out when the last one closes.
/// </summary>
public class BackGroundAnimation : MonoBehaviour
{
	public static BackGroundAnimation sInstance = null;

	[SerializeField]
	private exSpriteBase m_Sprite = null;
	[SerializeField]
	private Color m_Shade = new Color(0.0f, 0.0f, 0.0f, 0.6f);
	[SerializeField]
	private float m_FadeTime = 0.2f;

	private bool m_Show = false;

	void Awake()
	{
		sInstance = this;
		if (m_Sprite == null)
		{
			m_Sprite = GetComponent<exSpriteBase>();
		}
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	/// <summary>True while the screen is darkened, even partly.</summary>
	public bool IsDark
	{
		get { exSpriteBase sprite = Sprite(); return sprite != null && sprite.color.a > 0.0f; }
	}

	/// <summary>True while a fade is under way.</summary>
	public bool SetBgFlag
	{
		get { exSpriteBase sprite = Sprite(); return sprite != null && sprite.color.a != Target().a; }
	}

	/// <summary>Fades to shown or hidden; at once when immediate.</summary>
	public void SetBg(bool show, bool immediate = false)
	{
		m_Show = show;
		exSpriteBase sprite = Sprite();
		if (immediate && sprite != null)
		{
			sprite.color = Target();
		}
	}

	private Color Target()
	{
		return m_Show ? m_Shade : new Color(m_Shade.r, m_Shade.g, m_Shade.b, 0.0f);
	}

	void Update()
	{
		exSpriteBase sprite = Sprite();
		if (sprite == null)
		{
			return;
		}
		Color target = Target();
		float step = (m_FadeTime > 0.0f) ? Time.deltaTime / m_FadeTime : 1.0f;
		Color color = sprite.color;
		sprite.color = new Color(target.r, target.g, target.b, Mathf.MoveTowards(color.a, target.a, step * m_Shade.a));
	}

	private exSpriteBase Sprite()
	{
		if (m_Sprite != null)
		{
			return m_Sprite;
		}
		return (UIController.sInstance != null) ? UIController.sInstance.m_BackGround : null;
	}
}
