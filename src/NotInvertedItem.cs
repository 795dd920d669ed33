/*
 * Checks an item against a fixed static exclusion set. IsNotInvertedItem scans the set linearly
 * and returns true on a match, false otherwise.
 */
using System.Collections.Generic;

// 色反転アイテム用NG設定リスト
public class NotInvertedItem
{
	// 指定した名前のアイテムは色反転をしない
	private static readonly HashSet<ItemList> NotInvertedItemList
	= new HashSet<ItemList>()
	{
		ItemList.STONEROADTILE
	};

	public bool IsNotInvertedItem(ItemList item)
	{
		foreach (var item_ in NotInvertedItemList)
			if (item_ == item)
				return true;

		return false;
	}
}
