/*
 * Shows one item's large icon and count on the shutter, loading the icon from a dynamic atlas only
 * while the box is near the shutter's vertical centre. Update cycles through CHECK, LOADING and
 * READY: it requests the sprite when the box comes in range of ShutterParentManager, shows it once
 * loading and blitting finish, and cancels it when the box leaves. LateUpdate refreshes the camera
 * size and switches the box's children with the same range test. The SetShutterBoxParam overloads
 * set the count text, colour and visibility, while SetSpriteScale and SetSpriteOffset size and
 * place the icon per item.
 */
using UnityEngine;
using DynamicAtlas;
using System.Collections.Generic;
using System.Linq;

//----------------------------------------------------------------------
//!	シャッターアイテムの個数表示
//----------------------------------------------------------------------
public class ShutterNormalBoxManager : MonoBehaviour {
	//----------------------------------------------------------------------
	//	member
	//----------------------------------------------------------------------
	public ItemList			m_ItemName;			//	アイテム名
	public TextMeshHelper	m_ItemCountText;	//	個数表示用テキスト
	public int				m_Count;			//	アイテムの個数
	public exSprite	m_ItemSpriteBig;	//!<アイテムアイコン大
	float	inCameraSizeMergin;	//!<カメラ表示判定のしきい値
	float	inCameraSize;		//!<カメラ表示判定メージン
	bool	beforeActive;		//!<前回の表示状態
	/// <summary>
	/// -1 never equals a real child count, so the first _SetChildActive call always runs.
	/// </summary>
	int		beforeChildCount = -1;	//!<子の個数
	ShutterNormalBoxManager.STATE m_State = STATE.CHECK;	//!<エラーが出ていたのでここで初期状態を定義しました

	public enum STATE
	{
		WAIT,
		CHECK,
		LOAD,
		LOADING,
		READY,
		NUM,
	}

	//----------------------------------------------------------------------
	//	method
	//----------------------------------------------------------------------
	//	カメラの表示範囲計算を行う
	void Awake()
	{
		// The size is cached here so _IsVisiable has a range before the first LateUpdate refreshes
		// it.
		Camera p_uiCamera = UICamera.Get();
		inCameraSize = p_uiCamera.orthographicSize;
	}
		void Start()
	{
		// The GameObject's name must match an ItemList member exactly, or Enum.Parse throws.
		m_ItemName = (ItemList)System.Enum.Parse(typeof(ItemList), name);
		// サイズを調整
		m_ItemSpriteBig.GetComponent<Renderer>().enabled = false;
		m_ItemSpriteBig.loadAsync = true;
		m_ItemSpriteBig.dynamicAtlasAutoLoad = false;
		// 必ずCancelLoadを先に指定すること！
		m_ItemSpriteBig.CancelLoad();
		SpriteUtility.SetItemSprite(m_ItemSpriteBig, m_ItemName, ItemMaterialType.Default);

        // 追加
		if(m_ItemSpriteBig.atlas!=null && m_ItemSpriteBig.atlas.dynamic==false)
		{
			// A sprite from a static atlas needs no dynamic load, so it is shown at once, with an
			// empty mesh created first if the filter has none.
			if(m_ItemSpriteBig.meshFilter.mesh==null)
			{
				m_ItemSpriteBig.meshFilter.mesh = new Mesh();
			}
			m_ItemSpriteBig.GetComponent<Renderer>().enabled = true;
		}
	}

	void Update()
	{
		switch(m_State)
		{
		case STATE.CHECK:
			if(_IsVisiable())
			{
				m_ItemSpriteBig.GetComponent<Renderer>().enabled = false;
				m_ItemSpriteBig.LoadDynamicSprite(ResourceLoader.PRIORITY.HIGHEST);
				m_State = STATE.LOADING;
			}
			break;
		case STATE.LOADING:
			m_ItemSpriteBig.GetComponent<Renderer>().enabled = false;
			// The renderer is forced off every frame until both the load and the blit notification
			// report completion. If either returns false, the state stays LOADING and is checked
			// again next frame.
			if(m_ItemSpriteBig.IsLoadComplete()==true)
			{
				if(DynamicSpriteManager.NotifyBlitComplete(m_ItemSpriteBig)==true)
				{
					m_ItemSpriteBig.GetComponent<Renderer>().enabled = true;
					m_ItemSpriteBig.UpdateDynamicAtlasMesh();
					m_State = STATE.READY;
				}
			}
			break;
		case STATE.READY:
			if(_IsVisiable()==false)
			{
				// Leaving the range cancels the load and returns to CHECK, so coming back into
				// range requests the sprite again.
				m_ItemSpriteBig.CancelLoad();
				m_ItemSpriteBig.GetComponent<Renderer>().enabled = false;
				m_State = STATE.CHECK;
			}
			break;
		}
	}

