using System;
using UnityEngine;

/// <summary>
/// The fishery's routes: the boat that sails it, the crew it needs, the time at sea, the fishing
/// level that opens the route and the fish that can be caught on it.
/// </summary>
public class FisheryRouteParam : DataClassBase
{
	public Param[] Params;

	[Serializable]
	public class Param
	{
		public ItemList Name = ItemList.NONE;
		public ItemList BoatName = ItemList.NONE;
		public int NeedPeople = 1;
		// Seconds at sea.
		public int FisheryTime = 3600;
		public int UnlockFishingLevel;
		public ItemList[] Fishes = new ItemList[0];
	}

	/// <summary>The route's row, or null.</summary>
	public Param GetParamByName(ItemList name)
	{
		if (Params == null)
		{
			return null;
		}
		return Array.Find(Params, c => c.Name == name);
	}
}
