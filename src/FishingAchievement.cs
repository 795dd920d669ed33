/// <summary>
/// The three feats of a fish's dictionary page (see FishListParam): caught often enough, caught big
/// enough, and caught without a miss (with the feat's rod). A feat met for the first time turns
/// from 0 to 1 (met, its reward not yet taken).
/// </summary>
public static class FishingAchievement
{
	public static FishingModel.FishRecord CheckAchievement(FishingModel.FishRecord record, FishListParam.InnerClass fishInfo, ItemList rod, int missCount)
	{
		_CheckCountAndSize(record, fishInfo);
		if (record.achieve3_state == 0 && missCount == 0
			&& (fishInfo.AchieveRod == ItemList.NONE || fishInfo.AchieveRod == rod))
		{
			record.achieve3_state = 1;
		}
		return record;
	}

	/// <summary>A fish of the fishery's haul was not fought, so only the count and size feats apply.</summary>
	public static FishingModel.FishRecord CheckFisheryAchievement(FishingModel.FishRecord record, FishListParam.InnerClass fishInfo)
	{
		_CheckCountAndSize(record, fishInfo);
		return record;
	}

	private static void _CheckCountAndSize(FishingModel.FishRecord record, FishListParam.InnerClass fishInfo)
	{
		if (record.achieve1_state == 0 && fishInfo.AchieveCount > 0 && record.count >= fishInfo.AchieveCount)
		{
			record.achieve1_state = 1;
		}
		if (record.achieve2_state == 0 && fishInfo.AchieveSize > 0 && record.size >= fishInfo.AchieveSize)
		{
			record.achieve2_state = 1;
		}
	}
}