	void LateUpdate()
	{
		Camera p_uiCamera = UICamera.Get();
		inCameraSize = p_uiCamera.orthographicSize;
		_SetChildActive(_IsVisiable());
	}
	void _SetChildActive(bool active)
	{
		//前回とTransform.childCountが変わらない限り、処理を行わない.
		if(active == beforeActive && transform.childCount == beforeChildCount)
			return;
		//count数を更新
		beforeActive = active;
		// Because the child count is recorded, children added later are switched too even when
		// visibility has not changed.
		beforeChildCount = transform.childCount;
		foreach(Transform tf in transform)
		{
			GameObject go = tf.gameObject;
			// XOR is true only when the child's own active flag differs from the target, so
			// SetActive is called only on children that need a change.
			if(go.activeSelf ^ active)
			{
				go.SetActive(active);
			}
		}
	}
	bool _IsVisiable()
	{
		float dif;
		// The box counts as visible when its vertical distance to ShutterParentManager is below
		// the camera's orthographic size, which is half the view height. With size 5 and the
		// parent at y 0, a box at y 4 is visible and one at y -6 is not.
		dif = (transform.position.y - ShutterParentManager.sInstance.transform.position.y);
		return (Mathf.Abs(dif) < inCameraSize);
	}
	//!	シャッターボックスの各パラメーター設定
	public void SetShutterBoxParam(ItemList item, int count)
	{
		m_Count = count;			// 個数取得
		m_ItemName = item;			// アイテムの種類を取得
		
		// サイズを調整
		m_ItemSpriteBig.GetComponent<Renderer>().enabled = false;
		m_ItemSpriteBig.loadAsync = true;
		m_ItemSpriteBig.dynamicAtlasAutoLoad = false;
		m_ItemSpriteBig.CancelLoad();
		SpriteUtility.SetItemSprite(m_ItemSpriteBig, m_ItemName, ItemMaterialType.Default);
		// Resetting to CHECK makes Update load the new item's sprite the next time the box is in
		// range.
		m_State = STATE.CHECK;

		// 個数が０以上なら~~
		this.gameObject.SetActive(m_Count>0);
		// 個数表示
		m_ItemCountText.SetText(UIController.GetItemCountText(m_Count));
	}

	//----------------------------------------------------------------------
	//	個数表示を変更する
	//----------------------------------------------------------------------
	public void SetShutterBoxParam(Dictionary<ItemList,int> sortItems, Dictionary<ItemList,int> secondSortItems = null)
	{
		// The count comes from the player's inventory for the item set in Start, not from the
		// dictionaries, whose values serve only as required amounts.
		m_Count = PlayerController.GetItemCount(m_ItemName);			// 個数取得

		bool isFirstSortTarget = (sortItems!=null && sortItems.Keys.Contains<ItemList>(m_ItemName));
		bool isSecondSortTarget = (secondSortItems!=null && secondSortItems.Keys.Contains<ItemList>(m_ItemName));

		// 個数を更新
		bool visiblity = (m_Count>0 || isFirstSortTarget==true || isSecondSortTarget==true);
		// A box stays visible at zero when its item appears in either sort dictionary.
		if(gameObject.activeInHierarchy!=visiblity)
			gameObject.SetActive(visiblity);

		// Color の書き換えに１ms はかかるっぽいので条件分岐してます.
		m_ItemCountText.Color = (m_Count>0) ? 
			((isFirstSortTarget && m_Count<sortItems[m_ItemName])? Color.red : Color.black): Color.red;
		// The colour set above is red when the count is zero or less, or when the item is in
		// sortItems and the count is below the required amount. For example, requiring 3 with 2
		// held gives red, and with 3 held gives black. secondSortItems never affects the colour.
		m_ItemCountText.Apply();
		
		string countString = UIController.GetItemCountText(m_Count);
		// The text is rewritten only when the formatted count differs from what is shown.
		if(m_ItemCountText.text.Equals(countString)==false)
		{
			m_ItemCountText.SetText(countString);
		}
	}

