/*
 * Draws an in-game debug panel with Unity's immediate-mode GUI that lets a tester change time,
 * currencies, levels, items, fishing data, event counters, cat accessories and map data, and fire
 * server requests by hand. Awake removes the object unless Property.debugMenu is set, and Update
 * drives only the optional camera-wander routine. OnGUI redraws and handles the controls on every
 * GUI event, switching between a collapsed toolbar and the full scrolling panel with
 * openDebugMenu. Opening the panel increments the static InputEnabled counter and rebuilds the
 * item and accessory name arrays. Each close path decrements the counter, and SetEnabledInput
 * turns the counter into collider state on the game's cameras.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using Ionic.Zlib;

/// <summary>
/// デバッグメニュー
/// </summary>
public class DebugMenu : MonoBehaviour
{
    /// <summary>
    /// Open-menu counter rather than a flag. The open button increments it, the Close button and
    /// every ButtonAndCloseMenu click decrement it, and SetEnabledInput treats any value above zero
    /// as open. It is static, so it outlives this component and is shared by every instance.
    /// </summary>
    public static int InputEnabled;

    /// <summary>ボタンの押下で有効になる</summary>
    public static bool IsFishNamePlateEnabled;

    /// <summary>
    /// Only zeroes the open-menu counter; IsFishNamePlateEnabled keeps whatever value it had.
    /// </summary>
    public static void ResetStaticValues()
    {
        InputEnabled = 0;
    }

    /// <summary>
    /// Chooses which branch OnGUI draws: the full scrolling panel when true, the collapsed toolbar
    /// with the DebugMenu, Skip and memory buttons when false.
    /// </summary>
    bool openDebugMenu;
    /// <summary>
    /// Unity defers Destroy to the end of the frame, so this component can still receive calls in
    /// the current frame before the object goes away.
    /// </summary>
    void Awake()
    {
        // debugMenuプロパティが有効じゃなければ破壊する
        if (!Property.debugMenu)
        {
            Destroy(this.gameObject);
        }
    }

    
    /// <summary>
    /// メニューを閉じるボタン
    /// </summary>
    /// <param name="label">ラベル</param>
    /// <returns>true is clicked button</returns>
    bool ButtonAndCloseMenu(string label)
    {
        // GUILayout.Button reports true only in the GUI event where the click lands, so the close
        // and the decrement happen once per click. Every action routed through this helper closes
        // the panel. Controls drawn with plain GUILayout.Button, such as the item +5/+10/ADD
        // buttons and the Web rows, leave the panel open.
        bool result = GUILayout.Button(label);
        if (result)
        {
            // This close must stay paired with the increment done by the DebugMenu button. An
            // unpaired change leaves InputEnabled off by one, and SetEnabledInput then keeps the
            // camera colliders in the open-menu state.
            openDebugMenu = false;
            --InputEnabled;
        }
        return result;
    }

    // アイテム操作用
    private int m_ItemSelected;
    /// <summary>
    /// Filled by SetItemList when the panel opens and shown by the item selection grid. Each entry
    /// is parsed back into an ItemList value with Enum.Parse, so it must match an enum member name
    /// exactly.
    /// </summary>
    private string[] m_ItemTexts;
    /// <summary>
    /// Raw text of the item count field. The ADD button parses it with int.Parse, so an empty or
    /// non-numeric value throws inside OnGUI.
    /// </summary>
    private string countString = "";
    /// <summary>
    /// Raw text for the Summon button, parsed with int.Parse when the button is pressed.
    /// </summary>
    private string orderID = "";

    // アクセサリ操作用
    private int m_AccessorySelected;
    /// <summary>
    /// Sorted list of every accessory part name, indexed by m_AccessorySelected; rebuilt by
    /// SetAccessoryList on each open.
    /// </summary>
    private string[] m_AllAccessoryTexts;
    /// <summary>
    /// Head part names only, in prefab order. The Random accessory button picks from this list.
    /// </summary>
    private string[] m_HeadAccessoryTexts;
    /// <summary>
    /// Names from both the BodyUp and BodyDown prefab lists, used by the Random accessory button
    /// for the second part.
    /// </summary>
    private string[] m_BodyAccessoryTexts;

    // アニメーション操作用
    private int m_AnimeSelected;
    private string[] m_CharacterAnimeTexts;
    private exSpriteAnimClip[] animeClips;
    private string animeToolX = "";
    private string animeToolY = "";
    private string animeToolZ = "";

    /// <summary>
    /// Level for which m_CachedBuyableNyankoCount was computed. Starts at 0, so the first draw of
    /// the Cat row at any real level refreshes the cap.
    /// </summary>
    private int m_CachedPlayerLevel;
    /// <summary>
    /// Worker cap from PlayerController.I.GetMaxWorker(), cached until the player level changes.
    /// The MAX cat button reads it.
    /// </summary>
    private int m_CachedBuyableNyankoCount;

    /// <summary>
    /// Switches the collapsed toolbar between showing the Memory button and showing the memory
    /// figures with GC/unload buttons.
    /// </summary>
    private bool m_isShowMemory;

    /// <summary>
    /// Scroll offset of the whole panel. It is stored in a field because immediate-mode GUI keeps
    /// no state between events; a local would snap back to the top every frame.
    /// </summary>
    private Vector2 debugMenuScroll;
    /// <summary>
    /// Scroll offsets for the item, accessory and (unread here) animation lists, each kept for the
    /// same reason as the panel scroll.
    /// </summary>
    private Vector2 m_ItemScrollViewVector = Vector2.zero;
    private Vector2 m_AccessoryScrollViewVector = Vector2.zero;
    private Vector2 m_AnimationScrollViewVector = Vector2.zero;

    // 島移動・WebView操作用
    private string categoryString = "";
    /// <summary>
    /// Text-field buffers for the WebView2 Move, Friend Island, Move Island and URLCheck rows. Each
    /// is reassigned from GUILayout.TextField on every draw so typed text persists.
    /// </summary>
    private string friendUserId = "";
    private string followUID = "";
    private string friendUID = "";
    private string URL = "";

    /// <summary>
    /// Only the camera-wander state machine runs per frame; every other control is handled in
    /// OnGUI.
    /// </summary>
    void Update()
    {
        if ( dynamicAutoCheck )
        {
            DynamicAutoCheck();
        }
    }

    /// <summary>
    /// Countdown of OnGUI calls after the SS button is pressed. While it is positive, OnGUI returns
    /// before drawing anything, and the capture fires when the count reaches 5. OnGUI runs more
    /// than once per frame (layout and repaint events), so this counts GUI events, not frames.
    /// </summary>
    int screenshotCount = 0;
    /// <summary>
    /// Position and size of the SS button in the scaled GUI space, where the screen is 320 units
    /// tall. They are serialized so they can be set in the inspector.
    /// </summary>
    [SerializeField] Vector2 ssButtonPosition = new Vector2(510, 100);
    [SerializeField] Vector2 ssButtonSize = new Vector2(100, 150);
    /// <summary>
    /// Gates both the SS button and the space-key shortcut; while false neither can start a
    /// capture.
    /// </summary>
    bool enableScreenShotButton;

    /// <summary>Dynamic Auto Removeの件 シフトからコピペ </summary>
    bool dynamicAutoCheck;
    /// <summary>
    /// Step of DynamicAutoCheck: 0 picks a target, 1 moves the camera, 2 waits, 3 restarts. Each
    /// Update advances at most one step.
    /// </summary>
    int dynamicAutoState;
    /// <summary>
    /// Camera target; z is forced to -1000 and x/y are chosen randomly in state 0.
    /// </summary>
    Vector3 dynamicPosition = Vector3.zero;
    /// <summary>
    /// Seconds left to wait in state 2, counted down with the scaled Time.deltaTime.
    /// </summary>
    float dynamicAutoTime;

    /// <summary>
    /// Seconds left of the Skip fast-forward. Time.deltaTime is multiplied by timeScale, so at x100
    /// each frame subtracts about 100 times the real frame time, and 30 s drains in well under a
    /// real second.
    /// </summary>
    float skipTime;

    /// <summary>
    /// Master visibility flag toggled by the hidden corner button. When false, OnGUI draws nothing
    /// but that corner.
    /// </summary>
    bool show = true;

    /// <summary>
    /// Runs for every GUI event. All buttons are both laid out and checked here, so the same code
    /// path must be taken in the layout and repaint events of a frame.
    /// </summary>
    void OnGUI()
    {
        // Every rectangle below is in a virtual space 320 units tall. For example, a
        // 1080-pixel-high screen gives scale 3.375, so the 50×50 corner buttons become about 169
        // pixels square.
        float scale = Screen.height/320f;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1));

        // DEBUG表示のオンオフ用
        Vector3 movePosition = GameCamera.Position;
        // The two unlabeled corner buttons exist only while the game camera sits left of x -50 and
        // below y -25, so they cannot be pressed during normal play.
        if (movePosition.x < -50 && movePosition.y < -25)
        {
            if (GUI.Button(new Rect(0, 270, 50, 50), string.Empty))
            {
                // Hides or shows everything else this component draws.
                show = !show;
            }
            if (GUI.Button(new Rect(0, 220, 50, 50), string.Empty))
            {
                // Toggles the whole UI camera object, hiding or showing the game's own interface.
                GameObject obj = UICamera.Get().gameObject;
                obj.SetActive(!obj.activeSelf);
            }
        }
	

        // Returning here also skips SetEnabledInput, so the camera colliders keep whatever state
        // they had when drawing was hidden.
        if (!show) return;

        
        // Reapplied on every GUI event, so the collider state always follows the current
        // InputEnabled count.
        SetEnabledInput();

        // During a capture the countdown runs and nothing else is drawn. With the count starting
        // at 10, the capture happens on the fifth call, after several calls in which this
        // component drew nothing.
        if (screenshotCount > 0)
        {
            screenshotCount--;

            if (screenshotCount == 5)
            {
                _ScreenShot();
            }
            
            return;
        }
        
        // Anchor rectangle shared by the Close and DebugMenu buttons. The Skip button is placed
        // right of it and the GC/unload buttons left of it, so moving it moves them all.
        Rect ssSize = new Rect(216.666f, 0, 100, 20);

        //フリー版ならスクショボタンを表示する
        if (enableScreenShotButton)
        {
            Rect ssRect = new Rect(ssButtonPosition.x, ssButtonPosition.y, ssButtonSize.x, ssButtonSize.y);
            // Input.GetKeyDown is true for the whole frame the key went down, so it can match in
            // several GUI events of that frame. Each match only resets the count to 10, so repeats
            // are harmless.
            if (GUI.Button(ssRect, "SS") || Input.GetKeyDown("space"))
            {
                screenshotCount = 10;
                return;
            }
        }

        // Runs whether or not the panel is open. When the remaining time reaches zero or below,
        // the time scale saved by the Skip button is restored.
        if (skipTime > 0)
        {
            skipTime -= Time.deltaTime;
            if (skipTime <= 0)
            {
                Time.timeScale = beforeTimeScale;
            }
        }

        if (openDebugMenu)
        {
            // Closes the panel without running any action; it decrements the counter just as
            // ButtonAndCloseMenu does.
            if (GUI.Button(ssSize, "Close"))
            {
                openDebugMenu = false;
                --InputEnabled;
            }

            // Panel width is 420 units times the aspect ratio, minus both margins. For example, at
            // 16:9 the ratio is about 1.778, giving 420 × 1.778 − 20 ≈ 726.7 units, with a fixed
            // height of 270.
            float scaleRatio = (float)Camera.main.pixelWidth / Camera.main.pixelHeight;

            const float BUTTON_WIDTH_MAX = 75;
            float offset = 10.0f;
            Rect debugMenuArea = new Rect(offset, 30, 420 * scaleRatio - offset - offset, 270);

            // The outline box is 10 units larger than the layout area on every side.
            Rect debugMenuOutlineArea = new Rect(debugMenuArea.x - 10, debugMenuArea.y - 10, debugMenuArea.width + 20, debugMenuArea.height + 20);
            GUI.Box(debugMenuOutlineArea, string.Empty);
            GUI.Box(debugMenuOutlineArea, string.Empty);
            GUILayout.BeginArea(debugMenuArea);

            // The scroll view fills the area exactly, so every row below scrolls inside the
            // 270-unit height.
            debugMenuScroll = GUILayout.BeginScrollView(debugMenuScroll, GUILayout.Width(debugMenuArea.width), GUILayout.Height(debugMenuArea.height));

            // 時間 //----------------------------
            GUILayout.BeginHorizontal();
            GUILayout.Label("Time", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            // Seconds to add, 0 meaning no click. Only one button can report a click in a given
            // event, so at most one of the values below is set.
            long addDeltaTime = 0;
            if (this.ButtonAndCloseMenu("+1m"))
            {
                addDeltaTime = 60;
            }
            if (this.ButtonAndCloseMenu("+10m"))
            {
                addDeltaTime = 60 * 10;
            }
            if (this.ButtonAndCloseMenu("+1h"))
            {
                addDeltaTime = 60 * 60;
            }
            if (this.ButtonAndCloseMenu("+10h"))
            {
                addDeltaTime = 60 * 60 * 10;
            }
            if (this.ButtonAndCloseMenu("+1d"))
            {
                addDeltaTime = 60 * 60 * 24;
            }
            if (this.ButtonAndCloseMenu("+2d"))
            {
                addDeltaTime = 60 * 60 * 24 * 2;
            }
            if (addDeltaTime > 0)
            {
                // The factor 1000 × 1000 × 10 equals 10,000,000, the number of .NET 100-nanosecond
                // ticks in a second. For example, +1h adds 3600 × 10,000,000 = 36,000,000,000 to
                // m_DeltaTime.
                GameController.sInstance.m_DeltaTime += (addDeltaTime * 1000L * 1000L * 10L);
            }
            GUILayout.EndHorizontal();            

            // タイムスケール //----------------------------
            GUILayout.BeginHorizontal();
            // The fixed buttons set the scale outright, while + and − step it by one. For example,
            // x0.1 followed by + gives 1.1.
            GUILayout.Label("TimeScale", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            if (this.ButtonAndCloseMenu("x0.1"))
            {
                Time.timeScale = 0.1f;
            }
            if (this.ButtonAndCloseMenu("x1"))
            {
                Time.timeScale = 1;
            }
            if (this.ButtonAndCloseMenu("x10"))
            {
                Time.timeScale = 10;
            }
            if (this.ButtonAndCloseMenu("x100"))
            {
                Time.timeScale = 100;
            }
            if (this.ButtonAndCloseMenu("+"))
            {
                ++Time.timeScale;
            }
            if (this.ButtonAndCloseMenu("-"))
            {
                --Time.timeScale;
            }
            GUILayout.EndHorizontal();

            //お金 //----------------------------
            GUILayout.BeginHorizontal();
            GUILayout.Label("Money", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            // Delta applied to both the real balance and the displayed (dummy) balance. The =0
            // button uses the negated current balance, so adding it brings the balance to exactly
            // zero.
            int addMoney = 0;
            if (this.ButtonAndCloseMenu("=0"))
            {
                addMoney = -PlayerController.GetMoney();
            }
            if (this.ButtonAndCloseMenu("1K"))
            {
                addMoney = 1000;
            }
            if (this.ButtonAndCloseMenu("1M"))
            {
                addMoney = 1000000;
            }
            if (this.ButtonAndCloseMenu("1G"))
            {
                addMoney = 1000000000;
            }
            if (addMoney != 0)
            {
                PlayerController.AddMoney(addMoney, false);
                PlayerController.AddDummyMoney(addMoney, true);
            }
            GUILayout.EndHorizontal();


            //決済 //----------------------------
            GUILayout.BeginHorizontal();
            GUILayout.Label("Ruby", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            if (this.ButtonAndCloseMenu("=0"))
            {
                PlayerController.GetRuby();
                // Sends a check request with the buy_money use type, the current ruby count as a
                // string, and ItemList.NONE as the item.
                WebRequest.sInstance.CheckRuby(UseRubyType.buy_money.ToString(), PlayerController.GetRuby().ToString(), ItemList.NONE);
            }
            if (this.ButtonAndCloseMenu("10"))
            {
                // Ruby amounts are passed as decimal strings to the web request, not as numbers.
                WebRequest.sInstance.AddRuby("10");
            }
            if (this.ButtonAndCloseMenu("1K"))
            {
                WebRequest.sInstance.AddRuby("1000");
            }
            if (this.ButtonAndCloseMenu("1M"))
            {
                WebRequest.sInstance.AddRuby("1000000");
            }
            GUILayout.EndHorizontal();


            // 猫コインを増やす
            GUILayout.BeginHorizontal();
            GUILayout.Label("CatCoin", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            // Same pattern as Money: one delta is added to both the real cat coin total and its
            // displayed counter, and =0 uses the negated current value.
            int addCatCoin = 0;
            if ( this.ButtonAndCloseMenu( "=0" ) )
            {
                addCatCoin = - PlayerController.GetCatCoin();
            }
            if ( this.ButtonAndCloseMenu( "1K" ) )
            {
                addCatCoin = 1000;
            }
            if ( this.ButtonAndCloseMenu( "1M" ) )
            {
                addCatCoin = 1000000;
            }
            if ( this.ButtonAndCloseMenu( "1G" ) )
            {
                addCatCoin = 1000000000;
            }
            if ( addCatCoin != 0 )
            {
                PlayerController.AddCatCoin( addCatCoin, "debug" );
                PlayerController.AddDisplayCatCoin( addCatCoin, true );
            }
            GUILayout.EndHorizontal();

            // Level //----------------------------
            GUILayout.BeginHorizontal();
            GUILayout.Label("Level", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            // −1 marks no click; only a positive value reaches DeBugAddLevel.
            int addLevel = -1;
            if (this.ButtonAndCloseMenu("+1"))
            {
                addLevel = 1;
            }
            if (this.ButtonAndCloseMenu("+3"))
            {
                addLevel = 3;
            }
            if (this.ButtonAndCloseMenu("+5"))
            {
                addLevel = 5;
            }
            if (this.ButtonAndCloseMenu("+10"))
            {
                addLevel = 10;
            }
            if (this.ButtonAndCloseMenu("+30"))
            {
                addLevel = 30;
            }
            if (this.ButtonAndCloseMenu("+40"))
            {
                addLevel = 40;
            }
            if (this.ButtonAndCloseMenu("+98"))
            {
                addLevel = 98;
            }
            if (this.ButtonAndCloseMenu("+100"))
            {
                addLevel = 100;
            }
            if (addLevel > 0)
            {
                GameController.DeBugAddLevel(addLevel);
            }
            GUILayout.EndHorizontal();

            // ShopLevel
            GUILayout.BeginHorizontal();
            GUILayout.Label("ShopLevel", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            // Same sentinel pattern as the Level row, with a single +1 button that calls
            // DebugAddShopLevel.
            int addShopLevel = -1;
            if (this.ButtonAndCloseMenu("+1"))
            {
                addShopLevel = 1;
            }
            if (addShopLevel > 0)
            {
                ShopLevelController.DebugAddShopLevel();
            }
            GUILayout.EndHorizontal();

            // Facility
            GUILayout.BeginHorizontal();
            GUILayout.Label("FacilityCheck", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            int facility = -1;
            // Logs facility 12's item and name, then looks up TOFUFACTORY by enum and by name, so
            // the three lookup helpers can be compared in the console.
            if (this.ButtonAndCloseMenu("+1"))
            {
                var fac = new GetFacilityInfoInFacilityId(12);
                Debug.Log(fac.GetItemList());
                Debug.Log(fac.GetName());
                var fac2 = new GetFacilityInfoInItemList(ItemList.TOFUFACTORY);
                Debug.Log(fac2.GetFacilityId());
                Debug.Log(fac2.GetName());
                var fac3 = new GetFacilityInfoInName("TOFUFACTORY");
                Debug.Log(fac3.GetItemList());
                Debug.Log(fac3.GetFacilityId());
            }
            GUILayout.EndHorizontal();
            //経験値 //----------------------------
            GUILayout.BeginHorizontal();
            GUILayout.Label("Exp", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            // Each button adds the same amount to both the real and the dummy experience totals.
            if (this.ButtonAndCloseMenu("+100"))
            {
                PlayerController.AddExperience(100);
                PlayerController.AddDummyExperience(100);
            }
            if (this.ButtonAndCloseMenu("+500"))
            {
                PlayerController.AddExperience(500);
                PlayerController.AddDummyExperience(500);
            }
            if (this.ButtonAndCloseMenu("+1000"))
            {
                PlayerController.AddExperience(1000);
                PlayerController.AddDummyExperience(1000);
            }
            if (this.ButtonAndCloseMenu("+next-1"))
            {
                // Adds the amount needed to reach the next level minus one, leaving the player one
                // point short. For example, next 500 and current 120 adds 379, giving 499. The
                // dummy total uses its own next-level and current values.
                PlayerController.AddExperience(PlayerController.GetNextLevelExperience() - PlayerController.GetExperience() - 1);
                PlayerController.AddDummyExperience(PlayerController.GetDummyNextLevelExperience() - PlayerController.GetDummyExperience() - 1);
            }
            GUILayout.EndHorizontal();

            // 図鑑
            {
                // 図鑑ロック解除
                if ( PlayerController.sInstance.IsSecondMap() && CustomerBookManager.sInstance != null )
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label( "CustomerBook", GUILayout.MaxWidth( BUTTON_WIDTH_MAX ) );
                    if ( this.ButtonAndCloseMenu( "Lock" ) )
                    {
                        CustomerBookManager.sInstance.DebugLock();
                    }
                    if ( this.ButtonAndCloseMenu( "R1" ) )
                    {
                        CustomerBookManager.sInstance.DebugUnlockRank1();
                    }
                    if ( this.ButtonAndCloseMenu( "R2-1" ) )
                    {
                        CustomerBookManager.sInstance.DebugUnlockRank2Before();
                    }
                    if ( this.ButtonAndCloseMenu( "R2" ) )
                    {
                        CustomerBookManager.sInstance.DebugUnlockRank2();
                    }
                    if ( this.ButtonAndCloseMenu( "R3-1" ) )
                    {
                        CustomerBookManager.sInstance.DebugUnlockRank3Before();
                    }
                    if ( this.ButtonAndCloseMenu( "R3" ) )
                    {
                        CustomerBookManager.sInstance.DebugUnlockRank3();
                    }
                    if ( this.ButtonAndCloseMenu( "R4-1" ) )
                    {
                        CustomerBookManager.sInstance.DebugUnlockRank4Before();
                    }
                    if ( this.ButtonAndCloseMenu( "R4" ) )
                    {
                        CustomerBookManager.sInstance.DebugUnlockRank4();
                    }
                    GUILayout.EndHorizontal();
                }

                // Drawn outside any horizontal group, so this button takes a row of its own.
                if ( PlayerController.sInstance.IsSecondMap() && CustomerLotController.sInstance != null )
                {
                    if ( this.ButtonAndCloseMenu( "Unlock All Customer") )
                    {
                        CustomerLotController.sInstance.DebugUnlockAllCustomer();
                    }
                }
            }

            // キャラクター解放
            if (PlayerController.sInstance.IsSecondMap())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Unlock Customer", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                if (this.ButtonAndCloseMenu("Celeb001"))
                {
                    var order = new List<OrderShopModel.SpecialPresent>();
                    order.Add(new OrderShopModel.SpecialPresent() { ItemId = (int)ItemList.NONE });
                    CustomerManager.sInstance.TutorialGenerateOrder(0, Customer.CUSTOMER_ID.CELEB001, 0, new List<OrderShopModel.SpecialPresent>(), false, string.Empty);
                }
                if (this.ButtonAndCloseMenu("Rare001"))
                {
                    var order = new List<OrderShopModel.SpecialPresent>();
                    order.Add(new OrderShopModel.SpecialPresent() { ItemId = (int)ItemList.NONE });
                    CustomerManager.sInstance.TutorialGenerateOrder(0, Customer.CUSTOMER_ID.RARE001, 0, new List<OrderShopModel.SpecialPresent>(), false, string.Empty);
                }
                GUILayout.EndHorizontal();
            }

            // フラワー図鑑
            if (FlowerDictionary.sInstance != null)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("FlowerDictionary", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                if (this.ButtonAndCloseMenu("GetAllFlower"))
                {
                    // Empties the achievement dictionary, then registers a total count of 1 for
                    // every flower in the parameter table.
                    FlowerBedController.I.Achieve.Clear();

                    var totalParams = GameController.sInstance.m_FlowerParam.Params;
                    foreach (var flower in totalParams)
                    {
                        FlowerBedController.I.AddTotalCountDictionary(flower.Name, 1);
                    }
                }
                if (this.ButtonAndCloseMenu("CompleteAchieve1"))
                {
                    // Marks slot 0 of each flower's achievement flags as cleared; the next button
                    // does the same for slot 1.
                    foreach (var info in FlowerBedController.I.Achieve)
                    {
                        info.Value.isAchieveClearedList[0] = 1;
                    }
                }
                if (this.ButtonAndCloseMenu("CompleteAchieve2"))
                {
                    foreach (var info in FlowerBedController.I.Achieve)
                    {
                        info.Value.isAchieveClearedList[1] = 1;
                    }
                }

                GUILayout.EndHorizontal();
            }

            GUILayout.BeginHorizontal();

            GUILayout.Label("FishingExp", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            if (this.ButtonAndCloseMenu("Next"))
            {
                // Adds the difference between the current level's Exp value and the current
                // experience, then opens the level-up view. For example, Exp 300 and current 250
                // adds 50.
                int nextExp = FishingController.GetFishingLevelParam(FishingController.GetLevel()).Exp;
                int curExp = FishingController.GetExp();
                FishingController.sInstance.AddExpWithUpdateUI(nextExp - curExp);

                // 釣り職人レベルアップビューを表示
                UIController.OpenFishingLevelUpDialog(() =>
                {
                });
            }
            if (this.ButtonAndCloseMenu("Next-1"))
            {
                int nextExp = FishingController.GetFishingLevelParam(FishingController.GetLevel()).Exp;
                int curExp = FishingController.GetExp();
                FishingController.sInstance.AddExpWithUpdateUI(nextExp - curExp - 1);
            }
            // Fixed targets go through ChangeFishingLevel, which steps one level at a time and
            // opens the level-up view once.
            if (this.ButtonAndCloseMenu("6"))
            {
                this.ChangeFishingLevel(6);
            }
            if (this.ButtonAndCloseMenu("7"))
            {
                this.ChangeFishingLevel(7);
            }
            if (this.ButtonAndCloseMenu("10"))
            {
                this.ChangeFishingLevel(10);
            }
            if (this.ButtonAndCloseMenu("14"))
            {
                this.ChangeFishingLevel(14);
            }
            if (this.ButtonAndCloseMenu("15"))
            {
                this.ChangeFishingLevel(15);
            }
            if (this.ButtonAndCloseMenu("16"))
            {
                this.ChangeFishingLevel(16);
            }
            if (this.ButtonAndCloseMenu("Max"))
            {
                // Sums the Exp value of every level parameter from the current level upward. The
                // loop has no condition and ends only when GetFishingLevelParam returns null. For
                // example, levels 3, 4 and 5 with 100, 200 and 300 give 600. Unlike Next, the
                // current experience is not subtracted.
                var exp = 0;
                for (var level = FishingController.GetLevel(); ; level++)
                {
                    var param = FishingController.GetFishingLevelParam(level);
                    if (param == null)
                    {
                        break;
                    }
                    exp += param.Exp;
                }

                FishingController.sInstance.AddExpWithUpdateUI(exp);

                // 釣り職人レベルアップビューを表示
                UIController.OpenFishingLevelUpDialog(() =>
                {
                });
            }
            GUILayout.EndHorizontal();

            /* 釣竿 ----------------------------*/
            GUILayout.BeginHorizontal();
            GUILayout.Label("Rod All", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            // max captures each rod's count once before its inner loop, so uses that lower the
            // count during the loop do not shorten it.
            if (this.ButtonAndCloseMenu("Break"))
            {
                foreach (var rod in FishingController.sInstance.m_RodList)
                {
                    for (int i = 0, max = rod.Value.count; i < max; i++)
                    {
                        FishingController.UseFishingRod(rod.Key);
                    }
                }
            }
            if (this.ButtonAndCloseMenu("Break-1"))
            {
                foreach (var rod in FishingController.sInstance.m_RodList)
                {
                    // Leaves one use on each rod; a rod with count 0 or 1 is not touched.
                    for (int i = 0, max = rod.Value.count; i < max-1; i++)
                    {
                        FishingController.UseFishingRod(rod.Key);
                    }
                }
            }
            if (this.ButtonAndCloseMenu("Repair"))
            {
                // Restores MaxCount only for rods already owned. Ownership is checked by the
                // parameter's name string, which is the dictionary key.
                var param = FishingController.sInstance.fishRodParam.Params;
                foreach (var rod in param)
                {
                    if (FishingController.sInstance.m_RodList.ContainsKey(rod.Name.ToString()))
                    {
                        FishingController.sInstance.m_RodList[rod.Name.ToString()].count = rod.MaxCount;
                    }
                }
            }
            if (this.ButtonAndCloseMenu("Buy All"))
            {
                // Buys every rod in the parameter table whose name is not yet a key in the owned
                // list.
                var param = FishingController.sInstance.fishRodParam.Params;
                foreach (var rod in param)
                {
                    var name = rod.Name.ToString();
                    if (FishingController.sInstance.m_RodList.ContainsKey(name) == false)
                    {
                        FishingController.BuyRod(name);
                    }
                }
            }
            GUILayout.EndHorizontal();

            // のりかえのえさ 全部
            GUILayout.BeginHorizontal();
            GUILayout.Label("Bait All", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            if (this.ButtonAndCloseMenu("+99"))
            {
                // Bait parameter names are mapped to ItemList values before their inventory counts
                // are changed.
                foreach (var bait in FishingController.sInstance.fishBaitParam.Params)
                {
                    var name = bait.Name.ToString();
                    var item = GameController.GetItemNameByName(name);
                    PlayerController.AddItemCount(item, 99);
                }
            }
            if (this.ButtonAndCloseMenu("Lost"))
            {
                foreach (var bait in FishingController.sInstance.fishBaitParam.Params)
                {
                    var name = bait.Name.ToString();
                    var item = GameController.GetItemNameByName(name);
                    // Adds the negated current count, taking each bait to zero.
                    PlayerController.AddItemCount(item, PlayerController.GetItemCount(item) * -1);
                }
            }
            if (this.ButtonAndCloseMenu("Name Plate"))
            {
                // Flips the static flag that the summary above the field describes; the click also
                // closes the panel.
                if (IsFishNamePlateEnabled)
                {
                    IsFishNamePlateEnabled = false;
                }
                else
                {
                    IsFishNamePlateEnabled = true;
                }
            }
            GUILayout.EndHorizontal();

            // 魚イベント開催中専用装備
            if (EventController.IS_FISHING_CAMPAIGN)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Fish cm", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                var change = false;
                var cup = 0;
                if (this.ButtonAndCloseMenu("+999"))
                {
                    change = true;
                    cup = 999;
                }

                if (this.ButtonAndCloseMenu("+1000"))
                {
                    change = true;
                    cup = 1000;
                }
                if (this.ButtonAndCloseMenu("+5000"))
                {
                    change = true;
                    cup = 5000;
                }
                if (this.ButtonAndCloseMenu("+10000"))
                {
                    change = true;
                    cup = 10000;
                }
                if (change)
                {
                    change = false;
                    // Reads the event model, adds the chosen length, and hands the changed model
                    // back through SetFishingEventModel.
                    var model = FishingController.GetFishingEventModel();
                    model.length += cup;
                    FishingController.SetFishingEventModel(model);
                }
                GUILayout.EndHorizontal();
            }
            if (EventController.IS_FISHING_CAMPAIGN)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Fish Count", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                var change = false;
                var add = 0;
                if (this.ButtonAndCloseMenu("+1"))
                {
                    change = true;
                    add = 1;
                }

                if (this.ButtonAndCloseMenu("+5"))
                {
                    change = true;
                    add = 5;
                }
                if (this.ButtonAndCloseMenu("+10"))
                {
                    change = true;
                    add = 10;
                }
                if (this.ButtonAndCloseMenu("+50"))
                {
                    change = true;
                    add = 50;
                }
                if (this.ButtonAndCloseMenu("+100"))
                {
                    change = true;
                    add = 100;
                }
                if (change)
                {
                    change = false;
                    // Same read-change-set sequence as the length row, applied to the fish count.
                    var model = FishingController.GetFishingEventModel();
                    model.count += add;
                    FishingController.SetFishingEventModel(model);
                }
                GUILayout.EndHorizontal();
            }
            // おさかな図鑑 ----------------------------
            GUILayout.BeginHorizontal();
            GUILayout.Label("FishDictionary", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            if (this.ButtonAndCloseMenu("Delete"))
            {
                // Replaces the record dictionary with an empty one, dropping every caught-fish
                // record.
                FishingController.sInstance.m_FishRecordList = new Dictionary<string, FishingModel.FishRecord>();
            }

            if (this.ButtonAndCloseMenu("Fish Compleate"))
            {
                // Starts from an empty dictionary, then adds a record for every FISH-type item
                // with size 10, count 1 and the new flag set, keyed by the item's object name.
                FishingController.sInstance.m_FishRecordList = new Dictionary<string, FishingModel.FishRecord>();
                var fishObjects = GameController.GetItemsByShopType(ShopType.FISH);
                foreach (var fish in fishObjects)
                {
                    var rec = new FishingModel.FishRecord();
                    rec.size = 10;
                    rec.count = 1;
                    rec.isNew = true;
                    FishingController.sInstance.m_FishRecordList[fish.ObjectName.ToString()] = rec;
                }
            }
            if (this.ButtonAndCloseMenu("Achieve Compleate"))
            {
                // Same as Fish Compleate, but also sets all three achievement states to 1 on each
                // record.
                FishingController.sInstance.m_FishRecordList = new Dictionary<string, FishingModel.FishRecord>();
                var fishObjects = GameController.GetItemsByShopType(ShopType.FISH);
                foreach (var fish in fishObjects)
                {
                    var rec = new FishingModel.FishRecord();
                    rec.size = 10;
                    rec.count = 1;
                    rec.achieve1_state = 1;
                    rec.achieve2_state = 1;
                    rec.achieve3_state = 1;
                    rec.isNew = true;
                    FishingController.sInstance.m_FishRecordList[fish.ObjectName.ToString()] = rec;
                }
            }
            
            //イベント図鑑用データの確認、削除
            if (EventFishDictionarySettings.I.IsEventEnable())
            {
                if (this.ButtonAndCloseMenu("Show EventSaveData"))
                {
                    Debug.Log("[event dictionary]savedata:" + PlayerPrefs.GetString("EventFD"));
                }
                if (this.ButtonAndCloseMenu("Delete EventSaveData"))
                {
                    PlayerPrefs.DeleteKey("EventFD");
                }
            }
            

            GUILayout.EndHorizontal();
            // ボートの破壊
            GUILayout.BeginHorizontal();
            GUILayout.Label("Fishery", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            // ButtonAndCloseMenu runs before the state test, so a click always closes the panel,
            // even when the fishery is busy and the boat is left unchanged. When idle, the boat's
            // count is set to 0 and its broken texture shown.
            if (this.ButtonAndCloseMenu("BreakBoat") && FisheryManager.sInstance.m_FisheryState == FisheryManager.FisheryState.NONE)
            {
                var boat = FisheryController.sInstance.m_BoatList[FisheryController.sInstance.m_UsingBoat.ToString()];
                boat.count = 0;
                var obj = FisheryController.sInstance.GetUsingBoatObject().GetComponent<FisheryBoat>();
                obj.SetActiveBrokenTexture(true);
            }
            if (this.ButtonAndCloseMenu("BreakBoat-1"))
            {
                // Sets the boat in use to a count of 1 without the fishery-state check or any
                // texture change.
                var boat = FisheryController.sInstance.m_BoatList[FisheryController.sInstance.m_UsingBoat.ToString()];
                boat.count = 1;
            }
            GUILayout.EndHorizontal();

            // えんにちカウンター ----------------------------
            if (EventController.IS_SNOOPY_COIN_CAMPAIGN)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Snoopy C", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                var change = false;
                int set = 0;
                if (this.ButtonAndCloseMenu("=0"))
                {
                    change = true;
                    set = 0;
                }
                if (this.ButtonAndCloseMenu("+99"))
                {
                    change = true;
                    set = 99;
                }
                if (this.ButtonAndCloseMenu("+100"))
                {
                    change = true;
                    set = 100;
                }
                if (this.ButtonAndCloseMenu("+99999"))
                {
                    change = true;
                    set = 99999;
                }
                if (change)
                {
                    change = false;
                    var item = GameController.GetEventId(ItemList.SNOOPYFOUNTAIN);
                    if (set == 0)
                    {
                        // The event currency id is looked up from ItemList.SNOOPYFOUNTAIN through
                        // GameController.GetEventId.
                        EventController.AddEventCurrency(item, -EventController.GetEventCurrency(item));
                    }
                    else
                    {
                        EventController.AddEventCurrency(item, set);
                    }
                }
                GUILayout.EndHorizontal();
            }


            // For the point events, 0 re-initializes the controller with the event key. Other
            // values add points, raise the save data's count by exactly one per click, and refresh
            // the on-screen counter text.
            if (EventController.IsFlowerPointEventEnable())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Flower P", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                var change = false;
                int set = 0;
                if (this.ButtonAndCloseMenu("0"))
                {
                    change = true;
                    set = 0;
                }
                if (this.ButtonAndCloseMenu("+1"))
                {
                    change = true;
                    set = 1;
                }
                if (this.ButtonAndCloseMenu("+99"))
                {
                    change = true;
                    set = 99;
                }
                if (this.ButtonAndCloseMenu("+100"))
                {
                    change = true;
                    set = 100;
                }
                if (this.ButtonAndCloseMenu("+200"))
                {
                    change = true;
                    set = 200;
                }
                if (this.ButtonAndCloseMenu("+300"))
                {
                    change = true;
                    set = 300;
                }
                if (this.ButtonAndCloseMenu("+500"))
                {
                    change = true;
                    set = 500;
                }
                if (this.ButtonAndCloseMenu("+1000"))
                {
                    change = true;
                    set = 1000;
                }
                if (change)
                {
                    change = false;
                    if (set == 0)
                    {
                        FlowerPointEventController.I.Initialize(EventController.FLOWER_POINT_EVENT.key);
                    }
                    else
                    {
                        FlowerPointEventController.I.m_SaveData.point += set;
                        FlowerPointEventController.I.m_SaveData.count++;
                        EventCurrencyCounterManager.sInstance.SetEventCurrencyText(FlowerPointEventController.I.m_SaveData.point.ToString());
                    }
                }
                GUILayout.EndHorizontal();
            }

            // Gated by IsXmas2015EventEnable but labeled Halloween and adding to HALLOWEENCANDY.
            // Here the 0 button passes 0 to AddItemGetCount instead of doing a reset.
            if (ItemGetCountEventUtil.IsXmas2015EventEnable()) 
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Halloween", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                var change = false;
                int set = 0;
                if (this.ButtonAndCloseMenu("0"))
                {
                    change = true;
                    set = 0;
                }
                if (this.ButtonAndCloseMenu("+1"))
                {
                    change = true;
                    set = 1;
                }
                if (this.ButtonAndCloseMenu("+99"))
                {
                    change = true;
                    set = 99;
                }
                if (this.ButtonAndCloseMenu("+100"))
                {
                    change = true;
                    set = 100;
                }
                if (this.ButtonAndCloseMenu("+200"))
                {
                    change = true;
                    set = 200;
                }
                if (this.ButtonAndCloseMenu("+300"))
                {
                    change = true;
                    set = 300;
                }
                if (this.ButtonAndCloseMenu("+500"))
                {
                    change = true;
                    set = 500;
                }
                if (this.ButtonAndCloseMenu("+1000"))
                {
                    change = true;
                    set = 1000;
                }
                if (change)
                {
                    change = false;
                    ItemGetCountEventUtil.AddItemGetCount(ItemList.HALLOWEENCANDY, set);
                }
                GUILayout.EndHorizontal();
            }

            // Same add-points and re-initialize scheme as the flower point row, applied to
            // ExplorerPointEventController.
            if (EventController.IsExplorerPointEventEnable())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Explorer P", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                var change = false;
                int set = 0;
                if (this.ButtonAndCloseMenu("0"))
                {
                    change = true;
                    set = 0;
                }
                if (this.ButtonAndCloseMenu("+1"))
                {
                    change = true;
                    set = 1;
                }
                if (this.ButtonAndCloseMenu("+99"))
                {
                    change = true;
                    set = 99;
                }
                if (this.ButtonAndCloseMenu("+100"))
                {
                    change = true;
                    set = 100;
                }
                if (this.ButtonAndCloseMenu("+200"))
                {
                    change = true;
                    set = 200;
                }
                if (this.ButtonAndCloseMenu("+300"))
                {
                    change = true;
                    set = 300;
                }
                if (this.ButtonAndCloseMenu("+500"))
                {
                    change = true;
                    set = 500;
                }
                if (this.ButtonAndCloseMenu("+1000"))
                {
                    change = true;
                    set = 1000;
                }
                if (change)
                {
                    change = false;
                    if (set == 0)
                    {
                        ExplorerPointEventController.I.Initialize(EventController.EXPLORER_POINT_EVENT.key);
                    }
                    else
                    {
                        ExplorerPointEventController.I.m_SaveData.point += set;
                        ExplorerPointEventController.I.m_SaveData.count++;
                        EventCurrencyCounterManager.sInstance.SetEventCurrencyText(ExplorerPointEventController.I.m_SaveData.point.ToString());
                    }
                }
                GUILayout.EndHorizontal();
            }


            // The reset zeroes only PEARFUNASSYI. An increment adds to both PEARFUNASSYI and
            // PEARFUNASSYITOTAL, so the total is never reduced here. The counter text is refreshed
            // in both cases.
            if (EventController.IsFunassyiPearEventEnable())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Funashi C", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                var change = false;
                int set = 0;
                if (this.ButtonAndCloseMenu("=0"))
                {
                    change = true;
                    set = 0;
                }
                if (this.ButtonAndCloseMenu("+99"))
                {
                    change = true;
                    set = 99;
                }
                if (this.ButtonAndCloseMenu("+100"))
                {
                    change = true;
                    set = 100;
                }
                if (this.ButtonAndCloseMenu("+99999"))
                {
                    change = true;
                    set = 99999;
                }
                if (change)
                {
                    change = false;
                    var item = GameController.GetEventId(ItemList.PEARFUNASSYI);
                    if (set == 0)
                    {
                        PlayerController.AddItemCount(ItemList.PEARFUNASSYI, -PlayerController.GetItemCount(ItemList.PEARFUNASSYI));
                    }
                    else
                    {
                        PlayerController.AddItemCount(ItemList.PEARFUNASSYI, set);
                        PlayerController.AddItemCount(ItemList.PEARFUNASSYITOTAL, set);
                    }
                    EventCurrencyCounterManager.sInstance.SetEventCurrencyText(PlayerController.GetItemCount(ItemList.PEARFUNASSYI).ToString());
                }
                GUILayout.EndHorizontal();
            }

            // Same current-count and total-count scheme as the row above, applied to PKIDSCOIN and
            // PKIDSCOINTOTAL.
            if (EventController.IsPKidsCoinTradeEnable())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("PKids C", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
                var change = false;
                int set = 0;
                if (this.ButtonAndCloseMenu("=0"))
                {
                    change = true;
                    set = 0;
                }
                if (this.ButtonAndCloseMenu("+99"))
                {
                    change = true;
                    set = 99;
                }
                if (this.ButtonAndCloseMenu("+100"))
                {
                    change = true;
                    set = 100;
                }
                if (this.ButtonAndCloseMenu("+99999"))
                {
                    change = true;
                    set = 99999;
                }
                if (change)
                {
                    change = false;
                    var item = GameController.GetEventId(ItemList.PKIDSCOIN);
                    if (set == 0)
                    {
                        PlayerController.AddItemCount(ItemList.PKIDSCOIN, -PlayerController.GetItemCount(ItemList.PKIDSCOIN));
                    }
                    else
                    {
                        PlayerController.AddItemCount(ItemList.PKIDSCOIN, set);
                        PlayerController.AddItemCount(ItemList.PKIDSCOINTOTAL, set);
                    }
                    EventCurrencyCounterManager.sInstance.SetEventCurrencyText(PlayerController.GetItemCount(ItemList.PKIDSCOIN).ToString());
                }
                GUILayout.EndHorizontal();
            }
            /* 店 */
            GUILayout.BeginHorizontal();
            GUILayout.Label("Summon Order", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            orderID = GUILayout.TextField(orderID);
            if (this.ButtonAndCloseMenu("Summon"))
            {
                // ButtonAndCloseMenu has already closed the panel when int.Parse runs, so a bad or
                // empty order id throws after the close.
                ShopLineManager.sInstance.SetVisitor(int.Parse(orderID));
            }
            GUILayout.EndHorizontal();


            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            /* 猫 ----------------------------*/
            GUILayout.Label("Cat", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            int addCat = 0;

            // The worker cap is queried only when the level differs from the cached one, not on
            // every GUI event.
            if (this.m_CachedPlayerLevel != PlayerController.GetLevel())
            {
                this.m_CachedPlayerLevel = PlayerController.GetLevel();
                var maxCount = 0;

                this.m_CachedBuyableNyankoCount = PlayerController.I.GetMaxWorker();
            }

            if (this.ButtonAndCloseMenu("+1"))
            {
                addCat = 1;
            }
            if (this.ButtonAndCloseMenu("+10"))
            {
                addCat = 10;
            }
            if (this.ButtonAndCloseMenu("+50"))
            {
                addCat = 50;
            }
            if (this.ButtonAndCloseMenu("MAX"))
            {
                // Buys just enough cats to reach the cached cap. For example, cap 30 with 22 cats
                // gives 8 purchases. A count at or above the cap gives zero or less, and the loop
                // below does nothing.
                addCat = this.m_CachedBuyableNyankoCount - PlayerController.GetAllCatCount();
            }
            // Every cat bought in this event is placed at the normalized camera position.
            var position = CharacterStateBase.NormalizePosition(GameCamera.Position);
            for (int i = 0; i < addCat; i++)
            {
                var item = CatController.PurchaseNewCat();
                item.transform.localPosition = position;
            }

            // The Remove button is offered only while no cat is working.
            if (PlayerController.GetWarkingCatCount() == 0)
            {
                if (this.ButtonAndCloseMenu("Remove"))
                {
                    CatController.DebugRemoveNeetCat();
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();

            GUILayout.Label("Cat Jump To Center");
            // The value passed to JumpFreeCat: 0 means no click, x1 and x5 pass their counts, and
            // xAllFreeCat passes −1.
            int jumpCount = 0;
            if (this.ButtonAndCloseMenu("x1"))
            {
                jumpCount = 1;
            }
            if (this.ButtonAndCloseMenu("x5"))
            {
                jumpCount = 5;
            }
            if (this.ButtonAndCloseMenu("xAllFreeCat"))
            {
                jumpCount = -1;
            }

            if (jumpCount != 0)
            {
                CatController.JumpFreeCat(jumpCount, GameCamera.Position);
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            /* その他 ----------------------------*/
            GUILayout.BeginHorizontal();
            GUILayout.Label("Other");
            if (this.ButtonAndCloseMenu("Deco +100"))
            {

                // Places up to 100 copies of the item. Each pass instantiates the prefab and
                // strips the "(Clone)" suffix Unity adds, so the name matches the prefab. It then
                // takes the first empty map coordinate, or stops when none remain.
                ItemList item = ItemList.SUNFLOWERSHOWER;
                var name = ItemList.SUNFLOWERSHOWER.ToString();

                var prefab = GameController.sInstance.GetItemPrefab(name);
                for (int i = 0; i < 100; i++)
                {
                    var obj = UnityEngine.GameObject.Instantiate(prefab) as GameObject;
                    obj.transform.name = obj.transform.name.Replace("(Clone)", string.Empty);

                    var list = MapController.sInstance.GetEmptyCoords();
                    if (list.Count <= 0) break;

                    var coord = list[0];
                    // Each copy is parented under the scene's "Game" object before it is
                    // registered on the map.
                    obj.transform.parent = GameObject.Find("Game").transform;

                    ObjectManager om = obj.GetComponent<ObjectManager>();
                    if (om != null)
                    {
                        om.m_Coord = coord;
                        om.m_Item = item;
                        om.m_ObjectType = (int)item;
                        om.m_OldCoord = Vector2Int.minValue;

                        // After SetOnMap occupies the coordinate, SetEmptyCoord is called before
                        // the next GetEmptyCoords, so the next pass reads an updated list.
                        om.SetOnMap(coord);

                        MapController.sInstance.SetEmptyCoord();
                    }
                }
            }
            if (this.ButtonAndCloseMenu("Field + 100"))
            {

                // Same placement loop as the decoration button, using the FIELD item and its
                // prefab.
                ItemList item = ItemList.FIELD;
                var name = ItemList.FIELD.ToString();

                var prefab = GameController.sInstance.GetItemPrefab(name);
                for (int i = 0; i < 100; i++)
                {
                    var obj = UnityEngine.GameObject.Instantiate(prefab) as GameObject;
                    obj.transform.name = obj.transform.name.Replace("(Clone)", string.Empty);

                    var list = MapController.sInstance.GetEmptyCoords();
                    if (list.Count <= 0) break;

                    var coord = list[0];
                    obj.transform.parent = GameObject.Find("Game").transform;

                    ObjectManager om = obj.GetComponent<ObjectManager>();
                    if (om != null)
                    {
                        om.m_Coord = coord;
                        om.m_Item = item;
                        om.m_ObjectType = (int)item;
                        om.m_OldCoord = Vector2Int.minValue;

                        om.SetOnMap(coord);

                        MapController.sInstance.SetEmptyCoord();
                    }
                }
            }
            if (this.ButtonAndCloseMenu("All Extend"))
            {
                // 橋
                var e1 = GameObject.Find("BackGround").transform.Find("BrokenBridgeBase").GetComponent<ExtendFieldManager>();
                if (e1.gameObject.activeInHierarchy)
                {
                    e1.RequestStartExtend();
                    e1.SkipTime();
                }

                // 階段
                var e2 = GameObject.Find("BackGround").transform.Find("BrokenStaircaseBase").GetComponent<ExtendFieldManager>();
                if (e2.gameObject.activeInHierarchy)
                {
                    e2.RequestStartExtend();
                    e2.SkipTime();
                }

                // 看板
                for (var kanban = 0; kanban < 6; kanban++)
                {
                    var key = "Kanban_" + kanban;
                    var e3 = GameObject.Find("Game").transform.Find("BushBox/" + key).GetComponent<ExtendFieldManager>();
                    while (e3.gameObject.activeInHierarchy)
                    {
                        e3.RequestStartExtend();
                        e3.SkipTime();
                    }
                }

                // 釣り小屋
                var building = GameObject.Find("Game").transform.Find("FishingPointLocater/BrokenFishingPoint").GetComponent<BrokenFishingObject>();
                var extendB = building.GetComponent<ExtendBuildingObject>();
                extendB.StartExtend();
                extendB.SkipTime();
            }
            if (this.ButtonAndCloseMenu("Tree Rock"))
            {
                // Every child of TreeBox and RockBox is expected to carry the tree or rock
                // component. Each is reserved for destruction and then played through its
                // chop-and-fall or break sequence.
                var treeBox = GameObject.Find("Game").transform.Find("TreeBox");
                foreach (Transform transform in treeBox)
                {
                    var tree = transform.GetComponent<ObstacleTreeManager>();
                    tree.DestroyReserve();
                    tree.SetChopAction();
                    tree.SetFallsDownAction(true);
                }
                var rockBox = GameObject.Find("Game").transform.Find("RockBox");
                foreach (Transform transform in rockBox)
                {
                    var rock = transform.GetComponent<RockManager>();
                    rock.DestroyReserve();
                    rock.CreateParticle();
                    rock.DestroyStart();
                }
            }
            if (this.ButtonAndCloseMenu("ByeBye 1"))
            {
                // Along with the shop or customer departure, adds 6,000,000,000 to m_DeltaTime. At
                // the 10,000,000-per-second factor used by the Time row, that is 600 seconds, or
                // ten minutes.
                ShopLineManager.sInstance.ByeByeAllCat();
                GameController.sInstance.m_DeltaTime += 6000000000L;
            }
            if (this.ButtonAndCloseMenu("ByeBye 2"))
            {
                CustomerManager.sInstance.ByeByeAllCat();
                GameController.sInstance.m_DeltaTime += 6000000000L;
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            /* フレンドアイランド ----------------------------*/
            GUILayout.BeginHorizontal();
            GUILayout.Label("Friend Island");
            followUID = GUILayout.TextField(followUID);
            if (GUILayout.Button("Follow"))
            {
                int follow = int.Parse(followUID);
            }
            // Sends a force-follow request for the parsed id and only logs the outcome. It uses a
            // plain button, so the panel stays open.
            if (GUILayout.Button("be Followed"))
            {
                int follow = int.Parse(followUID);
                WebRequest.sInstance.FriendForceFollow(follow, model =>
                {
                    Debug.Log("Force Follow Success");
                }, model =>
                {
                    Debug.Log("Force Follow Error");
                });
            }
            GUILayout.EndHorizontal();

            /* アイテム ----------------------------*/
            GUILayout.BeginHorizontal();

            GUILayout.Label("Item");

            // 選択グリッド
            this.m_ItemScrollViewVector = GUILayout.BeginScrollView(this.m_ItemScrollViewVector, GUILayout.Width(200f), GUILayout.Height(150f));
            // One-column grid over the sorted names. The selected index refers to the sorted
            // array, not to the item table.
            this.m_ItemSelected = GUILayout.SelectionGrid(this.m_ItemSelected, this.m_ItemTexts, 1);
            GUILayout.EndScrollView();

            GUILayout.BeginVertical();
            // 個数テキスト
            countString = GUILayout.TextField(countString);

            //+5追加ボタン

            if (GUILayout.Button("+5"))
            {
                // Converts the selected name back to an ItemList value. The table row is then read
                // at (int)item, which assumes the table order matches the enum values. Decoration,
                // seasonal and non-seasonal items also get the same amount added to the box list.
                ItemList item = (ItemList)System.Enum.Parse(typeof(ItemList), this.m_ItemTexts[this.m_ItemSelected]);
                PlayerController.AddItemCount(item, 5);

                if (GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.DECORATION ||
                    GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.NONSEASON ||
                    GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.SEASON)
                {
                    PlayerController.AddBoxItemList(item, 5);
                }
            }
            //+10追加ボタン
            if (GUILayout.Button("+10"))
            {
                ItemList item = (ItemList)System.Enum.Parse(typeof(ItemList), this.m_ItemTexts[this.m_ItemSelected]);
                PlayerController.AddItemCount(item, 10);

                if (GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.DECORATION ||
                    GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.NONSEASON ||
                    GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.SEASON)
                {
                    PlayerController.AddBoxItemList(item, 10);
                }
            }
            // 追加ボタン
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            if (GUILayout.Button("ADD"))
            {
                // Adds the typed count to the inventory, but adds only 1 to the box list whatever
                // the count.
                int itemCount = int.Parse(countString);
                ItemList item = (ItemList)System.Enum.Parse(typeof(ItemList), this.m_ItemTexts[this.m_ItemSelected]);
                PlayerController.AddItemCount(item, itemCount);

                if (GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.DECORATION ||
                    GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.NONSEASON ||
                    GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.SEASON)
                {
                    PlayerController.AddBoxItemList(item, 1);
                }
            }

            // 全部増やす
            if (this.ButtonAndCloseMenu("All Item +99"))
            {
                // Walks every ItemList value except NONE. Each value must have a row at its
                // integer index in the item table, or the ShopType lookup fails.
                foreach (ItemList item in System.Enum.GetValues(typeof(ItemList)))
                {
                    if (item == ItemList.NONE) continue;
                    PlayerController.AddItemCount(item, 99);
                    if (GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.DECORATION ||
                        GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.SEASON ||
                        GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.NONSEASON)
                    {
                        PlayerController.AddBoxItemList(item, 99);
                    }
                }
            }
            if (this.ButtonAndCloseMenu("All Item Delete"))
            {
                foreach (ItemList item in System.Enum.GetValues(typeof(ItemList)))
                {
                    if (item == ItemList.NONE) continue;
                    // Subtracts the current count to reach zero. For box-type items, the box list
                    // entry is removed rather than decremented.
                    var remItem = PlayerController.GetItemCount(item);
                    PlayerController.AddItemCount(item, -remItem);
                    if (GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.DECORATION ||
                     GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.SEASON ||
                     GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.NONSEASON)
                    {
                        PlayerController.GetBox().Remove(item);
                    }
                }
            }

            if (this.ButtonAndCloseMenu("TOOL 999"))
            {
                // Sets a fixed set of tools, seeds and scoops. The TOOL 0 button below zeroes the
                // same list by adding each negated count.
                PlayerController.AddItemCount(ItemList.PICKAX, 999);
                PlayerController.AddItemCount(ItemList.AX, 999);

                PlayerController.AddItemCount(ItemList.FLORISTSEEDSPRINGNORMAL, 999);
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSPRINGGOOD, 999);
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSPRINGBEST, 999);
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSUMMERNORMAL, 999);
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSUMMERGOOD, 999);
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSUMMERBEST, 999);
                PlayerController.AddItemCount(ItemList.FLORISTSEEDAUTUMNNORMAL, 999);
                PlayerController.AddItemCount(ItemList.FLORISTSEEDAUTUMNGOOD, 999);
                PlayerController.AddItemCount(ItemList.FLORISTSEEDAUTUMNBEST, 999);

                PlayerController.AddItemCount(ItemList.EXPLORERSCOOP, 999);
                PlayerController.AddItemCount(ItemList.EXPLORERSCOOPGOOD, 999);
                PlayerController.AddItemCount(ItemList.EXPLORERSCOOPBEST, 999);
            }
            if (this.ButtonAndCloseMenu("TOOL 0"))
            {
                PlayerController.AddItemCount(ItemList.PICKAX, -1 * PlayerController.GetItemCount(ItemList.PICKAX));
                PlayerController.AddItemCount(ItemList.AX, -1 * PlayerController.GetItemCount(ItemList.AX));

                PlayerController.AddItemCount(ItemList.FLORISTSEEDSPRINGNORMAL, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDSPRINGNORMAL));
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSPRINGGOOD, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDSPRINGGOOD));
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSPRINGBEST, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDSPRINGBEST));
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSUMMERNORMAL, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDSUMMERNORMAL));
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSUMMERGOOD, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDSUMMERGOOD));
                PlayerController.AddItemCount(ItemList.FLORISTSEEDSUMMERBEST, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDSUMMERBEST));
                PlayerController.AddItemCount(ItemList.FLORISTSEEDAUTUMNNORMAL, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDAUTUMNNORMAL));
                PlayerController.AddItemCount(ItemList.FLORISTSEEDAUTUMNGOOD, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDAUTUMNGOOD));
                PlayerController.AddItemCount(ItemList.FLORISTSEEDAUTUMNBEST, -1 * PlayerController.GetItemCount(ItemList.FLORISTSEEDAUTUMNBEST));

                PlayerController.AddItemCount(ItemList.EXPLORERSCOOP, -1 * PlayerController.GetItemCount(ItemList.EXPLORERSCOOP));
                PlayerController.AddItemCount(ItemList.EXPLORERSCOOPGOOD, -1 * PlayerController.GetItemCount(ItemList.EXPLORERSCOOPGOOD));
                PlayerController.AddItemCount(ItemList.EXPLORERSCOOPBEST, -1 * PlayerController.GetItemCount(ItemList.EXPLORERSCOOPBEST));
            }

            // シロ在庫置き場作成（999個以上持てるようにItemListParamの部分のシロ在庫fristParamとawardParam変更）
            if (this.ButtonAndCloseMenu("SILO 999"))
            {
                // Adds 999 to every item whose table row is flagged IsSiloItem; SILO 0 subtracts
                // each current count. The comment above notes that holding past 999 depends on the
                // item table's limits.
                foreach (var silo in GameController.sInstance.m_ItemList.Param)
                {
                    if (silo.IsSiloItem)
                    {
                        PlayerController.AddItemCount(silo.ObjectName, 999);
                    }
                }
            }
            if (this.ButtonAndCloseMenu("SILO 0"))
            {
                foreach (var silo in GameController.sInstance.m_ItemList.Param)
                {
                    if (silo.IsSiloItem)
                    {
                        PlayerController.AddItemCount(silo.ObjectName, -1 * PlayerController.GetItemCount(silo.ObjectName));
                    }
                }
            }

            // ハコ在庫置き場作成（999個以上持てるようにItemListParamの部分のハコ在庫fristParamとawardParam変更）
            if (this.ButtonAndCloseMenu("BARN 999"))
            {
                // Same pair of operations for items flagged IsBarnItem.
                foreach (var barn in GameController.sInstance.m_ItemList.Param)
                {
                    if (barn.IsBarnItem)
                    {
                        PlayerController.AddItemCount(barn.ObjectName, 999);
                    }
                }
            }

            if (this.ButtonAndCloseMenu("BARN 0"))
            {
                foreach (var barn in GameController.sInstance.m_ItemList.Param)
                {
                    if (barn.IsBarnItem)
                    {
                        PlayerController.AddItemCount(barn.ObjectName, -1 * PlayerController.GetItemCount(barn.ObjectName));
                    }
                }
            }

            GUILayout.EndVertical();

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // The empty label keeps this accessory row aligned under the item row's label column.
            GUILayout.Label(string.Empty);
            this.m_AccessoryScrollViewVector = GUILayout.BeginScrollView(this.m_AccessoryScrollViewVector, GUILayout.Width(200f), GUILayout.Height(150f));
            this.m_AccessorySelected = GUILayout.SelectionGrid(this.m_AccessorySelected, this.m_AllAccessoryTexts, 1);
            GUILayout.EndScrollView();
            GUILayout.BeginVertical();
            if (this.ButtonAndCloseMenu("Set"))
            {
                // Loads the selected accessory resource. For each cat, first frees the part slot
                // it occupies, then wears it, so the new part replaces the old one.
                var accessory = AccessoryResourceHolder.I.GetAccessoryResource(this.m_AllAccessoryTexts[this.m_AccessorySelected]);
                var info = accessory.GetComponent<WearAccessoryInfo>();
                foreach (var item in CatController.GetAllCat())
                {
                    item.m_AccessoryManager.UnSetSamePart(info);
                    item.m_AccessoryManager.SetWearAccessory(this.m_AllAccessoryTexts[this.m_AccessorySelected], true);
                }
            }

            if (this.ButtonAndCloseMenu("Unset"))
            {
                foreach (var item in CatController.GetAllCat())
                {
                    item.m_AccessoryManager.UnSetAccessoryAll();
                }
            }
            if (this.ButtonAndCloseMenu("Random"))
            {
                foreach (var item in CatController.GetAllCat())
                {
                    // Strips all accessories from each cat, then dresses it with one random head
                    // name and one random body name.
                    item.m_AccessoryManager.UnSetAccessoryAll();
                    item.m_AccessoryManager.SetWearAccessory(this.m_HeadAccessoryTexts[UnityEngine.Random.Range(0, this.m_HeadAccessoryTexts.Count() - 1)], true);
                    item.m_AccessoryManager.SetWearAccessory(this.m_BodyAccessoryTexts[UnityEngine.Random.Range(0, this.m_BodyAccessoryTexts.Count() - 1)], true);
                }
            }

            if (this.ButtonAndCloseMenu("Get"))
            {
                foreach (ItemListParam.InnerClass item in GameController.sInstance.m_ItemList.Param)
                {
                    // Grants one of every buyable or non-buyable accessory the player does not
                    // already own. Remove zeroes the ones owned.
                    if (item.ShopType == ShopType.ACCESSORIES_BUYABLE || item.ShopType == ShopType.ACCESSORIES_NONBUYABLE)
                    {
                        if (PlayerController.GetItemCount(item.ObjectName) == 0)
                        {
                            PlayerController.AddItemCount(item.ObjectName, 1);
                        }
                    }
                }
            }
            if (this.ButtonAndCloseMenu("Remove"))
            {
                foreach (ItemListParam.InnerClass item in GameController.sInstance.m_ItemList.Param)
                {
                    if (item.ShopType == ShopType.ACCESSORIES_BUYABLE || item.ShopType == ShopType.ACCESSORIES_NONBUYABLE)
                    {
                        if (PlayerController.GetItemCount(item.ObjectName) > 0)
                        {
                            int cnt = PlayerController.GetItemCount(item.ObjectName);
                            PlayerController.AddItemCount(item.ObjectName, cnt * -1);
                        }
                    }
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();

            /* マップ */
            GUILayout.BeginHorizontal();
            GUILayout.Label("MapPoint", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            if ( this.ButtonAndCloseMenu( "Start" ) )
            {
                // For each key in the three default ground tables, writes a fixed object type and
                // a random object id into that map grid cell. The random id spans almost the whole
                // int range.
                for ( var x = MapDefaultTypes.m_FirstGround.GetEnumerator() ; x.MoveNext() ; )
                {
                    var now     = x.Current;

                    var randomX = UnityEngine.Random.Range( -2147483647, Int32.MaxValue );
                    
                    var data    = MapController.sInstance.GetMapGrid( now.Key );
                    data.m_ObjectType   = 442;
                    data.m_ObjectId     = randomX;
                    
                }


                for ( var x = MapDefaultTypes.m_SecondGround.GetEnumerator() ; x.MoveNext() ; )
                {
                    var now     = x.Current;
                    
                    var randomY = UnityEngine.Random.Range( -2147483647, Int32.MaxValue );
                    
                    var data    = MapController.sInstance.GetMapGrid( now.Key );
                    data.m_ObjectType   = 1133;
                    data.m_ObjectId     = randomY;
                }


                for ( var x = MapDefaultTypes.m_ThirdGround.GetEnumerator() ; x.MoveNext() ; )
                {
                    var now     = x.Current;
                    
                    var randomZ = UnityEngine.Random.Range( -2147483647, Int32.MaxValue );
                    
                    var data    = MapController.sInstance.GetMapGrid( now.Key );
                    data.m_ObjectType   = 1173;
                    data.m_ObjectId     = randomZ;
                }
            }
            GUILayout.EndHorizontal();


            //
            // 時間表示
            //
            int second  = (int)Time.time;
            // Splits the scaled seconds since start. For example, 3725 gives hour 1, minuite 2 and
            // nokori 5.
            int hour    = second / 3600;
            int minuite = (second - hour * 3600) / 60;
            int nokori  = second - hour * 3600 - minuite * 60;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Time");
            GUILayout.Label(hour + "h  " + minuite + "m  " + nokori + "s");
            GUILayout.EndHorizontal();

            /* Web ----------------------------*/
            GUILayout.BeginHorizontal();
            GUILayout.Label("Web");
            // Web rows use plain buttons, so each request is sent and the panel stays open.
            if ( GUILayout.Button( "My" ) )
            {
                WebRequest.sInstance.GetUserData();
            }
            if ( GUILayout.Button( "Age" ) )
            {
                WebRequest.sInstance.GetUserAge(UserAgeMyModel => {
                    UnityEngine.Debug.Log( "success" ); },() => { UnityEngine.Debug.Log( "failed" ); } );
            }
            if ( GUILayout.Button( "SetAge" ) )
            {
                // Sends a fixed birth year and month of 1990 and 1, and logs only success or
                // failure.
                WebRequest.sInstance.UpdateUserAge(1990, 1, UserAgeUpdateBirthdayModel => {
                    UnityEngine.Debug.Log( "success" ); },() => { UnityEngine.Debug.Log( "failed" ); } );
            }
            if ( GUILayout.Button( "WebView" ) )
            {
                UIController.OpenWebView( "/help/terms" );
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Web2");
            if ( GUILayout.Button( "ErrorCookie" ) )
            {
                WebRequest.sInstance.ErrorCookie();
            }
            if ( GUILayout.Button( "Advanced" ) )
            {
                WebRequest.sInstance.GetAdvancedStatus(null, true);
            }
            if ( GUILayout.Button( "SetIslandDeco" ) )
            {
                WebRequest.sInstance.SetIslandDeco( 1, "1000", 0 );
            }
            if ( GUILayout.Button( "IslandName" ) )
            {
                // The random suffix is an integer from 0 to 999, since the int overload of
                // Random.Range excludes the maximum.
                WebRequest.sInstance.ChangeIslandName( "test:" + UnityEngine.Random.Range( 0, 1000 ).ToString() );
            }
            if ( GUILayout.Button( "getisland" ) )
            {
                // Requests island data for the fixed id 150 and ignores both the result and the
                // failure.
                WebRequest.sInstance.GetFriendIslandData( 150, result => { }, () => { } );
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // Rebuilt every GUI event, so the labels always show the current user id and cookie.
            GUILayout.Label( "UserId:" + PlayerController.GetUserId().ToString() );
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label( "Cookie:" + CookieManager.GetCookie().ToString() );
            GUILayout.EndHorizontal();

            /* LINE ----------------------------*/
            GUILayout.BeginHorizontal();
            GUILayout.Label("SendLINEMessage");
            if ( GUILayout.Button( "LINE" ) )
            {
                // Runs an encryption check on a fixed sample value, logs the invitation URL built
                // for a fixed id, and posts it through the native LINE hook with extra text
                // appended.
                Encryption.EncryptionCheck( "sampleuser" );
                UnityEngine.Debug.Log( LINEMatching.GetInvitationUrl( "123456789" ) );
                Native.PostLine(LINEMatching.GetInvitationUrl( "123456789" ) + "------http://app.example/r/h/", null);
            }
            if ( GUILayout.Button( "BootInLine" ) )
            {
                // Picks an int from 1 up to, but not including, the user id, logs it and runs the
                // encryption check on it. A fixed value is then encrypted and stored under the
                // PlayerPrefs key "lt".
                int r = UnityEngine.Random.Range( 1, PlayerController.GetUserId() );
                UnityEngine.Debug.Log( "random_int:" + r );
                Encryption.EncryptionCheck( r.ToString() ); //userId
                string cript = Encryption.EncryptRJ256("467710");   //sendLt
                UnityEngine.PlayerPrefs.SetString( "lt", cript );
            }
            if ( GUILayout.Button( "BootInLineMyIsland" ) )
            {
                // Stores the player's own encrypted user id under "lt", the same key the other
                // boot buttons write.
                string cript = Encryption.EncryptRJ256( PlayerController.GetUserId().ToString() );
                UnityEngine.PlayerPrefs.SetString( "lt", cript );
            }
            GUILayout.EndHorizontal();


            GUILayout.BeginHorizontal();
            GUILayout.Label("URLCheck");
            URL = GUILayout.TextField( URL );
            if ( GUILayout.Button( "Check" ) )
            {
                UnityEngine.Debug.Log( "URL:" + URL );
                // Decrypts the text field as typed and logs the result. Boot stores the text under
                // "lt" unchanged, so the field must already hold an encrypted value.
                string lisetn = Encryption.DecryptRJ256( URL );
                UnityEngine.Debug.Log( "UserId:" + lisetn );
            }
            if ( GUILayout.Button( "Boot" ) )
            {
                UnityEngine.Debug.Log( "URL:" + URL );
                UnityEngine.PlayerPrefs.SetString( "lt", URL );
            }
            GUILayout.EndHorizontal();

            /* LoginBonus ----------------------------*/
            GUILayout.BeginHorizontal();
            GUILayout.Label("ShowLoginBonus", GUILayout.MaxWidth(BUTTON_WIDTH_MAX));
            if ( this.ButtonAndCloseMenu( "ShowLoginBonus" ) )
            {
                // Starts the login bonus with the fixed id "1" and false.
                WebRequest.sInstance.StartLoginBonus( "1", false );
            }
            GUILayout.EndHorizontal();

            //
            // オーダー確認用 など
            //
            GUILayout.BeginHorizontal();
            GUILayout.Label( "Order Check" );
            if ( this.ButtonAndCloseMenu( "Normal to 120" ) )
            {
                // AppendText creates the file if needed and appends to it, so repeated clicks add
                // duplicate rows. Each order becomes one CSV line of level and four order fields,
                // for levels 1 to 120, written in a single WriteLine.
                var FilePath    = new FileInfo( Application.dataPath + "/NormalOrder.csv" );
                var sw          = FilePath.AppendText();
                var sb2         = new StringBuilder();
                for ( int lv = 1 ; lv <= 120 ; lv++ )
                {
                    var sb  = new StringBuilder();

                    var orderList = Island1OrderUtil.sInstance.TestExtractionNormalOrder(lv, 1);
                    foreach ( var order in orderList )
                    {
                        sb.Append(lv).Append(",").Append(order.Order_0).Append(",").Append(order.Order_1).Append(",").Append(order.Order_2).Append(",").Append(order.Order_3).Append("\n");
                    }
                    sb2.Append( sb.ToString() );
                }
                sw.WriteLine( sb2.ToString() );
                sw.Flush();
                sw.Close();
            }

            if ( this.ButtonAndCloseMenu( "Flower to Max") )
            {
                var FilePath    = new FileInfo( Application.dataPath + "/FlowerOrder.csv" );
                var sw          = FilePath.AppendText();
                var sb2         = new StringBuilder();
                // Same CSV export for flower bed orders, covering FlowerBedSettings' unlock level
                // range inclusive.
                for (int lv = FlowerBedSettings.ORDER_UNLOCK_MIN_LEVEL; lv <= FlowerBedSettings.ORDER_UNLOCK_MAX_LEVEL; lv++)
                {
                    var sb = new StringBuilder();

                    var orderList = Island1OrderUtil.sInstance.TestExtractionFlowerBedOrder(lv);
                    foreach ( var order in orderList )
                    {
                        sb.Append(lv).Append(",").Append(order.Order_0).Append(",").Append(order.Order_1).Append(",").Append(order.Order_2).Append(",").Append(order.Order_3).Append("\n");
                    }
                    sb2.Append( sb.ToString() );
                }
                sw.WriteLine( sb2.ToString() );
                sw.Flush();
                sw.Close();
            }
            GUILayout.EndHorizontal();

            //
            // データ書き換え系
            //
            GUILayout.BeginHorizontal();
            GUILayout.Label("！！！触るな危険！！！", GUILayout.Width( BUTTON_WIDTH_MAX ) );
            if (GUILayout.Button("MemAlloc"))
            {
                // Allocates 2^30 bytes (1 GiB) that nothing keeps, so the array becomes garbage at
                // once.
                byte[] data = new byte[1073741824];
            }
            if ( GUILayout.Button( "UnityQuit") )
            {
                Native.ProcessKillCommit();
            }
            if ( GUILayout.Button( "Break Save & UnityQuit") )
            {
                // Overwrites the "savedata" key with a fixed string and writes PlayerPrefs to
                // disk. It then clears LoadFinishFlag before calling ProcessKillCommit.
                UnityEngine.PlayerPrefs.SetString("savedata", "hoge{lag-mva@;");
                UnityEngine.PlayerPrefs.Save();

                SaveDataManager.LoadFinishFlag = false;

                Native.ProcessKillCommit();
            }
            GUILayout.EndHorizontal();

            /* FriendIsland ----------------------------*/
            GUILayout.BeginHorizontal();
            GUILayout.Label("Move Island");
            friendUID = GUILayout.TextField(friendUID);
            if ( GUILayout.Button("Move") )
            {
                // Builds a placeholder friend record with the typed id and fixed name and levels.
                // MoveIsland gets false as its last argument, whereas the WebView2 path passes
                // true.
                FriendListDetailModel friendData = new FriendListDetailModel();
                friendData.userId = int.Parse(friendUID);
                friendData.name = "Sample";
                friendData.likeCount = 0;
                friendData.lv = 100;
                friendData.shopLv = 5;
                friendData.extendFieldLv = 6;
                friendData.address = string.Empty;
                FriendIslandController.MoveIsland(friendUID, friendData, false);
            }
            GUILayout.EndHorizontal();

            //
            //WebView
            //
            GUILayout.BeginHorizontal();
            GUILayout.Label("WebView");
            categoryString = GUILayout.TextField(categoryString);
            // Reset to null on every GUI event, so a command exists only in the event where its
            // button is clicked. Commands use the "::" form; for example,
            // "OpenUnityDialog::ShopDialog::FISH" splits into three parts, and the category is
            // upper-cased.
            string[] OpenDialogCommand = null;
            if ( GUILayout.Button("Accessory" ) )
            {
                OpenDialogCommand = ("OpenUnityDialog::AccessoryShopDialog").Split( new string[] { "::" }, StringSplitOptions.None );
            }

            if ( GUILayout.Button( "Shop") )
            {

                if ( string.IsNullOrEmpty( categoryString ) )
                {
                    OpenDialogCommand = ("OpenUnityDialog::ShopDialog").Split( new string[] { "::" }, StringSplitOptions.None );
                }
                else
                {
                    OpenDialogCommand = ("OpenUnityDialog::ShopDialog::" + categoryString.ToUpper()).Split( new string[] { "::" }, StringSplitOptions.None );
                }
            }

            if ( OpenDialogCommand != null && OpenDialogCommand[0] == "OpenUnityDialog" )
            {
                if ( UIController.sInstance != null && GameController.sInstance != null )
                {
                    // The second part is compared against DialogName enum names; any other name is
                    // logged as unsupported.
                    if ( OpenDialogCommand[1] == DialogName.AccessoryShopDialog.ToString() )
                    {
                        UIController.sInstance.OpenAccessoryShopDialogAfterClose( "DialogNews" );
                    }
                    else if ( OpenDialogCommand[1] == DialogName.ShopDialog.ToString() )
                    {
                        if ( OpenDialogCommand.Length > 2 && !string.IsNullOrEmpty( OpenDialogCommand[2] ) )
                        {
                            // The third part is passed as the shop category only when present and
                            // non-empty; otherwise an empty category is passed.
                            UIController.sInstance.OpenShopDialogAfterClose( base.name, true, OpenDialogCommand[2] );
                        }
                        else
                        {
                            UIController.sInstance.OpenShopDialogAfterClose( base.name, true, "" );
                        }
                    }
                    else
                    {
                        Debug.LogError( "@@@ WebViewDialog wasn't supported method of " + OpenDialogCommand[1] );
                    }
                }
                OpenDialogCommand   = null;
            }
            GUILayout.EndHorizontal();

            //
            // WebView2
            //
            GUILayout.BeginHorizontal();
            GUILayout.Label( "WebView2" );
            friendUserId    = GUILayout.TextField( friendUserId );
            string[]    command = null;
            // The button is evaluated before the emptiness test, so it is drawn every event even
            // when the field is empty.
            if ( GUILayout.Button( "Move" ) && !string.IsNullOrEmpty( friendUserId ) )
            {
                command = ( "MoveOfficialIsland::" + friendUserId ).Split( new string[] { "::" }, StringSplitOptions.None );
            }
            // ここで日記画面と島を移動
            if ( command != null && command[0] == "MoveOfficialIsland" )
            {
                if ( command.Length >= 2 )
                {
                    // Closes DialogNews, then fetches the island for the parsed id. On success the
                    // friend details are copied into a new model and MoveIsland is called with
                    // true. On failure the background is reset only if it is dark and its bg flag
                    // is not set.
                    UIController.CloseDialog("DialogNews", null);
                    WebRequest.sInstance.GetFriendIslandData(int.Parse(command[1]), result =>
                    {
                        FriendListDetailModel   model = new FriendListDetailModel();
                        model.userId                  = result.friendIsland.friendDetail.userId;
                        model.name                    = result.friendIsland.friendDetail.name;
                        model.likeCount               = result.friendIsland.friendDetail.likeCount;
                        model.lv                      = result.friendIsland.friendDetail.lv;
                        model.shopLv                  = result.friendIsland.friendDetail.shopLv;
                        model.extendFieldLv           = result.friendIsland.friendDetail.extendFieldLv;
                        model.address                 = result.friendIsland.friendDetail.address;
                        FriendIslandController.MoveIsland(result.friendIsland.friendDetail.userId.ToString(), model, true);
                    }, () =>
                    {
                        if ( BackGroundAnimation.sInstance != null && BackGroundAnimation.sInstance.IsDark
                            && !BackGroundAnimation.sInstance.SetBgFlag )
                        {
                            BackGroundAnimation.sInstance.SetBg( false, true );
                        }
                    });
                }
                command     = null;
            }
            GUILayout.EndHorizontal();

            // Must match the BeginScrollView and BeginArea calls above; unbalanced GUILayout
            // groups produce layout errors for the event.
            GUILayout.EndScrollView();

            GUILayout.EndArea();
        }
        else
        {
            // Collapsed view: the memory toggle, the DebugMenu button and the Skip button.
            if(m_isShowMemory == false)
            {
                if (GUILayout.Button("Memory", GUILayout.Width(60)))
                {
                    m_isShowMemory = true;
                }
            }
            else
            {
                if (GUILayout.Button("Hide", GUILayout.Width(60)))
                {
                    m_isShowMemory = false;
                }

                // メモリー
                var monoHeapSizeMB = (float)UnityEngine.Profiler.GetMonoHeapSize() / 1048576.0f;
                // Byte counts are divided by 1,048,576 to give MiB; for example, 52,428,800 bytes
                // shows as 50.00. The native figure is divided by 1024 and shown in KiB.
                var monoUsedSizeMB = (float)UnityEngine.Profiler.GetMonoUsedSize() / 1048576.0f;
                var reservedSizeMB = (float)UnityEngine.Profiler.GetTotalReservedMemory() / 1048576.0f;
                var allocatedSizeMB = (float)UnityEngine.Profiler.GetTotalAllocatedMemory() / 1048576.0f;
                var unusedSizeMB = (float)UnityEngine.Profiler.GetTotalUnusedReservedMemory() / 1048576.0f;
                var nativeSizeKB = Native.GetNativeUsedMemorySize() / 1024.0f;

                GUILayout.Label("");
                GUILayout.Label("");
                // Mono shows used over heap size. Total shows allocated over reserved, with the
                // unused reserved amount in parentheses.
                GUILayout.Label("Mono : " + monoUsedSizeMB.ToString("f2") + "/" + monoHeapSizeMB.ToString("f2"));
				GUILayout.Label("Total : " + allocatedSizeMB.ToString("f2") + "/" + reservedSizeMB.ToString("f2") + " (" + unusedSizeMB.ToString("f2") + ")");
				GUILayout.Label("Native : " + nativeSizeKB.ToString("f2"));

                // GC
                var gcButtonRect = new Rect(ssSize);
                // Placed 130 units left of the anchor and 50 wide, so with the anchor at 216.666
                // the GC button starts at 86.666 and unload at 136.666.
                gcButtonRect.x -= 130;
                gcButtonRect.width = 50;
                if (GUI.Button(gcButtonRect, "GC"))
                {
                    // Forces a managed collection; the unload button asks Unity to release assets
                    // no longer referenced.
                    System.GC.Collect();
                }
                var unloadRect = new Rect(gcButtonRect);
                unloadRect.x += 50;
                if (GUI.Button(unloadRect, "unload"))
                {
                    Resources.UnloadUnusedAssets();
                }
                
            }
            
            // Dialog表示ボタン
            if (GUI.Button(ssSize, "DebugMenu"))
            {
                // Opening increments the counter and rebuilds both name arrays, so the selection
                // grids show current data as soon as the panel draws.
                openDebugMenu = true;
                ++InputEnabled;

                this.SetItemList();
                this.SetAccessoryList();
            }

            // スキップ
            var skipRect = ssSize;
            // Placed right after the anchor: x = 216.666 + 100 = 316.666, width 50.
            skipRect.x += skipRect.width;
            skipRect.width = 50;
            if (GUI.Button(skipRect, "Skip"))
            {
                // The first press saves the current scale and runs at x100 for 30 s. Presses while
                // a skip is running only add 30 s, so the scale saved by the first press is the
                // one restored.
                if (skipTime <= 0)
                {
                    skipTime = 30;
                    beforeTimeScale = Time.timeScale;
                    Time.timeScale = 100.0f;
                }
                else
                {
                    skipTime += 30;
                }
            }
        }
    }

    /// <summary>
    /// One entry per item-table row, sorted with the default string comparer. Sorting breaks the
    /// link between array index and table row, which is why the item buttons parse names back to
    /// ItemList.
    /// </summary>
    private void SetItemList()
    {
        var temp = GameController.sInstance.m_ItemList;

        this.m_ItemTexts = new string[temp.Param.Length];
        for (int i = 0; i < temp.Param.Length; i++)
        {
            this.m_ItemTexts[i] = temp.Param[i].ObjectName.ToString();
        }
        Array.Sort(this.m_ItemTexts);
    }

    /// <summary>
    /// Collects part names from the head, eye, mouth and both body prefab lists. The head and body
    /// lists keep prefab order; only the combined list is sorted.
    /// </summary>
    private void SetAccessoryList()
    {
        var l_all = new List<string>();
        var l_head = new List<string>();
        var l_body = new List<string>();

        foreach (var data in AccessoryManager.GetInstance().m_PartPrefabs.Head)
        {
            l_all.Add(data.gameObject.name.ToString());
            l_head.Add(data.gameObject.name.ToString());
        }
        foreach (var data in AccessoryManager.GetInstance().m_PartPrefabs.Eye)
        {
            l_all.Add(data.gameObject.name.ToString());
        }
        foreach (var data in AccessoryManager.GetInstance().m_PartPrefabs.Mouth)
        {
            l_all.Add(data.gameObject.name.ToString());
        }
        foreach (var data in AccessoryManager.GetInstance().m_PartPrefabs.BodyUp)
        {
            l_all.Add(data.gameObject.name.ToString());
            l_body.Add(data.gameObject.name.ToString());
        }
        foreach (var data in AccessoryManager.GetInstance().m_PartPrefabs.BodyDown)
        {
            l_all.Add(data.gameObject.name.ToString());
            l_body.Add(data.gameObject.name.ToString());
        }

        this.m_AllAccessoryTexts = l_all.ToArray();
        this.m_HeadAccessoryTexts = l_head.ToArray();
        this.m_BodyAccessoryTexts = l_body.ToArray();

        Array.Sort(this.m_AllAccessoryTexts);
    }

    /// <summary>
    /// 釣り職人レベルを変更を指定レベルに変える
    /// </summary>
    /// <param name="toLevel">目標の釣り職人レベル</param>
    private void ChangeFishingLevel(int toLevel)
    {
        // Steps one level per pass from the current level up to toLevel. For example, level 4 to 6
        // is two steps. At or above the target no step runs, but the level-up view still opens.
        for (var i = FishingController.GetLevel(); i < toLevel; i++)
        {
            this.NextFishingLevel();
        }

        // 釣り職人レベルアップビューを表示
        UIController.OpenFishingLevelUpDialog(() =>
        {
        });
    }

    /// <summary>
    /// 釣り職人レベルを次のレベルに
    /// </summary>
    private void NextFishingLevel()
    {
        // Adds exactly the gap between the current level's Exp value and the current experience,
        // the same amount the Next button adds.
        int nextExp = FishingController.GetFishingLevelParam(FishingController.GetLevel()).Exp;
        int curExp = FishingController.GetExp();
        FishingController.sInstance.AddExpWithUpdateUI(nextExp - curExp);
    }

    /// <summary>
    /// タイムスケールの変換を一時保持
    /// </summary>
    private float beforeTimeScale = 1;

    public static void SetEnabledInput()
    {
        // enable is true while no panel is open. Its negation goes to the colliders, so they are
        // enabled only while InputEnabled is above zero. For example, InputEnabled 1 gives enable
        // false, and the colliders are switched on.
        bool enable = DebugMenu.InputEnabled <= 0;
        if (null == GameController.sInstance)
        {
            return;
        }
        TouchController tc = GameController.sInstance.m_TouchController;
        if (null == tc)
        {
            return;
        }

        // Exits quietly when the game controller or its touch controller is missing, before any
        // camera is touched.
        _SetEnableBoxCollider(tc.m_UICamera, !enable);
        _SetEnableBoxCollider(tc.m_GameCamera, !enable);
    }

    private static void _SetEnableBoxCollider(Camera camera, bool enable)
    {
        if (null == camera)
        {
            return;
        }

        // GetComponentInChildren searches the camera's own object first and then its children, and
        // the bool test also rejects a destroyed collider.
        BoxCollider boxCollider = camera.GetComponentInChildren<BoxCollider>();
        if (boxCollider)
        {
            boxCollider.enabled = enable;
        }
    }

    /// <summary>
    /// ゲーム画面へキャプチャを保存する
    /// </summary>
    private void _ScreenShot()
    {
        // The name includes a timestamp to the second. ReadPixels copies the current render target
        // into an RGB24 texture without mipmaps, and Apply commits it before PNG encoding.
        // File.OpenWrite does not truncate an existing file, so the write relies on each name
        // being new.
        var fileName = "Screenshot_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".png";
        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();

        var path = "/sdcard/Pictures/Screenshots/" + fileName;
        using (FileStream fs = File.OpenWrite(path))
        {
            fs.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// DynamicAutoの件　シフトからコピペ
    /// </summary>
    private void DynamicAutoCheck ( ) {

        // One-way cycle advanced by Update. State 0 picks a point with x in [-52, 96.3] and y in
        // [-27.6, 51], plus a wait of 0.1 to 60 s. State 1 waits until a game camera exists, then
        // moves it there with orthographic size 14. State 2 counts the wait down, and state 3
        // starts over.
        switch ( dynamicAutoState ) {
        case 0:
            dynamicPosition.z = -1000.0f;
            dynamicPosition.x = UnityEngine.Random.Range ( -52.0f, 96.3f );
            dynamicPosition.y = UnityEngine.Random.Range ( -27.6f, 51.0f );
            dynamicAutoTime = UnityEngine.Random.Range ( 0.1f, 60.0f );
            ++dynamicAutoState;
            break;
        case 1:
            if ( GameCamera.Get ( ) != null ) {
                GameCamera.Get ( ).transform.position = dynamicPosition;
                GameCamera.Get ( ).orthographicSize = 14.0f;
                ++dynamicAutoState;
            }
            break;
        case 2:
            dynamicAutoTime -= Time.deltaTime;
            if ( dynamicAutoTime <= 0.0f ) {
                ++dynamicAutoState;
            }
            break;
        case 3:
            dynamicAutoState = 0;
            break;
        }

    }
}
