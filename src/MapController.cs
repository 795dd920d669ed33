/*
 * Keeps the current island's isometric grid as a 2D array of MapGridController cells and answers
 * placement, passability and coordinate queries against it. Initialize must run first. It caches
 * the map type, spawns that map's scene objects, sizes the array from the matching MapRect and
 * gives each cell a world point. SetUpDefaultMap then stamps the starting layout, and the
 * OpenArea, ExtendMap and seaside methods later flip bands of cells to extended. Each cell holds
 * an object type, tile type, object id and extended flag, and negative sentinels such as -1000
 * (unreleased land) or -1100 (no tile allowed) share the object and tile fields with real item
 * ids. Index lookups read the map size through the static sInstance set in Awake, not through
 * this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//--------------------------------
// マップのコントローラークラス
//--------------------------------
public class MapController : MonoBehaviour {

	//--------------------
	//マップサイズ数
	//--------------------
	public class MapRect {
		/// <summary>
		/// Bounds are half-open: minColumn and minRow are the first valid index, while maxColumn
		/// and maxRow are one past the last. These initialisers are overwritten by the constructor.
		/// </summary>
		public int minColumn = 0;
		public int maxColumn = 30;
		public int maxRow = 57;
		public int minRow = -4;

		/// <summary>
		/// Arguments come max-first, so new MapRect(30, 57, 0, -4) gives columns 0..29 and rows
		/// -4..56, which is 30 x 61 cells.
		/// </summary>
		public MapRect(int _maxColumn, int _maxRow, int _minColumn, int _minRow) {
			maxColumn = _maxColumn;
			maxRow = _maxRow;
			minColumn = _minColumn;
			minRow = _minRow;
		}
	}

	/// <summary>
	/// Row bands of the first map. GetArea treats rows below 12 as SEA_SIDE. The suspension bridge
	/// fills rows 12 to 14. OpenArea2 to OpenArea4 work on rows 15 to 28, the cliff band starts at
	/// 29, and OpenArea5, OpenArea9 and OpenArea10 start at 32.
	/// </summary>
	const int HEIGHT_TO_RIVER = 12;
	const int HEIGHT_TO_OTHER_SIDE = 15;
	const int HEIGHT_TO_PRECIPICE = 29;
	const int HEIGHT_ON_PRECIPICE = 32;
	/// <summary>
	/// Columns 14 and 15 carry the admin road. Columns 10 to 20, strictly between the two
	/// EXTEND_BORDER values, are the strip SetupFirstMap marks extended. Paid openings grow outward
	/// from column 9 and column 21 by two columns per phase.
	/// </summary>
	const int CATWALK_LEFT = 14;
	const int CATWALK_RIGHT = 15;
	const int EXTEND_BORDER_LEFT = 9;
	const int EXTEND_BORDER_RIGHT = 21;

	private const int OPEN_PANEL_NUM = 2;

	// =============================================================
	// 列挙
	// =============================================================

	public enum FIRST_MAP_VERSION : int {
		/// <summary>
		/// CURRENT is MAX - 1, so it tracks the last entry placed before MAX.
		/// </summary>
		VER_00 = 0,

		MAX,
		CURRENT = (MAX - 1),
	}

	/// <summary>
	/// VersionUp compares a saved second-map version with these values. An entry inserted before
	/// MAX moves CURRENT with it.
	/// </summary>
	public enum SECOND_MAP_VERSION : int {
		VER_00 = 0,
		VER_01,

		MAX,
		CURRENT = (MAX - 1),
	}

	/// <summary>
	/// エリア情報の定義
	/// </summary>
	public enum AREA : int {
		/// <summary>
		/// Returned by GetArea. Only SEA_SIDE, RIVER_SIDE, UPPER and ANOTHER come out of that
		/// method.
		/// </summary>
		NONE = 0,
		COMPLETE,
		ANOTHER,
		SEA_SIDE,
		RIVER_SIDE,
		UPPER,
		NUM,
	}

	/// <summary>
	/// The four real values pair with unit grid offsets through s_CoordMapDirections and
	/// GetDirection: (0,1) is RIGHT_UP, (1,0) is RIGHT_DOWN, (0,-1) is LEFT_DOWN and (-1,0) is
	/// LEFT_UP.
	/// </summary>
	public enum MAP_DIRECTION : int {
		NONE,
		LEFT_UP,
		LEFT_DOWN,
		RIGHT_UP,
		RIGHT_DOWN,
	}

	// =============================================================
	// データメンバ
	// =============================================================
	public static MapController sInstance;

	//-----------------------
	// マップのサイズ情報
	private MapRect m_firstMap = new MapRect(30, 57, 0, -4);
	/// <summary>
	/// The second map is 31 x 31 and starts at row 0, so unlike the first map it has no negative
	/// seaside rows.
	/// </summary>
	private MapRect m_secondMap = new MapRect(31, 31, 0, 0);
	/// <summary>
	/// The last row OpenSeasideArea opens. On the first map that covers rows -4 to -1.
	/// </summary>
	public const int SEASIDE_BORDER = -1;

	/// <summary>
	/// SetObjectType writes this id when it clears a cell. New ids come from
	/// Random.Range(int.MinValue + 1, int.MaxValue), whose integer form excludes the lower bound's
	/// predecessor, so a placed object can never carry it.
	/// </summary>
	public const int 				CLEAR_OBJ_ID = int.MinValue;	//	オブジェクトIDの初期値	
	[SerializeField] GameObject		m_GameObj = null;				//	ゲーム本体		
	[SerializeField] Transform		m_explorerLocater = null;		//	冒険者キャラクターのロケーター
	/// <summary>
	/// GetCurMapSize reads this through sInstance. Initialize assigns it before its first size
	/// lookup, so every later index conversion uses the right MapRect.
	/// </summary>
	MAP_TYPE						m_mapTypeCache;                 //	キャッシュ量の高速化用
    /// <summary>
    /// Indexed as [x - minColumn, y - minRow]. On the first map, coordinate (5, -4) lives at [5, 0]
    /// and (29, 56) lives at [29, 60].
    /// </summary>
    MapGridController[,]            m_Grids;                        //  マップグリッド情報

    // =============================================================
    // 変数
    // ==============================================================

    private const float                                 adjustEps = 0.15f;

	//============================
	// 下塗りデータメンバ
	List<Vector2Int> m_EmptyGrids;

	//-----------------------
	// 路面電車関係
	public TramController		m_tramObject;					//	路面電車

	/// <summary>
	/// Only CreateFirstMapObjects assigns the first-map and bush managers, and only
	/// CreateSecondMapObjects assigns the second-map manager. On the second map the first two stay
	/// null, which is why SetExtendView, GetLvOfExtendedField and HasExtendedArea test them.
	/// </summary>
	FirstMapManager			m_firstMapManager;
	SecondMapManager		m_secondMapManager;
	BushManager				m_bushManager;

	/// <summary>
	/// A timestamp from GameController.GetNowTime or from SetLeaveTime. This class only stores and
	/// returns it.
	/// </summary>
	long	m_leaveTime = 0;

	//	ロック鉱山担当
	static readonly Vector2Int ROCKSTAR_POSITION = new Vector2Int(CATWALK_LEFT, 25);

    //============================
    // その他データメンバ
    static Vector2Int                                   	//  座標周りのオブジェクトの確認用オフセット
        [] s_CoordOffsets = {
        new Vector2Int(0, 1),
        new Vector2Int(1, 0),
        new Vector2Int(0, -1),
        new Vector2Int(-1, 0),
    };
    /// <summary>
    /// s_CoordOffsets, s_CoordDirections and s_CoordMapDirections are parallel arrays. Entry i of
    /// each describes the same neighbour, so reordering one means reordering all three, or
    /// GetSameCoordForDecoparts and GetNeighborEmptyCoord report the wrong side.
    /// </summary>
    static DIRECTION[]                                  	//  座標周りのオブジェクトの向きと対比下表
        s_CoordDirections = {
        DIRECTION.RIGHT_UP,
        DIRECTION.RIGHT_DOWN,
        DIRECTION.LEFT_DOWN,
        DIRECTION.LEFT_UP,
    };
    /// <summary>
    /// Matches GetDirection's mapping of a one-step move, so GetSuccessionNextCoord can look a
    /// continued direction up in GetNeighborEmptyCoord's result.
    /// </summary>
    static MAP_DIRECTION[]                              	//  座標周りのオブジェクトの向きと対比下表
        s_CoordMapDirections = {
        MAP_DIRECTION.RIGHT_UP,
        MAP_DIRECTION.RIGHT_DOWN,
        MAP_DIRECTION.LEFT_DOWN,
        MAP_DIRECTION.LEFT_UP,
    };
    /// <summary>
    /// Footprint order for SetObjectType and IsSpaced, which read the first size*size entries. The
    /// first 4 form a 2x2 block, the first 9 a 3x3 and all 16 a 4x4. Each extends toward lower x
    /// and higher y from the anchor at (0,0), so objects larger than 4 cells a side have no
    /// offsets.
    /// </summary>
    static Vector2Int[]                                 	//  座標周りのオブジェクトの確認用オフセット
        m_GridOffsets = {
        new Vector2Int(0, 0),
        new Vector2Int(-1,0),
        new Vector2Int(-1, 1),
        new Vector2Int(0, 1),
        new Vector2Int(-2, 0),
        new Vector2Int(-2, 1),
        new Vector2Int(-2, 2),
        new Vector2Int(-1,2),
        new Vector2Int(0, 2),
        new Vector2Int(-3, 0),
        new Vector2Int(-3, 1),
        new Vector2Int(-3, 2),
        new Vector2Int(-3, 3),
        new Vector2Int(-2, 3),
        new Vector2Int(-1,3),
        new Vector2Int(0, 3)
    };

    /// <summary>
    /// Filled once by the static constructor. IsThroughObject reads fenceObjectTable for its jump
    /// flag and notJumpFenceObjectTable for its highcost flag. highFenceObjectTable is reached only
    /// through IsHighFenceObject.
    /// </summary>
    static HashSet<ItemList>                            //	柵のオブジェクト
        fenceObjectTable = new HashSet<ItemList>();            	      
    static HashSet<ItemList>                            //	ジャンプして飛び越えられないオブジェクト
        highFenceObjectTable = new HashSet<ItemList>();             
	static HashSet<ItemList>                            //	ジャンプしても飛び越えられないオブジェクト
        notJumpFenceObjectTable = new HashSet<ItemList>();  

    /// <summary>
    /// Four probes 0.15 units left, down, right and up of a point. The vertical probes move y and z
    /// together. GetAdjustCoord turns each probe into a cell, so a point near a cell edge can map
    /// to several distinct cells.
    /// </summary>
    static readonly Vector3[]                           	//  座標調整用の確認用オフセット
        adjustOffsets = {
		new Vector3(-adjustEps,	0.0f,	0.0f),
		new Vector3(0.0f,	-adjustEps,	-adjustEps),
		new Vector3(adjustEps,	0.0f,	0.0f),
		new Vector3(0.0f,	adjustEps,	adjustEps)
	};


	// 座標調整用のオフセット
	public static readonly Vector2Int[] gridAdjustOffset = new Vector2Int[4]
	{
		new Vector2Int(1, 0),
		new Vector2Int(0, 1),
		new Vector2Int(-1, 0),
		new Vector2Int(0, -1),
	};

	//-----------------------
	// ゲーム作成判定用
	private bool	complete = false;		// ゲーム作成がすべて完了したか
	public static float	progress = 0.0f;	// 作成の進行度
	public static int		loadCont = 0;

	public static AREA		area = AREA.SEA_SIDE;	// 現在プレイヤーがいるエリア
	static public bool	editorFlag=true;

	// =============================================================
	// メンバ関数
	// =============================================================

	static MapController() {
		//柵のオブジェクトを作成
		fenceObjectTable.Add(ItemList.HEDGE);
		// Entries go in through HashSet.Add, so listing an item twice is harmless. An item can
		// belong to several tables; ALICEHEDGE is in all three.
		fenceObjectTable.Add(ItemList.SMALLHEDGE);
		fenceObjectTable.Add(ItemList.WOODFENCE);
		fenceObjectTable.Add(ItemList.BLACKFENCE);
		fenceObjectTable.Add(ItemList.BROWNFENCE);
		fenceObjectTable.Add(ItemList.REDFENCE);
		fenceObjectTable.Add(ItemList.YELLOWFENCE);
		fenceObjectTable.Add(ItemList.BLUEFENCE);
		fenceObjectTable.Add(ItemList.PINKFENCE);
		fenceObjectTable.Add(ItemList.PURPLEFENCE);
		fenceObjectTable.Add(ItemList.DARKBLUEFENCE);
		fenceObjectTable.Add(ItemList.GREENFENCE);
		fenceObjectTable.Add(ItemList.ORANGEFENCE);
		fenceObjectTable.Add(ItemList.BRICKWALL);
		fenceObjectTable.Add(ItemList.IRONFENCEWHITE);
		fenceObjectTable.Add(ItemList.IRONFENCEBLACK);
		fenceObjectTable.Add(ItemList.IRONFENCEPINK);
		fenceObjectTable.Add(ItemList.BAMBOOFENCE);
		fenceObjectTable.Add(ItemList.LOGFENCE);
		fenceObjectTable.Add(ItemList.BRICKFLOWER);
		fenceObjectTable.Add(ItemList.SUNFLOWERBED);
		fenceObjectTable.Add(ItemList.STONEWALL);
		fenceObjectTable.Add(ItemList.GROUNDCHERRYFENCE);
		fenceObjectTable.Add(ItemList.HALLOWEENFENCE);
		fenceObjectTable.Add(ItemList.GOTHICFENCEWHITE);
		fenceObjectTable.Add(ItemList.GOTHICFENCEPINK);
		fenceObjectTable.Add(ItemList.GOTHICFENCEBROWN);
		fenceObjectTable.Add(ItemList.GOTHICFENCEDDARKBROWN);
		fenceObjectTable.Add(ItemList.PARKFENCEPINK);
		fenceObjectTable.Add(ItemList.PARKFENCERED);
		fenceObjectTable.Add(ItemList.PARKFENCEPURPLE);
		fenceObjectTable.Add(ItemList.PARKFENCEBLUE);
		fenceObjectTable.Add(ItemList.PARKFENCEGREEN);
		fenceObjectTable.Add(ItemList.PARKFENCEWHITE);
		fenceObjectTable.Add(ItemList.PYLONRED);
		fenceObjectTable.Add(ItemList.PYLONBLUE);
		fenceObjectTable.Add(ItemList.PYLONYELLOW);
		fenceObjectTable.Add(ItemList.PYLONWHITE);
		fenceObjectTable.Add(ItemList.COSMOSBED);
		fenceObjectTable.Add(ItemList.PENCILPFENCE);
		fenceObjectTable.Add(ItemList.CASTLEWALL);
		fenceObjectTable.Add(ItemList.IVYCOVEREDFENCE);
		fenceObjectTable.Add(ItemList.IVYCOVEREDBRICKWALL);
		fenceObjectTable.Add(ItemList.STARFENCE);
		fenceObjectTable.Add(ItemList.ILLUMINATIONFENCE);
		fenceObjectTable.Add(ItemList.CHRISTMASFENCE);
		fenceObjectTable.Add(ItemList.CHRISTMASFENCE2);
		fenceObjectTable.Add(ItemList.SNOWCRYSTALFENCE);
		fenceObjectTable.Add(ItemList.ALICEHEDGE);
		fenceObjectTable.Add(ItemList.CHRISTMASHEDGE);
		fenceObjectTable.Add(ItemList.CHRISTMASHEDGESMALL);
		fenceObjectTable.Add(ItemList.CARDSOLDIERSFENCE);
		fenceObjectTable.Add(ItemList.REDANDWHITECURTAIN);
		fenceObjectTable.Add(ItemList.SNOWHEDGE);
		fenceObjectTable.Add(ItemList.GARLANDFENCE);
		fenceObjectTable.Add(ItemList.CHOCOLATEFENCE);
		fenceObjectTable.Add(ItemList.HEARTSWEETSFENCE);
		fenceObjectTable.Add(ItemList.CANDYFENCE);
		fenceObjectTable.Add(ItemList.HEARTFENCE);
		fenceObjectTable.Add(ItemList.HEARTFENCEHOTPINK);
		fenceObjectTable.Add(ItemList.HEARTFENCEDEEPPINK);
		fenceObjectTable.Add(ItemList.HEARTFENCEORANGE);
		fenceObjectTable.Add(ItemList.HEARTFENCEBROWN);
		fenceObjectTable.Add(ItemList.HEARTFENCEDARKBROWN);
		fenceObjectTable.Add(ItemList.CAMELLIAHEDGE);
		fenceObjectTable.Add(ItemList.BAMBOOWALL);
		fenceObjectTable.Add(ItemList.TILEFENCE);
		fenceObjectTable.Add(ItemList.IVYBRAIDFENCE);
		fenceObjectTable.Add(ItemList.SCHOOLFENCE);
		fenceObjectTable.Add(ItemList.TULIPBED);
		fenceObjectTable.Add(ItemList.PLANTINGFENCE);
		fenceObjectTable.Add(ItemList.FLOWERFENCE);
		fenceObjectTable.Add(ItemList.FLOWERFENCEBIG);
		fenceObjectTable.Add(ItemList.PANSYFENCEMIX);
		fenceObjectTable.Add(ItemList.PANSYFENCEPURPLE);
		fenceObjectTable.Add(ItemList.PANSYFENCEYELLOW);
		fenceObjectTable.Add(ItemList.CLOVERFENCE);
		fenceObjectTable.Add(ItemList.KINDERGARDENFENCE);
		fenceObjectTable.Add(ItemList.HYDRANGEABLUE);
		fenceObjectTable.Add(ItemList.HYDRANGEAPINK);
		fenceObjectTable.Add(ItemList.RAINBOWFENCE);
		fenceObjectTable.Add(ItemList.STARFESFENCE);
		fenceObjectTable.Add(ItemList.PKIDSGACHAFENCE);
		fenceObjectTable.Add(ItemList.PKIDSMUKKUFENCE);
		fenceObjectTable.Add(ItemList.SEASHELLFENCE);
		fenceObjectTable.Add(ItemList.HIBISCUSFENCE);
		fenceObjectTable.Add(ItemList.JAPANESEDOOR);
		fenceObjectTable.Add(ItemList.BROKENWOODFENCE);
		fenceObjectTable.Add(ItemList.HALLOWEEN15FENCE);
		fenceObjectTable.Add(ItemList.PYLONPINK);
		fenceObjectTable.Add(ItemList.TOYBLOCKFENCE);
		fenceObjectTable.Add(ItemList.CIRCUSFENCE);
		fenceObjectTable.Add(ItemList.XMAS2015POINSETTIA);
		fenceObjectTable.Add(ItemList.HOTSPRINGSFENCE);

		//ジャンプして飛び越えられないオブジェクトを作成
		highFenceObjectTable.Add(ItemList.HEDGE);
		// Each item here is also in fenceObjectTable. This set drives only IsHighFenceObject, not
		// the jump or highcost results of IsThroughObject.
		highFenceObjectTable.Add(ItemList.STONEWALL);
		highFenceObjectTable.Add(ItemList.GOTHICFENCEWHITE);
		highFenceObjectTable.Add(ItemList.GOTHICFENCEPINK);
		highFenceObjectTable.Add(ItemList.GOTHICFENCEBROWN);
		highFenceObjectTable.Add(ItemList.GOTHICFENCEDDARKBROWN);
		highFenceObjectTable.Add(ItemList.CASTLEWALL);
		highFenceObjectTable.Add(ItemList.ILLUMINATIONFENCE);
		highFenceObjectTable.Add(ItemList.SNOWCRYSTALFENCE);
		highFenceObjectTable.Add(ItemList.ALICEHEDGE);
		highFenceObjectTable.Add(ItemList.CHRISTMASHEDGE);
		highFenceObjectTable.Add(ItemList.REDANDWHITECURTAIN);
		highFenceObjectTable.Add(ItemList.HEARTFENCE);
		highFenceObjectTable.Add(ItemList.HEARTFENCEHOTPINK);
		highFenceObjectTable.Add(ItemList.HEARTFENCEDEEPPINK);
		highFenceObjectTable.Add(ItemList.HEARTFENCEORANGE);
		highFenceObjectTable.Add(ItemList.HEARTFENCEBROWN);
		highFenceObjectTable.Add(ItemList.HEARTFENCEDARKBROWN);
		highFenceObjectTable.Add(ItemList.CAMELLIAHEDGE);
		highFenceObjectTable.Add(ItemList.BAMBOOWALL);
		highFenceObjectTable.Add(ItemList.TILEFENCE);
		highFenceObjectTable.Add(ItemList.SCHOOLFENCE);
		highFenceObjectTable.Add(ItemList.JAPANESEDOOR);
		highFenceObjectTable.Add(ItemList.TOYBLOCKFENCE);
		highFenceObjectTable.Add(ItemList.HOTSPRINGSFENCE);

		//ジャンプしても飛び越えられないオブジェクトを作成
		notJumpFenceObjectTable.Add(ItemList.ALICEHEDGE);
	}
	/// <summary>
	/// Returns whatever Awake last stored, which is null before any MapController has woken.
	/// </summary>
	public static MapController I {
		get { return sInstance; }
	}

	//--------------
	//マップサイズ情報を返す
	//--------------
	public MapRect GetFirstMapSize() {
		return m_firstMap;
	}
	public MapRect GetSecondMapSize() {
		return m_secondMap;
	}
	/// <summary>
	/// Reads sInstance's cached type rather than this instance's, so the answer follows the live
	/// controller. Any map type other than SECOND_MAP falls back to the first-map size.
	/// </summary>
	public MapRect GetCurMapSize() {
		if (sInstance.m_mapTypeCache == MAP_TYPE.SECOND_MAP) {
			return sInstance.GetSecondMapSize();
		}
		else {
			return sInstance.GetFirstMapSize();
		}
	}

	public TramController GetTramObject() {
		return m_tramObject;
	}
	public FirstMapManager GetFirstMapManager() {
		return m_firstMapManager;
	}

	public BushManager GetBushManager() {
		return m_bushManager;
	}

	public void UpdateLeaveTime() {
		// Records the current time from GameController. SetLeaveTime can overwrite it with a
		// loaded value.
		m_leaveTime = GameController.GetNowTime();
	}
	public void SetLeaveTime(long _t) {
		m_leaveTime = _t;
	}
	public long GetLeaveTime() {
		return m_leaveTime;
	}

	/// <summary>
	/// The range test accepts only an old second-map version of VER_00, because VER_01 is the
	/// exclusive upper bound. Saves already at VER_01, or with a negative value, skip the update.
	/// </summary>
	public void VersionUp( int oldFirstVer, int oldSecondVer ) {
		// 第二マップのバージョン更新
		if(SECOND_MAP_VERSION.VER_00 <= (SECOND_MAP_VERSION)oldSecondVer && (SECOND_MAP_VERSION)oldSecondVer < SECOND_MAP_VERSION.VER_01) {
			SecondMapUpdate_v1();
		}
	}

	//--------------------
	//初期化
	//--------------------
	public void Initialize(MAP_TYPE _type) {
		// Must be set before GetCurMapSize on the next line, because that lookup chooses the
		// MapRect from this cached type.
		m_mapTypeCache = _type;
		var mp = GetCurMapSize();
		if (_type == MAP_TYPE.SECOND_MAP) {
			CreateSecondMapObjects();
		}
		else {
			CreateFirstMapObjects();
		}
		
		// Dimensions are max minus min, for example 30 - 0 by 57 - (-4), which is 30 x 61 on the
		// first map. The array starts full of nulls until MapPointCreate fills it.
		m_Grids = new MapGridController[	mp.maxColumn - mp.minColumn,
											mp.maxRow - mp.minRow];
		// This runs after the scene objects are created, so m_GameObj's position is what the cell
		// world points are offset from.
		MapPointCreate();
	}

	/// <summary>
	/// Returns NONE when the save, the second-island data or its cruise ship info is missing.
	/// Otherwise it clamps the stored level plus addLevel into the three KIND levels.
	/// </summary>
	public static CruiseShipInfo.KIND GetCruiseShipLevel(int addLevel = 0) {
	SaveDataModel_2 model = SaveDataManager.GetSaveData();
		if (model == null) {
			return CruiseShipInfo.KIND.NONE;
		}

		if (model.m_secondIslandData == null)
		{
			return CruiseShipInfo.KIND.NONE;
		}

		if (model.m_secondIslandData.cruiseShipInfo == null) {
			return CruiseShipInfo.KIND.NONE;
		}
		var cruiseShipInfo = model.m_secondIslandData.cruiseShipInfo;
		if (cruiseShipInfo == null) {
			return CruiseShipInfo.KIND.NONE;
		}

		// Worked case: with a stored level of 1 and addLevel 1, the sum is 2, which hits the
		// second test and returns LEVEL_03. A sum of -1 returns LEVEL_01. Sums of 0 and 1 are cast
		// straight to KIND.
		if ((int)cruiseShipInfo.cruiseShipLevel + addLevel < 0) {
			return CruiseShipInfo.KIND.LEVEL_01;
		}
		if ((int)cruiseShipInfo.cruiseShipLevel + addLevel >= 2) {
			return CruiseShipInfo.KIND.LEVEL_03;
		}

		return (CruiseShipInfo.KIND)((int)cruiseShipInfo.cruiseShipLevel + addLevel);
	}

	/// <summary>
	/// Toggles the fishery locater and then the ship controller parent. If the fishery object is
	/// missing, it returns before the ship parent is touched.
	/// </summary>
	private void SetVisibileFishery(bool visible) {
		var fisheryObj = GameObject.Find("Game/FisheryPointLocater");
		if(fisheryObj == null) {
			return;
		}

		fisheryObj.gameObject.SetActive(visible);

		var shipControllerParentObj = GameObject.Find("ShipControllerParent");
		if (shipControllerParentObj == null) {
			return;
		}
		shipControllerParentObj.gameObject.SetActive(visible);
	}

	/// <summary>
	/// 1stマップ関連のオブジェクトの作成
	/// </summary>
	private void CreateFirstMapObjects() {
		// 背景
		GameObject backGround = (GameObject)Instantiate(Resources.Load("BackGround"));
		// Strips Unity's "(Clone)" suffix so the instance carries the prefab's name.
		backGround.transform.name = backGround.transform.name.Replace("(Clone)", string.Empty);
		m_firstMapManager = backGround.GetComponent<FirstMapManager>();

        // 猫小屋
        GameObject catHouse = (GameObject)Instantiate(Resources.Load("CATHOUSE"));
        // The cat house is parented under the game root at a fixed local offset. The shop sign
        // below is then parented to the cat house, so it moves with it.
        catHouse.transform.parent = m_GameObj.transform;
        catHouse.transform.localPosition = new Vector3(-27.5f, -9, -6.0f);
        catHouse.transform.localScale = Vector3.one;
		catHouse.transform.name = catHouse.transform.name.Replace("(Clone)", string.Empty);

		// ショップ看板
		GameObject shopLine = (GameObject)Instantiate(Resources.Load("ShopLine"));
		shopLine.transform.parent = catHouse.transform;
		shopLine.transform.localPosition = Vector3.zero;
		shopLine.transform.localScale = Vector3.one;
		shopLine.transform.name = shopLine.transform.name.Replace("(Clone)", string.Empty);

		GenerateCustomerBook();

		// サインボード
		GameObject bushBox = (GameObject)Instantiate(Resources.Load("BushBox"));
		bushBox.transform.parent = m_GameObj.transform;
		bushBox.transform.localPosition = Vector3.zero;
		bushBox.transform.localScale = Vector3.one;
		bushBox.transform.name = bushBox.transform.name.Replace("(Clone)", string.Empty);
		// The only assignment of m_bushManager. The sign boards it returns are what SetExtendView
		// resets and GetLvOfExtendedField counts.
		m_bushManager = bushBox.GetComponent<BushManager>();

		// 路面電車
		GameObject tramFirstMap = (GameObject)Instantiate(Resources.Load("Prefabs/Map/TramFirstMap"));
		tramFirstMap.transform.parent = m_GameObj.transform;
		tramFirstMap.transform.localPosition = new Vector3(12.16f, -25.2f, -41f);
		tramFirstMap.transform.localScale = Vector3.one;
		m_tramObject = tramFirstMap.GetComponent<TramController>();
		// The first-map tram starts hidden unless SECOND_ISLAND is already unlocked.
		// UnlockSecondMap shows it later.
		tramFirstMap.SetActive(FunctionController.I.IsFunctionUnlocked(FunctionType.SECOND_ISLAND));
	}

	/// <summary>
	/// 2ndマップ関連のオブジェクトの作成
	/// </summary>
	private void CreateSecondMapObjects() {
		//背景
		var res = Singleton<ResourceManager>.I.GetResource("MDL_SecondMap_DL");
		GameObject backGround = (GameObject)Instantiate(res.Resource);
		// The manager is added at runtime, and Initialize runs before the textures are handed
		// over.
		m_secondMapManager = backGround.AddComponent<SecondMapManager>();

		m_secondMapManager.Initialize();
		var fieldTexture = Singleton<ResourceManager>.I.GetResource("TEX_SecondMap_Field_DL");
		var parkTexture = Singleton<ResourceManager>.I.GetResource("TEX_SecondMap_Park_DL");
		m_secondMapManager.SetFieldTexture((Texture2D)fieldTexture.Resource);
		m_secondMapManager.SetParkTexture((Texture2D)parkTexture.Resource);

		//路面電車
		GameObject tramSecondMap = (GameObject)Instantiate(Resources.Load("Prefabs/Map/TramSecondMap"));
		tramSecondMap.transform.parent = m_GameObj.transform;
		tramSecondMap.transform.localPosition = new Vector3(-40.7f, 16.6f, 20);
		tramSecondMap.transform.localScale = Vector3.one;
		// This replaces any tram reference, so LoadMapObjectData and GetMapObjectData work on this
		// map's tram.
		m_tramObject = tramSecondMap.GetComponent<TramController>();

		//ショップ看板
		GameObject shopLine = (GameObject)Instantiate(Resources.Load("ShopLine"));
		shopLine.transform.parent = m_GameObj.transform;
		shopLine.transform.localPosition = Vector3.zero;
		shopLine.transform.localScale = Vector3.one;
		shopLine.transform.name = shopLine.transform.name.Replace("(Clone)", string.Empty);

		//その他のオブジェクト
		GenerateCustomerBook();

		// 土地拡張管理オブジェクトを作る
		var extendArea = (GameObject)Instantiate(Resources.Load("ExtendAreaManager"));
		// The land-extension manager object sits at the game root's origin. Nothing else in this
		// class keeps a reference to it.
		extendArea.transform.parent = m_GameObj.transform;
		extendArea.transform.localPosition = Vector3.zero;
	}


	// お客さんの本
	private void GenerateCustomerBook() {
		// Both maps call this. The book is created under the game root and hidden immediately.
		GameObject customerBook = (GameObject)Instantiate(Resources.Load("CustomerBook"));
		customerBook.transform.parent = m_GameObj.transform;
		customerBook.transform.localPosition = new Vector3(-16.5f, 4, 0);
		customerBook.GetComponent<CustomerBookManager>().HideCustomerBook();
	}

	//-------------------------
	//マップオブジェクト関連の保存データのロード
	//-------------------------
	public void LoadMapObjectData(MapObjectModel _data) {
		// Only the tram is restored. With no tram, the saved data is ignored.
		if (m_tramObject != null) {
			m_tramObject.Load(_data.tram);
		}
	}

	//-------------------------
	//マップオブジェクト関連の保存データの取得
	//-------------------------
	public MapObjectModel GetMapObjectData() {
		// The returned model carries only tram data. Its tram field keeps its default when there
		// is no tram.
		MapObjectModel data = new MapObjectModel();

		if (m_tramObject != null) {
			data.tram = m_tramObject.GetSaveData();
		}

		return data;
	}

	public void OnFunctionLoaded() {
		// 2ndマップ解放チェック.
		if (FunctionController.I.IsFunctionUnlocked(FunctionType.SECOND_ISLAND)) {
			UnlockSecondMap();
		}
		else if (FunctionController.I.HasPrefsAccessorFunction(FunctionType.SECOND_ISLAND)) {
			// 互換性のためPrefsアクセサ関数も調べていたが、解放状態機能を継続するために解放状態に加える.
			// (アプリ再インストール時に設定データが残っている可能性を考慮している)
			FunctionController.I.AddUnlockedFunction(FunctionType.SECOND_ISLAND);
			UnlockSecondMap();
		}
	}

	private void UnlockSecondMap() {
		// Opens the first map's track and shows the tram. It uses m_firstMapManager, which only
		// CreateFirstMapObjects assigns.
		m_firstMapManager.OpenTrack();
		m_tramObject.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns true as soon as any listed coordinate inside the map is extended. Out-of-map
	/// coordinates and -1005 border cells are skipped, and an empty list gives false.
	/// </summary>
	public bool HasExtendedGrid( List<Vector2Int> posList ) {
		var mp = GetCurMapSize();
		foreach (var p in posList) {
			if (!IsValidGrid(p)) {
				continue;
			}
			var g = GetMapGrid(p);
			if(g.m_ObjectType == -1005) {
				continue;
			}
			if (g.m_IsExtended) {
				return true;
			}
		}
		return false;
	}

	//座標がマップ内かどうか
	public bool IsValidGrid(Vector2Int v) {
		return IsValidGrid(v.x, v.y);
	}
	/// <summary>
	/// Same half-open test as Inside. For example, on the first map (29, 56) is valid and (30, 56)
	/// or (0, -5) is not.
	/// </summary>
	public bool IsValidGrid(int x, int y) {
		var mp = GetCurMapSize();
		if (	x >= mp.minColumn && x < mp.maxColumn &&
			y >= mp.minRow && y < mp.maxRow) {
			return true;
		}
		return false;
	}

    //指定される位置のグリッド情報の取得
    public MapGridController GetMapGrid(Vector2Int v) {
		return GetMapGrid(v.x, v.y);
    }

    //指定される位置のグリッド情報の取得
    public MapGridController GetMapGrid(int x, int y) {
		// No bounds check. Callers must pass a coordinate inside the current MapRect, or the array
		// access throws. The min values shift map coordinates to zero-based indices.
		return m_Grids[x - GetCurMapSize().minColumn, y - GetCurMapSize().minRow];
    }

    //指定される位置にグリッド情報を設置
    public void SetMapGrid(Vector2Int v, MapGridController _grid) {
		SetMapGrid(v.x, v.y, _grid);
	}

	//指定される位置にグリッド情報を設置
	public void SetMapGrid(int x, int y, MapGridController _grid) {
		// Stores the reference as given. MapPointCreate is the only caller in this class.
		m_Grids[x - GetCurMapSize().minColumn, y - GetCurMapSize().minRow] = _grid;
    }

    //すべてのグリッド情報を取得するための Enumerable
    public GridEnumerable GetAllGrids() {
        // Each enumeration walks the current map row by row through sInstance, so it reflects the
        // grid at the time it is iterated.
        return new GridEnumerable();
    }
    //すべてのグリッド情報を取得するための Enumerable
    public GridCoordEnumerable GetAllGridCoords() {
        return new GridCoordEnumerable();
    }

    //すべてのグリッド情報のColumne値のIndex(indices)を取得するための Enumerable
    public GridIndexEnumerable GetColumnIndices() {
        // Half-open ranges: on the first map, columns yield 0..29 and rows yield -4..56.
        var mp = GetCurMapSize();
        return new GridIndexEnumerable(mp.minColumn, mp.maxColumn);
    }

    //すべてのグリッド情報のRow値のIndex(indices)を取得するための Enumerable
    public GridIndexEnumerable GetRowIndices() {
        var mp = GetCurMapSize();
        return new GridIndexEnumerable(mp.minRow, mp.maxRow);
    }

    // =============================================================

    //-----------------------------
    // Awake
    //-----------------------------
    void Awake() {
        // Every static lookup in this class depends on this assignment, including GetCurMapSize
        // and the grid enumerables.
        sInstance = this;
    }

    //-----------------------------
    // マップの座標作成
    //-----------------------------
    public void MapPointCreate() {
		// In the Decoparts scene no cells are created, so m_Grids stays an array of nulls there.
		if (Application.loadedLevelName == "Decoparts")
			return;

		// Integer division below: 30 / 2 and 31 / 2 both give 15, so both maps shift their points
		// by 60 units.
		int		MAP_WIDTH = GetCurMapSize().maxColumn;
		float	off_x;
		float	off_y;

        // グリッド情報作成
		foreach (var y in GetRowIndices()) {
			foreach (var x in GetColumnIndices()) {
                var g = new MapGridController();
                SetMapGrid(x, y, g);
				g.m_Coord = new Vector2Int(x, y);
				g.m_ObjectType = -1;
				g.m_TileType = -1;

				// Isometric placement: cell (0,0) sits at x -60, y 0, and cell (1,0) at x -58, y
				// -1, both relative to m_GameObj. Each column step moves +2 right and -1 down, and
				// each row step moves +2 right and +1 up.
				off_x = (y + x) * 2 - Mathf.Floor(MAP_WIDTH / 2) * 4;
                off_y = y - x;

				g.m_MapPoint = new Vector3(off_x + m_GameObj.transform.position.x,
					off_y + m_GameObj.transform.position.y, 0.0f);
				// The walk point is the map point moved 2 units left. GetCharaWalkPositionByCoord
				// normalises it before returning it.
				g.m_CharaWalkPoint = new Vector3(off_x + m_GameObj.transform.position.x - 2, off_y + m_GameObj.transform.position.y, 0.0f);

			}
        }
    }

	//--------------------
	//マップ四隅にブロックを生成
	//--------------------
	public void SetNotGrid() {
		// Despite the corner naming, this marks the whole last column and the whole last row as
		// -1005 with tile -1100. That is x 29 and y 56 on the first map, and x 30 and y 30 on the
		// second.
		var mp = GetCurMapSize();
		foreach (var y in GetRowIndices()) {
			MapGridController defaultGrid = GetMapGrid(mp.maxColumn - 1, y);
			defaultGrid.m_ObjectType = -1005;
			defaultGrid.m_TileType = -1100;
		}

		foreach (var x in GetColumnIndices()) {
			MapGridController defaultGrid = GetMapGrid(x, mp.maxRow - 1);
			defaultGrid.m_ObjectType = -1005;
			defaultGrid.m_TileType = -1100;
		}
	}

    //-----------------------------
    // 海側の拡張地面以外の
    // グリッド設定(海辺で使用)
    //-----------------------------
    public void SetGridForSeaside() {
        // Resets every negative row. Columns 14 and 15 become admin road, the last column becomes
        // border, and the rest becomes unreleased land. All of them are left unextended.
        MapGridController defaultGrid = null;
		var mp = GetCurMapSize();

		for (int y = mp.minRow; y < 0; y++) {
			foreach (var x in GetColumnIndices()) {
				defaultGrid = GetMapGrid(x, y);
				if(CATWALK_LEFT <= x && x <= CATWALK_RIGHT) {
					defaultGrid.m_ObjectType = -1002;
					defaultGrid.m_TileType = -1100;
					defaultGrid.m_IsExtended = false;
				}
				else if (x == GetCurMapSize().maxColumn - 1) {
					defaultGrid.m_ObjectType = -1005;
					defaultGrid.m_TileType = -1100;
					defaultGrid.m_IsExtended = false;
				}
				else {
					defaultGrid.m_ObjectType = -1000;
					defaultGrid.m_TileType = -1100;
					defaultGrid.m_IsExtended = false;
				}
			}
		}
    }


	//------------------
	//拡張され、表示される場所を一度外部化させる
	//------------------
	public void SetExtendView() {

		//	看板の拡張区域をリセットする
		if (m_bushManager != null) {
			// Resets the extension display of each sign board. On the first map it also resets the
			// broken bridge, staircase and sandy beach.
			foreach (var item in m_bushManager.GetSignBoards()) {
				item.ResetExtendField();
			}
		}

		//	1stマップの拡張区域をリセットする
		if (m_mapTypeCache == MAP_TYPE.FIRST_MAP)
		{
			m_firstMapManager.GetBrokenBridge().ResetExtendField();
			m_firstMapManager.GetBrokenStaircase().ResetExtendField();
			m_firstMapManager.GetBrokenSandyBeach().ResetExtendField();
		}
	}

    //-----------------------------
    // ネコのおうち前の拡大エリアをセットする
    //-----------------------------
    public void SetUpDefaultMap()
    {
		// Stamps the starting grid for the cached map type. It must run after Initialize has
		// created the cells.
		if (m_mapTypeCache == MAP_TYPE.SECOND_MAP) {
			SetupSecondMap();
		}
		else {
			SetupFirstMap();
		}
    }


	/// <summary>
	/// Builds the first map's start state from top-level rules down to fixed cells. SetNotGrid runs
	/// last so the border overrides everything before it.
	/// </summary>
	private void SetupFirstMap() {
		//タイルが初期配置可能なグリッド設定
		for (int y = 0; y < HEIGHT_TO_RIVER; y++) {
			foreach (var x in GetColumnIndices()) {
				var coord = new Vector2Int(x, y);
				// Columns 14 and 15 also fall in the 10..20 band of the next test, so they end up
				// as admin road and extended.
				if (x == CATWALK_LEFT || x == CATWALK_RIGHT) {
					SetAdminRoadGrid(coord);
				}
				// Inside columns 10 to 20, only the extended flag changes. Those cells keep the -1
				// empty values MapPointCreate gave them, unless they were just made road.
				if (EXTEND_BORDER_LEFT < x && x < EXTEND_BORDER_RIGHT) {
					var g = GetMapGrid(coord);
					g.m_IsExtended = true;
				}
				else {
					MapGridController defaultGrid = GetMapGrid(coord);
					defaultGrid.m_ObjectType = -1000;
					defaultGrid.m_TileType = -1100;
				}
			}
		}

		//崖下のグリット設定
		foreach (var row in GetRowIndices()) {
			// Only negative rows, from -4 to -1, are handled here. Row 0 and up were already
			// covered by the first loop.
			if (row >= 0) {
				continue;
			}
			foreach (var col in GetColumnIndices()) {
				if (col >= CATWALK_LEFT && col <= CATWALK_RIGHT) {
					SetAdminRoadGrid(new Vector2Int(col, row));
				} else {
					MapGridController defaultGrid = GetMapGrid(col, row);
					defaultGrid.m_ObjectType = -1000;
					defaultGrid.m_TileType = -1100;
				}
			}
		}

		//川から上の範囲を埋める
        MapGridController defaultGrid1 = null;

		// Rows 12 to 56 all start as unreleased land. The OpenArea methods later convert them band
		// by band.
		for (int y = HEIGHT_TO_RIVER; y < GetCurMapSize().maxRow; y++) {
			foreach (var x in GetColumnIndices()) {
				defaultGrid1 = GetMapGrid(x, y);
				defaultGrid1.m_ObjectType = -1000;
				defaultGrid1.m_TileType = -1100;
			}
		}

		//廃線以降の道路を確保
		defaultGrid1 = GetMapGrid(10, 4);
		defaultGrid1.m_ObjectType = -1001;
		defaultGrid1 = GetMapGrid(11, 4);
		defaultGrid1.m_ObjectType = -1001;
		defaultGrid1 = GetMapGrid(12, 4);
		defaultGrid1.m_ObjectType = -1001;
		defaultGrid1 = GetMapGrid(13, 4);
		defaultGrid1.m_ObjectType = -1001;

		defaultGrid1 = GetMapGrid(10, 5);
		defaultGrid1.m_ObjectType = -1001;
		defaultGrid1 = GetMapGrid(11, 5);
		defaultGrid1.m_ObjectType = -1001;
		defaultGrid1 = GetMapGrid(12, 5);
		defaultGrid1.m_ObjectType = -1001;
		// The admin road, where a bought cat's balloon sets it down (GameController.NyankoPurchase).
		defaultGrid1 = GetMapGrid(13, 5);
		defaultGrid1.m_ObjectType = -1002;

		defaultGrid1 = GetMapGrid(10, 6);
		defaultGrid1.m_ObjectType = -1001;
		defaultGrid1 = GetMapGrid(11, 6);
		defaultGrid1.m_ObjectType = -1001;
		defaultGrid1 = GetMapGrid(12, 6);
		defaultGrid1.m_ObjectType = -1001;
		defaultGrid1 = GetMapGrid(13, 6);
		defaultGrid1.m_ObjectType = -1001;

		defaultGrid1 = GetMapGrid(10, 4);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(11, 4);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(12, 4);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(13, 4);
		defaultGrid1.m_TileType = -1100;

		defaultGrid1 = GetMapGrid(10, 5);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(11, 5);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(12, 5);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(13, 5);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(10, 6);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(11, 6);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(12, 6);
		defaultGrid1.m_TileType = -1100;
		defaultGrid1 = GetMapGrid(13, 6);
		defaultGrid1.m_TileType = -1100;

		// SetNotGrid turns column 29 and row 56 into border after the fills above. SetExtendView
		// then resets the sign boards and the broken first-map pieces.
		SetNotGrid();

		SetExtendView();
	}

	/// <summary>
	/// Builds the second map's start state. It marks park cells, then marks rows 17 to 29 as
	/// unreleased land with obstacles, and finally applies the v1 border update.
	/// </summary>
	private void SetupSecondMap() {
		var mp = GetCurMapSize();

		// 2ndマップ地面を設定
		for (int row=9; row <=10; row ++) {
			for (int col = mp.minColumn; col < mp.maxColumn; col++) {
				if (col >= 11) {
					continue;
				}
				SetParkGrid(new Vector2Int(col, row));
			}
		}
		// The park block covers columns 11 to 16 and rows 7 to 12. SetParkGrid sets (11,11) to
		// unreleased land instead of park.
		for (int row = 7; row <= 12; row++) {
			for (int col = 11; col <= 16; col++) {
				SetParkGrid(new Vector2Int(col, row));
			}
		}

		//未解放エリアと障害物の設定
		for (int row = 17; row < 30; row ++) {
			foreach (var col in GetColumnIndices()) {
				var defaultGrid = GetMapGrid(col, row);
				defaultGrid.m_ObjectType = -1000;
				defaultGrid.m_TileType = -1100;
				defaultGrid.m_IsExtended = false;

				// Any obstacle SecondIslandTable reports for the cell replaces the -1000 object
				// type with that item's id. The tile stays -1100.
				ItemList obstacleData = SecondIslandTable.GetObstacle(col, row);
				if (obstacleData != ItemList.NONE)
				{
					defaultGrid.m_ObjectType = (int)obstacleData;
				}
			}
		}

		// Running the v1 update here makes a new second map match one that VersionUp has upgraded.
		SecondMapUpdate_v1();
	}

	/// <summary>
	/// The v1 change is the border stamp of SetNotGrid. VersionUp calls this for saves at VER_00.
	/// </summary>
	private void SecondMapUpdate_v1() {
		SetNotGrid();
	}

	/// <summary>
	/// Opens one first-map cell. The cell is always marked extended. Unreleased land becomes empty,
	/// and a known obstacle at the coordinate gets its collider enabled. Other types only gain the
	/// extended flag.
	/// </summary>
	private void OpenAreaCheck(Vector2Int coord) {
		// The type is read before the flag changes. The switch below acts on the stored object
		// type, and only the land case rewrites it.
		int type = GetMapGrid(coord).m_ObjectType;

		var g = GetMapGrid(coord);
		g.m_IsExtended = true;

		switch (type) {
			case -1000:  //土地
				g.m_ObjectType = -1;
				g.m_TileType = -1;
				break;

			case 38:   //岩
				// Each obstacle search stops at the first child whose ObjectManager coordinate
				// matches. If none matches, nothing beyond the extended flag changes.
				foreach (Transform r in GameController.sInstance.m_RockBox.transform) {
					ObjectManager obj = r.GetComponent<ObjectManager>();
					if (obj != null && obj.m_Coord == coord) {
						r.GetComponent<MeshCollider> ().enabled = true;
						break;
					}
				}
				break;

			case 40: //木
			case 41:
			case 42:
				foreach (Transform t in GameController.sInstance.m_TreeBox.transform) {
					ObjectManager obj = t.GetComponent<ObjectManager>();
					if (obj != null && obj.m_Coord == coord) {
						t.GetComponent<MeshCollider> ().enabled = true;
						break;
					}
				}
				break;

			// Grass is searched among all children of the game root. On a match, its tile is also
			// cleared to -1 so a tile can be laid there.
			case 223: //草
				foreach (Transform grass in GameController.sInstance.m_Game.transform) {
					ObjectManager obj = grass.GetComponent<ObjectManager>();
					if (obj != null && obj.m_Coord == coord) {
						grass.GetComponent<MeshCollider> ().enabled = true;
						GetMapGrid(coord).m_TileType = -1;
						break;
					}
				}
				break;

			case 43:		//スターロック
				foreach (Transform sr in GameController.sInstance.m_StarRockBox.transform) {
					ObjectManager obj = sr.GetComponent<ObjectManager>();
					if (obj != null && obj.m_Coord == coord) {
						sr.GetComponent<MeshCollider> ().enabled = true;
						break;
					}
				}
				break;

			case 377:		//女神像
				// The statue is looked up by its child name under "Game". A match enables its
				// collider and its RockStarGenerator and clears the tile.
				Transform statuesTransform = GameObject.Find("Game").transform.Find("GODDESSSTATUES");
				if (statuesTransform != null) {
					ObjectManager obj = statuesTransform.GetComponent<ObjectManager>();
					if (obj != null && obj.m_Coord == coord) {
						statuesTransform.GetComponent<MeshCollider>().enabled = true;
						statuesTransform.GetComponent<RockStarGenerator>().enabled = true;
						GetMapGrid(coord).m_TileType = -1;
						break;
					}
				}
				break;

			// The slope's Slope component is enabled whenever the object exists, without a
			// coordinate check. A -1 tile is raised to -1100 so no tile goes under the slope.
			case 411:		//スロープ
				Transform slopeTransform = GameObject.Find("Game").transform.Find("SLOPE");
				if (slopeTransform != null) {
					Slope slope = slopeTransform.GetComponent<Slope>();
					slope.enabled = true;
				}
				if (GetMapGrid(coord).m_TileType == -1) {
					GetMapGrid(coord).m_TileType = -1100;
				}
				break;

			default:
				break;
		}
	}

	//--------------------
	//お金で解放1
	//--------------------
	public void OpenArea0( int phase ) {
		// Opens columns 9 down to 10 - 2*phase on rows 0 to 11. For example, phase 1 opens columns
		// 9 and 8, and phase 2 opens 9 to 6. Earlier columns are revisited, and for them only the
		// extended flag is rewritten.
		int WIDTH = EXTEND_BORDER_LEFT - phase*2;
		for ( int y=0; y < HEIGHT_TO_RIVER; y++ ) {
			for ( int x= EXTEND_BORDER_LEFT ; x > WIDTH ; x-- ) {
				OpenAreaCheck( new Vector2Int(x, y));
			}
		}
	}

	//--------------------
	//お金で解放2
	//--------------------
	public void OpenArea1(int phase) {
		// The right-hand mirror of OpenArea0: columns 21 up to 20 + 2*phase. Phase 1 opens 21 and
		// 22, and phase 3 opens 21 to 26.
		int WIDTH = EXTEND_BORDER_RIGHT + phase*2;
		for ( int y = 0; y < HEIGHT_TO_RIVER; y++ ) {
			for ( int x = EXTEND_BORDER_RIGHT; x < WIDTH; x++ ) {
				OpenAreaCheck( new Vector2Int(x, y) );
			}
		}
	}
	
	//--------------------
	//お金で解放3
	//--------------------
	public void OpenArea2(int phase) {
		// Same column rule as OpenArea0, applied to the river-side rows 15 to 28.
		int WIDTH = EXTEND_BORDER_LEFT - phase*2;
		for ( int y = HEIGHT_TO_OTHER_SIDE; y < HEIGHT_TO_PRECIPICE; y++ ) {
			for ( int x = EXTEND_BORDER_LEFT; x > WIDTH; x-- ) {
				OpenAreaCheck( new Vector2Int(x, y));
			}
		}
	}
	
	//--------------------
	//お金で解放4
	//--------------------
	public void OpenArea3(int phase) {
		// Same column rule as OpenArea1, applied to rows 15 to 28.
		int WIDTH = EXTEND_BORDER_RIGHT + phase*2;
		for ( int y = HEIGHT_TO_OTHER_SIDE; y < HEIGHT_TO_PRECIPICE; y++ ) {
			for ( int x = EXTEND_BORDER_RIGHT; x < WIDTH; x++ ) {
				OpenAreaCheck( new Vector2Int(x, y));
			}
		}
	}
    //--------------------
    //開拓地で解放
    //--------------------
    public void OpenArea4() {

		// Opens the centre strip, columns 10 to 20, on rows 15 to 28. It then lays a two-column
		// bridge over rows 12 to 14 and admin road on columns 14 and 15 for rows 15 to 28.
		for ( int y = HEIGHT_TO_OTHER_SIDE; y < HEIGHT_TO_PRECIPICE; y++ ) {
			for ( int x = EXTEND_BORDER_LEFT+1; x < EXTEND_BORDER_RIGHT; x++ ) {
				OpenAreaCheck( new Vector2Int(x, y));
			}
		}
		
		//	吊り橋設定
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER).m_ObjectType	= -1003;
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER).m_TileType	= -1100;
        // Left bridge cells get id 0 and right ones id 1. IsThroughObject refuses a pair of bridge
        // cells with equal ids, so (14,12) with (14,13) blocks while (14,12) with (15,12) passes.
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER).m_ObjectId	= 0;
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER).m_IsExtended	= true;

        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER).m_ObjectType	= -1003;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER).m_TileType		= -1100;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER).m_ObjectId		= 1;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER).m_IsExtended	= true;

        GetMapGrid		(CATWALK_LEFT, HEIGHT_TO_RIVER+1).m_ObjectType		= -1003;
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER+1).m_TileType		= -1100;
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER+1).m_ObjectId		= 0;
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER+1).m_IsExtended		= true;

        GetMapGrid		(CATWALK_RIGHT, HEIGHT_TO_RIVER+1).m_ObjectType	= -1003;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER+1).m_TileType		= -1100;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER+1).m_ObjectId		= 1;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER+1).m_IsExtended	= true;

        GetMapGrid		(CATWALK_LEFT, HEIGHT_TO_RIVER+2).m_ObjectType		= -1003;
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER+2).m_TileType		= -1100;
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER+2).m_ObjectId		= 0;
        GetMapGrid		(CATWALK_LEFT,HEIGHT_TO_RIVER+2).m_IsExtended	= true;

        GetMapGrid		(CATWALK_RIGHT, HEIGHT_TO_RIVER+2).m_ObjectType	= -1003;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER+2).m_TileType		= -1100;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER+2).m_ObjectId		= 1;
        GetMapGrid		(CATWALK_RIGHT,HEIGHT_TO_RIVER+2).m_IsExtended	= true;
        
        //	管理道路
        for ( int y = HEIGHT_TO_OTHER_SIDE; y < HEIGHT_TO_PRECIPICE; y++ ) {
			for ( int x = CATWALK_LEFT; x <= CATWALK_RIGHT; x++ ) {
				Vector2Int	c = new Vector2Int(x,y);
				// (14,25) is left out of the admin road and keeps whatever OpenAreaCheck gave it.
				if (c == ROCKSTAR_POSITION) {
					continue;
				}
				SetAdminRoadGrid(c);
			}
		}
	}

	/// <summary>
	/// 管理道路を設定
	/// </summary>
	/// <param name="coord"></param>
	private void SetAdminRoadGrid(Vector2Int coord) {
		// Sets object type -1002 and tile -1100. IsThroughObjectType counts the absolute value
		// 1002 as passable, and IsThroughObject lets bridge cells connect to it.
		MapGridController g = GetMapGrid(coord);
		g.m_ObjectType = -1002;
		g.m_TileType = -1100;
	}

	/// <summary>
	/// 公園を設定
	/// </summary>
	/// <param name="coord"></param>
	private void SetParkGrid(Vector2Int coord) {
		// Sets object type -1006 with no tile. IsThroughObject passes any park-to-park pair. The
		// (11,11) override turns that one cell into unreleased land.
		MapGridController g = GetMapGrid(coord);
		g.m_ObjectType = -1006;
		g.m_TileType = -1100;
		if (coord == new Vector2Int(11, 11)) {
			g.m_ObjectType = -1000;
		}
	}

	//	崖上初期化
	public void InitCliffTop() {
		// Resets rows 29 to 55 to unreleased, unextended land. Row 56 is left out because
		// SetNotGrid owns it.
		for ( int y = HEIGHT_TO_PRECIPICE; y < GetCurMapSize().maxRow-1; y++ ) {
			foreach(var x in GetColumnIndices()) {
				MapGridController g = GetMapGrid(x, y);
				g.m_ObjectType = -1000;
				g.m_TileType = -1100;
				g.m_IsExtended = false;
			}
		}
	}

	//	崖上草花生成
	public void PlantCliffTop() {
		// For each prefab whose name matches a case, writes that object type into a fixed
		// coordinate list and leaves the cells unextended. A name that never appears places
		// nothing of that kind. OpenArea5, OpenArea9 and OpenArea10 later reveal the cells through
		// OpenAreaCheck.
		List<KeyValuePair<string,GameObject>>	items = GameController.sInstance.GetItemPrefabList();
		foreach ( KeyValuePair<string,GameObject> item in items ) {
			GameObject	prefab = item.Value;
			switch( prefab.transform.name ) {
			case "ROCK": {
				Vector2Int[] rocks = new Vector2Int[]{
					new Vector2Int(3,32),
					new Vector2Int(9,32),
					new Vector2Int(1,33),
					new Vector2Int(4,33),
					new Vector2Int(5,34),
					new Vector2Int(8,36),
					new Vector2Int(6,37),
					new Vector2Int(1,39),
					new Vector2Int(9,39),
					new Vector2Int(6,42),
					new Vector2Int(9,43),
					new Vector2Int(3,45),
					new Vector2Int(0,46),
					new Vector2Int(4,46),
					new Vector2Int(7,46),
					new Vector2Int(1,49),
					new Vector2Int(3,50),
					new Vector2Int(6,50),
					new Vector2Int(0,51),
					new Vector2Int(4,51),
					new Vector2Int(2,52),
					new Vector2Int(9,53),
					new Vector2Int(5,54),
					new Vector2Int(1,55),
					new Vector2Int(8,55),

					new Vector2Int(19,33),
					new Vector2Int(12,34),
					new Vector2Int(14,37),
					new Vector2Int(17,39),
					new Vector2Int(20,39),
					new Vector2Int(11,40),
					new Vector2Int(11,42),
					new Vector2Int(19,43),
					new Vector2Int(12,45),
					new Vector2Int(15,46),
					new Vector2Int(19,46),
					new Vector2Int(11,48),
					new Vector2Int(18,48),
					new Vector2Int(13,50),
					new Vector2Int(15,52),
					new Vector2Int(12,54),
					new Vector2Int(17,54),
					new Vector2Int(20,32),
					new Vector2Int(26,32),

					new Vector2Int(24,33),
					new Vector2Int(28,34),
					new Vector2Int(22,36),
					new Vector2Int(25,37),
					new Vector2Int(28,37),
					new Vector2Int(24,38),
					new Vector2Int(27,40),
					new Vector2Int(21,42),
					new Vector2Int(24,43),
					new Vector2Int(28,44),
					new Vector2Int(26,45),
					new Vector2Int(22,46),
					new Vector2Int(24,47),
					new Vector2Int(28,47),
					new Vector2Int(26,49),
					new Vector2Int(22,50),
					new Vector2Int(27,50),
					new Vector2Int(24,51),
					new Vector2Int(25,52),
					new Vector2Int(28,52),
					new Vector2Int(21,54),
					new Vector2Int(24,54),
					new Vector2Int(27,55),
				};
				// Type 38 is the value OpenAreaCheck's rock case looks for, so opening one of
				// these cells enables the matching rock collider.
				for ( int i = 0; i < rocks.Length; i++ ) {
					MapGridController g = GetMapGrid(rocks[i]);
					g.m_ObjectType = 38;
					g.m_IsExtended = false;
				}
				}
				break;
			case "TREE1": {
				Vector2Int[] tree1s = new Vector2Int[]{
					new Vector2Int(24,32),
					new Vector2Int(9,33),
					new Vector2Int(21,33),
					new Vector2Int(28,33),
					new Vector2Int(18,34),
					new Vector2Int(5,35),
					new Vector2Int(24,36),
					new Vector2Int(28,36),
					new Vector2Int(25,38),
					new Vector2Int(4,40),
					new Vector2Int(6,40),
					new Vector2Int(9,46),
					new Vector2Int(11,46),
					new Vector2Int(17,46),
					new Vector2Int(26,47),
					new Vector2Int(19,48),
					new Vector2Int(22,48),
					new Vector2Int(28,50),
					new Vector2Int(21,51),
					new Vector2Int(9,52),
					new Vector2Int(12,52),
					new Vector2Int(20,53),
					new Vector2Int(14,54),
					new Vector2Int(16,54),
					new Vector2Int(0,55),
					new Vector2Int(11,55),
					new Vector2Int(21,55),
					new Vector2Int(26,55),
				};
				// Type 40 matches OpenAreaCheck's tree case, like 41 and 42 below. The three
				// differ only in which list feeds them.
				for ( int i = 0; i < tree1s.Length; i++ ) {
					MapGridController g = GetMapGrid(tree1s[i]);
					g.m_ObjectType = 40;
					g.m_IsExtended = false;
				}
				}
				break;
			case "TREE2": {
				Vector2Int[] tree2s = new Vector2Int[] {
					new Vector2Int(1,32),
					new Vector2Int(12,32),
					new Vector2Int(3,33),
					new Vector2Int(5,33),
					new Vector2Int(26,33),
					new Vector2Int(7,34),
					new Vector2Int(11,35),
					new Vector2Int(0,37),
					new Vector2Int(3,38),
					new Vector2Int(16,38),
					new Vector2Int(20,38),
					new Vector2Int(22,39),
					new Vector2Int(27,39),
					new Vector2Int(19,41),
					new Vector2Int(20,43),
					new Vector2Int(28,45),
					new Vector2Int(2,46),
					new Vector2Int(5,46),
					new Vector2Int(24,46),
					new Vector2Int(14,47),
					new Vector2Int(7,50),
					new Vector2Int(24,50),
					new Vector2Int(5,51),
					new Vector2Int(18,51),
					new Vector2Int(26,51),
					new Vector2Int(27,53),
					new Vector2Int(2,55),
				};

				for ( int i = 0; i < tree2s.Length; i++ ) {
					MapGridController g = GetMapGrid(tree2s[i]);
					g.m_ObjectType = 41;
					g.m_IsExtended = false;
				}
				}
				break;
			case "TREE3": {
				Vector2Int[] tree3s = new Vector2Int[] {
					new Vector2Int(22,35),
					new Vector2Int(2,36),
					new Vector2Int(14,36),
					new Vector2Int(7,37),
					new Vector2Int(9,38),
					new Vector2Int(9,40),
					new Vector2Int(1,41),
					new Vector2Int(15,41),
					new Vector2Int(24,41),
					new Vector2Int(28,41),
					new Vector2Int(12,42),
					new Vector2Int(15,44),
					new Vector2Int(0,45),
					new Vector2Int(7,45),
					new Vector2Int(22,45),
					new Vector2Int(0,49),
					new Vector2Int(3,49),
					new Vector2Int(12,49),
					new Vector2Int(9,50),
					new Vector2Int(15,50),
					new Vector2Int(1,52),
					new Vector2Int(5,53),
					new Vector2Int(24,53),
					new Vector2Int(7,55),
				};
				for ( int i = 0; i < tree3s.Length; i++ ) {
					MapGridController g = GetMapGrid(tree3s[i]);
					g.m_ObjectType = 42;
					g.m_IsExtended = false;
				}
				}
				break;
			case "FLOWERPINK": {
				Vector2Int[] grasss = new Vector2Int[] {
					new Vector2Int(14,33),
					new Vector2Int(13,34),
					new Vector2Int(15,34),
					new Vector2Int(14,35),
				};
				// Type 223 matches OpenAreaCheck's grass case, which also clears the tile on
				// opening.
				for ( int i = 0; i < grasss.Length; i++ ) {
					MapGridController g = GetMapGrid(grasss[i]);
					g.m_ObjectType = 223;
					g.m_IsExtended = false;
				}
				}
				break;
			}
		}
	}

    /// <summary>
    /// Writes statue type 377 at GameController.GODDESSSTATUES_MAP_COORD, unextended and
    /// tile-blocked. It does this only if the fetched prefab's name is GODDESSSTATUES.
    /// </summary>
    public void SetGoddessStatues() {
        GameObject prefab = GameController.sInstance.GetItemPrefab("GODDESSSTATUES");
        if (prefab.transform.name == "GODDESSSTATUES")
        {
            MapGridController gridStatues = GetMapGrid(GameController.GODDESSSTATUES_MAP_COORD);
            gridStatues.m_ObjectType = 377;
            gridStatues.m_TileType = -1100;
            gridStatues.m_IsExtended = false;
        }
    }

    public void SetSlope() {
        // (15,30) is the same cell OpenArea5 computes as CATWALK_LEFT + 1 and HEIGHT_ON_PRECIPICE
        // - 2.
        MapGridController gridStatues = GetMapGrid(15, 30);
        gridStatues.m_ObjectType = 411;
        gridStatues.m_TileType = -1100;
        gridStatues.m_IsExtended = false;
    }

	//	スロープ開放
	public void OpenArea5() {

		// Opens the centre strip, columns 10 to 20, on rows 32 to 55. It then marks the slope cell
		// extended and runs OpenAreaCheck on it, which enables the Slope component.
		for ( int y = HEIGHT_ON_PRECIPICE; y < GetCurMapSize().maxRow-1; y++ ) {
			for ( int x = EXTEND_BORDER_LEFT+1; x < EXTEND_BORDER_RIGHT; x++ ) {
				OpenAreaCheck( new Vector2Int(x, y));
			}
		}
		// 14 + 1 and 32 - 2 give (15,30), the cell SetSlope marks.
		Vector2Int	slopeCoord = new Vector2Int( CATWALK_LEFT+1, HEIGHT_ON_PRECIPICE-2 );
		MapGridController gridStatues = GetMapGrid(slopeCoord);
		gridStatues.m_ObjectType = 411;

		if ( gridStatues.m_TileType == -1100 ) {
			gridStatues.m_TileType = -1100;
		}

		gridStatues.m_IsExtended = true;
		OpenAreaCheck( slopeCoord );
	}
	
	//	年末年始拡張で解放1
	public void OpenArea9(int phase) {
		// Same column rule as OpenArea0: columns 9 down to 10 - 2*phase, on rows 32 to 55.
		int WIDTH = EXTEND_BORDER_LEFT - phase*2;
		for ( int y = HEIGHT_ON_PRECIPICE; y < GetCurMapSize().maxRow-1; y++ ) {
			for ( int x = EXTEND_BORDER_LEFT; x > WIDTH; x-- ) {
				OpenAreaCheck( new Vector2Int(x, y));
			}
		}
	}

	//	年末年始拡張で解放2
	public void OpenArea10(int phase) {
		// Same column rule as OpenArea1: columns 21 to 20 + 2*phase, on rows 32 to 55.
		int WIDTH = EXTEND_BORDER_RIGHT + phase*2;
		for ( int y = HEIGHT_ON_PRECIPICE; y < GetCurMapSize().maxRow-1; y++ ) {
			for ( int x = EXTEND_BORDER_RIGHT; x < WIDTH; x++ ) {
				OpenAreaCheck( new Vector2Int(x, y));
			}
		}
	}

    //--------------------
    //海辺で解放
    //--------------------
    public void OpenSeasideArea() {
        // Marks every cell from the first row up to row -1 as extended. Only unreleased land is
        // turned into an empty cell. Road and border cells keep their types.
        for (int y = GetCurMapSize().minRow; y <= SEASIDE_BORDER ; y++) {
            foreach (var x in GetColumnIndices()) {
                var g = GetMapGrid(x, y);       
                g.m_IsExtended = true;

                if (g.m_ObjectType == -1000) {
                    g.m_ObjectType = -1;
                    g.m_TileType   = -1;		//	土地タイル生成可能情報
                }
            }
        }
    }

    //下塗り
    public void ExtendMap( Vector2Int _pos, Vector2Int _size ) {
        // Opens the rectangle from _pos of _size.x by _size.y cells. For example, _pos (3,4) with
        // size (2,3) opens x 3 to 4 and y 4 to 6.
        for ( int dx = 0; dx < _size.x; dx++ )
            for ( int dy = 0; dy < _size.y; dy++ )
                OnAreaOpenIsland2( _pos + new Vector2Int( dx, dy ) );
    }
    

    /// <summary>
    /// The second-island counterpart of OpenAreaCheck. It also enables exSprite renderers and
    /// covers big rock 2419, big tree 2420 and tailor 2422.
    /// </summary>
    void OnAreaOpenIsland2(Vector2Int _coord) {
		int type =GetMapGrid(_coord).m_ObjectType;

        var g = GetMapGrid(_coord);
        g.m_IsExtended=true;

		switch(type){
		case 38:		//岩
		case 2419:		//大岩
			foreach(Transform r in GameController.sInstance.m_RockBox.transform){
				ObjectManager obj = r.GetComponent<ObjectManager>();
				if(obj != null && obj.m_Coord == _coord){
					r.GetComponent<MeshCollider>().enabled = true;
					r.GetComponent<exSprite>().enabled = true;
					break;
				}
			}
			break;
		case 40:		//木
		case 41:
		case 42:
		case 2420:		//大木
			foreach(Transform t in GameController.sInstance.m_TreeBox.transform){
				ObjectManager obj = t.GetComponent<ObjectManager>();
				if(obj != null && obj.m_Coord == _coord){
					t.GetComponent<MeshCollider>().enabled = true;
					foreach(var sprite in t.GetComponentsInChildren<exSprite> ()) {
						sprite.enabled = true;
					}
					break;
				}
			}
			break;
		case 2422:		//仕立て屋
			// Searches every ObjectManager under the game root and updates the text of the first
			// one named DRESSMAKER, if it has an UnreleasedObjectManager.
			foreach(ObjectManager obj in GameController.sInstance.m_Game.GetComponentsInChildren<ObjectManager>()){
				if (obj != null && obj.name == "DRESSMAKER")
				{
					UnreleasedObjectManager unreleasedObj = obj.GetComponent<UnreleasedObjectManager>();
					if (unreleasedObj != null)
					{
						unreleasedObj.ChangeText();
					}
					break;
				}
			}
			break;
		// Unreleased land becomes empty and tile-placeable, the same as in OpenAreaCheck.
		case -1000:		//土地
			g.m_ObjectType = -1;
			g.m_TileType = -1;
			break;
		default:
			break;
		}
    }

    //--------------------------------
    //下塗りのため空白になるとこを探す
    //--------------------------------
    public void SetEmptyCoord() {
        // Collects cells whose object and tile are both -1, walking row by row. The ten RemoveArr
        // cells are skipped.
        if (m_EmptyGrids == null)
            m_EmptyGrids = new List<Vector2Int>();

        m_EmptyGrids.Clear();
        // Must stay sorted by y, then x, to match GridCoordEnumerable's row-major walk. The skip
        // below only compares against the next pending entry, so an entry out of order would never
        // be matched, and every later entry would be missed too.
        Vector2Int[] RemoveArr = 
        {
			new Vector2Int(9, 6),
			new Vector2Int(8, 7),
			new Vector2Int(9, 7),
			new Vector2Int(10, 7),
			new Vector2Int(11, 7),
			new Vector2Int(7, 8),
			new Vector2Int(8, 8),
			new Vector2Int(9, 8),
			new Vector2Int(10, 8),
			new Vector2Int(8, 9)
        };
        int removeIndex = 0;

		foreach (var p in GetAllGridCoords()) {
            // Worked case: (9,6) is reached first among these, so removeIndex advances to 1, and
            // the next skip only fires at (8,7).
            if (removeIndex < RemoveArr.Length && RemoveArr[removeIndex] == p)
            {
                removeIndex++;
                continue;
            }

			MapGridController g = GetMapGrid(p);
			if(g.m_ObjectType == -1 && g.m_TileType == -1)
				m_EmptyGrids.Add(p );
        }
    }

    public List<Vector2Int> GetEmptyCoords() {
        return m_EmptyGrids;
    }
	//	岩発生用のリストを作る
	public List<Vector2Int> GetEmptyCoordsForRockStar() {
		// A fresh list that drops rows below -1, so on the first map rows -4 to -2 never receive
		// rocks.
		return new List<Vector2Int>(GetEmptyCoords().Where(p=>p.y >= -1));
	}
  
    //------------------
    //タイル配置で周囲に配置されてないグリッドを探す
	// 引数に指定した座標周りのタイルが置かれてない場所のリストを返す
	//　nullはない
    //------------------
    public List<Vector2Int> GetEmptyCoordForTile(Vector2Int coord) {
		// minValue is the "no coordinate" marker that GetSuccessionNextCoord returns. It yields an
		// empty list, never null.
		if(coord == Vector2Int.minValue) {
			return new List<Vector2Int>();
		}
        List<Vector2Int> emptyCoordList = new List<Vector2Int>();
		foreach(Vector2Int offset in s_CoordOffsets) {
			Vector2Int checkCoord = coord + offset;
			// Each of the four side neighbours inside the map whose tile is -1 is returned, in
			// s_CoordOffsets order.
			if(Inside(checkCoord) && GetMapGrid(checkCoord).m_TileType == -1) {
				emptyCoordList.Add(checkCoord);
			}
		}
		return emptyCoordList;
    }

    //------------------------------------
    //オブジェクト配置で周囲に配置されてないグリッドを探す
    //------------------------------------
    public List<Vector2Int> GetEmptyCoordForDecoparts(Vector2Int coord) {
		if(coord == Vector2Int.minValue) {
			return new List<Vector2Int>();
		}
        List<Vector2Int> emptyCoordList = new List<Vector2Int>();
        foreach (Vector2Int offset in s_CoordOffsets) {
            Vector2Int checkCoord = coord + offset;
            // Checks the object type instead of the tile, but otherwise follows the same rules as
            // GetEmptyCoordForTile.
            if (Inside(checkCoord) && GetMapGrid(checkCoord).m_ObjectType == -1) {
                emptyCoordList.Add(checkCoord);
            }
        }
        return emptyCoordList;        
    }

    //-------------------------------------------
    // オブジェクト配置で周囲に存在している同じ種類のグリッドのindexを探す
    //-------------------------------------------
    public DIRECTION GetSameCoordForDecoparts(Vector2Int coord, int objectType) {
        // ORs one DIRECTION bit per matching neighbour. For example, matches at (0,1) and (1,0)
        // give RIGHT_UP | RIGHT_DOWN, and no match gives NONE.
        DIRECTION direction = DIRECTION.NONE;
        for (int i = 0; i < 4; i++) {
            Vector2Int checkCoord = coord + s_CoordOffsets[i];
            if (Inside(checkCoord) && GetMapGrid(checkCoord).m_ObjectType == objectType) {
                    direction |= s_CoordDirections[i];
            }
        }
        return direction;
    }

	public bool IsSameObjectTypeUnder(Vector2Int coord, int objectType)
	{
		// The neighbour one column right and one row down, compared by exact object type. A
		// multi-cell object's anchor is positive while its other cells are negative, so those do
		// not compare equal.
		coord += new Vector2Int(1, -1);
		return Inside(coord) && GetMapGrid(coord).m_ObjectType == objectType;
	}

    /// <summary>
    /// Counts sign boards whose areas are fully extended, plus one if the player is on the first
    /// map and the bridge object is active.
    /// </summary>
    public int GetLvOfExtendedField() {
        int rt = 0;
        //	拡張が完了した看板を数える
		if (m_bushManager != null) {
			foreach (var item in m_bushManager.GetSignBoards()) {
				if(item.HasAllExtended()) {
					++ rt;
				}
			}
		}

		// This uses the player's map type, not m_mapTypeCache.
		if (PlayerController.sInstance.GetMapType() == MAP_TYPE.FIRST_MAP &&
			m_firstMapManager.GetBridgeObj().gameObject.activeSelf)
		{
			++rt;
		}
            
        return rt;
    }

    // 特定エリアの拡張が完了しているか
    public bool HasExtendedArea(int areaID) {
        if (m_bushManager == null) {
            return false;
        }
        // areaID must be a valid index into the sign board list, or the list indexer throws.
        return m_bushManager.GetSignBoards()[areaID].HasAllExtended();
	}

	//--------------------
	//指定した座標にオブジェクトを流し込む
	//--------------------
	public void SetObjectType( Vector2Int coord, int size, int objectType, ObjectManager obj, string objName = "", ItemList item = ItemList.NONE, bool isTile = false ) {

		// Writes or clears an object or tile over a size x size footprint anchored at coord. A
		// multi-cell object stores its id positive on the anchor and negated on the other cells,
		// and all its cells share one random id.
		Vector2Int[] offsets  = m_GridOffsets;

		bool isRock = false;
		bool isTree = false;

		// When an ObjectManager is passed, its components override the isTile argument and supply
		// the rock or tree flags. Its name and item fill in objName and item when those were left
		// at their defaults.
		if ((obj != null)) {
			isTile = obj.GetComponent<DecoPartTile>() != null;
			isRock = obj.GetComponent<RockManager>() != null;
			isTree = obj.GetComponent<ObstacleTreeManager>() != null;

			if (string.IsNullOrEmpty(objName)) { //値が無かったら取ってくる。
				objName = obj.name;
			}

			if (item == ItemList.NONE) { //値が無かったら取ってくる。
				item = obj.m_Item;
			}
		}

		Vector2Int	gridPos = coord; //コードループの外で計算する
		// The side length becomes a cell count indexing m_GridOffsets. Size 2 uses the first 4
		// offsets, and size 4 uses all 16.
		size *= size;

		//-----
		//消去
		//-----
		if (objectType == -1) {

			// Clearing walks the whole footprint. Object clears reset type and id, while tile
			// clears only touch the tile.
			for (int i = 0; i < size; i++) {
				var pos = gridPos + offsets [i];
				MapGridController grid = GetMapGrid(pos);

				if (!isTile) { //	タイル命令じゃない
					grid.m_ObjectType = -1;
					grid.m_ObjectId = CLEAR_OBJ_ID;

					// Ground-laid items also owned the tile layer, so removing them frees the tile
					// as well.
					switch (objName ){
					case "FIELD":
					case "CHICKENCOOP":
					case "APIARY":
					case "COWPASTURE":
					case "PIGPEN":
					case "FLOWERBED":							//	TOP_GROUND_ID
						grid.m_TileType = -1;
						break;
					}

					// On the first map, the default rock or tree at a cell is restored from
					// MapDefaultTypes. The second and third ground tables apply only once the
					// bridge or staircase is open, and a later table overwrites an earlier one for
					// the same cell.
					if (m_mapTypeCache == MAP_TYPE.FIRST_MAP) {
						//初期配置の岩や木を戻す
						if (	MapDefaultTypes.m_FirstGround.ContainsKey(pos) == true )
							grid.m_ObjectType = MapDefaultTypes.m_FirstGround[pos];
						if(m_firstMapManager.GetBrokenStaircase().HasOpenedBridge() == true) {
							if (	MapDefaultTypes.m_SecondGround.ContainsKey(pos) == true )
								grid.m_ObjectType = MapDefaultTypes.m_SecondGround[pos];
						}
						if(m_firstMapManager.GetBrokenStaircase().HasOpenedStaircase() == true) {
							if (	MapDefaultTypes.m_ThirdGround.ContainsKey(pos) == true )
								grid.m_ObjectType = MapDefaultTypes.m_ThirdGround[pos];
						}
					}

					//システムグリッドにはタイルを置けないようにする
					if (grid.m_TileType == -1 && MAP_ID.IsSystemGrid(grid.m_ObjectType)) {
						// A cell left holding a system type after restoration must not accept a
						// tile.
						grid.m_TileType = -1100;
					}
				} else { //	タイル
					// Removing a tile frees the cell for another tile unless the cell holds a
					// system type.
					grid.m_TileType = -1;

					//システムグリッドにはタイルを置けないようにする
					if (MAP_ID.IsSystemGrid(grid.m_ObjectType)) {
						grid.m_TileType = -1100;
					}
				}

				//岩・木判定
				if (isRock || isTree) {
					// Removing a rock or tree frees the tile under it. SetObjectType blocks that
					// tile when such an object is placed.
					switch (item){
					case ItemList.ROCK:
					case ItemList.TREE1:
					case ItemList.TREE2:
					case ItemList.TREE3:
					case ItemList.ROCKBIG5:
					case ItemList.TREEBIG5:
						grid.m_TileType = -1;
						break;
					}
				}

			}
		}
		//-----
		//代入
		//-----

		//タイルが引数に存在している。
		else if (isTile) {//タイル書き換え、
			// Only the anchor cell's tile is written. For a tile, the size argument has no effect
			// in this branch.
			GetMapGrid(gridPos).m_TileType = objectType;
		}
		//タイルが引数に存在しない。
		else {
			// The range excludes int.MinValue, so the id never equals CLEAR_OBJ_ID. All footprint
			// cells receive this same id, which is how IsThroughObject recognises cells of one
			// object.
			var id = UnityEngine.Random.Range(int.MinValue + 1, int.MaxValue); //オブジェクトIDをオブジェクト単位で被らないように設定

			MapGridController grid = GetMapGrid (gridPos); //この変数を使ってる途中で再度この関数が呼び出されることはないと踏んだので、都度変数宣言を避ける
			for (int i = 0; i < size; i++) { //サイズ分ループ、設置
				if (i == 0) {
					//左上
					grid = GetMapGrid (gridPos);
					// Only the anchor keeps the positive type. IsSetUp and exact-type checks
					// therefore find one cell per object, while IsThroughObject compares absolute
					// values.
					grid.m_ObjectType = objectType; //負にするよう変更してしまうと『GetMapGrid (gridPos)』の挙動が壊れる
				} else {
					//左上以外
					grid = GetMapGrid (gridPos + offsets [i]);
					// For example, a 2x2 object of type 500 at (5,5) writes 500 at (5,5) and -500
					// at (4,5), (4,6) and (5,6).
					grid.m_ObjectType = objectType * -1;
				}
				grid.m_ObjectId = id;



				// Ground-laid items and big rocks block the tile layer under every footprint cell.
				switch (objName ){
				case "FLOWERBED":
				case "FIELD":
				case "CHICKENCOOP":
				case "APIARY":
				case "COWPASTURE":
				case "PIGPEN":					//	地面に敷くアイテムには土地タイルを敷かないように。
				case "ROCKBIG5":
					grid.m_TileType = -1100;
					break;
				}

				if (isRock || isTree) {
					switch (objName) {
					case "ROCK":
					case "ROCKBIG5":
					case "TREE1":
					case "TREE2":
					case "TREE3":
					case "TREEBIG5":
						//樹・岩の真下にタイルを設置しない
						grid.m_TileType = -1100;
						break;
					}
				}

				// Any mole standing on a newly occupied cell is destroyed.
				RemoveMole(grid.m_Coord);
			}
		}
	}

	/// <summary>
	/// オブジェクトがおけるグリッドか検査する
	/// </summary>
	/// <returns>置ける場合True</returns>
	/// <param name="coord">座標</param>
	/// <param name="size">サイズ</param>
	/// <param name="obj">オブジェクト</param>
	public bool IsSpaced(Vector2Int coord, int size, ObjectManager obj) {
	
		// Returns true only if every footprint cell is inside the map and free. obj must not be
		// null, because its components and name are read before the loop.
		Vector2Int[] offsets = m_GridOffsets;
		size *= size;

		Vector2Int orgCoord = coord; //関数終了までcoordを変更しないのでローカル変数に代入する必要は無いが、関数を跨いでも同じ座標を指せるように、入力を使いまわさないものを作った
		DecoPartTile decoPartTile = obj.GetComponent<DecoPartTile>();//取得する時間がもったいないので、ループの前で計算する。

		// Ground-laid items also need every cell's tile to be free, since placing them blocks the
		// tile layer.
		bool checkTileType = false;
		switch (obj.name ){
		case "FIELD":
		case "CHICKENCOOP":
		case "APIARY":
		case "COWPASTURE":
		case "PIGPEN":
		case "FLOWERBED":
			checkTileType = true;
            break;
        default:
            break;
		}

		// Objects need object type -1 in each cell. Tiles, in the branch below, need tile type -1
		// instead and ignore the object layer.
		if (decoPartTile == null) { //オブジェクト
			for (int i = 0; i < size; ++i) {
				Vector2Int notCoord = orgCoord + offsets [i];
				if (Inside(notCoord) == false) { //範囲外
					return false;
				}

				MapGridController grid = GetMapGrid (notCoord);
				if (checkTileType) {
					if (grid.m_TileType != -1) {
						return false; //オブジェクトが置けない
					}
				}

				if (grid.m_ObjectType != -1) {
					return false; //オブジェクトが置けない
				}
			}
		} else { //タイル
			for (int i = 0; i < size; ++i) {
				Vector2Int notCoord = orgCoord + offsets [i];
				if (Inside(notCoord) == false || GetMapGrid (notCoord).m_TileType != -1) { //範囲外or既にタイルがある場合
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Returns false for every item, so road status here never adds to the passable types.
	/// </summary>
	public bool IsRoadObject(ItemList type) {
		return false;
	}

	//---------------
	//bool型でarealockへの進入可能判定(見えなくなる・見えるなる)
	//--------------
	public bool IsThroughObjectType(int type) {
		// Compares absolute values. -1 and 1 both pass, as do admin road 1002 and park 1006; for
		// example, -1002 becomes 1002 and passes.
		type = Mathf.Abs(type);
		return type == Mathf.Abs(-1) ||
				type == Mathf.Abs(-1002) ||
				type == Mathf.Abs(-1006) ||
				IsRoadObject((ItemList)type);
	}
    
    /// <summary>
    /// Single-cell passability: the cell must be extended and not the slope, and its type must pass
    /// IsThroughObjectType. A null grid is dereferenced.
    /// </summary>
    public bool IsThroughObject( MapGridController grid ) {
		if( !grid.m_IsExtended ) return false;
		if ( grid.m_ObjectType == 411 ) return false;	//	スロープは先に省いておく
		return IsThroughObjectType(grid.m_ObjectType);
    }

	/// <summary>
	/// The id is cast to ItemList, so a negated footprint value such as -500 is not found.
	/// IsThroughObject passes absolute values for that reason.
	/// </summary>
	public bool IsFenceObject(int id) {
		return fenceObjectTable.Contains((ItemList)id);
	}

	public bool IsHighFenceObject(int id) {
		return highFenceObjectTable.Contains((ItemList)id);
	}

	public bool IsNotJumpFenceObject(int id) {
		return notJumpFenceObjectTable.Contains((ItemList)id);
	}

	public bool IsFenceObject(MapGridController grid) {
		return grid != null && IsFenceObject(grid.m_ObjectType);
	}

	public bool IsHighFenceObject(MapGridController grid) {
		return grid != null && IsHighFenceObject(grid.m_ObjectType);
	}

	public bool IsNotJumpFenceObject(MapGridController grid) {
		return grid != null && IsNotJumpFenceObject(grid.m_ObjectType);
	}

    /// <summary>
    /// Convenience overload that discards the jump and highcost outputs.
    /// </summary>
    public bool IsThroughObject( MapGridController a, MapGridController b ) {
		bool	animeJump ;
		bool	animeHightcost;
		return IsThroughObject(a, b, out animeJump, out animeHightcost);
    }

	/// <summary>
	/// Decides whether the edge between two cells can be crossed. The special types are checked
	/// first, then the unextended and slope rules, then same-object rules. Every return path sets
	/// both out flags.
	/// </summary>
	public bool IsThroughObject(MapGridController a, MapGridController b, out bool jump, out bool highcost) {
		if(a == null && b == null) {
			jump = false;
			highcost = false;
			return false;
		}

		if (a!= null && b!=null) {

			int aobj = a.m_ObjectType;
			int bobj = b.m_ObjectType;

			//吊り橋
			if (aobj == -1003 && bobj == -1003) {
				jump = false;
				highcost = false;
				// This is a bridge pair, so the crossing passes only between the two bridge
				// columns, whose ids differ.
				return !(a.m_ObjectId == b.m_ObjectId);//	同一吊り橋IDは移動不可

			} else if (aobj == -1003 && bobj == -1002 || bobj == -1003 && aobj == -1002) {
				//吊り橋と管理道路は移動可能
				jump = false;
				// Bridge and admin road connect in either order. && binds tighter than ||, so each
				// half of the condition is one ordered pair.
				highcost = false;
				return true;

			} else if (aobj == -1006 && bobj == -1006) {
				//公園同士は移動可能
				jump = false;
				highcost = false;
				return true;

			}else if (aobj == -1003 && bobj == -1000 || aobj == -1000 && bobj == -1003) {
				// 吊り橋(-1003)と未解放地(-1000)の間は通行できない
				jump = false;
				highcost = false;
				return false;
			}
			//土地で拡張されていない場合は通行できない
			if (a.m_IsExtended == false && b.m_IsExtended == false) {
				// Only when neither cell is extended. One extended side is enough to continue.
				jump = false;
				highcost = false;
				return false;
			}

			//スロープ
			if (aobj == 411 || bobj == 411) {
				// Any slope cell blocks the edge. Slope movement is not decided by this method.
				jump = false;
				highcost = false;
				return false;
			}

			// Absolute values let an anchor (500) and a footprint cell (-500) count as the same
			// type.
			int	amobj = Mathf.Abs(aobj);
			int	bmobj = Mathf.Abs(bobj);

			//同じ種類のオブジェクト同士
			if (amobj == bmobj) {
				// Adjacent cells of one fence type are jumped if the type is a fence, and marked
				// high cost if it is in notJumpFenceObjectTable. Two separate fences of the same
				// type, with different ids, still pass with these flags.
				jump = IsFenceObject(amobj);
				highcost = IsNotJumpFenceObject(amobj);

				//同一オブジェクト内は通行不能
				if (a.m_ObjectId == b.m_ObjectId && !IsThroughObjectType (amobj)) {
					// Two cells of one object, such as a 2x2 house, share an id, so walking
					// through it is refused unless its type is itself passable.
					return false;
				}

			} else {
				jump = false;
				highcost = false;
			}
		} else {
			// With one side outside the map, only the existing side is judged. It must be extended
			// and not unreleased land.
			MapGridController grid = (a == null) ? b : a;
			jump = false;
			highcost = false;

			//アクセス先が未解放なら通行できない
			if (grid.m_ObjectType == -1000 || grid.m_IsExtended == false) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Unlike GetMapGrid, this returns null for coordinates outside the map instead of throwing.
	/// </summary>
	public MapGridController GetGrid(Vector2Int p) {
        if (!Inside(p)) {
            return null;
        }
		return GetMapGrid(p);
    }

	public MapGridController GetGrid(Vector3 p) {
		// A world point maps to a cell by flooring its grid position. Null means the point falls
		// outside the map.
		Vector2Int? v = _GetMapCoord(p);
        if (v == null) {
            return null;
        }
		return GetGrid(v.Value);
    }

	/// <summary>
	/// Same half-open bounds as IsValidGrid, computed from the live map size.
	/// </summary>
	public bool Inside(Vector2Int v) {
		var mp = GetCurMapSize();
		return	mp.minColumn <= v.x && v.x < mp.maxColumn &&
				mp.minRow <= v.y && v.y < mp.maxRow;
    }

    /// <summary>
    /// Inverts MapPointCreate's layout, assuming the game root sits at the world origin. The world
    /// point (-60, 0) becomes x 2 after the +62 shift, giving grid (0.5, 0.5), and (-58, -1) gives
    /// (1.5, 0.5). Cell centres therefore land on half values, and flooring recovers the cell.
    /// </summary>
    public Vector2 WorldPosition2GridPosition(Vector2 p) {
        p -= new Vector2(-62, 0);

        var vec1 = new Vector2(0.25f, -0.5f);
        var vec2 = new Vector2(0.25f, 0.5f);

        return new Vector2(Vector2.Dot(p, vec1), Vector2.Dot(p, vec2));
    }

    /// <summary>
    /// Converts to grid space and allows 0.1 of slack on every side. The upper bounds are inclusive
    /// of maxColumn and maxRow plus that slack.
    /// </summary>
    public bool Inside(Vector2 p) {
		var mp = GetCurMapSize();
        p = WorldPosition2GridPosition(p);
		var eps = 0.1f;
		return mp.minColumn - eps <= p.x && p.x <= mp.maxColumn + eps &&
				mp.minRow - eps <= p.y && p.y <= mp.maxRow + eps;
	}

    //渡された2点を繋げて判定。通れない時はfalseを返す。
	public bool IsMovable(Vector2Int cur, Vector2Int next, out bool jump, out bool higtcost) {

		// Treats cur and next as grid corners. A straight step is judged on the two cells sharing
		// the crossed edge, and any other step on the single cell it passes over.
		if (Inside(cur) == false || Inside(next) == false) {
			jump = false;
			higtcost = false;
			return false;
		}

		Vector2Int d = next - cur;
		int dx =  d.x;
		int dy = d.y;


		//1方向への移動で判定が出来る場合。
		if (Mathf.Abs(dx) + Mathf.Abs(dy) == 1) {
			//基本的に単方向への移動の場合は、単方向への移動に対して判定を行うが、
			//壁による判定の場合に、壁を挟んで移動できないなどの理由から、壁の厚さ分の
			//対角線上の移動に対しても判定を行う、という判定を行っている。
			int fx = -dy + dx;
			// Worked cases: a step of (1,0) checks the cell at cur and the one at cur+(0,-1), and
			// a step of (0,1) checks cur+(-1,0) and cur. These are the two cells on either side of
			// the edge being walked along.
			int fy =  dx + dy;

			// The signs of fx and fy pick which of the four cells touching the corner cur is the
			// first side. The perpendicular (dy, -dx) then picks its neighbour across the edge.
			Vector2Int wall = cur + new Vector2Int((fx >= 0) ? 0 : -1, (fy >= 0) ? 0 : -1);
			Vector2Int other = wall + new Vector2Int(dy, -dx);

			MapGridController w = GetGrid(wall);
			MapGridController c = GetGrid(other);

			//奥の壁の判定
            if ( !IsThroughObject( w, c, out jump, out higtcost ) ) {
				// The jump and highcost outputs of IsThroughObject are returned as they are.
				return false;
			}

        //2方向以上への移動は、移動先を取得して判定。
        } else {
			jump = false;
			higtcost = false;
			// For a (1,1) step, dp is (0,0) and the cell at cur is checked. For (-1,-1), it is
			// cur+(-1,-1). A zero step also lands here, with dp (-1,-1).
			Vector2Int dp = new Vector2Int((dx <= 0) ? -1 : 0, (dy <= 0) ? -1 : 0);
			if (! IsThroughObject( GetGrid(cur + dp) ) ) {
                return false;
            }
		}
        return true;
	}

    //指定されるマップ座標の座標取得
    public Vector3 GetPositionByCoord(Vector2Int p) {
		// No bounds check. The returned point is the one MapPointCreate stored.
		return GetMapGrid(p).m_MapPoint;
    }
    public Vector3 GetPositionByCoord( int x, int y ) {
        return GetMapGrid(x, y).m_MapPoint;
    }

	public Vector3 GetCharaWalkPositionByCoord(Vector2Int pos) {
		// Walk points are normalised by CharacterStateBase before they are returned.
		return CharacterStateBase.NormalizePosition(GetMapGrid(pos).m_CharaWalkPoint);
	}
	
	public Vector3 GetCharaWalkPositionByCoord(int x, int y) {
		return CharacterStateBase.NormalizePosition(GetMapGrid(x, y).m_CharaWalkPoint);
	}

	public Vector2Int Position2NearCoord(Vector3 pos)
	{
		Vector2 target = pos;
		// This shifts by +64 and floors, then clamps into the map. For example, world (-60, 0)
		// gives dot products 1 and 1, which is (1,1).
		target -= new Vector2(-64, 0);
		var dirtmp1 = new Vector2(0.25f, -0.5f);
		var dirtmp2 = new Vector2(0.25f, 0.5f);
		int x = Mathf.FloorToInt(Vector2.Dot(target, dirtmp1));
		int y = Mathf.FloorToInt(Vector2.Dot(target, dirtmp2));
		return ClampCoord(new Vector2Int(x,y));
	}

    //指定されるマップ座標の座標取得 (微調整用)
    public Vector2Int?[] GetUniqueCoord(Vector3 p, Vector3[] offsets)
    {
        // Keeps the first occurrence of each cell, with null counted once. Four probes all inside
        // one cell give a one-element array.
        List<Vector2Int?> u = new List<Vector2Int?>();
        foreach (var v in offsets)
        {
            var check = _GetMapCoord(p + v);
            if (u.IndexOf(check) == -1)
            {
                u.Add(check);
            }
        }

        return u.ToArray();
    }

    //指定されるマップ座標の座標取得 (微調整用)
    public Vector2Int?[] GetAdjustCoord(Vector3 p) {
        // Uses the four 0.15-unit probes in adjustOffsets around p.
        return GetUniqueCoord(p, adjustOffsets);
    }

    //引数に指定した座標の周囲にあるタイルを置けるグリッドを探す
    //MAP_DIRECTIONであるのは、2ndMapの地図にあわせたらこうなった
    public Dictionary<MAP_DIRECTION, Vector2Int> GetNeighborEmptyCoord(bool isTile, Vector2Int coord)
    {
        // Picks free neighbours by tile or by object layer, then keys them by map direction
        // through the parallel offset and direction arrays.
        var coodList = isTile ? GetEmptyCoordForTile(coord) : GetEmptyCoordForDecoparts(coord);
        Dictionary<MAP_DIRECTION, Vector2Int> resultCoods = new Dictionary<MAP_DIRECTION, Vector2Int>();

        for (int idx = 0; idx < 4; idx++)
        {
            var offset = s_CoordOffsets[idx];
            var nextCood = coord + offset;
            var direction = s_CoordMapDirections[idx];
            // Each direction key appears at most once, because each offset maps to a distinct
            // direction.
            if (Inside(nextCood) && coodList.Contains(nextCood))
            {
                resultCoods.Add(direction, nextCood);
            }
        }

        return resultCoods;
    }

    //引数2の座標の方向を算出
    private MAP_DIRECTION GetDirection(Vector2Int beforeCoord, Vector2Int currentCoord)
    {
        // 2点の座標からマップの方向を算出
        var result = currentCoord - beforeCoord;
        // Only single unit steps get a direction. A diagonal, a longer jump or no movement returns
        // NONE.
        if (result.x == 1 && result.y == 0)
        {
            return MAP_DIRECTION.RIGHT_DOWN;
        }
        else if (result.x == 0 && result.y == -1)
        {
            return MAP_DIRECTION.LEFT_DOWN;
        }
        else if (result.x == 0 && result.y == 1)
        {
            return MAP_DIRECTION.RIGHT_UP;
        }
        else if (result.x == -1 && result.y == 0)
        {
            return MAP_DIRECTION.LEFT_UP;
        }
        return MAP_DIRECTION.NONE;
    }

    //引数3の次のグリッドを取得
    public Vector2Int GetSuccessionNextCoord(bool isTile, Vector2Int beforeCoord, Vector2Int currentCoord)
    {
        // Continues in the same direction when that neighbour is free, otherwise takes the first
        // free neighbour the dictionary yields. If none is free, it returns minValue.
        var direction = GetDirection(beforeCoord, currentCoord);
        Vector2Int resultCoord = Vector2Int.minValue;

        var coodList = GetNeighborEmptyCoord(isTile, currentCoord);
        if ((direction != MAP_DIRECTION.NONE) && coodList.ContainsKey(direction))
        {
            resultCoord = coodList[direction];
        }
        else if (0 < coodList.Count)
        {
            resultCoord = coodList.First().Value;
        }

        return resultCoord;
    }

    /// <summary>
    /// Floors the grid-space position, so this stays strictly inside the half-open bounds, unlike
    /// the slack-tolerant Inside(Vector2).
    /// </summary>
    private Vector2Int? _GetMapCoord(Vector3 p) {
        Vector2 point = WorldPosition2GridPosition((Vector2)p);
        Vector2Int v = new Vector2Int(Mathf.FloorToInt(point.x), Mathf.FloorToInt(point.y));
        if (Inside(v))
            return v;
        return null;
    }

    //渡されたワールド座標の最も近くのグリッドの座標を取得
	public Vector2Int GetNearCoord(Vector3 p)
	{
		Vector2 point = WorldPosition2GridPosition((Vector2)p);
		// Adding 0.5 before flooring moves the boundary by half a cell, and Clamp keeps the result
		// inside the map. Any world point therefore yields some valid cell, never null.
		int x = Mathf.Clamp(Mathf.FloorToInt(point.x + 0.5f), GetCurMapSize().minColumn, GetCurMapSize().maxColumn - 1);
		int y = Mathf.Clamp(Mathf.FloorToInt(point.y + 0.5f), GetCurMapSize().minRow, GetCurMapSize().maxRow - 1);

		return new Vector2Int(x, y);
	}

	//Vector2Intの要素をマップ座標の範囲内に修正
	public Vector2Int ClampCoord( Vector2Int p ) {
		// Each axis is clamped to min..max-1 on its own. On the first map, (35, -9) becomes (29,
		// -4).
		var mp = GetCurMapSize();
		p.x = Mathf.Clamp(p.x, mp.minColumn, mp.maxColumn - 1);
		p.y = Mathf.Clamp(p.y, mp.minRow, mp.maxRow - 1);
		return p;
	}

	//-------------------
	//指定したグリッド情報のモグラを削除する
	//-------------------
	public void RemoveMole( Vector2Int coord  ) {
		// Destroys every mole whose coordinate matches, not just the first.
		foreach (Transform m in AnimalController.sInstance.m_MoleBox) {
			MoleAnimationManager mole = m.GetComponent<MoleAnimationManager>();
			if (mole != null && mole.m_Coord == coord) {
				Destroy(mole.gameObject);
			}
		}
	}

	//	下塗りが必要か
	public bool IsNecessaryExtension(){
		// True only when both (0,29) and (29,29) hold the -1005 border type.
		return	(GetMapGrid(0, HEIGHT_TO_PRECIPICE).m_ObjectType == -1005 && GetMapGrid(29, HEIGHT_TO_PRECIPICE).m_ObjectType == -1005);
	}
	//	海側下塗りが必要か
	public bool IsNecessaryExtensionSeaside(){
		// Probes the last column at row -1. SetNotGrid and SetGridForSeaside both put -1005 there,
		// which makes this false.
		return	(GetMapGrid(GetCurMapSize().maxColumn-1,-1).m_ObjectType != -1005);
	}

	//指定アイテムが設置されているか
	public bool IsSetUp(ItemList item)
	{
		// Matches the item id against either layer of every cell. Multi-cell objects match only on
		// their positive anchor.
		int tiemValue = (int)item;
		foreach (var grid in GetAllGrids()) {
			if (grid.m_ObjectType == tiemValue || grid.m_TileType == tiemValue) {
				return true;
			}
		}
		return false;
	}
	
	//--------------
	//指定マップ座標からエリアデータ(Area列挙型)を返す
	//--------------
	public AREA GetArea(Vector2Int coord) {
        // Only the row decides the area. Rows below 12, including negative ones, are SEA_SIDE, 12
        // to 28 are RIVER_SIDE, 29 up to maxRow - 1 are UPPER, and anything higher is ANOTHER.
        int y = coord.y;
        if (y < HEIGHT_TO_RIVER) {
            return AREA.SEA_SIDE;
        } else if (y < HEIGHT_TO_PRECIPICE) {
            return AREA.RIVER_SIDE;
        } else if (y < GetCurMapSize().maxRow) {
            return AREA.UPPER ;
        }
        return AREA.ANOTHER;
    }

    // 簡易enumerableクラス群

    //すべてのグリッド情報IEnemerator
    public class GridEnumerable : IEnumerable<MapGridController> {
        /// <summary>
        /// Yields each cell in GridCoordEnumerable's row-major order, reading through sInstance.
        /// </summary>
        public GridEnumerable() { }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
        public System.Collections.Generic.IEnumerator<MapGridController> GetEnumerator() {
			// The coordinate walk and the cell lookups both read sInstance's map size, so they
			// agree.
			foreach (var p in new GridCoordEnumerable()) {
                yield return MapController.sInstance.GetMapGrid(p);
            }
        }
    }

    //Column，Rowの値IEnemerator
    public class GridIndexEnumerable : IEnumerable<int> {
        /// <summary>
        /// Yields min up to max - 1, and nothing when min &gt;= max.
        /// </summary>
        int min, max;
        public GridIndexEnumerable(int min_, int max_) { min = min_; max = max_;  }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return _GetEnumerator();
        }
        IEnumerator<int> _GetEnumerator() {
            for (int i = min; i < max; i++) {
                yield return i;
            }
        }
        public System.Collections.Generic.IEnumerator<int> GetEnumerator() {
            return _GetEnumerator();
        }
    }

    //すべての座標情報IEnemerator
    public class GridCoordEnumerable : IEnumerable<Vector2Int> {
		public GridCoordEnumerable() { 
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return _GetEnumerator();
		}
		
		IEnumerator<Vector2Int> _GetEnumerator() {

			// Rows form the outer loop and columns the inner, so (0,-4), (1,-4) … (29,-4) come
			// before (0,-3). SetEmptyCoord's skip list depends on this order.
			foreach (var y in MapController.sInstance.GetRowIndices()) {
				foreach (var x in MapController.sInstance.GetColumnIndices()) {
					yield return new Vector2Int(x,y);
				}
			}
		}
		
		public IEnumerator<Vector2Int> GetEnumerator() {
			return _GetEnumerator();
		}
	}
}