	public void SetSpriteScale()
	{
		// The base scale comes from the shop type, then the item switch below overrides it for the
		// items it lists, so the second switch wins. A fish item that is not listed keeps the size
		// from FishDictionaryDialog.
		ItemListParam.InnerClass itemParam = GameController.GetItemParam(m_ItemName);
		if(itemParam != null)
		{
			// 業界、共通に応じて大きさ調整
			switch(itemParam.ShopType)
			{
			case ShopType.TOOL:
			case ShopType.RECYCLE:
				m_ItemSpriteBig.scale = new Vector2(1.2f, 1.2f);
				break;
			case ShopType.FISH:
				m_ItemSpriteBig.scale = FishDictionaryDialog.GetFishSize(itemParam.ObjectName);
				break;
			default:
				m_ItemSpriteBig.scale = new Vector2(1.8f, 1.8f);
				break;
			}
			// ピンポイント的に大きさ調整
			switch(itemParam.ObjectName)
			{
			/* 花業界 */
			case ItemList.FLORISTPOINSETTIARED:
			case ItemList.FLORISTPOINSETTIAPINK:
			case ItemList.FLORISTPOINSETTIAWHITE:
			case ItemList.FLORISTCATTLEYAWHITE:
			case ItemList.FLORISTCATTLEYAYELLOW:
			case ItemList.FLORISTCATTLEYAORANGE:
			case ItemList.FLORISTCATTLEYAPINK:
			case ItemList.FLORISTCATTLEYAPURPLE:
			case ItemList.FLORISTCOSMOSPINK:
			case ItemList.FLORISTCOSMOSWHITE:
			case ItemList.FLORISTCOSMOSRED:
			case ItemList.FLORISTCOSMOSYELLOW:
			case ItemList.FLORISTCHRISTMASROSEWHITE:
			case ItemList.FLORISTCHRISTMASROSEYELLOW:
			case ItemList.FLORISTCHRISTMASROSEPINK:
			case ItemList.FLORISTCHRISTMASROSERED:
			case ItemList.FLORISTCAMELLIAPINK:
			case ItemList.FLORISTCAMELLIAWHITE:
			case ItemList.FLORISTCAMELLIARED:
			case ItemList.FLORISTDAISYWHITE:
			case ItemList.FLORISTDAISYRED:
			case ItemList.FLORISTDAISYPURPLE:
			case ItemList.FLORISTDAISYBLUE:
			case ItemList.FLORISTTHISTLEPINK:
			case ItemList.FLORISTTHISTLEWHITE:
			case ItemList.FLORISTTHISTLEPURPLE:
			case ItemList.FLORISTCYCLAMENPINK:
			case ItemList.FLORISTCYCLAMENWHITE:
			case ItemList.FLORISTCYCLAMENRED:
			case ItemList.FLORISTCYCLAMENPURPLE:
			case ItemList.FLORISTMUMWHITE:
			case ItemList.FLORISTMUMYELLOW:
			case ItemList.FLORISTMUMORANGE:
			case ItemList.FLORISTMUMPINK:
			case ItemList.FLORISTMUMPURPLE:
			case ItemList.FLORISTSEEDAUTUMNNORMAL:
			case ItemList.FLORISTSEEDAUTUMNGOOD:
			case ItemList.FLORISTSEEDAUTUMNBEST:
			/* フローリスト採集品 */
			case ItemList.FLORISTROSEBLUE:
			case ItemList.FLORISTROSERED:
			case ItemList.FLORISTROSEYELLOW:
			case ItemList.FLORISTROSEWHITE:
			case ItemList.FLORISTROSEPINK:
			case ItemList.FLORISTTULIPRED:
			case ItemList.FLORISTTULIPPINK:
			case ItemList.FLORISTTULIPYELLOW:
			case ItemList.FLORISTTULIPORANGE:
			case ItemList.FLORISTTULIPWHITE:
			case ItemList.FLORISTTULIPPURPLE:
			case ItemList.FLORISTPANSYORANGE:
			case ItemList.FLORISTPANSYRED:
			case ItemList.FLORISTPANSYPURPLE:
			case ItemList.FLORISTPANSYYELLOW:
			case ItemList.FLORISTPANSYWHITE:
			case ItemList.FLORISTVIOLETPURPLE:
			case ItemList.FLORISTVIOLETWHITE:
			case ItemList.FLORISTVIOLETYELLOW:
			case ItemList.FLORISTVIOLETBLUE:
			case ItemList.FLORISTSWEETPEARED:
			case ItemList.FLORISTSWEETPEAWHITE:
			case ItemList.FLORISTSWEETPEAPINK:
			case ItemList.FLORISTSWEETPEAPURPLE:
			case ItemList.FLORISTNARCISSUSWHITE:
			case ItemList.FLORISTNARCISSUSYELLOW:
			case ItemList.FLORISTSEEDSPRINGNORMAL:
			case ItemList.FLORISTSEEDSPRINGGOOD:
			case ItemList.FLORISTSEEDSPRINGBEST:
			case ItemList.FLORISTSUNFLOWERRED:
			case ItemList.FLORISTSUNFLOWERYELLOW:
			case ItemList.FLORISTCARNATIONRED:
			case ItemList.FLORISTCARNATIONWHITE:
			case ItemList.FLORISTCARNATIONYELLOW:
			case ItemList.FLORISTHYDRANGEAWHITE:
			case ItemList.FLORISTHYDRANGEAPINK:
			case ItemList.FLORISTHYDRANGEABLUE:
			case ItemList.FLORISTHYDRANGEAPURPLE:
			case ItemList.FLORISTLILYWHITE:
			case ItemList.FLORISTLILYYELLOW:
			case ItemList.FLORISTLILYPINK:
			case ItemList.FLORISTLILYORANGE:
			case ItemList.FLORISTHIBISCUSORANGE:
			case ItemList.FLORISTHIBISCUSRED:
			case ItemList.FLORISTHIBISCUSPINK:
			case ItemList.FLORISTHIBISCUSYELLOW:
			case ItemList.FLORISTHIBISCUSWHITE:
			case ItemList.FLORISTMORNINGGLORYPURPLE:
			case ItemList.FLORISTMORNINGGLORYWHITE:
			case ItemList.FLORISTMORNINGGLORYLIGHTBLUE:
			case ItemList.FLORISTMORNINGGLORYBLUE:
			case ItemList.FLORISTMORNINGGLORYREDPURPLE:
			case ItemList.FLORISTMARUGOLDWHITE:
			case ItemList.FLORISTMARUGOLDYELLOW:
			case ItemList.FLORISTMARUGOLDORANGE:
			case ItemList.FLORISTSEEDSUMMERNORMAL:
			case ItemList.FLORISTSEEDSUMMERGOOD:
			case ItemList.FLORISTSEEDSUMMERBEST:
				// All the listed flower items and seeds get 1.0, whatever scale their shop type
				// set.
				m_ItemSpriteBig.scale = new Vector2(1.0f, 1.0f);
				break;

			/* パン業界 */
			case ItemList.ALMOND:
				m_ItemSpriteBig.scale = new Vector2(1.2f, 1.2f);
				break;

			/* フローリスト生産品 */
			case ItemList.FLORISTDRIEDFLOWER:
			case ItemList.FLORISTARRANGEMENT:
			case ItemList.FLORISTAUTUMNBOUQUET:
			case ItemList.FLORISTWINTERBOUQUET:
			case ItemList.FLORISTWREATH:
			case ItemList.FLORISTBLESSINGFLOWER:

			case ItemList.FLORISTCORONAL:
			case ItemList.FLORISTBOUQUET:
			case ItemList.FLORISTFLOWERPICNICHAMPER:
			case ItemList.FLORISTROSEBOUQUET:
			case ItemList.FLORISTRAY:
			case ItemList.FLORISTSUMMERBOUQUET:
			case ItemList.FLORISTWOODENBOX:
			case ItemList.FLORISTSUNFLOWERBOUQUET:
				m_ItemSpriteBig.scale = new Vector2(2.0f, 2.0f);
				break;
			}
		}
	}

	public void SetSpriteOffset()
	{
		// Only fish items are moved: the anchor is centred and the icon is shifted 70 units down,
		// or 107 for FISHFISHCLAM. Other items keep their anchor and position.
		if(IsShopType(ShopType.FISH))
		{
			m_ItemSpriteBig.anchor = exPlane.Anchor.MidCenter;
			m_ItemSpriteBig.transform.localPosition = new Vector3(0.0f, -70.0f, -1.0f);
			if(m_ItemName == ItemList.FISHFISHCLAM)
			{
				m_ItemSpriteBig.transform.localPosition = new Vector3(0.0f, -107.0f, -1.0f);
			}
		}
	}

	bool IsShopType(ShopType type)
	{
		// Returns false when the item has no parameter entry.
		ItemListParam.InnerClass data = GameController.GetItemParam(m_ItemName);
		return (data!=null && data.ShopType==type);
	}

}
