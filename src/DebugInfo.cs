/*
 * Draws an in-game debug overlay with Unity's immediate-mode GUI and destroys itself unless
 * Property.debugMenu is set. An Info/Close button toggles a scrolling panel listing the event
 * controller's orders and the cats visiting the shop. While the panel is open, the static counter
 * m_InputEnabled is above zero, and SetEnabledInput turns that into enabling the box colliders
 * under the UI and game cameras. Two unlabeled buttons in the lower left hide the whole overlay or
 * toggle the UI camera object.
 */
using UnityEngine;

public class DebugInfo : MonoBehaviour
{
    /// <summary>
    /// Info raises it and Close or ButtonAndCloseMenu lower it, so each opening must be matched by
    /// one closing to bring it back to zero.
    /// </summary>
    static public int m_InputEnabled = 0; // 1以上でタッチカメラを無効化する = 1以上でデバッグメニューが開く

    private bool m_IsOpeningDebugInfo = false;

    private Vector2 m_DebugMenuScroll = new Vector2();

    [SerializeField]
    private Rect menuButtonRect = new Rect(365.0f, 0.0f, 50.0f, 20.0f); // 表示、非表示ボタンの位置サイズ指定

    // レイアウト調整は柔軟に行う．今は仮組みレイアウト．
    float m_TitleLabelSize = 100;    // タイトルラベル幅
    float m_MessageLabelSize = 100;  // その他のラベル幅

    bool m_IsShow = true;

    void Awake()
    {
        if (!Property.debugMenu)
            Destroy(gameObject);
    }

    /// <summary>
    /// The counter is static, so destroying this object does not reset it; this puts it back to
    /// zero.
    /// </summary>
    static public void ResetStaticValues()
    {
        m_InputEnabled = 0;
    }

    /// <summary>
    /// For entries drawn inside the panel: a press closes the panel and undoes the increment made
    /// by Info, then reports the press to the caller.
    /// </summary>
    private bool ButtonAndCloseMenu(string label)
    {
        bool result = GUILayout.Button(label);
        if (result)
        {
            m_IsOpeningDebugInfo = false;
            m_InputEnabled--;
        }
        return result;
    }

    /// <summary>
    /// Colliders end up enabled exactly when the counter is above zero, e.g. 1 while the panel is
    /// open; it returns quietly if the game controller or its touch controller is missing.
    /// </summary>
    static public void SetEnabledInput()
    {
        bool enable = (m_InputEnabled <= 0);

        if (GameController.sInstance == null)
            return;

        TouchController tc = GameController.sInstance.m_TouchController;
        if (tc == null)
            return;

        _SetEnableBoxCollider(tc.m_UICamera, !enable);
        _SetEnableBoxCollider(tc.m_GameCamera, !enable);
    }

    /// <summary>
    /// Only the first BoxCollider found under the camera is switched.
    /// </summary>
    static private void _SetEnableBoxCollider(Camera camera, bool enable)
    {
        if (camera == null) return;
        BoxCollider cld = camera.GetComponentInChildren<BoxCollider>();
        if (cld) cld.enabled = enable;
    }

