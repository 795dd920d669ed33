/*
 * Holds the serialized table of item rows: prices in several currencies, unlock levels, shop and
 * decoration types, recipe materials and facility data. OnEnable indexes the rows by ObjectName
 * into paramTable, which the name-based lookups and price helpers read, so those must not run
 * before it. Each row decides whether it is unlocked by asking PlayerController, FishingController
 * or FisheryController for current levels and state, and the table filters rows by those checks.
 * OnFunctionInfoLoaded walks two lists of function types and hands some of them to
 * FunctionController as unlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemListParam : DataClassBase {
    [SerializeField]
    private InnerClass[] m_Param = null;

    public InnerClass[] Param {
        get { return m_Param; }
    }

    public ItemList minItem = 0;
    public ItemList maxItem = 0;

    [SerializeField]
    private bool ReadServerParam = false;

    [Serializable]
    public class InnerClass {
        [SerializeField]
        private int m_ObjectId = 0;

        [SerializeField]
        private ItemList m_ObjectName;

        [SerializeField]
        private int m_BuyMoney = 0;

        [SerializeField]
        private int m_SellMoney = 0;

        [SerializeField]
        private int m_Ruby = 0;

        [SerializeField]
        private int m_catCoin;

        [SerializeField]
        private int m_EventCurrency = 0;

        [SerializeField]
        private int m_EventId = 0;

        [SerializeField]
        private int m_ExperiencePoint = 0;

        [SerializeField]
        private int m_UnLockLevel = 0;

        [SerializeField]
        private float m_GachaPercent = 0f;

        [SerializeField]
        private bool m_IsNetwork = false;

        [SerializeField]
        private bool m_IsBarnItem = false;

        [SerializeField]
        private bool m_IsSiloItem = false;

        [SerializeField]
        private float m_WaitTime = 0;

        [SerializeField]
        private float m_NewWaitTime = 0;

		/// <summary>
		/// Five fixed material slots, each an item paired with a count. The counts default to 0,
		/// while the ItemList slots take the enum's default value.
		/// </summary>
		[SerializeField]
		private ItemList m_Material_0;
		[SerializeField]
		private int m_MaterialCount_0=0;

		[SerializeField]
		private ItemList m_Material_1;
		[SerializeField]
		private int m_MaterialCount_1 = 0;

		[SerializeField]
		private ItemList m_Material_2;
		[SerializeField]
		private int m_MaterialCount_2 = 0;

		[SerializeField]
		private ItemList m_Material_3;
		[SerializeField]
		private int m_MaterialCount_3 = 0;

		[SerializeField]
		private ItemList m_Material_4;
		[SerializeField]
		private int m_MaterialCount_4 = 0;

		[SerializeField]
		private int m_DiamondSide = 0;

		[SerializeField]
		private bool m_InvolvedWithCatFalg = false;

		[SerializeField]
		private bool m_SoundDecoPartsFalg = false;

		[SerializeField]
		private bool m_TileDecoPartsFlag = false;

		[SerializeField]
		private float m_ShopExperiencePoint = 0;

		[SerializeField]
		private float m_AddCoinPoint = 0;

		[SerializeField]
		private float m_AddExpPoint = 0;

		[SerializeField]
		private int m_NewFlag = 0;

		[SerializeField]
		private ShopType m_ShopType = ShopType.NONE;

		[SerializeField]
		private DecoType m_DecoType = DecoType.NONE;

		[SerializeField]
		private CopyRightType m_CopyRightType;

		[SerializeField]
		private bool m_IsFloristItem = false;

		[SerializeField]
		private FunctionType m_FunctionType;

		[SerializeField]
		private int m_UnLockFishingLevel = 0;

		[SerializeField]
		private bool m_PreinstallAndroidFlag = false;

		[SerializeField]
		private bool m_PreinstalliOSFlag = false;

		[SerializeField]
		private int m_FacilityId = -1;

		[SerializeField]
		private int m_NewFacilityId = -1;

		[SerializeField]
		private ShopType m_AnyThingShopType = ShopType.NONE;

		[SerializeField]
		private int m_AnyThingShopTypeCount = -1;

		[SerializeField]
		private int m_FacilityItemCount = 1;

        [SerializeField]
        private Customer.SERIF_GENRE m_ItemSerifGenre = Customer.SERIF_GENRE.NONE;

        /// <summary>
        /// Numbers the values of a row from OBJECT_ID = 0 to SERIF_GENRE = 47, with placeholders
        /// EMPTY_0 (20) and EMPTY_1 (35). The order differs from the field order: CAT_COIN is 46
        /// although m_catCoin is declared sixth, and m_ShopExperiencePoint has no entry.
        /// </summary>
        private enum ParamType {
            OBJECT_ID = 0,
            OBJECT_NAME,
            BUY_MONEY,
            SELL_MONEY,
            RUBY,
            EVENT_CURRENCY,
            EVENT_ID,
            EXP_PT,
            UNLOCK_LV,
            SHOP_TYPE,
            DECO_TYPE,
            GACHA_PERCENT,
            IS_NETWORK,
            IS_BARN,
            IS_SILO,
            WAIT_TIME,
            NEW_WAIT_TIME,
            FACILITY_ID,
            NEW_FACILITY_ID,
            ANYTHING_SHOP_TYPE,
            EMPTY_0,
            MATERIAL_0,
            MATERIAL_0_CNT,
            MATERIAL_1,
            MATERIAL_1_CNT,
            MATERIAL_2,
            MATERIAL_2_CNT,
            MATERIAL_3,
            MATERIAL_3_CNT,
            MATERIAL_4,
            MATERIAL_4_CNT,
            DIAMOND_SIDE,
            INVOLVED_WITH_CAT_FLAG,
            SOUND_DECO_FLAG,
            TILE_DECO_FLAG,
            EMPTY_1,
            ADD_COIN_PT,
            ADD_EXP_PT,
            FACILITY_ITEM_COUNT,
            NEW_FLAG,
            COPYRIGHT_TYPE,
            IS_FLORIST_ITEM,
            FUNCTION_TYPE,
            UNLOCK_FISHING_LV,
            PREINSTALL_IOS,
            PREINSTALL_ANDROID,
            CAT_COIN,
            SERIF_GENRE,
        };

        public int ObjectId {
            get { return m_ObjectId; }
            set { m_ObjectId = value; }
        }

        public ItemList ObjectName {
            get { return m_ObjectName; }
            set { m_ObjectName = value; }
        }

        public int BuyMoney {
            get { return m_BuyMoney; }
            set { m_BuyMoney = value; }
        }

        public int SellMoney {
            get { return m_SellMoney; }
            set { m_SellMoney = value; }
        }

        public int Ruby {
            get { return m_Ruby; }
            set { m_Ruby = value; }
        }

        public int CatCoin {
            get { return m_catCoin; }
            set { m_catCoin = value; }
        }

        public int EventCurrency {
            get { return m_EventCurrency; }
            set { m_EventCurrency = value; }
        }

        public int EventId {
            get { return m_EventId; }
            set { m_EventId = value; }
        }

		public int ExperiencePoint {
            get { return m_ExperiencePoint; }
            set { m_ExperiencePoint = value; }
        }

        public int UnLockLevel {
            get { return m_UnLockLevel; }
            set { m_UnLockLevel = value; }
        }

        public ShopType ShopType {
            get { return m_ShopType; }
            set { m_ShopType = value; }
        }

        public DecoType DecoType {
            get { return m_DecoType; }
            set { m_DecoType = value; }
        }

        public float GachaPercent {
            get { return m_GachaPercent; }
            set { m_GachaPercent = value; }
        }

        public bool IsNetwork {
            get { return m_IsNetwork; }
            set { m_IsNetwork = value; }
        }

        public bool IsBarnItem {
            get { return m_IsBarnItem; }
            set { m_IsBarnItem = value; }
        }

        public bool IsSiloItem {
            get { return m_IsSiloItem; }
            set { m_IsSiloItem = value; }
        }

        public float WaitTime {
            get { return m_WaitTime; }
            set { m_WaitTime = value; }
        }

        public float NewWaitTime {
            get { return m_NewWaitTime; }
            set { m_NewWaitTime = value; }
        }
        /// <summary>
        /// 施設ID
        /// </summary>
		public int FacilityId {
			get { return m_FacilityId; }
			set { m_FacilityId = value; }
		}
		/// <summary>
        /// 新施設ID
        /// </summary>
		public int NewFacilityId {
			get { return m_NewFacilityId; }
			set { m_NewFacilityId = value; }
		}

		/// <summary>
        /// 各ファーム施設タイプ
        /// </summary>
		public ShopType AnyThingShopType {
			get { return m_AnyThingShopType; }
			set { m_AnyThingShopType = value; }
		}

		public ItemList Material_0 {
			get { return m_Material_0; }
			set { m_Material_0 = value; }
		}
		public int MaterialCount_0 {
			get { return m_MaterialCount_0; }
			set { m_MaterialCount_0 = value; }
		}
		public ItemList Material_1 {
			get { return m_Material_1; }
			set { m_Material_1 = value; }
		}
		public int MaterialCount_1 {
			get { return m_MaterialCount_1; }
			set { m_MaterialCount_1 = value; }
		}
		public ItemList Material_2 {
			get { return m_Material_2; }
			set { m_Material_2 = value; }
		}
		public int MaterialCount_2 {
			get { return m_MaterialCount_2; }
			set { m_MaterialCount_2 = value; }
		}
		public ItemList Material_3 {
			get { return m_Material_3; }
			set { m_Material_3 = value; }
		}
		public int MaterialCount_3 {
			get { return m_MaterialCount_3; }
			set { m_MaterialCount_3 = value; }
		}
		public ItemList Material_4 {
			get { return m_Material_4; }
			set { m_Material_4 = value; }
		}
		public int MaterialCount_4 {
			get { return m_MaterialCount_4; }
			set { m_MaterialCount_4 = value; }
		}

		public int DiamondSide {
			get { return m_DiamondSide; }
			set { m_DiamondSide = value; }
		}

		public bool InvolvedWithCatFalg {
			get { return m_InvolvedWithCatFalg; }
			set { m_InvolvedWithCatFalg = value; }
		}

		public bool SoundDecoPartsFalg {
			get { return m_SoundDecoPartsFalg; }
			set { m_SoundDecoPartsFalg = value; }
		}

		public bool TileDecoPartsFlag {
			get { return m_TileDecoPartsFlag; }
			set { m_TileDecoPartsFlag = value; }
		}

		public float ShopExperiencePoint {
			get { return m_ShopExperiencePoint; }
			set { m_ShopExperiencePoint = value; }
		}

		public float AddCoinPoint {
			get { return m_AddCoinPoint; }
			set { m_AddCoinPoint = value; }
		}

		public float AddExpPoint {
			get { return m_AddExpPoint; }
			set { m_AddExpPoint = value; }
		}

		/// <summary>
        /// 施設を構成する数
        /// </summary>
		public int FacilityItemCount {
			get { return m_FacilityItemCount; }
			set { m_FacilityItemCount = value; }
		}

		/// <summary>
        /// 新アイテムかどうか
        /// </summary>
		public bool NewFlag {
			// Only the exact stored value 1 reads as true, so a stored 2 reads false. Setting
			// writes 1 or 0.
			get { return m_NewFlag == 1; }
			set { m_NewFlag = value ? 1 : 0; }
		}

		public CopyRightType CopyRightType {
			get { return m_CopyRightType; }
			set { m_CopyRightType = value; }
		}

		/// <summary>
        /// お花屋さんのアイテムかどうか
        /// </summary>
		public bool IsFloristItem {
			get { return m_IsFloristItem; }
			set { m_IsFloristItem = value; }
		}

		public FunctionType FunctionType {
			get { return m_FunctionType; }
			set { m_FunctionType = value; }
		}

		/// <summary>
		/// 解放釣り人レベル
		/// </summary>
		public int UnLockFishingLevel {
			get { return m_UnLockFishingLevel; }
			set { m_UnLockFishingLevel = value; }
		}

		public bool PreinstallAndroidFlag {
			get { return m_PreinstallAndroidFlag; }
			set { m_PreinstallAndroidFlag = value; }
		}

		public bool PreinstalliOSFlag {
			get { return m_PreinstalliOSFlag; }
			set { m_PreinstalliOSFlag = value; }
		}

        public Customer.SERIF_GENRE ItemSerifGenre {
            get { return m_ItemSerifGenre; }
            set { m_ItemSerifGenre = value; }
        }

		/// <summary>
		/// SUSHISHOP is checked first and needs only the fishing level, whatever its ShopType. Bait
		/// and rods also need FishingController's HasExtended, and boats need FisheryController's
		/// m_HasExtended. For those three shop types the level fields are ignored, and every other
		/// row falls through to both level checks.
		/// </summary>
		public bool IsUnlocked() {
			if (m_ObjectName == ItemList.SUSHISHOP) {
				return this.IsUnlockedFishingLevel;
			}

			// 釣りで解放
			switch (ShopType) {
			case ShopType.FISHINGBAIT:
				return FishingController.IsUnlockBait (ObjectName) && FishingController.sInstance.HasExtended ();
			case ShopType.FISHINGROD:
				return FishingController.IsUnlockRod (ObjectName) && FishingController.sInstance.HasExtended ();
			case ShopType.FISHERYBOAT:
				return FisheryController.sInstance.IsUnlockBoat (ObjectName) && FisheryController.sInstance.m_HasExtended;
			}

			// アイランドレベル＆釣り人レベルで解放
			return this.IsUnlockedLevel;
		}

		/// <summary>
		/// Reads PlayerController.GetLevel() on each call. For example, UnLockLevel 5 gives false
		/// at player level 4 and true at 5.
		/// </summary>
		public bool IsUnlockedPlayerLevel {
			get { 
				return (this.UnLockLevel <= PlayerController.GetLevel() ); }
		}
		/// <summary>
		/// Makes the same comparison against FishingController.GetLevel(), so an UnLockFishingLevel
		/// of 0 passes at any fishing level of 0 or more.
		/// </summary>
		public bool IsUnlockedFishingLevel {
			get { 
				return (this.UnLockFishingLevel <= FishingController.GetLevel()); }
		}

		/// <summary>
		/// Requires both levels. If the player level fails, FishingController.GetLevel() is never
		/// called.
		/// </summary>
		public bool IsUnlockedLevel {
			get { 
				if (!this.IsUnlockedPlayerLevel) {
					return false;
				}
				return this.IsUnlockedFishingLevel;
			}
		}

		/// <summary>
		/// True only for a positive UnLockFishingLevel.
		/// </summary>
		public bool IsRequiredFishingLevel {
			get { return UnLockFishingLevel > 0; }
		}
	};

	/// <summary>
	/// Result of _GetPrice. count is in rubies when isRuby is true, otherwise it is the BuyMoney
	/// amount.
	/// </summary>
	public class PriceParam {
		public bool isRuby;
		public int count;
	}

	public class EventCurrencyPriceParam{
		public int eventId;
		public int count;
	}

	/// <summary>
	/// Holds a pair of unlock levels whose setters are private, so the values are fixed at
	/// construction.
	/// </summary>
	public class UnlockLevelInfo {
		public UnlockLevelInfo(int unlockLevel, int unlockFishingLevel) {
			this.unlockLevel = unlockLevel;
			this.unlockFishingLevel = unlockFishingLevel;
		}

		public int unlockLevel { get; private set; }
		public int unlockFishingLevel { get; private set; }
	}

	/// <summary>
	/// Keyed by ObjectName and null until OnEnable runs, so lookups before that throw
	/// NullReferenceException.
	/// </summary>
	private Dictionary<ItemList, InnerClass> paramTable;

	/// <summary>
	/// Rebuilds the table from scratch on each run. A null Param leaves it empty, and two rows with
	/// the same ObjectName make Add throw ArgumentException.
	/// </summary>
	private void OnEnable()
	{
		paramTable = new Dictionary<ItemList, InnerClass>();
		if (Param != null)
		{
			foreach (InnerClass innerClass in Param)
			{
				paramTable.Add(innerClass.ObjectName, innerClass);
			}
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException when name has no row.
	/// </summary>
	public InnerClass GetParamByName(ItemList name)
	{
		return paramTable[name];
	}

	/// <summary>
	/// Looks the row up in paramTable, then prices it. The InnerClass overload skips the table, so
	/// it also works for rows outside Param.
	/// </summary>
	public PriceParam GetPrice(ItemList name)
	{
		InnerClass param = paramTable[name];
		return _GetPrice(param);
	}

	public PriceParam GetPrice(InnerClass item)
	{
		return _GetPrice(item);
	}

	/// <summary>
	/// Ruby wins whenever it is positive. Ruby 3 with BuyMoney 120 gives isRuby true and count 3,
	/// while Ruby 0 gives isRuby false and count 120. A negative Ruby is treated like 0.
	/// </summary>
	public PriceParam _GetPrice(InnerClass item)
	{
		PriceParam ret = new PriceParam();
		ret.isRuby = item.Ruby > 0;
		ret.count = item.Ruby <= 0 ? item.BuyMoney : item.Ruby;
		return ret;
	}

	/// <summary>
	/// Copies EventId and EventCurrency as they are, so a row without an event price yields count
	/// 0.
	/// </summary>
	public EventCurrencyPriceParam GetEventCurrencyPrice(ItemList name)
	{
		InnerClass param = paramTable [name];
		return _GetEventCurrencyPrice (param);
	}

	public EventCurrencyPriceParam GetEventCurrencyPrice(InnerClass item)
	{
		return _GetEventCurrencyPrice (item);
	}

	public EventCurrencyPriceParam _GetEventCurrencyPrice(InnerClass item)
	{
		EventCurrencyPriceParam ret = new EventCurrencyPriceParam ();

		ret.eventId = item.EventId;
		ret.count = item.EventCurrency;

		return ret;
	}

	/// <summary>
	/// Takes a snapshot of the row's two unlock levels; later edits to the row do not change it.
	/// </summary>
	public UnlockLevelInfo GetUnlockLevelInfo(InnerClass item)
	{
		return new UnlockLevelInfo(item.UnLockLevel, item.UnLockFishingLevel);
	}

	/// <summary>
	/// Where runs lazily, so the filter is applied when the result is enumerated. A null Param
	/// throws ArgumentNullException at the call itself.
	/// </summary>
	public IEnumerable<InnerClass> GetItemsRequiredFishingLv() {
		return Param.Where(x => x.IsRequiredFishingLevel);
	}

	/// <summary>
	/// Locked here means IsUnlockedLevel is false, with the levels read at enumeration time. The
	/// shop-type rules of IsUnlocked are not applied.
	/// </summary>
	public IEnumerable<InnerClass> GetLockedItemsRequiredFishingLv() {
		return Param.Where(x => !x.IsUnlockedLevel && x.IsRequiredFishingLevel);
	}

	/// <summary>
	/// 解放情報を持っているパラムの中から指定ランク未満に開放された建物パラメータを取得
	/// </summary>
	/// <param name="lv">Lv.</param>
	/// <returns>指定ランク未満で最もランクが高い建物パラメータ</returns>
	public InnerClass GetBeforeUnlockedBuilding (int lv) {
		// Keeps the BUILDING row with the highest UnLockLevel above 0 and below lv, and the strict
		// comparison lets the first row win a tie. For example, buildings at 3, 7, 7 and 10 with
		// lv 8 return the first level-7 row. With lv 3 the same rows return null.
		var beforeLv = 0;
		InnerClass ret = null;
		Array.ForEach (Param, x => {
			if (x.UnLockLevel > beforeLv && x.UnLockLevel < lv && x.ShopType == ShopType.BUILDING) {
				beforeLv = x.UnLockLevel;
				ret = x;
			}
		});
		return ret;
	}

	/// <summary>
	/// 商品情報ロード後処理
	/// </summary>
	public void OnFunctionInfoLoaded()
	{
		// Handles the fixed list first, then the types RequiredFishingLevelItemInfo supplies. Both
		// loops skip types already unlocked and add only those for which HasPrefsAccessorFunction
		// is true.
		OnFunctionLoadedItems ();

		var funcTypes = RequiredFishingLevelItemInfo.GetItemListFunctionType();
		foreach (var funcType in funcTypes) {
			if (FunctionController.I.IsFunctionUnlocked (funcType)) {
				continue;
			}
			// The IsFunctionUnlocked check comes first, so AddUnlockedFunction is called only for
			// types not yet reported as unlocked.
			if (FunctionController.I.HasPrefsAccessorFunction (funcType)) {
				FunctionController.I.AddUnlockedFunction (funcType);
			}
		}
	}

	/// <summary>
	/// アイテム解放情報ロード後処理
	/// </summary>
	private void OnFunctionLoadedItems()
	{
		foreach (var funcType in m_unlockItemList) {
			if (FunctionController.I.IsFunctionUnlocked (funcType)) {
				continue;
			}
			if (FunctionController.I.HasPrefsAccessorFunction (funcType)) {
				FunctionController.I.AddUnlockedFunction (funcType);
			}
		}
	}

	/// <summary>
	/// The fixed set of function types walked by OnFunctionLoadedItems, kept separate from the list
	/// RequiredFishingLevelItemInfo supplies.
	/// </summary>
	private readonly FunctionType[] m_unlockItemList = new FunctionType[] {
		FunctionType.CANDYMAKER,
		FunctionType.PUMPKIN,
		FunctionType.AUTUMN_FLOWER,

		FunctionType.FLOWERBOOK,

		FunctionType.SECOND_ISLAND,
	};
}
