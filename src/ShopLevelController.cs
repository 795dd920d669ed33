using UnityEngine;

/// <summary>
/// The level of the player's shop on the first island: -1 before it opens, then 0 to MAX_LEVEL
/// as it is extended. It is kept as the count of the shop extension item the player holds (the
/// opening gives the first one), so it is saved with the player's items.
/// </summary>
public static class ShopLevelController
{
	public const int CLOSED_LEVEL = -1;
	public const int MAX_LEVEL = 4;

	public static int GetShopLevel()
	{
		if (PlayerController.sInstance == null)
		{
			return CLOSED_LEVEL;
		}
		return Mathf.Clamp(PlayerController.GetItemCount(ItemList.EXTENDSHOP) - 1, CLOSED_LEVEL, MAX_LEVEL);
	}

	/// <summary>Brings a stored level into range and the shop's looks in line with it.</summary>
	public static void Initialize()
	{
		SetShopLevel(GetShopLevel());
		UpdateShop();
	}

	/// <summary>Opens the shop at level 0; an open shop keeps its level.</summary>
	public static void Open()
	{
		if (GetShopLevel() == CLOSED_LEVEL)
		{
			SetShopLevel(0);
		}
	}

	/// <summary>One extension bought: the next level, up to MAX_LEVEL.</summary>
	public static void AddShopLevel()
	{
		SetShopLevel(Mathf.Min(GetShopLevel() + 1, MAX_LEVEL));
	}

	/// <summary>Adds a level at once and shows it (the purchase plays an opening effect instead).</summary>
	public static void DebugAddShopLevel()
	{
		AddShopLevel();
		UpdateShop();
	}

	private static void SetShopLevel(int level)
	{
		if (PlayerController.sInstance == null)
		{
			return;
		}
		int count = Mathf.Clamp(level, CLOSED_LEVEL, MAX_LEVEL) + 1;
		PlayerController.AddItemCount(ItemList.EXTENDSHOP, count - PlayerController.GetItemCount(ItemList.EXTENDSHOP));
	}

	private static void UpdateShop()
	{
		if (OrderShopPositionManager.sInstance != null)
		{
			OrderShopPositionManager.sInstance.SetShop(false);
		}
	}
}
