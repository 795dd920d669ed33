/*
 * Lays out and styles one facility button. Awake caches its frame, background and item sprites.
 * The button keeps a default local position, scale and rotation, restores them in ResetButtonStyle
 * and offsets them on select and unselect. Callers either capture the current transform with
 * SetDefaultPos() or pick a slot from fixed layout tables by button count and index, which also
 * resizes the sprites and the item icon. Awake must run before the layout overload, because
 * SetDefScale writes to the cached sprites. The button also holds the ItemList it represents.
 */
using UnityEngine;

public class FacilityButton : MonoBehaviour {
    /*********************************************
    * @fn   Awake.
    * @note It is called when the script is loaded
     ********************************************/
    void Awake() {
        this.m_Frame = this.transform.GetComponent<exSpriteBorder>();
        // "Bg" and "Item" must exist as direct children, each with the sprite type used here, or
        // the later scale calls have nothing to act on.
        this.m_Bg = this.transform.FindChild("Bg").GetComponent<exSpriteBorder>();
        this.m_ItemSprite = this.transform.FindChild("Item").GetComponent<exSprite>();
    }
    /// <summary>
    /// 初期位置を設定する
    /// </summary>
    public void SetDefaultPos()
    {
        // Whatever transform the button has now becomes the state that ResetButtonStyle and the
        // select offsets return to.
        this.m_DefPos = this.transform.localPosition;
        this.m_DefScale = this.transform.localScale;
        this.m_DefRotation = this.transform.localEulerAngles;

        this.ResetButtonStyle();
    }

    /// <summary>
    /// 初期位置を設定する
    /// </summary>
    public void SetDefaultPos(int allButtonCount, int buttonNum)
    {
        // An index equal to or above the count returns early and leaves the previous defaults in
        // place.
        if (allButtonCount <= buttonNum) {
            return;
        }

        Vector3 buttonPosition;
        Vector2 buttonScale;
        // Counts 4, 3, 2 and 1 have their own one-row tables; any other count uses the two-row,
        // eight-slot table. Four buttons share the 1.5 scale of the eight-slot layout, and one
        // button uses the 2.3 scale of two. Example: count 3 with index 1 gives position (0, 215,
        // 0) and sprite scale 2.0.
        switch (allButtonCount) {
        case 4:
            buttonPosition = this.buttonPosition_4[buttonNum];
            buttonScale = this.buttonScale_8;
            break;
        case 3:
            buttonPosition = this.buttonPosition_3[buttonNum];
            buttonScale = this.buttonScale_3;
            break;
        case 2:
            buttonPosition = this.buttonPosition_2[buttonNum];
            buttonScale = this.buttonScale_2;
            break;
        case 1:
            buttonPosition = this.buttonPosition_1[buttonNum];
            buttonScale = this.buttonScale_2;
            break;
        default:
            buttonPosition = this.buttonPosition_8[buttonNum];
            buttonScale = this.buttonScale_8;
            break;
        } 

        // Size is changed on the sprites rather than the transform, so the transform scale is
        // reset to one below.
        this.SetDefScale(buttonScale);
        this.m_DefPos = buttonPosition;
        this.m_DefScale = Vector3.one;
        this.m_DefRotation = Vector3.zero;

        this.ResetButtonStyle();


    }

    private Vector3[] buttonPosition_8 = new Vector3[] {
        new Vector3(-200.0f, 300.0f, 0),
        new Vector3(-70.0f, 300.0f, 0),
        new Vector3(60.0f, 300.0f, 0),
        new Vector3(190.0f, 300.0f, 0),
        new Vector3(-200.0f, 140.0f, 0),
        new Vector3(-70.0f, 140.0f, 0),
        new Vector3(60.0f, 140.0f, 0),
        new Vector3(190.0f, 140.0f, 0)
        };

