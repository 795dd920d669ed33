/// <summary>
/// 召喚する寮リスト
/// </summary>
using UnityEngine;
public class MeowingFriendList : MonoBehaviour
{
    [SerializeField]
    private TextMeshHelper m_Lv;
    [SerializeField]
    private TextMeshHelper m_IslandName;

    /// <summary>
    /// Stays null until SetParam runs; FriendModel exposes it read-only.
    /// </summary>
    private FriendListInfoModel m_FriendModel = null;
    public FriendListInfoModel FriendModel { get { return m_FriendModel; } }

    /// <summary>
    /// パラメーターをセットする
    /// </summary>
    /// <param name="model"></param>
    public void SetParam(FriendListInfoModel model)
    {
        m_FriendModel = model;

        // InitObject reads m_FriendModel, so it must be assigned first; a null model or
        // friendDetail throws there.
        InitObject();
    }

    /// <summary>
    /// オブジェクトの初期化を行う
    /// </summary>
    private void InitObject()
    {
        // Button callbacks go to the SearchMeowingDialog found among this object's parents.
        GetComponent<ButtonManager>().CallBackClass = GameObjectExtension.GetComponentInParents<SearchMeowingDialog>(this.gameObject).gameObject;

        // Lvを表示
        m_Lv.SetText(m_FriendModel.friendDetail.lv.ToString());

        // 島名を表示
        m_IslandName.SetText(m_FriendModel.friendDetail.name);
    }

}
