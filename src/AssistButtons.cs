/*
 * Shows, lays out and handles the assist buttons (decide, cancel, put away, turn) for the object
 * being placed or moved. A caller sets the target with SetTargetObject and then calls one of the
 * pattern methods. Those methods read the target's item and type to pick which buttons are active
 * and where they sit, and each one dereferences the target, so it must be set first.
 * ButtonReleased then acts on the target through TouchController, drops it on cancel or put-away,
 * and re-runs both decoration checks.
 */
using UnityEngine;

/// <summary>
/// Layouts place buttons 100 units apart on local x, centred on 0: two at -50 and 50, three at
/// -100, 0, 100, and four at -150, -50, 50, 150. In every layout Decide takes the leftmost slot and
/// Cancel the next one.
/// </summary>
public class AssistButtons : MonoBehaviour
{
    // 4個並んでる時の左ボタンの座標
    private Vector3 m_4PatternLeftPosition = new Vector3(-150, 0, 0);
    // 4個並んでる時の中央左ボタンの座標
    private Vector3 m_4PatternCenterLeftPosition = new Vector3(-50, 0, 0);
    // 4個並んでる時の中央右ボタンの座標
    private Vector3 m_4PatternCenterRightPosition = new Vector3(50, 0, 0);
    // 4個並んでる時の右ボタンの座標
    private Vector3 m_4PatternRightPosition = new Vector3(150, 0, 0);
    // 3個並んでる時の左ボタンの座標
    private Vector3 m_3PatternLeftPosition = new Vector3(-100, 0, 0);
    // 3個並んでる時の中央ボタンの座標
    private Vector3 m_3PatternCenterPosition = new Vector3(0, 0, 0);
    // 3個並んでる時の右ボタンの座標
    private Vector3 m_3PatternRightPosition = new Vector3(100, 0, 0);
    // 2個並んでる時の左ボタンの座標
    private Vector3 m_2PatternLeftPosition = new Vector3(-50, 0, 0);
    // 2個並んでる時の右ボタンの座標
    private Vector3 m_2PatternRightPosition = new Vector3(50, 0, 0);

    // キャンセルボタンオブジェクト
    public GameObject m_CancelButton;
    // 決定ボタンオブジェクト
    public GameObject m_DecideButton;
    // 片付けるボタンオブジェクト
    public GameObject m_InBoxButton;
    // 回転ボタンオブジェクト
    public GameObject m_TurnButton;

    // 配置するオブジェクト
    private ObjectManager m_TargetObject;
    //−−−−−−−−−−−−−−−−−−−−−−−−−−
    // MARK:SingleTon

    public static AssistButtons sInstance;

    /// <summary>
    /// Unity calls Awake once per instance, and the last instance to awaken becomes sInstance.
    /// </summary>
    private void Awake()
    {
        sInstance = this;
    }
    //−−−−−−−−−−−−−−−−−−−−−−−−−−
    // MARK:Accessorメソッド

    // targetObjectアクセサ
    public ObjectManager TargetObject
    {
        // Null until SetTargetObject finds an ObjectManager, and null again after cancel, put-away
        // or ClearTargetObject.
        get { return m_TargetObject; }
    }
    //−−−−−−−−−−−−−−−−−−−−−−−−−−
    // MARK:Publicメソッド

    // 配置するオブジェクトをセット
    public void SetTargetObject(GameObject targetObject)
    {
        var objManager = targetObject.GetComponent<ObjectManager>();
        // An object without an ObjectManager is ignored and the previous target is kept.
        if (objManager != null)
        {
            m_TargetObject = objManager;
        }
    }

