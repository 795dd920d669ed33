using System;
using System.Collections.Generic;
using UnityEngine;
using DynamicAtlas;

//////////////////////////////////////////////////////////////////////////
/// @file
/// @nbrief アキンドの売却シーケンス
//////////////////////////////////////////////////////////////////////////
public class ShopAkindo : ShopIconHelper
{
	/// <summary>
	/// Text and sprite references assigned on the component. SetUI writes every one of them each
	/// call, so none keeps content from an earlier item except where a branch skips it.
	/// </summary>
	public TextMeshHelper m_AkindoText;
	public TextMeshHelper m_PriceText;
	public TextMeshHelper m_NameText;
	public exSprite m_IconTexture;
	public GameObject m_BuyButton;
	public GameObject m_NotBuyButton;

	public TextMeshHelper m_BuyButtonText;
	public TextMeshHelper m_NotBuyButtonText;

	public exSprite m_PriceIcon;

	/// <summary>
	/// Indexed by the integer value of the AkindoShopType passed to SetUI. Only values 0 and 1 fall
	/// inside this two-entry array.
	/// </summary>
	private Vector3[] m_ButtonPosition = new Vector3[] {
		new Vector3(150.0f, -205.0f, -1.0f),
		new Vector3(0.0f, -205.0f, -1.0f)
		};

	private Vector3[] m_ExtendShopIconPosition = new Vector3[] {
		new Vector3(-255.0f, 85.0f, -1.0f),
		new Vector3(-255.0f, 85.0f, -1.0f),
		new Vector3(-255.0f, 85.0f, -1.0f),
		new Vector3(-255.0f, 85.0f, -1.0f)
		};

	private Vector3[] m_ExtendShopIconScale = new Vector3[] {
		new Vector3(0.75f, 0.75f, 1.0f),
		new Vector3(0.65f, 0.65f, 1.0f),
		new Vector3(0.65f, 0.65f, 1.0f),
		new Vector3(0.6f, 0.6f, 1.0f)
		};

	private Vector3[] m_ShopBgPosition = new Vector3[] {
		new Vector3(50.0f, -75.0f, 1.0f),
		new Vector3(50.0f, -75.0f, 1.0f),
		new Vector3(50.0f, -75.0f, 1.0f),
		new Vector3(50.0f, -75.0f, 1.0f)
		};

	/// <summary>
	/// Indexed by the length of the price string minus one (see the end of SetUI). Lengths 1 to 8
	/// use x=60 and lengths 9 to 11 use x=20, which shifts the icon 40 units for long prices.
	/// </summary>
	private Vector3[] m_PricePosition = new Vector3[]{
		new Vector3(60.0f, -20.0f, -1.0f),
		new Vector3(60.0f, -20.0f, -1.0f),
		new Vector3(60.0f, -20.0f, -1.0f),
		new Vector3(60.0f, -20.0f, -1.0f),
		new Vector3(60.0f, -20.0f, -1.0f),
		new Vector3(60.0f, -20.0f, -1.0f),
		new Vector3(60.0f, -20.0f, -1.0f),
		new Vector3(60.0f, -20.0f, -1.0f),
		new Vector3(20.0f, -20.0f, -1.0f),
		new Vector3(20.0f, -20.0f, -1.0f),
		new Vector3(20.0f, -20.0f, -1.0f)
		};

	public Color BLACK = Color.white;
	public Color BROWN = Color.white;
	public Color RED = Color.white;
	public Color BLUE = Color.white;
	public Color YELLOW = Color.white;

	/// <summary>
	/// The item SetUI settled on, after CRUISESHIP_EXTEND has been swapped for the current ship. It
	/// is passed to the accept callback and to the tutorial hook.
	/// </summary>
	private ItemList m_SelectItem = ItemList.NONE;

	/// <summary>
	/// Amount shown in m_PriceText. Its string length also picks the price icon slot.
	/// </summary>
	private int m_Price;
	/// <summary>
	/// Created on first use and then reused as the icon's mesh whenever the icon has an atlas, so
	/// repeated SetUI calls do not allocate new meshes.
	/// </summary>
	private Mesh m_DynamicMesh;
	private Mesh m_StaticMesh;

	/// <summary>
	/// Second price line for cat coins. It is shown only when an item has a cat-coin price
	/// alongside a nonzero coin price, and it sits 64 units below the main price icon.
	/// </summary>
	[SerializeField]
	private exSprite m_subPriceIcon;

	[SerializeField]
	private TextMeshHelper m_subPriceText;

	////////////////////////////////////////////////////////////
	// Option
	public TextMeshHelper m_OptionInvolvedWithCatText;
	/// <summary>
	/// Each option badge is paired with a border background. OptionCheck activates and positions a
	/// badge, and it changes the background height only when three badges are listed.
	/// </summary>
	public GameObject m_OptionInvolvedWithCat;
	public exSpriteBorder m_OptionInvolvedWithCatBg;

	public GameObject m_OptionSoundDecoParts;
	public exSpriteBorder m_OptionSoundDecoPartsBg;

	public GameObject m_OptionTileDecoParts;
	public exSpriteBorder m_OptionTileDecoPartsBg;

