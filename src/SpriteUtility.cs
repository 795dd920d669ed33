using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts images on sprites by name. An item's image is named "Item" and its object id in four
/// digits ("Item0035"). A sprite whose atlas lacks the image takes the first known atlas that has
/// it; a dynamic atlas loads any image it is given.
/// </summary>
public static class SpriteUtility
{
	/// <summary>An atlas and the index of an image in it.</summary>
	public class SpriteInfo
	{
		public exAtlas atlas;
		public int index;

		public SpriteInfo(exAtlas atlas, int index)
		{
			this.atlas = atlas;
			this.index = index;
		}
	}

	/// <summary>Atlases met so far, searched for images their sprites' own atlases lack.</summary>
	private static List<exAtlas> s_Atlases = new List<exAtlas>();

	public static string GetItemTextureName(ItemList item)
	{
		return "Item" + string.Format("{0:D4}", (int)item);
	}

	public static void SetItemSprite(exSprite sprite, ItemList item, ItemMaterialType type = ItemMaterialType.Default)
	{
		SetSpriteFromName(sprite, GetItemTextureName(item), type);
	}

	public static void SetSpriteFromName(exSprite sprite, string textureName, ItemMaterialType type = ItemMaterialType.Default)
	{
		if (sprite == null || string.IsNullOrEmpty(textureName))
		{
			return;
		}
		Remember(sprite.atlas);
		if (sprite.atlas != null && (sprite.atlas.dynamic || sprite.atlas.GetIndexByName(textureName) >= 0))
		{
			sprite.textureName = textureName;
			return;
		}
		SpriteInfo info = SearchAtlas(sprite.atlas, textureName);
		if (info != null)
		{
			sprite.SetSprite(info.atlas, info.index);
		}
		else
		{
			// Kept as the wanted image, so a later load can still find it.
			sprite.textureName = textureName;
		}
	}

	/// <summary>Like SetSpriteFromName, and the sprite takes the image's own size.</summary>
	public static void SetSpriteFromName3(exSprite sprite, string textureName, ItemMaterialType type = ItemMaterialType.Default)
	{
		SetSpriteFromName(sprite, textureName, type);
		if (sprite != null && sprite.atlas != null && sprite.index >= 0)
		{
			sprite.SetSprite(sprite.atlas, sprite.index, true);
		}
	}

	/// <summary>
	/// The atlas holding an image: first the one given, then the screen's atlas, then the atlases
	/// met before. Null when none has it.
	/// </summary>
	public static SpriteInfo SearchAtlas(exAtlas first, string textureName)
	{
		if (string.IsNullOrEmpty(textureName))
		{
			return null;
		}
		Remember(first);
		if (UIController.sInstance != null)
		{
			Remember(UIController.sInstance.m_UIAtlas);
		}
		if (first != null && first.GetIndexByName(textureName) >= 0)
		{
			return new SpriteInfo(first, first.GetIndexByName(textureName));
		}
		foreach (exAtlas atlas in s_Atlases)
		{
			if (atlas == null)
			{
				continue;
			}
			int index = atlas.GetIndexByName(textureName);
			if (index >= 0)
			{
				return new SpriteInfo(atlas, index);
			}
		}
		return null;
	}

	private static void Remember(exAtlas atlas)
	{
		if (atlas != null && !s_Atlases.Contains(atlas))
		{
			s_Atlases.Add(atlas);
		}
	}
}
