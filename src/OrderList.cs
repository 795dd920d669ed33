/*
 * Looks up the first island's order rows and answers whether an order asks for a given kind of
 * shop's goods. OrderList keeps the serialized rows; each InnerClass row stores its four item
 * slots as separate field pairs. GetOrder and GetOrderCount turn a slot index into those fields,
 * so loops can walk the slots by number. HasItemOfShopType walks the slots, reads each item's shop
 * type through GameController.GetItemParam, and IsFishingOrder asks it for FISH.
 */
using System;
using UnityEngine;

/// <summary>
/// The first island's order table: each order asks for up to four items and pays money and
/// experience. Param is indexed by order id.
/// </summary>
public class OrderList : DataClassBase
{
	/// <summary>
	/// Bounds the slot loop in HasItemOfShopType and matches the four cases of GetOrder; a larger
	/// value would only reach slots that answer NONE and are skipped.
	/// </summary>
	public const int ITEM_COUNT = 4;

	[SerializeField]
	private InnerClass[] m_Param = new InnerClass[0];

	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	/// <summary>True when the order asks for fish (any of its items is sold in the fish shop).</summary>
	public bool IsFishingOrder(int orderId)
	{
		// orderId is used as a position in m_Param, not matched against each row's OrderId; -1 or
		// any id past the end answers false instead of throwing.
		if (orderId < 0 || orderId >= m_Param.Length)
		{
			return false;
		}
		return m_Param[orderId].HasItemOfShopType(ShopType.FISH);
	}

	[Serializable]
	public class InnerClass
	{
		[SerializeField] private int m_OrderId = 0;
		[SerializeField] private int m_MinLevel = 0;
		[SerializeField] private int m_MaxLevel = 0;
		[SerializeField] private int m_Difficulty = 0;
		[SerializeField] private int m_Money = 0;
		[SerializeField] private int m_ExperiencePoint = 0;
		[SerializeField] private ItemList m_Order_0 = ItemList.NONE;
		[SerializeField] private int m_OrderCount_0 = 0;
		[SerializeField] private ItemList m_Order_1 = ItemList.NONE;
		[SerializeField] private int m_OrderCount_1 = 0;
		[SerializeField] private ItemList m_Order_2 = ItemList.NONE;
		[SerializeField] private int m_OrderCount_2 = 0;
		[SerializeField] private ItemList m_Order_3 = ItemList.NONE;
		[SerializeField] private int m_OrderCount_3 = 0;

		public int OrderId { get { return m_OrderId; } set { m_OrderId = value; } }
		/// <summary>Player levels at which the order may be drawn.</summary>
		public int MinLevel { get { return m_MinLevel; } set { m_MinLevel = value; } }
		public int MaxLevel { get { return m_MaxLevel; } set { m_MaxLevel = value; } }
		public int Difficulty { get { return m_Difficulty; } set { m_Difficulty = value; } }
		public int Money { get { return m_Money; } set { m_Money = value; } }
		public int ExperiencePoint { get { return m_ExperiencePoint; } set { m_ExperiencePoint = value; } }
		public ItemList Order_0 { get { return m_Order_0; } set { m_Order_0 = value; } }
		public int OrderCount_0 { get { return m_OrderCount_0; } set { m_OrderCount_0 = value; } }
		public ItemList Order_1 { get { return m_Order_1; } set { m_Order_1 = value; } }
		public int OrderCount_1 { get { return m_OrderCount_1; } set { m_OrderCount_1 = value; } }
		public ItemList Order_2 { get { return m_Order_2; } set { m_Order_2 = value; } }
		public int OrderCount_2 { get { return m_OrderCount_2; } set { m_OrderCount_2 = value; } }
		public ItemList Order_3 { get { return m_Order_3; } set { m_Order_3 = value; } }
		public int OrderCount_3 { get { return m_OrderCount_3; } set { m_OrderCount_3 = value; } }

		/// <summary>The item of slot 0 to 3.</summary>
		public ItemList GetOrder(int index)
		{
			switch (index)
			{
			case 0: return m_Order_0;
			case 1: return m_Order_1;
			case 2: return m_Order_2;
			case 3: return m_Order_3;
			}
			// Any index outside 0 to 3 gives NONE, which callers like HasItemOfShopType treat as
			// an empty slot.
			return ItemList.NONE;
		}

		/// <summary>The count asked for in slot 0 to 3.</summary>
		public int GetOrderCount(int index)
		{
			switch (index)
			{
			case 0: return m_OrderCount_0;
			case 1: return m_OrderCount_1;
			case 2: return m_OrderCount_2;
			case 3: return m_OrderCount_3;
			}
			// Out of range slots ask for nothing.
			return 0;
		}

		public bool HasItemOfShopType(ShopType shopType)
		{
			for (int i = 0; i < ITEM_COUNT; i++)
			{
				ItemList item = GetOrder(i);
				// Empty slots are skipped before any item lookup.
				if (item == ItemList.NONE)
				{
					continue;
				}
				ItemListParam.InnerClass param = GameController.GetItemParam(item);
				// An item with no parameter row never matches. For example, slots {a fish shop
				// item, NONE, NONE, NONE} return true at i = 0.
				if (param != null && param.ShopType == shopType)
				{
					return true;
				}
			}
			return false;
		}
	}
}
