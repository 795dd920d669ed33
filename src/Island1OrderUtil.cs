using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the orders of the first island's customers from the order table: ordinary orders for
/// the player's level, fish orders once fishing is open, and flower orders once flower beds are.
/// </summary>
public class Island1OrderUtil
{
	/// <summary>Chance in percent that a customer asks for flowers once flower orders are open.</summary>
	private const int FLOWER_BED_ORDER_PERCENT = 20;

	public static readonly Island1OrderUtil sInstance = new Island1OrderUtil();

	private static OrderList Orders
	{
		get { return GameController.sInstance != null ? GameController.sInstance.m_OrderList : null; }
	}

	/// <summary>A fingerprint of the order's contents (FNV-1a over its fields), to tell a changed table.</summary>
	public static ulong GenerateOrderHash(OrderList.InnerClass order)
	{
		const ulong OFFSET = 14695981039346656037UL;
		const ulong PRIME = 1099511628211UL;
		ulong hash = OFFSET;
		int[] values = new int[]
		{
			order.OrderId, order.MinLevel, order.MaxLevel, order.Difficulty, order.Money, order.ExperiencePoint,
			(int)order.Order_0, order.OrderCount_0, (int)order.Order_1, order.OrderCount_1,
			(int)order.Order_2, order.OrderCount_2, (int)order.Order_3, order.OrderCount_3,
		};
		foreach (int value in values)
		{
			for (int shift = 0; shift < 32; shift += 8)
			{
				hash ^= (ulong)((value >> shift) & 0xff);
				hash *= PRIME;
			}
		}
		return hash;
	}

	/// <summary>
	/// The next customer asks for fish: while the fish order tutorial waits for one and none is in
	/// line, or once fish orders are open and fewer are in line than the fishing level allows.
	/// </summary>
	public bool IsFishingOrder()
	{
		int fishInLine = CountInLine(order => order.HasItemOfShopType(ShopType.FISH));
		if (PlayerController.sInstance != null && PlayerController.sInstance.IsFirstMap()
			&& !TutorialController.IsTutorialEnd("FishingOrderComplete"))
		{
			return TutorialController.GetRunningTutorial("FishingOrderComplete") != null && fishInLine == 0
				&& GetFishOrderId() >= 0;
		}
		bool open = (FishingController.sInstance != null && FishingController.sInstance.IsUnlockFishOrder())
			|| FishingController.GetLevel() >= 4;
		return open && fishInLine < FishingController.GetFishingOrderLimit() && GetFishOrderId() >= 0;
	}

	/// <summary>A fish order whose fish the player can catch at present, or -1.</summary>
	public int GetFishOrderId()
	{
		var candidates = new List<OrderList.InnerClass>();
		foreach (var order in AllOrders())
		{
			if (order.HasItemOfShopType(ShopType.FISH) && IsForLevel(order, PlayerController.GetLevel()) && IsItemsUnlocked(order, PlayerController.GetLevel()))
			{
				candidates.Add(order);
			}
		}
		return Draw(candidates);
	}

	/// <summary>Once flower orders are open, one customer in FLOWER_BED_ORDER_PERCENT asks for flowers (one at a time).</summary>
	public bool IsFlowerBedOrder()
	{
		int level = PlayerController.GetLevel();
		if (level < FlowerBedSettings.ORDER_UNLOCK_MIN_LEVEL)
		{
			return false;
		}
		if (CountInLine(order => order.HasItemOfShopType(ShopType.FLOWER)) > 0)
		{
			return false;
		}
		return Random.Range(0, 100) < FLOWER_BED_ORDER_PERCENT && GetReceptionFlowerBedOrderId() >= 0;
	}

	/// <summary>A flower order for the player's level (the top flower level beyond it), or -1.</summary>
	public int GetReceptionFlowerBedOrderId()
	{
		int level = Mathf.Min(PlayerController.GetLevel(), FlowerBedSettings.ORDER_UNLOCK_MAX_LEVEL);
		return Draw(TestExtractionFlowerBedOrder(level));
	}

