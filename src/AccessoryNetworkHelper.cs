using System.Collections.Generic;

/// <summary>
/// What the accessory shop's shelves hold, as the server lays it out: outfit sets, recommended
/// pieces, head and body pieces. Until the server has sent a layout, the head and body shelves
/// hold every outfit of those places the game has, a shelf for each SHELF_ITEM_COUNT of them.
/// </summary>
public static class AccessoryNetworkHelper
{
	/// <summary>Pieces on one shelf when the game lays the shelves out itself.</summary>
	public const int SHELF_ITEM_COUNT = 3;

	/// <summary>Whether the shop shows the button of the accessory news page.</summary>
	public static bool m_IsShowAccessoryNews = false;

	private static List<AccessoryCoordinateShelfModel> s_CoordinateSpace;
	private static List<AccessoryRecommendShelfModel> s_RecommendSpace;
	private static List<AccessoryHeadShelfModel> s_HeadSpace;
	private static List<AccessoryBodyShelfModel> s_BodySpace;

	/// <summary>Takes the shelves the server sent (null keeps a kind as it was).</summary>
	public static void SetSpaces(List<AccessoryCoordinateShelfModel> coordinate, List<AccessoryRecommendShelfModel> recommend, List<AccessoryHeadShelfModel> head, List<AccessoryBodyShelfModel> body)
	{
		if (coordinate != null) s_CoordinateSpace = coordinate;
		if (recommend != null) s_RecommendSpace = recommend;
		if (head != null) s_HeadSpace = head;
		if (body != null) s_BodySpace = body;
	}

	public static List<AccessoryCoordinateShelfModel> GetCoordinateSpace()
	{
		return s_CoordinateSpace ?? new List<AccessoryCoordinateShelfModel>();
	}

	public static List<AccessoryRecommendShelfModel> GetRecommendSpace()
	{
		return s_RecommendSpace ?? new List<AccessoryRecommendShelfModel>();
	}

	public static List<AccessoryHeadShelfModel> GetHeadSpace()
	{
		if (s_HeadSpace != null)
		{
			return s_HeadSpace;
		}
		var result = new List<AccessoryHeadShelfModel>();
		foreach (List<int> items in Chunk(GetItemIds(AccessoryPart.HEAD | AccessoryPart.FACE)))
		{
			result.Add(new AccessoryHeadShelfModel(items));
		}
		return result;
	}

	public static List<AccessoryBodyShelfModel> GetBodySpace()
	{
		if (s_BodySpace != null)
		{
			return s_BodySpace;
		}
		var result = new List<AccessoryBodyShelfModel>();
		foreach (List<int> items in Chunk(GetItemIds(AccessoryPart.BODY)))
		{
			result.Add(new AccessoryBodyShelfModel(items));
		}
		return result;
	}

	/// <summary>The items of the game's outfits for those places, in the order the game lists them.</summary>
	private static List<int> GetItemIds(AccessoryPart parts)
	{
		var ids = new List<int>();
		AccessoryManager.PartPrefabs prefabs = EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs;
		var lists = new List<List<WearAccessoryInfo>>();
		if ((parts & AccessoryPart.HEAD) != 0) lists.Add(prefabs.Head);
		if ((parts & AccessoryPart.EYE) != 0) lists.Add(prefabs.Eye);
		if ((parts & AccessoryPart.MOUTH) != 0) lists.Add(prefabs.Mouth);
		if ((parts & AccessoryPart.BODY_UP) != 0) lists.Add(prefabs.BodyUp);
		if ((parts & AccessoryPart.BODY_DOWN) != 0) lists.Add(prefabs.BodyDown);
		foreach (var list in lists)
		{
			foreach (var wear in list)
			{
				int id = (wear != null) ? (int)wear.ToItemList() : -1;
				if (id >= 0 && !ids.Contains(id))
				{
					ids.Add(id);
				}
			}
		}
		return ids;
	}

	private static IEnumerable<List<int>> Chunk(List<int> ids)
	{
		for (int i = 0; i < ids.Count; i += SHELF_ITEM_COUNT)
		{
			yield return ids.GetRange(i, System.Math.Min(SHELF_ITEM_COUNT, ids.Count - i));
		}
	}
}
