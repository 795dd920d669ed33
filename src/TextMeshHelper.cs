using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets the text, colour and size of a label: the TextMesh on this object, or its exSpriteFont
/// when it has no TextMesh. Child labels named "Outline..." draw the outline and take the outline
/// colour and the same text.
/// </summary>
public class TextMeshHelper : MonoBehaviour
{
	private const string OUTLINE_PREFIX = "Outline";

	[SerializeField]
	private string m_Text = string.Empty;
	[SerializeField]
	private Color m_Color = Color.white;
	[SerializeField]
	private Color m_OutlineColor = Color.black;

	public string text
	{
		get { return m_Text; }
		set { SetText(value); }
	}

	/// <summary>The text colour.</summary>
	public Color Color
	{
		get { return m_Color; }
		set
		{
			m_Color = value;
			ApplyColor();
		}
	}

	public Color OutlineColor
	{
		get { return m_OutlineColor; }
		set
		{
			m_OutlineColor = value;
			ApplyColor();
		}
	}

	public void SetText(string value)
	{
		m_Text = (value != null) ? value : string.Empty;
		TextMesh mesh = GetComponent<TextMesh>();
		if (mesh != null)
		{
			mesh.text = m_Text;
		}
		else
		{
			exSpriteFont font = GetComponent<exSpriteFont>();
			if (font != null)
			{
				font.text = m_Text;
			}
		}
		foreach (TextMesh outline in Outlines())
		{
			outline.text = m_Text;
		}
	}

	/// <summary>
	/// Shows the localized text of key. With newLine the "\n" written in the text becomes a line
	/// break; suffix is added after the text.
	/// </summary>
	public void SetTextByKeyString(string key, bool newLine = false, string suffix = "")
	{
		string value = GameString.GetString(key);
		if (newLine && value != null)
		{
			value = value.Replace("\\n", "\n");
		}
		SetText(value + suffix);
	}

	public void SetColor(Color color)
	{
		Color = color;
	}

	/// <summary>Changes only the opacity of the text and its outline.</summary>
	public void SetAlpha(float alpha)
	{
		m_Color.a = alpha;
		m_OutlineColor.a = alpha;
		ApplyColor();
	}

	public void SetCharacterSize(float size)
	{
		TextMesh mesh = GetComponent<TextMesh>();
		if (mesh != null)
		{
			mesh.characterSize = size;
		}
		foreach (TextMesh outline in Outlines())
		{
			outline.characterSize = size;
		}
	}

	public void SetLineSpacing(float spacing)
	{
		TextMesh mesh = GetComponent<TextMesh>();
		if (mesh != null)
		{
			mesh.lineSpacing = spacing;
		}
		foreach (TextMesh outline in Outlines())
		{
			outline.lineSpacing = spacing;
		}
	}

	/// <summary>Shows the text and colours as they are set now.</summary>
	public void Apply()
	{
		SetText(m_Text);
		ApplyColor();
	}

	private void ApplyColor()
	{
		TextMesh mesh = GetComponent<TextMesh>();
		if (mesh != null)
		{
			mesh.color = m_Color;
		}
		else
		{
			exSpriteFont font = GetComponent<exSpriteFont>();
			if (font != null)
			{
				font.topColor = m_Color;
				font.botColor = m_Color;
			}
		}
		foreach (TextMesh outline in Outlines())
		{
			outline.color = m_OutlineColor;
		}
	}

	private IEnumerable<TextMesh> Outlines()
	{
		foreach (Transform child in transform)
		{
			if (child.name.StartsWith(OUTLINE_PREFIX))
			{
				TextMesh outline = child.GetComponent<TextMesh>();
				if (outline != null)
				{
					yield return outline;
				}
			}
		}
	}
}
