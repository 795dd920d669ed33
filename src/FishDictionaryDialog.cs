using UnityEngine;

/// <summary>
/// The fish dictionary. Its icons show each fish at a size that follows the fish's own picture
/// size, so a big fish has a big icon.
/// </summary>
public class FishDictionaryDialog : DialogBase
{
	/// <summary>The icon scale of a fish whose picture is of the ordinary size.</summary>
	private const float ICON_SCALE = 1.8f;
	/// <summary>The picture size that Fish shows at its ordinary scale.</summary>
	private const float STANDARD_IMAGE_SCALE = 20.0f;

	/// <summary>The icon scale of a fish: the ordinary scale times the fish's picture scale.</summary>
	public static Vector2 GetFishSize(ItemList fish)
	{
		if (GameController.sInstance != null && GameController.sInstance.m_FishList != null)
		{
			foreach (FishListParam.InnerClass param in GameController.sInstance.m_FishList.Param)
			{
				if (param.Name == fish && param.ImageScale > 0.0f)
				{
					float scale = ICON_SCALE * param.ImageScale / STANDARD_IMAGE_SCALE;
					return new Vector2(scale, scale);
				}
			}
		}
		return new Vector2(ICON_SCALE, ICON_SCALE);
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "CloseButton":
			UIController.CloseDialog(name);
			break;
		}
	}
}
