/*
 * Fills the count box attached to the shutter for one item: a stack of item icons (one per ten
 * items), a carried-item sprite, a count text and a sold-out marker. The two-argument overload
 * sets every item sprite and the count. The count-only overload reuses the sprites already set and
 * also plays the ItemCounter animation, so the item overload must run first for the icons to be
 * right.
 */
using UnityEngine;

//----------------------------------------------------------------------
//!	シャッターに張り付いている個数表示ボックス
//----------------------------------------------------------------------
public class ShutterBoxManager : MonoBehaviour {
	//----------------------------------------------------------------------
	//	member
	//----------------------------------------------------------------------
	public ItemList			m_ItemName;			//	アイテム名
	public exSprite[]		m_ItemSpriteList;	//	アイテム画像
	public TextMeshHelper	m_ItemCountText;	//	個数表示用テキスト
	public int				m_Count;			//	アイテムの個数
	public exSprite			m_MoveItemSprite;	//	運ばれているアイテム
	public TextMeshHelper	m_MoveItemCount;	//	運ばれている個数
	public GameObject		m_SoldOutObj;		//	品切れ表示したいオブジェクト達
	public exSprite			m_SoldOutSprite;	//	在庫切れのスプライト
	public Animation		m_CounterBaseAnimation;		//	カウンターベースのアニメーション再生コンポーネント

	//----------------------------------------------------------------------
	//	method
	//----------------------------------------------------------------------
	//!	シャッターボックスの各パラメーター設定
	public void SetShutterBoxParam(ItemList item, int count)
	{
		m_Count = count;			// 個数取得
		m_ItemName = item;			// アイテムの種類を取得

		exAtlas atlas = m_ItemSpriteList[0].atlas;		// アトラス取得
		
		// アイテムの個数をもと表示個数を求める
		int spriteNum = m_Count/10;
		if(spriteNum<=0)
        {
			spriteNum = (m_Count>0) ? 1 : 0;
		}
		else if(9<=spriteNum)
        {
			spriteNum = 9;
		}
		// アイテム個数表示
		for(int i=0; i<m_ItemSpriteList.Length; i++)
		{
			SpriteUtility.SetItemSprite(m_ItemSpriteList[i], item, ItemMaterialType.Default);
			// Icons at index spriteNum and above are hidden, so with a list shorter than nine the
			// stack tops out at the list length.
			m_ItemSpriteList[i].gameObject.SetActive(i<spriteNum);
		}

		// 運ばれてくるアイテムの表示
		SpriteUtility.SetItemSprite(m_MoveItemSprite, item, ItemMaterialType.Default);
		SpriteUtility.SetItemSprite(m_SoldOutSprite, item, ItemMaterialType.Default);

		// 個数が０以上なら~~
		if(0<m_Count)
		{
			//	テキストを黒くする
			m_MoveItemCount.Color = Color.black;
			m_ItemCountText.Color = Color.black;
			m_SoldOutObj.SetActive(false);
			m_MoveItemSprite.gameObject.SetActive(true);
		}
		else
        {
			//	テキストを赤くする
			m_MoveItemCount.Color = Color.red;
			m_ItemCountText.Color = Color.red;
			m_SoldOutObj.SetActive(true);
			m_MoveItemSprite.gameObject.SetActive(false);
		}

		// Both texts show the raw count, including zero or negative values.
		m_MoveItemCount.SetText(m_Count.ToString());
		m_ItemCountText.SetText(m_Count.ToString());

		//	運ばれてくるアイテムの名前を変更する(GetItemMngで使う)
		m_MoveItemSprite.transform.name = m_ItemName.ToString();
	}

	/// <summary>
	/// Updates only the count, the colours and the icon visibility, using the same rules as the
	/// item overload, then plays ItemCounter on the counter base.
	/// </summary>
	public void SetShutterBoxParam(int count)
	{
		m_Count = count;			// 個数取得

		// アイテムの個数をもと表示個数を求める
		int spriteNum = m_Count/10;
		if(spriteNum<=0)
        {
			spriteNum = (m_Count>0) ? 1 : 0;
		}
		else if(9<=spriteNum)
        {
			spriteNum = 9;
		}
		// アイテム個数表示
		for(int i=0; i<m_ItemSpriteList.Length; i++)
		{
			m_ItemSpriteList[i].gameObject.SetActive(i<spriteNum);
		}

		// 個数が０以上なら~~
		if(0<m_Count)
		{
			//	テキストを黒くする
			m_MoveItemCount.Color = Color.black;
			m_ItemCountText.Color = Color.black;
			m_SoldOutObj.SetActive(false);
			m_MoveItemSprite.gameObject.SetActive(true);
		}
		else
        {
			//	テキストを赤くする
			m_MoveItemCount.Color = Color.red;
			m_ItemCountText.Color = Color.red;
			m_SoldOutObj.SetActive(true);
			m_MoveItemSprite.gameObject.SetActive(false);
		}

		m_MoveItemCount.SetText(m_Count.ToString());
		m_ItemCountText.SetText(m_Count.ToString());
		m_CounterBaseAnimation.Play("ItemCounter");
	}
}
