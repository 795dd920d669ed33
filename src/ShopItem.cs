/*
 * Drives one shop slot: SetItem takes a Data record and a tap callback, may turn a sold-out entry
 * back to locked, then builds one of the locked, unlocked, sold-out, in-box or expansion views
 * with its icon, price tag, option badges and New marker. Views that call Init cancel pending
 * sprite loads, hide the renderers and set INIT_WAIT. Update then walks INIT_WAIT, LOADING,
 * VISIBLE and READY: it starts dynamic-atlas loads, waits for load and blit completion, refreshes
 * meshes, and only then turns the renderers on. The two expansion items use a prefab copy, made on
 * first use, instead of the item icon. Taps reach ButtonReleased, which passes the item id to the
 * callback and notifies the tutorial controller.
 */
using UnityEngine;
using System;
using DynamicAtlas;

/// <summary>
/// ショップアイテム
/// </summary>
public class ShopItem : ShopIconHelper
{
	/// <summary>
	/// Newアイコンのz座標規定値
	/// </summary>
	private readonly float NEW_ICON_LIMIT_Z  = -5f;
	/// <summary>
	/// Read by NewCheck: ordinary items get the New icon at exactly this z, while the two special
	/// ids are capped at NEW_ICON_LIMIT_Z instead.
	/// </summary>
	private readonly float NEW_ICON_DEFAULT_Z  = -3f;
	
	/// <summary>
	/// Sold-out tints: grey for the item icon, a dark tag colour for the price board and a pale
	/// colour for the sold-out label. The in-box view tints the board with m_HoldTagColor instead.
	/// </summary>
	private readonly Color m_SoldOutColor = new Color(0.3f, 0.3f, 0.3f, 1f);
	private readonly Color m_SoldOutPriceTagColor = new Color(0.34f, 0.29f, 0.29f, 1f);
	private readonly Color m_SoldOutTextColor = new Color(0.9f, 0.8f, 0.54f, 1f);
	private readonly Color m_HoldTagColor = new Color(1.0f, 0.82f, 0.21f, 1f);
	
	/// <summary>
	/// Scales for m_InformationIcon: m_HoldScale for in-box items, m_CoinScale for every other
	/// price tag.
	/// </summary>
	private readonly Vector2 m_HoldScale						= new Vector2(0.7f, 0.7f);
	private readonly Vector2 m_CoinScale						= new Vector2(0.3f, 0.3f);
	private readonly Vector2 m_EventCurrencyScale				= new Vector2(0.5f, 0.5f);
	
	/// <summary>
	/// Price icon offset picked by the character count of the formatted price minus one, so longer
	/// figures push the icon further left. A count of zero falls back to the first entry. A
	/// 6-character price uses (-70, 0, -1).
	/// </summary>
	private readonly Vector3[] m_PricePosition = new Vector3[]
	{
		new Vector3(-15.0f, 0f,  -1f),
		new Vector3(-25.0f, 0f,  -1f),
		new Vector3(-45.0f, 0f,  -1f),
		new Vector3(-58.0f, 0f,  -1f),
		new Vector3(-58.0f, 0f,  -1f),
		new Vector3(-70.0f, 0f,  -1f),
		new Vector3(-88.0f, 0f,  -1f),
		new Vector3(-90.0f, 0f,  -1f),
		new Vector3(-92.0f, 0f,  -1f),
		new Vector3(-94.0f, 0f,  -1f),
		new Vector3(-96.0f, 0f,  -1f),
	};

	/// <summary>
	/// Default slot of the unlock-level badge. SetLockedItemView moves the fishing-level badge
	/// here, or 150 units to its right when both badges are shown.
	/// </summary>
	private readonly Vector3 m_NextUnlockLevelIconDefaultPosition = new Vector3(-73.91907f, -58.66333f, -2.0f);
    /// <summary>
    /// Price board width indexed directly by the formatted price's character count, not minus one:
    /// counts 0 to 5 give 200 and counts 6 to 11 give 220. The sold-out views set 200 or 220
    /// themselves.
    /// </summary>
    private float[] INFORMATION_BOARD_WIDTH = new float[]{200.0f, 200f, 200f, 200f, 200f, 200f, 220f, 220f, 220f, 220f, 220f, 220f};

	/// <summary>
	/// Chooses the view SetItem builds. NONE matches no case, so only HideAllItem runs and the slot
	/// is activated showing neither root.
	/// </summary>
	public enum DisplayType
	{
		NONE = -1,
		SHOP_LOCKED,
		SHOP_UNLOCKED,
		SOLD_OUT,
		SHOP_IN_BOX,
	}

	/// <summary>
	/// Update's loading steps. WAIT and READY do nothing, and a newly created slot starts in WAIT
	/// because it is the zero value.
	/// </summary>
	public enum STATE
	{
		WAIT,
		INIT_WAIT,
		LOADING,
		VISIBLE,
		READY,
		NUM,
	};

	/// <summary>
	/// Input record for SetItem. CheckDisplayType and SoldOut rewrite m_displayType on this same
	/// object, so the caller's instance changes as well. A zero m_price or m_catCoinPrice means
	/// that currency is absent.
	/// </summary>
	public class Data
	{
		public int m_itemId;
		public ShopPurchaseType m_purchaseType;
		public DisplayType m_displayType;
		public int m_price;
		public int m_catCoinPrice;
		public int m_unlockLevel;
		public int m_unlockFishingLevel;
		public bool m_isSoldOut;
	};

	[SerializeField]
	private GameObject m_unlockedObject;
	[SerializeField]
	private exSprite m_unlockedItemIcon;
	[SerializeField]
	private GameObject m_lockedObject;
	[SerializeField]
	private exSprite m_lockedItemIcon;


	/// <summary>
	/// Extra sprites around the item icon. SpriteLoad, CancelLoad and InitSprite touch all of them,
	/// but the completion, blit, mesh and renderer loops only consider those active in the
	/// hierarchy.
	/// </summary>
	[SerializeField]
	private exSprite[]		m_ItemIconOptions;

	[SerializeField]
	private ExtendShopIconManager m_ExtendShopIconPrefab;
	/// <summary>
	/// Created on first use by SetExtendShopItemView and kept as a child of this slot. HideAllItem
	/// only deactivates it.
	/// </summary>
	private ExtendShopIconManager m_CachedExtendShopIcon;
	private exSprite m_ExtendShopIcon;

	[SerializeField]
	private ExtendCruiseShipIconManager m_ExtendCruiseShipIconPrefab;
	/// <summary>
	/// Created on first use by SetExtendCruiseShipItemView and kept as a child, like the shop
	/// expansion icon.
	/// </summary>
	private ExtendCruiseShipIconManager m_CachedExtendCruiseShipIcon;
	private exSprite m_ExtendCruiseShipIcon;

