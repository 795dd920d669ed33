/*
 * Serializable data shapes for server payloads: order rewards and items, count-based events,
 * flower and mineral drop weights, shop decoration and accessory shelves, and time-limited event
 * periods. Several classes pair a parameterless constructor with one that assigns its arguments
 * directly, keeping list references without copying. IsTimeEnable is the only method with logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OrderPresentServerModel
{
	/// <summary>
	/// Defaults to "NONE" so an unset reward still has a non-null name.
	/// </summary>
	public string ItemName = "NONE";
	public int Count;
	/// <summary>
	/// Starts as an empty list, but the full constructor replaces it with the caller's list
	/// reference, which may be null.
	/// </summary>
	public List<float> Rate = new List<float>();

	public OrderPresentServerModel() {

	}

	public OrderPresentServerModel(string itemName, int count, List<float> rate)
	{
		ItemName	= itemName;
		Count		= count;
		Rate		= rate;
	}
}

[Serializable]
public class OrderItemModel
{
	public int id;

	public OrderItemModel() {

	}

	public OrderItemModel(int id) {
		this.id = id;
	}
}

[Serializable]
public class OrderCountEventServerModel
{
	public int id;
	public List<int> orderItemIdList;
	public float remaining;

	public OrderCountEventServerModel() { }

	public OrderCountEventServerModel(int id, List<int> itemList, float remaining)
	{
		this.id = id;
		// Stores the passed list itself, not a copy.
		orderItemIdList = itemList;
		this.remaining = remaining;
	}
}

// イベント関連（アイテム取得で数え上げイベント）マスター
[Serializable]
public class ItemGetCountEventMasterServerModel
{
	public int eventId;									// イベントID
	public List<int> targetItems;						// 対象のアイテム
	public float remaining;								// 終了日までの残り時間

	// イベントが有効かどうか
	public bool IsTimeEnable() {
		// Strict comparison: a remaining of 0.5 counts as active, while 0 or any negative value
		// counts as ended.
		return 0 < remaining;
	}
}

[Serializable]
public class FlowerBedSettingsServerModel
{
	public int id;

	public FlowerBedSettingsServerModel() {

	}

	public FlowerBedSettingsServerModel(int id) {
		this.id = id;
	}

}

[Serializable]
public class DropPerItemModel
{
	public int per;
	public int item;
	public int quantity;
}

// 種に対するアイテム排出率モデル
[Serializable]
public class FlowerPopRateModel
{
	public int seedId;
	public List<FlowerWeightModel>	flowerWeight;
}

[Serializable]
public class FlowerWeightModel
{
	public int flowerId;
	/// <summary>
	/// Only stored here; no code in this class sums or normalizes weights.
	/// </summary>
	public int weight;
}


[Serializable]
public class ShopDecoPartsModel
{
	public int id;
	public bool isSeason;

	public ShopDecoPartsModel() {}
	public ShopDecoPartsModel(int id, bool isSeason)
	{
		this.id			= id;
		this.isSeason	= isSeason;
	}
}

// 依頼リストに表示するNPCの情報
[Serializable]
public class OrderListPartsModel
{
	public int orderId;
	public int difficulty;
}

[Serializable]
public class BuyableAccessoryListModel
{
	public int id;
	public bool isBuyable;
	public float rem;
	public string ed;

	public BuyableAccessoryListModel() { }

	/// <summary>
	/// The endDate argument lands in ed as an unparsed string alongside the numeric rem.
	/// </summary>
	public BuyableAccessoryListModel(int id, bool isBuyable, float rem, string endDate)
	{
		this.id			= id;
		this.isBuyable	= isBuyable;
		this.rem		= rem;
		this.ed			= endDate;
	}
}


//アクセサリ全身コーデ
[Serializable]
public class AccessoryCoordinateShelfModel
{
	public List<AccessoryCoordinateParts>	items;
}

[Serializable]
public class AccessoryCoordinateParts
{
	public int headId;
	public int bodyId;
}
[Serializable]
public class AccessoryRecommendShelfModel
{
	public List<int> items;

	public AccessoryRecommendShelfModel() { }

	public AccessoryRecommendShelfModel(List<int> items)
	{
		this.items	= items;
	}
}

//アクセサリー 頭用
[Serializable]
public class AccessoryHeadShelfModel
{
	public List<int> items;

	public AccessoryHeadShelfModel() { }

	public AccessoryHeadShelfModel(List<int> items)
	{
		this.items	= items;
	}
}
//アクセサリー　体用
[Serializable]
public class AccessoryBodyShelfModel
{
	public List<int> items;

	public AccessoryBodyShelfModel() { }
	
	public AccessoryBodyShelfModel(List<int> items)
	{
		this.items	= items;
	}
}

//フラワーイベント 開催日
[Serializable]
public class FlowerPointEventModel
{
	public string key;						// 各イベントが書き込む自分専用のキー
	public string url;						// ウェブページ読み込み用 URL
	public float e_remaining;				// 終了日までの残り時間
	public float b_remaining;				// 舞台が準備開始となる日までの残り時間
	public int[] targets;					//イベント対象商品
}

//探検家　イベント
[Serializable]
public class ExplorerPointEventModel
{
	/// <summary>
	/// Same field set as FlowerPointEventModel, but the two are separate types with no shared base.
	/// </summary>
	public string key;						// 各イベントが書き込む自分専用のキー
	public string url;						// ウェブページ読み込み用 URL
	public float e_remaining;				// 終了日までの残り時間
	public float b_remaining;				// 舞台が準備開始となる日までの残り時間
	public int[] targets;					//イベント対象商品
}
//ふなっしー　期間情報
[Serializable]
public class FunassyiOrderEventModel
{
	/// <summary>
	/// Same two fields as PKidsOrderEventModel; these are also separate, unrelated types.
	/// </summary>
	public bool isConnected;		//接続しているか
	public float e_remaining;				// 開催期間
}
//ふなっしー　梨情報
[Serializable]
public class FunassyiPearEventModel
{
	public int eventId;					//イベントのマスタID
	public float e_remaining;				// 開催期間
	public float t_remaining;				// 花が咲く時間
}

//探検家イベント　増減マスター
[Serializable]
public class ExplorerParameterServerModel
{
	public int itemId;
	public int count;
}

//探す　鉱石排出率モデル
[Serializable]
public class MineralPopRateModel
{
	public int toolId;
	public List<MineralWeightModel> mineralWeight;
}

[Serializable]
public class MineralWeightModel
{
	public int mineralId;
	public int weight;
}

//ピングーイベント　期間情報
[Serializable]
public class PKidsOrderEventModel
{
	public bool isConnected;		//接続しているか
	public float e_remaining;				// 開催期間
}

//ピングーイベント　コイン情報
[Serializable]
public class PKidsCoinEventModel
{
	public int eventId;					//イベントのマスタID
	public float e_remaining;				// 開催期間
	/// <summary>
	/// Mirrors FunassyiPearEventModel's t_remaining but carries no comment of its own.
	/// </summary>
	public float t_remaining;
}




//badge一覧
[Serializable]
public class BadgeModel
{
	/// <summary>
	/// Single integer; no comparison logic is attached to it here.
	/// </summary>
	public	int		badgeVersion;
}
