/*
 * Drives one entry in an order-line list for a cat customer. SetOrderLineMenu fills the entry from
 * the order table: items, money, experience, special presents, the cat's looks and a fish tint.
 * SetOrderLineWait and SetOrderLineMove switch the entry to a timer view through ShowTimerUI.
 * Update keeps the cat's idle animation looping, and ButtonReleased routes taps on OK, bye-bye and
 * shortage buttons. The flags m_IsCountingTime and m_MovingFlag, set by those modes, decide which
 * taps act, and SkipTime or SkipTimeAll end a wait by setting the revisit time to now.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Orderline dialog island1 cat.
/// </summary>
public class OrderLineDialogIsland1Cat : OrderLineDialogBase
{
	/// <summary>
	/// Serialized pair of text fields; SetUpExp writes the money value into m_Money and SetUpMoney
	/// writes the experience value into m_Exp.
	/// </summary>
	[Serializable]
	public class UIParts
	{
		public TextMeshHelper m_Money;
		public TextMeshHelper m_Exp;
	}
	public UIParts m_UI;

	/// <summary>
	/// Title and paper tints used instead of the base class's normal colors when any ordered item
	/// belongs to the fish shop.
	/// </summary>
	private Color FISH_TITLE_COLOR = new Color( 89f / 255f, 173f / 255f, 1f );
	private Color FISH_PAPER_COLOR = new Color( 161f / 255f, 237f / 255f, 252f / 255f );

	/// <summary>
	/// Both labels share one size taken from the longer formatted string, commas included; for
	/// example "12,345" (6 characters) beside "80" gives 8, five or fewer gives 9, eight or more
	/// gives 7.
	/// </summary>
	private int GetExpMoneyCharacterSize( string moneyText, string expText )
	{
		int maxlength = Mathf.Max( moneyText.Length, expText.Length );
		if( maxlength <= 5 ) return 9;
		if( maxlength <= 7 ) return 8;
		return 7;
	}

	protected void Update()
	{
		base.Update();

		// While the cat is shown and the check reports nothing playing, "waitflont" restarts and
		// each option's animation is reset so the options start again together with the body.
		if( m_CatAnimation.gameObject.activeSelf == true ) {
			if( m_CatAnimation.IsPlaying( string.Empty ) == false ) {
				m_CatAnimation.Play( "waitflont" );
				foreach( Transform obj in m_CatOptionList ) {
					obj.GetComponent<CatOptionAnimationManager>().SetAnimation();
				}
			}
		}
		return;
	}

	public void ButtonReleased( ButtonManager iButton )
	{

		// The OK path runs when the button carries this component or is named ButtonOK.
		if( iButton.GetComponent<OrderLineDialogIsland1Cat>() != null || iButton.name == "ButtonOK" ) {
			if( OrderAddMoney.sInstance != null ) {
				OrderAddMoney.sInstance.ResetAnimation();
			}
			// During a countdown, OK does not open the order; it opens the ruby dialog priced by
			// getShortageRubyCount from the negated time difference to m_RevisitTime.
			if( this.m_IsCountingTime == true ) {
				UIController.OpenUseRubyDialog( GameController.getShortageRubyCount( -1 * GameController.GetDiffTime( this.m_RevisitTime ) ), this.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
				return;
			}

			// Taps are ignored while the entry is in its moving state.
			if( this.m_MovingFlag == true ) {
				return;
			}

			// The cat is matched to the shop order dialog by transform name; if it is already the
			// selected cat, only the order line closes.
			if( m_Island1CharaManager.transform.name == UIController.GetDialog<ShopOrderDialog>( "DialogShopOrder" ).m_SelectCatName ) {
				UIController.CloseDialog( "DialogOrderLine" );
			} else {

				UIController.sInstance.CloseShopLineDialogNonAnimation();

				// An open island-2 order dialog is brought to front and closed first, and this
				// cat's order dialog opens in the close callback, so the opening happens after the
				// close finishes.
				if( Singleton<DialogManager>.I.HasOpenedDialog( UIController._GetDialog( "DialogShopOrderIsland2" ).GetComponent<ShopOrderIsland2Dialog>() ) ) {
					Singleton<DialogManager>.I.ForefrontPanel = UIController._GetDialog( "DialogShopOrderIsland2" ).GetComponent<ShopOrderIsland2Dialog>();
					UIController._GetDialog( "DialogShopOrderIsland2" ).GetComponent<ShopOrderIsland2Dialog>().CloseDialog( delegate () {
						UIController.OpenShopOrderDialog( m_Island1CharaManager );
					} );
				}
				else {
					// With no island-2 dialog open, the dialog stack is cleared before the order
					// dialog opens.
					Singleton<DialogManager>.GetInstance().ClearStack();
					UIController.OpenShopOrderDialog( m_Island1CharaManager );
				}
			}
		} else if( iButton.name == "ButtonByeBye" ) {
			TutorialController.CatByebye();

			ShopLineManager.sInstance.ByeBye( m_Island1CharaManager );
			// After the order line closes, the shop order dialog closes too when it showed this
			// cat or money has already been added.
			UIController.CloseDialog( "DialogOrderLine", delegate {
				var ShopOrderDialog = UIController.GetDialog<ShopOrderDialog>( "DialogShopOrder" );
				if( m_Island1CharaManager.transform.name == ShopOrderDialog.m_SelectCatName || ( OrderAddMoney.sInstance != null && OrderAddMoney.sInstance.m_AlreadyAddMoneyFlag == true ) ) {
					UIController.CloseDialog( "DialogShopOrder" );
				}
			} );

			TutorialController.OnCancelOrder( m_Island1CharaManager );
			// Fishing orders also notify the fishing-order tutorial.
			if( GameController.sInstance.m_OrderList.IsFishingOrder( m_Island1CharaManager.m_OrderId ) ) {
				Tutorial_FishingOrderComplete.OnFinishFishingOrder();
			}
		} else if( iButton.name == "ShortageButton" ) {
			// The shortage button acts only during a countdown.
			if( this.m_IsCountingTime == true ) {
				UIController.OpenUseRubyDialog( GameController.getShortageRubyCount( -1 * GameController.GetDiffTime( this.m_RevisitTime ) ), this.gameObject, CautionDetailType.SKIPTIME, 0, 1 );
			}
		}
		return;
	}

	/// <summary>
	/// 猫招きスキップ
	/// </summary>
	public void SkipTime()
	{
		// Does nothing unless the entry is waiting.
		if( !m_IsCountingTime )
			return;
		m_RevisitTime = GameController.GetNowTime();
		// Writes the same time into ShopLineManager's wait list at m_WaitId so that record matches
		// m_RevisitTime.
		ShopLineManager.sInstance.m_CatWaitTimeList[ m_WaitId ] = GameController.GetNowTime();
	}

	/// <summary>
	/// 猫招きスキップ(ログ送信)
	/// </summary>
	public override void SendSkipTimeActionLog( bool isSkipAll, string useRuby )
	{
		// The logged count is 1 for a single skip; for skip-all it counts children under
		// StartPoint/ScrollObj that are counting with a positive max time, e.g. three children
		// with two such waits log 2.
		int num = 0;
		if( isSkipAll ) {
			var scrollObj = UIController.GetDialog<OrderLineDialog>( "DialogOrderLine" ).transform.FindChild( "StartPoint/ScrollObj" );
			if( scrollObj != null ) {
				foreach( Transform tr in scrollObj ) {
					var orderLine = tr.GetComponent<OrderLineDialogBase>();
					if( orderLine != null && orderLine.m_IsCountingTime && orderLine.m_RevisitMaxTime > 0L ) {
						++num;
					}
				}
			}
		}
		else {
			num = 1;
		}

		WebRequest.sInstance.sendSkiptimeActionLog( UseRubyType.skiptime_visitor.ToString(), string.Empty, string.Empty, num, useRuby );
	}

	/// <summary>
	/// オーダーラインを作成する
	/// </summary>
	/// <param name="order">Order.</param>
	public override void SetOrderLineMenu( OrderIsland1CatManager order )
	{
		// Flags are reset so a reused entry shows the menu rather than a previous timer state.
		m_Island1CharaManager = order;
		m_OrderId = m_Island1CharaManager.m_OrderId;
		m_MovingFlag = false;
		m_IsCountingTime = false;

		OrderList setorder = GameController.sInstance.m_OrderList;
		// Non-NONE slots are collected in order 0 to 3 with parallel counts, so gaps close up: if
		// only slots 0 and 2 are filled, Item_1 shows slot 2 and Item_2 is hidden.
		m_OrderItem.Clear();
		m_OrderItemCount.Clear();
		if( setorder.Param[ m_OrderId ].Order_0 != ItemList.NONE ) {
			m_OrderItem.Add( setorder.Param[ m_OrderId ].Order_0 );
			m_OrderItemCount.Add( setorder.Param[ m_OrderId ].OrderCount_0 );
		}
		if( setorder.Param[ m_OrderId ].Order_1 != ItemList.NONE ) {
			m_OrderItem.Add( setorder.Param[ m_OrderId ].Order_1 );
			m_OrderItemCount.Add( setorder.Param[ m_OrderId ].OrderCount_1 );
		}
		if( setorder.Param[ m_OrderId ].Order_2 != ItemList.NONE ) {
			m_OrderItem.Add( setorder.Param[ m_OrderId ].Order_2 );
			m_OrderItemCount.Add( setorder.Param[ m_OrderId ].OrderCount_2 );
		}
		if( setorder.Param[ m_OrderId ].Order_3 != ItemList.NONE ) {
			m_OrderItem.Add( setorder.Param[ m_OrderId ].Order_3 );
			m_OrderItemCount.Add( setorder.Param[ m_OrderId ].OrderCount_3 );
		}

		OrderIsland1CatManager localorder = order.GetComponent<OrderIsland1CatManager>();

		// Both formatted strings are built once and passed to both setup methods so the two labels
		// get the same size.
		string moneyText = Util.Number2StringComma( ShopLineManager.sInstance.GetOrderMoney( m_OrderId ) );
		string expText = Util.Number2StringComma( setorder.Param[ m_OrderId ].ExperiencePoint );

		SetUpExp( setorder, moneyText, expText );
		SetUpMoney( setorder, moneyText, expText );

		var isFishOrder = IsFishOrder( setorder.Param[ m_OrderId ].Order_0 ) || IsFishOrder( setorder.Param[ m_OrderId ].Order_1 ) || IsFishOrder( setorder.Param[ m_OrderId ].Order_2 ) || IsFishOrder( setorder.Param[ m_OrderId ].Order_3 );
		SetUpBackgroundColor( isFishOrder );

		// Children are toggled by name; children with other names keep their current active state.
		foreach( Transform t in transform ) {
			switch( t.name ) {
			case "ButtonByeBye":
				t.gameObject.SetActive( true );
				break;
			case "ButtonOK":
				t.gameObject.SetActive( true );
				break;

			case "Lines":
				t.gameObject.SetActive( true );
				break;

			case "Money":
			case "Exp":
				t.gameObject.SetActive( true );
				break;

			// Item_0 is always filled; Item_1 to Item_3 show only when the collected list has that
			// many entries.
			case "Item_0":
				SetUpItem( t, 0 );
				break;

			case "Item_1":
				if( 1 < m_OrderItem.Count ) {
					SetUpItem( t, 1 );
				} else {
					t.gameObject.SetActive( false );
				}
				break;

			case "Item_2":
				if( 2 < m_OrderItem.Count ) {
					SetUpItem( t, 2 );
				} else {
					t.gameObject.SetActive( false );
				}
				break;

			case "Item_3":
				if( 3 < m_OrderItem.Count ) {
					SetUpItem( t, 3 );
				} else {
					t.gameObject.SetActive( false );
				}
				break;

			// The timer stays hidden in menu mode.
			case "Timer":
				t.gameObject.SetActive( false );
				break;

			case "Title":
				t.gameObject.SetActive( true );
				{
					TextMeshHelper title = t.GetComponent<TextMeshHelper>();
					if( isFishOrder ) {
						title.Color = this.FISH_TITLE_COLOR;
					} else {
						title.Color = this.NORMAL_TITLE_COLOR;
					}
					title.SetTextByKeyString( "NORMAL_MEMO_TITLE", true );
				}
				break;

			case "SpecialItems":
				SetOrderLineMenuSpecialItem();
				break;

			// The cat sprite takes the body color; options appear only if listed in the cat's
			// looks, with MABUTA tinted like the body and FLOWER_BASE with the flower color.
			case "CatParent":
				{
					t.gameObject.SetActive( true );
					var anim = m_CatAnimation.GetComponent<exSprite>();
					anim.color = order.m_CatLooks.m_Color;

					var option = m_CatAnimation.transform.FindChild( "Option" );
					foreach( Transform tt in option ) {
						if( order.m_CatLooks.m_OptionList.Contains( tt.name ) ) {
							tt.gameObject.SetActive( true );
							if( tt.name == "MABUTA" ) {
								// 猫の色変更
								tt.GetComponent<exSprite>().color = order.m_CatLooks.m_Color;
							}
							else if( tt.name == "FLOWER_BASE" ) {
								// 花の色変更
								tt.GetComponent<exSprite>().color = order.m_CatLooks.m_FlowerColor;
							}
						} else {
							tt.gameObject.SetActive( false );
						}
					}
				}
				break;

			}
		}
	}

	/// <summary>
	/// 魚ねだり吹き出しの背景を更新する
	/// </summary>
	/// <param name="isFishOrder">IS fish order.</param>
	private void SetUpBackgroundColor( bool isFishOrder )
	{
		// Tints the exSpriteBorder on this object.
		var background = this.transform.GetComponent<exSpriteBorder>();
		if( isFishOrder ) {
			background.color = this.FISH_PAPER_COLOR;
		} else {
			background.color = this.NORMAL_PAPER_COLOR;
		}
	}

	/// <summary>
	/// Fills the experience label, highlighted only when the exp bonus event is on, the player's
	/// level reaches the threshold, and either every item or this order qualifies.
	/// </summary>
	private void SetUpMoney( OrderList param, string moneyText, string expText )
	{
		m_UI.m_Exp.gameObject.SetActive( true );
		m_UI.m_Exp.SetColor( NORMAL_TEXT_COLOR );
		if( EventController.IS_ORDER_REWARD_EXP_BONUS_ENABLE ) {
			if( EventController.ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL <= PlayerController.GetLevel() ) {
				if( EventController.IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM ||
					EventController.IsOrderRewardExpBonusEvent( m_OrderId ) ) {
					m_UI.m_Exp.SetColor( INCREASE_TEXT_COLOR );
				}
			}
		}
		m_UI.m_Exp.OutlineColor = NORMAL_OUTLINE_COLOR;
		m_UI.m_Exp.SetCharacterSize( GetExpMoneyCharacterSize( moneyText, expText ) );
		// Formats the table value again, giving the same digits as expText.
		m_UI.m_Exp.SetText( Util.Number2StringComma( param.Param[ m_OrderId ].ExperiencePoint ) );
	}

	/// <summary>
	/// Fills the money label, highlighted when the coin event applies to this order.
	/// </summary>
	private void SetUpExp( OrderList param, string moneyText, string expText )
	{
		m_UI.m_Money.gameObject.SetActive( true );
		m_UI.m_Money.SetColor( NORMAL_TEXT_COLOR );
		if( EventController.IsCoinEventEnable( m_OrderId ) ) {
			m_UI.m_Money.SetColor( INCREASE_TEXT_COLOR );
		}
		m_UI.m_Money.OutlineColor = NORMAL_OUTLINE_COLOR;
		m_UI.m_Money.SetCharacterSize( GetExpMoneyCharacterSize( moneyText, expText ) );
		m_UI.m_Money.SetText( moneyText );
	}

	/// <summary>
	/// ラインメニューをタイマー表示にする
	/// </summary>
	public override void SetOrderLineWait( int id, long revisitTime, long maxRevisitTime )
	{
		// The stored revisit time later prices the ruby dialog and is what SkipTime overwrites.
		m_WaitId = id;
		m_RevisitTime = revisitTime;
		m_RevisitMaxTime = maxRevisitTime;
		m_IsCountingTime = true;
		m_MovingFlag = false;

		m_ShortageButton.SetActive( true );

		ShowTimerUI();
	}

	public override void SetOrderLineMove()
	{
		m_IsCountingTime = false;
		m_MovingFlag = true;
		m_ShortageButton.SetActive( false );

		// ShowTimerUI runs first because it toggles the children; afterwards the meter is set to
		// full scale and the moving text is shown.
		ShowTimerUI();

		( ( exSpriteBase )m_TimerMeter ).scale = Vector2.one;
		m_TimerTextMesh.SetText( GameString.GetString( "ORDERLINEMOVE" ) );
	}

	//スペシャルチケットをセットする
	private void SetOrderLineMenuSpecialItem()
	{
		m_UIParts.SpecialBase.gameObject.SetActive( true );

		ItemListParam itemParam = GameController.sInstance.m_ItemList;

		var specialItemIndex = 0;
		// The slot index i advances only when a slot is settled, while specialItemIndex advances
		// on every pass; with [expired Xmas item, A] and two slots, slot 0 shows A and slot 1 is
		// hidden.
		for( int i = 0; i < m_UIParts.SpecialItems.Count; ) {
			Transform trans = m_UIParts.SpecialItems[ i ];

			if( specialItemIndex < this.m_Island1CharaManager.m_SpecialItemList.Count &&
				ItemGetCountEventUtil.IsXmas2015Item( this.m_Island1CharaManager.m_SpecialItemList[ specialItemIndex ].ItemId ) &&
				ItemGetCountEventUtil.IsXmas2015EventEnable() == false ) {

				/// 2015クリスマスアイテム、かつイベント期間が終了している場合、
				/// 次の表示アイテムを探索する
				specialItemIndex++;
				continue;
			}

			// A slot is hidden once the present list runs out or the entry's ItemId is -1.
			if( ( specialItemIndex >= this.m_Island1CharaManager.m_SpecialItemList.Count )
				|| ( this.m_Island1CharaManager.m_SpecialItemList[ specialItemIndex ].ItemId == -1 ) ) {
				trans.gameObject.SetActive( false );

				++specialItemIndex;
				i++;
				continue;
			} else {
				trans.gameObject.SetActive( true );
			}

			// アイテム画像の表示設定
			OrderShopModel.SpecialPresent specialPresent = this.m_Island1CharaManager.m_SpecialItemList[ specialItemIndex ];
			ItemList itemId = itemParam.Param[ specialPresent.ItemId ].ObjectName;
			Transform itemBase = trans.FindChild( "Item" );
			ItemIconSprite itemSprite = itemBase.GetComponent<ItemIconSprite>();
			// Hidden presents show a red present box in place of the item icon.
			if( specialPresent.HideIcon == false ) {
				itemSprite.SetSprite( itemId , new Vector2(60,60));
			} else {
				itemSprite.SetImage( "PresentBoxRed", new Vector2( 50, 50 ) );
			}

			// Halloween candy is nudged down by 2; every other icon has its offset reset so a
			// reused slot does not keep it.
			if( itemId == ItemList.HALLOWEENCANDY ) {
				itemSprite.SetOffset( new Vector2( 0, -2 ) );
			} else {
				itemSprite.SetOffset( Vector2.zero );
			}

			trans.FindChild( "Item_Coin" ).gameObject.SetActive( false );

			// イベントアイテムの背景変更
			int itemEventId = GameController.sInstance.m_ItemList.Param[ ( int )itemId ].EventId;
			// Event items get the event label color and a 57 scale; the slot is hidden when the
			// parsed campaign end time has passed or the campaign flag is off.
			if( 0 < itemEventId ) {
				// 条件
				System.DateTimeOffset now = DateTime.Now;
				System.DateTimeOffset campaignEndData = System.DateTimeOffset.Parse( EventController.SNOOPY_COIN_CAMPAIGN_END_DATE );


				// スヌーピーコイン
				trans.GetComponent<exSprite>().color = EVENT_SHOP_LABEL_COLOR;

				itemSprite.SetScale( new Vector2( 57, 57 ) );
				if( campaignEndData < now || EventController.IS_SNOOPY_COIN_CAMPAIGN == false ) {
					// コインイベント終了後 OR イベントフラグがfalse
					trans.gameObject.SetActive( false );
					itemBase.gameObject.SetActive( true );
				}
			} else {
				// Non-event labels are colored by slot position: blue for the first slot, red for
				// the rest.
				if( i == 0 ) {
					trans.GetComponent<exSprite>().color = DEFAULT_SHOP_LABEL_COLOR_BLUE;
				} else {
					trans.GetComponent<exSprite>().color = DEFAULT_SHOP_LABEL_COLOR_RED;
				}
			}

			++specialItemIndex;
			i++;
		}
	}

	/// <summary>
	/// Looks the item up by its enum name; an item not found counts as not fish.
	/// </summary>
	private bool IsFishOrder( ItemList item )
	{
		ItemListParam.InnerClass itemInfo;
		if( GameController.TryGetItemByName( item.ToString(), out itemInfo ) ) {
			return itemInfo.ShopType == ShopType.FISH;
		}
		return false;
	}

	/// <summary>
	/// 猫の招きをスキップさせます
	/// </summary>
	public override void SkipTimeAll()
	{
		// Transform トランスフォームが破棄されている事がある為
		// 兄トランスフォームから得られるのが正しい。
		foreach( Transform t in transform.parent ) {
			// Only active siblings with this component are asked, and SkipTime still ignores those
			// that are not counting.
			var c = t.GetComponent<OrderLineDialogIsland1Cat>();
			if( c != null && t.gameObject.activeSelf ) {
				c.SkipTime();
			}
		}
	}

	/// <summary>
	/// Resets the paper to the normal tint and shows only Lines, MemoTitle and Timer, hiding every
	/// other child, including the buttons.
	/// </summary>
	protected override void ShowTimerUI()
	{
		SetUpBackgroundColor( false );
		foreach( Transform t in transform ) {
			switch( t.name ) {
			case "Lines":
			case "MemoTitle":
			case "Timer":
				t.gameObject.SetActive( true );
				break;

			default:
				t.gameObject.SetActive( false );
				break;
			}
		}
	}
}
