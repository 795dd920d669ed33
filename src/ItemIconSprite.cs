using UnityEngine;

/// <summary>
/// An icon on the exSprite of this object, fitted into a box: the larger side of the image spans
/// the box and the other keeps the image's proportions.
/// </summary>
public class ItemIconSprite : MonoBehaviour
{
	[SerializeField]
	private Vector2 m_Size = new Vector2(60, 60);
	[SerializeField]
	private Color m_Color = Color.white;

	private Vector3 m_BasePosition;
	private bool m_HasBasePosition = false;

	private exSprite Sprite
	{
		get { return GetComponent<exSprite>(); }
	}

	public void SetSprite(ItemList item, Vector2? size = null)
	{
		SetImage(SpriteUtility.GetItemTextureName(item), size);
	}

	public void SetImage(string textureName, Vector2? size = null)
	{
		if (size.HasValue)
		{
			m_Size = size.Value;
		}
		exSprite sprite = Sprite;
		if (sprite == null)
		{
			return;
		}
		SpriteUtility.SetSpriteFromName(sprite, textureName);
		_SetupSprite2();
	}

	/// <summary>The box the icon is fitted into.</summary>
	public void SetScale(Vector2 size)
	{
		m_Size = size;
		_SetupSprite2();
	}

	public void SetColor(Color color)
	{
		m_Color = color;
		exSprite sprite = Sprite;
		if (sprite != null)
		{
			sprite.color = m_Color;
		}
	}

	/// <summary>Moves the icon from where it was first placed.</summary>
	public void SetOffset(Vector2 offset)
	{
		if (!m_HasBasePosition)
		{
			m_BasePosition = transform.localPosition;
			m_HasBasePosition = true;
		}
		transform.localPosition = m_BasePosition + new Vector3(offset.x, offset.y, 0.0f);
	}

	/// <summary>Fits the sprite into the box and gives it the icon's colour again.</summary>
	public void _SetupSprite2()
	{
		exSprite sprite = Sprite;
		if (sprite == null)
		{
			return;
		}
		sprite.color = m_Color;
		float width = sprite.width;
		float height = sprite.height;
		if (width <= 0.0f || height <= 0.0f)
		{
			return;
		}
		float rate = Mathf.Min(m_Size.x / width, m_Size.y / height);
		sprite.scale = new Vector2(rate, rate);
	}
}
