/*
 * Runs one customer order from opening to payout. SetParameter clears the last order's state,
 * looks the order up by id, fills every slot and hooks each OrderUserItem to OnAddItem. Each
 * accepted hand-over raises that slot's entry in m_SetCounts and redraws it through UpdateSlot.
 * Once IsComplete holds, ClearOrder pays out and starts m_ClearTimer, which Opened counts down by
 * Time.deltaTime before closing. While m_ClearTimer is below zero the order takes items; at zero
 * or above, hand-overs and both buttons are locked until FinishClose sets it back to -1.
 */
using UnityEngine;

/// <summary>
/// The order of the customer first in line at the second island's cat shop: the items it asks
/// for beside the player's own, handed over one by one (OrderUserItem). Once all are there the
/// customer pays money, experience and cat coins, gives its presents and leaves glad; sent away,
/// it leaves without.
/// </summary>
public class ShopOrderIsland2Dialog : DialogBase
{
	public const string DIALOG_NAME = "DialogShopOrderIsland2";

	/// <summary>
	/// These sizes are only defaults: serialized arrays set in the inspector replace them, so every
	/// use checks the index against the array's own length and skips null entries.
	/// </summary>
	[SerializeField] private ItemIconSprite[] m_OrderIcons = new ItemIconSprite[OrderListIsland2.ITEM_COUNT];
	[SerializeField] private TextMeshHelper[] m_OrderCounts = new TextMeshHelper[OrderListIsland2.ITEM_COUNT];
	[SerializeField] private OrderUserItem[] m_UserItems = new OrderUserItem[OrderListIsland2.ITEM_COUNT];
	[SerializeField] private TextMeshHelper[] m_UserCounts = new TextMeshHelper[OrderListIsland2.ITEM_COUNT];
	[SerializeField] private TextMeshHelper m_MoneyText;
	[SerializeField] private TextMeshHelper m_ExpText;
	[SerializeField] private TextMeshHelper m_NyanCoinText;
	[SerializeField] private TextMeshHelper m_SerifText;
	/// <summary>Shown over the order once it is cleared.</summary>
	[SerializeField] private GameObject m_ClearObject;
	/// <summary>Seconds the clear is shown before the dialog closes.</summary>
	[SerializeField] private float m_ClearTime = 2.0f;

	private OrderShopModel.CustomerData m_Data;
	private OrderListIsland2.InnerClass m_Order;
	/// <summary>
	/// Counts handed over per slot. Nothing leaves the inventory before ClearOrder, so these are
	/// reservations, and UpdateSlot subtracts them from the shown stock.
	/// </summary>
	private int[] m_SetCounts = new int[OrderListIsland2.ITEM_COUNT];
	private float m_ClearTimer = -1f;

	/// <summary>Takes the customer's order (OrderShopModel.CustomerData).</summary>
	public override void SetParameter(params object[] args)
	{
		// No arguments keep the last state. A first argument that is not CustomerData leaves
		// m_Data and m_Order null, so every slot reads as empty and is hidden.
		if (args == null || args.Length == 0)
		{
			return;
		}
		m_Data = args[0] as OrderShopModel.CustomerData;
		// m_Order is non-null only when m_Data is, which is why ClearOrder can use m_Data
		// unchecked.
		m_Order = (m_Data != null) ? CustomerUtil.GetOrder(m_Data.OrderId) : null;
		m_ClearTimer = -1f;
		for (int i = 0; i < m_SetCounts.Length; i++)
		{
			m_SetCounts[i] = 0;
		}
		if (m_ClearObject != null)
		{
			m_ClearObject.SetActive(false);
		}
		for (int i = 0; i < OrderListIsland2.ITEM_COUNT; i++)
		{
			ItemList item = GetItem(i);
			if (i < m_UserItems.Length && m_UserItems[i] != null)
			{
				m_UserItems[i].gameObject.SetActive(item != ItemList.NONE);
				m_UserItems[i].SetUp(i, item, OnAddItem);
				var icon = m_UserItems[i].GetComponentInChildren<ItemIconSprite>(true);
				if (icon != null && item != ItemList.NONE)
				{
					icon.SetSprite(item);
				}
			}
			if (i < m_OrderIcons.Length && m_OrderIcons[i] != null)
			{
				m_OrderIcons[i].gameObject.SetActive(item != ItemList.NONE);
				if (item != ItemList.NONE)
				{
					m_OrderIcons[i].SetSprite(item);
				}
			}
			UpdateSlot(i);
		}
		if (m_MoneyText != null && m_Order != null)
		{
			m_MoneyText.SetText(Util.Number2StringComma(m_Order.Money));
		}
		if (m_ExpText != null && m_Order != null)
		{
			m_ExpText.SetText(Util.Number2StringComma(m_Order.ExperiencePoint));
		}
		if (m_NyanCoinText != null && m_Data != null)
		{
			m_NyanCoinText.SetText(Util.Number2StringComma(m_Data.NyanCoin));
		}
		if (m_SerifText != null && m_Data != null)
		{
			m_SerifText.SetText(m_Data.Serif);
		}
	}

	private ItemList GetItem(int slot)
	{
		// Slots past the order's list read as ItemList.NONE with a count of 0, so a shorter order
		// hides its trailing widgets and IsComplete ignores them.
		if (m_Order == null || slot >= m_Order.ItemList.Count)
		{
			return ItemList.NONE;
		}
		return m_Order.ItemList[slot];
	}

