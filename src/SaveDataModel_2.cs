using System;
using System.Collections.Generic;

/// <summary>
/// The save data: what both islands share, and each island's own data. It is kept as three JSON
/// texts (common, island_1, island_2), the form the server's backup keeps too.
/// </summary>
[Serializable]
public class SaveDataModel_2
{
	public CommonData m_commonData = new CommonData();
	public FirstIslandData m_firstIslandData = new FirstIslandData();
	/// <summary>Null until the second island is opened.</summary>
	public SecondIslandData m_secondIslandData;

	[Serializable]
	public class CommonData
	{
		public SystemSaveModel systemData = new SystemSaveModel();
		public PlayerData player = new PlayerData();
		public AchievementSaveData achievement;
		public int lastBadgeVersion;
		public Dictionary<ItemList, FlowerBedController.AchieveInfo> flowerDictionary;
		public ExplorerData explorer;
		/// <summary>The state of the scene's controllers whose public values are the player's
		/// (fishing, fishery), by type.</summary>
		public List<ComponentState> controllers = new List<ComponentState>();
	}

	/// <summary>
	/// PlayerController's values that both islands share.
	/// </summary>
	[Serializable]
	public class PlayerData
	{
		public int userId;
		/// <summary>A new player starts with the coins for the first tutorials' bakery and banana tree.</summary>
		public int money = 1000;
		public int ruby;
		public int catCoin;
		public int level = 1;
		public int experience;
		/// <summary>Item counts by item id.</summary>
		public int[] itemCount = new int[0];
		public List<ItemCount> box = new List<ItemCount>();
		public List<ItemList> shopLineItems = new List<ItemList>();
		public List<ItemList> newShopItems = new List<ItemList>();
	}

	[Serializable]
	public class ItemCount
	{
		public ItemList item;
		public int count;
	}

	[Serializable]
	public class ExplorerData
	{
		public ExplorerModel.BrokenInfo broken = new ExplorerModel.BrokenInfo();
		public ExplorerModel.ExploringInfo exploring = new ExplorerModel.ExploringInfo();
	}

	/// <summary>
	/// What each island keeps of its own.
	/// </summary>
	[Serializable]
	public class IslandDataBase
	{
		public MapData map = new MapData();
		public NyankoModel nyanko = new NyankoModel();
		public FieldData field = new FieldData();
		/// <summary>Queue slots of the facilities, turned objects and tiles (PlayerController).</summary>
		public int[] facilityCount;
		public List<Vector2Int> turnObjectMapId = new List<Vector2Int>();
		public List<Vector2Int> turnTileCoord = new List<Vector2Int>();
		public MapObjectModel mapObject = new MapObjectModel();
		/// <summary>The state of the placed objects, put back once MapSet has made them again.</summary>
		public List<ObjectState> objects = new List<ObjectState>();
		/// <summary>The broken buildings under repair (ExtendBuildingObject), by object name.</summary>
		public List<ExtendBuildingData> extendBuildings = new List<ExtendBuildingData>();
		/// <summary>When the island's work ends, for when the player is on the other island.</summary>
		public SaveDataManager.IslandObjectTime timer = new SaveDataManager.IslandObjectTime();
	}

	[Serializable]
	public class FirstIslandData : IslandDataBase
	{
		/// <summary>A new player's island has a cat, who builds the first tutorial's bakery.</summary>
		public FirstIslandData()
		{
			nyanko.total = 1;
		}

		/// <summary>ExtendFieldManager's opened phases, and the phases under way with their start.</summary>
		public List<string> extendedFieldIds = new List<string>();
		public Dictionary<string, long> extendingStartTimes = new Dictionary<string, long>();
		/// <summary>The customers in the shop line, and when the next ones come (ShopLineManager).</summary>
		public List<OrderCustomerData> orderCustomers = new List<OrderCustomerData>();
		public List<long> orderWaitTimes = new List<long>();
	}

	/// <summary>A customer of the first island's shop with its order.</summary>
	[Serializable]
	public class OrderCustomerData
	{
		/// <summary>The order's index in the order table, and its fingerprint then (a changed order is drawn anew).</summary>
		public int orderId;
		public ulong orderHash;
		public CatLooks looks;
		public List<OrderShopModel.SpecialPresent> presents;
		public bool isOnline;
	}

	[Serializable]
	public class SecondIslandData : IslandDataBase
	{
		public CruiseShipInfo cruiseShipInfo = new CruiseShipInfo();
		public CatShopInfo catShopInfo = new CatShopInfo();
		public CustomerBookModel customerBook;
		/// <summary>ExtendAreaManager's opened areas.</summary>
		public List<int> extendedAreaIds = new List<int>();
	}

	/// <summary>
	/// The island's grid, every cell row by row from (minColumn, minRow).
	/// </summary>
	[Serializable]
	public class MapData
	{
		/// <summary>The map version (MapController.FIRST_MAP_VERSION / SECOND_MAP_VERSION) it was saved with.</summary>
		public int version;
		/// <summary>When the player left the island (GameController.GetNowTime ticks).</summary>
		public long leaveTime;
		public int minColumn;
		public int minRow;
		public int columns;
		public int rows;
		/// <summary>MapGridController.m_ObjectType of each cell.</summary>
		public int[] objectTypes = new int[0];
		/// <summary>MapGridController.m_TileType of each cell.</summary>
		public int[] tileTypes = new int[0];
		/// <summary>MapGridController.m_IsExtended of each cell.</summary>
		public bool[] extended = new bool[0];
	}

	[Serializable]
	public class ExtendBuildingData
	{
		public string name;
		public long startTime;
		public bool hasExtended;
	}

	[Serializable]
	public class FieldData
	{
		/// <summary>Where the island's fields stand.</summary>
		public List<Vector2Int> coords = new List<Vector2Int>();
		/// <summary>The crops growing there (item ids).</summary>
		public List<int> crops = new List<int>();
	}

	/// <summary>
	/// One placed object: which it is, where, and the values of its game components (and of its
	/// children's), by the component's path below the object and its type.
	/// </summary>
	[Serializable]
	public class ObjectState
	{
		public string name;
		public Vector2Int coord;
		public List<ComponentState> components = new List<ComponentState>();
	}

	[Serializable]
	public class ComponentState
	{
		public string path;
		public string type;
		/// <summary>The component's values as a JSON object.</summary>
		public string values;
		/// <summary>Its object was switched off (an animal not bought, ...).</summary>
		public bool inactive;
	}
}
