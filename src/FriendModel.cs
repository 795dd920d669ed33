/*
 * Response models for island and friend actions: create, decorate, rename, like, lookup by user
 * id, quick permit, remove and unfollow. Models that change the player's island return its updated
 * FriendListInfoModel; liking and lookup return the other user's island; permit and remove carry
 * only the shared BaseModel fields.
 */
using System;

// 島情報作成
[Serializable]
public class FriendIslandCreateModel : BaseModel<FriendIslandCreateModel>
{
    public bool success;
}

// 島情報データの上書き
[Serializable]
public class FriendSetIslandDecoModel : BaseModel<FriendSetIslandDecoModel>
{
    /// <summary>
    /// Saving decoration also returns the player state in MyModel.
    /// </summary>
    public MyModel my;
    public FriendListInfoModel myIsland;
}

// 島名を変更する
[Serializable]
public class FriendChangeNameModel : BaseModel<FriendChangeNameModel>
{
    // 名前を変えたあとの島情報
    public FriendListInfoModel myIsland;
}

// 「いいね」する
[Serializable]
public class FriendAddLikeCountModel : BaseModel<FriendAddLikeCountModel>
{
    public FriendListInfoModel friendIsland;
}

// フォロワーさんの島情報（フレンドかどうかに関わらず情報を取得できる。つまりニヤリン便利帳から）
[Serializable]
public class FriendIslandFromUserIdModel : BaseModel<FriendIslandFromUserIdModel>
{
    public FriendListInfoModel friendIsland;
}

// フレンド申請をすぐに許可する
[Serializable]
public class FriendQuickPermitModel : BaseModel<FriendQuickPermitModel>
{
}

// フレンド削除する
[Serializable]
public class FriendRemoveModel : BaseModel<FriendRemoveModel>
{
}

// フォローやめる
[Serializable]
public class FriendUnfollowModel : BaseModel<FriendUnfollowModel>
{
    /// <summary>
    /// 現状は分析用の値で利用してない。（2016/02/18現状)
    /// true=フォロー解除してもフォロワの状態が残っているからフォロワではいる
    /// false=フォロー解除した時点でフォロワではない
    /// </summary>
    public bool alreadyFriend;
}
