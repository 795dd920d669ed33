using UnityEngine;

/// <summary>
/// A text that rises over an object of the island and fades out, with an optional icon before it
/// (what the text counts: coins, rubies, cat coins).
/// </summary>
public class FieldText : MonoBehaviour
{
	public enum IconType
	{
		NONE = -1,
		COIN,
		RUBY,
		CATCOIN,
	}

	private const float RISE_TIME = 3.0f;
	private const float RISE_HEIGHT = 3.0f;

	public TextMeshHelper m_TextMeshHelper;
	public exSprite m_Icon;
	/// <summary>The icon's image for each IconType, in its order.</summary>
	[SerializeField]
	private string[] m_IconNames = { "icon_coin", "icon_ruby", "icon_catcoin" };

	private float m_DeltaTime = 0f;
	private Vector3 m_FirstPos;
	private Vector3 m_LastPos;

	void Awake()
	{
		if (m_TextMeshHelper == null)
		{
			m_TextMeshHelper = GetComponent<TextMeshHelper>();
		}
	}

	public void SetParam(string text, Color color, IconType iconType, Vector3 pos)
	{
		SetText(text, color, pos);
		bool show = iconType != IconType.NONE && m_Icon != null;
		if (m_Icon != null)
		{
			m_Icon.gameObject.SetActive(show);
		}
		if (show && (int)iconType < m_IconNames.Length)
		{
			m_Icon.textureName = m_IconNames[(int)iconType];
		}
	}

	/// <summary>With iconCount above zero the icon shows as it is.</summary>
	public void SetParam(string text, Color color, int iconCount, Vector3 pos)
	{
		SetText(text, color, pos);
		if (m_Icon != null)
		{
			m_Icon.gameObject.SetActive(iconCount > 0);
		}
	}

	private void SetText(string text, Color color, Vector3 pos)
	{
		if (m_TextMeshHelper != null)
		{
			m_TextMeshHelper.Color = color;
			m_TextMeshHelper.SetText(text);
		}
		m_DeltaTime = 0f;
		m_FirstPos = pos;
		transform.position = m_FirstPos;
		m_LastPos = m_FirstPos + new Vector3(0f, RISE_HEIGHT * transform.localScale.x, 0f);
	}

	void Update()
	{
		m_DeltaTime += Time.deltaTime / RISE_TIME;
		transform.position = Vector3.Lerp(m_FirstPos, m_LastPos, m_DeltaTime);
		if (m_DeltaTime > 0.7f)
		{
			float alpha = Mathf.Clamp01(1f - (m_DeltaTime - 0.7f) / 0.2f);
			if (m_TextMeshHelper != null)
			{
				m_TextMeshHelper.SetAlpha(alpha);
			}
			if (m_Icon != null)
			{
				m_Icon.color = new Color(1f, 1f, 1f, alpha);
			}
		}
		if (m_DeltaTime > 1.0f)
		{
			Destroy(gameObject);
		}
	}
}
