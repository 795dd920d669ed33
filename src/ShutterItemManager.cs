/*
 * Shows one item's count and icon stack on the shutter. Start derives the item from the
 * GameObject's name, reads the player's count and fills every child icon with that item's sprite.
 */
using UnityEngine;

//----------------------------------------------------------------------
//!	シャッターに張り付いている２枚アイテム表示
//----------------------------------------------------------------------
public class ShutterItemManager : MonoBehaviour {
	public exSpriteFont	m_CountFont;
	public exSprite		m_ItemIcon;
	public exSprite[]	m_ItemChildIcon = new exSprite[9];
	public ItemList		m_ItemList;
	public int			m_Count;

	void Start()
	{
		ItemListParam item = GameController.sInstance.m_ItemList;
		// Enum.Parse throws unless the name matches an ItemList member exactly.
		m_ItemList = (ItemList)System.Enum.Parse(typeof(ItemList), name);
		m_Count = PlayerController.GetItemCount(m_ItemList);
		SetItemCount(m_Count);
		SpriteUtility.SetItemSprite(m_ItemIcon, m_ItemList, ItemMaterialType.Default);
		foreach(exSprite  child in m_ItemChildIcon)
		{
			SpriteUtility.SetItemSprite(child, m_ItemList, ItemMaterialType.Default);
		}
	}
	
	//----------------------------------------------------------------------
	//!	二つのアイテムの個数表示
	//----------------------------------------------------------------------
	public void SetItemCount(int count, bool active = false)
	{
		m_Count = count;
		// A count of zero or less hides the object unless active is true, which the hit check
		// passes so the board stays up at zero.
		if(m_Count <= 0 && !active)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);

		m_CountFont.text = m_Count.ToString();

		int spriteNum = m_Count/10;
		if(spriteNum<=0)
        {
			spriteNum = (m_Count>0)?1:0;
		}
		else if(spriteNum>=9)
        {
			spriteNum = 9;
		}
		for(int i=0; i<m_ItemChildIcon.Length; i++)
		{
			m_ItemChildIcon[i].gameObject.SetActive(i<spriteNum);
		}
	}
}
