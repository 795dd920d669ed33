using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's state: coins (money), rubies, cat coins, level and experience (through the level
/// table), items and their counts, the box of stored decorations, the shop's lines and new marks,
/// cats, facility slots, turned objects and the island being played. The dummy values are what
/// the screen shows; they follow the real ones as the coins and stars fly in.
/// The save data reads and writes the public fields.
/// </summary>
public class PlayerController : MonoBehaviour
{
	private const int START_LEVEL = 1;
	/// <summary>Queue slots a processing facility starts with, and the most it can have.</summary>
	private const int DEFAULT_FACILITY_COUNT = 2;
	private const int MAX_FACILITY_COUNT = 9;
	/// <summary>Cats every island allows before the level table adds any.</summary>
	private const int BASE_WORKER_COUNT = 3;
	/// <summary>Level table rows from here count only once the second island is unlocked.</summary>
	private const int SECOND_ISLAND_LEVEL_ROW = 100;

	private static PlayerController s_Instance = null;

	public int m_UserId = 0;
	public MAP_TYPE m_MapType = MAP_TYPE.FIRST_MAP;

	public int m_Money = 0;
	public int m_Ruby = 0;
	public int m_CatCoin = 0;
	public int m_Level = START_LEVEL;
	/// <summary>Experience gained within the current level.</summary>
	public int m_Experience = 0;

	public int m_DummyMoney = 0;
	public int m_DisplayCatCoin = 0;
	public int m_DummyLevel = START_LEVEL;
	public int m_DummyExperience = 0;

	/// <summary>Count of every item, by its ItemList value.</summary>
	public int[] m_ItemCount = new int[ItemCountLength()];
	/// <summary>Decorations put away, with how many of each.</summary>
	public Dictionary<ItemList, int> m_Box = new Dictionary<ItemList, int>();
	/// <summary>Items the shop lines up.</summary>
	public List<ItemList> m_ShopLineItemList = new List<ItemList>();
	/// <summary>Items the shop marks as new until the player looks at them.</summary>
	public List<ItemList> m_NewShopItemList = new List<ItemList>();
	/// <summary>Queue slots of each processing facility, by facility id.</summary>
	public int[] m_FacilityCount = NewFacilityCount();

	/// <summary>Cats of this island, and how many of them are at work.</summary>
	public int m_AllCatCount = 0;
	public int m_WorkingCatCount = 0;

	/// <summary>Cells of the turned objects, and of the turned floor tiles.</summary>
	public List<Vector2Int> m_TurnObjectMapId = new List<Vector2Int>();
	public List<Vector2Int> m_TurnTileCoord = new List<Vector2Int>();

	private bool m_LvUpFlag = false;

