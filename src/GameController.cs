/*
 * Part of a partial MonoBehaviour that is the scene-wide game controller, reached through a static
 * instance that Awake sets. Awake also caps the frame rate, records the screen size, builds item
 * lookup tables and a static item price dictionary, and cancels pending local notifications. Most
 * fields are inspector references to scene containers and prefabs, and two containers are created
 * on demand under m_Game. Static helpers share one array of customer waiting slots:
 * GetBlankIsland2StackInfo claims a free slot and ReleaseIsland2StackInfo frees it. Each
 * customer's Island2StackInfoIndex records the slot it holds, with -1 meaning none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class GameController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is only valid after this component has woken, and it is replaced if
	/// another instance wakes.
	/// </summary>
	public static GameController sInstance;
	bool m_SecondStartFlag = true;
	public Camera m_MainCamera;
	public TouchController m_TouchController;
	public GameObject m_FieldObj;
	public GameObject m_FieldBox;
	public GameObject m_FlowerBedBox;
	public GameObject m_FlowerSeedBox;
	public GameObject m_DropEventItemBox;
	public GameObject m_TileBox;
	public GameObject m_RockBox;
	public GameObject m_ChickenCoopBox;
	public GameObject m_ApiaryBox;
	public GameObject m_CowPastureBox;
	public GameObject m_PigPenBox;
	public GameObject m_GameTextBox;
	public GameObject m_UICautionTextBox;
	public GameObject m_FacilityBox;
	public GameObject m_CatShopBox;
	private GameObject m_AmuseBox = null;
	/// <summary>
	/// Created on first access as an empty object under m_Game with zero local offset and unit
	/// scale, so m_Game must already be assigned by then; later calls return the same object.
	/// </summary>
	public GameObject AmuseBox
	{
		get{ if(m_AmuseBox == null)
			{
				m_AmuseBox = new GameObject();
				m_AmuseBox.transform.parent = m_Game.transform;
				m_AmuseBox.transform.localPosition = Vector3.zero;
				m_AmuseBox.transform.localScale = Vector3.one;
                // The name only labels the object in the scene hierarchy.
                m_AmuseBox.transform.name = "AmuseBox";
			}
			return m_AmuseBox;
		}
	}
	private GameObject m_FlowerDictionaryBox = null;
	/// <summary>
	/// Built lazily in the same way as AmuseBox and with the same requirement that m_Game exists.
	/// </summary>
	public GameObject FlowerDictionaryBox
	{
		get{ if(m_FlowerDictionaryBox == null)
			{
				m_FlowerDictionaryBox = new GameObject();
				m_FlowerDictionaryBox.transform.parent = m_Game.transform;
				m_FlowerDictionaryBox.transform.localPosition = Vector3.zero;
				m_FlowerDictionaryBox.transform.localScale = Vector3.one;
                m_FlowerDictionaryBox.transform.name = "FlowerDictionaryBox";
			}
			return m_FlowerDictionaryBox;
		}
	}
	Dictionary<string, GameObject> m_ItemPrefabs = new Dictionary<string, GameObject>();
	List<ObjectManager> m_FieldList = new List<ObjectManager>();

	public EventBoard m_EventBoard;
	public ItemListParam m_ItemList;
    public ItemPriceList m_ItemPriceListParam;
	/// <summary>
	/// Static, so the table outlives this instance, and Awake rebuilds it from m_ItemPriceListParam
	/// each time it runs.
	/// </summary>
	public static Dictionary<ItemList, ItemPriceList.InnerClass> m_ItemPriceList;
	public LevelController m_LevelController;
	public OrderList m_OrderList;
	public OrderListIsland2 OrderListIsland2
	{
		get { return m_OrderListIsland2; }
	}

	[SerializeField]
	OrderListIsland2 m_OrderListIsland2;

	[SerializeField]
	CustomerCatSetting m_CustomerCatSetting;
	public CustomerCatSetting CustomerCatSetting
	{
		get { return m_CustomerCatSetting; }
	}
	public SpecialPresentRateParam m_SpecialPresentRateList;
	public FishListParam m_FishList;
	public FlowerParam m_FlowerParam;
	public CharaAnimeOptionParam m_CharaAnimeOptionParam;
	public static bool m_Quit = false;

	public GameObject m_Tree;
	public GameObject m_TreeBox;

	public GameObject m_Game;
	public GameObject m_UI;

	public float m_ApproachCameraSize = 5.0f;

	float m_ServerRequestTimer;
	float m_CameraMoveDeltaTime;
	float m_CameraMoveRate;
	float m_CameraSizeDeltaTime;

	public Vector2 m_Screen;
	public Transform m_FocusObject;
	public long m_DeltaTime;

	public GameObject m_ValuableTreeBox;
	public GameObject m_BalloonCat;
	public long m_ResumeTime;

	/// <summary>
	/// Public fields, so values set in the inspector replace these defaults.
	/// </summary>
	public int ROCKSTAR_MAX_COUNT = 3;
	public int ROCKSTAR_RESPAWN_TIME = 12;

	public GameObject m_StarRockBox;

    public GameObject m_ShopExpParticle;
    public GameObject m_ShopExpHitParticle;
    public GameObject m_ShopLevelUpEffect;
    public GameObject m_ShopExpItemParticle;
    public GameObject m_ShopExpItemPoint;

    private static readonly int LATE_ACT_CNT = 2;
    private static readonly int LATE_ACT_FRAME = 2;
    private List<LateAction> m_lateAction = new List<LateAction>();
    /// <summary>
    /// Starts at LATE_ACT_FRAME rather than zero.
    /// </summary>
    private int m_lateActionTime = LATE_ACT_FRAME;
    private List<Vector2Int> m_lateCoords = new List<Vector2Int>();

    private List<float> m_releaseTimeList = new List<float>();
    private List<int> m_releaseCntList = new List<int>();

    private static readonly int OTHER_MAP_CHECK_TIMER = 150;
    private int m_checkTimer = OTHER_MAP_CHECK_TIMER;

    private Dictionary<string, ItemListParam.InnerClass> name2item = new Dictionary<string, ItemListParam.InnerClass>();
    private Dictionary<int, ItemListParam.InnerClass> objectId2item = new Dictionary<int, ItemListParam.InnerClass>();

    public static Dictionary<int, ulong> OrderHashList = new Dictionary<int, ulong>();
    public static bool BackToHome = false;
    public static bool DontOpenMoveFriendIslandDialog = false;
    private static bool beforeIslandIsFriend = false;

    public GameObject m_OpenEffectsPrefab;
    public GameObject SmokeParticlePrefab;

    private Vector3 m_ToCameraPos;
    private Vector3 m_FromCameraPos;
    public bool m_CameraMoveFlag;
    public bool m_CameraSizeFlag;
    public static Vector3 m_DiffCameraPosition;

    public DecoPartConnectManager m_ConnectDecoPart;
    public DecoPartConnectManager m_UnderConnectDecoPart;
    public DecoPartConnectManager m_ConnectTileDecoPart;

    /// <summary>
    /// Every color below defaults to white until the inspector assigns a value.
    /// </summary>
    public Color BLACK = Color.white;
    public Color BLACK2 = Color.white;
    public Color BROWN = Color.white;
    public Color RED = Color.white;
    public Color BLUE = Color.white;
    public Color YELLOW = Color.white;
	public Color PINK = Color.white;
	public Color PURPLE = Color.white;
	public Color DARKBLUE = Color.white;
	public Color GREEN = Color.white;
	public Color ORANGEFENCE = Color.white;
	public Color WHITETILE = Color.white;
	public Color PINKTILE = Color.white;
	public Color SAKURATILE = Color.white;
	public Color REDTILE = Color.white;
	public Color BROWNTILE = Color.white;
	public Color YELLOWTILE = Color.white;
	public Color ORANGETILE = Color.white;
	public Color BLUETILE = Color.white;
	public Color PURPLETILE = Color.white;
	public Color LIGHTBLUETILE = Color.white;
	public Color MINTTILE = Color.white;

    private long m_CreateStarRockTime = 0;
    public int m_RockStarUniqueId;
    public GameObject m_RockStar;
    public GameObject m_CatFood;
    public GameObject m_FlowerSeed;
    public GameObject m_ExpStar;
    public GameObject m_FieldTree1;
    public GameObject m_FieldTree2;
    public GameObject m_FieldTree3;
    public GameObject m_FieldRock;

    public LocalNotificationManageer m_LocalNotification;

    public exAtlas[] itemAtlasList;
    public Material[] itemSimpleColorMaterialList;

    [SerializeField]
    public Color[]  PINWHEELCOLOR;
	[SerializeField]
	public Color[]  TIRECOLOR;
	[SerializeField]
	public Color[]  GOTHICFENCECOLOR;
	[SerializeField]
	public Color[]  PARKFENCECOLOR;
	[SerializeField]
	public Color[]  BALLTOSSGAMECOLOR;
	[SerializeField]
	public Color[]  HEARTFENCECOLOR;
	[SerializeField]
	public Color[]  JAPANESETILE;
	[SerializeField]
	public Color[]  MOSAICTILE;
	[SerializeField]
	private GameObject m_FieldText;

    public static System.Collections.Generic.List<ObjectManager> ObjectList = new System.Collections.Generic.List<ObjectManager>();
    private bool m_isCheckSecondBuild = false;
    private bool m_isCheckSecondCustomer = false;
    private long m_otherMapBuildTimer = 0;
    private long m_startTime = 0;

    //シャトルキャット、ビルドキャットチェック処理用
    ObjectManager m_SwapCatShop = null;

    bool isGetMyIslandAccess = false;
	bool m_ExtendCruiseShipFlag = false;
	bool m_EventCustomerEffectFlag = false;

    private Transform m_TargetAnimal = null;

	[SerializeField]
	private Material friendIslandAtlas = null;

	private static int m_loadMapNo = -1;
	private static bool m_TouchCruiseShip = false;

	/// <summary>
	/// Returns the live list itself, so callers that change it change the controller's own
	/// coordinates.
	/// </summary>
	public List<Vector2Int> GetLateObjectMapIDs()
	{
		return m_lateCoords;
	}

	//--------------------------------------------------------------------------
	// Island2関連情報
	//--------------------------------------------------------------------------
	public static void SetIsland2StackInfo(ref Island2StackInfo info, ObjectManager obj, Vector2Int posInt, Vector3 pos, Character.DIRECTION dir, bool use=false)
	{
		// The caller's variable is replaced by a fresh instance, so nothing from its previous
		// contents is kept.
		info = new Island2StackInfo();
		info.Obj = obj;											// 飾り付けオブジェクトを使用しない場合はnull
		info.PosInt = posInt;									// 飾り付けオブジェクトを使用しない場合の int coord
		info.Pos = pos;											// 獲得スロットの位置
		info.Direction = dir;									// お客さんの向き
		info.Use = use;											// true:使用中、false:未使用
        // Deco is only looked up when an object is supplied; otherwise it keeps its default value.
        if(info.Obj != null) {
            info.Deco = obj.GetComponent<DecopartsManager>();
        }
	}

	/// <summary>
	/// Linear scan of the shared static list that returns the first entry whose coordinate matches
	/// both x and y, skipping null entries, or null when nothing matches.
	/// </summary>
	public static ObjectManager GetObjectManager(Vector2Int pos)
	{
		for(int i = 0; i < ObjectList.Count; i++) {
			if(ObjectList[i] == null){
				continue;
			}
			if(ObjectList[i].m_Coord.x == pos.x &&
			   ObjectList[i].m_Coord.y == pos.y){
				return ObjectList[i];
			}
		}
		return null;
	}

	static public Vector2Int ISLAND2_WOODBENCH1 = new Vector2Int(12, 12);
	static public Vector2Int ISLAND2_WOODBENCH2 = new Vector2Int(14, 12);
	static public Vector2Int ISLAND2_WHITEBENCH = new Vector2Int(14, 7);

	/// <summary>
	/// Null until it is assigned, and while it is null both slot helpers return their failure
	/// value.
	/// </summary>
	static public Island2StackInfo[] island2StackInfo = null;

	/// <summary>
	/// Returns the claimed slot index or -1; on success the customer's previous slot is freed, the
	/// new one is marked in use and the customer is put into the waiting state with that slot's
	/// info.
	/// </summary>
	public static int GetBlankIsland2StackInfo(Customer customer, bool resetPos=false, bool wait = false)
	{
		int eatIndex = -1;

		if(customer == null || island2StackInfo == null) {
			return -1;
		}

		// A customer already in slot 0 cannot move further forward.
		if(customer.Island2StackInfoIndex == 0) {
			return -1;
		}

		// すでにセット済み
		eatIndex = customer.Island2StackInfoIndex;

        // A customer without a slot starts its search past the slots other customers hold; for
        // example, if the only other holder is in slot 2, eatIndex becomes 3 and the scan begins
        // at slot 2.
        if(eatIndex == -1) {
            eatIndex = 0;
            List<Customer> list = CustomerManager.GetCustomerList();
            foreach(Customer c in list) {
                if(customer.CustomerId != c.CustomerId &&
                   c.Island2StackInfoIndex != -1 &&
                   c.Island2StackInfoIndex > eatIndex) {
                    eatIndex = c.Island2StackInfoIndex + 1;
                }
            }
        }
        // 自分より前にいる人を探査
        {
            List<Customer> list = CustomerManager.GetCustomerList();
            foreach(Customer c in list) {
                if(customer.CustomerId != c.CustomerId &&
                   c.Island2StackInfoIndex != -1 &&
                   c.Island2StackInfoIndex < customer.Island2StackInfoIndex &&
                   c.Island2StackInfoIndex > eatIndex) {
                    eatIndex = c.Island2StackInfoIndex;
                }
            }
        }

		// For a customer already holding slot k, the scan starts one slot ahead at k-1; the clamp
		// keeps the start at zero or above.
		eatIndex -= 1;
		if(eatIndex < 0) {
			eatIndex = 0;
		}

		for(int i=eatIndex; i<island2StackInfo.Length; i++) {
			if(i < 0) {
				continue;
			}
            // The customer's own slot is still marked in use, so the scan skips past it.
            if(island2StackInfo[i].Use == true) {
                continue;
            }
            // With wait set, only a slot ahead of the current one is taken; for a customer without
            // a slot the index is -1, so this always returns -1 and nothing is claimed.
            if(wait == true) {
                if(customer.Island2StackInfoIndex <= i) {
                    return -1;
                }
            }

            // The old slot is freed before the new one is marked, so the customer never holds two
            // slots.
            if(customer.Island2StackInfoIndex != -1) {
                GameController.ReleaseIsland2StackInfo(customer);
            }
			island2StackInfo[i].Use = true;
			customer.Island2StackInfoIndex = i;
			// The customer is placed on the map coordinate nearest the slot's position.
			if(resetPos == true) {
				Vector2Int near = MapController.sInstance.GetNearCoord(island2StackInfo[i].Pos);
				customer.SetPositionByCoord(near);
			}
			customer.ChangeState(CharacterState.Customer_WaitStand, island2StackInfo[i], false);

			return i;
		}
		return -1;
	}

	/// <summary>
	/// Returns false and changes nothing when the customer or slot array is null or the index is -1
	/// or outside the array.
	/// </summary>
	public static bool ReleaseIsland2StackInfo(Customer customer)
	{
		if(customer == null) {
			return false;
		}

		if(island2StackInfo == null) {
			return false;
		}

		if(customer.Island2StackInfoIndex < 0 ||
		   customer.Island2StackInfoIndex >= island2StackInfo.Length) {
			return false;
		}

		// The index is reset to -1 after the slot is freed so a second release reports false.
		island2StackInfo[customer.Island2StackInfoIndex].Use = false;
		customer.Island2StackInfoIndex = -1;
		return true;
	}

	/// <summary>
	/// Static, so the value survives scene loads, and it starts at -1.
	/// </summary>
	public static int LoadMapNo
	{
		set { m_loadMapNo = value; }
		get { return m_loadMapNo; }
	}

	public static bool TouchCruiseShip
	{
		set { m_TouchCruiseShip = value; }
		get { return m_TouchCruiseShip; }
	}

	public static Vector2Int GODDESSSTATUES_MAP_COORD = new Vector2Int(14, 34);

    /// <summary>
    /// Only m_Quit is reset; the other static fields keep their values.
    /// </summary>
    public static void ResetStaticValues()
	{
		m_Quit = false;
	}

    private void Awake()
    {
        sInstance = this;
        // Frame rate is capped at 30.
        Application.targetFrameRate = 30;
        m_Screen = new Vector2((float)Screen.width,(float)Screen.height);

        this._InitializeItemTable();
        this._InitializeOrderListIsland2();

        //アイテム価格リストを作る
        m_ItemPriceList = new Dictionary<ItemList, ItemPriceList.InnerClass>();
		// Dictionary.Add throws on a repeated ObjectName, which would stop Awake partway through.
		foreach (var param in m_ItemPriceListParam.Param) {
			m_ItemPriceList.Add (param.ObjectName, param);
		}

        // A failure while cancelling notifications is only logged, so the rest of startup is
        // unaffected.
        try
        {
            LocalNotificationPlugin.CancelAll();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public static bool IsStartBoot()
    {
        // True only while the scene loaded under the name "Boot" is active.
        return Application.loadedLevelName == "Boot";
    }

    /// <summary>
    /// Takes the largest of the crop, animal, tree, facility and building times and returns it in a
    /// converted form.
    /// </summary>
    private long GetWorkRestTime(SaveDataManager.IslandObjectTime _times)
    {
        // Missing data or data flagged as empty counts as no remaining work.
        if(_times == null || _times.isNothing == true) {
            return 0;
        }

        long worktime = _times.cropLongTime;
        if(worktime < _times.animalLongTime) {
            worktime = _times.animalLongTime;
        }
        if(worktime < _times.treeLongTime) {
            worktime = _times.treeLongTime;
        }
        if(worktime < _times.facilityLongTime) {
            worktime = _times.facilityLongTime;
        }
        // Any building time can raise the maximum; an empty list leaves it unchanged.
        foreach(var time in _times.buildingTimeList) {
            if(worktime < time) {
                worktime = time;
            }
        }

        // Only a positive maximum is passed to GetDiffTime, and its result is negated; a zero or
        // negative maximum is returned as it is. For example, crop 100, animal 250 and one
        // building at 300 passes 300 on.
        if(worktime > 0) {
            worktime = GetDiffTime(worktime) * -1;
        }
        return worktime;
    }
}
