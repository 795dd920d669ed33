using System;

/// <summary>
/// A processing facility found by its item.
/// </summary>
public class GetFacilityInfoInItemList
{
	private string m_Name;
	private int m_FacilityId = -1;

	public GetFacilityInfoInItemList(ItemList item)
	{
		m_Name = item.ToString();
		if (Enum.IsDefined(typeof(FACILITY_ID), m_Name))
		{
			m_FacilityId = (int)Enum.Parse(typeof(FACILITY_ID), m_Name);
		}
	}

	/// <summary>
	/// -1 when the item is no processing facility.
	/// </summary>
	public int GetFacilityId()
	{
		return m_FacilityId;
	}

	public string GetName()
	{
		return m_Name;
	}
}
