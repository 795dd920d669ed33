using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One line of the order line list: a customer waiting in line with its order (the items, the
/// pay and the presents), or the timer of a customer still to come. The kinds of customer show
/// their line in their own subclass.
/// </summary>
public class OrderLineDialogBase : MonoBehaviour
{
	[Serializable]
	public class SpecialUIParts
	{
		/// <summary>The board of the presents.</summary>
		public Transform SpecialBase;
		/// <summary>One slot per present: a label with an "Item" icon and an "Item_Coin" mark.</summary>
		public List<Transform> SpecialItems = new List<Transform>();
	}

	protected Color NORMAL_TITLE_COLOR = new Color(1f, 126f / 255f, 126f / 255f);
	protected Color NORMAL_PAPER_COLOR = new Color(1f, 250f / 255f, 232f / 255f);
	protected Color NORMAL_TEXT_COLOR = new Color(96f / 255f, 64f / 255f, 40f / 255f);
	protected Color NORMAL_OUTLINE_COLOR = Color.white;
	/// <summary>Money or experience raised by an event.</summary>
	protected Color INCREASE_TEXT_COLOR = new Color(1f, 80f / 255f, 40f / 255f);
	protected Color SHORTAGE_TEXT_COLOR = new Color(1f, 40f / 255f, 40f / 255f);
	protected Color EVENT_SHOP_LABEL_COLOR = new Color(1f, 210f / 255f, 60f / 255f);
	protected Color DEFAULT_SHOP_LABEL_COLOR_BLUE = new Color(110f / 255f, 190f / 255f, 1f);
	protected Color DEFAULT_SHOP_LABEL_COLOR_RED = new Color(1f, 120f / 255f, 120f / 255f);

	/// <summary>The customer's picture, playing its idle clip.</summary>
	[SerializeField] protected Animation m_CatAnimation;
	/// <summary>The option sprites over the picture.</summary>
	[SerializeField] protected Transform m_CatOptionList;
	[SerializeField] protected GameObject m_ShortageButton;
	/// <summary>The bar of the timer, scaled along x with the time left.</summary>
	[SerializeField] protected exSprite m_TimerMeter;
	[SerializeField] protected TextMeshHelper m_TimerTextMesh;
	[SerializeField] protected SpecialUIParts m_UIParts = new SpecialUIParts();

	/// <summary>The customer of the line (an order line).</summary>
	protected OrderIsland1CharaManager m_Island1CharaManager;
	protected int m_OrderId = -1;
	protected List<ItemList> m_OrderItem = new List<ItemList>();
	protected List<int> m_OrderItemCount = new List<int>();

	/// <summary>True while the line counts down to a customer's coming (a timer line).</summary>
	public bool m_IsCountingTime = false;
	/// <summary>The length of that wait, in seconds.</summary>
	public long m_RevisitMaxTime = 0L;
	/// <summary>When the customer comes.</summary>
	protected long m_RevisitTime = 0L;
	/// <summary>The slot of ShopLineManager's wait times that the timer shows.</summary>
	protected int m_WaitId = -1;
	/// <summary>True once the wait is over and the customer is on its way.</summary>
	protected bool m_MovingFlag = false;

	/// <summary>Counts the timer down; once it runs out the customer is on its way.</summary>
	protected virtual void Update()
	{
		if (!m_IsCountingTime)
		{
			return;
		}
		long remaining = -GameController.GetDiffTime(m_RevisitTime);
		if (remaining <= 0L)
		{
			SetOrderLineMove();
			return;
		}
		if (m_TimerMeter != null)
		{
			float rate = (m_RevisitMaxTime > 0L) ? Mathf.Clamp01((float)remaining / m_RevisitMaxTime) : 0f;
			m_TimerMeter.scale = new Vector2(rate, 1f);
		}
		if (m_TimerTextMesh != null)
		{
			m_TimerTextMesh.SetText(FormatTime(remaining));
		}
	}

	/// <summary>Shows the line of a customer waiting with its order.</summary>
	public virtual void SetOrderLineMenu(OrderIsland1CatManager order)
	{
		m_Island1CharaManager = order;
		m_OrderId = order.m_OrderId;
		m_IsCountingTime = false;
		m_MovingFlag = false;
	}

	/// <summary>Shows the timer of the customer who comes at revisitTime, after a wait of maxRevisitTime seconds.</summary>
	public virtual void SetOrderLineWait(int id, long revisitTime, long maxRevisitTime)
	{
		m_WaitId = id;
		m_RevisitTime = revisitTime;
		m_RevisitMaxTime = maxRevisitTime;
		m_IsCountingTime = true;
		m_MovingFlag = false;
		ShowTimerUI();
	}

	/// <summary>The wait is over: the line shows that the customer is on its way.</summary>
	public virtual void SetOrderLineMove()
	{
		m_IsCountingTime = false;
		m_MovingFlag = true;
		ShowTimerUI();
	}

	/// <summary>Ends the waits of every line of the list.</summary>
	public virtual void SkipTimeAll()
	{
	}

	/// <summary>Logs rubies spent on skipping (this line, or every line).</summary>
	public virtual void SendSkipTimeActionLog(bool isSkipAll, string useRuby)
	{
	}

	/// <summary>Shows only what a timer line shows.</summary>
	protected virtual void ShowTimerUI()
	{
		foreach (Transform t in transform)
		{
			t.gameObject.SetActive(t.name == "Timer");
		}
	}

	/// <summary>
	/// Fills an item slot with item index of the order: its icon ("Icon") and how many the player
	/// has of how many are asked for ("Count"), red while too few.
	/// </summary>
	protected void SetUpItem(Transform slot, int index)
	{
		slot.gameObject.SetActive(true);
		if (index < 0 || index >= m_OrderItem.Count)
		{
			slot.gameObject.SetActive(false);
			return;
		}
		ItemList item = m_OrderItem[index];
		int need = (index < m_OrderItemCount.Count) ? m_OrderItemCount[index] : 0;
		int have = PlayerController.GetItemCount(item);

		ItemIconSprite icon = slot.GetComponentInChildren<ItemIconSprite>(true);
		if (icon != null)
		{
			icon.gameObject.SetActive(true);
			icon.SetSprite(item);
		}
		Transform count = slot.FindChild("Count");
		TextMeshHelper text = (count != null) ? count.GetComponent<TextMeshHelper>() : slot.GetComponentInChildren<TextMeshHelper>(true);
		if (text != null)
		{
			text.gameObject.SetActive(true);
			text.SetText(Mathf.Min(have, 9999) + "/" + need);
			text.SetColor(have < need ? SHORTAGE_TEXT_COLOR : NORMAL_TEXT_COLOR);
		}
	}

	/// <summary>Seconds as m:ss, or h:mm:ss from an hour on.</summary>
	protected static string FormatTime(long seconds)
	{
		seconds = Math.Max(0L, seconds);
		long h = seconds / 3600L;
		long m = (seconds / 60L) % 60L;
		long s = seconds % 60L;
		return (h > 0L) ? string.Format("{0}:{1:00}:{2:00}", h, m, s) : string.Format("{0}:{1:00}", m, s);
	}
}