	[SerializeField]
	private GameObject		m_NewIcon;
	[SerializeField]
	private GameObject		m_HoldIcon;

	[SerializeField]
	private exSpriteBorder	m_InformationBoard;
	[SerializeField]
	private exSprite		m_InformationIcon;
	[SerializeField]
	private TextMeshHelper	m_InformationText;
	
	[SerializeField]
	private exSprite m_subPriceIcon;
	[SerializeField]
	private TextMeshHelper m_subPriceText;
	
	[SerializeField]
	private TextMeshHelper	m_SoldOutText;
	[SerializeField]
	private TextMeshHelper	m_TenSetText;
	[SerializeField]
	private TextMeshHelper	m_FourSetText;

	[SerializeField]
	private GameObject		m_CatOptionIcon;
	[SerializeField]
	private GameObject		m_SoundOptionIcon;
	[SerializeField]
	private GameObject		m_TileOptionIcon;
	
	[SerializeField]
	private GameObject		m_CatSoundOptionIcon;
	[SerializeField]
	private GameObject		m_CatTileOptionIcon;

	[SerializeField]
	private GameObject m_LockedIcon;
	[SerializeField]
	private exSprite m_NextUnlockLevelIcon;
	[SerializeField]
	private exSprite	m_NextUnlockFishingLevelIcon;

	[SerializeField]
	private GameObject		m_Shadow;
	

	
	/// <summary>
	/// Set by SetItem and nulled by Destroy. Most members read it without a null check, so SetItem
	/// has to run before them.
	/// </summary>
	private Data m_itemData;

	private ItemList m_item;

	/// <summary>
	/// Receives the item id on tap. When it is null, only the tutorial notification happens.
	/// </summary>
	private System.Action<int> m_callBack = null;

	private STATE m_State;

	/// <summary>
	/// Collider of the icon currently shown, exposed through ItemCollider. It is null after
	/// SetLockedItemView and disabled in the sold-out appearances.
	/// </summary>
	private BoxCollider m_itemCollider = null;

	public int ItemId{ 
		get{ return m_itemData.m_itemId;}
	}
	public BoxCollider ItemCollider { 
		get{ return m_itemCollider;}
	}

	// MonoBehaviour method
	void Update()
	{
		// Advances the sprite-loading steps. INIT_WAIT starts loads once an item id other than -1
		// is set, LOADING polls StateLoading each frame, and VISIBLE turns renderers on and moves
		// to READY.
		switch(m_State)
		{
		case STATE.WAIT:
			break;
		case STATE.INIT_WAIT:
			{
				if(m_itemData.m_itemId != -1) {
					SpriteLoad();
					m_State = STATE.LOADING;
				}
			}
			break;
		case STATE.LOADING:
			StateLoading();
			break;
		case STATE.VISIBLE:
			StateVisible();
			break;
		case STATE.READY:
			break;
		}
	}

	/*
	 * 初期化
	 */
	public void SetItem(Data itemData, System.Action<int> callBack)
	{
		// Data and callback are stored before CheckDisplayType, which may switch SOLD_OUT to
		// SHOP_LOCKED, so the switch below sees the corrected type. HideAllItem runs first so only
		// the chosen root stays active.
		m_itemData = itemData;
		m_callBack = callBack;
		CheckDisplayType();
		HideAllItem();
		// The two expansion items bypass the normal views for every type except SHOP_IN_BOX. Their
		// own views decide sold-out from shop level or cruise ship level, not from m_displayType.
		switch (m_itemData.m_displayType)
		{
			case DisplayType.SHOP_LOCKED:
				if ((ItemList)m_itemData.m_itemId == ItemList.EXTENDSHOP)
				{
					SetExtendShopItemView();
				}
				else if ((ItemList)m_itemData.m_itemId == ItemList.CRUISESHIP_EXTEND)
				{
					SetExtendCruiseShipItemView();
				}
				else
				{
					SetLockedItemView();
				}

				break;
			case DisplayType.SHOP_UNLOCKED:
				if ((ItemList)m_itemData.m_itemId == ItemList.EXTENDSHOP)
				{
					SetExtendShopItemView();
				}
				else if ((ItemList)m_itemData.m_itemId == ItemList.CRUISESHIP_EXTEND)
				{
					SetExtendCruiseShipItemView();
				}
				else
				{
					SetUnlockedItemView();
				}
				break;
			case DisplayType.SOLD_OUT:
				if ((ItemList)m_itemData.m_itemId == ItemList.EXTENDSHOP)
				{
					SetExtendShopItemView();
				}
				else if ((ItemList)m_itemData.m_itemId == ItemList.CRUISESHIP_EXTEND)
				{
					SetExtendCruiseShipItemView();
				}
				else
				{
					SetSoldOutItemView();
				}
				break;
			case DisplayType.SHOP_IN_BOX:
				SetInBoxItemView();
				break;
		}
		// The slot is activated after the view is built. InitSprite then sets async loading with
		// auto-load off on every sprite, not only on the one the view used.
		this.gameObject.SetActive(true);
		InitSprite();
	}

	public void Destroy()
	{
		// The data reference is dropped before the object is destroyed. From then on, any member
		// that reads m_itemData throws.
		m_itemData = null;
		UnityEngine.Object.DestroyObject(gameObject);
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		// Init cancels pending loads, hides renderers and resets the state to INIT_WAIT, so a
		// later Show restarts loading once Update runs.
		Init();
		this.gameObject.SetActive(false);
	}

	public void ButtonReleased (ButtonManager iButton)
	{
		if (m_callBack != null) {
			// The callback gets the raw id. The tutorial controller receives the button
			// GameObject's name and the ItemList name of that id, with false as the last argument.
			m_callBack.Invoke(m_itemData.m_itemId);
		}

		// チュートリアルナビゲーター通知
		ItemList si = (ItemList)m_itemData.m_itemId;
		TutorialController.OnShopButtonReleased(iButton.name, si.ToString(), false);
	}
	
	/*
	 * 全てのアイテムを非表示にする
	 */
	private void HideAllItem()
	{
		// Only the two view roots and the cached expansion icons are turned off. Child widgets
		// keep their state, so each view sets the ones it needs.
		m_lockedObject.SetActive(false);
		m_unlockedObject.SetActive(false);
		if (m_CachedExtendShopIcon != null) { m_CachedExtendShopIcon.gameObject.SetActive(false); }
		if (m_CachedExtendCruiseShipIcon != null) { m_CachedExtendCruiseShipIcon.gameObject.SetActive(false); }
	}
	