	/// <summary>Items that share one picture in several colours (GameController.ColorVariationDeco).</summary>
	private static readonly ItemList[][] s_ColorVariations = {
		new ItemList[] { ItemList.WHITESTOOL, ItemList.BLACKSTOOL, ItemList.BROWNSTOOL, ItemList.REDSTOOL, ItemList.YELLOWSTOOL, ItemList.BLUESTOOL },
		new ItemList[] { ItemList.WHITETILE, ItemList.PINKTILE, ItemList.SAKURATILE, ItemList.REDTILE, ItemList.BROWNTILE, ItemList.YELLOWTILE, ItemList.ORANGETILE, ItemList.BLUETILE, ItemList.PURPLETILE, ItemList.LIGHTBLUETILE, ItemList.MINTTILE, ItemList.WHITETILE2, ItemList.BLACKTILE },
		new ItemList[] { ItemList.WHITEBENCH, ItemList.BLACKBENCH, ItemList.BROWNBENCH, ItemList.REDBENCH, ItemList.YELLOWBENCH, ItemList.BLUEBENCH },
		new ItemList[] { ItemList.CHAIRWHITE, ItemList.CHAIRBLACK, ItemList.CHAIRBROWN, ItemList.CHAIRRED, ItemList.CHAIRYELLOW, ItemList.CHAIRBLUE },
		new ItemList[] { ItemList.PINWHEELYELLOW, ItemList.PINWHEELORANGE, ItemList.PINWHEELRED, ItemList.PINWHEELPINK, ItemList.PINWHEELLIGHTPINK, ItemList.PINWHEELPURPLE, ItemList.PINWHEELBLUE, ItemList.PINWHEELLIGHTBLUE, ItemList.PINWHEELGREEN, ItemList.PINWHEELWHITE },
		new ItemList[] { ItemList.TABLEBROWN, ItemList.TABLEWHITE, ItemList.TABLEDARKBROWN, ItemList.TABLERED, ItemList.TABLEYELLOW, ItemList.TABLELIGHTBLUE },
		new ItemList[] { ItemList.PARKFENCEPINK, ItemList.PARKFENCERED, ItemList.PARKFENCEPURPLE, ItemList.PARKFENCEBLUE, ItemList.PARKFENCEGREEN, ItemList.PARKFENCEWHITE },
		new ItemList[] { ItemList.HEARTFENCE, ItemList.HEARTFENCEHOTPINK, ItemList.HEARTFENCEDEEPPINK, ItemList.HEARTFENCEORANGE, ItemList.HEARTFENCEBROWN, ItemList.HEARTFENCEDARKBROWN },
		new ItemList[] { ItemList.SNOOPYSNOWMANPINK, ItemList.SNOOPYSNOWMANBLUE, ItemList.SNOOPYSNOWMANPURPLE },
		new ItemList[] { ItemList.WOODFENCE, ItemList.PINKFENCE, ItemList.BLACKFENCE, ItemList.BROWNFENCE, ItemList.YELLOWFENCE, ItemList.REDFENCE, ItemList.BLUEFENCE, ItemList.PURPLEFENCE, ItemList.DARKBLUEFENCE, ItemList.GREENFENCE, ItemList.ORANGEFENCE },
		new ItemList[] { ItemList.IRONFENCEWHITE, ItemList.IRONFENCEPINK, ItemList.IRONFENCEBLACK },
		new ItemList[] { ItemList.GOTHICFENCEWHITE, ItemList.GOTHICFENCEPINK, ItemList.GOTHICFENCEBROWN, ItemList.GOTHICFENCEDDARKBROWN },
		new ItemList[] { ItemList.MOSAICTILE1, ItemList.MOSAICTILE2, ItemList.MOSAICTILE3, ItemList.MOSAICTILE4, ItemList.MOSAICTILE5, ItemList.MOSAICTILE6, ItemList.MOSAICTILE7 },
		new ItemList[] { ItemList.STUFFEDNYANKORED, ItemList.STUFFEDNYANKOPINK, ItemList.STUFFEDNYANKOBLUE, ItemList.STUFFEDNYANKOPURPLE },
		new ItemList[] { ItemList.TIREPINK, ItemList.TIRERED, ItemList.TIREYELLOW, ItemList.TIREBLUE },
		new ItemList[] { ItemList.JAPANESETILE, ItemList.JAPANESETILEGRAY, ItemList.JAPANESETILEBEIGE, ItemList.JAPANESETILEGREEN },
		new ItemList[] { ItemList.BALLTOSSGAMEWHITE, ItemList.BALLTOSSGAMERED, ItemList.BALLTOSSGAMEYELLOW, ItemList.BALLTOSSGAMEBLUE },
	};

