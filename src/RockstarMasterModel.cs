using System;

/// <summary>
/// How many star rocks the island may hold, and how many hours a new one takes.
/// </summary>
[Serializable]
public class RockstarMasterModel : BaseModel<RockstarMasterModel>
{
	public int maxStarNum;
	public int interval;
}