	public GameObject m_OptionFunassyiDecoparts;
	public exSpriteBorder m_OptionFunassyiDecopartsBg;

	public GameObject m_OptionGachapinDecoparts;
	public exSpriteBorder m_OptionGachapinDecopartsBg;

	public GameObject m_OptionMukkuDecoparts;
	public exSpriteBorder m_OptionMukkuDecopartsBg;

	public GameObject m_OptionPKidsDecoparts;
	public exSpriteBorder m_OptionPKidsDecopartsBg;

	/// <summary>
	/// Slots for the option badges. The Default pair is used when one or two badges are listed. The
	/// other three are used when exactly three are listed, with backgrounds at m_OptionBgHeight
	/// instead of m_OptionBgDefaultHeight.
	/// </summary>
	[SerializeField]
	private Vector3 m_FirstOptionPosition;
	[SerializeField]
	private Vector3 m_FirstOptionDefaultPosition;
	[SerializeField]
	private Vector3 m_SecondOptionPosition;
	[SerializeField]
	private Vector3 m_SecondOptionDefaultPosition;
	[SerializeField]
	private Vector3 m_ThirdOptionPosition;
	[SerializeField]
	private Vector3 m_ThirdOptionDefaultPosition;

	[SerializeField]
	private float m_OptionBgDefaultHeight;
	[SerializeField]
	private float m_OptionBgHeight;

	/// <summary>
	/// Overlay sprites on the item icon that the inherited ItemIconOptionCheck turns on or off.
	/// Only the ones active in the hierarchy are loaded, and LateUpdate reveals them.
	/// </summary>
	[SerializeField]
	exSprite[] m_ItemOptions;
	
	//////////////////////////////
	//拡張ショップ用アイテムアイコン情報
	public ExtendShopIconManager m_ExtendShopIcon;
	//拡張クルーズ船用アイテムアイコン情報
	public ExtendCruiseShipIconManager m_ExtendCruiseShipIcon;

	public TextMeshHelper m_CopyRightText;

	/// <summary>
	/// Rebuilt on every OptionCheck call in the order the badges are added. That order decides
	/// which slot each badge gets.
	/// </summary>
	public List<GameObject> m_OptionList;
	public List<exSpriteBorder> m_OptionBgList;

	/// <summary>
	/// Set by SetUI or by the setters below; a null value means a tap does nothing beyond its other
	/// effects.
	/// </summary>
	System.Action<ItemList> m_onTapAcceptButtonCallBack;
	System.Action m_onTapCancelButtonCallBack;

