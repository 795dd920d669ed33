using UnityEngine;

/// <summary>
/// The icon of the shop extension: the shop building as it becomes at the next shop level.
/// </summary>
public class ExtendShopIconManager : MonoBehaviour
{
	/// <summary>Image of the shop at each level, from level 0 up.</summary>
	[SerializeField] private string[] m_LevelTextureNames = new string[] { "Shop_01", "Shop_02", "Shop_03", "Shop_04", "Shop_05" };

	/// <summary>Shows the image of the level the next extension gives (the last once at the top).</summary>
	public void UISet()
	{
		int level = Mathf.Clamp(ShopLevelController.GetShopLevel() + 1, 0, m_LevelTextureNames.Length - 1);
		var sprite = GetComponent<exSprite>();
		if (sprite != null && m_LevelTextureNames.Length > 0)
		{
			sprite.textureName = m_LevelTextureNames[level];
		}
		SetRenderersEnabled(true);
	}

	public void SetHide()
	{
		SetRenderersEnabled(false);
	}

	private void SetRenderersEnabled(bool enabled)
	{
		foreach (var renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.enabled = enabled;
		}
	}
}