	/*
	 * ロックアイテムの表示処理
	 */
	private void SetLockedItemView()
	{
		m_lockedObject.SetActive(true);
		
		// Loading is left to Update's SpriteLoad call instead of starting automatically. Init
		// cancels any earlier load and returns to INIT_WAIT before the new sprite is assigned.
		m_lockedItemIcon.loadAsync = true;
		m_lockedItemIcon.dynamicAtlasAutoLoad = false;
		Init();
		
		ItemList itemID = (ItemList)m_itemData.m_itemId;
		SpriteUtility.SetItemSprite( m_lockedItemIcon, itemID, ItemMaterialType.Default );
		
		GameController.ColorVariationDeco((ItemList)ItemId, m_lockedItemIcon);
		// Scales the icon so its longer side becomes 120 units: a 240 by 180 sprite takes the
		// width branch and gets scale 0.5. A zero size is treated as 1 to avoid dividing by zero,
		// which gives scale 120.
		float width = 0f;
		float scaleRate = 0f;
		if ((m_lockedItemIcon.width - m_lockedItemIcon.height) < 0f) {
			width = m_lockedItemIcon.height;
		} else {
			width = m_lockedItemIcon.width;
		}
		
		if(width == 0f) {
			width = 1f;
		}
		
		scaleRate = 120f / width;
		m_lockedItemIcon.scale = new Vector2(scaleRate, scaleRate);
		// Locked slots expose no collider through ItemCollider.
		m_itemCollider = null;
		
		int unlockLevel = m_itemData.m_unlockLevel;
		int unlockFishingLevel = m_itemData.m_unlockFishingLevel;
		// Both badges look up a child named NextUnlockLevelText. The texts are set even when a
		// badge is then hidden because its level is zero or less.
		TextMeshHelper unlockLevelText = m_NextUnlockLevelIcon.transform.FindChild("NextUnlockLevelText").gameObject.GetComponent<TextMeshHelper>();
		TextMeshHelper unlockFishingLevelText = m_NextUnlockFishingLevelIcon.transform.FindChild("NextUnlockLevelText").gameObject.GetComponent<TextMeshHelper>();

		unlockLevelText.SetText(unlockLevel.ToString());
		unlockFishingLevelText.SetText(unlockFishingLevel.ToString());
		
		if (m_itemData.m_unlockLevel > 0) {
			m_NextUnlockLevelIcon.gameObject.SetActive(true);
		} else {
			m_NextUnlockLevelIcon.gameObject.SetActive(false);
		}
		
		if (m_itemData.m_unlockFishingLevel > 0) {
			m_NextUnlockFishingLevelIcon.gameObject.SetActive(true);
		} else {
			m_NextUnlockFishingLevelIcon.gameObject.SetActive(false);
		}
		
		Vector3 position;
		
		// Only the fishing badge moves. With both levels above zero it sits 150 units right of the
		// default slot, at x about 76.08; with only the fishing level it takes the default slot
		// itself.
		if (m_itemData.m_unlockLevel > 0 && m_itemData.m_unlockFishingLevel > 0) {
			position = m_NextUnlockLevelIconDefaultPosition + (Vector3.right * 150f);
		} else {
			position = m_NextUnlockLevelIconDefaultPosition;
		}
		
		m_NextUnlockFishingLevelIcon.gameObject.transform.localPosition = position;
	}
	
	/*
	 * 解放アイテム初期表示
	 */
	private void SetUnlockedItemView()
	{
		m_unlockedObject.SetActive(true);
		
		m_unlockedItemIcon.gameObject.SetActive(true);
		m_HoldIcon.SetActive(false);

        m_InformationBoard.gameObject.SetActive(true);
		m_InformationIcon.gameObject.SetActive(true);
        m_InformationText.gameObject.SetActive(true);
        m_SoldOutText.gameObject.SetActive(false);
        m_TenSetText.gameObject.SetActive(false);
        m_FourSetText.gameObject.SetActive(false);
        // CatOptionIconCheck clears all five badges before showing at most one.
        CatOptionIconCheck((ItemList)ItemId);

		if (m_CachedExtendShopIcon != null) { m_CachedExtendShopIcon.gameObject.SetActive(false); }
		if (m_CachedExtendCruiseShipIcon != null) { m_CachedExtendCruiseShipIcon.gameObject.SetActive(false); }
		// Options are reactivated here because the sold-out view deactivates them. Once active,
		// they rejoin the load, blit and visibility loops.
		foreach (exSprite icon in m_ItemIconOptions) {
			icon.gameObject.SetActive(true);
		}

		m_unlockedItemIcon.loadAsync = true;
		m_unlockedItemIcon.dynamicAtlasAutoLoad = false;
		Init();

		ItemList itemID = (ItemList)m_itemData.m_itemId;


		// MIKOSHI alone is drawn without the texture offset. The flag is set in both branches
		// because the icon sprite is shared by every item this slot shows.
		if (itemID == ItemList.MIKOSHI) {
			m_unlockedItemIcon.useTextureOffset = false;
		}else{
			m_unlockedItemIcon.useTextureOffset = true;
		}

		SpriteUtility.SetItemSprite( m_unlockedItemIcon, itemID, ItemMaterialType.Default );
		// The unlocked icon is expected to carry a BoxCollider, which is enabled and exposed for
		// taps. The collision helper, when present, is told to resize the collider automatically.
		m_itemCollider = m_unlockedItemIcon.GetComponent<BoxCollider>();
		m_itemCollider.enabled = true;
		
		exCollisionHelper helper = m_unlockedItemIcon.GetComponent<exCollisionHelper>();
		if (helper != null) {
			helper.autoResizeCollision = true;
		}

		// Colours go back to white because a sold-out view may have tinted the shared board and
		// icon. ColorVariationDeco runs after the white reset so the reset does not undo it.
		m_InformationBoard.color = Color.white;
		m_unlockedItemIcon.color = Color.white;
		GameController.ColorVariationDeco((ItemList)ItemId, m_unlockedItemIcon);
		// Scale is computed after the sprite is assigned. Position and shadow then follow from the
		// item's shop type and id.
		m_unlockedItemIcon.scale = CalculateItemIconScale(itemID, m_unlockedItemIcon);
		SetItemIconPositionAndShadow (itemID, m_unlockedItemIcon.gameObject);

        // The four-set label shows for LEGENDBOX only while ForceDispositionManager.IsEnded is
        // false. Its text is the digit 4 followed by the SHOP_THE_NUMBER string.
        if (m_itemData.m_itemId == (int)ItemList.LEGENDBOX && !ForceDispositionManager.IsEnded)
        {
            m_FourSetText.gameObject.SetActive(true);
            m_FourSetText.SetText("4" + GameString.GetString("SHOP_THE_NUMBER", false, true));
        }

		// Both platinum food ids show the ten-set label, whose text is left as already set on the
		// object.
		if (m_itemData.m_itemId == (int)ItemList.PLATINUM_FOOD || m_itemData.m_itemId == (int)ItemList.PLATINUM_FOOD_R)
        {
			m_TenSetText.gameObject.SetActive(true);
        }
		
		// アイコンのオプションの位置調整
		ItemIconOptionCheck(m_ItemIconOptions, m_unlockedItemIcon, itemID, this);

		//価格情報表示
		SetInformationView(m_itemData.m_price, m_itemData.m_catCoinPrice);
		// New表示
		NewCheck();
	}
	
