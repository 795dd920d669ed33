/*
 * Friend island response holding the save data string and flags for like, follow and three page
 * states, each false unless the response sets it.
 */
using System;

[Serializable]
public class FriendIslandGetIslandModel : BaseModel<FriendIslandGetIslandModel>
{
    public string saveData;

    // 既に「いいね」しているかどうか
    public bool alreadyLike = false;

    // 既にフォローしているかどうか
    public bool alreadyFriend = false;

    // キャットフードページid
    public bool isCatfood = false;
    // コノハちょうちょページid
    public bool isButterfly = false;
    // ファナッシーちょうちょページid
    public bool isFunassyi = false;

}

[Serializable]
public class BackupIslandList
{
    public string island_1;
    public string island_2;
}
