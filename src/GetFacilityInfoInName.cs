using System;

/// <summary>
/// A processing facility found by its item name.
/// </summary>
public class GetFacilityInfoInName
{
	private ItemList m_ItemList = ItemList.NONE;
	private int m_FacilityId = -1;

	public GetFacilityInfoInName(string name)
	{
		if (Enum.IsDefined(typeof(FACILITY_ID), name))
		{
			m_FacilityId = (int)Enum.Parse(typeof(FACILITY_ID), name);
			m_ItemList = (ItemList)Enum.Parse(typeof(ItemList), name);
		}
	}

	/// <summary>
	/// -1 when the name is no processing facility.
	/// </summary>
	public int GetFacilityId()
	{
		return m_FacilityId;
	}

	/// <summary>
	/// NONE when the name is no processing facility.
	/// </summary>
	public ItemList GetItemList()
	{
		return m_ItemList;
	}
}
