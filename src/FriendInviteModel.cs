/*
 * Invite response carrying only the invited friend's user id.
 */
using System;

[Serializable]
public class FriendInviteModel : BaseModel<FriendInviteModel>
{
    public int FriendUserId;
}
