/*
 * Friend island split into a common string and two island strings, with the same like, follow and
 * page flags as the full island model.
 */
using System;

[Serializable]
public class FriendIslandPartialModel : BaseModel<FriendIslandPartialModel>
{
	public string common;
	public string island_1;
	public string island_2;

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
