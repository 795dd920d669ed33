using System;
using System.Collections.Generic;

[Serializable]
public class PresentListModel : BaseModel<PresentListModel>
{
	/// <summary>
	/// Presents come a page at a time, and hasNext says whether another page follows.
	/// </summary>
	public int pageNum;									//!< 表示しているページ番号
	public bool hasNext;								//!< 次のページがあるか
	public List<PresentDetailModel> list;				//!< プレゼン一覧
	/// <summary>
	/// Results of accepting presents: the ids that succeeded, kinds and amounts, failures, and the
	/// presents that follow.
	/// </summary>
	public PresentAcceptModel acceptList;				//!< プレゼント受け取った時のリスト
	public MyModel my;									//!< 持ってるアイテム量
}

[Serializable]
public class PresentDetailModel
{
	/// <summary>	プレゼントを受け取ったときに送るID. </summary>
	public int id;

	/// <summary>送信メッセージ.  </summary>
	public string text;

	/// <summary>アイテムかルビーの文字列.  </summary>
	public string type;

	/// <summary>アイテム名(ルビーならnull). </summary>
	public string nm;

	/// <summary>アイテムの個数. </summary>
	public string count;

	/// <summary>プレゼントを送信した日付.  </summary>
	public string createdAt;
}

/// <summary>
/// Owner and client acceptances are listed separately, each with its own id list and map of kinds
/// and amounts.
/// </summary>
[Serializable]
public class PresentAcceptModel
{
	/// <summary>受取成功した件数. </summary>
	public List<int> acceptedIds;

	/// <summary>成功したIDに対する種類と数量を取得. </summary>
	public List<AcceptItemNumModel> typeAcceptedNumMap;

	/// <summary>客として受け取ったプレゼントID.</summary>
	public List<int> acceptClientIds;

	/// <summary>成功したIDに対する種類と数量を取得.</summary>
	public List<AcceptItemNumModel> typeAcceptClientNumMap;

	/// <summary>受取失敗したIDと失敗理由を取得. </summary>
	public List<string> errorMap;

	/// <summary>注文アイコンが出ていた時に客からプレゼントが送られた場合, そのリザルトから次のプレゼントを遷移させる用の配列. </summary>
	public List<PresentDetailModel> nextPresents;

	/// <summary>次のプレゼントが存在するかどうか. </summary>
	public bool hasNext;
}
