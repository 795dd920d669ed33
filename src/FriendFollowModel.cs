/*
 * Follow result; alreadyFriend tells whether following made the relationship mutual.
 */
using System;

[Serializable]
public class FriendFollowModel : BaseModel<FriendFollowModel>
{
    /// <summary>
    /// false=フォローする前からフォロワだったが自分からフォローした
    /// trueフォロワ登録したと同時にお互いにフォローしている状態
    /// 
    /// </summary>
    public bool alreadyFriend;

}