	/// <summary>
	/// Cancels pending sprite loads and hides the price icon, the item icon and any overlay sprite
	/// active in the hierarchy. It does not deactivate objects, clear callbacks or reset
	/// m_SelectItem, so a later SetUI starts from that state.
	/// </summary>
	public void Close()
	{
		if (m_PriceIcon != null)
		{
			m_PriceIcon.GetComponent<Renderer>().enabled = false;
		}

		if (m_IconTexture != null)
		{
			m_IconTexture.CancelLoad();
			m_IconTexture.GetComponent<Renderer>().enabled = false;
		}

		if (m_ItemOptions != null)
		{
			for (int i = 0; i < m_ItemOptions.Length; i++)
			{
				if (m_ItemOptions[i].gameObject.activeInHierarchy)
				{
					m_ItemOptions[i].CancelLoad();
					m_ItemOptions[i].GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}

	public void SetUI(ItemList item, AkindoShopType type, System.Action<ItemList> onTapAcceptButton = null, System.Action onTapCancelButton = null)
	{
		bool isShowCruiseship = false;

		// The current cruise ship level is resolved to its item. If GetCruiseShipData returns
		// null, item stays CRUISESHIP_EXTEND, isShowCruiseship stays false and the ordinary
		// purchase text is used.
		if (item == ItemList.CRUISESHIP_EXTEND)
		{
			ItemListParam.InnerClass cruiseShipData = GameController.GetCruiseShipData(MapController.GetCruiseShipLevel());
			if (cruiseShipData != null)
			{
				item = cruiseShipData.ObjectName;
				isShowCruiseship = true;
			}
		}

		// Stored after the substitution, so the accept callback receives the resolved ship item
		// rather than CRUISESHIP_EXTEND.
		m_SelectItem = item;
		m_onTapAcceptButtonCallBack = onTapAcceptButton;
		m_onTapCancelButtonCallBack = onTapCancelButton;

		// The icon is reactivated and moved back to x=-120 because the reposit and cruise ship
		// cases below hide it or move it to x=0. Without this, the next item would inherit that
		// state.
		m_IconTexture.gameObject.SetActive(true);

		//位置の補正値初期化
		m_IconTexture.transform.localPosition = new Vector3(-120.0f, -20.0f, -1.0f);

		if (type == AkindoShopType.Purchase)
		{
			//ロストの購入
			if (GameController.sInstance.m_ItemList.Param[(int)item].IsSiloItem)
			{
				m_AkindoText.SetTextByKeyString("AKINDO_LOST_PURCHASE_TEXT");
			}
			else
			{
				//不思議な浜辺の動物購入メッセージ
				if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
				{
					// On the second map, the listed animals and their buildings get their own
					// purchase message. Every other item uses the generic one.
					switch (item)
					{
						case ItemList.APIARY:
						case ItemList.BEE:
						case ItemList.CHICKEN:
						case ItemList.CHICKENCOOP:
						case ItemList.COW:
						case ItemList.COWPASTURE:
						case ItemList.PIG:
						case ItemList.PIGPEN:
							m_AkindoText.SetTextByKeyString("ISLAND2_PURCHASE_ANIMAL");
							break;

						default:
							m_AkindoText.SetTextByKeyString("AKINDO_PURCHASE_TEXT");
							break;
					}
				}
				else
				{
					m_AkindoText.SetTextByKeyString("AKINDO_PURCHASE_TEXT");
				}
			}

			m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTBUY");
			m_BuyButtonText.SetTextByKeyString("SHOP_BUY");

			m_BuyButton.SetActive(true);
			// The buy button goes to its per-type slot. The cancel button keeps its scene
			// position.
			m_BuyButton.transform.localPosition = m_ButtonPosition[(int)type];

			m_NotBuyButton.SetActive(true);

			m_PriceIcon.gameObject.SetActive(true);
			m_PriceText.gameObject.SetActive(true);

			// All prices are read first. Event price wins when eventId>0. Otherwise cat coins are
			// used only when the coin price is 0, and a coin price of -1 selects rubies. For
			// example, coin 0 with cat coin 500 shows 500 with the NyanCoin icon, while coin -1
			// with ruby 30 shows 30 with the ruby icon.
			int coinprice = GameController.GetCoinPrice(item);
			int rubyprice = GameController.GetRubyPrice(item);
			int catCoinPrice = GameController.GetCatCoinPrice(item);
			int eventId = GameController.GetEventId(item);
			int eventPrice = GameController.GetEventCurrencyPrice(item);

			if (eventId > 0)
			{
				m_Price = eventPrice;
				// Ids 1 to 3 pick the event currency icon. Any other positive id leaves the icon's
				// current sprite and only rescales it to 0.6.
				switch (eventId)
				{
					case 1:
						SpriteUtility.SetSpriteFromName(m_PriceIcon, "IconAtlasSnoopyCoin", ItemMaterialType.Default);
						break;
					case 2:
						// These two icons come from dynamic sprites, so any earlier load on the
						// price icon is cancelled before the new one starts, and the blit is
						// reported right away.
						m_PriceIcon.CancelLoad();
						SpriteUtility.SetSpriteFromName(m_PriceIcon, "Item1908", ItemMaterialType.Default);
						m_PriceIcon.LoadDynamicSprite(ResourceLoader.PRIORITY.NORMAL);
						DynamicSpriteManager.NotifyBlitComplete(m_PriceIcon, "Item1908");
						break;
					case 3:
						m_PriceIcon.CancelLoad();
						SpriteUtility.SetSpriteFromName(m_PriceIcon, "IconAtlasGk", ItemMaterialType.Default);
						m_PriceIcon.LoadDynamicSprite(ResourceLoader.PRIORITY.NORMAL);
						DynamicSpriteManager.NotifyBlitComplete(m_PriceIcon, "IconAtlasGk");
						break;
				}
				m_PriceIcon.scale = new Vector2(0.6f, 0.6f);

			}
			else
			{
				if (catCoinPrice > 0 && coinprice == 0)
				{
					m_Price = catCoinPrice;
					// The cat-coin icon is taken straight from the UI atlas by index rather than
					// by sprite name.
					m_PriceIcon.SetSprite(UIController.sInstance.m_UIAtlas, UIController.sInstance.m_UIAtlas.GetIndexByName("NyanCoin"), false);
					m_PriceIcon.OnPreRender();
					m_PriceIcon.scale = new Vector2(0.6f, 0.6f);
				}
				else if (coinprice == -1)
				{
					m_Price = rubyprice;
					SpriteUtility.SetSpriteFromName(m_PriceIcon, "IconAtlasRuby", ItemMaterialType.Default);
					m_PriceIcon.OnPreRender();
					m_PriceIcon.scale = new Vector2(1.0f, 1.0f);
				}
				else
				{
					m_Price = coinprice;
					SpriteUtility.SetSpriteFromName(m_PriceIcon, "IconAtlasCoin", ItemMaterialType.Default);
					m_PriceIcon.OnPreRender();
					m_PriceIcon.scale = new Vector2(1.0f, 1.0f);
				}
			}
			m_PriceText.SetText(Util.Number2StringComma(m_Price));
			// subPrice;
			if (catCoinPrice > 0 && coinprice != 0)
			{
				// The second line appears whenever both conditions hold, whatever was chosen
				// above. For example, coin 1000 with cat coin 5 shows a main price of 1000 and a
				// second line of 5, and a ruby item (coin -1) with a cat-coin price shows it too.
				m_subPriceText.gameObject.SetActive(true);
				m_subPriceIcon.gameObject.SetActive(true);
				m_subPriceText.SetText(Util.Number2StringComma(catCoinPrice));
				SpriteUtility.SetSpriteFromName(m_subPriceIcon, "NyanCoin", ItemMaterialType.Default);
				m_subPriceIcon.OnPreRender();
				m_subPriceIcon.scale = new Vector2(0.65f, 0.65f);
			}
			else
			{
				m_subPriceText.gameObject.SetActive(false);
				m_subPriceIcon.gameObject.SetActive(false);
			}

			// 名前
			m_NameText.SetTextByKeyString(GameController.sInstance.m_ItemList.Param[(int)item].ObjectName.ToString());
			m_NameText.transform.localPosition = new Vector3(0.0f, 115.0f, -2.0f);

			// アイコン

			ItemList iconItem = item;
			//AX10用Spriteを設定
			if (item == ItemList.AX10)
			{
				// AX10 and PICKAX10 borrow the single-tool sprite. Only iconItem changes, so item
				// still drives color, scale, options, name and price.
				iconItem = ItemList.AX;
			}
			else if (item == ItemList.PICKAX10)
			{
				iconItem = ItemList.PICKAX;
			}
			// Loading order: turn off auto-load, cancel any earlier load, assign the sprite, reset
			// the tint to white before ColorVariationDeco runs, then request a high-priority load.
			m_IconTexture.dynamicAtlasAutoLoad = false;
			m_IconTexture.loadAsync = true;
			m_IconTexture.CancelLoad();
			SpriteUtility.SetItemSprite(m_IconTexture, iconItem, ItemMaterialType.Default);
			m_IconTexture.color = Color.white;
			GameController.ColorVariationDeco(item, m_IconTexture);
			m_IconTexture.LoadDynamicSprite(ResourceLoader.PRIORITY.HIGH);
			m_IconTexture.SetDynamicSpritePriority(ResourceLoader.PRIORITY.HIGH);
			// The icon stays hidden until LateUpdate sees the load complete, so a half-loaded or
			// stale sprite is never drawn.
			m_IconTexture.GetComponent<Renderer>().enabled = false;

			if (m_IconTexture.atlas != null)
			{
				if (m_DynamicMesh == null)
				{
					m_DynamicMesh = new Mesh();
				}
				m_IconTexture.meshFilter.mesh = m_DynamicMesh;
			}

			// 横幅か縦幅に合わせるために割合計算
			float i_Nadasa = 0;
			float i_ScaleRatio = 0;
			// The longer side of the sprite is fitted to 180 units. For example, width 120 and
			// height 90 give 180/120 = 1.5 on both axes.
			if (m_IconTexture.width - m_IconTexture.height < 0)
			{
				i_Nadasa = m_IconTexture.height;
			}
			else
			{
				i_Nadasa = m_IconTexture.width;
			}
			i_ScaleRatio = 180.0f / i_Nadasa;
			m_IconTexture.scale = new Vector2(i_ScaleRatio, i_ScaleRatio);

			//特定アイテムのスケール補正
			switch (item)
			{
				// Fixed scales for specific items replace the fitted ratio entirely. HINADOLL's
				// negative x also mirrors it horizontally.
				case ItemList.PINWHEELYELLOW:
				case ItemList.PINWHEELORANGE:
				case ItemList.PINWHEELRED:
				case ItemList.PINWHEELPINK:
				case ItemList.PINWHEELLIGHTPINK:
				case ItemList.PINWHEELPURPLE:
				case ItemList.PINWHEELBLUE:
				case ItemList.PINWHEELLIGHTBLUE:
				case ItemList.PINWHEELGREEN:
				case ItemList.PINWHEELWHITE:
				case ItemList.MERRYGOROUNDCHRISTMAS:
				case ItemList.SALARDEUYUNI:
					m_IconTexture.scale = new Vector2(2.0f, 2.0f);
					break;

				case ItemList.FOOTBALLBLUE:
				case ItemList.FOOTBALLYELLOW:
					m_IconTexture.scale = new Vector2(1.3f, 1.3f);
					break;

				case ItemList.ROCKSTARDECO:
				case ItemList.HOSSHI:
					m_IconTexture.scale = new Vector2(1.2f, 1.2f);
					break;

				case ItemList.PUBCHAIR:
					m_IconTexture.scale = new Vector2(1.4f, 1.4f);
					break;

				case ItemList.ILLUMINATIONCHRISTMASTREE:
					m_IconTexture.scale = new Vector2(1.5f, 1.5f);
					break;

				case ItemList.CHRISTMASPRESENTBOX:
					m_IconTexture.scale = new Vector2(1.7f, 1.7f);
					break;

				case ItemList.BIGROCKSTARDECO:
				case ItemList.WEDDINGCHAIRBACK:
					m_IconTexture.scale = new Vector2(1.8f, 1.8f);
					break;

				case ItemList.BIGPOND:
				case ItemList.TURRET:
				case ItemList.CINDERELLACASTLE:
					m_IconTexture.scale = new Vector2(2.2f, 2.2f);
					break;

				case ItemList.REDLEAVESPOND:
					m_IconTexture.scale = new Vector2(0.8f, 0.8f);
					break;

				case ItemList.HINADOLL:
					m_IconTexture.scale = new Vector2(-1.6f, 1.6f);
					break;
			}

			//String型のリストや名前や取得不可になったサイレントロストを変数を元に
			//オプションのチェック項目
			m_ExtendShopIcon.gameObject.SetActive(false);
			m_ExtendCruiseShipIcon.gameObject.SetActive(false);

			// Both extended icons are hidden first, and only the matching branch below turns one
			// back on. Loads are cancelled on every overlay sprite, but only those the helper left
			// active are reloaded and kept hidden for LateUpdate.
			ItemIconOptionCheck(m_ItemOptions, m_IconTexture, item, this);

			m_IconTexture.GetComponent<Renderer>().enabled = false;

			for (int i = 0; i < m_ItemOptions.Length; i++)
			{
				m_ItemOptions[i].CancelLoad();
				if (m_ItemOptions[i].gameObject.activeInHierarchy)
				{
					m_ItemOptions[i].LoadDynamicSprite(ResourceLoader.PRIORITY.HIGH);
					m_ItemOptions[i].SetDynamicSpritePriority(ResourceLoader.PRIORITY.HIGH);
					m_ItemOptions[i].GetComponent<Renderer>().enabled = false;
				}
			}

			// The special cases below replace the texts chosen above. NYANKO and EXTENDSHOP also
			// reset m_Price to the plain coin price, which overrides any event, cat-coin or ruby
			// choice.
			if (item == ItemList.NYANKO)
			{
				m_Price = GameController.GetCoinPrice(item);
				m_PriceText.SetText(Util.Number2StringComma(m_Price));
				m_AkindoText.SetTextByKeyString("AKINDO_PURCHASE_TEXT2");
				m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTMOVE");
				m_BuyButtonText.SetTextByKeyString("SHOP_MOVE");
				m_NameText.SetTextByKeyString("SHOP_MOVE_NAME");
			}
			else if (item == ItemList.EXTENDSHOP)
			{
				// The extended-shop icon is shown next to the regular item icon, which stays
				// active.
				m_ExtendShopIcon.gameObject.SetActive(true);
				m_Price = GameController.GetCoinPrice(item);
				m_PriceText.SetText(Util.Number2StringComma(m_Price));
				m_AkindoText.SetTextByKeyString("AKINDO_EXTEND_SHOP_TEXT");
				m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTEXTEND");
				m_BuyButtonText.SetTextByKeyString("SHOP_EXTEND");
				m_NameText.SetTextByKeyString("EXTENDTITLE");
				m_ExtendShopIcon.UISet();

			}
			else if (isShowCruiseship)
			{//拡張クルーザー船
				// For the cruise ship, the item icon is hidden in favour of the ship icon. The
				// price keeps the value computed above for the resolved ship item.
				m_ExtendCruiseShipIcon.gameObject.SetActive(true);
				m_AkindoText.SetTextByKeyString("AKINDO_EXTEND_SHIP_TEXT");
				m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTEXTEND");
				m_BuyButtonText.SetTextByKeyString("SHOP_EXTEND");
				m_NameText.SetTextByKeyString("EXTENDTITLE");
				m_IconTexture.gameObject.SetActive(false);


				m_ExtendCruiseShipIcon.UISet();
			}
			else if (PlayerController.InBox(GameController.sInstance.m_ItemList.Param[(int)item].ObjectName))
			{
				// The item is already in the player's box, so for decoration, season, non-season,
				// field, flowerbed and facility items the panel becomes a placement prompt. The
				// icon is centred and the currency icon hidden, while the price text stays
				// visible.
				if (GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.DECORATION
					|| GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.SEASON
					|| GameController.sInstance.m_ItemList.Param[(int)item].ShopType == ShopType.NONSEASON
					|| GameController.sInstance.m_ItemList.Param[(int)item].ObjectName == ItemList.FIELD
					|| GameController.sInstance.m_ItemList.Param[(int)item].ObjectName == ItemList.FLOWERBED
					|| TouchController.IsFacility(item.ToString()))
				{
					//装飾品、シーズン、振り向くコスト０まではNotTouchになっている
					m_IconTexture.transform.localPosition = new Vector3(0.0f, -20.0f, -1.0f);
					m_PriceIcon.gameObject.SetActive(false);
					m_AkindoText.SetTextByKeyString("AKINDO_REPOSIT");
					m_NotBuyButtonText.SetTextByKeyString("SHOP_NOTPUT");
					m_BuyButtonText.SetTextByKeyString("SHOP_PUT");
				}
			}
		}
		else
		{
			// Any type other than Purchase is shown as a free gift: one button, a coin price
			// only, and no second price line.
			m_AkindoText.SetTextByKeyString("AKINDO_LOST_PRESENT_TEXT");

			// Only the buy button is used here, with its label set to the get text.
			m_BuyButtonText.SetTextByKeyString("SHOP_GET");

			m_BuyButton.SetActive(true);
			m_BuyButton.transform.localPosition = m_ButtonPosition[(int)type];

			m_NotBuyButton.SetActive(false);

			m_PriceText.gameObject.SetActive(true);
			m_subPriceText.gameObject.SetActive(false);
			m_subPriceIcon.gameObject.SetActive(false);
			// This path always shows the coin price, so event, cat-coin and ruby prices are
			// ignored.
			m_Price = GameController.GetCoinPrice(item);
			m_PriceText.SetText(Util.Number2StringComma(m_Price));

			// 名前
			m_NameText.SetTextByKeyString(GameController.sInstance.m_ItemList.Param[(int)item].ObjectName.ToString());
			m_NameText.transform.localPosition = new Vector3(0.0f, 115.0f, -2.0f);

			// アイコン
			m_IconTexture.dynamicAtlasAutoLoad = false;
			m_IconTexture.loadAsync = true;
			m_IconTexture.gameObject.SetActive(true);
			m_IconTexture.color = Color.white;
			// The coin sprite is assigned, but this branch never activates or hides m_PriceIcon,
			// so it keeps whatever active state an earlier call left.
			SpriteUtility.SetSpriteFromName(m_PriceIcon, "IconAtlasCoin", ItemMaterialType.Default);
			m_PriceIcon.scale = new Vector2(1.0f, 1.0f);

			m_ExtendShopIcon.gameObject.SetActive(false);
			m_ExtendCruiseShipIcon.gameObject.SetActive(false);

			m_IconTexture.CancelLoad();
			SpriteUtility.SetItemSprite(m_IconTexture, item, ItemMaterialType.Default);
			m_IconTexture.LoadDynamicSprite(ResourceLoader.PRIORITY.HIGH);
			m_IconTexture.SetDynamicSpritePriority(ResourceLoader.PRIORITY.HIGH);
			m_IconTexture.GetComponent<Renderer>().enabled = false;
			if (m_IconTexture.atlas != null)
			{
				if (m_DynamicMesh == null)
				{
					m_DynamicMesh = new Mesh();
				}
				m_IconTexture.meshFilter.mesh = m_DynamicMesh;
			}
			// 横幅か縦幅に合わせるために割合計算
			float i_Nadasa = 0.0f;
			float i_ScaleRatio = 0.0f;
			// Same 180-unit fit as the purchase path. No per-item scale overrides are applied
			// here.
			if (m_IconTexture.width - m_IconTexture.height < 0)
			{
				i_Nadasa = m_IconTexture.height;
			}
			else
			{
				i_Nadasa = m_IconTexture.width;
			}
			i_ScaleRatio = 180.0f / i_Nadasa;
			m_IconTexture.scale = new Vector2(i_ScaleRatio, i_ScaleRatio);

			//String型のリストや名前や取得不可になったサイレントロストを変数を元に
			//オプションのチェック項目
			ItemIconOptionCheck(m_ItemOptions, m_IconTexture, item, this);

			m_IconTexture.GetComponent<Renderer>().enabled = false;

			// Load is cancelled on every overlay sprite and restarted only for the active ones, as
			// in the purchase path.
			for (int i = 0; i < m_ItemOptions.Length; i++)
			{
				m_ItemOptions[i].CancelLoad();
				if (m_ItemOptions[i].gameObject.activeInHierarchy)
				{
					m_ItemOptions[i].LoadDynamicSprite(ResourceLoader.PRIORITY.HIGH);
					m_ItemOptions[i].SetDynamicSpritePriority(ResourceLoader.PRIORITY.HIGH);
					m_ItemOptions[i].GetComponent<Renderer>().enabled = false;
				}
			}
		}

		//PriceIconの位置を値段の桁数に合わせて調整
		int priceSt = Util.Number2StringComma(m_Price).Length;
		// The icon moves with the string length, for example "12,345" has length 6 and uses
		// m_PricePosition[5]. A length of 0 or over 11 leaves both icons where they were.
		if (priceSt >= 1 && priceSt <= 11)
		{
			m_PriceIcon.transform.localPosition = m_PricePosition[priceSt - 1];
			m_subPriceIcon.transform.localPosition = m_PriceIcon.transform.localPosition + Vector3.down * 64f;
		}

		// Badges are built from the resolved item, so the cruise ship case checks the ship item's
		// flags.
		OptionCheck(item);

		//CopyRightType
		switch (GameController.sInstance.m_ItemList.Param[(int)item].CopyRightType)
		{
			case CopyRightType.SNOOPY:
				m_CopyRightText.gameObject.SetActive(true);
				m_CopyRightText.SetTextByKeyString("COPYRIGHT_PEANUTS");
				m_AkindoText.SetText(string.Format(GameString.GetString("AKINDO_PURCHASE_TEXT3"), EventController.SNOOPY_DECOPARTS_END_DATE));
				break;
			case CopyRightType.FUNASSYI:
				m_CopyRightText.gameObject.SetActive(true);
				m_CopyRightText.SetTextByKeyString("COPYRIGHT_FUNASSYI");
				m_AkindoText.SetTextByKeyString("AKINDO_PURCHASE_TEXT4");
				break;
			case CopyRightType.PKIDS:
				m_CopyRightText.gameObject.SetActive(true);
				m_CopyRightText.SetTextByKeyString("COPYRIGHT_PKIDS");
				m_AkindoText.SetTextByKeyString("AKINDO_PURCHASE_TEXT4");
				break;
			default:
				m_CopyRightText.gameObject.SetActive(false);
				break;
		}

		// The icon is hidden once more at the end so that the LateUpdate reveal is the only way it
		// becomes visible.
		m_IconTexture.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Always starts from ResetOptionParam, so the lists hold only this item's badges. Badges are
	/// added in a fixed order: cat, sound, tile, Funassyi, then at most one of PKids, Gachapin or
	/// Mukku.
	/// </summary>
	public void OptionCheck(ItemList item)
	{
		ResetOptionParam();
		// Each flag from the item table adds its badge and matching background to the two parallel
		// lists.
		if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg)
		{
			m_OptionInvolvedWithCat.SetActive(true);
			m_OptionInvolvedWithCatText.SetTextByKeyString("SHOPADDCATTEXT");
			m_OptionList.Add(m_OptionInvolvedWithCat);
			m_OptionBgList.Add(m_OptionInvolvedWithCatBg);
		}

		if (GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg)
		{
			m_OptionSoundDecoParts.SetActive(true);
			m_OptionList.Add(m_OptionSoundDecoParts);
			m_OptionBgList.Add(m_OptionSoundDecoPartsBg);
		}

		if (GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag)
		{
			m_OptionTileDecoParts.SetActive(true);
			m_OptionList.Add(m_OptionTileDecoParts);
			m_OptionBgList.Add(m_OptionTileDecoPartsBg);
		}

		switch (GameController.sInstance.m_ItemList.Param[(int)item].ObjectName)
		{
			// The Funassyi badge is keyed on the listed ObjectName values, not on a table flag.
			case ItemList.FUNASSYIHOUSE:
			case ItemList.FUNASSYIDOME:
			case ItemList.FUNASSYISTAGE:
			case ItemList.FUNASSYIBALLOON:
			case ItemList.FUNASSYIARCH:
			case ItemList.FUNASSYIFOUNTAIN:
			case ItemList.FUNASSYIPEAR:
			case ItemList.FUNASSYITABLE:
			case ItemList.FUNASSYICHAIR:
			case ItemList.FUNASSYITRAMPOLINE:
			case ItemList.FUNASSYITRAMPOLINE2:
			case ItemList.FUNASSYICUSHION:
			case ItemList.FUNASSYIDOLL:
			case ItemList.FUNASSYISTAND:
			case ItemList.FUNASSYICLUSH:
			case ItemList.FUNASSYICOOL:
			case ItemList.FUNASSYIPARTYTABLE:
			case ItemList.FUNASSYISWING:
			case ItemList.FUNASSYIFACECUSHION:
			case ItemList.FUNASSYISHEET:
			case ItemList.FUNASSYIUMBRELLA:
			case ItemList.FUNASSYIPEAR2:
				m_OptionFunassyiDecoparts.SetActive(true);
				m_OptionList.Add(m_OptionFunassyiDecoparts);
				m_OptionBgList.Add(m_OptionFunassyiDecopartsBg);
				break;

			default:
				break;
		}

		if (PKidsSettings.I.IsPKidsDecoparts(item))
		{
			// The checks run in this order and only the first match adds a badge, so an item that
			// matches more than one still gets a single badge.
			m_OptionPKidsDecoparts.SetActive(true);
			m_OptionList.Add(m_OptionPKidsDecoparts);
			m_OptionBgList.Add(m_OptionPKidsDecopartsBg);
		}
		else if (GachapinSettings.I.IsGachapinDecoparts(item))
		{
			m_OptionGachapinDecoparts.SetActive(true);
			m_OptionList.Add(m_OptionGachapinDecoparts);
			m_OptionBgList.Add(m_OptionGachapinDecopartsBg);
		}
		else if (MukkuSettings.I.IsMukkuDecoparts(item))
		{
			m_OptionMukkuDecoparts.SetActive(true);
			m_OptionList.Add(m_OptionMukkuDecoparts);
			m_OptionBgList.Add(m_OptionMukkuDecopartsBg);
		}


		//オプションの数で座標などを更新
		switch (m_OptionList.Count)
		{
			// With three badges, the backgrounds grow and the first-added badge takes the third
			// slot. With one or two, the first-added badge takes the second default slot. Zero or
			// four-plus badges (up to five can be added) keep the positions and heights
			// ResetOptionParam gave them.
			case 3:
				foreach (exSpriteBorder bg in m_OptionBgList)
				{
					bg.height = m_OptionBgHeight;
				}
				m_OptionList[0].transform.localPosition = m_ThirdOptionPosition;
				m_OptionList[1].transform.localPosition = m_SecondOptionPosition;
				m_OptionList[2].transform.localPosition = m_FirstOptionPosition;

				break;
			case 2:
				m_OptionList[0].transform.localPosition = m_SecondOptionDefaultPosition;
				m_OptionList[1].transform.localPosition = m_FirstOptionDefaultPosition;
				break;
			case 1:
				m_OptionList[0].transform.localPosition = m_SecondOptionDefaultPosition;
				break;


		}

	}

	/// <summary>
	/// Clears both lists and returns every badge to its default position, default background height
	/// and inactive state. The cat badge defaults to the second slot and all others to the first.
	/// </summary>
	public void ResetOptionParam()
	{
		if (m_OptionList.Count != 0)
		{
			m_OptionList.Clear();
		}
		if (m_OptionBgList.Count != 0)
		{
			m_OptionBgList.Clear();
		}

		m_OptionInvolvedWithCat.transform.localPosition = m_SecondOptionDefaultPosition;
		m_OptionInvolvedWithCatBg.height = m_OptionBgDefaultHeight;
		m_OptionInvolvedWithCat.SetActive(false);

		m_OptionSoundDecoParts.transform.localPosition = m_FirstOptionDefaultPosition;
		m_OptionSoundDecoPartsBg.height = m_OptionBgDefaultHeight;
		m_OptionSoundDecoParts.SetActive(false);

		m_OptionTileDecoParts.transform.localPosition = m_FirstOptionDefaultPosition;
		m_OptionTileDecoPartsBg.height = m_OptionBgDefaultHeight;
		m_OptionTileDecoParts.SetActive(false);

		m_OptionFunassyiDecoparts.transform.localPosition = m_FirstOptionDefaultPosition;
		m_OptionFunassyiDecopartsBg.height = m_OptionBgDefaultHeight;
		m_OptionFunassyiDecoparts.SetActive(false);

		m_OptionGachapinDecoparts.transform.localPosition = m_FirstOptionDefaultPosition;
		m_OptionGachapinDecopartsBg.height = m_OptionBgDefaultHeight;
		m_OptionGachapinDecoparts.SetActive(false);

		m_OptionMukkuDecoparts.transform.localPosition = m_FirstOptionDefaultPosition;
		m_OptionMukkuDecopartsBg.height = m_OptionBgDefaultHeight;
		m_OptionMukkuDecoparts.SetActive(false);

		m_OptionPKidsDecoparts.transform.localPosition = m_FirstOptionDefaultPosition;
		m_OptionPKidsDecopartsBg.height = m_OptionBgDefaultHeight;
		m_OptionPKidsDecoparts.SetActive(false);
	}

	/// <summary>
	/// Runs every frame and reveals sprites only after their loads finish. Each reveal checks that
	/// the renderer is still off, so it happens once per SetUI.
	/// </summary>
	void LateUpdate()
	{
		if (m_PriceIcon != null)
		{
			// The price icon gets a fresh mesh whenever its mesh is null.
			if (m_PriceIcon.meshFilter.mesh == null)
			{
				m_PriceIcon.meshFilter.mesh = new Mesh();
			}
		}
		if (m_IconTexture != null)
		{
			// Dynamic path: once the load is complete and the blit is acknowledged, the mesh is
			// rebuilt from the dynamic atlas before the renderer is turned on.
			if (m_IconTexture.IsLoadComplete())
			{
				if (DynamicSpriteManager.NotifyBlitComplete(m_IconTexture))
				{
					if (m_IconTexture.GetComponent<Renderer>().enabled == false)
					{
						m_IconTexture.UpdateDynamicAtlasMesh();
						m_IconTexture.GetComponent<Renderer>().enabled = true;
					}
				}
			}

			// Static-atlas path: no load is awaited, so the icon is shown at once and its geometry
			// is committed.
			if (m_IconTexture.atlas != null)
			{
				if (false == m_IconTexture.atlas.@dynamic)
				{
					if (m_IconTexture.GetComponent<Renderer>().enabled == false)
					{
						m_IconTexture.GetComponent<Renderer>().enabled = true;
						m_IconTexture.Commit();
						m_IconTexture.OnPreRender();
					}

				}
			}
		}

		if (m_ItemOptions != null)
		{
			for (int i = 0; i < m_ItemOptions.Length; i++)
			{
				//アクティブかロードが完了しているかイネーブルかを判定
				if (m_ItemOptions[i].gameObject.activeInHierarchy && m_ItemOptions[i].IsLoadComplete() && !m_ItemOptions[i].GetComponent<Renderer>().enabled)
				{
					// バルク中は早期リターン
					if (!DynamicSpriteManager.NotifyBlitComplete(m_ItemOptions[i]))
					{
						// The blit is not acknowledged yet, so only this sprite is skipped and it
						// is retried next frame.
						continue;
					}

					m_ItemOptions[i].UpdateDynamicAtlasMesh();
					m_ItemOptions[i].GetComponent<Renderer>().enabled = true;
				}
			}
		}
	}

	//購入ボタン
	public void OnTappedAcceptButton(ButtonManager iButton)
	{
		// The callback receives m_SelectItem. The tutorial is notified with the button's name even
		// when no callback is set.
		if (m_onTapAcceptButtonCallBack != null)
		{
			m_onTapAcceptButtonCallBack(m_SelectItem);
		}
		TutorialController.OnShopButtonReleased(iButton.name, m_SelectItem.ToString(), true);
	}

	/// <summary>
	/// This replaces the callback SetUI stored, and the next SetUI call overwrites it again, so
	/// this setter must be called after SetUI.
	/// </summary>
	public void SetOnTappedAcceptButtonCallBack(System.Action<ItemList> onTapAcceptButton = null)
	{
		m_onTapAcceptButtonCallBack = onTapAcceptButton;
	}

	//キャンセルボタン
	public void OnTappedCancelButton()
	{
		// Does nothing when no cancel callback is set.
		if (m_onTapCancelButtonCallBack != null)
		{
			m_onTapCancelButtonCallBack();
		}
	}

	/// <summary>
	/// Like the accept setter, this is overwritten by the next SetUI call.
	/// </summary>
	public void SetOnTappedCancelButtonCallBack(System.Action onTapCancelButton = null)
	{
		m_onTapCancelButtonCallBack = onTapCancelButton;
	}

}