    private Vector3[] buttonPosition_4 = new Vector3[] {
        new Vector3(-200.0f, 215.0f, 0),
        new Vector3(-70.0f, 215.0f, 0),
        new Vector3(60.0f, 215.0f, 0),
        new Vector3(190.0f, 215.0f, 0)
        };
    private Vector3[] buttonPosition_3 = new Vector3[] {
        new Vector3(-175.0f, 215.0f, 0),
        new Vector3(0.0f, 215.0f, 0),
        new Vector3(175.0f, 215.0f, 0)
        };
    private Vector3[] buttonPosition_2 = new Vector3[] {
        new Vector3(-125.0f, 215.0f, 0),
        new Vector3(125.0f, 215.0f, 0)
        };
    private Vector3[] buttonPosition_1 = new Vector3[] {
        new Vector3(0.0f, 215.0f, 0)
        };

    /// <summary>
    /// Stored as Vector3 built from a Vector2; passing it to SetDefScale's Vector2 parameter drops
    /// z.
    /// </summary>
    private Vector3 buttonScale_8 = new Vector2(1.5f, 1.5f);
    private Vector3 buttonScale_3 = new Vector2(2.0f, 2.0f);
    private Vector3 buttonScale_2 = new Vector2(2.3f, 2.3f);

    /// <summary>
    /// ボタンの見た目を初期設定に戻す.
    /// </summary>
    public void ResetButtonStyle()
    {
        this.transform.localPosition = this.m_DefPos;
        this.transform.localScale = this.m_DefScale;
        this.transform.localEulerAngles = this.m_DefRotation;
    }

    /// <summary>
    /// ボタンの初期スケールを変更する.
    /// </summary>
    /// <param name="buttonScale"></param>
    private void SetDefScale(Vector2 buttonScale)
    {
        this.m_Frame.scale = buttonScale;
        this.m_Bg.scale = buttonScale;
        this.m_ItemSprite.scale = buttonScale;
        ItemIconSprite itemIconSprite = this.m_ItemSprite.GetComponent<ItemIconSprite>();
        if (itemIconSprite != null) {
            // The icon is 70% of the scaled frame: a 100 by 100 frame at scale 1.5 gives a 105 by
            // 105 icon.
            Vector2 size = Vector2.Scale(new Vector2(this.m_Frame.width, this.m_Frame.height), buttonScale)*0.7f;
            itemIconSprite.SetScale(size);
        }
    }

    /// <summary>
    /// ボタンを選択した感じ.
    /// </summary>
    public void ButtonSelect()
    {
        this.GetComponent<Animation>().Play("ButtonSelect");
        // Selected sits at z -5 from its default and unselected at -3, so the selected button is
        // two units further along negative z than an unselected one.
        this.transform.localPosition = this.m_DefPos + new Vector3(0.0f, 0.0f, -5.0f);
    }
    /// <summary>
    /// ボタンを非選択した感じ.
    /// </summary>
    public void ButtonUnSelect()
    {
        this.GetComponent<Animation>().Play("ButtonUnSelect");
        this.transform.localPosition = this.m_DefPos + new Vector3(0.0f, 0.0f, -3.0f);
    }

    /// <summary>
    /// ボタンにデータ登録.
    /// </summary>
    public void SetItem(ItemList item)
    {
        this.m_SetItem = item;
    }

    /// <summary>
    /// ボタンからデータを取得.
    /// </summary>
    public ItemList GetItem()
    {
        return this.m_SetItem;
    }


    /// <summary>
    /// Starts at one, so calling ResetButtonStyle before either SetDefaultPos keeps unit scale.
    /// </summary>
    private Vector3 m_DefScale = Vector3.one;
    [SerializeField]
    public Vector3 m_DefPos;
    private Vector3 m_DefRotation;
    [SerializeField]
    public Color DefaultColor;
    private ItemList m_SetItem;
    private exSpriteBorder m_Frame;
    private exSpriteBorder m_Bg;
    private exSprite m_ItemSprite;
}
