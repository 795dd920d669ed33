/*
 * Shows a vertically scrolling list of shop shelves by reusing a fixed pool of seven shelf
 * objects. Create lays them out 350 units apart and fills them from a data list. ScrollShelfs
 * moves them and wraps any shelf that passes the top or bottom limit to the other end, refilling
 * it with the next or previous data entry. After StartReverb, UpdateReverb replays the last swipe
 * step as momentum that shrinks every frame. Scrolling past the first or last shelf starts an
 * eased coroutine scroll back. Shelf taps go to the callbacks given to Create, and lookup helpers
 * map item ids, categories and badges to shelf indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopShelfController : MonoBehaviour
{
	// ========================================================================
	// constants
	// ========================================================================
	private readonly Vector3 SHELF_BASE_POSITION = new Vector3(-100.0f, 0.0f, -1.0f); // この座標からY方向にスクロールする
	/// <summary>
	/// Pool size: Create always builds this many shelf objects, whatever the data count. Seven
	/// shelves at 350 spacing span 2450, exactly the gap between the ±1225 limits, so a wrapped
	/// shelf lands one spacing beyond the shelf at the other end.
	/// </summary>
	private readonly float SHELF_NUM = 7; // 表示可能なShopShelfの数 
	private readonly float SHELF_DIFF = 350.0f; // Shelf同士のY軸方向の距離
	private readonly float MAX_SHELF_POSITION_Y = 1225.0f; // ShopShelfの一番上のピクセル座標
	private readonly float MIN_SHELF_POSITION_Y = -1225.0f; // ShopShelfの一番下のピクセル座標
	/// <summary>
	/// Lies beyond the ±1225 wrap limits, so dummy item markers for off-screen shelves sit above or
	/// below the visible range.
	/// </summary>
	private readonly float DUMMY_ITEM_POSITION_Y = 1500.0f;
	private readonly float AUTO_SCROLL_TIME = 1.2f; // 目的地に到着する時間

	// ========================================================================
	// variales
	// ========================================================================
	private List<ShopShelf> m_shopShelfList = new List<ShopShelf>();
	/// <summary>
	/// Empty objects made by FindItemTransformByItemId to mark items on shelves that are not
	/// currently shown.
	/// </summary>
	private List<GameObject> m_DummyShopItem = new List<GameObject>();
	[SerializeField] private GameObject m_shopShelfPrefab;	// 1棚に対応するシェルフを作ってメンバーに登録しとく

	private List<ShopShelf.Data> m_shelfDataList;
	private Action<int> m_onTapItemCallBack = null;
	private Action<string> m_onTapCategoryCallBack = null;
	/// <summary>
	/// The running auto-scroll coroutine; non-null means scrolling. AutoScrollUpdate checks it
	/// every frame and stops moving once it is cleared.
	/// </summary>
	private IEnumerator m_autoScrollAction = null;

	private bool m_isReverb = false;
	/// <summary>
	/// The last vertical scroll step, in world units; UpdateReverb reuses it as decaying momentum
	/// after StartReverb.
	/// </summary>
	private float m_reverbY = 0.0f;

	[SerializeField] private ShopShelf m_topShelf;
	[SerializeField] private ShopShelf m_lastShelf;
	private GameObject m_DummyShopItemObjects;

	// ========================================================================
	// get-set property
	// ========================================================================
	public bool IsAutoScroll {
		get { return m_autoScrollAction != null; }
	}

	public ShopShelf TopShelf {
		get { return m_topShelf; }
	}

	// ========================================================================
	// MonoBehaviour functions
	// ========================================================================
	private void Update()
	{
		UpdateReverb();
	}

	// ========================================================================
	// general functions
	// ========================================================================
	public void Create(List<ShopShelf.Data> shelfDataList, Action<int> onTapItemCallBack = null, Action<string> onTapCategoryCallBack = null, int shelfStartIndex = 0)
	{
		this.m_onTapItemCallBack = onTapItemCallBack;
		this.m_onTapCategoryCallBack = onTapCategoryCallBack;
		m_shelfDataList = shelfDataList;
		// Stops any auto-scroll left from an earlier list so it does not keep moving the new
		// shelves.
		StopAutoScroll();
		m_autoScrollAction = null;
		m_reverbY = 0.0f;
		m_isReverb = false;

		// At most seven shelves get data. The start index is clamped so a full window fits: with
		// 10 entries and start 5, 5 > 3, so addIndex is 3 and the shelves show entries 3 to 9.
		// With 4 entries, addIndex is 0 and shelves 4 to 6 get null data.
		var dataCount = (int)Mathf.Min(this.SHELF_NUM, shelfDataList.Count);
		var shelfCount = (int)SHELF_NUM;
		int addIndex = shelfStartIndex;
		if (shelfStartIndex < 0)
		{
			addIndex = 0;
		}
		else if (shelfStartIndex > shelfDataList.Count - SHELF_NUM)
		{
			addIndex = (int)Mathf.Max((0), shelfDataList.Count - SHELF_NUM);
		}

		// 初期棚を作る
		for (var i = 0; i < shelfCount; i++)
		{
			// 枠を作成しshelfDataを渡してDraw指示をする
			var obj = (GameObject)Instantiate(m_shopShelfPrefab);
			obj.transform.parent = this.transform;
			// Stacks the shelves downward from the base, at local y 0, -350, ... -2100 for i 0 to
			// 6.
			obj.transform.localPosition = SHELF_BASE_POSITION + new Vector3(0.0f, SHELF_DIFF * i * -1.0f, 0.0f);
			obj.transform.localScale = Vector3.one;
			var shelf = obj.GetComponent<ShopShelf>();
			if (shelfDataList.Count > i + addIndex)
			{
				shelf.CreateShelf(shelfDataList[i + addIndex], OnTappedShopItem, CategoryButtonReleased);
			}
			else
			{
				shelf.CreateShelf(null, OnTappedShopItem, CategoryButtonReleased);
			}

			m_shopShelfList.Add(shelf);

			if (i == 0)
			{
				m_topShelf = shelf;
			}

			// This is the last shelf holding data, not the last object. With an empty list,
			// m_lastShelf is left as it was.
			if (i == dataCount - 1)
			{
				m_lastShelf = shelf;
			}
		}
	}

	public void Close()
	{
		// Momentum is stopped first so UpdateReverb does not scroll shelves that are about to be
		// destroyed.
		StopReverb();

		// 新商品取得
		if (m_shelfDataList != null)
		{
			// Every item id in every shelf's data, shown or not, is passed to
			// PlayerController.RemoveNewShopItemList.
			foreach (ShopShelf.Data shelfData in m_shelfDataList)
			{
				// ショップアイテム
				foreach (ShopItem.Data shopItem in shelfData.m_itemDataList)
				{
					PlayerController.RemoveNewShopItemList((ItemList)shopItem.m_itemId);
				}
			}
		}

		foreach (var shopShelf in m_shopShelfList)
		{
			shopShelf.Destroy();
		}

		m_shopShelfList.Clear();
	}

	/**
     * moveVectorの方向に挙動する(スワイプ)
     */
	public void ScrollShelfs(Vector3 moveVector)
	{ 
		// Needs Create to have set both end shelves; until then, swipes do nothing.
		if (m_topShelf == null || m_lastShelf == null)
		{
			return;
		}

		foreach (var shelf in m_shopShelfList)
		{
			// moveVector is applied in world space, but the limits below are checked in local
			// space.
			shelf.m_transform.position += moveVector;
		}
	
		// 限界に達したシェルフは折り返す
		foreach (var shelf in m_shopShelfList)
		{
			var pos = shelf.m_transform.localPosition;
			// A shelf past the top is moved one spacing below the current last shelf and refilled
			// with the next entry. With no next entry, it stays past the limit.
			if (pos.y >= this.MAX_SHELF_POSITION_Y)
			{
				// 表示されるShelfデータがなくなったら何もしない
				var index = this.m_lastShelf.m_shopShelfData.m_index + 1;
				if (index < this.m_shelfDataList.Count)
				{
					// 一番上まで来たShelfを一番下の座標にして最新データで更新する
					shelf.m_transform.localPosition = this.m_lastShelf.m_transform.localPosition - new Vector3(0.0f, this.SHELF_DIFF, 0.0f);
					shelf.CreateShelf(this.m_shelfDataList[index], OnTappedShopItem, CategoryButtonReleased);
	
					m_lastShelf = shelf;
	
					// topShelf更新
					Vector3 topShelfPos = Vector3.zero;
					foreach (var tmpShelf in m_shopShelfList)
					{
						if (topShelfPos.y < tmpShelf.m_transform.localPosition.y)
						{
							topShelfPos = tmpShelf.m_transform.localPosition;
							m_topShelf = tmpShelf;
						}
					}
				}
			}
			else if (shelf.m_transform.localPosition.y <= MIN_SHELF_POSITION_Y)
			{
				// Mirror case: a shelf past the bottom moves one spacing above the top shelf and
				// takes the previous entry, unless the top shelf already shows entry 0.
				var index = m_topShelf.m_shopShelfData.m_index - 1;
				if (index >= 0)
				{
					// 一番下まで来たShelfを一番上の座標にして最新データで更新する
					shelf.m_transform.localPosition = m_topShelf.m_transform.localPosition + new Vector3(0.0f, this.SHELF_DIFF, 0.0f);
					shelf.CreateShelf(m_shelfDataList[index], OnTappedShopItem, CategoryButtonReleased);

					m_topShelf = shelf;

					// bottomShelf更新
					Vector3 lastShelfPos = Vector3.zero;
					foreach (var tmpShelf in m_shopShelfList)
					{
						if (lastShelfPos.y > tmpShelf.m_transform.localPosition.y)
						{
							lastShelfPos = tmpShelf.m_transform.localPosition;
							m_lastShelf = tmpShelf;
						}
					}
				}
			}
		}

		// リバウンド処理のためにスクロール量を記憶しておく
		m_reverbY = moveVector.y;
		// The background moves opposite to the shelves at a small fraction of the step; for
		// example, a 100-unit step scrolls it by -0.32.
		ShopDialog.sInstance.ScrollBackground(new Vector2(0f, moveVector.y) * -0.0032f);
	}

	/// <summary>
	/// Shifts local positions directly, without the wrapping, end-shelf or momentum bookkeeping
	/// that ScrollShelfs does.
	/// </summary>
	public void MoveShelfs(Vector3 moveVector)
	{
		foreach(var shelf in m_shopShelfList)
		{
			shelf.transform.localPosition += moveVector;
		}
	}

	/**
     * リバウンド開始
     */
	public void StartReverb()
	{
		m_isReverb = true;
	}

	public void StopReverb()
	{
		m_isReverb = false;
	}

	private void UpdateReverb()
	{
		if (m_isReverb)
		{
			// Momentum shrinks by 10% each frame; a step of 20 falls to 0.01 or below after about
			// 73 frames.
			m_reverbY *= 0.9f;
			ScrollShelfs(new Vector3(0.0f, m_reverbY, 0.0f));
			if (Mathf.Abs(m_reverbY) <= 0.01f)
			{
				StopReverb();
			}

			// 一番最初/最後のShelfを超えてスクロールしているかなら一番最初/最後のShelfに自動で戻す
			var tSP = m_topShelf.m_transform.localPosition;
			if (tSP.y < 0.0f && m_topShelf.m_shopShelfData.m_index == 0)
			{
				AutoScrollToTargetShelf(m_topShelf.m_shopShelfData.m_index);
			}

			if (m_lastShelf.m_transform.localPosition.y > 0.0f && m_lastShelf.m_shopShelfData.m_index == m_shelfDataList.Count - 1)
			{
				AutoScrollToTargetShelf(m_lastShelf.m_shopShelfData.m_index);
			}
		}
	}

	/**
     * 任意の棚に自動スクロールで移動
     */
	public void AutoScrollToTargetShelf(int targetShelfIndex)
	{
		// The distance that puts the target entry at local y 0: entries are 350 apart, counted
		// from the top shelf's offset. For example, with the top shelf at index 2 and y 100 and a
		// target of 5, 3×350 - 100 = 950. Index 2 moves to 1050, and index 5, three spacings below
		// it, moves to 0.
		var moveValue = (targetShelfIndex - m_topShelf.m_shopShelfData.m_index) * SHELF_DIFF - m_topShelf.m_transform.localPosition.y;
		m_isReverb = false;
		m_reverbY = 0.0f;

		StopAutoScroll();
		m_autoScrollAction = AutoScrollUpdate(AUTO_SCROLL_TIME, moveValue);
		StartCoroutine(m_autoScrollAction);
	}

	// 対象のアイテムシェルフまで自動スクロールで移動
	public void AutoScrollToTargetItem(int itemId)
	{
		var shelfIndex = FindShelfIndexByItemId(itemId);
		if (shelfIndex >= 0)
		{
			AutoScrollToTargetShelf(shelfIndex);
		}
	}

	// 対象のカテゴリシェルフまで自動スクロールで移動
	public void AutoScrollToTargetCategory(string category)
	{
		var shelfIndex = FindShelfIndexByCategory(category);
		if (shelfIndex >= 0)
		{
			AutoScrollToTargetShelf(shelfIndex);
		}
	}

	// 対象のバッジタイプシェルフまで自動スクロールで移動
	public void AutoScrollToTargetBadge(ShopShelfLayout.BadgeType badgeType)
	{
		var shelfIndex = FindShelfIndexByBadgeType(badgeType);
		if (shelfIndex >= 0)
		{
			AutoScrollToTargetShelf(shelfIndex);
		}
	}

	public void StopAutoScroll()
	{
		if (m_autoScrollAction != null)
		{
			// StopAllCoroutines ends every coroutine on this component, not only the auto-scroll.
			// Nothing is stopped when no auto-scroll is running.
			StopAllCoroutines();
			StopCoroutine(m_autoScrollAction);
			m_autoScrollAction = null;
		}
	}

	private IEnumerator AutoScrollUpdate(float moveTime, float target)
	{
		//開始するタイミングで、開始時間をセットする
		float startTime = Time.time;
		//移動にかかる時間＝Ｉｎｔｅｒｐｏｌａｔｅにかかる時間
		float time = moveTime;
		//進んだ時間
		float value = 0.0f;
		float movedValue = 0.0f;

		//時間が続く限り
		while (Time.time - startTime <= time)
		{
			// Cleared by StopAutoScroll; the loop then ends and the final correction below is
			// skipped.
			if (m_autoScrollAction == null)
			{
				break;
			}

			//進んだ時間をセット
			float t = (Time.time - startTime) / time;

			//指定した時間を超えたなら補正値で綺麗に終わらせておく
			if (t > 1.0f)
			{
				t = 1.0f;
			}

			// Smoothstep easing 3t² - 2t³ gives a slow start and end; for example, t 0.25 gives
			// 0.156 and t 0.5 gives 0.5.
			value = t * t * (3f - 2f * t);
			// Only the step since the last frame is applied, because ScrollShelfs moves relative
			// to the current position. The target is in the shelves' own units and ScrollShelfs
			// moves in world units, so it is scaled by the shelves' scale on the screen.
			var moveValue = value * target - movedValue;

			ScrollShelfs(Vector3.Scale(Vector3.up * moveValue, transform.lossyScale));
			movedValue = value * target;

			// Keeps the step that ScrollShelfs recorded from turning into momentum if reverb
			// starts after the scroll.
			m_reverbY = 0.0f;

			yield return null;
		}

		// The loop ends once elapsed time passes moveTime, usually before t reached 1, so the
		// remaining distance is applied here to land exactly on target.
		if (m_autoScrollAction != null)
		{
			ScrollShelfs(Vector3.Scale(Vector3.up * (target - movedValue), transform.lossyScale));
			m_autoScrollAction = null;
		}
		yield break;
	}

	// アイテムが選択されたらセットされたコールバックを呼ぶ
	public void OnTappedShopItem(int itemId)
	{
		// These two handlers are given to every shelf in CreateShelf; taps go nowhere when Create
		// got no callback.
		if (m_onTapItemCallBack != null)
		{
			m_onTapItemCallBack(itemId);
		}
	}

	public void CategoryButtonReleased(string category)
	{
		if (m_onTapCategoryCallBack != null)
		{
			m_onTapCategoryCallBack(category);
		}
	}

	/// <summary>
	/// Returns the data's m_index for the first shelf containing the item, not its list position,
	/// and -1 when the item is absent. The category and badge finders follow the same rule.
	/// </summary>
	public int FindShelfIndexByItemId(int itemId)
	{
		foreach (var shelfData in m_shelfDataList)
		{
			foreach (var itemData in shelfData.m_itemDataList)
			{
				if (itemData.m_itemId == itemId)
				{
					return shelfData.m_index;
				}
			}
		}

		return -1;
	}

	public int FindShelfIndexByCategory(string category)
	{
		foreach (var shelfData in m_shelfDataList)
		{
			if (shelfData.m_category == category)
			{
				return shelfData.m_index;
			}
		}

		return -1;
	}

	public int FindShelfIndexByBadgeType(ShopShelfLayout.BadgeType badgeType)
	{
		// Matching is by enum name against the shelf data's badge string.
		var badge = badgeType.ToString();
		foreach (var shelfData in m_shelfDataList)
		{
			if (shelfData.m_badgeType == badge)
			{
				return shelfData.m_index;
			}
		}

		return -1;
	}

	public Transform FindItemTransformByItemId(int itemId)
	{
		// The visible shelves are asked first; a dummy marker is made only if none of them shows
		// the item.
		foreach (var item in m_shopShelfList)
		{
			var shelfItem = item.FindItemTransformByItemId(itemId);
			if (shelfItem != null)
			{
				return shelfItem;
			}
		}

		if (this.m_shelfDataList == null || this.m_shelfDataList.Count <= 0)
		{
			return null;
		}

		// 表示されていない棚の場合はダミーを作って画面外のカリングするようにする
		foreach (var shelf in this.m_shelfDataList)
		{
			int itemNum = 0;
			bool find = false;
			foreach (var itemData in shelf.m_itemDataList)
			{
				if (itemData.m_itemId == itemId)
				{
					find = true;
					break;
				}

				itemNum++;
			}

			if (find == false)
			{
				continue;
			}

			if (this.m_topShelf == null || this.m_lastShelf == null)
			{
				continue; 
			}

			// The container is created on first use at the shelf base, so the dummies share the
			// shelves' origin.
			if (m_DummyShopItemObjects == null)
			{
				m_DummyShopItemObjects = new GameObject();
				m_DummyShopItemObjects.name = "DummyObjects";
				m_DummyShopItemObjects.transform.parent = this.transform;
				m_DummyShopItemObjects.transform.localPosition = SHELF_BASE_POSITION;
			}

			GameObject obj = null;
			Transform itemTransform = null;
			// Dummies are named by item id, so repeated lookups reuse one object per id.
			var findDummyShopItem = m_DummyShopItemObjects.transform.Find(itemId.ToString());
			if( findDummyShopItem != null)
			{
				itemTransform = findDummyShopItem;
				obj = findDummyShopItem.gameObject;
			}
			else
			{
				obj = new GameObject();
				itemTransform = obj.transform;
				obj.name = itemId.ToString();
				itemTransform.parent = m_DummyShopItemObjects.transform;
			}

			// Items on shelves before the current top shelf are placed above the visible range at
			// +1500; all others go below at -1500. BOXITEM sits at x 0; other items step right
			// from the left-aligned base by their index in the shelf.
			if (shelf.m_index < this.m_topShelf.m_shopShelfData.m_index)
			{
				if (itemId == (int)ItemList.BOXITEM)
				{
					itemTransform.localPosition = new Vector3(0.0f, DUMMY_ITEM_POSITION_Y, 0.0f);
				}
				else
				{
					itemTransform.localPosition = new Vector3(ShopShelf.BASE_POSITION_LEFT_ALIGMENT + ShopShelf.DICETANCE_LEFT_ALIGMENT * itemNum, DUMMY_ITEM_POSITION_Y, 0.0f);
				}
			}
			else
			{
				if (itemId == (int)ItemList.BOXITEM)
				{
					itemTransform.localPosition = new Vector3(0.0f, DUMMY_ITEM_POSITION_Y * -1.0f, 0.0f);
				}
				else
				{
					itemTransform.localPosition = new Vector3(ShopShelf.BASE_POSITION_LEFT_ALIGMENT + ShopShelf.DICETANCE_LEFT_ALIGMENT * itemNum, DUMMY_ITEM_POSITION_Y * -1.0f, 0.0f);
				}
			}

			m_DummyShopItem.Add(obj);

			return itemTransform;
		}
		return null;
	}
}
