using System;

/// <summary>
/// The save data's own state: the island last played, and the one-time steps done.
/// </summary>
[Serializable]
public class SystemSaveModel
{
	public MAP_TYPE mapType = MAP_TYPE.FIRST_MAP;
	/// <summary>The second island has had its starting objects placed.</summary>
	public bool isCreateSecondMap;
	/// <summary>The player's shop has been opened (its opening tutorial ran).</summary>
	public bool isShopOpened;
	/// <summary>When the data was last saved (GameController.GetNowTime ticks).</summary>
	public long saveTime;
}