    void OnGUI()
    {
        // GUIマトリクスを初期化する
        float screenScale = Screen.height / 320f;
        // All rects are in a virtual space 320 units high: on a 640-pixel-high screen the scale is
        // 2, so the 50x50 button at y 270 fills the bottom-left 100x100 pixels.
        GUI.matrix =
            Matrix4x4.TRS(
                Vector3.zero, Quaternion.identity,
                new Vector3(screenScale, screenScale, 1f));

        // 左下にデバッグ用のボタンを表示
        var cpos = GameCamera.Position;
        // The two hidden buttons are drawn only while the game camera is left of x -50 and below y
        // -25.
        if (cpos.x < -50.0f && cpos.y < -25.0f)
        {
            if (GUI.Button(new Rect(0.0f, 270.0f, 50.0f, 50.0f), string.Empty))
            {
                m_IsShow = !m_IsShow;
            }
            if (GUI.Button(new Rect(0.0f, 220.0f, 50.0f, 50.0f), string.Empty))
            {
                var obj = UICamera.Get().gameObject;
                obj.SetActive(!obj.activeSelf);
            }
        }

        // Returning here also skips SetEnabledInput, so the colliders keep whatever state they had
        // when the overlay was hidden.
        if (!m_IsShow)
            return;

        // Runs on every OnGUI event, so collider state follows the counter straight after Info or
        // Close.
        SetEnabledInput();

        if (m_IsOpeningDebugInfo)
        {
            // ==========================================
            // Infoメニューが開かれていたら、閉じるボタンを表示
            if (GUI.Button(menuButtonRect, "Close"))
            {
                m_IsOpeningDebugInfo = false;
                m_InputEnabled--;
            }

            // ==========================================
            // Debugメニューのスクロールエリア
            // Ratio 1.6(W-800 x H-480)で作ってます。画面ごとに調整が必要2013.5.29
            float rate = (float)Camera.main.pixelWidth / Camera.main.pixelHeight;
            float xMergin = 10; // 左右に10ドットずつマージンを設ける

            // スクロールエリアのサイズと位置(X,...,W,H)
            Rect fieldRect = new Rect(xMergin, 30, 420 * rate - xMergin - xMergin, 270);

            // 少し大きい白い背景
            Rect whiteBackRect =
                new Rect(
                    fieldRect.x - 10, fieldRect.y - 10,
                    fieldRect.width + 20, fieldRect.height + 20);
            GUI.Box(whiteBackRect, string.Empty);

            // 透過をなくすためにもう一回下に敷く
            GUI.Box(whiteBackRect, string.Empty);

            // スクロールエリアを作成
            GUILayout.BeginArea(fieldRect);
            m_DebugMenuScroll = GUILayout.BeginScrollView(
                m_DebugMenuScroll,
                GUILayout.Width(fieldRect.width),
                GUILayout.Height(fieldRect.height));

            OnGUIInfos();

            GUILayout.EndScrollView();
            GUILayout.EndArea();

            // メニューが閉じていた場合はInfoボタンを表示
        }
        else if (GUI.Button(menuButtonRect, "Info"))
        {
            m_IsOpeningDebugInfo = true;
            m_InputEnabled++;
        }
    }

    void OnGUIInfos()
    {
        // 出てくるお客の情報
        if (EventController.sInstance != null &&
            EventController.sInstance.ORDER_LISTPARTS != null)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Label("EventController", GUILayout.MaxWidth(m_TitleLabelSize));
            GUILayout.Label("Order ID", GUILayout.MaxWidth(m_MessageLabelSize));
            GUILayout.Label("Difficulty", GUILayout.MaxWidth(m_MessageLabelSize));
            GUILayout.EndHorizontal();
            foreach (var order in EventController.sInstance.ORDER_LISTPARTS)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(string.Empty, GUILayout.MaxWidth(m_TitleLabelSize));
                GUILayout.Label(order.orderId.ToString(), GUILayout.MaxWidth(m_MessageLabelSize));
                GUILayout.Label(order.difficulty.ToString(), GUILayout.MaxWidth(m_MessageLabelSize));
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
        }

        // ショップに出てくるお客の情報
        if (ShopLineManager.sInstance != null)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Cat State", GUILayout.MaxWidth(m_MessageLabelSize));
            GUILayout.Label("Order ID", GUILayout.MaxWidth(m_MessageLabelSize));
            GUILayout.Label("Difficulty", GUILayout.MaxWidth(m_MessageLabelSize));
            GUILayout.Label("Item 1", GUILayout.MaxWidth(m_MessageLabelSize));
            GUILayout.EndHorizontal();
            foreach (var cat in ShopLineManager.sInstance.m_VisitCats)
            {
                GUILayout.BeginHorizontal();
                // m_OrderId indexes the global order list directly, so it must be a valid index
                // into Param.
                var param = GameController.sInstance.m_OrderList.Param[cat.m_OrderId];
                if (cat.m_Character != null)
                    GUILayout.Label(cat.m_Character.m_CharaState.ToString(), GUILayout.MaxWidth(m_TitleLabelSize));
                GUILayout.Label(cat.m_OrderId.ToString(), GUILayout.MaxWidth(m_MessageLabelSize));
                GUILayout.Label(param.Difficulty.ToString(), GUILayout.MaxWidth(m_MessageLabelSize));
                GUILayout.Label(param.Order_0.ToString(), GUILayout.MaxWidth(m_MessageLabelSize));
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
        }
    }
}
