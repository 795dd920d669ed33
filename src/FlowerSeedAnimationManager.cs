/*
 * Spawns a UI crop icon over a seed-gathering flower. SetUICrops instantiates m_UICropObj under
 * the UI shutter icon, places it where this object appears on screen and hands it the item sprite,
 * unless m_IsSetCrops is false.
 */
using UnityEngine;

public class FlowerSeedAnimationManager : MonoBehaviour
{    
    /// <summary>
    /// 種集めをした時の花のアニメーション
    /// </summary>

    private EX2D_AlphaAnimation m_AlphaScript;

    public GameObject m_UICropObj;

    public FlowerSeed m_FlowerSeed;

    public bool m_IsSetCrops = true;

    void StartAlphaAnimation()
    {
       
    }

    public void SetUICrops(ItemList item)
    {
        if (!this.m_IsSetCrops)
        {
            return;
        }

        GameObject obj = Instantiate(this.m_UICropObj) as GameObject;

        obj.transform.parent = UIController.sInstance.m_ShutterIcon;

        // Converts through the main camera to the screen, then through the UI camera back to world
        // space, so the icon lines up on screen with the flower.
        Vector3 tempPos = (GameController.sInstance.m_MainCamera.WorldToScreenPoint(this.transform.position));
        obj.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(tempPos.x, tempPos.y, 0));

        // Depth under the parent is pinned to 1 whatever the conversion produced.
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x , obj.transform.localPosition.y , 1.0f);
        obj.GetComponent<UICropAnimation>().SetCropItemSprite(item);

    }
}
