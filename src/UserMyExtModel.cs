using System;

/// <summary>
/// The player's record with the island's summary as friends see it.
/// </summary>
[Serializable]
public class UserMyExtModel : BaseModel<UserMyExtModel>
{
	public MyModel my;
	public FriendListInfoModel myIsland;
}
