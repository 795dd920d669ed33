using System;
using UnityEngine;

/// <summary>
/// An item of the player's in an order dialog, beside the order slot it fills. Dragging it (or
/// holding it) hands the customer one item at a time; let go, it springs back to its place.
/// </summary>
public class OrderUserItem : MonoBehaviour
{
	/// <summary>Shown while the item is held.</summary>
	[SerializeField] private GameObject m_SelectMark;

	private int m_OrderNum = -1;
	private ItemList m_Item = ItemList.NONE;
	private Vector3 m_DefaultPosition;
	private bool m_HasDefaultPosition;
	private Func<OrderUserItem, bool> m_OnAdd;

	public int OrderNum { get { return m_OrderNum; } }
	public ItemList Item { get { return m_Item; } }

	/// <summary>Puts the item beside order slot orderNum; onAdd hands one over and tells whether it was taken.</summary>
	public void SetUp(int orderNum, ItemList item, Func<OrderUserItem, bool> onAdd)
	{
		m_OrderNum = orderNum;
		m_Item = item;
		m_OnAdd = onAdd;
		m_DefaultPosition = transform.localPosition;
		m_HasDefaultPosition = true;
		SetVisiblity(false);
	}

	/// <summary>Hands the customer one of the item; false when it is not taken.</summary>
	public bool AddItemSingle()
	{
		if (m_OnAdd == null || m_Item == ItemList.NONE)
		{
			return false;
		}
		return m_OnAdd(this);
	}

	public void ResetPosition()
	{
		if (m_HasDefaultPosition)
		{
			transform.localPosition = m_DefaultPosition;
		}
		SetVisiblity(false);
	}

	public void SetVisiblity(bool visible)
	{
		if (m_SelectMark != null)
		{
			m_SelectMark.SetActive(visible);
		}
	}
}