	/*
	 * 売り切れ時表示
	 */
	public void SoldOut()
	{
		// Marks a displayed slot sold out: roots are hidden, the data's type is overwritten to
		// SOLD_OUT and the sold-out view is rebuilt.
		HideAllItem();
		m_itemData.m_displayType = DisplayType.SOLD_OUT;
		SetSoldOutItemView();
	}
	
	/*
	 * 売り切れ表示
	 */
	private void SetSoldOutItemView()
	{
		m_unlockedObject.SetActive(true);
		
		m_unlockedItemIcon.gameObject.SetActive(true);
		m_HoldIcon.SetActive(false);
		m_InformationBoard.gameObject.SetActive(true);
		// The price icon, price texts and sub price are hidden. Only the board and the sold-out
		// label remain, tinted with the sold-out colours below.
		m_InformationIcon.gameObject.SetActive(false);
		
		m_InformationText.gameObject.SetActive(false);
		m_subPriceIcon.gameObject.SetActive(false);
		m_subPriceText.gameObject.SetActive(false);
		m_SoldOutText.gameObject.SetActive(true);
		m_TenSetText.gameObject.SetActive(false);
		m_FourSetText.gameObject.SetActive(false);
		CatOptionIconAllOFF();
		CatOptionIconCheck((ItemList)ItemId);

		if (m_CachedExtendShopIcon != null) { m_CachedExtendShopIcon.gameObject.SetActive(false); }
		if (m_CachedExtendCruiseShipIcon != null) { m_CachedExtendCruiseShipIcon.gameObject.SetActive(false); }
		// The option icons have their loads cancelled, their renderers turned off and their
		// objects deactivated, so the load, blit and visibility loops skip them.
		foreach (exSprite icon in m_ItemIconOptions) {
			icon.CancelLoad();
			icon.GetComponent<Renderer>().enabled = false;
			icon.gameObject.SetActive(false);
		}


		m_unlockedItemIcon.loadAsync = true;
		m_unlockedItemIcon.dynamicAtlasAutoLoad = false;
		Init();
		
		ItemList itemID = (ItemList)m_itemData.m_itemId;
		
		SpriteUtility.SetItemSprite( m_unlockedItemIcon, itemID, ItemMaterialType.Default );
		// Unlike the unlocked view, useTextureOffset and ColorVariationDeco are not applied here,
		// so the icon keeps what the previous view set.
		m_unlockedItemIcon.scale = CalculateItemIconScale(itemID, m_unlockedItemIcon);
		SetItemIconPositionAndShadow (itemID, m_unlockedItemIcon.gameObject);
		
		m_InformationBoard.color = m_SoldOutPriceTagColor;
		m_unlockedItemIcon.color = m_SoldOutColor;
		m_SoldOutText.Color = m_SoldOutTextColor;
		m_InformationBoard.width = 200.0f;

		
		// The box item shows a different text key and uses the wider 220 board instead of the sold-out
		// wording.
		if (m_itemData.m_itemId == (int)ItemList.BOXITEM) {
			m_InformationBoard.width = 220.0f;
			m_SoldOutText.SetTextByKeyString("SHOP_SEARCHFOR", true, string.Empty);
		}else{
			m_SoldOutText.SetTextByKeyString("SHOP_SOLDOUT", true, string.Empty);
		}
		
		// The collider is fetched only if no earlier view stored one. It is disabled so a sold-out
		// slot takes no taps, and the null check covers an icon without a BoxCollider.
		if (m_itemCollider == null) {
			m_itemCollider = m_unlockedItemIcon.GetComponent<BoxCollider>();
		}
		if (m_itemCollider != null){
			m_itemCollider.enabled = false;
		}

		// The item is removed from the player's New list before NewCheck, so NewCheck reads the
		// updated list.
		PlayerController.RemoveNewShopItemList((ItemList)m_itemData.m_itemId);
		NewCheck();
	}
	
	/*
	 * ボックス毎表示
	 */
	private void SetInBoxItemView()
	{
		// Like the unlocked view, but with the hold icon shown, no set labels, and the box count
		// in place of a price.
		m_unlockedObject.SetActive(true);
		
		m_unlockedItemIcon.gameObject.SetActive(true);
        m_HoldIcon.SetActive(true);
		m_InformationBoard.gameObject.SetActive(true);
		m_InformationIcon.gameObject.SetActive(true);
		
		m_InformationText.gameObject.SetActive(true);
		m_subPriceIcon.gameObject.SetActive(false);
		m_subPriceText.gameObject.SetActive(false);
		m_SoldOutText.gameObject.SetActive(false);
		m_TenSetText.gameObject.SetActive(false);
		m_FourSetText.gameObject.SetActive(false);
		CatOptionIconAllOFF();
		CatOptionIconCheck((ItemList)ItemId);

		if (m_CachedExtendShopIcon != null) { m_CachedExtendShopIcon.gameObject.SetActive(false); }
		if (m_CachedExtendCruiseShipIcon != null) { m_CachedExtendCruiseShipIcon.gameObject.SetActive(false); }
		foreach (exSprite icon in m_ItemIconOptions) {
			icon.gameObject.SetActive(true);
		}
		m_unlockedItemIcon.loadAsync = true;
		m_unlockedItemIcon.dynamicAtlasAutoLoad = false;
		Init();
		
		ItemList itemID = (ItemList)m_itemData.m_itemId;
		
		SpriteUtility.SetItemSprite( m_unlockedItemIcon, itemID, ItemMaterialType.Default );
		
		if (itemID == ItemList.MIKOSHI) {
			m_unlockedItemIcon.useTextureOffset = false;
		}else{
			m_unlockedItemIcon.useTextureOffset = true;
		}
		
		m_itemCollider = m_unlockedItemIcon.GetComponent<BoxCollider>();
		m_itemCollider.enabled = true;
		
		exCollisionHelper helper = m_unlockedItemIcon.GetComponent<exCollisionHelper>();
		if (helper != null) {
			helper.autoResizeCollision = true;
		}
		
		m_InformationBoard.color = Color.white;
		m_unlockedItemIcon.color = Color.white;
		GameController.ColorVariationDeco((ItemList)ItemId, m_unlockedItemIcon);
		m_unlockedItemIcon.scale = CalculateItemIconScale(itemID, m_unlockedItemIcon);

		SetItemIconPositionAndShadow (itemID, m_unlockedItemIcon.gameObject);

		// アイコンのオプションの位置調整
		ItemIconOptionCheck(m_ItemIconOptions, m_unlockedItemIcon, itemID, this);

		//価格情報表示
		int setMoney = PlayerController.GetCountInBox((ItemList)m_itemData.m_itemId);
		// The stored count becomes the main figure with no sub price. SetInformationView's
		// SHOP_IN_BOX branch supplies the hold icon, scale and tag colour.
		SetInformationView(setMoney, 0);

		NewCheck();
	}
	
