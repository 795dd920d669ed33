using UnityEngine;

/// <summary>
/// The mark laid over a tool's shop icon when the item is a pack of ten of that tool.
/// </summary>
public class ToolOption : MonoBehaviour
{
	[SerializeField] private exSprite m_Sprite;
	[SerializeField] private string m_AxTextureName = "AX10_Option";
	[SerializeField] private string m_PickaxTextureName = "PICKAX10_Option";

	private exSprite Sprite
	{
		get
		{
			if (m_Sprite == null)
			{
				m_Sprite = GetComponent<exSprite>();
			}
			return m_Sprite;
		}
	}

	/// <summary>Shows the mark of the pack item; any other item shows none.</summary>
	public void ToolOptionSpriteSet(ItemList item)
	{
		if (Sprite == null)
		{
			return;
		}
		string textureName = null;
		if (item == ItemList.AX10)
		{
			textureName = m_AxTextureName;
		}
		else if (item == ItemList.PICKAX10)
		{
			textureName = m_PickaxTextureName;
		}
		Sprite.gameObject.SetActive(textureName != null);
		if (textureName != null)
		{
			Sprite.textureName = textureName;
		}
	}

	/// <summary>Takes the icon's sprite scale, so the mark fits the icon it lies on.</summary>
	public void ToolOptionScale(Vector2 scale)
	{
		if (Sprite != null)
		{
			Sprite.scale = scale;
		}
	}
}
