/*
 * Runs the shop dialog: it lays out a row of shelf controllers built from a fresh ShopData, slides
 * between the main shelf and one category's detail shelf, and routes item taps to one of several
 * purchase panels. Purchases are then settled against coins, cat coins, rubies or event currency,
 * with a caution dialog whenever something is lacking. StartClose saves each controller's top
 * shelf index, position and category, and the next StartOpen reads that state back once and clears
 * it. CheckTouch turns mouse or single-touch input into touch phases that drive buttons, vertical
 * shelf scrolling, flick paging and dragging of order items. Ruby purchases hand off to
 * WebRequest.CheckRuby, and UseRubyResult finishes the rod, boat and animal cases afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopDialog : DialogBase
{
	/// <summary>
	/// Static, so it outlives the dialog instance. StartOpen and ResetStaticValues set it to false;
	/// the extend-shop, cruise-ship and cat-shop purchases set it to true.
	/// </summary>
	public static bool m_BuyExtendShop = false;   // 拡張ショップを購入した場合 true

	[SerializeField]
	private List<ShopShelfController>	m_shopShelfController = null;			// 棚部分

	/// <summary>
	/// The controller that receives vertical scrolling, auto-scroll requests, reverb and item
	/// lookups. It is index 0 for the main shelf and index 1 while a category detail shelf is
	/// showing.
	/// </summary>
	private ShopShelfController			m_currentShelfController = null;		// 選択中の棚
	public ShopAkindo AkindoDialog{ get{ return m_akindoDialog; } }

	[SerializeField]
	private List<GameObject>			m_shopHeader = null;		// 棚のタイトル

	[SerializeField]
	private ShopBackground				m_shopBackground = null;		// 背景

	[SerializeField]
	private ShopAkindo					m_akindoDialog = null;

	[SerializeField]
	private GameObject					m_getItem = null;   // アイテムGetアニメ

	[SerializeField]
	private Transform					m_catShop2PurchaseDialog = null;   // キャットショップ 2 色目ラウンド

	[SerializeField]
	private Transform					m_cruiseShipPurchaseDialog = null;   // クルーズ船拡張

	/// <summary>
	/// Cleared in Open and only exposed through SuccessionInfo; nothing in this class fills it.
	/// </summary>
	private Dictionary<int, Vector2Int>	m_SuccessionInfo = new Dictionary<int, Vector2Int>();   // 神父引継ぎ情報

	/// <summary>
	/// Non-null while shelves are built. StartOpen treats a non-null value as shelves left over
	/// from an unfinished close and tears them down first.
	/// </summary>
	private ShopData					m_shopData = null;

	/// <summary>
	/// Saved between a close and the next open: controller index mapped to the m_index of that
	/// controller's top shelf. An entry exists only for controllers that had a TopShelf when
	/// StartClose ran.
	/// </summary>
	private Dictionary<int, int>		m_shelfIndex = new Dictionary<int, int>();
	
	/// <summary>
	/// Same keys as m_shelfIndex. Key 0 always holds "none", and the other keys hold the category
	/// whose data StartOpen rebuilds the detail shelf from.
	/// </summary>
	private Dictionary<int, string>		m_shelfCategory = new Dictionary<int, string>();
	
	/// <summary>
	/// Same keys as m_shelfIndex: the top shelf's local position at close. StartOpen moves the
	/// shelves by the difference so the same shelf sits in the same place again.
	/// </summary>
	private Dictionary<int, Vector3>	m_shelfPosition = new Dictionary<int, Vector3>();

	/// <summary>
	/// The -1 z keeps every shelf controller in front of z = 0 at the same depth.
	/// </summary>
	private readonly Vector3			SHELF_POSITION_OFFSET	= new Vector3(0.0f, 0.0f, -1.0f);
	/// <summary>
	/// Horizontal gap between neighbouring controllers. It is also the distance one side scroll
	/// moves every controller, so one scroll shows exactly the next controller.
	/// </summary>
	private readonly float				DISTANCE_SHELF_CONTROLLER = 1300.0f;
	/// <summary>
	/// Length in seconds of the eased side scroll run by _SideScrollShelfs.
	/// </summary>
	private readonly float				SIDE_SCROLL_TIME = 0.7f;
	/// <summary>
	/// Non-null while a side scroll is running. It blocks a second open or close of the detail
	/// shelf, and _SideScrollShelfs stops looping as soon as it is null.
	/// </summary>
	private IEnumerator					m_SideScrollAction = null;
	/// <summary>
	/// Both new facility purchases and repositioning a facility are refused once
	/// GameController.GetFacilityCount() reaches this value (count &gt;= 30).
	/// </summary>
	private readonly int				MAX_FACILITY_COUNT_IN_ISLAND = 30;						/// 島内の施設設置上限数

	public static ShopDialog			sInstance = null;


	private bool						m_HasSuccessionDialogShown = false;   // 神父引継ぎダイアログを表示したかどうか

	public Dictionary<int, Vector2Int> SuccessionInfo
	{
		get{ return m_SuccessionInfo; }
	}

	public bool HashSuccessionDialogShown
	{
		get{ return m_HasSuccessionDialogShown; }
		set{ m_HasSuccessionDialogShown = value; }
	}

	/// <summary>
	/// Set true while a rod or boat buy is being processed, so a repeated tap on the buy button is
	/// ignored until the flag drops back to false.
	/// </summary>
	private bool						m_BuyButtonTouchFlag = false;

	/// <summary>
	/// The shelf item whose speech panel is open. Buy, equip and sold-out handling in
	/// ButtonReleased, UseRubyResult and SetEquipSpeechDialog read it.
	/// </summary>
	private ShopItem					m_SelectedItem = null;

	#region Unity Function

	void Awake()
	{
		// The last ShopDialog to wake becomes the static instance.
		ShopDialog.sInstance = this;
	}

	#endregion

	#region Function

	public override bool IsMoneyEnable()
	{
		// お金表示OK
		return true;
	}

	/// <summary>
	/// 静的な値をリセット
	/// </summary>
	public static void ResetStaticValues()
	{
		// 拡張ショップを購入した場合 true
		ShopDialog.m_BuyExtendShop = false;
	}

	protected override void StartOpen()
	{
		// Fishing is aborted and the ruby-purchase touch flag is cleared before any shelf is
		// built.
		FishingController.AbortFishing();
		TouchController.SetRubyRubyPurchaseFlag( false );

		// Opened again before it has finished closing, the shop first takes down the shelves it
		// still shows.
		if( m_shopData != null )
		{
			FinishClose();
		}

		// Place controller i at x = 1300 * i, z = -1. With two controllers that is (0,0,-1) and
		// (1300,0,-1), so only controller 0 is in view at first.
		for( var i = 0; i < m_shopShelfController.Count; i ++ )
		{
			m_shopShelfController[i].transform.localPosition = new Vector3( DISTANCE_SHELF_CONTROLLER * i, 0.0f, 0.0f ) + SHELF_POSITION_OFFSET;
		}
		// Opening starts on the main shelf; the block below may switch to controller 1 if a detail
		// shelf is being restored.
		m_currentShelfController = m_shopShelfController[0];

		m_shopData = new ShopData();
		
		// A saved index for controller 0 makes the shelf start at that shelf. MoveShelfs then
		// shifts it by saved position minus current top position, e.g. saved y 420 and current y 0
		// gives a move of +420. The saved state is cleared further down, so it applies to one open
		// only.
		if( m_shelfIndex.Count > 0 )
		{
			m_currentShelfController.Create( m_shopData.GetShopItemData(), OnTappedShopItem, OnTappedCategoryButton, m_shelfIndex[0] );
			m_currentShelfController.MoveShelfs( m_shelfPosition[0] - m_currentShelfController.TopShelf.transform.localPosition );
		}
		else
		{
			m_currentShelfController.Create( m_shopData.GetShopItemData(), OnTappedShopItem, OnTappedCategoryButton );
		}

		// A detail shelf is restored only when two entries were saved and the saved category still
		// has items; otherwise the main header stays active.
		if( m_shelfIndex.Count > 1 )
		{
			if( m_shopData.GetShopCategoryData( m_shelfCategory[1] ).Count > 0 )
			{
				List< ShopShelf.Data > data = m_shopData.GetShopCategoryData( m_shelfCategory[1] );
				if( null == data || data.Count == 0 )
				{
					m_shopHeader[ 0 ].SetActive( true );
					m_shopHeader[ 1 ].SetActive( false );
				}
				else
				{
					// Unlike the main shelf, the detail shelf gets no category callback, so
					// tapping there cannot open a further level.
					m_shopShelfController[ 1 ].Create( data, OnTappedShopItem, null, m_shelfIndex[ 1 ] );

					// All controllers shift left by one gap, from (0,1300) to (-1300,0), so
					// controller 1 is shown without any animation.
					foreach( var controller in m_shopShelfController )
					{
						Vector3 pos = controller.transform.localPosition;
						pos = new Vector3( pos.x - DISTANCE_SHELF_CONTROLLER, pos.y, pos.z );
						controller.transform.localPosition = pos;
					}
					
					m_shopHeader[ 0 ].SetActive( false );
					m_shopHeader[ 1 ].SetActive( true );
					m_currentShelfController = m_shopShelfController[1];
					m_currentShelfController.MoveShelfs( m_shelfPosition[1] - m_currentShelfController.TopShelf.transform.localPosition );
				}
			}
			else
			{
				m_shopHeader[ 0 ].SetActive( true );
				m_shopHeader[ 1 ].SetActive( false );
			}
		}
		else
		{	
			m_shopHeader[ 0 ].SetActive( true );
			m_shopHeader[ 1 ].SetActive( false );
		}


		// Every sign board under both headers re-checks its enabled state after the headers have
		// been switched.
		ShopDialogSignBoard[] boards = m_shopHeader[ 0 ].transform.GetComponentsInChildren<ShopDialogSignBoard>();
		foreach(ShopDialogSignBoard obj in boards) {
			obj.checkEnable();
		}
		boards = m_shopHeader[ 1 ].transform.GetComponentsInChildren<ShopDialogSignBoard>();
		foreach(ShopDialogSignBoard obj in boards) {
			obj.checkEnable();
		}

		//復元
		m_shelfIndex.Clear();
		m_shelfCategory.Clear();
		m_shelfPosition.Clear();

		// Any purchase bubble left open from the previous visit is closed and hidden.
		AkindoSpeechOff();

		// 拡張ショップを購入した場合 true
		ShopDialog.m_BuyExtendShop = false;
		// NEWバッジ非表示
		UIController.ShopBadgeOff( UIController.BadgeType.NORMAL );
	}

	/// <summary>
	/// 開く直前
	/// </summary>
	protected override void Open()
	{
		// 神父引継ぎ情報をクリア
		m_SuccessionInfo.Clear();
		// Succession state is reset on every open, so the succession dialog can be shown again in
		// this session of the shop.
		m_HasSuccessionDialogShown = false;
	}

	protected override void FinishOpen()
	{
		// The far camera is turned off while the shop is open; StartClose turns it back on.
		GameController.CameraFarOff();
		TutorialController.OnOpenShopDialog();

		ItemList item = ItemList.NONE;
		int See_level = 10000;
		ItemListParam itemParam = GameController.sInstance.m_ItemList;
	
		// Search for one silo item to offer through the Akindo panel. It must be unlocked at the
		// player's level, sold in no shop, unowned on the field and in the inventory, and have its
		// function unlocked. Because the test uses strict < See_level, the lowest unlock level
		// wins and ties keep the earliest index: levels 5, 3, 3 pick the first 3.
		for(int i = 0; i< itemParam.Param.Length ;++i){
			if (GameController.GetFieldItemCount(itemParam.Param[i].ObjectName) == 0 &&
				PlayerController.GetItemCount(itemParam.Param[i].ObjectName) == 0 &&
				itemParam.Param[i].ShopType == ShopType.NONE &&
				itemParam.Param[i].IsSiloItem &&
				itemParam.Param[i].UnLockLevel <= PlayerController.GetDummyLevel()	&&
				itemParam.Param[i].UnLockLevel < See_level) 
			{

				// An item whose function is still locked is skipped even when it passes the level
				// test.
				if (FunctionController.I.IsFunctionUnlocked(itemParam.Param[i].FunctionType) == false)
				{
					continue;
				}
				List<int> croplist = null;
				// The crop list of the other map is read: SECOND_MAP when the player is on
				// FIRST_MAP, FIRST_MAP otherwise.
				if (PlayerController.I.GetMapType () == MAP_TYPE.FIRST_MAP) 
				{
					croplist = SaveDataManager.GetCropList (MAP_TYPE.SECOND_MAP);
				} else {
					croplist = SaveDataManager.GetCropList (MAP_TYPE.FIRST_MAP);
				}

				// The item's index in itemParam.Param is compared with the integers in that crop
				// list; a match drops the candidate.
				if (croplist.Contains (i)) 
				{
					continue;
				}
				// Lowering See_level here means only items with a strictly lower unlock level can
				// replace this one later in the loop.
				item = itemParam.Param[i].ObjectName;
				See_level = itemParam.Param[i].UnLockLevel;
			}
		}
		// When no item qualifies, the Akindo panel stays hidden as AkindoSpeechOff left it in
		// StartOpen.
		if (item != ItemList.NONE) {
			m_akindoDialog.gameObject.SetActive(true);
			// 小麦とゲンゲはプレゼントとして表示する
			switch( item )
			{
				case ItemList.WHEAT:
				case ItemList.ASTRAGALUS:
					m_akindoDialog.SetUI( item, AkindoShopType.Present, OnTappedPurchaseButton, OnTappedNonPurchaseButton );					
					break;
				default:
					m_akindoDialog.SetUI( item, AkindoShopType.Purchase, OnTappedPurchaseButton, OnTappedNonPurchaseButton );
					break;
			}
		}
	}

	/// <summary>
	/// Touch handling for the shop runs from this override.
	/// </summary>
	protected override void Opened()
	{
		CheckTouch();
	}

	protected override void StartClose()
	{
		//保存
		m_shelfIndex.Clear();
		m_shelfCategory.Clear();
		m_shelfPosition.Clear();

		// Save state for the next StartOpen. i counts every controller, including those without a
		// top shelf, so the dictionary keys stay equal to controller indices even when some are
		// skipped.
		int i = 0;
		foreach( var controller in m_shopShelfController )
		{
			controller.StopAutoScroll();
			// A controller with no top shelf saves nothing, so StartOpen treats it as not having
			// been open.
			if( controller.TopShelf != null )
			{
				m_shelfIndex.Add( i, controller.TopShelf.m_shopShelfData.m_index );
				m_shelfPosition.Add( i, controller.TopShelf.transform.localPosition );
				
				// Controller 0 is the main shelf and has no category, so "none" fills its slot and
				// keeps the three dictionaries keyed alike.
				if( i == 0 )
				{
					m_shelfCategory.Add( i, "none" );
				}
				else
				{
					m_shelfCategory.Add( i, controller.TopShelf.m_shopShelfData.m_category );
				}
			}
			i++;
		}
		GameController.CameraFarOn();
		// Assets are unloaded and a garbage collection is forced after the shelf state is saved,
		// while the shop is closing.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		TutorialController.OnCloseShopDialog();

	}

	protected override void Close()
	{

	}

	protected override void FinishClose()
	{
		// Each controller closes its shelves. Nulling m_shopData is what StartOpen checks to see
		// whether a teardown is still pending.
		foreach( var controller in m_shopShelfController )
		{
			controller.Close();
		}
		m_shopData = null;
	}

	/// <summary>
	/// カテゴリの商品棚を開く
	/// </summary>
	/// <param name="category"></param>
	protected void OpenDetailShelfs( string category, int startIndex )
	{
		// Auto scroll is stopped on every controller, even when the call then returns without
		// opening anything.
		foreach( var controller in m_shopShelfController )
		{
			controller.StopAutoScroll();
		}
		List< ShopShelf.Data > data = m_shopData.GetShopCategoryData( category );

		// Nothing opens for an empty or missing category, or while a side scroll is still running.
		if( null == data || data.Count == 0 || null != m_SideScrollAction )
		{
			return;
		}

		// Controller 1 is rebuilt with this category's items, starting at startIndex, before it
		// slides into view.
		m_shopShelfController[ 1 ].Create( data, OnTappedShopItem, null, startIndex );

		// A non-null m_SideScrollAction marks the scroll as running; the started coroutine sets it
		// back to null when it ends.
		m_SideScrollAction = _SideScrollShelfs( - DISTANCE_SHELF_CONTROLLER );
		StartCoroutine( _SideScrollShelfs( - DISTANCE_SHELF_CONTROLLER ) );
		// The current controller and header switch at once, while the slide is still moving.
		m_currentShelfController = m_shopShelfController[ 1 ];
		m_shopHeader[ 0 ].SetActive( false );
		m_shopHeader[ 1 ].SetActive( true );

	}

	public void CloseDetailShelfs()
	{
		// Ignored while another side scroll is running, so the detail shelf cannot be closed
		// mid-slide.
		if( null != m_SideScrollAction )
		{
			return;
		}
		m_SideScrollAction = _SideScrollShelfs( - DISTANCE_SHELF_CONTROLLER );
		// The slide goes +1300, returning controller 0 to view. Closing controller 1's shelves is
		// passed as the callback, so it runs only after the slide finishes.
		StartCoroutine( _SideScrollShelfs( DISTANCE_SHELF_CONTROLLER, m_currentShelfController.Close ) );
		// Scrolling and item lookups return to the main shelf right away.
		m_currentShelfController = m_shopShelfController[0];
		m_shopHeader[ 0 ].SetActive( true );
		m_shopHeader[ 1 ].SetActive( false );
	}

	private IEnumerator _SideScrollShelfs( float distance, System.Action callback = null )
	{
		// Start and target positions for every controller are captured once, so the interpolation
		// cannot drift even if frames are uneven.
		List< Vector3 > 	fromPositions = new List<Vector3>();
		List< Vector3 > 	targetPositions = new List<Vector3>();
		
		foreach ( var controller in m_shopShelfController )
		{
			fromPositions.Add( controller.transform.localPosition );
			targetPositions.Add( controller.transform.localPosition + new Vector3( distance, 0.0f, 0.0f ) );
		}
		
		float				time = 0.0f;
		
		// The loop also ends early if m_SideScrollAction becomes null.
		while( time < SIDE_SCROLL_TIME && null != m_SideScrollAction )
		{
			
			// Smoothstep easing, 3t² - 2t³. At time 0.175 s, t = 0.25 and value = 0.0625 * 2.5 ≈
			// 0.156; at 0.35 s, t = 0.5 and value = 0.5.
			float t = time / SIDE_SCROLL_TIME;
			float value = t * t * ( 3.0f - 2.0f * t );

			for( int i = 0; i < m_shopShelfController.Count; i ++ )
			{
				m_shopShelfController[i].transform.localPosition = Vector3.Lerp( fromPositions[i], targetPositions[i], value );
			}
			time += Time.deltaTime;
			yield return null;
		}
		
		// Snap to the exact targets, because the last loop frame usually stops short of t = 1.
		for( int i = 0; i < m_shopShelfController.Count; i ++ )
		{
			m_shopShelfController[i].transform.localPosition = targetPositions[i];
		}
		if( null != callback )
		{
			callback();
		}
		// Cleared only after the callback has run, so a new side scroll cannot begin while
		// controller 1 is still being closed.
		m_SideScrollAction = null;
		
	}

	public void SetNextOpenFirstShelf()
	{
		// When a detail shelf position was saved, only controller 0's entry is kept, so the next
		// open shows the main shelf at its old scroll place. With fewer than two entries nothing
		// changes.
		if( null != m_shelfIndex && m_shelfIndex.Count >= 2 )
		{
			int index = m_shelfIndex[0];
			Vector3 pos = m_shelfPosition[0];
			m_shelfIndex.Clear();
			m_shelfPosition.Clear();
			m_shelfCategory.Clear();
			m_shelfIndex.Add(0, index);
			m_shelfPosition.Add(0, pos);
			m_shelfCategory.Add(0, "none");
		}
	}

	#endregion

	#region Button Event

	private void AkindoSpeechOff()
	{
		// Both Close and deactivation are needed: Close resets the panel and SetActive hides it.
		m_akindoDialog.Close();
		m_akindoDialog.gameObject.SetActive(false);

		// The fishery-boat and fishing-rod speech panels are children found by name and hidden
		// too.
		this.transform.Find("FisheryBoatShopSpeech").gameObject.SetActive(false);
		this.transform.Find("FishingShopSpeech").gameObject.SetActive(false);
	}

	/// <summary>
	/// アキンドダイアログの購入ボタンを押下した時の処理
	/// </summary>
	public void OnTappedPurchaseButton( ItemList selectItem )
	{
		// Purchase entry for the Akindo and boat panels. Listed special items are settled in the
		// switch and return early; every other item falls through to the general coin, cat coin,
		// event or reposition logic below.
		ItemListParam itemParam				= GameController.sInstance.m_ItemList;
		ItemList selectItemId				= ItemList.NONE;
		UseRubyDialog useRubyDialog			= UIController.GetDialog< UseRubyDialog >( "DialogUseRuby" );
		// Every case below except default leaves this true, which makes the method return right
		// after the switch.
		bool isSpecialItem					= true;

		switch( selectItem )
		{
			case ItemList.NYANKO:
				// A cat can only be bought when CheckPurchaseNyanko allows it; otherwise the
				// cat-limit caution shows and no coins are taken.
				if( !GameController.sInstance.CheckPurchaseNyanko() )
				{
					UIController.OpenCautionDialog( CautionDialog.CautionType.CAT_LIMIT );
				}
				else if( PlayerController.AddMoney( -GameController.GetCoinPrice( ItemList.NYANKO ) ) )
				{
					PlayerController.AddDummyMoney( -GameController.GetCoinPrice( ItemList.NYANKO ), true );
					
					//コイン消費ログ送信
					if ( GameController.GetCoinPrice(ItemList.NYANKO) != 0 ) 
					{
						WebRequest.sInstance.sendUseMoneyActionLog(GameController.GetCoinPrice(ItemList.NYANKO), selectItem.ToString());
					}

					GameController.sInstance.NyankoPurchase();
					UIController.CloseDialog( name );
				}
				else
				{
					// The shortage is shown as a positive number, e.g. 500 coins held and a price
					// of 800 gives |500 - 800| = 300.
					int lost = PlayerController.GetMoney() - GameController.GetCoinPrice( ItemList.NYANKO );
					Dictionary<string, int> param = new Dictionary<string, int>();
					param.Add( "LostMoney", Mathf.Abs( lost ) );
					UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
				}
				PlayerController.RemoveNewShopItemList( ItemList.NYANKO );
				break;
			case ItemList.EXTENDSHOP:
				// AddMoney with a negative amount is used both as the check and the deduction: it
				// returns false when the coins cannot be taken.
				if( PlayerController.AddMoney( -GameController.GetCoinPrice( ItemList.EXTENDSHOP ) ) )
				{
					PlayerController.AddDummyMoney( -GameController.GetCoinPrice( ItemList.EXTENDSHOP ), true );
					
					//コイン消費ログ送信
					if (GameController.GetCoinPrice(ItemList.EXTENDSHOP) != 0) 
					{
						WebRequest.sInstance.sendUseMoneyActionLog(GameController.GetCoinPrice(ItemList.EXTENDSHOP), selectItem.ToString());
					}

					ShopLevelController.AddShopLevel();
					GameController.sInstance.ShopExtendPurchase();
					UIController.CloseDialog( name );
					
					ShopDialog.m_BuyExtendShop = true;
				}
				else
				{
					int lost = PlayerController.GetMoney() - GameController.GetCoinPrice( ItemList.EXTENDSHOP );
					Dictionary<string, int> param = new Dictionary<string, int>();
					param.Add( "LostMoney", Mathf.Abs( lost ) );
					UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
				}
				break;
			case ItemList.CRUISESHIP_01:
			case ItemList.CRUISESHIP_02:
			case ItemList.CRUISESHIP_03:
			case ItemList.CRUISESHIP_04:
			case ItemList.CRUISESHIP_05:
			case ItemList.CRUISESHIP_EXTEND:
			{
				// Every cruise ship case uses the data for the current cruise level of map 0,
				// whatever ship id was tapped.
				ItemListParam.InnerClass param = GameController.GetCruiseShipData( MapController.GetCruiseShipLevel( 0 ) );
				// Both currencies are checked before either is spent, so a failure takes nothing.
				// The dummy money and display cat coin are then lowered to match the real
				// deduction.
				if( PlayerController.CheckCoin( -param.BuyMoney ) && PlayerController.CheckCatCoin( -param.CatCoin ) )
				{
					PlayerController.AddMoney( -param.BuyMoney );
					PlayerController.SubCatCoin( param.CatCoin, ((int)param.ObjectName).ToString() );
					PlayerController.AddDummyMoney( -param.BuyMoney, true );
					PlayerController.AddDisplayCatCoin( -param.CatCoin, true );

					CruiseShipManager.sInstance.AddCruiseLevel();
					GameController.sInstance.CruiseShipExtendPurchase();
					UIController.CloseDialog( name );
					
					ShopDialog.m_BuyExtendShop = true;
				}
				else
				{
					// These are two separate checks, so when both currencies are short, both
					// caution dialogs are opened.
					if(!PlayerController.CheckCatCoin( -param.CatCoin ) )
					{
						int lostCatCoin = PlayerController.GetCatCoin() - param.CatCoin;
						
						Dictionary<string, int> diCatCoin = new Dictionary<string, int>();
						diCatCoin.Add( "LostCatCoin", Mathf.Abs( lostCatCoin ) );
						
						UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_CATCOIN, diCatCoin );
					}
					if(!PlayerController.CheckCoin( -param.BuyMoney ) )
					{
						int lost = PlayerController.GetMoney() - param.BuyMoney;
						
						Dictionary<string, int> diMoney = new Dictionary<string, int>();
						diMoney.Add( "LostMoney", Mathf.Abs( lost ) );
						
						UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, diMoney );
					}
				}
				break;
			}
			case ItemList.CHICKEN:
			case ItemList.BEE:
			case ItemList.COW:
			case ItemList.PIG:
				// If the ruby dialog's OK flag is already set, the tap is dropped. This early
				// return also skips RemoveNewShopItemList at the end of the method.
				if( useRubyDialog != null && useRubyDialog.m_IsPushOkButton )
				{
					return;
				}
				PurchaseAnimal( selectItem.ToString() );
				break;
			case ItemList.AX:          //斧
				if( useRubyDialog != null && useRubyDialog.m_IsPushOkButton )
				{
					return;
				}
				// A ruby spend for one tool is queued: the dialog is told the target item and
				// count, and the price comes from GetRubyPrice. Setting m_IsPushOkButton first
				// makes further taps return at once while it stays set.
				if( useRubyDialog != null )
				{
					useRubyDialog.m_IsPushOkButton	= true;
					useRubyDialog.m_TargetItemList.Clear();
					useRubyDialog.m_TargetItemList.Add( ItemList.AX );
						useRubyDialog.m_ToolCount			= 1;
					useRubyDialog.m_UseRubyType		= UseRubyType.shortage_tools;
					int rubyPrice					= GameController.GetRubyPrice( selectItem );
					WebRequest.sInstance.CheckRuby(UseRubyType.shortage_tools.ToString(), rubyPrice.ToString(), ItemList.AX );
				}
				break;
			case ItemList.PICKAX:       //つるはし
				if( useRubyDialog != null && useRubyDialog.m_IsPushOkButton )
				{
					return;
				}
				if( useRubyDialog != null )
				{
					useRubyDialog.m_IsPushOkButton	= true;
					useRubyDialog.m_TargetItemList.Clear();
					useRubyDialog.m_TargetItemList.Add( ItemList.PICKAX );
					useRubyDialog.m_ToolCount			= 1;
					useRubyDialog.m_UseRubyType		= UseRubyType.shortage_tools;
					int rubyPrice					= GameController.GetRubyPrice( selectItem );
					WebRequest.sInstance.CheckRuby(UseRubyType.shortage_tools.ToString(), rubyPrice.ToString(), ItemList.PICKAX );
				}
				break;
			case ItemList.AX10:          //斧10個
				if( useRubyDialog != null && useRubyDialog.m_IsPushOkButton )
				{
					return;
				}
				if( useRubyDialog != null )
				{
					useRubyDialog.m_IsPushOkButton	= true;
					useRubyDialog.m_TargetItemList.Clear();
					// The 10-pack records the base AX item with a count of 10, but its price and
					// the id sent to CheckRuby use AX10.
					useRubyDialog.m_TargetItemList.Add( ItemList.AX );
					useRubyDialog.m_ToolCount			= 10;
					useRubyDialog.m_UseRubyType		= UseRubyType.shortage_tools;
					int rubyPrice					= GameController.GetRubyPrice( selectItem );
					WebRequest.sInstance.CheckRuby(UseRubyType.shortage_tools.ToString(), rubyPrice.ToString(), ItemList.AX10 );
				}
				break;
			case ItemList.PICKAX10:       //つるはし10個
				if( useRubyDialog != null && useRubyDialog.m_IsPushOkButton )
				{
					return;
				}
				if( useRubyDialog != null )
				{
					useRubyDialog.m_IsPushOkButton		= true;
					useRubyDialog.m_TargetItemList.Clear();
					useRubyDialog.m_TargetItemList.Add( ItemList.PICKAX );
						useRubyDialog.m_ToolCount			= 10;
						useRubyDialog.m_UseRubyType		= UseRubyType.shortage_tools;
					int rubyPrice					= GameController.GetRubyPrice( selectItem );
					WebRequest.sInstance.CheckRuby(UseRubyType.shortage_tools.ToString(), rubyPrice.ToString(), ItemList.PICKAX10 );
				}
				break;
			default:
				isSpecialItem = false;
				break;
		}

		// Special items only clear their "new" mark here; the general purchase path below is
		// skipped.
		if( isSpecialItem )
		{
			PlayerController.RemoveNewShopItemList( selectItem );
			return;
		}

		// The price and affordability are worked out once up front and passed to the facility and
		// amuse helpers.
		int price							= GameController.GetCoinPrice( selectItem );
		int catCoinPrice					= GameController.GetCatCoinPrice( selectItem );
		// A price of -1 marks a free item, checked below; with any non-negative balance it also
		// counts as affordable.
		bool isEnoughCoin					= ( PlayerController.GetMoney() >= price );
		bool isEnoughCatCoin				= ( PlayerController.GetCatCoin() >= catCoinPrice );

		// アイテム購入処理
		if( itemParam.Param[ (int)selectItem ].IsSiloItem )
		{
			// サイロ品の時
			if( PlayerController.AddMoney( -price ) )
			{
				// コインを消費できた時
				PlayerController.AddDummyMoney( -price, true );
				
				//コイン消費ログ送信
				if (price != 0) {
					WebRequest.sInstance.sendUseMoneyActionLog(price, selectItem.ToString());
				}

				// A silo purchase always adds 3 of the item for one price, and one get-item
				// animation is spawned per unit.
				PlayerController.AddItemCount( selectItem, 3 );        // 3個購入する
				for( int i = 0; i < 3; ++ i )
				{
					GameObject instance = GameObject.Instantiate( m_getItem ) as GameObject;
					instance.transform.parent = UIController.sInstance.m_ShutterIcon;
					instance.transform.position = TouchController.sInstance.m_UICamera.transform.position;
					float addX = Random.Range( -100.0f, 100.0f );
					float addY = Random.Range( -100.0f, 100.0f );
					// Each copy gets a random offset of up to ±100 in x and y and z = i, so the
					// three icons fan out and layer rather than overlap.
					instance.transform.localPosition = new Vector3( instance.transform.localPosition.x + addX, instance.transform.localPosition.y + addY, 1.0f * i );
					instance.GetComponent< UIGetItemAnimation >().SetItemSprite( selectItem );
				}
				
				EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.Casher );
				UIController.CloseDialog( name );
			}
			else
			{
				int lost = PlayerController.GetMoney() - price;
				Dictionary<string, int> param = new Dictionary<string, int>();
				param.Add( "LostMoney", Mathf.Abs( lost ) );
				//コインが足りない場合
				UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
			}
		}
		else if( IsNewProcessingFacilityBought( selectItem, itemParam ) )
		{
			// Order of checks: silo goods first, then a facility not yet in the box, an amuse item
			// not yet in the box, an item already owned, and finally everything else.
			BuyNewProcessingFacility( selectItem, isEnoughCoin, isEnoughCatCoin, price, catCoinPrice );
		}
		else if( IsNewAmuseBought( selectItem, itemParam ) )
		{
			BuyNewAmuse( selectItem, isEnoughCoin, isEnoughCatCoin, price, catCoinPrice );
		}
		else if( IsItemReposit( selectItem, itemParam ) )
		{
			// An owned item is placed again instead of being bought again.
			ItemReposit( selectItem );
		}
		else
		{
			// Season and non-season goods may be priced in event currency. A positive EventId
			// switches pricing to GetEventCurrencyPrice.
			if( itemParam.Param[ (int)selectItem ].ShopType == ShopType.SEASON ||
				itemParam.Param[ (int)selectItem ].ShopType == ShopType.NONSEASON )
			{
				if( itemParam.Param[ (int)selectItem ].EventId > 0 )
				{

					// The event id chooses which balance pays. Ids other than 1, 2 and 3 match no
					// case, so nothing is bought and no caution appears.
					int eventId							= GameController.GetEventId( selectItem );
					price								= GameController.GetEventCurrencyPrice( selectItem );
					switch( eventId )
					{
					case 1:
						if( EventController.GetEventCurrency( eventId ) >= price )
						{
							GameController.sInstance.ItemPurchase( selectItem );
							UIController.CloseDialog( name );
						}
						else
						{
							int lost = EventController.GetEventCurrency( eventId ) - price;
							Dictionary<string, int> param = new Dictionary<string, int>();
							param.Add( "LostMoney", Mathf.Abs( lost ) );
							//コインが足りない場合
							UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_EVENT_CURRENCY, param );
						}
						break;
					case 2:
						if( PlayerController.GetItemCount( ItemList.PEARFUNASSYI ) >= price )
						{
							GameController.sInstance.ItemPurchase( selectItem );
							UIController.CloseDialog( name );
						}
						else
						{
							int lost = PlayerController.GetItemCount( ItemList.PEARFUNASSYI ) - price;
							Dictionary<string, int> param = new Dictionary<string, int>();
							param.Add( "LostMoney", Mathf.Abs( lost ) );
							//コインが足りない場合
							UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_EVENT_CURRENCY, param );
						}
						break;
					case 3:
						if( PlayerController.GetItemCount( ItemList.PKIDSCOIN ) >= price )
						{
							GameController.sInstance.ItemPurchase( selectItem );
							UIController.CloseDialog( name );
						}
						else
						{
							int lost = PlayerController.GetItemCount( ItemList.PKIDSCOIN ) - price;
							Dictionary<string, int> param = new Dictionary<string, int>();
							param.Add( "LostMoney", Mathf.Abs( lost ) );
							//コインが足りない場合
							UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_EVENT_CURRENCY, param );
						}
						break;
					}
				}
				else if( price == -1 )
				{
					// As in the non-season branch, a coin price of -1 means free, and the purchase
					// is flagged with true.
					GameController.sInstance.ItemPurchase( selectItem, true );
					UIController.CloseDialog( name );
				}
				else if( isEnoughCoin && isEnoughCatCoin == true )
				{
					GameController.sInstance.ItemPurchase( selectItem );
					UIController.CloseDialog( name );
				}
				else if( isEnoughCoin == false )
				{
					int lost = PlayerController.GetMoney() - price;
					Dictionary<string, int> param = new Dictionary<string, int>();
					param.Add( "LostMoney", Mathf.Abs( lost ) );
					//コインが足りない場合
					UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
				}
				else if( isEnoughCatCoin == false )
				{
					int lostCatCoin = PlayerController.GetCatCoin() - catCoinPrice;
					Dictionary<string, int> param = new Dictionary<string, int>();
					param.Add( "LostCatCoin", Mathf.Abs( lostCatCoin ) );
					//コイン(謎の結晶)が足りない場合
					UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_CATCOIN, param );
				}
			}
			else if( price == -1 )
			{
				// 無料アイテム
				GameController.sInstance.ItemPurchase( selectItem, true );
				// Closing the dialog after a successful purchase returns the player to the field.
				UIController.CloseDialog( name );
			}
			else if( isEnoughCoin && isEnoughCatCoin == true )
			{
				// 購入成功
				GameController.sInstance.ItemPurchase( selectItem );
				UIController.CloseDialog( name );
			}
			else if( isEnoughCoin == false )
			{
				int lost = PlayerController.GetMoney() - price;
				Dictionary<string, int> param = new Dictionary<string, int>();
				param.Add( "LostMoney", Mathf.Abs( lost ) );
				//コインが足りない場合
				UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
			}
			else if( isEnoughCatCoin == false )
			{
				int lostCatCoin = PlayerController.GetCatCoin() - catCoinPrice;
				Dictionary<string, int> param = new Dictionary<string, int>();
				param.Add( "LostCatCoin", Mathf.Abs( lostCatCoin ) );
				//コイン(謎の結晶)が足りない場合
				UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_CATCOIN, param );
			}
		}
		
		// 最後に新商品リストから消しておく
		PlayerController.RemoveNewShopItemList( selectItem );
	}

	/// <summary>
	/// 新しい加工機材か
	/// </summary>
	/// <returns></returns>
	private bool IsNewProcessingFacilityBought( ItemList item,  ItemListParam param )
	{
		// 購入対象の加工機材で、かつ、倉庫にない
		return TouchController.IsFacility( item.ToString() ) &&	!PlayerController.InBox( item );
	}

	/// <summary>
	/// 新規加工機材の購入処理
	/// </summary>
	private void BuyNewProcessingFacility( ItemList item, bool isEnoughCoin, bool isEnoughCatCoin, int price, int catCoinPrice )
	{
		// The facility cap is checked first, so a full island shows the facility caution even when
		// the player is also short of coins.
		if( MAX_FACILITY_COUNT_IN_ISLAND <= GameController.GetFacilityCount() )
		{
			Dictionary<string, int> param = new Dictionary<string, int>();
			param.Add( "FacilityId", (int)item );
			UIController.OpenCautionDialog( CautionDialog.CautionType.FACILITY_NUMBER_OVER, param );
		}
		else
		{
			// Coins are checked before cat coins, so only the first missing currency is reported.
			if( !isEnoughCoin )
			{
				Dictionary<string, int> param = new Dictionary<string, int>();
				param.Add( "LostMoney", Mathf.Abs( PlayerController.GetMoney() - price ) );
				UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
			}
			else if( !isEnoughCatCoin)
			{
				Dictionary<string, int> param = new Dictionary<string, int>();
				param.Add( "LostCatCoin", Mathf.Abs( PlayerController.GetCatCoin() - catCoinPrice ) );
				UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_CATCOIN, param );
			}
			else if( PlayerController.GetFreeCatCount() < 1 )
			{
				// A facility needs at least one free cat; with none, the cat-empty dialog opens
				// instead of a purchase.
				UIController.OpenCatEmptyDialog();
			}
			else
			{
				GameController.sInstance.ItemPurchase( item );
				UIController.CloseDialog( name );
			}
		}
	}

	/// <summary>
	/// 新しい遊びアイテムか
	/// </summary>
	/// <returns></returns>
	private bool IsNewAmuseBought( ItemList item,  ItemListParam param )
	{
		// 購入対象の遊びアイテムで、かつ、倉庫にない
		return TouchController.IsAmuse( item.ToString() ) && !PlayerController.InBox( item );
	}

	/// <summary>
	/// 新規遊びアイテムの購入処理
	/// </summary>
	private void BuyNewAmuse( ItemList item, bool isEnoughCoin, bool isEnoughCatCoin, int price, int catCoinPrice )
	{
		if( !isEnoughCoin )
		{
			Dictionary<string, int> param = new Dictionary<string, int>();
			param.Add( "LostMoney", Mathf.Abs( PlayerController.GetMoney() - price ) );
			UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
		}
		else if( !isEnoughCatCoin)
		{
			Dictionary<string, int> param = new Dictionary<string, int>();
			param.Add( "LostCatCoin", Mathf.Abs( PlayerController.GetCatCoin() - catCoinPrice ) );
			UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_CATCOIN, param );
		}
		else if( PlayerController.GetFreeCatCount() < 1 )
		{
			UIController.OpenCatEmptyDialog();
		}
		else
		{
			GameController.sInstance.ItemPurchase( item );
			UIController.CloseDialog( name );
		}
	}

	/// <summary>
	/// 既に保有している商品か
	/// </summary>
	/// <param name="item"></param>
	/// <param name="param"></param>
	/// <returns></returns>
	private bool IsItemReposit( ItemList item, ItemListParam param )
	{
		// For decoration, season and non-season items, and for FIELD, owning one in the box means
		// reposition. Other items count as reposition only when they are facilities already in the
		// box.
		if( param.Param[ (int)item ].ShopType == ShopType.DECORATION || 
			param.Param[ (int)item ].ShopType == ShopType.SEASON ||
			param.Param[ (int)item ].ShopType == ShopType.NONSEASON )
		{
			return PlayerController.InBox( param.Param[ (int)item ].ObjectName );
		}
		else if( param.Param[ (int)item ].ObjectName == ItemList.FIELD )
		{
			return PlayerController.InBox( param.Param[ (int)item ].ObjectName );
		}
		return TouchController.IsFacility( item.ToString() ) && PlayerController.InBox( param.Param[ (int)item ].ObjectName );
	}

	/// <summary>
	/// アイテム再配置
	/// </summary>
	private void ItemReposit( ItemList item )
	{
		// Repositioning a facility also respects the island cap; non-facility items skip the count
		// check.
		if( TouchController.IsFacility( item.ToString() )  && MAX_FACILITY_COUNT_IN_ISLAND <= GameController.GetFacilityCount() )
		{
			Dictionary<string, int> param = new Dictionary<string, int>();
			param.Add( "FacilityId", (int)item );
			UIController.OpenCautionDialog( CautionDialog.CautionType.FACILITY_NUMBER_OVER, param );
		}
		else
		{
			GameController.sInstance.ItemReposit( item );
			UIController.CloseDialog( name );
		}
	}

	/// <summary>
	/// アキンドダイアログの購入しないボタンを押下した時の処理
	/// </summary>
	public void OnTappedNonPurchaseButton()
	{
		AkindoSpeechOff();
	}

	/// <summary>
	/// 動物購入
	/// </summary>
	private bool PurchaseAnimal( string itemString )
	{
		bool			result			= false;
		ItemList		selectItemId	= ItemList.NONE;
		ItemList		houseItemId		= ItemList.NONE;
		Transform		animalTransform	= null;

		// The item name picks the animal, its house item and the GameController container holding
		// houses of that kind. Any other string leaves all three at NONE or null.
		switch( itemString )
		{
			case "CHICKEN":
				selectItemId		= ItemList.CHICKEN;
				houseItemId			= ItemList.CHICKENCOOP;
				animalTransform		= GameController.sInstance.m_ChickenCoopBox.transform;
				break;
			
			case "BEE":
				selectItemId		= ItemList.BEE;
				houseItemId			= ItemList.APIARY;
				animalTransform		= GameController.sInstance.m_ApiaryBox.transform;
				break;
			
			case "COW":
				selectItemId		= ItemList.COW;
				houseItemId			= ItemList.COWPASTURE;
				animalTransform		= GameController.sInstance.m_CowPastureBox.transform;
				break;
			
			case "PIG":
				selectItemId		= ItemList.PIG;
				houseItemId			= ItemList.PIGPEN;
				animalTransform		= GameController.sInstance.m_PigPenBox.transform;
				break;
			
		}

		// True as soon as one house under the container has a DomesticAnimalManager that is not
		// full; houses without the component are skipped.
		bool		isAnimalHouseCapableOfKeep	= false;

		if( animalTransform != null )
		{
			if( animalTransform.childCount != 0 )
			{
				foreach( Transform houseTransform in animalTransform )
				{
					DomesticAnimalManager	houseManager	= houseTransform.GetComponent< DomesticAnimalManager >();

					if( houseManager != null )
					{
						if( !houseManager.IsActiveAnimalFull() )
						{
							isAnimalHouseCapableOfKeep	= true;
							break;
						}
					}
				}
			}
		}

		if( isAnimalHouseCapableOfKeep )
		{
			int	coinPrice	= 0;
			int	rubyPrice	= 0;

			coinPrice	= GameController.GetCoinPrice( selectItemId );
			rubyPrice	= GameController.GetRubyPrice( selectItemId );

			// A coin price of -1 means the animal is paid in rubies, so the spend goes to
			// CheckRuby and UseRubyResult activates the animal later.
			if( coinPrice == -1 )
			{
				WebRequest.sInstance.CheckRuby( UseRubyType.buy_animal.ToString(), rubyPrice.ToString(), selectItemId, false );
			}
			else if( PlayerController.AddMoney( -1 * coinPrice ) )
			{
				// コインを消費できた時
				PlayerController.AddDummyMoney( -1 * coinPrice, true );
				
				//コイン消費ログ送信
				if ( coinPrice != 0 ) {
					WebRequest.sInstance.sendUseMoneyActionLog(coinPrice, selectItemId.ToString());
				}

				GameController.sInstance.ActivateAnimal( selectItemId );
				UIController.CloseDialog( name );
				// Only a completed coin purchase returns true; the ruby route returns false even
				// though it may still succeed later.
				result		= true;
			}
			else
			{
				int			leastCoin	= PlayerController.GetMoney() - coinPrice;
				Dictionary<string, int>		param		= new Dictionary<string, int>();
				param.Add( "LostMoney", Mathf.Abs( leastCoin ) );
				//コインが足りない場合
				UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
			}
		}
		else
		{
			// No house has room, or the name was unknown: the caution receives the animal and
			// house ids so it can name them.
			Dictionary<string, int>	param		= new Dictionary<string, int>();
			param.Add( "AnimalId", (int)selectItemId );
			param.Add( "HouseId", (int)houseItemId );
			UIController.OpenCautionDialog( CautionDialog.CautionType.EMPTY_ANIMAL_HOUSE, param );
		}
		// The "new" mark is removed whatever the outcome.
		PlayerController.RemoveNewShopItemList( selectItemId );

		return result;
	}

	/// <summary>
	/// カテゴリボタンを押下した時の処理
	/// </summary>
	public void OnTappedCategoryButton( string category )
	{
		// Overload used when no start shelf is given; the detail shelf opens at index 0.
		OpenDetailShelfs( category, 0 );
	}

	/// <summary>
	/// カテゴリボタンを押下した時の処理
	/// </summary>
	public void OnTappedCategoryButton( string category, int startIndex )
	{
		OpenDetailShelfs( category, startIndex );
	}

	public void AutoScrollToShelf( int targetIndex )
	{
		// Auto-scroll requests always go to the shelf in view, main or detail.
		m_currentShelfController.AutoScrollToTargetShelf( targetIndex );
	}

	public void AutoScrollToCategory( string category )
	{
		m_currentShelfController.AutoScrollToTargetCategory( category );
	}

	public void AutoScrollToItem( int targetItem )
	{
		m_currentShelfController.AutoScrollToTargetItem( targetItem );
	}

	public void AutoScrollToBadge( ShopShelfLayout.BadgeType badgeType )
	{
		m_currentShelfController.AutoScrollToTargetBadge( badgeType );
	}

	#endregion

	#region override

	public override void ButtonReleased( ButtonManager iButton )
	{

		// Buttons are matched by GameObject name. Names not listed fall through to the scale reset
		// at the end only.
		switch( iButton.name )
		{
		case "CloseButton":
			UIController.CloseDialog(name);
			AkindoSpeechOff();
			break;

		case "FishingBuyButton":
			// The buy flag blocks a second tap while a purchase is in progress.
			if( null != m_SelectedItem && false == m_BuyButtonTouchFlag )
			{
				ItemList			itemId	= (ItemList)m_SelectedItem.ItemId;

				// A rod already bought is just marked sold out, and the panel closes without
				// charging.
				if( FishingController.GetRodBuyStatus( itemId.ToString() ) )
				{
					if( null != m_SelectedItem )
					{
						m_SelectedItem.SoldOut();
						m_SelectedItem = null;
					}
					this.transform.Find("FishingShopSpeech").gameObject.SetActive(false);
					return;
				}

				// The flag is raised before payment and lowered again in every path below.
				m_BuyButtonTouchFlag = true;
				
				ItemListParam.PriceParam	price	 = GameController.sInstance.m_ItemList.GetPrice( itemId );

				// A ruby rod is only handed to CheckRuby here; UseRubyResult later records the rod
				// and marks the item sold out.
				if( price.isRuby )
				{
					// ルビー表示
					WebRequest.sInstance.CheckRuby( "buy_fishingrod", price.count.ToString(), itemId );
					m_BuyButtonTouchFlag = false;
					this.transform.Find("FishingShopSpeech").gameObject.SetActive(false);
				}
				else
				{
					// コイン表示
					if( PlayerController.AddMoney( -price.count ) )
					{
						// After the coin deduction the rod is granted, the item shown as sold out,
						// the spend logged and tracked, and the get-rod dialog opened.
						PlayerController.AddDummyMoney( -price.count, true );
						FishingController.BuyRod( itemId.ToString() );
						if( null != m_SelectedItem )
						{
							m_SelectedItem.SoldOut();
						}
						WebRequest.sInstance.sendUseMoneyActionLog( price.count, itemId.ToString() );
						Native.TrackPageView( "/USECOIN/" + itemId.ToString() );
						m_BuyButtonTouchFlag = false;
						this.transform.Find("FishingShopSpeech").gameObject.SetActive(false);
						UIController.OpenGetFishingRodDialog( itemId );
					}
					else
					{
						int lost = PlayerController.GetMoney() - price.count;
						Dictionary<string, int> param = new Dictionary<string, int>();
						param.Add( "LostMoney", Mathf.Abs( lost ) );
						UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
					}
					// The flag is cleared on both success and shortage.
					m_BuyButtonTouchFlag = false;
				}
			}
			break;

		case "FishingBackButton":
			this.transform.Find("FishingShopSpeech").gameObject.SetActive(false);
			m_BuyButtonTouchFlag = false;
			m_SelectedItem = null;
			break;

		case "FishingEquipButton":
			if( null != m_SelectedItem )
			{
				FishingController.EquipRod( (ItemList)m_SelectedItem.ItemId );
				m_SelectedItem = null;
			}
			this.transform.Find("FishingEquipSpeech").gameObject.SetActive(false);
			UIController.CloseDialog(name);
			break;

		case "FishingNonEquipButton":
			this.transform.Find("FishingEquipSpeech").gameObject.SetActive(false);
			UIController.CloseDialog(name);
			break;

			// 漁業船購入
		case "FisheryBoatBuyButton":
			if( null != m_SelectedItem && false == m_BuyButtonTouchFlag )
			{
				ItemList			itemId	= (ItemList)m_SelectedItem.ItemId;
				
				if( FisheryController.GetBoatBuyStatus( itemId.ToString() ) )
				{
					if( null != m_SelectedItem )
					{
						m_SelectedItem.SoldOut();
						m_SelectedItem = null;
					}
					this.transform.Find("FisheryBoatShopSpeech").gameObject.SetActive(false);
					return;
				}

				m_BuyButtonTouchFlag = true;

				// No boat can be bought while the fishery is in any state other than NONE; the
				// caution names the boat in use.
				if( FisheryManager.sInstance.m_FisheryState != FisheryManager.FisheryState.NONE )
				{
					// 漁に行っている船を購入した場合はペナルティ
					Dictionary<string, int> dict = new Dictionary<string, int>();
					dict.Add( "ItemId", (int)FisheryController.sInstance.m_UsingBoat );
					UIController.OpenCautionDialog( CautionDialog.CautionType.BOAT_IS_SAILING, dict );
					m_BuyButtonTouchFlag = false;
					return;
				}

				ItemListParam.PriceParam	price	 = GameController.sInstance.m_ItemList.GetPrice( itemId );
				
				// Only coin-priced boats are handled in this branch.
				if( !price.isRuby )
				{
					// コイン表示
					if( PlayerController.AddMoney( -price.count ) )
					{
						PlayerController.AddDummyMoney( -price.count, true );
						FisheryController.BuyBoat( itemId.ToString() );
						if( null != m_SelectedItem )
						{
							m_SelectedItem.SoldOut();
							m_SelectedItem = null;
						}
						WebRequest.sInstance.sendUseMoneyActionLog( price.count, itemId.ToString() );
						Native.TrackPageView( "/USECOIN/" + itemId.ToString() );
						m_BuyButtonTouchFlag = false;
						this.transform.Find("FisheryBoatShopSpeech").gameObject.SetActive(false);
						// 中心にNewを表示させる為、カメラ移動
						GameCamera.InstantMove( FisheryController.sInstance.GetUsingBoatObject().transform.position );
						// The camera jumps to the boat currently in use before the dialog closes,
						// then ChangeUsingBoat(false) switches the boat in use.
						UIController.CloseDialog( name );
						// 新しく購入した漁業船にする
						FisheryController.sInstance.ChangeUsingBoat( false );
					}
					else
					{
						int lost = PlayerController.GetMoney() - price.count;
						Dictionary<string, int> param = new Dictionary<string, int>();
						param.Add( "LostMoney", Mathf.Abs( lost ) );
						UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
					}
					m_BuyButtonTouchFlag = false;
				}

			}
			break;

		case "NonPurchaseBoatButton" :
			AkindoSpeechOff();
			break;

		case "CatShopPurchase" :
			// m_SelectedItem here is the item SetCatShopSpeechDialog stored when the cat-shop
			// panel opened.
			int catsPrice = GameController.GetCoinPrice((ItemList)m_SelectedItem.ItemId);
			if( PlayerController.AddMoney( catsPrice * -1 ) )
			{
				PlayerController.AddDummyMoney( catsPrice * -1, true );

				m_BuyExtendShop = true;
				
				//コイン消費ログ送信
				WebRequest.sInstance.sendUseMoneyActionLog(catsPrice, ((ItemList)m_SelectedItem.ItemId).ToString());
				
				GameController.sInstance.Island2CatShopColorChangePurchase((ItemList)m_SelectedItem.ItemId);
				m_catShop2PurchaseDialog.gameObject.SetActive(false);
				UIController.CloseDialog(name);
			}
			else
			{
				int lost = PlayerController.GetMoney() - GameController.GetCoinPrice((ItemList)m_SelectedItem.ItemId);
				Dictionary<string, int> param = new Dictionary<string, int>();
				param.Add( "LostMoney", Mathf.Abs( lost ) );
				UIController.OpenCautionDialog( CautionDialog.CautionType.SHORTAGE_MONEY, param );
			}
			break;
		case "CatShopCancel" :
			m_catShop2PurchaseDialog.gameObject.SetActive(false);
			break;
		case "CruiseShipCancel" :
			m_cruiseShipPurchaseDialog.gameObject.SetActive(false);
			break;
		}
		// Every released button is reset to scale 1, whichever case ran.
		iButton.transform.localScale = Vector3.one;
	}

	public void OnTappedShopItem( int itemId )
	{
		ItemList			itemList		= (ItemList)itemId;
		ItemListParam.InnerClass		param;

		// Taps for ids not found by name do nothing.
		if( GameController.TryGetItemByName( itemList.ToString(), out param ) )
		{
			ShopItem		item				= null;
			// The tapped item's ShopItem is looked up in the shelf in view; it may be null and is
			// passed on as the selected item.
			Transform		itemTransform		= m_currentShelfController.FindItemTransformByItemId( itemId );
			if( null != itemTransform )
			{
				item = itemTransform.GetComponent< ShopItem >();
			}

			if( param.ShopType == ShopType.FISHINGROD	)
			{
				SetSpeechDialog( param, item );
				GameObject obj = this.transform.Find ("FishingShopSpeech").gameObject;
				obj.SetActive(true);
			}
			else if( param.ShopType == ShopType.FISHERYBOAT )
			{
				SetBoatSpeechDialog( param, item );
				GameObject obj = this.transform.Find ("FisheryBoatShopSpeech").gameObject;
				ShopAkindo dialog = obj.GetComponent<ShopAkindo> ();
				obj.SetActive(true);

				dialog.SetOnTappedAcceptButtonCallBack( OnTappedPurchaseButton );
				dialog.SetOnTappedCancelButtonCallBack( OnTappedNonPurchaseButton );

				// チュートリアル処理
				// 漁業新規船タップ時、チュートリアル進行
				if ( ! TutorialController.IsTutorialEnd( "LevelUpFishery" ) ) {
					Tutorial_LevelUpFishery.OnTapNewBoat();
				}
			}
			else if( param.DecoType == DecoType.CATSHOP && GameController.sInstance.m_CatShopBox.transform.childCount > 0)
			{
				// The cat-shop panel is used only when the cat shop container already has a child.
				// Otherwise the tap falls through to the generic Akindo panel.
				SetCatShopSpeechDialog(param, item);
				m_catShop2PurchaseDialog.gameObject.SetActive(true);
			}
			else if( param.DecoType == DecoType.CRUISESHIP )
			{
				SetCruiseShipSpeechDialog(param, item);
				m_cruiseShipPurchaseDialog.gameObject.SetActive(true);
			}
			else
			{
				// Default route: the Akindo panel in purchase mode, with its buy button wired to
				// OnTappedPurchaseButton.
				m_akindoDialog.gameObject.SetActive(true);
				
				m_akindoDialog.SetUI( itemList, AkindoShopType.Purchase, OnTappedPurchaseButton, OnTappedNonPurchaseButton );
			}
		}
	}

	private void SetSpeechDialog(ItemListParam.InnerClass param, ShopItem shopItem)
	{
		m_SelectedItem = shopItem;
		ItemList	itemId		= param.ObjectName;

		FishingRodParam.Param rodParam	= FishingController.GetRodParam( param.ObjectName );

		// Every label and icon below is found by fixed child paths under this node, so renaming a
		// child in the prefab breaks this setup.
		Transform parent = this.transform.FindChild ("FishingShopSpeech/Info");

		// 説明
		parent.FindChild ("TipsText").GetComponent<TextMeshHelper> ().SetTextByKeyString ( param.ObjectName.ToString() + "_TIPS" );

		// 釣竿のアイコン
		parent.FindChild( "ItemIcon" ).GetComponent< ItemIconSprite >().SetSprite( param.ObjectName );

		// 使用可能回数
		parent.FindChild ("CounterText").GetComponent<TextMeshHelper> ().SetText ( string.Format( GameString.GetString( "FISHINGROD_COUNTER" ), "<color='#ff0000'>" + rodParam.MaxCount.ToString() + "</color>" ) );

		// 名前
		parent.FindChild ("ItemName").GetComponent<TextMeshHelper> ().SetTextByKeyString ( param.ObjectName.ToString() );

		// 値段
		ItemListParam.PriceParam price	 = GameController.sInstance.m_ItemList.GetPrice( param.ObjectName );
		// The price icon shows a ruby or a coin depending on price.isRuby, and the amount is
		// formatted with thousands separators.
		parent.FindChild ("PriceIcon").GetComponent<ItemIconSprite> ().SetSprite ( price.isRuby ? ItemList.RUBY : ItemList.MONEY );
		parent.FindChild ("PriceIcon/PriceText").GetComponent<TextMeshHelper> ().SetText ( Util.Number2StringComma( price.count ) );

		// ボタンのテキスト
		parent.FindChild ("FishingBuyButton/Text").GetComponent<TextMeshHelper> ().SetTextByKeyString ( "SHOP_BUY" );
		parent.FindChild ("FishingBackButton/Text").GetComponent<TextMeshHelper> ().SetTextByKeyString ( "SHOP_NOTBUY" );

		parent.FindChild ("Status").GetComponent<RodStatus>().Init( rodParam );
	}

	private void SetBoatSpeechDialog(ItemListParam.InnerClass param, ShopItem shopItem)
	{
		m_SelectedItem = shopItem;
		ItemList	itemId		= param.ObjectName;
		
		Transform parent = this.transform.FindChild("FisheryBoatShopSpeech/Purchase");
		
		// 船のアイコン
		parent.FindChild("ItemIcon").GetComponent<ItemIconSprite>().SetSprite(param.ObjectName);
		
		// 名前
		parent.FindChild ("ItemName").GetComponent<TextMeshHelper> ().SetTextByKeyString ( param.ObjectName.ToString() );
		
		// 値段
		ItemListParam.PriceParam price	 = GameController.sInstance.m_ItemList.GetPrice( param.ObjectName );
		parent.FindChild ("PriceIcon").GetComponent<ItemIconSprite> ().SetSprite ( price.isRuby ? ItemList.RUBY : ItemList.MONEY );
		parent.FindChild ("PriceIcon/PriceText").GetComponent<TextMeshHelper> ().SetText ( Util.Number2StringComma( price.count ) );
		
		// ボタンのテキスト
		parent.FindChild ("FisheryBoatBuyButton/PurchaseText").GetComponent<TextMeshHelper>().SetTextByKeyString ("SHOP_EXTEND");
		parent.FindChild ("NonPurchaseBoatButton/NonPurchaseText").GetComponent<TextMeshHelper>().SetTextByKeyString ("SHOP_NOTEXTEND");
	}

	private void SetCatShopSpeechDialog(ItemListParam.InnerClass param, ShopItem shopItem)
	{
		m_SelectedItem = shopItem;
		ItemList	itemId		= param.ObjectName;

		Transform parent = m_catShop2PurchaseDialog.FindChild("Info");

		// アイコン
		parent.FindChild("ItemIcon").GetComponent<ItemIconSprite>().SetSprite(param.ObjectName);

		// 名前
		parent.FindChild ("ItemName").GetComponent<TextMeshHelper> ().SetTextByKeyString ( param.ObjectName.ToString() );

		// 値段
		ItemListParam.PriceParam price	 = GameController.sInstance.m_ItemList.GetPrice( param.ObjectName );
		parent.FindChild ("PriceIcon").GetComponent<ItemIconSprite> ().SetSprite ( price.isRuby ? ItemList.RUBY : ItemList.MONEY );
		parent.FindChild ("PriceIcon/PriceText").GetComponent<TextMeshHelper> ().SetText ( Util.Number2StringComma( price.count ) );
		
		// ボタンのテキスト
		parent.FindChild ("CatShopPurchase/Text").GetComponent<TextMeshHelper>().SetTextByKeyString("SHOP_EXTEND");
		parent.FindChild ("CatShopCancel/Text").GetComponent<TextMeshHelper>().SetTextByKeyString("SHOP_NOTEXTEND");
	}

	private void SetCruiseShipSpeechDialog(ItemListParam.InnerClass param, ShopItem shopItem)
	{
		m_SelectedItem = shopItem;
		ItemList	itemId		= param.ObjectName;

		Transform parent = m_cruiseShipPurchaseDialog.FindChild("Info");

		// アイコン
		parent.FindChild("ItemIcon").GetComponent<ItemIconSprite>().SetSprite(param.ObjectName);

		// 名前
		parent.FindChild ("ItemName").GetComponent<TextMeshHelper> ().SetTextByKeyString ( param.ObjectName.ToString() );
		
		// ボタンのテキスト
		parent.FindChild ("CruiseShipPurchase/Text").GetComponent<TextMeshHelper>().SetTextByKeyString("SHOP_EXTEND");
		parent.FindChild ("CruiseShipCancel/Text").GetComponent<TextMeshHelper>().SetTextByKeyString("SHOP_NOTEXTEND");
	}

	public Transform GetItemTransform(string itemName)
	{
		// Searches only the main shelf controller, whatever shelf is in view.
		return m_shopShelfController[0].FindItemTransformByItemId( (int)GameController.GetItemNameByName( itemName ));
	}

	#endregion

	/// <summary>
	/// ルビーで商品を買った時のルビー消費処理が正常に終わった
	/// </summary>
	public void UseRubyResult( ItemList itemList )
	{
		ItemListParam.InnerClass		param;


		// Animals bought with rubies are activated here and the shop closes.
		switch( itemList )
		{
		// ペットを解禁した
		case ItemList.CHICKEN:
		case ItemList.BEE:
		case ItemList.COW:
		case ItemList.PIG:
			GameController.sInstance.ActivateAnimal( itemList );
			UIController.CloseDialog(name);
			break;
		}

		// 動物以外の商品がルビーで購入されていた
		if( GameController.TryGetItemByName( itemList.ToString(), out param ) )
		{
			// Rod and boat follow-ups dereference m_SelectedItem, so the panel that set it must
			// still hold it when the ruby result arrives.
			if( param.ShopType == ShopType.FISHINGROD )
			{
				FishingController.BuyRod( itemList.ToString() );
				m_BuyButtonTouchFlag = false;
				m_SelectedItem.SoldOut();
				UIController.OpenGetFishingRodDialog( itemList );
			}
			// 漁業船
			else if( param.ShopType == ShopType.FISHERYBOAT )
			{
				FisheryController.BuyBoat( itemList.ToString() );
				m_BuyButtonTouchFlag = false;
				m_SelectedItem.SoldOut();
				m_SelectedItem = null;
			}
		}
	}

	public void OpenEquipSpeechDialog()
	{
		StartCoroutine( _OpenEquipSpeechDialog() );
	}

	private IEnumerator _OpenEquipSpeechDialog()
	{
		// The equip panel appears half a second after the request; m_SelectedItem must still be
		// set by then.
		yield return new WaitForSeconds( 0.5f );

		SetEquipSpeechDialog ();
		GameObject obj = this.transform.Find ("FishingEquipSpeech").gameObject;
		obj.SetActive(true);
	}


	private void SetEquipSpeechDialog()
	{
		ItemList				itemId	= (ItemList)m_SelectedItem.ItemId;
		ItemListParam.InnerClass param	= GameController.sInstance.m_ItemList.GetParamByName( itemId );
		
		Transform				parent	= this.transform.FindChild ("FishingEquipSpeech/Info");
		
		// 釣竿のアイコン
		parent.FindChild( "ItemIcon" ).GetComponent< ItemIconSprite >().SetSprite( param.ObjectName );
		
		// 名前
		parent.FindChild ("ItemName").GetComponent<TextMeshHelper> ().SetTextByKeyString ( param.ObjectName.ToString() );
	}

	/// <summary>
	/// タッチを調べる
	/// </summary>
	override protected void		CheckTouch()
	{
		// Touch is ignored entirely while auto scrolling.
		if( m_IsAutoScrolling )
		{
			return;
		}

		// Only input that hits a collider under the UI camera is processed; Escape is checked
		// after this block in every case.
		Ray							ray	= m_UICamera.ScreenPointToRay( Input.mousePosition );
		RaycastHit					hit;

		if( Physics.Raycast( ray, out hit ) )
		{
			TouchPhase				phase			= TouchPhase.Canceled;
			Vector3					position		= Vector3.zero;

			// Only the first touch is read. Without touches, mouse buttons are mapped to Began,
			// Stationary (same position as last frame), Moved and Ended.
			if( Input.touchCount > 0 )
			{
				// マルチタップ未対応化
				phase		= Input.GetTouch( 0 ).phase;
				position	= Input.GetTouch( 0 ).position;
			}
			else if( Input.GetMouseButtonDown( 0 ) )
			{
				// For the mouse, the start position is stored here; for a touch it is stored in
				// the Began block below.
				phase		= TouchPhase.Began;
				m_PrevInputPosition	= Input.mousePosition;
			}
			else if( m_PrevInputPosition == Input.mousePosition && 
					 Input.GetMouseButton( 0 ) )
			{
				phase		= TouchPhase.Stationary;
				position	= Input.mousePosition;
			}
			else if( m_PrevInputPosition != Input.mousePosition && 
					 Input.GetMouseButton( 0 ) )
			{
				phase		= TouchPhase.Moved;
				// NOTE:マウスの場合、 Input.mousePosition から取得
				position	= Input.mousePosition;
			}
			else if( Input.GetMouseButtonUp( 0 ) )
			{
				phase		= TouchPhase.Ended;
			}

			// Began records the touched object and start point, gives the button its Began
			// reaction by tag, and resets the move, stay, reverb, scroll and long-press counters.
			if( phase == TouchPhase.Began )
			{
				ButtonManager		iButton	= hit.transform.GetComponent< ButtonManager >();

				// 触れたオブジェクトを記録
				m_LastTouchObj				= hit.transform.gameObject;

				if( Input.touchCount > 0 )
				{
					m_PrevInputPosition			= position;
				}
				
				// The start point in world space is the reference for the 100-unit scroll
				// threshold and for UI drags.
				m_ScrollTouchBeganPos		= m_UICamera.ScreenToWorldPoint( m_PrevInputPosition );
				
				if( m_ScrollState != ScrollState.NONE && m_ScrollObj != null )
				{
					m_TouchObjBeganPos		= m_ScrollObj.transform.localPosition;
				}

				// The tag chooses the reaction: animated buttons, non-animated buttons,
				// transparent buttons with callbacks only, and draggable order items.
				switch( hit.transform.tag )
				{
				case "Button"			:
					{
						if( iButton != null )
						{
							ButtonCheck( iButton, "Began" );
						}
						break;
					}
				case "ScrollerButton"	:
					{
						if( iButton != null )
						{
							ButtonCheck( iButton, "Began" );
						}
						break;
					}
				case "NonAnimButton"	:
					{
						if( iButton != null )
						{
							ButtonCheck( iButton, "Began", true );
						}
						break;
					}
				case "TransparentButton":
					{
						if( iButton != null )
						{
							iButton.OnTouchBeganCallBack();
						}
						break;
					}
				case "UIObject"			:
					{
						// Order items can only be dragged when no order tutorial is playing.
						if( !TutorialController.PlayingOrderTutorial() )
						{
							// オーダーシステム使用中
							m_MoveUIFlag					= true;

							m_MoveUIBeganPos				= m_LastTouchObj.transform.localPosition;

							// アニメーション再生
							m_LastTouchObj.GetComponent< Animation >().Play( "SelectObjectAnimation" );
							OrderUserItem	uiItem			= m_LastTouchObj.transform.GetComponent< OrderUserItem >();
							if( uiItem != null )
							{
								uiItem.SetVisiblity( true );
							}
						}
						break;
					}
				}

				// Drag state from the previous touch is cleared so it cannot leak into this one.
				m_TouchMoveCount				= 0;
				m_TouchStayCount				= 0;
				m_Reverb_X						= 0.0f;
				m_Reverb_Y						= 0.0f;
				m_ScrollFlag					= false;
				m_LongTouchUIObjectTimer		= 0.0f;
				// Starting at 0.1 means the first long-press add happens once the timer passes 0.2
				// s.
				m_LastAddUIObjectTime			= 0.1f;
				ResetFlick();
			}
			else if( phase == TouchPhase.Moved ||
					 phase == TouchPhase.Stationary )
			{
				// While dragging, the item follows the finger. If the last object is no longer a
				// UIObject, dragging stops.
				if( m_MoveUIFlag )
				{
					if( m_LastTouchObj.tag != "UIObject" )
					{
						m_MoveUIFlag		= false;
					}
					else
					{
						m_MoveUITouchNowPos	= m_UICamera.ScreenToWorldPoint( position );

						Vector3		moveVec	= m_MoveUITouchNowPos - m_ScrollTouchBeganPos;

						float		posX	= moveVec.x + m_MoveUIBeganPos.x;
						// The item is placed 30 units above the finger so it stays visible.
						float		posY	= moveVec.y + m_MoveUIBeganPos.y + 30.0f;

						if( m_LastTouchObj != null )
						{
							m_LongTouchUIObjectTimer		+= Time.deltaTime;
							m_LastTouchObj.transform.localPosition	= new Vector3( posX, posY, m_MoveUIBeganPos.z );

							// Holding within 100 units of the start adds one item each time the
							// timer passes the last add time by 0.1 s, e.g. at about 0.2 s, 0.3 s,
							// 0.4 s.
							if( Vector3.Distance( m_MoveUITouchNowPos, m_ScrollTouchBeganPos ) < 100.0f &&
								m_LongTouchUIObjectTimer > m_LastAddUIObjectTime + 0.1f )
							{
								// オーダーシステム使用中
								OrderUserItem	uiItem			= m_LastTouchObj.transform.GetComponent< OrderUserItem >();
								if( uiItem != null )
								{
									uiItem.AddItemSingle();
								}
								m_LastAddUIObjectTime			= m_LongTouchUIObjectTimer;
							}
						}
					}
				}
				else
				{
					// Scroll path: update the current point and handle the button under the
					// finger.
					ButtonManager		iButton	= hit.transform.GetComponent< ButtonManager >();

					// タッチ座標更新
					m_ScrollTouchNowPos		= m_UICamera.ScreenToWorldPoint( position );
					Vector2				moveVec	= m_ScrollTouchNowPos - m_ScrollTouchBeganPos;


					if( hit.transform.tag == "Scroller" ||
						hit.transform.tag == "ScrollerButton" )
					{
						if( iButton != null )
						{
							if( m_LastTouchObj != hit.transform.gameObject )
							{
								if( m_LastTouchObj != null )
								{
									ButtonManager	lastIButton	= m_LastTouchObj.GetComponent< ButtonManager >();
									if( lastIButton != null )
									{
										lastIButton.StartAnimation( "Release" );
									}
								}
								m_LastTouchObj			= hit.transform.gameObject;
							}
							iButton.OnTouchMoveCallBack();
						}

						// Y方向にスクロールできるかどうか
						if( ( m_ScrollState & ScrollState.HEIGHT ) != 0 )
						{
							// Vertical scroll moves the shelf by this frame's y change (current
							// point minus previous point) and cancels auto scroll and reverb
							// first.
							m_currentShelfController.StopAutoScroll();
							float moveY =  (m_ScrollTouchNowPos - m_UICamera.ScreenToWorldPoint( m_PrevInputPosition )).y;
							m_currentShelfController.ScrollShelfs( new Vector3( 0.0f, moveY, 0.0f ) );
							m_currentShelfController.StopReverb();
						}

						// The previous position is updated only over scroller objects, so each
						// frame scrolls by its own change.
						m_PrevInputPosition			= position;
					}
					else
					{
						// 今触っているものと違うボタンが記憶されていた
						if( m_LastTouchObj != hit.transform.gameObject && m_LastTouchObj != null )
						{
							// Sliding off a button clears the last touch object, and the button
							// counts as released only if its FocusOutIsReleaseFlag is set.
							ButtonManager lastIButton = m_LastTouchObj.GetComponent< ButtonManager >();
							if( lastIButton != null)
							{
								m_LastTouchObj = null;
								if( lastIButton.FocusOutIsReleaseFlag )
								{
									ButtonCheck( lastIButton, "Moved", lastIButton.transform.tag == "NonAnimButton" );
								}
							}
						}
					}

					// タッチした距離確認　
					m_TouchMoveCount++;
					// 最後のタッチと指が滞留してたら増えるレートはこいつ
					if( Vector2.Distance( m_ScrollTouchOldNowPos, m_ScrollTouchNowPos ) < 0.3f )
					{
						// The count grows by 1 each frame, or by 1000 when the finger moved less
						// than 0.3 since last frame. A count above 1000 thus shows a pause, and
						// the 1001-frame reset below puts it back to the number of paused frames.
						m_TouchMoveCount += 1000;
						m_TouchStayCount++;                         //指が滞留したのはこいつ
					}
					//指が滞留して移動していたら
					if( Vector2.Distance( m_ScrollTouchOldNowPos, m_ScrollTouchNowPos ) > 1.0f && m_TouchMoveCount > 1000 )
					{
						//今まで指が滞留したカウントをここで入れているので、滞留状態から指を動かしたら１から数えなおす。
						m_TouchMoveCount = m_TouchStayCount;
					}
					// Past 100 units from the start the touch counts as a scroll, which changes
					// which buttons fire on release.
					if( Vector2.Distance( m_ScrollTouchBeganPos, m_ScrollTouchNowPos ) > 100.0f )
					{
						m_ScrollFlag = true;
					}

					m_ScrollTouchOldNowPos = m_ScrollTouchNowPos;
				}
			}
			else if( phase == TouchPhase.Ended )
			{
				// Releasing a dragged order item adds one more item, returns it to its place and
				// plays the release animation.
				if( m_MoveUIFlag )
				{
					if( m_LastTouchObj != null )
					{
						OrderUserItem uiItem = m_LastTouchObj.transform.GetComponent<OrderUserItem>();
						if( uiItem != null )
						{
							uiItem.AddItemSingle();
							uiItem.ResetPosition();
							// アニメーション再生
							m_LastTouchObj.GetComponent< Animation >().Play( "ReleaseObjectAnimation" );
						}
					}

					m_MoveUIFlag		= false;
				}
				else
				{
					ButtonManager iButton = hit.transform.GetComponent< ButtonManager >();
					// A touch that never moved 100 units fires all button kinds. After a scroll,
					// ScrollerButton and TransparentButton no longer fire.
					if( m_ScrollFlag == false )
					{
						switch( hit.transform.tag )
						{
						case "Button"			:
							if( iButton != null )
							{
								if( m_LastTouchObj != null )
								{
									if( m_LastTouchObj == hit.transform.gameObject )
									{
										m_LastTouchObj = null;
										ButtonCheck( iButton, "Ended" );
									}
								}
							}
							break;
						case "NonAnimButton"	:
							if( iButton != null )
							{
								if( m_LastTouchObj != null )
								{
									if( m_LastTouchObj == hit.transform.gameObject )
									{
										m_LastTouchObj = null;
										ButtonCheck( iButton, "Ended", true );
									}
								}
							}
							break;
						// A ScrollerButton fires on release without requiring that the same object
						// was touched at Began.
						case "ScrollerButton":
							// スクロール状態でも動かしすぎなければ
							// 指を止めていれば押したとして反応
							if( iButton != null )
							{
								m_LastTouchObj = null;
								ButtonCheck( iButton, "Ended" );
							}
							break;
						case "TransparentButton":
							if( iButton != null )
							{
								iButton.OnTouchEndCallBack();
							}
							break;

						case "UIObject" :
							if( m_LastTouchObj != null )
							{
								OrderUserItem uiItem = m_LastTouchObj.transform.GetComponent<OrderUserItem>();
								if( uiItem != null )
								{
									uiItem.ResetPosition();
								}
							}
							break;
						}
					}
					else
					{
						// After a scroll, a plain or non-animated button still fires if the finger
						// ends on the same object it started on.
						switch( hit.transform.tag )
						{
						case "Button"		:
							if( iButton != null )
							{
								if( m_LastTouchObj != null )
								{
									if( m_LastTouchObj == hit.transform.gameObject )
									{
										m_LastTouchObj = null;
										ButtonCheck( iButton, "Ended" );
									}
								}
							}
							break;
						case "NonAnimButton"	:
							if( iButton != null )
							{
								if( m_LastTouchObj != null )
								{
									if( m_LastTouchObj == hit.transform.gameObject )
									{
										m_LastTouchObj = null;
										ButtonCheck( iButton, "Ended", true );
									}
								}
							}
							break;
						case "UIObject" :
							if( m_LastTouchObj != null )
							{
								OrderUserItem uiItem = m_LastTouchObj.transform.GetComponent<OrderUserItem>();
								if( uiItem != null )
								{
									uiItem.ResetPosition();
								}
							}
							break;
						}
					}

					// Whatever was touched last returns to normal scale and is forgotten.
					if( m_LastTouchObj != null )
					{
						m_LastTouchObj.transform.localScale = Vector3.one;
						m_LastTouchObj = null;
					}

					// Release motion is applied only if at least one move frame was counted.
					if( m_TouchMoveCount != 0 )
					{
						// Flick有効時の場合
						if( m_Flick.m_IsFlickEnable )
						{
							if( m_TouchMoveCount < m_Flick.m_EnableFlickCount )
							{
								// localX is how far the scroller sits from its current page. With
								// page size 600 on page 1 and x = 400, localX = -200; if that
								// passes m_EnableFlickTravel, the page index rises to 2.
								float localX = m_ScrollObj.transform.localPosition.x - m_Flick.m_PageIndex * m_Flick.m_PageSize;
								
								if( localX < 0 && Mathf.Abs( localX ) > m_Flick.m_EnableFlickTravel )
								{
									// 右へフリック
									m_Flick.m_PageIndex ++;
								}
								else if( localX > 0 && Mathf.Abs( localX ) > m_Flick.m_EnableFlickTravel )
								{
									// 左へフリック
									m_Flick.m_PageIndex --;
								}
								
								// The page index is clamped to 0 … m_MaxPageNum - 1 before the new
								// target is set.
								if( m_Flick.m_PageIndex < 0 )
								{
									m_Flick.m_PageIndex = 0;
								}
								
								if( m_Flick.m_MaxPageNum <= m_Flick.m_PageIndex )
								{
									m_Flick.m_PageIndex = m_Flick.m_MaxPageNum - 1;
								}
							}
							
							// The new target is the page start, and the store timer restarts.
							m_Flick.m_TargetPos = m_Flick.m_PageIndex * m_Flick.m_PageSize;
							m_Flick.m_StoreTime = 0.0f;
						}
						else
						{
							// Without flick paging, the reverb speed is total travel divided by
							// the move count. For 200 units in 10 frames that is 20 per frame;
							// after a pause the count exceeds 1000, e.g. 200 / 1005 ≈ 0.2.
							if( !m_currentShelfController.IsAutoScroll )
							{
								m_currentShelfController.StartReverb();
							}
							// フリック無効
							m_Reverb_X = ( m_ScrollTouchNowPos.x - m_ScrollTouchBeganPos.x ) / m_TouchMoveCount;
							m_Reverb_Y = ( m_ScrollTouchNowPos.y - m_ScrollTouchBeganPos.y ) / m_TouchMoveCount;
						}
					}
				}
			}
		}
		
		// Escape is checked every call, even when the raycast hit nothing.
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			OnEscape();
		}
	}

	//背景スクロール
	public void ScrollBackground(Vector2 moveValue)
	{
		// The background texture offset moves by the given amount.
		m_shopBackground.AddTextureOffset( moveValue );
	}
}
