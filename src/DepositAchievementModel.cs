using System;

[Serializable]
public class DepositAchievementModel : BaseModel<DepositAchievementModel>
{
	/// <summary>預入に付与したルビー数. </summary>
	public int addRubyNum;

	/// <summary>預入をしたかどうか. </summary>
	public bool isDeposit;

	/// <summary>すでに預入をしたかどうか. </summary>
	public bool alreadyDeposit;
}
