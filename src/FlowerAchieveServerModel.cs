/// <summary>
/// 指定回数釣った時に花を貰えるモデルのデータの保存先
/// </summary>
public class FlowerAchieveServerModel : BaseModel<FlowerAchieveServerModel>
{
    /// <summary> 受け取った回数 </summary>
    public int acceptCount;

    /// <summary> 達成回数1 </summary>
    public int achieve1;

    /// <summary> 達成回数2 </summary>
    public int achieve2;
}
