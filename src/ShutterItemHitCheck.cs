/*
 * Tracks the count on one shutter item board and its hit box. SetCount and DecrementCount update
 * the font text, and each decrement is forwarded to the ShutterItemManager that Start finds on the
 * grandparent.
 */
using UnityEngine;

public class ShutterItemHitCheck : MonoBehaviour {

	public GameObject	m_HitObj;	// 二つの個数表示ボードの当たり判定
	public GameObject	m_ItemCountBase;
	public exSpriteFont	m_ItemCountFont;
	public ItemList		m_Item;
	public int			m_ItemCount;
	ShutterItemManager	m_ShutterItemMng;

	// Use this for initialization
	void Start () {
		m_ShutterItemMng = transform.parent.parent.GetComponent<ShutterItemManager>();
	}

	void OnTriggerStay(Collider other)
	{
		// Holds the last collider seen in each physics step; it is not cleared when the contact
		// ends.
		m_HitObj = other.gameObject;
	}


	public void SetItem(ItemList item)
	{
		m_Item = item;
	}

	public void SetCount(int num)
	{
		m_ItemCount = num;
		m_ItemCountFont.text = m_ItemCount.ToString();
		m_ItemCountBase.SetActive(true);
		// The collider is enabled only while the count is positive.
		GetComponent<BoxCollider>().enabled = 0<m_ItemCount;
	}

	// Decrement Item Count
	public void DecrementCount(int num = 1)
	{
		m_ItemCount -= num;
		m_ItemCountFont.text = m_ItemCount.ToString();
		// 二つの個数表示ボックスを更新させる
		m_ShutterItemMng.SetItemCount(m_ItemCount, true);
		if(m_ItemCount <= 0)
		{
			m_ItemCountFont.topColor = Color.red;
			m_ItemCountFont.botColor = Color.red;
			GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			m_ItemCountFont.topColor = Color.black;
			m_ItemCountFont.botColor = Color.black;
		}
	}
}
