using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The second island's area display: counts, per area and obstacle type, the obstacles whose
/// sprites have loaded and so have appeared on the island.
/// </summary>
public class UIArea2 : Singleton<UIArea2>
{
	private Dictionary<ItemList, int>[] m_WarpedCounts = { new Dictionary<ItemList, int>(), new Dictionary<ItemList, int>() };

	/// <summary>An obstacle of the first (rows below 17) or second area has appeared.</summary>
	public void Warp(ItemList obstacle, bool isFirstArea)
	{
		Dictionary<ItemList, int> counts = m_WarpedCounts[isFirstArea ? 0 : 1];
		int count;
		counts.TryGetValue(obstacle, out count);
		counts[obstacle] = count + 1;
	}
}