	/// <summary>
	/// Does not call Init, so the loading state machine is left as the previous view set it.
	/// </summary>
	private void SetExtendShopItemView()
	{
		// The prefab copy is made once, parented to this slot at z -1 with unit scale, and its
		// button's CallBackClass points at this GameObject. Later calls reuse the copy.
		if (m_ExtendShopIcon == null)
		{
			GameObject newObj = (GameObject)UnityEngine.Object.Instantiate(m_ExtendShopIconPrefab.gameObject);
			newObj.transform.parent = this.transform;
			newObj.transform.localPosition = new Vector3(0.0f, 0.0f, -1f);
			newObj.transform.localScale = new Vector3(1.0f, 1.0f, 1f);
			m_CachedExtendShopIcon = newObj.GetComponent<ExtendShopIconManager>();
			m_ExtendShopIcon = newObj.GetComponent<exSprite>();
			ButtonManager bm = newObj.GetComponent<ButtonManager>();
			bm.CallBackClass = this.gameObject;
		}

		// Reuses the unlocked root for the price board and hides the normal item icon. UISet on
		// the expansion icon refreshes its own display.
		m_CachedExtendShopIcon.gameObject.SetActive(true);
		m_unlockedObject.SetActive(true);
		m_unlockedItemIcon.gameObject.SetActive(false);
		m_HoldIcon.SetActive(false);
		
		m_InformationBoard.gameObject.SetActive(true);

		m_TenSetText.gameObject.SetActive(false);
		m_FourSetText.gameObject.SetActive(false);
		CatOptionIconAllOFF();

		m_CachedExtendShopIcon.UISet();

		// Shop level 4 or above shows the expansion as sold out: grey icon, dark board 200 wide,
		// collider off. The method returns before any price is drawn.
		int level = ShopLevelController.GetShopLevel();
		if (level >= 4)
		{
			m_InformationIcon.gameObject.SetActive(false);
			m_InformationText.gameObject.SetActive(false);
			m_subPriceIcon.gameObject.SetActive(false);
			m_subPriceText.gameObject.SetActive(false);
			m_SoldOutText.gameObject.SetActive(true);

			m_ExtendShopIcon.color = m_SoldOutColor;
			m_InformationBoard.color = m_SoldOutPriceTagColor;
			m_SoldOutText.Color = m_SoldOutTextColor;

			m_itemCollider = m_CachedExtendShopIcon.gameObject.GetComponent<BoxCollider>();
			m_itemCollider.enabled = false;

			m_InformationBoard.width = 200.0f;
			m_SoldOutText.SetTextByKeyString("SHOP_SOLDOUT", true, string.Empty);
			return;
		}

		// Below that level, the price widgets and white colours are restored and the expansion's
		// own collider is enabled for taps.
		m_InformationIcon.gameObject.SetActive(true);
		m_InformationText.gameObject.SetActive(true);
		m_subPriceIcon.gameObject.SetActive(false);
		m_subPriceText.gameObject.SetActive(false);
		m_SoldOutText.gameObject.SetActive(false);

		m_ExtendShopIcon.color = Color.white;
		m_InformationBoard.color = Color.white;

		m_itemCollider = m_CachedExtendShopIcon.gameObject.GetComponent<BoxCollider>();
		m_itemCollider.enabled = true;

		SetInformationView(m_itemData.m_price, m_itemData.m_catCoinPrice);
		return;
	}

	private void SetExtendCruiseShipItemView()
	{
		if (m_ExtendCruiseShipIcon == null)
		{
			GameObject newObj = (GameObject)UnityEngine.Object.Instantiate(m_ExtendCruiseShipIconPrefab.gameObject);
			newObj.transform.parent = this.transform;
			newObj.transform.localPosition = new Vector3(0.0f, 0.0f, -1f);
			newObj.transform.localScale = new Vector3(1.0f, 1.0f, 1f);
			m_CachedExtendCruiseShipIcon = newObj.GetComponent<ExtendCruiseShipIconManager>();
			m_ExtendCruiseShipIcon = newObj.GetComponent<exSprite>();
			ButtonManager bm = newObj.GetComponent<ButtonManager>();
			bm.CallBackClass = this.gameObject;
		}

		m_CachedExtendCruiseShipIcon.gameObject.SetActive(true);
		m_unlockedObject.SetActive(true);
		m_unlockedItemIcon.gameObject.SetActive(false);
		m_HoldIcon.SetActive(false);
		
		m_InformationBoard.gameObject.SetActive(true);

		m_TenSetText.gameObject.SetActive(false);
		m_FourSetText.gameObject.SetActive(false);
		CatOptionIconAllOFF();

		m_CachedExtendCruiseShipIcon.UISet();

		// A cruise ship level at index 0 of GRIDPIER or later counts as fully expanded. It gets
		// the same sold-out appearance as the shop expansion.
		CruiseShipInfo.KIND currentKind = MapController.GetCruiseShipLevel(0);
		if (currentKind >= CruiseShipInfo.KIND.GRIDPIER)
		{
			m_InformationIcon.gameObject.SetActive(false);
			m_InformationText.gameObject.SetActive(false);
			m_subPriceIcon.gameObject.SetActive(false);
			m_subPriceText.gameObject.SetActive(false);
			m_SoldOutText.gameObject.SetActive(true);

			m_ExtendCruiseShipIcon.color = m_SoldOutColor;
			m_InformationBoard.color = m_SoldOutPriceTagColor;
			m_SoldOutText.Color = m_SoldOutTextColor;

			m_itemCollider = m_CachedExtendCruiseShipIcon.gameObject.GetComponent<BoxCollider>();
			m_itemCollider.enabled = false;

			m_InformationBoard.width = 200.0f;
			m_SoldOutText.SetTextByKeyString("SHOP_SOLDOUT", true, string.Empty);
			return;
		}

		m_InformationIcon.gameObject.SetActive(true);
		m_InformationText.gameObject.SetActive(true);
		m_subPriceIcon.gameObject.SetActive(false);
		m_subPriceText.gameObject.SetActive(false);
		m_SoldOutText.gameObject.SetActive(false);

		m_ExtendCruiseShipIcon.color = Color.white;
		m_InformationBoard.color = Color.white;

		m_itemCollider = m_CachedExtendCruiseShipIcon.gameObject.GetComponent<BoxCollider>();
		m_itemCollider.enabled = true;

		// 狭い海はpriceがない
		if (0 < m_itemData.m_price)
		{
			// With a price, both price and cat coin go to SetInformationView. With none, the cat
			// coin amount becomes the main figure and no sub price is shown.
			SetInformationView(m_itemData.m_price, m_itemData.m_catCoinPrice);
		}
		else
		{
			SetInformationView(m_itemData.m_catCoinPrice, 0);
		}
		return;
	}

