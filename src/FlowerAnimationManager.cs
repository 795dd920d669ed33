/*
 * Handles a flower growing in a field. It can fade its own sprite out through EX2D_AlphaAnimation,
 * and SetUIFlower spawns a UI crop icon at the flower's on-screen spot and gives it the item's
 * sprite.
 */
using UnityEngine;

public class FlowerAnimationManager : MonoBehaviour
{
    /// <summary>
    /// 畑で生えてくる花のアニメーション
    /// 後処理は花の収穫口の部分です
    /// </summary>

    private EX2D_AlphaAnimation m_AlphaScript;

    public GameObject m_UICropObj;

    public ItemList m_GrowItem;

    public Transform m_Harvest;

    public bool m_IsSetCrops = true;

    /// <summary>
    /// 次のシーンに移動するときのアニメーション
    /// </summary>
    void StartAlphaAnimation()
    {
        exSprite alphaSprite = this.GetComponent<exSprite>();

        this.m_AlphaScript = this.GetComponent<EX2D_AlphaAnimation>();

        //アニメーションのセット
        this.m_AlphaScript.SetAnimation(alphaSprite, EX2D_AlphaAnimation.AnimationType.FADE_OUT, 0.2f);
    }

    public void SetUIFlower(ItemList item)
    {
        // With m_IsSetCrops false, no UI icon is made.
        if (!this.m_IsSetCrops)
        {
            return;
        }

        GameObject obj = Instantiate(this.m_UICropObj) as GameObject;

        obj.transform.parent = UIController.sInstance.m_ShutterIcon;

        // The world position goes through the main camera to screen pixels, then through the UI
        // camera back to world space, so the icon appears over the flower as seen on screen.
        Vector3 tempPos = (GameController.sInstance.m_MainCamera.WorldToScreenPoint(this.transform.position));
        obj.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(tempPos.x, tempPos.y, 0));

        // Local z under the shutter icon is forced to 1, replacing the depth from the screen
        // conversion.
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 1.0f);
        obj.GetComponent<UICropAnimation>().SetCropItemSprite(item);

    }
}
