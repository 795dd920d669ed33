/*
 * Response holding only the player's own island summary.
 */
using System;

[Serializable]
public class FriendMyIslandModel : BaseModel<FriendMyIslandModel>
{
	public FriendListInfoModel myIsland;
}
