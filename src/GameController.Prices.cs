/*
 * Price lookups and shop-line upkeep for the game controller. Animal and shed prices count the
 * live animals or sheds, add an optional offset, and use that count as an index into per-map price
 * arrays in m_ItemPriceList; other prices come from fixed tables, cruise-ship level data or the
 * item list. Other helpers handle friend dialogs, re-add shop lines for levels already reached,
 * enumerate facility, amusement and flower-book transforms, and show floating field text. Swapping
 * the cat shop takes two calls: ReadySwapCatShop places a hidden replacement and stores the old
 * shop in m_SwapCatShop, then SwapCatShop destroys that old shop and shows the new one.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

public partial class GameController : MonoBehaviour
{
	/// <summary>
	/// Ruby price from the item list, except for the four animals and four sheds, whose price is
	/// tiered by count. Passing an offset of -1 looks up the tier one below the current count, e.g.
	/// three active chickens read Ruby[2] instead of Ruby[3].
	/// </summary>
	public static int GetRubyPriceAfterFixed(ItemList item)
	{
		ItemListParam.InnerClass listParam = sInstance.m_ItemList.Param[(int)item];
		int rubyValue = listParam.Ruby;
		if (item == ItemList.CHICKEN ||
		    item == ItemList.BEE ||
		    item == ItemList.COW ||
		    item == ItemList.PIG) rubyValue = GetAnimalRubyPrice(item, -1);
		else if (item == ItemList.CHICKENCOOP ||
		         item == ItemList.APIARY ||
		         item == ItemList.COWPASTURE ||
		         item == ItemList.PIGPEN) rubyValue = GetAnimalShedRubyPrice(item, -1);

        return rubyValue;
	}


	/// <summary>
	/// Cat-coin price from the item list; the cruise-ship extension instead takes the price of the
	/// ship's current level.
	/// </summary>
	public static int GetCatCoinPrice(ItemList item)
	{
		ItemListParam.InnerClass listParam = sInstance.m_ItemList.Param[(int)item];
		int catCoinValue = listParam.CatCoin;
		if (item == ItemList.CRUISESHIP_EXTEND) catCoinValue = CruiseShipCatCoinPrice();
		return catCoinValue;
	}

    public static int GetEventId(ItemList item)
    {
        ItemListParam.InnerClass listParam = sInstance.m_ItemList.Param[(int)item];
        int eventId = listParam.EventId;
        return eventId;
    }

    /// <summary>
    /// Returns the item's EventCurrency value as the price.
    /// </summary>
    public static int GetEventCurrencyPrice(ItemList item)
    {
        ItemListParam.InnerClass listParam = sInstance.m_ItemList.Param[(int)item];
        int eventId = listParam.EventCurrency;
        return eventId;
    }

    //--------------------------
    // 値段計算
    //--------------------------
#region
    static int GetAnimalCoinPrice(ItemList item, int countOffset = 0)
    {
        //	個別から総数を割りだす
        Transform animalContainer = null;
        // Only the four animal kinds select a container; each child of that container is one shed
        // whose animals are counted below.
        switch (item)
        {
		case ItemList.CHICKEN:	animalContainer = sInstance.m_ChickenCoopBox.transform;	break;
		case ItemList.BEE:	    animalContainer = sInstance.m_ApiaryBox.transform;		break;
		case ItemList.COW:		animalContainer = sInstance.m_CowPastureBox.transform;	break;
		case ItemList.PIG:		animalContainer = sInstance.m_PigPenBox.transform;		break;
        }

        // Starts from the offset, so callers can look up a tier above or below the current count.
        int totalAnimalCount = countOffset;
		foreach (Transform t in animalContainer)
		{
			DomesticAnimalManager d = t.GetComponent<DomesticAnimalManager>();

			if (d != null)
			{
				totalAnimalCount += d.GetActiveAnimalCount();
			}
		}

		//	数値を元に料金を決定する
		int resultPrice = 0;
		// The count indexes the price array for the current map, e.g. four animals on the first
		// map read Coin[4]. A count past the end of the array, or a map type not listed, leaves
		// the price at 0.
		switch (PlayerController.I.GetMapType())
		{
		case MAP_TYPE.FIRST_MAP:
			if (totalAnimalCount < m_ItemPriceList[item].Coin.Length)
				resultPrice = m_ItemPriceList[item].Coin[totalAnimalCount];
			break;
		case MAP_TYPE.SECOND_MAP:
			if (totalAnimalCount < m_ItemPriceList[item].SecondCoin.Length)
				resultPrice = m_ItemPriceList[item].SecondCoin[totalAnimalCount];
			break;
		}

        return resultPrice;
    }


	/// <summary>
	/// Same counting and tier lookup as GetAnimalCoinPrice, but it reads the Ruby and SecondRuby
	/// arrays.
	/// </summary>
	static int GetAnimalRubyPrice(ItemList item, int countOffset = 0)
	{
        //	個別から総数を割りだす
        Transform animalContainer = null;
        switch (item)
        {
		case ItemList.CHICKEN:	animalContainer = sInstance.m_ChickenCoopBox.transform;	break;
		case ItemList.BEE:	    animalContainer = sInstance.m_ApiaryBox.transform;		break;
		case ItemList.COW:		animalContainer = sInstance.m_CowPastureBox.transform;	break;
		case ItemList.PIG:		animalContainer = sInstance.m_PigPenBox.transform;		break;
        }

        int totalAnimalCount = countOffset;
		foreach (Transform t in animalContainer)
		{
			DomesticAnimalManager d = t.GetComponent<DomesticAnimalManager>();

			if (d != null)
			{
				totalAnimalCount += d.GetActiveAnimalCount();
			}
		}

		//	数値を元に料金を決定する
		int resultPrice = 0;
		switch (PlayerController.I.GetMapType())
		{
		case MAP_TYPE.FIRST_MAP:
			if (totalAnimalCount < m_ItemPriceList[item].Ruby.Length)
				resultPrice =  m_ItemPriceList[item].Ruby[totalAnimalCount];
			break;
		case MAP_TYPE.SECOND_MAP:
			if (totalAnimalCount < m_ItemPriceList[item].SecondRuby.Length)
				resultPrice =  m_ItemPriceList[item].SecondRuby[totalAnimalCount];
			break;
		}

		return resultPrice;
	}

	/// <summary>
	/// Shed count is the number of children in the matching box, plus the offset. With two coops
	/// and no offset, the price is Coin[2], which is the tier for a third coop. Out-of-range counts
	/// give 0.
	/// </summary>
	static int GetAnimalShedCoinPrice(ItemList item, int countOffset = 0)
	{
		//	施設数をカウントする
		int totalShedCount = countOffset;
		switch (item)
		{
		case ItemList.CHICKENCOOP:	totalShedCount += sInstance.m_ChickenCoopBox.transform.childCount;	break;
		case ItemList.APIARY:		totalShedCount += sInstance.m_ApiaryBox.transform.childCount;		break;
		case ItemList.COWPASTURE:	totalShedCount += sInstance.m_CowPastureBox.transform.childCount;	break;
		case ItemList.PIGPEN:		totalShedCount += sInstance.m_PigPenBox.transform.childCount;		break;
		}
		
		int resultPrice = 0;
		switch (PlayerController.I.GetMapType())
		{
		case MAP_TYPE.FIRST_MAP:
			if (totalShedCount < m_ItemPriceList[item].Coin.Length)
				resultPrice = m_ItemPriceList[item].Coin[totalShedCount];
			break;
		case MAP_TYPE.SECOND_MAP:
			if (totalShedCount < m_ItemPriceList[item].SecondCoin.Length)
				resultPrice = m_ItemPriceList[item].SecondCoin[totalShedCount];
			break;
		}

		return resultPrice;
	}

	/// <summary>
	/// Ruby version of GetAnimalShedCoinPrice: it counts sheds the same way and reads Ruby or
	/// SecondRuby.
	/// </summary>
	static int GetAnimalShedRubyPrice(ItemList item, int countOffset = 0)
	{
        //	施設数をカウントする
        int totalShedCount = countOffset;
        switch (item)
        {
        case ItemList.CHICKENCOOP:	totalShedCount += sInstance.m_ChickenCoopBox.transform.childCount;	break;
        case ItemList.APIARY:		totalShedCount += sInstance.m_ApiaryBox.transform.childCount;		break;
        case ItemList.COWPASTURE:	totalShedCount += sInstance.m_CowPastureBox.transform.childCount;	break;
        case ItemList.PIGPEN:		totalShedCount += sInstance.m_PigPenBox.transform.childCount;		break;
        }

		int resultPrice = 0;
		switch (PlayerController.I.GetMapType())
		{
		case MAP_TYPE.FIRST_MAP:
			if (totalShedCount < m_ItemPriceList[item].Ruby.Length)
				resultPrice =  m_ItemPriceList[item].Ruby[totalShedCount];
			break;
		case MAP_TYPE.SECOND_MAP:
			if (totalShedCount < m_ItemPriceList[item].SecondRuby.Length)
				resultPrice =  m_ItemPriceList[item].SecondRuby[totalShedCount];
			break;
		}

		return resultPrice;
	}

#endregion

	//-------------------------------------------------------------------------
	//	日本語がデフォルトで無課金の場合は1000ルビー、それ以外は500ルビー
	//-------------------------------------------------------------------------
	public static int ShopPrice()
	{	
		// The ladder step is the shop level plus one, so shop level 0 gives the first price. Any
		// step outside 1 to 4 returns 0.
		int ladderNo = ShopLevelController.GetShopLevel()+1;
        int rubyValue = 0;
		switch (ladderNo)
		{
		case 1:
			if (Property.LanguageIndex == 0) rubyValue = 1000;		//	無課金日本語は1000ルビー
			else						     rubyValue = 500;		//	その他の言語は500ルビー
			break;
		case 2:								 rubyValue = 100000;		//	猫宝庫から青宝庫：
			break;
		case 3:								 rubyValue = 500000;	//	青宝庫から黄色宝庫：
			break;
		case 4:								 rubyValue = 1000000;		//	黄色宝庫から赤宝庫：
			break;
		}

		return rubyValue;
	}

	/// <summary>
	/// Holds one object or decoration with its grid cell, world position, facing and a Use flag.
	/// </summary>
	public class Island2StackInfo
	{
		public ObjectManager	Obj			= null;
		public DecopartsManager	Deco		= null;
		public bool				Use			= false;
		public Vector2Int		PosInt		= Vector2Int.zero;
		public Vector3			Pos			= Vector3.zero;	
		public Character.DIRECTION Direction;
	}

	/// <summary>
	/// Sorts items by sell price, highest first. For example, x selling for 50 and y for 80 gives
	/// 30, so y comes before x.
	/// </summary>
	class ProductItemCompare : Comparer<ItemList>
	{
		public override int Compare (ItemList x, ItemList y)
		{
			ItemListParam.InnerClass[] param = GameController.sInstance.m_ItemList.Param;
			return param[(int)y].SellMoney - param[(int)x].SellMoney;
		}
	}


	//フレンド申請が許可されたらシーンを変えるかの判別に使用する
	public static void FriendQuickPermitSuccessInGameScene(FriendQuickPermitModel result)
	{
		// Only the move-friend dialog is tested to choose a branch below.
		DialogBase moveFriendIslandDialog = UIController.GetDialog<MoveFriendIslandDialog>("DialogMoveFriendIsland");
		DialogBase lineMatchingMenuDialog = UIController.GetDialog<LineMatchingMenuDialog>("DialogLineMatchingMenu");

		// 友だち申し出ダイアログが開いているなら閉じる
		if (Singleton<DialogManager>.I.HasOpenedDialog (moveFriendIslandDialog)) {
			// Closes whatever panel is in front, with no follow-up. The partner token is cleared
			// in both branches.
			UIController.CloseDialog (Singleton<DialogManager>.I.ForefrontPanel.name, null);
			LINEMatching.ClearPartnerLineToken();

			Debug.Log("InFriendDialog");
		} else {
			// メニューダイアログを閉じて、友だち申し出ダイアログを開く
			string dialogName = Singleton<DialogManager>.I.ForefrontPanel.name;
			// Opens the move-friend dialog from the close callback, so it appears only after the
			// front panel has finished closing.
			System.Action cb = () => {
					UIController.OpenDialog ("DialogMoveFriendIsland", false);
			};
			UIController.CloseDialog (dialogName, cb);
			LINEMatching.ClearPartnerLineToken ();

			Debug.Log("InOtherDialog");
		}
	}

	/// <summary>
	/// Does nothing below player level 6. At level 6 and above it adds the four axe and pickaxe
	/// lines each time it is called.
	/// </summary>
	public static void AXandPICKAXSell()
	{
		//オノとツルハシをレベル6で販売
		ItemList[] ItemLines = new ItemList[4] {ItemList.AX, ItemList.AX10, ItemList.PICKAX, ItemList.PICKAX10};

		if (PlayerController.GetLevel() < 6) return;
		foreach (ItemList item in ItemLines) {
				PlayerController.AddShopLineItemList(item);
		}
	}

	/// <summary>
	/// Brings an existing player's shop in line with their current level and unlocks, so lines
	/// added in updates appear without a new level-up.
	/// </summary>
	void VersionUpCheck()
	{
		LevelController LvParams = m_LevelController;
		ItemListParam ItemParams = m_ItemList;

		//オノとツルハシをレベル6で販売
		if (PlayerController.GetLevel() >= 6) {
			AXandPICKAXSell();
		}

		//クロウゼットアップデートによる瞳の販売
		if (PlayerController.GetLevel () >= 10) {
			PlayerController.sInstance.SeasenDecoAdd ();
		}

		//釣り講習終了していて、釣り覚えていたら生け簀開放
		if (FishingController.sInstance.m_FishingLevel >= 7) {
			PlayerController.AddShopLineItemList (ItemList.SUSHISHOP);
		}

		//new パイ系のリニューアルに伴う置き換わりを追加（ルビーでも購入可能な切り替わりのものかつ、優先購入のもの）
		PlayerController.sInstance.AddRequiredFishingLvAndPlayerLvItems (false);


		//new 流行り物のデコ販売追加（アップデート前プレイヤーへの対応）
		PlayerController.ColorVariationDecoAddUpDate();


		//物のアップデートに伴う商品の追加
		for ( int i = 0; i <= PlayerController.GetLevel(); i++ )	//i <= がキモ
		{
			// Each of the six unlock slots is handled the same way. The slot is skipped if it is
			// empty, if its item has no shop type, or if that item's function is still locked. The
			// level table must have at least player level + 1 entries.
			if(LvParams.Param[i].LevelUnLockItem_0 != ItemList.NONE && ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_0].ShopType != ShopType.NONE 
			   && FunctionController.I.IsFunctionUnlocked(ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_0].FunctionType))  
			{//初回のみ追加処理を行う
				// The bonus item count is added only when AddShopLineItemList returns true.
				if( PlayerController.AddShopLineItemList( LvParams.Param[i].LevelUnLockItem_0 ) )
				{
					PlayerController.AddItemCount(LvParams.Param[i].LevelUnLockItem_0, LvParams.Param[i].LevelUnLockItemCount_0);
				}
			}

			if(LvParams.Param[i].LevelUnLockItem_1 != ItemList.NONE && ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_1].ShopType != ShopType.NONE 
			   && FunctionController.I.IsFunctionUnlocked(ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_1].FunctionType))  
			{//初回のみ追加処理を行う
				if( PlayerController.AddShopLineItemList( LvParams.Param[i].LevelUnLockItem_1 ) )
				{
					PlayerController.AddItemCount(LvParams.Param[i].LevelUnLockItem_1, LvParams.Param[i].LevelUnLockItemCount_1);
				}
			}

			if(LvParams.Param[i].LevelUnLockItem_2 != ItemList.NONE && ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_2].ShopType != ShopType.NONE 
			   && FunctionController.I.IsFunctionUnlocked(ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_2].FunctionType))  
			{//初回のみ追加処理を行う
				if( PlayerController.AddShopLineItemList( LvParams.Param[i].LevelUnLockItem_2 ) )
				{
					PlayerController.AddItemCount(LvParams.Param[i].LevelUnLockItem_2, LvParams.Param[i].LevelUnLockItemCount_2);
				}
			}

			if(LvParams.Param[i].LevelUnLockItem_3 != ItemList.NONE && ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_3].ShopType != ShopType.NONE 
			   && FunctionController.I.IsFunctionUnlocked(ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_3].FunctionType))  
			{//初回のみ追加処理を行う
				if( PlayerController.AddShopLineItemList( LvParams.Param[i].LevelUnLockItem_3 ) )
				{
					PlayerController.AddItemCount(LvParams.Param[i].LevelUnLockItem_3, LvParams.Param[i].LevelUnLockItemCount_3);
				}
			}

			if(LvParams.Param[i].LevelUnLockItem_4 != ItemList.NONE && ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_4].ShopType != ShopType.NONE 
				&& FunctionController.I.IsFunctionUnlocked(ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_4].FunctionType))  
			{//初回のみ追加処理を行う
				if( PlayerController.AddShopLineItemList( LvParams.Param[i].LevelUnLockItem_4 ) )
				{
					PlayerController.AddItemCount(LvParams.Param[i].LevelUnLockItem_4, LvParams.Param[i].LevelUnLockItemCount_4);
				}
			}

			if(LvParams.Param[i].LevelUnLockItem_5 != ItemList.NONE && ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_5].ShopType != ShopType.NONE 
				&& FunctionController.I.IsFunctionUnlocked(ItemParams.Param[(int)LvParams.Param[i].LevelUnLockItem_5].FunctionType))  
			{//初回のみ追加処理を行う
				if( PlayerController.AddShopLineItemList( LvParams.Param[i].LevelUnLockItem_5 ) )
				{
					PlayerController.AddItemCount(LvParams.Param[i].LevelUnLockItem_5, LvParams.Param[i].LevelUnLockItemCount_5);
				}
			}
		}
	}

    /// <summary>
    /// NONE and LEVEL_01 both map to the first ship's data. Any other kind returns null, and the
    /// price helpers below then use their defaults.
    /// </summary>
    public static ItemListParam.InnerClass GetCruiseShipData(CruiseShipInfo.KIND level)
    {
		switch (level) {
		case CruiseShipInfo.KIND.NONE:		return GetItemParam (ItemList.CRUISESHIP_01);
		case CruiseShipInfo.KIND.LEVEL_01:	return GetItemParam (ItemList.CRUISESHIP_01);
		case CruiseShipInfo.KIND.LEVEL_02:	return GetItemParam (ItemList.CRUISESHIP_02);
		case CruiseShipInfo.KIND.LEVEL_03:	return GetItemParam (ItemList.CRUISESHIP_03);
		case CruiseShipInfo.KIND.LEVEL_04:	return GetItemParam (ItemList.CRUISESHIP_04);
		case CruiseShipInfo.KIND.LEVEL_05:	return GetItemParam (ItemList.CRUISESHIP_05);
		default:							return null;
		}
    }

    /// <summary>
    /// Uses the cruise-ship level stored at index 0. Falls back to 1000 coins when no ship data
    /// matches.
    /// </summary>
    public static int CruiseShipCoinPrice()
    {
        int coin = 1000;//defaultは01の料金

		ItemListParam.InnerClass data = GetCruiseShipData(MapController.GetCruiseShipLevel(0));
		if (data != null) coin = data.BuyMoney;
        return coin;
    }

	/// <summary>
	/// Uses the same level lookup as CruiseShipCoinPrice. Falls back to 100 cat coins when no data
	/// matches.
	/// </summary>
	public static int CruiseShipCatCoinPrice()
	{
		int catCoin = 100;//defaultは01の料金
		ItemListParam.InnerClass data = GetCruiseShipData(MapController.GetCruiseShipLevel(0));
		if (data != null) catCoin = data.CatCoin;
		return catCoin;
	}

    private static int NyankoPrice()
    {
        SaveDataModel_2 saveData = SaveDataManager.GetSaveData();
        // Cats currently moving are left out of the owned count.
        int haveCount = PlayerController.GetAllCatCount() - CatController.sInstance.GetMovingCatCount();
        int nyankoPrice = 0;

        // Adds the cats saved for the other island, minus ISLAND2_NYANKO. If the save data or its
        // cat record is missing, nothing is added. Both maps then price with the first-island
        // table.
        if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
        {
            if(saveData != null && saveData.m_firstIslandData != null && saveData.m_firstIslandData.nyanko != null)
            {
                haveCount += saveData.m_firstIslandData.nyanko.total - SaveDataManager.ISLAND2_NYANKO;
            }
        }
        else
        {
            if(saveData != null && saveData.m_secondIslandData != null && saveData.m_secondIslandData.nyanko != null)
            {
                haveCount += saveData.m_secondIslandData.nyanko.total - SaveDataManager.ISLAND2_NYANKO;
            }
        }

        nyankoPrice = GetNyankoPriceInFirstIsland(haveCount);
        
        return nyankoPrice;
    }

    /// <summary>
    /// Price of the next cat, based on how many are owned. The 4th and 5th tiers depend on the
    /// language setting. From 13 cats upward the price is (cnt - 11) × 100000, e.g. 13 gives 200000
    /// and 14 gives 300000.
    /// </summary>
    private static int GetNyankoPriceInFirstIsland(int cnt)
    {
        switch (cnt)
        {
            case 0 : return 100;
            case 1 : return 100;
            case 2 : return 100;
            case 3 : return 100;
            case 4 : return (Property.LanguageIndex == 0 ) ? 300 : 200;
            case 5 : return (Property.LanguageIndex == 0 ) ? 500 : 400;
            case 6 : return 1000;
            case 7 : return 2000;
            case 8 : return 3000;
            case 9 : return 5000;
            case 10 : return 10000;
            case 11 : return 50000;
            case 12 : return 100000;
            default : return (cnt - 11) * 100000;
        }
    }

    /// <summary>
    /// From 5 cats or fewer the price is 500000, then it rises by 100000 per extra cat, e.g. 7
    /// gives 700000.
    /// </summary>
    private static int GetNyankoPriceInSecondIsland(int cnt)
    {
        return Math.Max(0, cnt - 5) * 100000 + 500000;
    }

    #region 2.5ver向け旅付きネコハウス
	/// <summary>
	/// True when the string contains an '@' anywhere.
	/// </summary>
	public static bool isAtMarkCheck( string str )
	{
		if (str.IndexOf("@") >= 0) return true;
		else return false;
	}
    #endregion
	#region lobi用個別申請画面からの遷移は、遷移先シーンによってアプローチが変わる(もしかしたら変わらないかも？）
	/// <summary>
	/// Retains the friend-island atlas on entering a friend island and releases it on leaving. It
	/// acts only when the state changes, so each retain is matched by one release.
	/// </summary>
	private void _ManageFriendAtlas ()
	{
		var isFriendIsland = FriendIslandController.In ();
		if (beforeIslandIsFriend != isFriendIsland) {
			if (isFriendIsland) {
				TextureManager.Retain (friendIslandAtlas);
			} else {
				TextureManager.Release (friendIslandAtlas);
			}
		}
		beforeIslandIsFriend = isFriendIsland;
	}

	public static Transform GetAmuseTransform (string name)
	{
		return sInstance.AmuseBox.transform.FindChild (name);
	}

	public static Transform GetFlowerDictionaryTransform (string name)
	{
		return sInstance.FlowerDictionaryBox.transform.FindChild (name);
	}

	/// <summary>
	/// These two factory names are looked up through their own controllers because they are not
	/// children of the facility box.
	/// </summary>
	public static Transform GetFacilityTransform (string name)
	{
		// 発展で導入した施設
		if (name == "FISHBAITFACTORY")
		{
			return FishingController.GetBaitFactory ();
		} else if (name == "SCOOPFACTORY")
		{
			return ExplorerController.GetScoopFactory ();
		}
		return sInstance.m_FacilityBox.transform.FindChild (name);
	}

	/// <summary>
	/// Counts only the facility box's children, so the two factories are not included.
	/// </summary>
	public static int GetFacilityCount ()
	{
		return sInstance.m_FacilityBox.transform.childCount;
	}


	/// <summary>
	/// These enumerators read the box's children lazily, while the caller iterates.
	/// </summary>
	public static IEnumerable<Transform> GetFlowerBookTransforms ()
	{
		foreach (Transform child in sInstance.FlowerDictionaryBox.transform)
		{
			yield return child;
		}
	}

	public static IEnumerable<Transform> GetAmuseTransforms ()
	{
		foreach (Transform child in sInstance.AmuseBox.transform)
		{
			yield return child;
		}
	}

	public static IEnumerable<Transform> GetCatShopTransforms ()
	{
		foreach (Transform child in sInstance.m_CatShopBox.transform)
		{
			yield return child;
		}
	}

	public static IEnumerable<Transform> GetFacilityTransforms ()
	{
		foreach (Transform child in sInstance.m_FacilityBox.transform)
		{
			yield return child;
		}

		// The two factories are yielded after the box children, where the island has them.
		foreach (Transform factory in new[] { FishingController.GetBaitFactory (), ExplorerController.GetScoopFactory () })
		{
			if (factory != null)
			{
				yield return factory;
			}
		}
	}

	/// <summary>
	/// Clears earlier field texts first, so only the new one stays once Unity carries out the
	/// deferred destroys.
	/// </summary>
	public void CreateFieldText (Transform hitObj, string text, Color color, FieldText.IconType iconType)	// test_ver_up
	{
		foreach (Transform child in sInstance.m_GameTextBox.transform)
		{
			Destroy (child.gameObject);
		}

		GameObject obj = (GameObject)Instantiate (m_FieldText);

		obj.transform.parent = sInstance.m_GameTextBox.transform;
		// Placed 100 units along negative z from the hit object, in front of it on that axis.
		obj.transform.position = hitObj.position + Vector3.back * 100f;

		FieldText field_text = obj.GetComponent<FieldText>();
		field_text.SetParam (text, color, iconType, obj.transform.position);
	}

	/// <summary>
	/// Asks every field object to cancel its distance request. Returns false only when the list is
	/// empty. The count is always 0.
	/// </summary>
	public bool FieldLoad(bool cancel, out int count, MapController.AREA area = MapController.AREA.NONE)
	{
		count = 0;
		if (m_FieldList.Count <= 0)
			return false;

		foreach (var objManager in m_FieldList)
		{
			objManager.ReqDistanceCancel();
		}
		
		return true;
	}

	/// <summary>
	/// Pairs a callback with the argument it will be called with.
	/// </summary>
	private class LateAction
	{
		public System.Action<object> func;
		public object argv;
	}

    private ObjectManager ReadySwapCatShop(ItemList newShop)
    {
        bool turnFlag = false;
        Vector2Int coord = new Vector2Int();
        Vector3 oldPos = Vector3.zero;
        ObjectManager resultObj = null;
        
		// Uses the first child that has an ObjectManager and keeps it in m_SwapCatShop for
		// SwapCatShop to destroy. If no child has one, the coordinate stays (0,0) and the turn
		// flag stays false.
		foreach(Transform t in GameController.GetCatShopTransforms()){
			if(t == null)	continue;
			m_SwapCatShop = t.GetComponent<ObjectManager>();
			if(m_SwapCatShop == null)	continue;
            oldPos = m_SwapCatShop.transform.position;
            coord = m_SwapCatShop.m_Coord;
			turnFlag  = m_SwapCatShop.TurnFlag;
			break;
		}
    
        // The new shop is placed at the old shop's cell with the same facing.
        resultObj = GameController.sInstance.ItemReposit(newShop, turnFlag, coord, false);

        if (resultObj != null)
        {
            // Kept hidden and moved to the old world position until SwapCatShop shows it. It is
            // still registered on the map here.
            resultObj.gameObject.SetActive(false);
            MapController.sInstance.SetObjectType(resultObj.m_Coord, resultObj.EdgeLength(), (int)newShop, resultObj, string.Empty, ItemList.NONE, false);
            resultObj.transform.position = oldPos;
        }

        //セーブデータに色を保存
        SaveDataModel_2 checkSaveData = SaveDataManager.GetSaveData();
        // The chosen color is saved to the second-island data even if placement failed. Items
        // other than the four colored shops leave the saved color unchanged.
        if (checkSaveData != null)
        {
            if (checkSaveData.m_secondIslandData != null)
            {
                if (newShop == ItemList.CATSHOP2_RED)
                {
                    checkSaveData.m_secondIslandData.catShopInfo.catShopColor = CatShopInfo.KIND.RED;
                }

                if (newShop == ItemList.CATSHOP2_GREEN)
                {
                    checkSaveData.m_secondIslandData.catShopInfo.catShopColor = CatShopInfo.KIND.GREEN;
                }

                if (newShop == ItemList.CATSHOP2_BLUE)
                {
                    checkSaveData.m_secondIslandData.catShopInfo.catShopColor = CatShopInfo.KIND.BLUE;
                }

                if (newShop == ItemList.CATSHOP2_PINK)
                {
                    checkSaveData.m_secondIslandData.catShopInfo.catShopColor = CatShopInfo.KIND.PINK;
                }
            }
        }

        return resultObj;
    }

    /// <summary>
    /// Call with the object returned by ReadySwapCatShop. It does nothing if that object is null.
    /// </summary>
    private void SwapCatShop(ItemList newShop, ObjectManager newObj)
    {
        if (newObj == null) return;

        if (m_SwapCatShop != null)
        {
            Destroy(m_SwapCatShop.gameObject);
            // Clearing the field means a second call does not destroy anything again.
            m_SwapCatShop = null;
		}

		TouchController.sInstance.CloseObjectMoveAssist ();
        
        if (newObj != null)
        {
            newObj.gameObject.SetActive(true);
        }
    }
#endregion
}
