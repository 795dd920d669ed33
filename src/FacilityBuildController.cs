using System.Collections.Generic;

/// <summary>
/// Which of the second island's facilities the player has built, known on both islands (the save
/// data reads and fills m_BuiltFacilities).
/// </summary>
public class FacilityBuildController
{
	private static FacilityBuildController m_Instance = null;

	public List<ItemList> m_BuiltFacilities = new List<ItemList>();

	private FacilityBuildController()
	{
	}

	public static FacilityBuildController sInstance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new FacilityBuildController();
			}
			return m_Instance;
		}
	}

	public void Add(ItemList facility)
	{
		if (facility != ItemList.NONE && !m_BuiltFacilities.Contains(facility))
		{
			m_BuiltFacilities.Add(facility);
		}
	}

	public bool IsExist(ItemList facility)
	{
		return m_BuiltFacilities.Contains(facility);
	}
}