    // 購入ボタンの配置
    public void PurchasePattern()
    {
        var noInvertedItem = new NotInvertedItem();

        // Branches are tested in order, so a fence is handled as a fence before its item is
        // checked. Fence, flowerbed and non-inverted items get only Decide and Cancel, and all
        // other items also get Turn.
        if (MapController.sInstance.IsFenceObject(TargetObject.m_ObjectType))
        {
            // フェンスの時
            m_DecideButton.SetActive(true);
            m_InBoxButton.SetActive(false);
            m_CancelButton.SetActive(true);
            m_TurnButton.SetActive(false);

            m_DecideButton.transform.localPosition = m_2PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_2PatternRightPosition;
        }
        else if (TargetObject.m_Item == ItemList.FLOWERBED)
        {
            // 花壇の時
            m_DecideButton.SetActive(true);
            m_InBoxButton.SetActive(false);
            m_CancelButton.SetActive(true);
            m_TurnButton.SetActive(false);

            m_DecideButton.transform.localPosition = m_2PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_2PatternRightPosition;
        }
        else if (noInvertedItem.IsNotInvertedItem(TargetObject.m_Item))
        {
            // ファンス類を反転させない
            m_DecideButton.SetActive(true);
            m_InBoxButton.SetActive(false);
            m_CancelButton.SetActive(true);
            m_TurnButton.SetActive(false);

            m_DecideButton.transform.localPosition = m_2PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_2PatternRightPosition;
        }
        else
        {
            // アイテム
            m_DecideButton.SetActive(true);
            m_InBoxButton.SetActive(false);
            m_CancelButton.SetActive(true);
            m_TurnButton.SetActive(true);

            m_DecideButton.transform.localPosition = m_3PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_3PatternCenterPosition;
            m_TurnButton.transform.localPosition = m_3PatternRightPosition;
        }
    }

    // 装飾物アイテム移動時ボタンの配置
    public void MoveDecoPattern()
    {
        // インアイテムが反転しないように
        var noInvertedItem = new NotInvertedItem();


        // フェンスのとき
        if (MapController.sInstance.IsFenceObject(TargetObject.m_ObjectType))
        {
            // フェンスの時
            m_CancelButton.SetActive(true);
            // When a decoration is moved, the button count runs from two to four. Fences and
            // non-inverted items show Put Away instead of Turn, flowerbeds get only Decide and
            // Cancel, the four CATSHOP2 colours get Turn but no Put Away, and everything else gets
            // all four. Here fences show Decide, Cancel and Put Away at -100, 0 and 100.
            m_DecideButton.SetActive(true);
            m_InBoxButton.SetActive(true);
            m_TurnButton.SetActive(false);

            m_DecideButton.transform.localPosition = m_3PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_3PatternCenterPosition;
            m_InBoxButton.transform.localPosition = m_3PatternRightPosition;
        }
        // 花壇のとき
        else if (TargetObject.m_Item == ItemList.FLOWERBED)
        {
            //花壇の時
            m_DecideButton.SetActive(true);
            m_InBoxButton.SetActive(false);
            m_CancelButton.SetActive(true);
            m_TurnButton.SetActive(false);

            m_DecideButton.transform.localPosition = m_2PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_2PatternRightPosition;
        }

        // インアイテムを反転させないものの場合
        else if (noInvertedItem.IsNotInvertedItem(TargetObject.m_Item))
        {
            m_CancelButton.SetActive(true);
            m_DecideButton.SetActive(true);
            m_InBoxButton.SetActive(true);
            m_TurnButton.SetActive(false);

            m_DecideButton.transform.localPosition = m_3PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_3PatternCenterPosition;
            m_InBoxButton.transform.localPosition = m_3PatternRightPosition;
        }

        else if (TargetObject.m_Item == ItemList.CATSHOP2_RED ||
                 TargetObject.m_Item == ItemList.CATSHOP2_GREEN ||
                 TargetObject.m_Item == ItemList.CATSHOP2_BLUE ||
                 TargetObject.m_Item == ItemList.CATSHOP2_PINK)
                {
                // The four CATSHOP2 colour variants hide Put Away, and Turn takes the right slot
                // of the three-button layout.
                m_DecideButton.SetActive(true);
                m_InBoxButton.SetActive(false);
                m_CancelButton.SetActive(true);
                m_TurnButton.SetActive(true);

                m_DecideButton.transform.localPosition = m_3PatternLeftPosition;
                m_CancelButton.transform.localPosition = m_3PatternCenterPosition;
                m_TurnButton.transform.localPosition = m_3PatternRightPosition;
            }
        // フェンスではないとき
        else
        {
            // Every other decoration shows all four buttons, in the order Decide, Cancel, Put
            // Away, Turn from left to right.
            m_CancelButton.SetActive(true);
            m_DecideButton.SetActive(true);
            m_InBoxButton.SetActive(true);
            m_TurnButton.SetActive(true);

            m_DecideButton.transform.localPosition = m_4PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_4PatternCenterLeftPosition;
            m_InBoxButton.transform.localPosition = m_4PatternCenterRightPosition;
            m_TurnButton.transform.localPosition = m_4PatternRightPosition;
        }
    }

