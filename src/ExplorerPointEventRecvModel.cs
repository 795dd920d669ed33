using System;

[Serializable]
public class ExplorerPointEventRecvModel : BaseModel<ExplorerPointEventRecvModel>
{
    /// <summary>
    /// エクスプローラー(チロルの冒険)の受け取った人数が格納される
    /// </summary>
    public string key;

    /// <summary>
    /// 参加人数
    /// </summary>
    public int alreadyGotPresentNum;
}
