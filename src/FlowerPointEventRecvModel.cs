using System;

[Serializable]
public class FlowerPointEventRecvModel : BaseModel<FlowerPointEventRecvModel>
{
	/// <summary>
	/// フラワーポイント計測イベントの受け取った人数が格納される
	/// </summary>
	public string key;

	/// <summary>
	/// 参加人数
	/// </summary>
	public int alreadyGotPresentNum;
}
