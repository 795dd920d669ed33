/*
 * Serializable record holding an invite code, two invite counts and a flag.
 */
using System;

[Serializable]
public class FriendInviteInfoModel : BaseModel<FriendInviteInfoModel>
{
    public string inviteCode;
    public int inviteCount;
    public int maxInviteCount;
    public bool alreadyInvite;
}