	private int GetCount(int slot)
	{
		if (m_Order == null || slot >= m_Order.CountList.Count)
		{
			return 0;
		}
		return m_Order.CountList[slot];
	}

	/// <summary>The customer the order belongs to, while it waits at the counter.</summary>
	private Customer GetCustomer()
	{
		if (m_Data == null || CustomerManager.sInstance == null)
		{
			return null;
		}
		return CustomerManager.sInstance.GetCustomerID(m_Data.CustomerId);
	}

	/// <summary>One more of a slot's item goes to the customer, while more are asked for and the player has them.</summary>
	private bool OnAddItem(OrderUserItem userItem)
	{
		int slot = userItem.OrderNum;
		if (m_ClearTimer >= 0f || m_Order == null || slot < 0 || slot >= m_SetCounts.Length)
		{
			return false;
		}
		// Refuses once the slot is full, or when the player owns no more than is already reserved:
		// owning 2 with 2 handed over gives 2 <= 2, so a third tap is turned down.
		if (m_SetCounts[slot] >= GetCount(slot) || PlayerController.GetItemCount(userItem.Item) <= m_SetCounts[slot])
		{
			return false;
		}
		m_SetCounts[slot]++;
		UpdateSlot(slot);
		if (IsComplete())
		{
			ClearOrder();
		}
		return true;
	}

	private bool IsComplete()
	{
		for (int i = 0; i < OrderListIsland2.ITEM_COUNT; i++)
		{
			if (GetItem(i) != ItemList.NONE && m_SetCounts[i] < GetCount(i))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>The items are taken, the customer pays and gives its presents, and leaves glad.</summary>
	private void ClearOrder()
	{
		for (int i = 0; i < OrderListIsland2.ITEM_COUNT; i++)
		{
			ItemList item = GetItem(i);
			if (item != ItemList.NONE)
			{
				// The full asked count leaves the inventory here, once, at payout.
				PlayerController.AddItemCount(item, -GetCount(i));
			}
		}
		PlayerController.AddMoney(m_Order.Money, true);
		PlayerController.AddExperience(m_Order.ExperiencePoint);
		PlayerController.AddDummyExperience(m_Order.ExperiencePoint);
		if (m_Data.NyanCoin > 0)
		{
			PlayerController.AddCatCoin(m_Data.NyanCoin, "OrderId:" + m_Data.OrderId);
		}
		foreach (var present in m_Data.SpecialPresents)
		{
			// Null presents, negative item ids and counts of zero or less are skipped; other ids
			// are cast straight to ItemList.
			if (present == null || present.ItemId < 0 || present.ItemCount <= 0)
			{
				continue;
			}
			ItemList item = (ItemList)present.ItemId;
			ItemUtility.AddItem(item, present.ItemCount);
		}
		AchievementController.sInstance.CountUp("TOTAL_CLEAR_ORDER", 1);
		if (CustomerManager.sInstance != null)
		{
			CustomerManager.sInstance.ClearOrder(GetCustomer());
		}
		m_ClearTimer = m_ClearTime;
		if (m_ClearObject != null)
		{
			m_ClearObject.SetActive(true);
		}
		for (int i = 0; i < OrderListIsland2.ITEM_COUNT; i++)
		{
			UpdateSlot(i);
		}
	}

	private void UpdateSlot(int slot)
	{
		ItemList item = GetItem(slot);
		int need = GetCount(slot);
		if (slot < m_OrderCounts.Length && m_OrderCounts[slot] != null)
		{
			m_OrderCounts[slot].gameObject.SetActive(item != ItemList.NONE);
			m_OrderCounts[slot].SetText(m_SetCounts[slot] + "/" + need);
		}
		if (slot < m_UserCounts.Length && m_UserCounts[slot] != null)
		{
			m_UserCounts[slot].gameObject.SetActive(item != ItemList.NONE);
			// Before payout the shown stock is inventory minus reserved; after payout the
			// inventory has already dropped, so nothing is subtracted again. Owning 5 of an item
			// asked 3 times shows 3 after two hand-overs, and 5 - 3 = 2 after payout.
			int left = PlayerController.GetItemCount(item) - (m_ClearTimer >= 0f ? 0 : m_SetCounts[slot]);
			m_UserCounts[slot].SetText(Util.Number2StringComma(Mathf.Max(0, left)));
		}
	}

	protected override void Opened()
	{
		if (m_ClearTimer >= 0f)
		{
			m_ClearTimer -= Time.deltaTime;
			if (m_ClearTimer < 0f)
			{
				// Pinned at 0 rather than left negative, so the order stays locked and neither
				// CheckTouch nor the buttons run while the dialog closes.
				m_ClearTimer = 0f;
				UIController.CloseDialog(DIALOG_NAME);
			}
			return;
		}
		CheckTouch();
	}

	protected override void FinishClose()
	{
		m_ClearTimer = -1f;
		m_Data = null;
		m_Order = null;
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "CloseButton":
			if (m_ClearTimer < 0f)
			{
				UIController.CloseDialog(DIALOG_NAME);
			}
			break;
		case "ButtonByeBye":
			if (m_ClearTimer < 0f && CustomerManager.sInstance != null)
			{
				CustomerManager.sInstance.CancelOrder(GetCustomer());
				UIController.CloseDialog(DIALOG_NAME);
			}
			break;
		}
	}
}
