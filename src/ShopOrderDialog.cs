using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The order of a customer at the first island's shop (or the second island's order line): the
/// items it asks for beside the player's own, which are handed over one by one (OrderUserItem);
/// once all are there the order is cleared, the pay and presents are shown, and the customer
/// leaves when the dialog closes.
/// </summary>
public class ShopOrderDialog : DialogBase
{
	public const string DIALOG_NAME = "DialogShopOrder";

	public static ShopOrderDialog sInstance;

	/// <summary>Name of the customer whose order is open (empty when none).</summary>
	public string m_SelectCatName = string.Empty;
	/// <summary>A present coming out of the order (UISpecialItemManager).</summary>
	public GameObject m_GetSpecialItemObj;
	/// <summary>The presents shown for the cleared order; taken away on closing.</summary>
	public List<GameObject> m_SpecialItems = new List<GameObject>();

	/// <summary>For each order slot: the item asked for.</summary>
	[SerializeField] private ItemIconSprite[] m_OrderIcons = new ItemIconSprite[OrderList.ITEM_COUNT];
	/// <summary>For each order slot: handed over / asked for.</summary>
	[SerializeField] private TextMeshHelper[] m_OrderCounts = new TextMeshHelper[OrderList.ITEM_COUNT];
	/// <summary>For each order slot: the player's item that is handed over.</summary>
	[SerializeField] private OrderUserItem[] m_UserItems = new OrderUserItem[OrderList.ITEM_COUNT];
	/// <summary>For each order slot: how many the player has.</summary>
	[SerializeField] private TextMeshHelper[] m_UserCounts = new TextMeshHelper[OrderList.ITEM_COUNT];
	[SerializeField] private TextMeshHelper m_MoneyText;
	[SerializeField] private TextMeshHelper m_ExpText;
	/// <summary>Shown over the order once it is cleared.</summary>
	[SerializeField] private GameObject m_ClearObject;

	private OrderIsland1CharaManager m_OrderCat;
	private int m_OrderId = -1;
	private int[] m_SetCounts = new int[OrderList.ITEM_COUNT];
	/// <summary>Seconds the clear is shown before the dialog closes; below 0 while not cleared.</summary>
	private float m_ClearTime = -1f;

	private void Awake()
	{
		sInstance = this;
	}

	/// <summary>Takes the customer (its OrderIsland1CharaManager) whose order is opened.</summary>
	public override void SetParameter(params object[] args)
	{
		if (args == null || args.Length == 0)
		{
			return;
		}
		var component = args[0] as Component;
		OrderIsland1CharaManager cat = args[0] as OrderIsland1CharaManager;
		if (cat == null && component != null)
		{
			cat = component.GetComponent<OrderIsland1CharaManager>();
		}
		SetOrderCat(cat);
	}

	public OrderIsland1CharaManager GetOrderCat()
	{
		return m_OrderCat;
	}

	public bool IsOrderCharaFunassyi()
	{
		return m_OrderCat is OrderShopFunassyiManager;
	}

	public bool IsOrderCharaGachapin()
	{
		return m_OrderCat is OrderShopGachapinManager;
	}

	public bool IsOrderCharaMukku()
	{
		return m_OrderCat is OrderShopMukkuManager;
	}

	/// <summary>The shop line has taken count of slot orderNum's item.</summary>
	public void AddItemCount(int orderNum, int count)
	{
		if (orderNum < 0 || orderNum >= m_SetCounts.Length)
		{
			return;
		}
		m_SetCounts[orderNum] = count;
		UpdateSlot(orderNum);
	}

	/// <summary>
	/// The order is cleared: the clear mark and the pay are shown for time seconds (longer with
	/// presents), then the dialog closes and the customer leaves.
	/// </summary>
	public void SetClearAnimation(float time, int orderId)
	{
		m_ClearTime = Mathf.Max(time, 0.1f);
		if (m_ClearObject != null)
		{
			m_ClearObject.SetActive(true);
		}
		if (OrderAddMoney.sInstance != null && ShopLineManager.sInstance != null)
		{
			OrderAddMoney.sInstance.Play(ShopLineManager.sInstance.GetOrderMoney(orderId), ShopLineManager.sInstance.GetOrderExp());
		}
		for (int i = 0; i < m_UserItems.Length; i++)
		{
			UpdateSlot(i);
		}
	}

