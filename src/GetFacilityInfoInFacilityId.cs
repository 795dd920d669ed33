using System;

/// <summary>
/// A processing facility found by its facility id.
/// </summary>
public class GetFacilityInfoInFacilityId
{
	private string m_Name = string.Empty;
	private ItemList m_ItemList = ItemList.NONE;

	public GetFacilityInfoInFacilityId(int facilityId)
	{
		if (Enum.IsDefined(typeof(FACILITY_ID), facilityId))
		{
			m_Name = ((FACILITY_ID)facilityId).ToString();
			m_ItemList = (ItemList)Enum.Parse(typeof(ItemList), m_Name);
		}
	}

	/// <summary>
	/// The facility's item name; empty for an unknown id.
	/// </summary>
	public string GetName()
	{
		return m_Name;
	}

	/// <summary>
	/// NONE for an unknown id.
	/// </summary>
	public ItemList GetItemList()
	{
		return m_ItemList;
	}
}
