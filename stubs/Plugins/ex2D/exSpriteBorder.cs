// Stand-in for the ex2D sprite plug-in: exSpriteBorder, a nine-slice sprite of any width and
// height. Nothing is drawn.
using UnityEngine;

public class exSpriteBorder : exSpriteBase
{
	[SerializeField] private exGUIBorder m_GuiBorder;
	[SerializeField] private exAtlas m_Atlas;
	[SerializeField] private int m_Index = -1;

	public exGUIBorder guiBorder
	{
		get { return m_GuiBorder; }
	}

	public exAtlas atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public int index
	{
		get { return m_Index; }
	}

	/// <summary>
	/// Takes the border and the atlas that holds its image.
	/// </summary>
	public void SetBorder(exGUIBorder border, exAtlas borderAtlas)
	{
		m_GuiBorder = border;
		m_Atlas = borderAtlas;
		m_Index = (border != null && borderAtlas != null) ? borderAtlas.GetIndexByName(border.textureName) : -1;
	}
}