	/// <summary>An ordinary order for the player's level, or -1 when the table has none.</summary>
	public int GetOrderId()
	{
		return Draw(TestExtractionNormalOrder(PlayerController.GetLevel(), 0));
	}

	/// <summary>
	/// The ordinary orders (neither fish nor flowers) drawn at the level whose items are open by
	/// then; difficulty above 0 keeps only orders of that difficulty.
	/// </summary>
	public List<OrderList.InnerClass> TestExtractionNormalOrder(int level, int difficulty)
	{
		var result = new List<OrderList.InnerClass>();
		foreach (var order in AllOrders())
		{
			if (order.HasItemOfShopType(ShopType.FISH) || order.HasItemOfShopType(ShopType.FLOWER))
			{
				continue;
			}
			if (difficulty > 0 && order.Difficulty != difficulty)
			{
				continue;
			}
			if (IsForLevel(order, level) && IsItemsUnlocked(order, level))
			{
				result.Add(order);
			}
		}
		return result;
	}

	/// <summary>The flower orders drawn at the level.</summary>
	public List<OrderList.InnerClass> TestExtractionFlowerBedOrder(int level)
	{
		var result = new List<OrderList.InnerClass>();
		foreach (var order in AllOrders())
		{
			if (order.HasItemOfShopType(ShopType.FLOWER) && IsForLevel(order, level) && IsItemsUnlocked(order, level))
			{
				result.Add(order);
			}
		}
		return result;
	}

	private static IEnumerable<OrderList.InnerClass> AllOrders()
	{
		OrderList orders = Orders;
		if (orders == null || orders.Param == null)
		{
			yield break;
		}
		foreach (var order in orders.Param)
		{
			if (order != null && order.GetOrder(0) != ItemList.NONE)
			{
				yield return order;
			}
		}
	}

	/// <summary>A MaxLevel of 0 sets no upper bound.</summary>
	private static bool IsForLevel(OrderList.InnerClass order, int level)
	{
		return order.MinLevel <= level && (order.MaxLevel <= 0 || level <= order.MaxLevel);
	}

	private static bool IsItemsUnlocked(OrderList.InnerClass order, int level)
	{
		for (int i = 0; i < OrderList.ITEM_COUNT; i++)
		{
			ItemList item = order.GetOrder(i);
			if (item == ItemList.NONE)
			{
				continue;
			}
			ItemListParam.InnerClass param = GameController.GetItemParam(item);
			if (param == null || param.UnLockLevel > level)
			{
				return false;
			}
			if (param.ShopType == ShopType.FISH && param.UnLockFishingLevel > FishingController.GetLevel())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>How many customers now in line hold an order that matches.</summary>
	private static int CountInLine(System.Predicate<OrderList.InnerClass> match)
	{
		OrderList orders = Orders;
		if (orders == null || ShopLineManager.sInstance == null || ShopLineManager.sInstance.m_VisitCats == null)
		{
			return 0;
		}
		int count = 0;
		foreach (var cat in ShopLineManager.sInstance.m_VisitCats)
		{
			if (cat != null && cat.m_OrderId >= 0 && cat.m_OrderId < orders.Param.Length && match(orders.Param[cat.m_OrderId]))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// One of the candidates at random, rather one that nobody in line holds; easier orders come
	/// more often (weight 1 / difficulty). Gives the index in the table, or -1.
	/// </summary>
	private static int Draw(List<OrderList.InnerClass> candidates)
	{
		if (candidates.Count == 0)
		{
			return -1;
		}
		var fresh = candidates.FindAll(order => CountInLine(o => o == order) == 0);
		if (fresh.Count > 0)
		{
			candidates = fresh;
		}
		float total = 0f;
		foreach (var order in candidates)
		{
			total += 1f / Mathf.Max(1, order.Difficulty);
		}
		float r = Random.Range(0f, total);
		OrderList.InnerClass chosen = candidates[candidates.Count - 1];
		foreach (var order in candidates)
		{
			r -= 1f / Mathf.Max(1, order.Difficulty);
			if (r < 0f)
			{
				chosen = order;
				break;
			}
		}
		return System.Array.IndexOf(Orders.Param, chosen);
	}
}