	/*
	 * 価格情報表示
	 */
	private void SetInformationView(int money, int catCoin)
	{
		// setMoney is the main figure, setSubMoney the second line, and strLength the character
		// count of the formatted text that sizes the layout. If no branch matches, for example
		// both inputs zero, all three stay zero: the text shows formatted 0, the width is 200 and
		// the icon takes the first offset.
		int setMoney = 0;
		int setSubMoney = 0;
		int strLength = 0;
		
		//通常アイテムと広場アイテムで価格指定が違うため
		// set money
		if (0 < money && catCoin == 0)
		{
			setMoney = money;
			strLength = Util.Number2StringComma(money).Length;
		}
		else if (money == 0 && 0 < catCoin)
		{
			setMoney = catCoin;
			strLength = Util.Number2StringComma(catCoin).Length;
		}
		else if (0 < money && 0 < catCoin)
		{
			// With both prices, the longer figure sets strLength: money 1500 and cat coin 20 use
			// the length of 1500's formatted text.
			setMoney = money;
			setSubMoney = catCoin;
			strLength = Util.Number2StringComma(money > catCoin ? money : catCoin).Length;
		}

		// In-box slots always use the hold icon, hold scale and hold tag colour. Every other type
		// uses the coin scale, a white board and an icon picked from the purchase type.
		switch ((DisplayType)m_itemData.m_displayType)
		{
			case DisplayType.SHOP_IN_BOX:
				{
					// ボックスアイテム
					m_InformationIcon.scale = m_HoldScale;
					m_InformationIcon.SetSprite(m_InformationIcon.atlas, m_InformationIcon.atlas.GetIndexByName("shop_icon_5"), false);
					m_InformationBoard.color = m_HoldTagColor;
				}
				break;
			default:
				{
					m_InformationIcon.scale = m_CoinScale;
					m_InformationBoard.color = Color.white;
					// 通常アイテム
					int typeIndex = Util.GetBitCount((int)m_itemData.m_purchaseType);

					// typeIndex is Util.GetBitCount of the purchase type. With 1, the type is
					// compared exactly against COIN, RUBY or CATCOIN. CATCOIN takes its sprite
					// from the UI atlas instead of the icon's own atlas, and the sub icon is
					// hidden.
					if (typeIndex == 1)
					{
						if (m_itemData.m_purchaseType == ShopPurchaseType.COIN)
						{
							m_InformationIcon.SetSprite(m_InformationIcon.atlas, m_InformationIcon.atlas.GetIndexByName("Coin"), false);
						}
						else if (m_itemData.m_purchaseType == ShopPurchaseType.RUBY)
						{
							m_InformationIcon.SetSprite(m_InformationIcon.atlas, m_InformationIcon.atlas.GetIndexByName("Ruby"), false);
						}
						else if (m_itemData.m_purchaseType == ShopPurchaseType.CATCOIN)
						{
							m_InformationIcon.SetSprite(UIController.sInstance.m_UIAtlas, UIController.sInstance.m_UIAtlas.GetIndexByName("NyanCoin"), false);
						}
						m_subPriceIcon.gameObject.SetActive(false);
					}
					// With 2, COIN wins over RUBY for the main icon, and a CATCOIN flag turns on
					// the sub icon. Any other count leaves the icon sprite as it was.
					if (typeIndex == 2)
					{
						// coin
						if ((m_itemData.m_purchaseType & ShopPurchaseType.COIN) == ShopPurchaseType.COIN)
						{
							m_InformationIcon.SetSprite(m_InformationIcon.atlas, m_InformationIcon.atlas.GetIndexByName("Coin"), false);
						}
						else if ((m_itemData.m_purchaseType & ShopPurchaseType.RUBY) == ShopPurchaseType.RUBY)
						{
							m_InformationIcon.SetSprite(m_InformationIcon.atlas, m_InformationIcon.atlas.GetIndexByName("Ruby"), false);
						}

						// sub price
						if ((m_itemData.m_purchaseType & ShopPurchaseType.CATCOIN) == ShopPurchaseType.CATCOIN)
						{
							m_subPriceIcon.gameObject.SetActive(true);
							m_subPriceIcon.SetSprite(UIController.sInstance.m_UIAtlas, UIController.sInstance.m_UIAtlas.GetIndexByName("NyanCoin"), false);
						}
					}
				}
				break;
		}
		
		// Board width uses strLength directly, and the icon offset uses strLength minus one. A
		// 6-character figure gives width 220 and offset (-70, 0, -1); a 3-character one gives
		// width 200 and offset (-45, 0, -1).
		m_InformationText.SetText(Util.Number2StringComma(setMoney));
		m_InformationBoard.width = this.INFORMATION_BOARD_WIDTH[strLength];
		
		if(strLength - 1 >= 0){
			m_InformationIcon.transform.localPosition = m_PricePosition[strLength - 1];
		}else{
			m_InformationIcon.transform.localPosition = m_PricePosition[0];
		}
		
		if (setSubMoney == 0) {
			// Single price
			m_subPriceText.gameObject.SetActive(false);
			m_InformationBoard.scale = Vector2.one;
		} else {
			// Double pricetage
			m_subPriceText.gameObject.SetActive(true);
			m_subPriceText.text = Util.Number2StringComma(setSubMoney);
			// A second price doubles the board's vertical scale. The main icon is lifted 20 units
			// and the sub icon placed 40 below it, so the two sit 20 above and 20 below the
			// original offset.
			m_InformationBoard.scale = new Vector2(1.0f, 2.0f);
			m_InformationIcon.transform.localPosition += Vector3.up * 20.0f;
			m_subPriceIcon.transform.localPosition = m_InformationIcon.transform.localPosition + (Vector3.down * 40.0f);
		}

		// Font size steps down with length: 10 or more characters give character size 7 and font
		// size 20, 8 or 9 give 8 and 25, and shorter give 9 and 35. The sub text copies the main
		// values, and nothing changes if the main text has no TextMesh.
		TextMesh mainTextMesh = m_InformationText.GetComponent<TextMesh>();

		if (mainTextMesh != null)
		{
			if (strLength >= 10)
			{
				mainTextMesh.characterSize = 7f;
				mainTextMesh.fontSize = 20;
			}
			else if (strLength >= 8)
			{
				mainTextMesh.characterSize = 8f;
				mainTextMesh.fontSize = 25;
			}
			else
			{
				mainTextMesh.characterSize = 9f;
				mainTextMesh.fontSize = 35;
			}

			TextMesh subTextMesh = m_subPriceText.GetComponent<TextMesh>();

			if (subTextMesh != null)
			{
				subTextMesh.characterSize = mainTextMesh.characterSize;
				subTextMesh.fontSize = mainTextMesh.fontSize;
			}
		}
	}
	