	/// <summary>The scene's player, made on first use where no scene holds one.</summary>
	public static PlayerController sInstance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameObject("PlayerController").AddComponent<PlayerController>();
			}
			return s_Instance;
		}
	}

	public static PlayerController I
	{
		get { return sInstance; }
	}

	void Awake()
	{
		if (s_Instance == null)
		{
			s_Instance = this;
		}
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	private static int ItemCountLength()
	{
		return Enum.GetValues(typeof(ItemList)).Cast<int>().Max() + 1;
	}

	private static int[] NewFacilityCount()
	{
		int[] counts = new int[Enum.GetValues(typeof(FACILITY_ID)).Cast<int>().Max() + 1];
		for (int i = 0; i < counts.Length; i++)
		{
			counts[i] = DEFAULT_FACILITY_COUNT;
		}
		return counts;
	}

	#region Island

	public MAP_TYPE GetMapType()
	{
		return m_MapType;
	}

	public bool IsFirstMap()
	{
		return m_MapType == MAP_TYPE.FIRST_MAP;
	}

	public bool IsSecondMap()
	{
		return m_MapType == MAP_TYPE.SECOND_MAP;
	}

	/// <summary>The second island has been opened: the player is on it or it has its save data.</summary>
	public bool IsSecondMapOpened()
	{
		if (IsSecondMap())
		{
			return true;
		}
		SaveDataModel_2 saveData = SaveDataManager.GetSaveData();
		return saveData != null && saveData.m_secondIslandData != null;
	}

	public static int GetUserId()
	{
		return sInstance.m_UserId;
	}

	/// <summary>Asks the device for a push registration; the device answers NativeReceiver.setGCMRegistrationId.</summary>
	public static void SetRemoteNotification()
	{
		if (!Property.release)
		{
			return;
		}
		AndroidJavaClass plugin = new AndroidJavaClass(Property.BundleIdentifier + ".NotificationHelper");
		plugin.CallStatic("registerRemoteNotification", PrefsAccessor.GetUsePush());
	}

	#endregion

	#region Money, rubies and cat coins

	public static int GetMoney()
	{
		return sInstance.m_Money;
	}

	/// <summary>True when the money can change by money without going below zero.</summary>
	public static bool CheckCoin(int money)
	{
		return sInstance.m_Money + (long)money >= 0;
	}

	/// <summary>Changes the money; fails, changing nothing, when there is not enough. withDisplay moves
	/// the shown money too.</summary>
	public static bool AddMoney(int money, bool withDisplay = false)
	{
		if (!CheckCoin(money))
		{
			return false;
		}
		sInstance.m_Money = (int)Math.Min(int.MaxValue, (long)sInstance.m_Money + money);
		if (withDisplay)
		{
			AddDummyMoney(money, true);
		}
		return true;
	}

	/// <summary>Moves the shown money; limited, it stays between zero and the real money.</summary>
	public static void AddDummyMoney(int money, bool limited)
	{
		long shown = (long)sInstance.m_DummyMoney + money;
		if (limited)
		{
			shown = Math.Min(shown, sInstance.m_Money);
		}
		sInstance.m_DummyMoney = (int)Math.Max(0, Math.Min(int.MaxValue, shown));
	}

	public static int GetRuby()
	{
		return sInstance.m_Ruby;
	}

	public static int GetCatCoin()
	{
		return sInstance.m_CatCoin;
	}

	public static bool CheckCatCoin(int catCoin)
	{
		return sInstance.m_CatCoin + (long)catCoin >= 0;
	}

	/// <summary>Changes the cat coins for reason (what they were got or paid for); fails when there
	/// are not enough.</summary>
	public static bool AddCatCoin(int catCoin, string reason)
	{
		if (!CheckCatCoin(catCoin))
		{
			return false;
		}
		sInstance.m_CatCoin = (int)Math.Min(int.MaxValue, (long)sInstance.m_CatCoin + catCoin);
		if (!Property.release)
		{
			Debug.Log("CatCoin " + catCoin + " (" + reason + ") -> " + sInstance.m_CatCoin);
		}
		return true;
	}

	public static bool SubCatCoin(int catCoin, string reason)
	{
		return AddCatCoin(-catCoin, reason);
	}

	/// <summary>Moves the shown cat coins; limited, they stay between zero and the real ones.</summary>
	public static void AddDisplayCatCoin(int catCoin, bool limited)
	{
		long shown = (long)sInstance.m_DisplayCatCoin + catCoin;
		if (limited)
		{
			shown = Math.Min(shown, sInstance.m_CatCoin);
		}
		sInstance.m_DisplayCatCoin = (int)Math.Max(0, Math.Min(int.MaxValue, shown));
	}

	#endregion

	#region Level and experience

	public static int GetLevel()
	{
		return sInstance.m_Level;
	}

	public static int GetExperience()
	{
		return sInstance.m_Experience;
	}

	/// <summary>The experience the current level needs to be passed; 0 at the last level.</summary>
	public static int GetNextLevelExperience()
	{
		return NextLevelExperience(sInstance.m_Level);
	}

	private static int NextLevelExperience(int level)
	{
		LevelController table = GameController.sInstance != null ? GameController.sInstance.m_LevelController : null;
		if (table == null || table.Param == null || level < 0 || level + 1 >= table.Param.Length)
		{
			return 0;
		}
		return table.Param[level].NextLevelExperience;
	}

	/// <summary>Adds experience; each time the level's need is met the player goes up a level.</summary>
	public static void AddExperience(int experience)
	{
		PlayerController p = sInstance;
		p.m_Experience = Math.Max(0, p.m_Experience + experience);
		int next = NextLevelExperience(p.m_Level);
		while (next > 0 && p.m_Experience >= next)
		{
			p.m_Experience -= next;
			AddLevel();
			next = NextLevelExperience(p.m_Level);
		}
	}

	/// <summary>Goes up one level and gets what the new level unlocks (items, and shop lines for
	/// those the shop sells).</summary>
	public static void AddLevel()
	{
		PlayerController p = sInstance;
		p.m_Level++;
		LevelController table = GameController.sInstance != null ? GameController.sInstance.m_LevelController : null;
		if (table == null || table.Param == null || p.m_Level >= table.Param.Length)
		{
			return;
		}
		ItemListParam items = GameController.sInstance.m_ItemList;
		foreach (KeyValuePair<ItemList, int> unlock in UnlockItems(table.Param[p.m_Level]))
		{
			if (unlock.Key == ItemList.NONE || (int)unlock.Key >= items.Param.Length)
			{
				continue;
			}
			ItemListParam.InnerClass param = items.Param[(int)unlock.Key];
			if (!FunctionController.I.IsFunctionUnlocked(param.FunctionType))
			{
				continue;
			}
			if (unlock.Value > 0)
			{
				AddItemCount(unlock.Key, unlock.Value, false);
			}
			if (param.ShopType != ShopType.NONE && param.ShopType != ShopType.DUMMY)
			{
				AddNewShopItemList(unlock.Key);
				AddShopLineItemList(unlock.Key);
				ColorVariationDecoAdd(unlock.Key);
			}
		}
	}

	private static IEnumerable<KeyValuePair<ItemList, int>> UnlockItems(LevelController.InnerClass row)
	{
		yield return new KeyValuePair<ItemList, int>(row.LevelUnLockItem_0, row.LevelUnLockItemCount_0);
		yield return new KeyValuePair<ItemList, int>(row.LevelUnLockItem_1, row.LevelUnLockItemCount_1);
		yield return new KeyValuePair<ItemList, int>(row.LevelUnLockItem_2, row.LevelUnLockItemCount_2);
		yield return new KeyValuePair<ItemList, int>(row.LevelUnLockItem_3, row.LevelUnLockItemCount_3);
		yield return new KeyValuePair<ItemList, int>(row.LevelUnLockItem_4, row.LevelUnLockItemCount_4);
		yield return new KeyValuePair<ItemList, int>(row.LevelUnLockItem_5, row.LevelUnLockItemCount_5);
	}

	public static int GetDummyLevel()
	{
		return sInstance.m_DummyLevel;
	}

	public static int GetDummyExperience()
	{
		return sInstance.m_DummyExperience;
	}

	public static int GetDummyNextLevelExperience()
	{
		return NextLevelExperience(sInstance.m_DummyLevel);
	}

	/// <summary>Moves the shown experience (as a star reaches the bar); it never passes the real
	/// level and experience. Filling the bar shows the level up.</summary>
	public static void AddDummyExperience(int experience)
	{
		PlayerController p = sInstance;
		p.m_DummyExperience = Math.Max(0, p.m_DummyExperience + experience);
		int next = NextLevelExperience(p.m_DummyLevel);
		while (next > 0 && p.m_DummyExperience >= next && p.m_DummyLevel < p.m_Level)
		{
			p.m_DummyExperience -= next;
			p.m_DummyLevel++;
			p.m_LvUpFlag = true;
			next = NextLevelExperience(p.m_DummyLevel);
		}
		if (p.m_DummyLevel >= p.m_Level)
		{
			p.m_DummyLevel = p.m_Level;
			p.m_DummyExperience = Math.Min(p.m_DummyExperience, p.m_Experience);
		}
		UIController.UpdateDisplayExp();
	}

	/// <summary>The shown level goes up one, as far as the real level.</summary>
	public static void AddDummyLevel()
	{
		PlayerController p = sInstance;
		if (p.m_DummyLevel < p.m_Level)
		{
			p.m_DummyLevel++;
			p.m_LvUpFlag = true;
		}
		if (p.m_DummyLevel == p.m_Level)
		{
			p.m_DummyExperience = Math.Min(p.m_DummyExperience, p.m_Experience);
		}
		UIController.UpdateDisplayExp();
	}

	/// <summary>True once after the shown level went up: the level up is to be shown.</summary>
	public static bool GetLvUpFlag()
	{
		PlayerController p = sInstance;
		bool flag = p.m_LvUpFlag;
		p.m_LvUpFlag = false;
		return flag;
	}

	#endregion

	#region Items

	public static int GetItemCount(ItemList item)
	{
		int[] counts = sInstance.m_ItemCount;
		if ((int)item < 0 || (int)item >= counts.Length)
		{
			return 0;
		}
		return counts[(int)item];
	}

	/// <summary>Changes an item's count; fails, changing nothing, when there are not enough. Gains
	/// count to the achievements unless achieve is false (items given, not made).</summary>
	public static bool AddItemCount(ItemList item, int count, bool achieve = true)
	{
		int[] counts = sInstance.m_ItemCount;
		if ((int)item < 0 || (int)item >= counts.Length)
		{
			return false;
		}
		long result = (long)counts[(int)item] + count;
		if (result < 0)
		{
			return false;
		}
		counts[(int)item] = (int)Math.Min(int.MaxValue, result);
		if (ShutterNormalManager.sInstance != null)
		{
			ShutterNormalManager.sInstance.UpdateShutterItem(item);
		}
		if (count > 0 && achieve && AchievementController.sInstance != null)
		{
			AchievementController.sInstance.CountUpItem(item, count);
		}
		return true;
	}

	/// <summary>All the flower seeds the player has.</summary>
	public static int GetSeedCount()
	{
		int count = 0;
		foreach (ItemListParam.InnerClass param in GameController.sInstance.m_ItemList.Param)
		{
			if (param.ShopType == ShopType.FLOWERSEED)
			{
				count += GetItemCount(param.ObjectName);
			}
		}
		return count;
	}

	public static Dictionary<ItemList, int> GetBox()
	{
		return sInstance.m_Box;
	}

	/// <summary>Puts count of the item in the box (a negative count takes them out).</summary>
	public static void AddBoxItemList(ItemList item, int count)
	{
		Dictionary<ItemList, int> box = sInstance.m_Box;
		int now;
		box.TryGetValue(item, out now);
		now += count;
		if (now > 0)
		{
			box[item] = now;
		}
		else
		{
			box.Remove(item);
		}
	}

	public static int GetCountInBox(ItemList item)
	{
		int count;
		return sInstance.m_Box.TryGetValue(item, out count) ? count : 0;
	}

	public static bool InBox(ItemList item)
	{
		return GetCountInBox(item) > 0;
	}

	#endregion

	#region Shop lines

	/// <summary>Lines the item up in the shop; true when it was not there yet.</summary>
	public static bool AddShopLineItemList(ItemList item)
	{
		if (item == ItemList.NONE || sInstance.m_ShopLineItemList.Contains(item))
		{
			return false;
		}
		sInstance.m_ShopLineItemList.Add(item);
		return true;
	}

	public static void AddNewShopItemList(ItemList item)
	{
		if (item != ItemList.NONE && !sInstance.m_NewShopItemList.Contains(item))
		{
			sInstance.m_NewShopItemList.Add(item);
		}
	}

	public static void RemoveNewShopItemList(ItemList item)
	{
		sInstance.m_NewShopItemList.Remove(item);
	}

	public static bool CheckNewShopItemList(ItemList item)
	{
		return sInstance.m_NewShopItemList.Contains(item);
	}

	/// <summary>The other colours of an item come to the shop with it, marked new.</summary>
	public static void ColorVariationDecoAdd(ItemList item)
	{
		foreach (ItemList[] family in s_ColorVariations)
		{
			if (Array.IndexOf(family, item) < 0)
			{
				continue;
			}
			foreach (ItemList colour in family)
			{
				if (colour != item && AddShopLineItemList(colour))
				{
					AddNewShopItemList(colour);
				}
			}
		}
	}

	/// <summary>For a save from before the colours were sold: every lined up item brings its colours.</summary>
	public static void ColorVariationDecoAddUpDate()
	{
		foreach (ItemList item in sInstance.m_ShopLineItemList.ToArray())
		{
			ColorVariationDecoAdd(item);
		}
	}

	/// <summary>Lines up the season goods the player's level and the unlocked functions allow.</summary>
	public void SeasenDecoAdd()
	{
		foreach (ItemListParam.InnerClass param in GameController.sInstance.m_ItemList.Param)
		{
			if (param.ShopType == ShopType.SEASON && param.IsUnlockedLevel &&
				FunctionController.I.IsFunctionUnlocked(param.FunctionType))
			{
				AddShopLineItemList(param.ObjectName);
			}
		}
	}

	/// <summary>Lines up the items that need both a fishing level and a player level once both are
	/// met; with markNew those newly lined up are marked new.</summary>
	public void AddRequiredFishingLvAndPlayerLvItems(bool markNew)
	{
		foreach (ItemListParam.InnerClass param in GameController.sInstance.m_ItemList.GetItemsRequiredFishingLv())
		{
			if (!param.IsUnlockedLevel || param.ShopType == ShopType.NONE ||
				!FunctionController.I.IsFunctionUnlocked(param.FunctionType))
			{
				continue;
			}
			if (AddShopLineItemList(param.ObjectName) && markNew)
			{
				AddNewShopItemList(param.ObjectName);
			}
		}
	}

	#endregion

	#region Cats

	public static int GetAllCatCount()
	{
		return sInstance.m_AllCatCount;
	}

	public static void AddAllCatCount(int count)
	{
		sInstance.m_AllCatCount = Math.Max(0, sInstance.m_AllCatCount + count);
	}

	public static int GetWarkingCatCount()
	{
		return sInstance.m_WorkingCatCount;
	}

	public static void AddWorkingCatCount(int count)
	{
		sInstance.m_WorkingCatCount = Math.Max(0, sInstance.m_WorkingCatCount + count);
	}

	/// <summary>Cats of this island that are not at work.</summary>
	public static int GetFreeCatCount()
	{
		return Math.Max(0, sInstance.m_AllCatCount - sInstance.m_WorkingCatCount);
	}

	/// <summary>The cats of both islands: this island's, less those leaving, and the other island's
	/// saved total.</summary>
	public static int GetTotalCatCount()
	{
		int count = GetAllCatCount();
		if (CatController.sInstance != null)
		{
			count -= CatController.sInstance.GetMovingCatCount();
		}
		SaveDataModel_2 saveData = SaveDataManager.GetSaveData();
		if (saveData == null)
		{
			return count;
		}
		SaveDataModel_2.IslandDataBase other = (sInstance.m_MapType == MAP_TYPE.SECOND_MAP) ? (SaveDataModel_2.IslandDataBase)saveData.m_firstIslandData : saveData.m_secondIslandData;
		if (other != null && other.nyanko != null)
		{
			count += other.nyanko.total - SaveDataManager.ISLAND2_NYANKO;
		}
		return count;
	}

	/// <summary>The cats the player's level allows: the base three, and every NYANKO the level
	/// table gives up to this level (a count of 0 or less gives one).</summary>
	public int GetMaxWorker()
	{
		int max = BASE_WORKER_COUNT;
		LevelController table = GameController.sInstance.m_LevelController;
		for (int level = 0; level <= m_Level && level < table.Param.Length; level++)
		{
			if (level >= SECOND_ISLAND_LEVEL_ROW && !FunctionController.I.IsFunctionUnlocked(FunctionType.SECOND_ISLAND))
			{
				continue;
			}
			foreach (KeyValuePair<ItemList, int> unlock in UnlockItems(table.Param[level]))
			{
				if (unlock.Key == ItemList.NYANKO)
				{
					max += (unlock.Value <= 0) ? 1 : unlock.Value;
				}
			}
		}
		return max;
	}

	#endregion

	#region Facilities

	public static int GetFacilityCount(int facilityId)
	{
		int[] counts = sInstance.m_FacilityCount;
		return (facilityId >= 0 && facilityId < counts.Length) ? counts[facilityId] : 0;
	}

	/// <summary>How many products the facility can have queued.</summary>
	public static int GetFacilityReservableCount(int facilityId)
	{
		return GetFacilityCount(facilityId);
	}

	/// <summary>One more queue slot for the facility, up to nine.</summary>
	public static void AddFacilityCount(int facilityId)
	{
		int[] counts = sInstance.m_FacilityCount;
		if (facilityId >= 0 && facilityId < counts.Length && counts[facilityId] < MAX_FACILITY_COUNT)
		{
			counts[facilityId]++;
		}
	}

	#endregion

	#region Turned objects

	public static List<Vector2Int> GetTurnObjectMapId()
	{
		return sInstance.m_TurnObjectMapId;
	}

	public static List<Vector2Int> GetTurnTileCoord()
	{
		return sInstance.m_TurnTileCoord;
	}

	#endregion
}
