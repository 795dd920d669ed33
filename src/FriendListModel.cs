/*
 * Response shapes for friend lists. The follow, follower, combined and recommended lists all reuse
 * FriendListInfoModel, which pairs an island summary with fireworks state. The follower list is
 * paged through hasNext and carries a total count; the follow and combined lists also return the
 * player's own island.
 */
using System;
using System.Collections.Generic;

// フォローする
[Serializable]
public class FriendFollowListModel : BaseModel<FriendFollowListModel>
{
    // フォローしている友達たち
    public List<FriendListInfoModel> friends;

    // 自分の島
    public FriendListInfoModel myIsland;
}


// フォロワー一覧
[Serializable]
public class FriendFollowerListModel : BaseModel<FriendFollowerListModel>
{
    // フォローしている友達たち
    public List<FriendListInfoModel> friends;
    public bool hasNext;        // 次ページは存在するか
    public int followerCount;      // フォロワー総数
}


// 友達一覧
[Serializable]
public class FriendListModel : BaseModel<FriendListModel>
{
    // フォローしている&フォロワー友達たち
    public List<FriendListInfoModel> friends;

    // 自分の島
    public FriendListInfoModel myIsland;
}


// ネコースユーザ一覧
[Serializable]
public class RecommendUserListModel : BaseModel<RecommendUserListModel>
{
    // 総合ランキングユーザ達
    public List<FriendListInfoModel> randomUsers;

    // 総合ランキングユーザ達（ありえないレベルマン）
    public List<FriendListInfoModel> topUsers;
}



// 友達達の簡易情報
[Serializable]
public class FriendListInfoModel
{
    // 島の簡易情報
    public FriendListDetailModel friendDetail;
    // 花火情報
    public FireworksInfoModel fireworks;
}


/// <summary>
/// Per-user island summary, nested in FriendListInfoModel as friendDetail.
/// </summary>
[Serializable]
public class FriendListDetailModel
{
    // 友達の人ID
    public int userId;

    // 島の名前
    public string name;

    // 「いいね」された数
    public int likeCount;

    // プレイヤー（店長）のレベル
    public int lv;

    // 本社のステージ（LvなのかStageなのか）
    public int shopLv;

    // 開拓(公開した拡張フィールド)
    public int extendFieldLv;

    // 場所
    public string address;
}

/// <summary>
/// Fireworks state per user: type id, an on flag and an integer limit.
/// </summary>
[Serializable]
public class FireworksInfoModel
{
    // 花火の種類
    public int typeId;

    public bool on;

    public int limit;
}
