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
		if (facility.SetItem(item))
		{
			CatController.Facility(facility.gameObject);
		}
	}
}