	public void NewCheck()
	{
		// The New icon is shown while the item is on the player's New list and hidden otherwise.
		// Removing the item from that list is what hides it.
		if (PlayerController.CheckNewShopItemList((ItemList)m_itemData.m_itemId)) {
			m_NewIcon.SetActive(true);

			if (m_itemData.m_itemId == 135 ||
				m_itemData.m_itemId == (int)ItemList.LEGENDBOX)
			{
				// Mathf.Clamp with lower bound z - 1 and upper bound -5 caps z at -5: -3 becomes
				// -5, while -6 stays -6 because z - 1 is always below z. Other items get exactly
				// NEW_ICON_DEFAULT_Z.
				Vector3 newIconPosition = m_NewIcon.transform.localPosition;
				newIconPosition.z = Mathf.Clamp(newIconPosition.z, newIconPosition.z - 1f, NEW_ICON_LIMIT_Z);
				m_NewIcon.transform.localPosition = newIconPosition;
			}
			else
			{
				Vector3 newIconPosition = m_NewIcon.transform.localPosition;
				newIconPosition.z = NEW_ICON_DEFAULT_Z;
				m_NewIcon.transform.localPosition = newIconPosition;
			}
		} else {
			m_NewIcon.SetActive(false);
		}
	}
	
	// cat icon position and shadow
	private void SetItemIconPositionAndShadow(ItemList item, GameObject icon)
	{
		// Positions are reset to the defaults first so a reused slot drops the previous item's
		// offsets. The shop-type switch and then the item switch override them, with the item
		// switch applied last.
		ItemListParam.InnerClass itemParam = GameController.GetItemParam(item);
		
		icon.transform.localPosition = new Vector3(0f, 0f, -1f);
		m_Shadow.transform.localPosition = new Vector3(0f, 0f, 0.1f);
		
		switch (itemParam.ShopType) {
		case ShopType.NYANKO:
		{
			icon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -30f, 0.1f);
		}
			break;
		case ShopType.TREE:
		{
			icon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -30f, 0.1f);
		}
			break;
		}
		switch (item) {
		case ItemList.CHICKEN:
		{
			icon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
		}
			break;
		case ItemList.COW:
		{
			icon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
		}
			break;
		case ItemList.PIG:
		{
			icon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
		}
			break;
		// WHITEGHOST only raises the icon; its shadow keeps whatever the default or the shop-type
		// switch set.
		case ItemList.WHITEGHOST:
		{
			icon.transform.localPosition = new Vector3(0f, 30f, -1f);
		}
			break;
		}
		
		// The shadow is hidden for decoration, season and non-season shop types and shown for all
		// others, whatever position it was given.
		if (itemParam.ShopType == ShopType.DECORATION || itemParam.ShopType == ShopType.SEASON || itemParam.ShopType == ShopType.NONSEASON) {
			m_Shadow.SetActive(false);
		} else {
			m_Shadow.SetActive(true);
		}
	}
	
	/*
	 * 猫オプションのアイコンのOFF
	 */
	private void CatOptionIconAllOFF()
	{
		// Called before a view picks a badge, so none from a previous item remains.
		m_CatOptionIcon.SetActive(false);
		m_SoundOptionIcon.SetActive(false);
		m_TileOptionIcon.SetActive(false);
		
		m_CatSoundOptionIcon.SetActive(false);
		m_CatTileOptionIcon.SetActive(false);
	}
	
	/*
	 * 猫オプションのアイコン表示調整
	 */
	private void CatOptionIconCheck(ItemList item)
	{
		// 猫が設置できるか、サウンドが適用されるか、部屋タイルが適用されるか
		// 猫のみ
		// サウンドのみ
		// 部屋タイルのみ
		// 猫とサウンドのみ
		// 猫と部屋タイルのみ
		CatOptionIconAllOFF();
		
		// Exactly one badge is shown for the five listed flag combinations. All three flags set,
		// or none set, leaves every badge off. The flags come from GameController's item table,
		// indexed by the item id.
		if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg == true && 
		    GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg == false && 
		    GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag == false) {
			m_CatOptionIcon.SetActive(true);
		} else if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg == false && 
		           GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg == true && 
		           GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag == false) {
			m_SoundOptionIcon.SetActive(true);
		} else if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg == false && 
		           GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg == false && 
		           GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag == true) {
			m_TileOptionIcon.SetActive(true);
		} else if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg == true && 
		           GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg == true && 
		           GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag == false) {
			m_CatSoundOptionIcon.SetActive(true);
		} else if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg == true && 
		           GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg == false && 
		           GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag == true) {
			m_CatTileOptionIcon.SetActive(true);
		}
	}
	
	/*
	 * 表示タイプの確認
	 */
	private void CheckDisplayType()
	{
		//レベル到達していなくても売り切れ表示されてしまうため、ロック表示に戻す
		if (   m_itemData.m_itemId == 31
			|| m_itemData.m_itemId == (int)ItemList.DEASH_TICKET_1
			|| m_itemData.m_itemId == (int)ItemList.SANTA_SOCKS
			|| m_itemData.m_itemId == (int)ItemList.ORGEL)  
		{
			// Applies only to the four listed ids. A SOLD_OUT entry is shown as locked while the
			// player's level is below its unlock level; an equal or higher level leaves it sold
			// out.
			if (m_itemData.m_displayType == DisplayType.SOLD_OUT && PlayerController.GetLevel() < m_itemData.m_unlockLevel) {
				m_itemData.m_displayType = DisplayType.SHOP_LOCKED;
			}
		}
	}
	
	/*
	 * 初期処理
	 */
	private void Init()
	{
		// Clear must come first so pending loads are cancelled and renderers hidden before Update
		// restarts loading from INIT_WAIT.
		Clear();
		m_State = STATE.INIT_WAIT;
	}
	
	public void Clear()
	{
		CancelLoad();
		SetVisible(false);
	}
	
	private void CancelLoad()
	{
		// Cancels every option, active or not, along with both item icons.
		if (m_unlockedItemIcon != null) { m_unlockedItemIcon.CancelLoad(); }
		if (m_ItemIconOptions != null)
		{
			for (int i=0; i<m_ItemIconOptions.Length; i++) { m_ItemIconOptions[i].CancelLoad(); }
		}
		if (m_lockedItemIcon != null) { m_lockedItemIcon.CancelLoad(); }
	}
	
	public void InitSprite()
	{
		if (m_unlockedItemIcon != null) {
			m_unlockedItemIcon.loadAsync = true;
			m_unlockedItemIcon.dynamicAtlasAutoLoad = false;
		}
		if (m_ItemIconOptions != null) {
			for (int i=0; i<m_ItemIconOptions.Length; i++) {
				m_ItemIconOptions[i].loadAsync = true;
				m_ItemIconOptions[i].dynamicAtlasAutoLoad = false;
			}
		}
		if (m_lockedItemIcon != null) {
			m_lockedItemIcon.loadAsync = true;
			m_lockedItemIcon.dynamicAtlasAutoLoad = false;
		}
	}
	
	private void SpriteLoad()
	{
		// Starts loads at priority LV3 for every sprite, including inactive options. IsLoading
		// later raises any unfinished one to LV2.
		if (m_unlockedItemIcon != null) { m_unlockedItemIcon.LoadDynamicSprite(ResourceLoader.PRIORITY.LV3); }
		if (m_ItemIconOptions != null)
		{
			for (int i=0; i<m_ItemIconOptions.Length; i++) { m_ItemIconOptions[i].LoadDynamicSprite(ResourceLoader.PRIORITY.LV3); }
		}
		if (m_lockedItemIcon != null) { m_lockedItemIcon.LoadDynamicSprite(ResourceLoader.PRIORITY.LV3); }
	}
	
	private void ApplyBlitComplete()
	{
		// Refreshes meshes once blits are reported done. Inactive options are skipped, matching
		// CheckBlitComplete.
		if (m_unlockedItemIcon != null) { m_unlockedItemIcon.UpdateDynamicAtlasMesh(); }
		
		if(m_ItemIconOptions != null){
			for (int i=0; i<m_ItemIconOptions.Length; i++) {
				if( m_ItemIconOptions[i].gameObject.activeInHierarchy == false ){ continue; }
				
				m_ItemIconOptions[i].UpdateDynamicAtlasMesh();
			}
		}
		
		if (m_lockedItemIcon != null) { m_lockedItemIcon.UpdateDynamicAtlasMesh(); }
	}
	
	private void SetVisible(bool visible)
	{
		// Toggles renderers only, not GameObjects. Inactive options are skipped, so an option
		// hidden by the sold-out view keeps its renderer off.
		if (m_unlockedItemIcon != null) { m_unlockedItemIcon.GetComponent<Renderer>().enabled = visible; }

		if (m_ItemIconOptions != null)
		{
			for (int i=0; i<m_ItemIconOptions.Length; i++) { 
				if( m_ItemIconOptions[i].gameObject.activeInHierarchy == false ){ continue; }
				m_ItemIconOptions[i].GetComponent<Renderer>().enabled = visible; 
			}
		}
		if (m_lockedItemIcon != null) { m_lockedItemIcon.GetComponent<Renderer>().enabled = visible; }
	}
	
	private bool IsLoading()
	{
		// Returns true only when every checked sprite reports IsLoadComplete, which is what lets
		// StateLoading proceed. Each unfinished sprite is raised to LV2 on every call, and
		// inactive options are ignored.
		bool isComplete = true;
		
		if (m_unlockedItemIcon != null && !m_unlockedItemIcon.IsLoadComplete()) {
			m_unlockedItemIcon.SetDynamicSpritePriority(ResourceLoader.PRIORITY.LV2);
			isComplete = false;
		}
		
		if(m_ItemIconOptions != null){
			for (int i=0; i<m_ItemIconOptions.Length; i++) {
				if( m_ItemIconOptions[i] != null && m_ItemIconOptions[i].gameObject.activeInHierarchy == false ){ continue; }
				if ( m_ItemIconOptions[i] != null && !m_ItemIconOptions[i].IsLoadComplete()) {
					m_ItemIconOptions[i].SetDynamicSpritePriority(ResourceLoader.PRIORITY.LV2);
					isComplete = false;
				}
			}
		}
		
		if (m_lockedItemIcon != null && !m_lockedItemIcon.IsLoadComplete()) {
			m_lockedItemIcon.SetDynamicSpritePriority(ResourceLoader.PRIORITY.LV2);
			isComplete = false;
		}
		return isComplete;
	}
	
	private bool CheckBlitComplete()
	{
		// Checks the unlocked icon, the locked icon and then the active options, stopping at the
		// first sprite whose blit DynamicSpriteManager has not reported. A false result keeps the
		// slot in LOADING for another frame.
		if (m_unlockedItemIcon != null && !DynamicSpriteManager.NotifyBlitComplete(m_unlockedItemIcon)) { return false; }
		if (m_lockedItemIcon != null && !DynamicSpriteManager.NotifyBlitComplete(m_lockedItemIcon)) { return false; }
		if(m_ItemIconOptions != null){
			for (int i=0; i<m_ItemIconOptions.Length; i++) {
				if( m_ItemIconOptions[i] != null && m_ItemIconOptions[i].gameObject.activeInHierarchy == false ){ continue; }
				if (m_ItemIconOptions[i] != null && !DynamicSpriteManager.NotifyBlitComplete(m_ItemIconOptions[i])) { return false; }
			}
		}
		return true;
	}
	
	private void StateLoading()
	{
		// Both checks must pass in the same frame. Then meshes are updated, and the next Update
		// makes the renderers visible.
		if (!IsLoading()) { return; }
		if (!CheckBlitComplete()) { return; }
		
		ApplyBlitComplete();
		
		m_State = STATE.VISIBLE;
	}
	
	private void StateVisible()
	{
		// Renderers turn on one frame after the meshes were refreshed. READY then ignores Update
		// until Init resets the state.
		SetVisible(true);
		
		m_State = STATE.READY;
	}

}
