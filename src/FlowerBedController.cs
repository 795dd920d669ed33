using System.Collections.Generic;

/// <summary>
/// The flower dictionary's records: how many of each flower the player has grown, and which of
/// its rewards are reached (0 not yet, 1 reached, 2 received).
/// </summary>
public class FlowerBedController
{
	public const int ACHIEVE_RANK_COUNT = 2;

	public class AchieveInfo
	{
		public int totalCount = 0;
		public int[] isAchieveClearedList = new int[ACHIEVE_RANK_COUNT];
	}

	private static FlowerBedController m_Instance = null;

	private Dictionary<ItemList, AchieveInfo> m_Achieve = new Dictionary<ItemList, AchieveInfo>();

	private FlowerBedController()
	{
	}

	public static FlowerBedController I
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new FlowerBedController();
			}
			return m_Instance;
		}
	}

	/// <summary>The records by flower; the save data reads and fills it.</summary>
	public Dictionary<ItemList, AchieveInfo> Achieve
	{
		get { return m_Achieve; }
	}

	/// <summary>Counts count more of the flower grown and marks the rewards its counts reach.</summary>
	public void AddTotalCountDictionary(ItemList flower, int count)
	{
		AchieveInfo info;
		if (!m_Achieve.TryGetValue(flower, out info))
		{
			info = new AchieveInfo();
			m_Achieve.Add(flower, info);
		}
		info.totalCount += count;

		FlowerParam table = (GameController.sInstance != null) ? GameController.sInstance.m_FlowerParam : null;
		if (table == null)
		{
			return;
		}
		foreach (FlowerParam.Param param in table.Params)
		{
			if (param.Name != flower)
			{
				continue;
			}
			int[] counts = param.AchieveCounts;
			for (int rank = 0; rank < counts.Length && rank < info.isAchieveClearedList.Length; rank++)
			{
				if (info.isAchieveClearedList[rank] == 0 && counts[rank] > 0 && info.totalCount >= counts[rank])
				{
					info.isAchieveClearedList[rank] = 1;
				}
			}
			break;
		}
	}
}
