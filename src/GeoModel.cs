/*
 * Location-based friend responses: a success flag for creation and a user list for the nearby
 * search.
 */
using System;
using System.Collections.Generic;

// ニューフレンド申請をすぐに許可する
[Serializable]
public class GeoCreateFriendModel : BaseModel<GeoCreateFriendModel>
{
	public bool success;
}

// 現在地から近い友達を検索
[Serializable]
public class GeoSearchFriendModel : BaseModel<GeoSearchFriendModel>
{
	// 友達一覧
	public List<FriendListInfoModel> userList;
}