    // 非装飾物アイテム移動時ボタンの配置
    public void MoveNonDecoPattern()
    {
        // Sets the common case first: Put Away hidden and the other three shown. The branches
        // below then only enable Put Away or, for flowerbeds, hide Turn.
        m_CancelButton.SetActive(true);
        m_DecideButton.SetActive(true);
        m_InBoxButton.SetActive(false);
        m_TurnButton.SetActive(true);

        // 畑か
        if (TargetObject.m_Item == ItemList.FIELD)
        {
            FieldManager targetField = TargetObject.GetComponent<FieldManager>();
            // A field shows Put Away only when it has a FieldManager in the NONE state. A field
            // without that component, or in any other state, keeps the three-button layout.
            if ((targetField != null) && (targetField.m_State == FieldManager.FieldState.NONE))
            {
                m_InBoxButton.SetActive(true);

                m_DecideButton.transform.localPosition = m_4PatternLeftPosition;
                m_CancelButton.transform.localPosition = m_4PatternCenterLeftPosition;
                m_InBoxButton.transform.localPosition = m_4PatternCenterRightPosition;
                m_TurnButton.transform.localPosition = m_4PatternRightPosition;
            }
            else
            {
                m_DecideButton.transform.localPosition = m_3PatternLeftPosition;
                m_CancelButton.transform.localPosition = m_3PatternCenterPosition;
                m_TurnButton.transform.localPosition = m_3PatternRightPosition;
            }
        }

        // 花壇の時
        else if (TargetObject.m_Item == ItemList.FLOWERBED)
        {
            //花壇の時
            m_DecideButton.SetActive(true);
            // Flowerbeds override the defaults above and hide Turn, leaving only Decide and
            // Cancel.
            m_InBoxButton.SetActive(false);
            m_CancelButton.SetActive(true);
            m_TurnButton.SetActive(false);

            m_DecideButton.transform.localPosition = m_2PatternLeftPosition;
            m_CancelButton.transform.localPosition = m_2PatternRightPosition;
        }

        else
        {
            // Other objects show Put Away only when a ProcessingFacilityManager is present and
            // reports CanStorage; otherwise the three-button layout stays.
            ProcessingFacilityManager processingFacility = TargetObject.GetComponent<ProcessingFacilityManager>();
            if ((processingFacility != null) && processingFacility.CanStorage)
            {
                m_InBoxButton.SetActive(true);

                m_DecideButton.transform.localPosition = m_4PatternLeftPosition;
                m_CancelButton.transform.localPosition = m_4PatternCenterLeftPosition;
                m_InBoxButton.transform.localPosition = m_4PatternCenterRightPosition;
                m_TurnButton.transform.localPosition = m_4PatternRightPosition;
            }
            else
            {
                m_DecideButton.transform.localPosition = m_3PatternLeftPosition;
                m_CancelButton.transform.localPosition = m_3PatternCenterPosition;
                m_TurnButton.transform.localPosition = m_3PatternRightPosition;
            }
        }
    }
    // ボタンを離した時の処理
    public void ButtonReleased(ButtonManager iButton)
    {
        // Dispatches on the button GameObject's name, so names must match these literals exactly,
        // and any other name does nothing.
        switch (iButton.name)
        {
            case "CancelButton":
                // A purchase or reposit in progress is cancelled by clearing the mode flags and
                // destroying the target. Otherwise the target is only sent back through
                // ReturnOldPosithin.
                if (TouchController.sInstance.GetPurchaseFlag() || TouchController.sInstance.GetRepositFlag())
                {
                    TouchController.SetMovingModeFlag(false);
                    // Runs while m_TargetObject is still set, before the object is destroyed and
                    // the reference dropped.
                    TutorialController.OnAssistButtonCancel(m_TargetObject);
                    TouchController.sInstance.CloseObjectMoveAssist();
                    TouchController.SetRubyRubyPurchaseFlag(false);
                    TouchController.sInstance.SetPurchaseFlag(false);
                    TouchController.sInstance.SetRepositFlag(false);

                    if (TargetObject != null)
                    {
                        // Destroy takes effect at the end of the frame, so detaching first removes
                        // the object from its parent's hierarchy at once.
                        TargetObject.transform.parent = null;
                        Destroy(TargetObject.gameObject);
                    }
                    m_TargetObject = null;

                    // The shop dialog is reopened when no ShopDialog instance exists or its
                    // SuccessionInfo is empty; with pending entries it stays closed.
                    if (ShopDialog.sInstance == null ||
                        ShopDialog.sInstance.SuccessionInfo.Count == 0)
                    {
                        UIController.OpenDialog("DialogSHOP", null);
                    }
                }
                else
                {
                    TouchController.SetMovingModeFlag(false);
                    TutorialController.OnAssistButtonCancel(m_TargetObject);
                    TouchController.sInstance.CloseObjectMoveAssist();
                    TouchController.sInstance.ReturnOldPosithin(m_TargetObject);

                    m_TargetObject = null;
                }
                // Runs after both cancel branches, so the decoration connection checks see the
                // object removed or back in its old place.
                GameController.sInstance.m_ConnectDecoPart.AllDecoPartCheck();
                GameController.sInstance.m_ConnectTileDecoPart.AllDecoPartCheck();

                break;
            case "DecideButton":
                // タッチコントローラーの配置に移動
                TouchController.sInstance.OnPushDecideButton();

                break;
            case "InBoxButton":
                TouchController.SetMovingModeFlag(false);
                m_TargetObject.ObjectPutAway();

                // The object's name must equal an ItemList member name exactly, or Enum.Parse
                // throws; for example, "FIELD" parses to ItemList.FIELD.
                ItemList item = (ItemList)System.Enum.Parse(typeof(ItemList), m_TargetObject.transform.name);
                // During a purchase no box item is added; otherwise one unit of the item goes to
                // the box list.
                if (!TouchController.sInstance.GetPurchaseFlag())
                {
                    PlayerController.AddBoxItemList(item, 1);
                }

                m_TargetObject.Destroy();
                TouchController.sInstance.CloseObjectMoveAssist();
                m_TargetObject = null;

                GameController.sInstance.m_ConnectDecoPart.AllDecoPartCheck();
                GameController.sInstance.m_ConnectTileDecoPart.AllDecoPartCheck();
                break;
            case "TurnButton":
                // Turning leaves the target set, so the assist stays on the same object.
                m_TargetObject.ObjectTurn();
                break;
        }
    }

    /// <summary>
    /// 正常終了
    /// </summary>
    public void ClearTargetObject()
    {
        // Drops the reference without destroying the object or touching any flags, unlike the
        // cancel and put-away paths.
        m_TargetObject = null;
    }
}
