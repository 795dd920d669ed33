using System;

/// <summary>
/// Item helpers.
/// </summary>
public static class ItemUtility
{
	/// <summary>
	/// The item with the given id (its ItemList value); NONE when no item has that id.
	/// </summary>
	public static ItemList GetItemListById(int id)
	{
		if (!Enum.IsDefined(typeof(ItemList), id))
		{
			return ItemList.NONE;
		}
		return (ItemList)id;
	}

	/// <summary>
	/// Gives the player count of the item: decorations go into the box, everything else into the
	/// stock.
	/// </summary>
	public static void AddItem(ItemList item, int count)
	{
		ItemListParam.InnerClass param = GameController.GetItemParam(item);
		if (param == null)
		{
			return;
		}
		switch (param.ShopType)
		{
		case ShopType.DECORATION:
		case ShopType.SEASON:
		case ShopType.NONSEASON:
			PlayerController.AddBoxItemList(item, count);
			break;
		default:
			PlayerController.AddItemCount(item, count);
			break;
		}
	}
}
