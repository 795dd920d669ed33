/*
 * Load builds one SaveDataModel_2 from three JSON texts, pushes its values into the scene's
 * singletons, and queues the island's per-object states in s_PendingObjects; ApplyPendingObjects
 * then drains that queue as objects reappear. Save walks the same path back, and it runs only
 * after Load has set LoadFinishFlag. s_SaveData and s_MapType are shared by both directions, so
 * CurrentIsland and the timer and map queries read whatever the last Load chose. Component fields
 * travel through reflection: StateFields and IsStateType pick the fields, and CollectValues and
 * ApplyValues turn them into and out of JSON objects. A failed load can be marked with SetDirty,
 * and the next Load then copies the files from the local backup folder into PlayerPrefs before
 * reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Nyanko;

/// <summary>
/// The save data (SaveDataModel_2): kept in PlayerPrefs as three JSON texts (common, island_1,
/// island_2), copied into the backup folder under Application.persistentDataPath and sent to the
/// server's backup. Load reads them into the game's controllers and the island's map (while on a
/// friend's island, that island's data); Save gathers them again. The objects of the map are made
/// again from its cells (GameController.MapSet), and their saved values are put back as they
/// appear (AutoSave).
/// </summary>
public static class SaveDataManager
{
	/// <summary>Cats an island's saved total holds that the player did not get (none).</summary>
	public const int ISLAND2_NYANKO = 0;

	/// <summary>
	/// These names serve as keys of the text dictionaries, as the field names posted to the server
	/// backup, and as the backup file names (key + ".json").
	/// </summary>
	public const string KEY_COMMON = "common";
	public const string KEY_ISLAND_1 = "island_1";
	public const string KEY_ISLAND_2 = "island_2";

	/// <summary>
	/// The PlayerPrefs keys under which each JSON text is stored. SetStored deletes a key instead
	/// of storing an empty text.
	/// </summary>
	private const string PREFS_KEY_COMMON = "savedata";
	private const string PREFS_KEY_ISLAND_1 = "savedata_island1";
	private const string PREFS_KEY_ISLAND_2 = "savedata_island2";
	// Set when loading failed; the next load starts from the local backup.
	private const string PREFS_KEY_BROKEN = "savedata_broken";
	/// <summary>
	/// The folder is created under Application.persistentDataPath by BackupToLocalData and read by
	/// RestoreBrokenData.
	/// </summary>
	private const string BACKUP_FOLDER = "Backup";
	private const string API_BACKUP = "/save/backup";
	/// <summary>
	/// Used to turn durations given in seconds into tick times, for example a 120 s grow time adds
	/// 1,200,000,000 ticks to the plant time.
	/// </summary>
	private const long TICKS_PER_SECOND = 10000000;

	// The values of the scene's controllers that are the player's (the tables before them are not).
	private static readonly string[] FISHING_VALUES = { "m_HasExtended", "m_FishingLevel", "m_FishingExp", "m_UsingRod", "m_RodList", "m_FishRecordList", "m_FishingEvent" };
	/// <summary>
	/// Matched by name against StateFields, so only public, non-readonly state fields are saved. A
	/// name that matches no such field is silently ignored.
	/// </summary>
	private static readonly string[] FISHERY_VALUES = { "m_HasExtended", "m_UsingBoat", "m_UsingRoute", "m_BoatList", "m_RouteList" };
	private static readonly string[] FISHERY_WORK_VALUES = { "m_FisheryState", "m_StartFisheryTime", "m_FisheryTime", "m_ElapsedTime", "m_RepairStartTime", "m_RepairTime", "m_ElapsedRepairTime", "m_Catches" };

	/// <summary>When each kind of work on an island ends (GameController.GetNowTime ticks).</summary>
	[Serializable]
	public class IslandObjectTime
	{
		/// <summary>No work under way.</summary>
		public bool isNothing = true;
		/// <summary>
		/// Each is an end time in ticks, and 0 means nothing of that kind is running. CollectTimes
		/// keeps the latest end per kind.
		/// </summary>
		public long cropLongTime;
		public long animalLongTime;
		public long treeLongTime;
		public long facilityLongTime;
		/// <summary>
		/// Holds one entry per facility still under construction, so its length is the number of
		/// buildings under way.
		/// </summary>
		public List<long> buildingTimeList = new List<long>();
	}

	/// <summary>The data has been read into the game; until then nothing is saved.</summary>
	public static bool LoadFinishFlag = false;

	/// <summary>
	/// Stays null until the first Load parses successfully. Save, GetTimerList and the other
	/// queries check for that.
	/// </summary>
	private static SaveDataModel_2 s_SaveData = null;
	/// <summary>
	/// Chosen by Load and then read by CurrentIsland, SaveCells, LoadIsland and SaveCommon. It
	/// decides which island's data every later save writes.
	/// </summary>
	private static MAP_TYPE s_MapType = MAP_TYPE.FIRST_MAP;
	// Objects whose saved values wait for the object to be made again.
	private static List<SaveDataModel_2.ObjectState> s_PendingObjects = new List<SaveDataModel_2.ObjectState>();

	/// <summary>
	/// Returns the same value as the public LoadFinishFlag field.
	/// </summary>
	public static bool GetLoadFinishFlag()
	{
		return LoadFinishFlag;
	}

	public static SaveDataModel_2 GetSaveData()
	{
		return s_SaveData;
	}

	#region Load

	/// <summary>
	/// Reads the save data into the game. mapNo names the island (MAP_TYPE), -1 the one last
	/// played; isFirst: the island is new and gets its default map.
	/// </summary>
	public static void Load(int mapNo, bool isFirst)
	{
		// The flag drops first, so if Parse throws (missing common or first-island text), Load
		// stops with the flag still false and Save keeps refusing to overwrite the stored data.
		LoadFinishFlag = false;
		// Objects left over from a previous island must not be matched against the island being
		// loaded.
		s_PendingObjects.Clear();

		Dictionary<string, string> texts;
		// A friend's island is read from the texts received for it. Neither the broken-data
		// restore nor PlayerPrefs is touched in that case.
		if (FriendIslandController.In() && FriendIslandController.IslandData != null)
		{
			FriendIslandPartialModel island = FriendIslandController.IslandData;
			texts = MakeTexts(island.common, island.island_1, island.island_2);
		}
		else
		{
			// This must run before the texts are read, so that a marked-broken save is first
			// replaced from the backup files.
			RestoreBrokenData();
			texts = ReadStoredTexts();
		}
		s_SaveData = Parse(texts);

		SaveDataModel_2.CommonData common = s_SaveData.m_commonData;
		// A negative mapNo such as -1 falls back to the island stored in systemData.
		s_MapType = (mapNo >= 0) ? (MAP_TYPE)mapNo : common.systemData.mapType;
		// The second island is asked for but there is no data for it.
		if (s_MapType == MAP_TYPE.SECOND_MAP && s_SaveData.m_secondIslandData == null)
		{
			if (FriendIslandController.In())
			{
				// A friend without a second island is shown their first one instead.
				s_MapType = MAP_TYPE.FIRST_MAP;
			}
			else
			{
				// On the player's own account a fresh second island is started, and isFirst forces
				// its default map.
				s_SaveData.m_secondIslandData = new SaveDataModel_2.SecondIslandData();
				isFirst = true;
			}
		}
		// The choice is written back so a later Load(-1, ...) and the next Save both point at this
		// island.
		common.systemData.mapType = s_MapType;
		PlayerController.sInstance.m_MapType = s_MapType;

		// Common data goes in first, then the island, then the explorer. LoadFinishFlag is set
		// only once all three have run without throwing.
		LoadCommon(common);
		LoadIsland(CurrentIsland(), isFirst);
		LoadExplorer(common);

		LoadFinishFlag = true;
	}

	/// <summary>
	/// Replaces the stored save data with the given texts (a restore from the server): the common
	/// data and the islands in order. A null island has no data.
	/// </summary>
	public static void WriteStringData(string common, List<string> islands)
	{
		// SetStored deletes a key for null or empty text. A list with one entry therefore removes
		// the stored second island, and a null list removes both.
		SetStored(PREFS_KEY_COMMON, common);
		SetStored(PREFS_KEY_ISLAND_1, (islands != null && islands.Count > 0) ? islands[0] : null);
		SetStored(PREFS_KEY_ISLAND_2, (islands != null && islands.Count > 1) ? islands[1] : null);
		// Clearing the mark stops the next Load from overwriting these freshly written texts with
		// the local backup.
		PlayerPrefs.DeleteKey(PREFS_KEY_BROKEN);
	}

	/// <summary>
	/// Merges the saved flower dictionary into the one the game counts in: the higher count and the
	/// further reward state of each flower.
	/// </summary>
	public static void StartUniteFlowerDictionarySaveData()
	{
		// Does nothing before a load, or when the save has no flower dictionary.
		if (s_SaveData == null || s_SaveData.m_commonData.flowerDictionary == null)
		{
			return;
		}
		Dictionary<ItemList, FlowerBedController.AchieveInfo> achieve = FlowerBedController.I.Achieve;
		foreach (KeyValuePair<ItemList, FlowerBedController.AchieveInfo> saved in s_SaveData.m_commonData.flowerDictionary)
		{
			if (saved.Value == null)
			{
				continue;
			}
			FlowerBedController.AchieveInfo info;
			// A flower known only to the save gets a new entry in the game's dictionary. Flowers
			// known only to the game stay untouched.
			if (!achieve.TryGetValue(saved.Key, out info))
			{
				info = new FlowerBedController.AchieveInfo();
				achieve.Add(saved.Key, info);
			}
			// For example, a game count of 3 and a saved count of 5 leave 5.
			info.totalCount = Math.Max(info.totalCount, saved.Value.totalCount);
			if (saved.Value.isAchieveClearedList == null)
			{
				continue;
			}
			// Only the indices present in both arrays are merged. Extra entries in either one keep
			// the game's value.
			for (int i = 0; i < info.isAchieveClearedList.Length && i < saved.Value.isAchieveClearedList.Length; i++)
			{
				info.isAchieveClearedList[i] = Math.Max(info.isAchieveClearedList[i], saved.Value.isAchieveClearedList[i]);
			}
		}
	}

	/// <summary>
	/// Empty texts are skipped, so a missing island_2 simply leaves m_secondIslandData null.
	/// Missing common or island_1 data throws InvalidDataException.
	/// </summary>
	private static SaveDataModel_2 Parse(Dictionary<string, string> texts)
	{
		SaveDataModel_2 data = new SaveDataModel_2();
		string text;
		if (texts.TryGetValue(KEY_COMMON, out text) && !string.IsNullOrEmpty(text))
		{
			data.m_commonData = JSONSerializer.Deserialize<SaveDataModel_2.CommonData>(text);
		}
		if (texts.TryGetValue(KEY_ISLAND_1, out text) && !string.IsNullOrEmpty(text))
		{
			data.m_firstIslandData = JSONSerializer.Deserialize<SaveDataModel_2.FirstIslandData>(text);
		}
		if (texts.TryGetValue(KEY_ISLAND_2, out text) && !string.IsNullOrEmpty(text))
		{
			data.m_secondIslandData = JSONSerializer.Deserialize<SaveDataModel_2.SecondIslandData>(text);
		}
		if (data.m_commonData == null || data.m_firstIslandData == null)
		{
			throw new InvalidDataException("The save data holds no common or first island data.");
		}
		// Defaults are filled in so LoadCommon and SaveCommon can use systemData and player
		// without null checks.
		if (data.m_commonData.systemData == null)
		{
			data.m_commonData.systemData = new SystemSaveModel();
		}
		if (data.m_commonData.player == null)
		{
			data.m_commonData.player = new SaveDataModel_2.PlayerData();
		}
		return data;
	}

	private static void LoadCommon(SaveDataModel_2.CommonData common)
	{
		PlayerController player = PlayerController.sInstance;
		SaveDataModel_2.PlayerData saved = common.player;
		// A saved id of 0 keeps the id the player already has.
		player.m_UserId = (saved.userId != 0) ? saved.userId : player.m_UserId;
		// The display copies (dummy and display fields) start equal to the real values.
		player.m_Money = player.m_DummyMoney = saved.money;
		player.m_Ruby = saved.ruby;
		player.m_CatCoin = player.m_DisplayCatCoin = saved.catCoin;
		// A saved level below 1 (for example 0 from an empty record) becomes 1.
		player.m_Level = player.m_DummyLevel = Math.Max(1, saved.level);
		player.m_Experience = player.m_DummyExperience = saved.experience;
		// The screen's gauge shows them from the start.
		UIController.UpdateDisplayExp();
		// When the save holds no item counts, the player's current counts are left as they are.
		if (saved.itemCount != null)
		{
			// The array is cleared before copying, so if the saved array is shorter (say 10
			// against 12), the last entries become 0; a longer one is cut off.
			Array.Clear(player.m_ItemCount, 0, player.m_ItemCount.Length);
			Array.Copy(saved.itemCount, player.m_ItemCount, Math.Min(saved.itemCount.Length, player.m_ItemCount.Length));
		}
		// Emptied every load. A duplicate item in the saved list ends with the last count.
		player.m_Box.Clear();
		if (saved.box != null)
		{
			foreach (SaveDataModel_2.ItemCount entry in saved.box)
			{
				player.m_Box[entry.item] = entry.count;
			}
		}
		player.m_ShopLineItemList = (saved.shopLineItems != null) ? new List<ItemList>(saved.shopLineItems) : new List<ItemList>();
		player.m_NewShopItemList = (saved.newShopItems != null) ? new List<ItemList>(saved.newShopItems) : new List<ItemList>();

		AchievementController.SetSaveData(common.achievement ?? new AchievementSaveData());
		EL_Singleton<ServerParamManager>.GetInstance().GetSaveData().m_lastBadgeVersion = common.lastBadgeVersion;

		if (common.controllers != null)
		{
			foreach (SaveDataModel_2.ComponentState state in common.controllers)
			{
				// The type is looked up by full name in this assembly only; an unknown name gives
				// null.
				Type type = GameType(state.type);
				// Only a controller currently present in the scene is restored. States whose type
				// or object is missing are skipped, but they stay in the list and are written back
				// by the next Save.
				UnityEngine.Object controller = (type != null) ? UnityEngine.Object.FindObjectOfType(type) : null;
				if (controller != null)
				{
					ApplyValues((Component)controller, state.values);
				}
			}
		}
	}

	// The explorer's cave and its dig, once the island stands.
	private static void LoadExplorer(SaveDataModel_2.CommonData common)
	{
		ExplorerController explorer = ExplorerController.sInstance;
		if (explorer != null && common.explorer != null)
		{
			ExplorerModel.BrokenInfo broken = common.explorer.broken ?? new ExplorerModel.BrokenInfo();
			long startTime;
			// An empty or unreadable start time leaves startTime at 0.
			long.TryParse(broken.extendStartTime, out startTime);
			explorer.SetSaveDataToBroken(startTime, broken.hasExtended);
			ExplorerModel.ExploringInfo exploring = common.explorer.exploring;
			if (exploring != null)
			{
				explorer.SetSaveDataToExploring(exploring.item, exploring.time, exploring.deliverables ?? new List<string>(), exploring.isExploring);
			}
		}
	}

	private static void LoadIsland(SaveDataModel_2.IslandDataBase island, bool isFirst)
	{
		PlayerController player = PlayerController.sInstance;
		MapController map = MapController.sInstance;
		// A missing map record is created so version and leave time can be read and written below.
		if (island.map == null)
		{
			island.map = new SaveDataModel_2.MapData();
		}
		// The map version is tied to the island: the second island uses SECOND_MAP_VERSION, the
		// first FIRST_MAP_VERSION.
		int currentVersion = (s_MapType == MAP_TYPE.SECOND_MAP) ? (int)MapController.SECOND_MAP_VERSION.CURRENT : (int)MapController.FIRST_MAP_VERSION.CURRENT;
		if (map != null)
		{
			// The map must be initialized for this island before LoadCells asks for its size and
			// cells.
			map.Initialize(s_MapType);
			// A new island, or saved cells that do not fit the current map, both fall back to the
			// default layout.
			if (isFirst || !LoadCells(map, island.map))
			{
				map.SetUpDefaultMap();
			}
			else if (s_MapType == MAP_TYPE.SECOND_MAP)
			{
				// Only the second island runs VersionUp, which is given the version the cells were
				// saved with.
				map.VersionUp((int)MapController.FIRST_MAP_VERSION.CURRENT, island.map.version);
			}
			map.SetLeaveTime(island.map.leaveTime);
			map.LoadMapObjectData(island.mapObject ?? new MapObjectModel());
		}
		// The record is marked as current whether or not a map controller exists.
		island.map.version = currentVersion;

		NyankoModel nyanko = island.nyanko ?? new NyankoModel();
		// The saved total is taken as is. The working count restarts at 0.
		player.m_AllCatCount = nyanko.total;
		player.m_WorkingCatCount = 0;
		if (CatController.sInstance != null)
		{
			CatController.Load(nyanko);
		}
		if (island.facilityCount != null)
		{
			// Unlike the item counts, the facility counts are not cleared first, so entries past
			// the saved length keep their current values.
			Array.Copy(island.facilityCount, player.m_FacilityCount, Math.Min(island.facilityCount.Length, player.m_FacilityCount.Length));
		}
		player.m_TurnObjectMapId = (island.turnObjectMapId != null) ? new List<Vector2Int>(island.turnObjectMapId) : new List<Vector2Int>();
		player.m_TurnTileCoord = (island.turnTileCoord != null) ? new List<Vector2Int>(island.turnTileCoord) : new List<Vector2Int>();

		if (island.extendBuildings != null)
		{
			foreach (ExtendBuildingObject building in UnityEngine.Object.FindObjectsOfType<ExtendBuildingObject>())
			{
				// Buildings are matched by GameObject name. One without a saved entry keeps its
				// state, and for duplicate names the first saved entry wins.
				SaveDataModel_2.ExtendBuildingData saved = island.extendBuildings.Find(b => b.name == building.name);
				if (saved != null)
				{
					building.SetSaveData(saved.startTime, saved.hasExtended);
				}
			}
		}

		SaveDataModel_2.FirstIslandData first = island as SaveDataModel_2.FirstIslandData;
		if (first != null)
		{
			// The static collections are replaced with copies, so the saved lists are not shared
			// with the managers.
			ExtendFieldManager.m_ExtendedFieldIds = new HashSet<string>(first.extendedFieldIds ?? new List<string>());
			ExtendFieldManager.m_ExtendingStartTimes = new Dictionary<string, long>(first.extendingStartTimes ?? new Dictionary<string, long>());
			LoadOrderCustomers(first);
		}
		SaveDataModel_2.SecondIslandData second = island as SaveDataModel_2.SecondIslandData;
		if (second != null)
		{
			// Defaults are filled in so later code always finds these infos on the second island.
			if (second.cruiseShipInfo == null)
			{
				second.cruiseShipInfo = new CruiseShipInfo();
			}
			if (second.catShopInfo == null)
			{
				second.catShopInfo = new CatShopInfo();
			}
			ExtendAreaManager.m_ExtendedAreaIds = new HashSet<int>(second.extendedAreaIds ?? new List<int>());
			if (CustomerBookManager.sInstance != null && second.customerBook != null)
			{
				CustomerBookManager.sInstance.LoadSaveData(second.customerBook);
				// The map made the book hidden; a book already shown stands on the island again.
				if (second.customerBook.isUnlocked)
				{
					CustomerBookManager.sInstance.ApperCustomerBook();
				}
			}
		}

		// A new island keeps no object states. Otherwise they wait in the queue until
		// ApplyPendingObjects finds their objects.
		if (!isFirst && island.objects != null)
		{
			s_PendingObjects.AddRange(island.objects);
			if (s_PendingObjects.Count > 0)
			{
				AutoSave.WatchPendingObjects();
			}
		}
	}

	// The customers come back into the shop line with their orders (an order changed since is
	// drawn anew), and the next ones keep their times.
	private static void LoadOrderCustomers(SaveDataModel_2.FirstIslandData first)
	{
		ShopLineManager line = ShopLineManager.sInstance;
		if (line == null || first.orderCustomers == null)
		{
			return;
		}
		// The order table is read from GameController; it must exist before the customers are
		// restored.
		OrderList.InnerClass[] orders = GameController.sInstance.m_OrderList.Param;
		foreach (SaveDataModel_2.OrderCustomerData saved in first.orderCustomers)
		{
			ulong hash;
			// A saved order counts only if its index is in range and the hash registered for that
			// order's OrderId equals the saved hash. For example, index 4 with a different hash is
			// restored with order -1.
			bool same = saved.orderId >= 0 && saved.orderId < orders.Length
				&& GameController.OrderHashList.TryGetValue(orders[saved.orderId].OrderId, out hash) && hash == saved.orderHash;
			// Every restored customer is placed at the tutorial spawn position, in saved order.
			line.SetVisitor(line.TutorialSpawnPos, same ? saved.orderId : -1, true, saved.looks, saved.presents, saved.isOnline);
		}
		// The wait times replace the line's list; null becomes an empty list.
		line.m_CatWaitTimeList = new List<long>(first.orderWaitTimes ?? new List<long>());
	}

	// The cells of a saved map of the size the map has now; false when there are none.
	private static bool LoadCells(MapController map, SaveDataModel_2.MapData data)
	{
		MapController.MapRect rect = map.GetCurMapSize();
		// The column count is maxColumn - minColumn, for example 12 - 2 = 10, the same rule
		// SaveCells uses.
		int columns = rect.maxColumn - rect.minColumn;
		int rows = rect.maxRow - rect.minRow;
		// Both origin and size must match, and both arrays must hold exactly columns × rows cells;
		// anything else gives false and a default map.
		if (data == null || data.columns != columns || data.rows != rows || data.minColumn != rect.minColumn || data.minRow != rect.minRow
			|| data.objectTypes == null || data.objectTypes.Length != columns * rows
			|| data.tileTypes == null || data.tileTypes.Length != columns * rows)
		{
			return false;
		}
		foreach (int y in map.GetRowIndices())
		{
			foreach (int x in map.GetColumnIndices())
			{
				// Cells are stored row by row. With minColumn 2, minRow 0 and 10 columns, cell (5,
				// 3) is index 3 × 10 + 3 = 33.
				int index = (y - rect.minRow) * columns + (x - rect.minColumn);
				MapGridController grid = map.GetMapGrid(x, y);
				grid.m_ObjectType = data.objectTypes[index];
				grid.m_TileType = data.tileTypes[index];
				// A missing or short extended array counts those cells as not extended.
				grid.m_IsExtended = data.extended != null && index < data.extended.Length && data.extended[index];
			}
		}
		return true;
	}

	/// <summary>
	/// Puts the saved values back into the objects made again so far; true while some wait still.
	/// </summary>
	public static bool ApplyPendingObjects()
	{
		// When nothing waits, or the game object is not there yet, nothing happens and the call
		// only reports whether entries remain.
		if (s_PendingObjects.Count == 0 || GameController.sInstance == null || GameController.sInstance.m_Game == null)
		{
			return s_PendingObjects.Count > 0;
		}
		Transform[] factories = SceneFactories();
		foreach (ObjectManager obj in GameController.sInstance.m_Game.GetComponentsInChildren<ObjectManager>(true))
		{
			// Uses the same filter as SaveIsland: only fixed objects and the scene factories ever
			// have saved states.
			if (!obj.IsFixed() && Array.IndexOf(factories, obj.transform) < 0)
			{
				continue;
			}
			// An object is matched by coordinate and name; the first matching entry is used, and
			// each object consumes at most one entry per call.
			int index = s_PendingObjects.FindIndex(o => o.coord == obj.m_Coord && o.name == obj.name);
			if (index < 0)
			{
				continue;
			}
			// Objects of one name below (a pen's animals) take the saved states of that path in turn.
			List<Component> applied = new List<Component>();
			// Each saved component is matched by type full name and by path below the object.
			foreach (SaveDataModel_2.ComponentState state in s_PendingObjects[index].components)
			{
				Type type = GameType(state.type);
				// Skipping components already filled lets several same-named children under one
				// path receive their saved states one after another.
				Component component = (type != null) ? Array.Find(obj.GetComponentsInChildren(type, true),
					c => PathBelow(obj.transform, c.transform) == (state.path ?? string.Empty) && !applied.Contains(c)) : null;
				if (component != null)
				{
					applied.Add(component);
					ApplyValues(component, state.values);
					// The saved active state is reapplied to the component's GameObject after its
					// values are in.
					component.gameObject.SetActive(!state.inactive);
				}
			}
			// A facility sets itself up again from its restored times (under construction or open).
			ProcessingFacilityManager facility = obj.GetComponent<ProcessingFacilityManager>();
			if (facility != null)
			{
				facility.StartSet();
			}
			// The cat tending a pen whose animals are still making goes back to it.
			DomesticAnimalManager pen = obj.GetComponent<DomesticAnimalManager>();
			// The cat is sent back only while some animal in the pen is still growing.
			if (pen != null && pen.IsAnyAnimalGrowing())
			{
				CatController.ResumeAnimal(pen.gameObject);
			}
			// The entry is removed so it is never applied twice. Unmatched entries stay for a
			// later call and for SaveIsland.
			s_PendingObjects.RemoveAt(index);
		}
		return s_PendingObjects.Count > 0;
	}

	#endregion

	#region Save

	/// <summary>
	/// Gathers the save data from the game and stores it. Nothing is saved before a load has
	/// finished, nor on a friend's island.
	/// </summary>
	public static void Save()
	{
		// This guard stops a failed or unfinished load, or a friend's data, from overwriting the
		// player's stored texts.
		if (!LoadFinishFlag || s_SaveData == null || FriendIslandController.In())
		{
			return;
		}
		// Both models are filled first; the three texts are written only afterwards.
		SaveCommon(s_SaveData.m_commonData);
		SaveIsland(CurrentIsland());
		SetStored(PREFS_KEY_COMMON, JSONSerializer.Serialize(s_SaveData.m_commonData));
		// The first island is always written, even while playing the second, using the data kept
		// from the load.
		SetStored(PREFS_KEY_ISLAND_1, JSONSerializer.Serialize(s_SaveData.m_firstIslandData));
		// With no second island its key is deleted rather than stored empty.
		SetStored(PREFS_KEY_ISLAND_2, (s_SaveData.m_secondIslandData != null) ? JSONSerializer.Serialize(s_SaveData.m_secondIslandData) : null);
	}

	private static void SaveCommon(SaveDataModel_2.CommonData common)
	{
		PlayerController player = PlayerController.sInstance;
		SaveDataModel_2.PlayerData saved = common.player;
		saved.userId = player.m_UserId;
		saved.money = player.m_Money;
		saved.ruby = player.m_Ruby;
		saved.catCoin = player.m_CatCoin;
		saved.level = player.m_Level;
		saved.experience = player.m_Experience;
		// Arrays and lists are copied so later changes in play do not alter the model until the
		// next Save.
		saved.itemCount = (int[])player.m_ItemCount.Clone();
		saved.box = new List<SaveDataModel_2.ItemCount>();
		foreach (KeyValuePair<ItemList, int> entry in player.m_Box)
		{
			saved.box.Add(new SaveDataModel_2.ItemCount { item = entry.Key, count = entry.Value });
		}
		saved.shopLineItems = new List<ItemList>(player.m_ShopLineItemList);
		saved.newShopItems = new List<ItemList>(player.m_NewShopItemList);

		common.systemData.mapType = s_MapType;
		// The save time comes from GameController.GetNowTime, the same clock the island timers
		// use.
		common.systemData.saveTime = GameController.GetNowTime();
		common.achievement = AchievementController.GetSaveData();
		common.lastBadgeVersion = EL_Singleton<ServerParamManager>.GetInstance().GetSaveData().m_lastBadgeVersion;
		// Copies the dictionary itself; the AchieveInfo entries inside are the same objects the
		// game holds.
		common.flowerDictionary = new Dictionary<ItemList, FlowerBedController.AchieveInfo>(FlowerBedController.I.Achieve);

		if (common.controllers == null)
		{
			common.controllers = new List<SaveDataModel_2.ComponentState>();
		}
		// Each controller's entry is replaced by its type's full name, so the list keeps one state
		// per controller type.
		SaveController(common.controllers, FishingController.sInstance, FISHING_VALUES);
		SaveController(common.controllers, FisheryController.sInstance, FISHERY_VALUES);
		SaveController(common.controllers, FisheryManager.sInstance, FISHERY_WORK_VALUES);

		ExplorerController explorer = ExplorerController.sInstance;
		if (explorer != null)
		{
			// A new explorer record is built on every save while the explorer exists. Otherwise
			// the loaded record is kept.
			common.explorer = new SaveDataModel_2.ExplorerData();
			common.explorer.broken = explorer.GetBrokenInfo();
			common.explorer.exploring = explorer.GetExploringInfo();
		}
	}

	// A controller on this island replaces its saved state; one elsewhere keeps it.
	private static void SaveController(List<SaveDataModel_2.ComponentState> states, MonoBehaviour controller, string[] names)
	{
		if (controller == null)
		{
			return;
		}
		string type = controller.GetType().FullName;
		// Removing before adding keeps exactly one entry per type.
		states.RemoveAll(s => s.type == type);
		// The empty path matches how LoadCommon applies these states: to the controller object
		// itself.
		states.Add(new SaveDataModel_2.ComponentState { path = string.Empty, type = type, values = CollectValues(controller, names) });
	}

	private static void SaveIsland(SaveDataModel_2.IslandDataBase island)
	{
		PlayerController player = PlayerController.sInstance;
		MapController map = MapController.sInstance;
		if (map != null)
		{
			// The leave time is refreshed before SaveCells reads it through GetLeaveTime.
			map.UpdateLeaveTime();
			island.map = SaveCells(map);
			island.mapObject = map.GetMapObjectData();
		}
		if (CatController.sInstance != null)
		{
			island.nyanko = CatController.CreateSaveData();
		}
		island.facilityCount = (int[])player.m_FacilityCount.Clone();
		island.turnObjectMapId = new List<Vector2Int>(player.m_TurnObjectMapId);
		island.turnTileCoord = new List<Vector2Int>(player.m_TurnTileCoord);

		// Rebuilt from the buildings in the scene, keyed by GameObject name as LoadIsland expects.
		island.extendBuildings = new List<SaveDataModel_2.ExtendBuildingData>();
		foreach (ExtendBuildingObject building in UnityEngine.Object.FindObjectsOfType<ExtendBuildingObject>())
		{
			island.extendBuildings.Add(new SaveDataModel_2.ExtendBuildingData { name = building.name, startTime = building.GetExtendStartTime(), hasExtended = building.HasExtended() });
		}

		island.field = new SaveDataModel_2.FieldData();
		island.objects = new List<SaveDataModel_2.ObjectState>();
		// Reset so an island without a game object saves empty lists and a timer whose isNothing
		// is true.
		island.timer = new IslandObjectTime();
		GameObject game = (GameController.sInstance != null) ? GameController.sInstance.m_Game : null;
		if (game != null)
		{
			Transform[] factories = SceneFactories();
			foreach (ObjectManager obj in game.GetComponentsInChildren<ObjectManager>(true))
			{
				// Only fixed objects and the two scene factories are kept, which is the same
				// filter ApplyPendingObjects uses.
				if (obj.IsFixed() || Array.IndexOf(factories, obj.transform) >= 0)
				{
					island.objects.Add(CollectObject(obj));
				}
			}
			foreach (FieldManager field in game.GetComponentsInChildren<FieldManager>(true))
			{
				ObjectManager obj = field.GetComponent<ObjectManager>();
				// The coordinates of fixed fields are recorded, along with the crop of every field
				// that is growing one.
				if (obj != null && obj.IsFixed())
				{
					island.field.coords.Add(obj.m_Coord);
				}
				if (field.m_GrowItem != ItemList.NONE)
				{
					island.field.crops.Add((int)field.m_GrowItem);
				}
			}
			// Replaces the empty timer with the latest end times found among the island's objects.
			island.timer = CollectTimes(game);
		}
		if (s_PendingObjects.Count > 0)
		{
			// Objects not made again yet keep their saved values.
			island.objects.AddRange(s_PendingObjects);
		}

		SaveDataModel_2.FirstIslandData first = island as SaveDataModel_2.FirstIslandData;
		if (first != null)
		{
			first.extendedFieldIds = new List<string>(ExtendFieldManager.m_ExtendedFieldIds);
			first.extendingStartTimes = new Dictionary<string, long>(ExtendFieldManager.m_ExtendingStartTimes);
			SaveOrderCustomers(first);
		}
		SaveDataModel_2.SecondIslandData second = island as SaveDataModel_2.SecondIslandData;
		if (second != null)
		{
			second.extendedAreaIds = new List<int>(ExtendAreaManager.m_ExtendedAreaIds);
			if (CustomerBookManager.sInstance != null)
			{
				second.customerBook = CustomerBookManager.sInstance.CreateSaveData();
			}
		}
	}

	private static void SaveOrderCustomers(SaveDataModel_2.FirstIslandData first)
	{
		ShopLineManager line = ShopLineManager.sInstance;
		if (line == null)
		{
			return;
		}
		// An order index outside the table is saved with hash 0, and LoadOrderCustomers rejects it
		// by range anyway.
		OrderList.InnerClass[] orders = GameController.sInstance.m_OrderList.Param;
		first.orderCustomers = new List<SaveDataModel_2.OrderCustomerData>();
		foreach (OrderIsland1CatManager cat in line.m_VisitCats)
		{
			first.orderCustomers.Add(new SaveDataModel_2.OrderCustomerData
			{
				orderId = cat.m_OrderId,
				orderHash = (cat.m_OrderId >= 0 && cat.m_OrderId < orders.Length) ? Island1OrderUtil.GenerateOrderHash(orders[cat.m_OrderId]) : 0UL,
				looks = cat.m_CatLooks,
				presents = cat.m_SpecialItemList,
				isOnline = cat.m_IsOnline,
			});
		}
		// The wait times of the customers still to come are copied as they stand.
		first.orderWaitTimes = new List<long>(line.m_CatWaitTimeList);
	}

	private static SaveDataModel_2.MapData SaveCells(MapController map)
	{
		MapController.MapRect rect = map.GetCurMapSize();
		SaveDataModel_2.MapData data = new SaveDataModel_2.MapData();
		// The version written is always the current one for this island.
		data.version = (s_MapType == MAP_TYPE.SECOND_MAP) ? (int)MapController.SECOND_MAP_VERSION.CURRENT : (int)MapController.FIRST_MAP_VERSION.CURRENT;
		data.leaveTime = map.GetLeaveTime();
		data.minColumn = rect.minColumn;
		data.minRow = rect.minRow;
		data.columns = rect.maxColumn - rect.minColumn;
		data.rows = rect.maxRow - rect.minRow;
		// All three arrays share the same row-by-row index used by LoadCells and GetObjectList.
		data.objectTypes = new int[data.columns * data.rows];
		data.tileTypes = new int[data.columns * data.rows];
		data.extended = new bool[data.columns * data.rows];
		foreach (int y in map.GetRowIndices())
		{
			foreach (int x in map.GetColumnIndices())
			{
				int index = (y - rect.minRow) * data.columns + (x - rect.minColumn);
				MapGridController grid = map.GetMapGrid(x, y);
				// A missing cell keeps the array defaults: object and tile 0, not extended.
				if (grid == null)
				{
					continue;
				}
				data.objectTypes[index] = grid.m_ObjectType;
				data.tileTypes[index] = grid.m_TileType;
				data.extended[index] = grid.m_IsExtended;
			}
		}
		return data;
	}

	// The factories that stand in the scene off the map grid (the bait and scoop factories); they
	// are kept with the objects placed on the map.
	private static Transform[] SceneFactories()
	{
		// Compared against object transforms with Array.IndexOf by SaveIsland and
		// ApplyPendingObjects.
		return new[] { FishingController.GetBaitFactory(), ExplorerController.GetScoopFactory() };
	}

	private static SaveDataModel_2.ObjectState CollectObject(ObjectManager obj)
	{
		SaveDataModel_2.ObjectState state = new SaveDataModel_2.ObjectState();
		state.name = obj.name;
		state.coord = obj.m_Coord;
		foreach (MonoBehaviour component in obj.GetComponentsInChildren<MonoBehaviour>(true))
		{
			// Only this game's own scripts are saved. The ObjectManager is left out because its
			// name and coordinate are stored on the state itself.
			if (component is ObjectManager || component.GetType().Assembly != typeof(SaveDataManager).Assembly)
			{
				continue;
			}
			string values = CollectValues(component);
			// "{}" means the component has no public state fields, so it is left out.
			if (values == "{}")
			{
				continue;
			}
			// The path is relative to the object, and it is empty when the component sits on the
			// object itself.
			state.components.Add(new SaveDataModel_2.ComponentState { path = PathBelow(obj.transform, component.transform), type = component.GetType().FullName, values = values, inactive = !component.gameObject.activeSelf });
		}
		return state;
	}

	private static IslandObjectTime CollectTimes(GameObject game)
	{
		IslandObjectTime times = new IslandObjectTime();
		foreach (FieldManager field in game.GetComponentsInChildren<FieldManager>(true))
		{
			int remaining = field.GetRemainingTime();
			if (remaining > 0)
			{
				// Only the latest end among all growing fields is kept.
				times.cropLongTime = Math.Max(times.cropLongTime, GameController.GetAfterTime((long)remaining));
			}
		}
		foreach (TreeManager tree in game.GetComponentsInChildren<TreeManager>(true))
		{
			// Only trees in Step2 or Step3 count. For example, planted at T with a 120 s grow
			// time, the end is T + 1,200,000,000 ticks.
			if (tree.m_State == TreeManager.TreeState.Step2 || tree.m_State == TreeManager.TreeState.Step3)
			{
				times.treeLongTime = Math.Max(times.treeLongTime, tree.m_PlantTime + (long)(tree.m_GrowTime * TICKS_PER_SECOND));
			}
		}
		foreach (AnimalManager animal in game.GetComponentsInChildren<AnimalManager>(true))
		{
			// Only animals in the WAITING state with a known product count. The end is the feed
			// time plus the product's WaitTime in ticks.
			ItemListParam.InnerClass product = (animal.m_State == AnimalManager.AnimalState.WAITING) ? GameController.GetItemParam(animal.Product) : null;
			if (product != null)
			{
				times.animalLongTime = Math.Max(times.animalLongTime, animal.m_FeedTime + (long)(product.WaitTime * TICKS_PER_SECOND));
			}
		}
		foreach (ProcessingFacilityManager facility in game.GetComponentsInChildren<ProcessingFacilityManager>(true))
		{
			int remaining = facility.GetRemainingTime();
			if (remaining > 0)
			{
				times.facilityLongTime = Math.Max(times.facilityLongTime, GameController.GetAfterTime((long)remaining));
			}
			// Construction time is kept per facility rather than as a maximum.
			int building = facility.GetBuildingRemainingTime();
			if (building > 0)
			{
				times.buildingTimeList.Add(GameController.GetAfterTime((long)building));
			}
		}
		// isNothing is true only when every time is 0 and no building entry exists.
		times.isNothing = times.cropLongTime == 0 && times.animalLongTime == 0 && times.treeLongTime == 0
			&& times.facilityLongTime == 0 && times.buildingTimeList.Count == 0;
		return times;
	}

	#endregion

	#region Values of components

	// The component's public fields that hold plain values (numbers, text, enums, cells, lists and
	// tables of them, and the game's own data classes made of those), as a JSON object; only the
	// named ones when names are given.
	private static string CollectValues(Component component, string[] names = null)
	{
		// Holds one property per chosen field, and stays an empty object when none qualify.
		JObject values = new JObject();
		foreach (FieldInfo field in StateFields(component.GetType()))
		{
			// With names given, any field not listed is skipped. Without names, every state field
			// is saved.
			if (names != null && Array.IndexOf(names, field.Name) < 0)
			{
				continue;
			}
			object value = field.GetValue(component);
			// Each value goes through JSONSerializer and is parsed back, so it nests as real JSON
			// rather than as a quoted string; null becomes a JSON null.
			values[field.Name] = (value != null) ? JToken.Parse(JSONSerializer.Serialize(value)) : JValue.CreateNull();
		}
		// Written compactly, which is why an object with no fields comes out as exactly "{}".
		return values.ToString(Newtonsoft.Json.Formatting.None);
	}

	private static void ApplyValues(Component component, string json)
	{
		// A null or empty text leaves the component unchanged.
		if (string.IsNullOrEmpty(json))
		{
			return;
		}
		JObject values = JObject.Parse(json);
		foreach (FieldInfo field in StateFields(component.GetType()))
		{
			JToken token;
			// Fields missing from the JSON keep their current values, so a state saved by an older
			// layout still applies to the fields it has.
			if (!values.TryGetValue(field.Name, out token))
			{
				continue;
			}
			// One field that fails to convert is logged and skipped; the remaining fields are
			// still restored.
			try
			{
				field.SetValue(component, JSONSerializer.Deserialize(token.ToString(Newtonsoft.Json.Formatting.None), field.FieldType));
			}
			catch (Exception e)
			{
				Debug.LogWarning("SaveDataManager: " + component.GetType().Name + "." + field.Name + " not restored: " + e.Message);
			}
		}
	}

	private static List<FieldInfo> StateFields(Type type)
	{
		List<FieldInfo> fields = new List<FieldInfo>();
		// Walks up the base types while they belong to this assembly, so fields of Unity's own
		// base classes are never included.
		for (Type t = type; t != null && t.Assembly == typeof(SaveDataManager).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				// Only public instance fields count, excluding [NonSerialized] and readonly ones,
				// and only those whose type IsStateType accepts.
				if (!field.IsNotSerialized && !field.IsInitOnly && IsStateType(field.FieldType, 0))
				{
					fields.Add(field);
				}
			}
		}
		return fields;
	}

	private static bool IsStateType(Type type, int depth)
	{
		// This limits nesting. A field of type List<Foo> checks Foo at depth 1 and Foo's fields at
		// depth 2, so deeper structures and self-referencing classes are rejected.
		if (depth > 4)
		{
			return false;
		}
		// Primitives include bool, int, long and float; Vector2Int is the only Unity struct
		// accepted.
		if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Vector2Int))
		{
			return true;
		}
		if (type.IsArray)
		{
			// Only one-dimensional arrays are allowed, for example int[] but not int[,].
			return type.GetArrayRank() == 1 && IsStateType(type.GetElementType(), depth + 1);
		}
		if (type.IsGenericType)
		{
			Type definition = type.GetGenericTypeDefinition();
			Type[] arguments = type.GetGenericArguments();
			// Lists and hash sets are allowed when their element type is.
			if (definition == typeof(List<>) || definition == typeof(HashSet<>))
			{
				return IsStateType(arguments[0], depth + 1);
			}
			if (definition == typeof(Dictionary<,>))
			{
				// Dictionary keys must be string, int or an enum, and the value type must itself
				// be a state type.
				return (arguments[0] == typeof(string) || arguments[0].IsEnum || arguments[0] == typeof(int)) && IsStateType(arguments[1], depth + 1);
			}
			return false;
		}
		// The game's own data classes whose values are all plain, not its components.
		if (!type.IsClass || type.IsAbstract || type.Assembly != typeof(SaveDataManager).Assembly
			|| typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
			|| type.GetConstructor(Type.EmptyTypes) == null)
		{
			// Also rejects interfaces, structs other than Vector2Int, classes from other
			// assemblies, Unity objects, delegates and classes without a parameterless
			// constructor.
			return false;
		}
		// Unlike StateFields, this walks every base class, and it checks private [SerializeField]
		// fields too.
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool serialized = field.IsPublic || Attribute.IsDefined(field, typeof(SerializeField));
				if (serialized && !field.IsNotSerialized && !IsStateType(field.FieldType, depth + 1))
				{
					return false;
				}
			}
		}
		return true;
	}

	private static Type GameType(string name)
	{
		// Returns null for an empty name or a type not defined in this assembly.
		return string.IsNullOrEmpty(name) ? null : typeof(SaveDataManager).Assembly.GetType(name);
	}

	private static string PathBelow(Transform root, Transform target)
	{
		string path = string.Empty;
		// Climbs from the target up to the root, excluding the root's own name.
		for (Transform t = target; t != null && t != root; t = t.parent)
		{
			// Names are joined with "/", so root → Pen → Animal gives "Pen/Animal", and the root
			// itself gives "".
			path = (path.Length == 0) ? t.name : t.name + "/" + path;
		}
		return path;
	}

	#endregion

	#region The islands' data

	private static SaveDataModel_2.IslandDataBase CurrentIsland()
	{
		// Requires a finished Parse. Load guarantees second-island data exists whenever s_MapType
		// is SECOND_MAP.
		return (s_MapType == MAP_TYPE.SECOND_MAP) ? (SaveDataModel_2.IslandDataBase)s_SaveData.m_secondIslandData : s_SaveData.m_firstIslandData;
	}

	private static SaveDataModel_2.IslandDataBase Island(MAP_TYPE type)
	{
		// Before any load there is no data. The second island can also be null when it was never
		// started.
		if (s_SaveData == null)
		{
			return null;
		}
		return (type == MAP_TYPE.SECOND_MAP) ? (SaveDataModel_2.IslandDataBase)s_SaveData.m_secondIslandData : s_SaveData.m_firstIslandData;
	}

	/// <summary>When the work of the island ends, as last saved; null when it has no data.</summary>
	public static IslandObjectTime GetTimerList(MAP_TYPE type)
	{
		// The timer is the one written by the last SaveIsland for that island, or the one read by
		// Load.
		SaveDataModel_2.IslandDataBase island = Island(type);
		return (island != null) ? island.timer : null;
	}

	/// <summary>The objects standing on the island, by the cell they hang from (item ids); null when it has no data.</summary>
	public static Dictionary<Vector2Int, int> GetObjectList(MAP_TYPE type)
	{
		SaveDataModel_2.IslandDataBase island = Island(type);
		// Returns null when there is no map record or no cell array.
		if (island == null || island.map == null || island.map.objectTypes == null)
		{
			return null;
		}
		SaveDataModel_2.MapData map = island.map;
		Dictionary<Vector2Int, int> objects = new Dictionary<Vector2Int, int>();
		// A map with 0 columns yields an empty dictionary.
		for (int i = 0; i < map.objectTypes.Length && map.columns > 0; i++)
		{
			// Negative object types are skipped.
			if (map.objectTypes[i] >= 0)
			{
				// This inverts the row-by-row index: with 10 columns, minColumn 2 and minRow 0,
				// index 33 gives (5, 3).
				objects[new Vector2Int(map.minColumn + i % map.columns, map.minRow + i / map.columns)] = map.objectTypes[i];
			}
		}
		return objects;
	}

	/// <summary>The crops growing on the island's fields (item ids); empty when it has none.</summary>
	public static List<int> GetCropList(MAP_TYPE type)
	{
		SaveDataModel_2.IslandDataBase island = Island(type);
		// Always returns a new list, so callers cannot change the saved crops through it.
		return (island != null && island.field != null && island.field.crops != null) ? new List<int>(island.field.crops) : new List<int>();
	}

	#endregion

	#region Stored texts and backups

	/// <summary>The stored texts by name (common, island_1, island_2), as they are backed up.</summary>
	public static Dictionary<string, string> GetAllSaveData()
	{
		// Keys that were never stored appear as empty strings.
		return ReadStoredTexts();
	}

	/// <summary>
	/// Sends the texts to the server's backup; onFinished is told whether it was kept. isPause: the
	/// app goes to the background, so the texts are copied to the local backup as well.
	/// </summary>
	public static void Backup(Dictionary<string, string> data, Action<bool> onFinished, bool isPause)
	{
		// A friend's island or null data reports failure at once, without writing anything.
		if (FriendIslandController.In() || data == null)
		{
			if (onFinished != null)
			{
				onFinished(false);
			}
			return;
		}
		// The local copy is written before the request is sent, so it exists whatever the
		// request's outcome.
		if (isPause)
		{
			BackupToLocalData(data);
		}
		string common;
		string island1;
		string island2;
		// Missing texts are posted as empty strings.
		data.TryGetValue(KEY_COMMON, out common);
		data.TryGetValue(KEY_ISLAND_1, out island1);
		data.TryGetValue(KEY_ISLAND_2, out island2);
		Singleton<HTTPRequest2>.I.RequestAPI<EmptyModel>(API_BACKUP, HTTP.MakePostParams2(new string[]
		{
			KEY_COMMON, common ?? string.Empty,
			KEY_ISLAND_1, island1 ?? string.Empty,
			KEY_ISLAND_2, island2 ?? string.Empty,
		}), delegate(EmptyModel result)
		{
			// The success callback reports true.
			if (onFinished != null)
			{
				onFinished(true);
			}
		}, delegate
		{
			// The failure callback reports false.
			if (onFinished != null)
			{
				onFinished(false);
			}
		}, null, false);
	}

	/// <summary>
	/// Copies the texts into the backup folder; a later failed load starts from them.
	/// </summary>
	public static void BackupToLocalData(Dictionary<string, string> data)
	{
		if (FriendIslandController.In() || data == null)
		{
			return;
		}
		string common;
		// Without common data nothing is written, and any existing backup files stay as they are.
		if (!data.TryGetValue(KEY_COMMON, out common) || string.IsNullOrEmpty(common))
		{
			return;
		}
		string folder = Path.Combine(Application.persistentDataPath, BACKUP_FOLDER);
		// Does nothing when the folder already exists.
		Directory.CreateDirectory(folder);
		foreach (string key in new string[] { KEY_COMMON, KEY_ISLAND_1, KEY_ISLAND_2 })
		{
			string text;
			string file = Path.Combine(folder, key + ".json");
			// Each file is overwritten with the current text.
			if (data.TryGetValue(key, out text) && !string.IsNullOrEmpty(text))
			{
				File.WriteAllText(file, text);
			}
			else if (File.Exists(file))
			{
				// An island with no text has its file deleted, so a restore cannot bring back an
				// island that no longer exists.
				File.Delete(file);
			}
		}
	}

	/// <summary>
	/// Marks the stored data as broken (its load failed): the next load starts from the local
	/// backup.
	/// </summary>
	public static void SetDirty()
	{
		PlayerPrefs.SetInt(PREFS_KEY_BROKEN, 1);
		// Written to disk at once, so the mark survives even if the app stops before Unity next
		// saves PlayerPrefs.
		PlayerPrefs.Save();
	}

	private static void RestoreBrokenData()
	{
		// Runs only when SetDirty has marked the stored data.
		if (PlayerPrefs.GetInt(PREFS_KEY_BROKEN, 0) == 0)
		{
			return;
		}
		// The mark is cleared first, so a missing backup does not trigger another attempt on every
		// load.
		PlayerPrefs.DeleteKey(PREFS_KEY_BROKEN);
		string folder = Path.Combine(Application.persistentDataPath, BACKUP_FOLDER);
		string commonFile = Path.Combine(folder, KEY_COMMON + ".json");
		// Without a common backup file the broken texts stay in place and are read as they are.
		if (!File.Exists(commonFile))
		{
			Debug.LogWarning("SaveDataManager: the save data is broken and there is no backup");
			return;
		}
		List<string> islands = new List<string>();
		foreach (string key in new string[] { KEY_ISLAND_1, KEY_ISLAND_2 })
		{
			string file = Path.Combine(folder, key + ".json");
			// Missing island files become null, and WriteStringData then deletes those keys.
			islands.Add(File.Exists(file) ? File.ReadAllText(file) : null);
		}
		// WriteStringData also clears the mark again.
		WriteStringData(File.ReadAllText(commonFile), islands);
		Debug.Log("SaveDataManager: the save data was restored from the backup");
	}

	private static Dictionary<string, string> ReadStoredTexts()
	{
		// An absent key reads as an empty string, which Parse treats as having no data.
		return MakeTexts(PlayerPrefs.GetString(PREFS_KEY_COMMON, string.Empty),
			PlayerPrefs.GetString(PREFS_KEY_ISLAND_1, string.Empty),
			PlayerPrefs.GetString(PREFS_KEY_ISLAND_2, string.Empty));
	}

	private static Dictionary<string, string> MakeTexts(string common, string island1, string island2)
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		// Null becomes an empty string, so Parse only ever has to check IsNullOrEmpty.
		texts[KEY_COMMON] = common ?? string.Empty;
		texts[KEY_ISLAND_1] = island1 ?? string.Empty;
		texts[KEY_ISLAND_2] = island2 ?? string.Empty;
		return texts;
	}

	private static void SetStored(string key, string text)
	{
		// An empty text deletes the key, so a stored empty string never exists.
		if (string.IsNullOrEmpty(text))
		{
			PlayerPrefs.DeleteKey(key);
		}
		else
		{
			PlayerPrefs.SetString(key, text);
		}
	}

	#endregion
}
