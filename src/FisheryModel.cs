using System;

/// <summary>
/// The fishery as saved: its boats and the routes the boats sail.
/// </summary>
[Serializable]
public class FisheryModel
{
	[Serializable]
	public class BoatInfo
	{
		public bool isBuy;
		/// <summary>Voyages left before the boat needs mending.</summary>
		public int count;
	}

	[Serializable]
	public class RouteInfo
	{
		/// <summary>The player has looked at the route (it is no longer shown as new).</summary>
		public bool hasTapped;
	}
}