	private void SetOrderCat(OrderIsland1CharaManager cat)
	{
		m_OrderCat = cat;
		m_ClearTime = -1f;
		m_SelectCatName = (cat != null) ? cat.transform.name : string.Empty;
		for (int i = 0; i < m_SetCounts.Length; i++)
		{
			m_SetCounts[i] = 0;
		}
		if (m_ClearObject != null)
		{
			m_ClearObject.SetActive(false);
		}
		if (OrderAddMoney.sInstance != null)
		{
			OrderAddMoney.sInstance.ResetAnimation();
		}
		ShopLineManager line = ShopLineManager.sInstance;
		if (cat == null || line == null)
		{
			m_OrderId = -1;
			return;
		}
		m_OrderId = cat.m_OrderId;
		line.m_SelectCat = cat;
		line.SelectOrder(m_OrderId);
		line.ResetItemCount();

		OrderList.InnerClass order = GetOrder();
		for (int i = 0; i < OrderList.ITEM_COUNT; i++)
		{
			ItemList item = (order != null) ? order.GetOrder(i) : ItemList.NONE;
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
		if (m_MoneyText != null)
		{
			m_MoneyText.SetText(Util.Number2StringComma(line.GetOrderMoney(m_OrderId)));
		}
		if (m_ExpText != null && order != null)
		{
			m_ExpText.SetText(Util.Number2StringComma(order.ExperiencePoint));
		}
	}

	private OrderList.InnerClass GetOrder()
	{
		OrderList orders = GameController.sInstance != null ? GameController.sInstance.m_OrderList : null;
		if (orders == null || m_OrderId < 0 || m_OrderId >= orders.Param.Length)
		{
			return null;
		}
		return orders.Param[m_OrderId];
	}

	/// <summary>One more of a slot's item goes to the customer, while the player has one more than handed over.</summary>
	private bool OnAddItem(OrderUserItem userItem)
	{
		if (m_ClearTime >= 0f || ShopLineManager.sInstance == null || m_OrderCat == null)
		{
			return false;
		}
		int slot = userItem.OrderNum;
		if (slot < 0 || slot >= m_SetCounts.Length || PlayerController.GetItemCount(userItem.Item) <= m_SetCounts[slot])
		{
			return false;
		}
		return ShopLineManager.sInstance.AddItem(slot, userItem.Item, 1);
	}

	private void UpdateSlot(int slot)
	{
		OrderList.InnerClass order = GetOrder();
		if (order == null)
		{
			return;
		}
		ItemList item = order.GetOrder(slot);
		int need = order.GetOrderCount(slot);
		if (slot < m_OrderCounts.Length && m_OrderCounts[slot] != null)
		{
			m_OrderCounts[slot].gameObject.SetActive(item != ItemList.NONE);
			m_OrderCounts[slot].SetText((m_ClearTime >= 0f ? need : m_SetCounts[slot]) + "/" + need);
		}
		if (slot < m_UserCounts.Length && m_UserCounts[slot] != null)
		{
			m_UserCounts[slot].gameObject.SetActive(item != ItemList.NONE);
			m_UserCounts[slot].SetText(Util.Number2StringComma(Mathf.Max(0, PlayerController.GetItemCount(item) - (m_ClearTime >= 0f ? 0 : m_SetCounts[slot]))));
		}
	}

	protected override void Opened()
	{
		if (m_ClearTime >= 0f)
		{
			m_ClearTime -= Time.deltaTime;
			if (m_ClearTime < 0f)
			{
				m_ClearTime = 0f;
				UIController.CloseDialog(DIALOG_NAME);
			}
			return;
		}
		CheckTouch();
	}

	protected override void FinishClose()
	{
		bool cleared = m_ClearTime >= 0f;
		m_ClearTime = -1f;
		foreach (GameObject special in m_SpecialItems)
		{
			if (special != null)
			{
				Destroy(special);
			}
		}
		m_SpecialItems.Clear();
		if (OrderAddMoney.sInstance != null)
		{
			OrderAddMoney.sInstance.ResetAnimation();
		}
		if (ShopLineManager.sInstance != null)
		{
			ShopLineManager.sInstance.ResetItemCount();
			if (cleared)
			{
				// The cleared customer walks off and the reward flies from it.
				ShopLineManager.sInstance.ClearOrderFieldAction();
				UIController.UpdateOrderLineList();
			}
		}
		m_SelectCatName = string.Empty;
		m_OrderCat = null;
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "CloseButton":
			if (m_ClearTime < 0f)
			{
				UIController.CloseDialog(DIALOG_NAME);
			}
			break;
		case "ButtonByeBye":
			if (m_ClearTime < 0f && m_OrderCat != null && ShopLineManager.sInstance != null)
			{
				OrderIsland1CharaManager cat = m_OrderCat;
				TutorialController.CatByebye();
				ShopLineManager.sInstance.ByeBye(cat);
				TutorialController.OnCancelOrder(cat);
				UIController.CloseDialog(DIALOG_NAME);
			}
			break;
		}
	}
}
