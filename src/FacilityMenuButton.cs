using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A product's icon in the facility panel: a tap queues the product in the panel's facility
/// while a slot is free and the player has its materials, and a free cat comes to make it.
/// </summary>
public class FacilityMenuButton : MonoBehaviour
{
	public void ButtonReleased(ButtonManager iButton)
	{
		ProcessingFacilityUI panel = GetComponentInParent<ProcessingFacilityUI>();
		ProcessingFacilityManager facility = (panel != null) ? panel.m_Manager : null;
		if (facility == null || facility.GetWaitItemList().Count >= facility.GetFacilityReservableCount())
		{
			return;
		}
		// The panel shows each product as the item atlas's "Item000" image moved on by its ItemList value.
		exSprite icon = GetComponent<exSprite>();
		int item = icon.index - icon.atlas.GetIndexByName("Item000");
		// SetItem takes the materials one by one and keeps those taken before one that is short.
		if (HasMaterials((ItemList)item) && facility.SetItem(item))
		{
			CatController.Facility(facility.gameObject);
		}
	}

	// The materials SetItem takes: a flower good's flowers drawn for it, or the product's material slots.
	private static bool HasMaterials(ItemList item)
	{
		ItemListParam.InnerClass param = GameController.GetItemParam(item);
		Dictionary<ItemList, int> materials = new Dictionary<ItemList, int>();
		if (param.AnyThingShopType == ShopType.FLOWER)
		{
			materials = FlowerBedSettingsUtil.I.LoadLotFloristGoods(item);
		}
		else
		{
			ItemList[] slots = { param.Material_0, param.Material_1, param.Material_2, param.Material_3 };
			int[] counts = { param.MaterialCount_0, param.MaterialCount_1, param.MaterialCount_2, param.MaterialCount_3 };
			for (int i = 0; i < slots.Length; i++)
			{
				materials[slots[i]] = (materials.ContainsKey(slots[i]) ? materials[slots[i]] : 0) + counts[i];
			}
		}
		foreach (KeyValuePair<ItemList, int> material in materials)
		{
			if (material.Key != ItemList.NONE && PlayerController.GetItemCount(material.Key) < material.Value)
			{
				return false;
			}
		}
		return true;
	}
}
