using System.Collections.Generic;

/// <summary>
/// Facility helpers.
/// </summary>
public static class FacilityUtil
{
	// Facilities of the second island; the facility build list keeps track of them.
	private static readonly HashSet<ItemList> SecondIslandFacilities = new HashSet<ItemList>()
	{
		ItemList.DONUTSHOP,
		ItemList.SOUPSHOP,
		ItemList.CREPESHOP,
		ItemList.RAMENSHOP,
	};

	public static bool IsSecondIslandFacility(ItemList facility)
	{
		return SecondIslandFacilities.Contains(facility);
	}
}
