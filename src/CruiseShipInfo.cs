using System;

/// <summary>
/// The second island's cruise ship as saved: how far it has been extended.
/// </summary>
[Serializable]
public class CruiseShipInfo
{
	public enum KIND
	{
		NONE = -1,
		LEVEL_01 = 0,
		LEVEL_02,
		LEVEL_03,
		LEVEL_04,
		LEVEL_05,
		// The largest ship: MapController.GetCruiseShipLevel answers no kind above LEVEL_03.
		GRIDPIER = LEVEL_03,
		SS = LEVEL_03,
	}

	// The island starts with the first ship.
	public KIND cruiseShipLevel = KIND.LEVEL_01;
}
