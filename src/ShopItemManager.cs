/*
 * Drives one shop slot: it finds its item from the GameObject's name, fills in the icon, price
 * tag, shadow and badges, and can switch the slot to a sold-out, held-count or locked view.
 * Sprites load through a dynamic atlas under a per-frame state machine. SetUI calls Init, which
 * cancels loads, hides renderers and sets INIT_WAIT. Update then requests low-priority loads,
 * waits in LOADING until every tracked sprite has loaded and blitted, applies the meshes, turns
 * the renderers on and settles in READY. The tracked sprites are the item icon, the cloned
 * extension overlays, the option sprites and the unlock texture, and each load-related method
 * walks that same set. The price setters and SetPriceView share m_Price, so the price must be
 * assigned before the tag is sized.
 */
using UnityEngine;

/// <summary>
/// Inherits ItemIconOptionCheck from ShopIconHelper, which SetUI calls with the option sprite
/// array.
/// </summary>
public class ShopItemManager : ShopIconHelper
{
	/// <summary>
	/// Loading phases advanced by Update. Init puts the slot in INIT_WAIT, and StateVisible leaves
	/// it in READY, where nothing further happens.
	/// </summary>
	public enum STATE
	{
		WAIT,
		INIT_WAIT,
		LOADING,
		VISIBLE,
		READY,
		NUM
	}

	/// <summary>
	/// Stays NONE until SetUI looks up the item, and Update will not start loading while it is
	/// NONE.
	/// </summary>
	public ItemList m_ItemList = ItemList.NONE;

	public exSpriteBorder m_MoneyButton;

	public TextMeshHelper m_PriceFont;

	public TextMeshHelper m_SoldOutText;

	public TextMeshHelper m_FourText;

	/// <summary>
	/// Slot 0 shows the main required level. NextOpen fills slot 1 only for items that also need a
	/// fishing level, and uses it for the player level.
	/// </summary>
	public TextMeshHelper[] m_UnlockLevel = new TextMeshHelper[2];

	public exSprite m_ItemIcon;

	[SerializeField]
	private exSprite[] m_ItemIconOptions;

	public GameObject m_NewIcon;

	public GameObject m_HoldIcon;

	public exSprite m_MoneyIcon;

	/// <summary>
	/// Badges shown beside the unlock level. NextOpen always shows index 0, and shows index 1 only
	/// for items that need a fishing level other than SUSHISHOP.
	/// </summary>
	public exSprite[] NextUnlockLevelTexture = new exSprite[2];

	/// <summary>
	/// Collider of the clickable area. SetUI reads it from the item icon, the extension setters
	/// point it at the overlay's collider, and SoldOut disables it except for CATSHOP items.
	/// </summary>
	public BoxCollider m_BoxCollider;

	/// <summary>
	/// Copied from item data in SetUI and later shown by NextOpen as the player level required.
	/// </summary>
	public int m_UnLockLevel;

	/// <summary>
	/// Shown by NextOpen in slot 0 when the item requires a fishing level.
	/// </summary>
	public int m_UnlockFishingLevel;

	/// <summary>
	/// Amount on the price tag. SetPriceView sizes the tag from its digit count, so it must be set
	/// before that call.
	/// </summary>
	public int m_Price;

	public GameObject m_Shadow;

	public GameObject m_CatOptionIcon;

	public GameObject m_SoundOptionIcon;

	public GameObject m_TileOptionIcon;

	public GameObject m_CatSoundOptionIcon;

	public GameObject m_CatTileOptionIcon;

	/// <summary>
	/// Starts as the assigned template. ExtendShopUISet replaces it with its own clone the first
	/// time it runs, and SetVisible hides or refreshes whatever this references.
	/// </summary>
	public ExtendShopIconManager m_ExtendShop;

	public ExtendCruiseShipIconManager m_ExtendCruiseShip;

	/// <summary>
	/// Sprite of the cloned extension overlay. It stays null until ExtendShopUISet runs, and being
	/// null is what makes that method clone the template.
	/// </summary>
	private exSprite m_ExtendShopIcon;

	/// <summary>
	/// Cruise ship counterpart of m_ExtendShopIcon, created by ExtendCruiseShipUISet.
	/// </summary>
	private exSprite m_ExtendCruiseShipIcon;

	public GameObject m_UnlockObject;

	public exSprite m_UnlockTexture;

	/// <summary>
	/// Grey tint that SoldOut applies to the icon and overlay sprites. The next two colours are the
	/// sold-out price tag and label.
	/// </summary>
	private Color m_SoldOutColor = new Color(0.3f, 0.3f, 0.3f, 1f);

	private Color m_SoldOutPriceTagColor = new Color(0.34f, 0.29f, 0.29f, 1f);

	private Color m_SoldOutTextColor = new Color(0.9f, 0.8f, 0.54f, 1f);

	/// <summary>
	/// Yellow price-tag tint used when the tag shows a held count in Hold and NextOpen.
	/// </summary>
	private Color m_HoldTagColor = new Color(1f, 0.82f, 0.21f, 1f);

	public ToolOption m_ToolOption;

	/// <summary>
	/// Cached tool overlay for AX10, so repeated SetUI calls create it only once. m_PickaxOption
	/// plays the same role for PICKAX10.
	/// </summary>
	private ToolOption m_AxOption;

	private ToolOption m_PickaxOption;

	/// <summary>
	/// Money icon scales: the hold sprite here, coin or ruby below, and the larger one used by one
	/// of the event currency branches.
	/// </summary>
	private Vector2 m_HoldScale = new Vector2(0.7f, 0.7f);

	private Vector2 m_CoinScale = new Vector2(0.3f, 0.3f);

	private Vector2 m_EventCurrencyScale = new Vector2(0.5f, 0.5f);

	/// <summary>
	/// Money icon positions indexed by the price's digit count minus one, so a 5-digit price uses
	/// (-70, 0, -1). Lengths 7 and 8 share one spot. Longer prices match no case in the callers, so
	/// the icon stays where it was.
	/// </summary>
	private Vector3[] m_PricePosition = new Vector3[8]
	{
		new Vector3(-15f, 0f, -1f),
		new Vector3(-25f, 0f, -1f),
		new Vector3(-45f, 0f, -1f),
		new Vector3(-60f, 0f, -1f),
		new Vector3(-70f, 0f, -1f),
		new Vector3(-85f, 0f, -1f),
		new Vector3(-100f, 0f, -1f),
		new Vector3(-100f, 0f, -1f)
	};

	/// <summary>
	/// Highest z the new badge may keep for FIELD and TRAMPOLINE. SetUI lowers z to this value when
	/// it is above it.
	/// </summary>
	private float _newIconLimitZ = -6f;

	/// <summary>
	/// Read every frame by Update, and advanced by Init, Update and the State methods.
	/// </summary>
	public STATE m_State;

	/// <summary>
	/// Rebuilds the slot for a buyable item and restarts the sprite load through Init, so it also
	/// undoes a sold-out or locked view; SoldOut calls it for COW and PIG while a pen still has
	/// room. The item is found by this GameObject's name, and the same data supplies the unlock
	/// levels and shop type.
	/// </summary>
	public void SetUI()
	{
		// Must come first: it cancels pending loads and hides renderers, and the INIT_WAIT it sets
		// is what makes Update load the new sprite.
		Init();
		ItemListParam.InnerClass data;
		// The GameObject's name is the key into the item table.
		GameController.TryGetItemByName(base.name, out data);
		m_ItemList = data.ObjectName;
		m_UnlockObject.SetActive(false);
		m_MoneyButton.gameObject.SetActive(true);
		m_ItemIcon.gameObject.SetActive(true);
		// Asynchronous with no auto-load, so the sprite loads only when Update calls SpriteLoad.
		m_ItemIcon.loadAsync = true;
		m_ItemIcon.dynamicAtlasAutoLoad = false;
		SpriteUtility.SetItemSprite(m_ItemIcon, m_ItemList);
		// AX10 and PICKAX10 reuse the single tool's sprite. The quantity comes from a ToolOption
		// overlay added further down.
		if (m_ItemList == ItemList.AX10)
		{
			SpriteUtility.SetItemSprite(m_ItemIcon, ItemList.AX);
		}
		else if (m_ItemList == ItemList.PICKAX10)
		{
			SpriteUtility.SetItemSprite(m_ItemIcon, ItemList.PICKAX);
		}
		// Clears any grey tint left by an earlier SoldOut before the colour variation is applied.
		m_ItemIcon.color = Color.white;
		GameController.ColorVariationDeco(m_ItemList, m_ItemIcon);
		float num = 0f;
		float num2 = 0f;
		// Fits the longer side to 160 units. An 80x40 sprite gives num 80 and scale 2, and a zero
		// size is treated as 1 so the division is defined.
		num = ((!(m_ItemIcon.width - m_ItemIcon.height < 0f)) ? m_ItemIcon.width : m_ItemIcon.height);
		if (num == 0f)
		{
			num = 1f;
		}
		num2 = 160f / num;
		m_ItemIcon.scale = new Vector2(num2, num2);
		// Per-item scales replace the fitted scale outright rather than multiply it. Items not
		// listed keep the 160-unit fit.
		switch (m_ItemList)
		{
		case ItemList.REDLEAVESPOND:
		case ItemList.MAIDENHAIRTREE:
		case ItemList.HUMANLOOKINGTREE:
		case ItemList.REDLEAVES2:
		case ItemList.MACARONTOWER:
		case ItemList.CASTLE:
		case ItemList.EASTERSTAGE:
			m_ItemIcon.scale = new Vector2(0.8f, 0.8f);
			break;
		case ItemList.CIRCUSFENCE:
		case ItemList.TOYBLOCKFENCE:
		case ItemList.TOYBLOCKCHAIR:
		case ItemList.ALICEBOTTLE:
		case ItemList.WINTER15SNOWMANHOUSE:
		case ItemList.WINTER15ILLUMINATIONNYANKO:
		case ItemList.MUSHROOMSEAT:
		case ItemList.MUSHROOMTABLE:
		case ItemList.MUSHROOM:
		case ItemList.MORTARANDMALLET:
		case ItemList.SUNFLOWERCHAIR:
		case ItemList.WATERMELONSEAT:
		case ItemList.MINISTAGE:
		case ItemList.COFFEECUP:
			m_ItemIcon.scale = new Vector2(1.5f, 1.5f);
			break;
		case ItemList.CIRCUSTENTMINI:
		case ItemList.TOYAIRTUNNEL:
		case ItemList.TOYBLOCKTABLE:
		case ItemList.TRAINRETRO:
		case ItemList.TRAINLOCOMOTIVE:
		case ItemList.BICYCLE2015:
		case ItemList.TRAINRETROSECOND:
		case ItemList.TRAINLOCOMOTIVESECOND:
		case ItemList.FRUITSMELONTABLE:
		case ItemList.HALLOWEEN15CHAIR:
		case ItemList.GHOSTHAMMOCK:
		case ItemList.FULLMOONBENCH:
		case ItemList.SPORTSPLATFORM:
		case ItemList.WHITEGHOST:
		case ItemList.CLOVERTILE:
		case ItemList.STARFISH:
		case ItemList.FROGSLIDE:
			m_ItemIcon.scale = new Vector2(1.4f, 1.4f);
			break;
		case ItemList.FRUITSMELONCHAIR:
		case ItemList.MOSQUITOCOIL:
		case ItemList.HALLOWEEN15PUMPKINCUSHION:
		case ItemList.DEPTSPRINGPANDA:
		case ItemList.DEPTSPRINGNYANKO:
		case ItemList.SPORTSTOBIBAKO:
		case ItemList.SNOOPYSPRING:
		case ItemList.FOOTBALLBLUE:
		case ItemList.FOOTBALLYELLOW:
			m_ItemIcon.scale = new Vector2(1.3f, 1.3f);
			break;
		case ItemList.PKIDSGACHADOLL:
		case ItemList.PKIDSMUKKUDOLL:
		case ItemList.HALLOWEEN15HOUSE3:
		case ItemList.ABOLISHEDSCHOOL:
		case ItemList.CHRISTMASCLOCKTOWER:
			m_ItemIcon.scale = new Vector2(1.6f, 1.6f);
			break;
		case ItemList.CIRCUSCUSHION:
		case ItemList.BALLOONWAGON:
		case ItemList.PKIDSGACHATRAMPOLINE:
		case ItemList.PKIDSMUKKUTRAMPOLINE:
		case ItemList.ROCKSTARDECO:
		case ItemList.HOSSHI:
		case ItemList.WILLOWTREE:
		case ItemList.TAKOYAKICUSHION:
			m_ItemIcon.scale = new Vector2(1.2f, 1.2f);
			break;
		case ItemList.CIRCUSTENT:
		case ItemList.CIRCUSHOUSELOUD:
		case ItemList.CIRCUSTRAPEZE:
		case ItemList.CIRCUSSTAGE:
		case ItemList.CIRCUSTIGHTROPE:
		case ItemList.REDLEAVESSWING:
		case ItemList.PKIDSGACHAHOUSE:
		case ItemList.PKIDSMUKKUHOUSE:
		case ItemList.PKIDSSWING:
		case ItemList.SHISHIODOSHI:
		case ItemList.FRUITSTREEHOUSE:
		case ItemList.FRUITSTREESWING:
		case ItemList.FRUITSBANANASLIDE:
		case ItemList.ROLLERCOASTER:
		case ItemList.WEDDINGCHAIRBACK:
		case ItemList.SPORTSAUDITORIUM:
		case ItemList.ENDAISPARKLER:
		case ItemList.TURRET3:
		case ItemList.SHAVEDICEMACHINE:
		case ItemList.BIGROCKSTARDECO:
		case ItemList.SWEETSCASTLE:
		case ItemList.HORSETILE:
		case ItemList.HYDRANGEATEMPLE:
		case ItemList.GHOSTPOND:
		case ItemList.SHELL:
		case ItemList.CLOCKTOWER:
		case ItemList.SCHOOLCHAIRBACK:
		case ItemList.FLOAT:
			m_ItemIcon.scale = new Vector2(1.8f, 1.8f);
			break;
		case ItemList.CIRCUSARCH:
		case ItemList.TOYBALLOONTREE:
		case ItemList.TOYBLOCKHOUSE:
		case ItemList.FRUITSCHERRYHOUSE:
		case ItemList.WATERMELONBUST:
		case ItemList.HALLOWEEN15HOUSE1:
		case ItemList.HALLOWEEN15HOUSE2:
		case ItemList.HALLOWEEN15CLOCK:
		case ItemList.MAIDENHAIRCUSSION:
		case ItemList.WHITECHRISTMASTREE:
		case ItemList.SCHOOLPIPECHAIRBACK:
		case ItemList.AUTAMNHUGEMAIDENHAIRTREE:
		case ItemList.AUTAMNHUGEREDLEAVES:
			m_ItemIcon.scale = new Vector2(1.7f, 1.7f);
			break;
		case ItemList.WEDDINGPLACE:
		case ItemList.SNOWCASTLE2:
		case ItemList.FROGPOND:
			m_ItemIcon.scale = new Vector2(2.2f, 2.2f);
			break;
		case ItemList.ALICEHEARTCASTLE:
		case ItemList.WINTER15SNOWYMOUNTAIN:
		case ItemList.PKIDSCHALLENGE:
		case ItemList.PKIDSGACHABALLOON:
		case ItemList.PKIDSMUKKUBALLOON:
		case ItemList.MERRYGOROUND:
		case ItemList.FERRIS:
		case ItemList.TIRERED:
		case ItemList.TIREYELLOW:
		case ItemList.TIREBLUE:
		case ItemList.DEPTFERRIS:
		case ItemList.DEPTMERRYGOROUND:
		case ItemList.CASTLEPLAYEQUIP2:
		case ItemList.WEDDINGGLASSTOWER:
		case ItemList.HYDRANGEAPOND:
		case ItemList.SNOOPYDOGHOUSE:
		case ItemList.SNOOPYSWING:
		case ItemList.SALARDEUYUNI:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
		case ItemList.GOLDFISHSCOOPING:
			m_ItemIcon.scale = new Vector2(1.9f, 1.9f);
			break;
		case ItemList.TOYBLOCKTREE:
		case ItemList.WATERPARK:
			m_ItemIcon.scale = new Vector2(1.1f, 1.1f);
			break;
		case ItemList.TRAINLINETILETURN:
			m_ItemIcon.scale = new Vector2(1.7f, 1.7f);
			m_ItemIcon.offset = new Vector2(-20f, 0f);
			break;
		case ItemList.DEATHCANDLE2015:
			m_ItemIcon.offset = new Vector2(0f, 30f);
			break;
		case ItemList.HUGETREE:
			m_ItemIcon.scale = new Vector2(0.47f, 0.47f);
			break;
		case ItemList.MIKOSHI:
			m_ItemIcon.scale = new Vector2(1f, 1f);
			m_ItemIcon.useTextureOffset = false;
			break;
		case ItemList.APPLECUSHION:
		case ItemList.NORTHEUROPICNICSEAT:
		case ItemList.LOVEOBJET:
		case ItemList.PLAYHOUSESHEET:
		case ItemList.FUNASSYISHEET:
			m_ItemIcon.scale = new Vector2(1f, 1f);
			break;
		case ItemList.HINADOLL:
			// The negative x scale mirrors this icon horizontally.
			m_ItemIcon.scale = new Vector2(-1.5f, 1.5f);
			break;
		case ItemList.FIELD:
		case ItemList.TRAMPOLINE:
		{
			Vector3 newIconPosition = m_NewIcon.transform.localPosition;
			// Mathf.Clamp tests the lower bound first, and z is never below z - 1, so this yields
			// min(z, -6). For example, z = -2 becomes -6 and z = -8 stays -8.
			newIconPosition.z = Mathf.Clamp(newIconPosition.z, newIconPosition.z - 1f, _newIconLimitZ);
			m_NewIcon.transform.localPosition = newIconPosition;
			break;
		}
		case ItemList.HALLOWEENCASTLE:
		case ItemList.ORANGESTOOL:
		case ItemList.FESLOGHOUSE:
			m_ItemIcon.scale = new Vector2(1.5f, 1.5f);
			break;
		case ItemList.BIGPOND:
			m_ItemIcon.scale = new Vector2(1.4f, 1.4f);
			break;
		case ItemList.ICECASTLE:
			m_ItemIcon.scale = new Vector2(1.6f, 1.6f);
			break;
		case ItemList.SPORTSTRACK:
			m_ItemIcon.scale = new Vector2(1.6f, 1.6f);
			break;
		case ItemList.PUBCHAIR:
			m_ItemIcon.scale = new Vector2(1.2f, 1.2f);
			break;
		case ItemList.HINADAIKOCHAIR:
			m_ItemIcon.scale = new Vector2(1.2f, 1.2f);
			break;
		case ItemList.WEDDINGCAKE2:
			m_ItemIcon.scale = new Vector2(1.2f, 1.2f);
			break;
		case ItemList.STARFESTILE:
			m_ItemIcon.scale = new Vector2(1.2f, 1.2f);
			break;
		case ItemList.SPIRALSLIDE:
			m_ItemIcon.scale = new Vector2(1.8f, 1.8f);
			break;
		case ItemList.XMAS2015CHURCH:
			m_ItemIcon.scale = new Vector2(1.8f, 1.8f);
			break;
		case ItemList.ILLUMINATIONCHRISTMASTREE:
			m_ItemIcon.scale = new Vector2(1.7f, 1.7f);
			break;
		case ItemList.CHRISTMASPRESENTBOX:
			m_ItemIcon.scale = new Vector2(1.7f, 1.7f);
			break;
		case ItemList.SNOOPYFOUNTAIN:
			m_ItemIcon.scale = new Vector2(1.7f, 1.7f);
			break;
		case ItemList.HALLOWEEN15STAGE:
			m_ItemIcon.scale = new Vector2(1.7f, 1.7f);
			break;
		case ItemList.CUSHIONSAKURAMOCHI:
			m_ItemIcon.scale = new Vector2(2.2f, 2.2f);
			break;
		case ItemList.TURRET:
			m_ItemIcon.scale = new Vector2(2.2f, 2.2f);
			break;
		case ItemList.CINDERELLACASTLE:
			m_ItemIcon.scale = new Vector2(2.2f, 2.2f);
			break;
		case ItemList.FIVESTORIEDPAGODA:
			m_ItemIcon.scale = new Vector2(2.2f, 2.2f);
			break;
		case ItemList.TANGLEDHOUSE:
			m_ItemIcon.scale = new Vector2(2.2f, 2.2f);
			break;
		case ItemList.STARFESCASTLE:
			m_ItemIcon.scale = new Vector2(2.2f, 2.2f);
			break;
		case ItemList.TIREPINK:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
		case ItemList.MERRYGOROUNDCHRISTMAS:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
		case ItemList.NORTHEUROHOUSE1:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
		case ItemList.TEMARI:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
		case ItemList.BIGUMBRELLA:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
		case ItemList.WATERCOASTER:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
		case ItemList.XMAS2015HUGETREE:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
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
		case ItemList.WATERSLIDESPIRAL:
		case ItemList.WATERSLIDESTRAIGHT:
		case ItemList.HALLOWEEN15CASTLE1:
			m_ItemIcon.scale = new Vector2(2f, 2f);
			break;
		case ItemList.HUGEPOOL:
			m_ItemIcon.scale = new Vector2(1.2f, 1.2f);
			break;
		}
		// Lets the collision shape follow the icon's new scale.
		exCollisionHelper component = m_ItemIcon.GetComponent<exCollisionHelper>();
		if (component != null)
		{
			component.autoResizeCollision = true;
		}
		// The overlay is sized from the icon scale chosen by the switch above, so the switch must
		// run first. The cached reference keeps later SetUI calls from adding a second one.
		if (m_ItemList == ItemList.AX10)
		{
			if (m_AxOption == null)
			{
				ToolOption toolOption = Object.Instantiate(m_ToolOption);
				toolOption.transform.parent = m_ItemIcon.transform;
				toolOption.transform.localPosition = Vector3.zero;
				toolOption.ToolOptionSpriteSet(m_ItemList);
				toolOption.ToolOptionScale(m_ItemIcon.scale);
				m_AxOption = toolOption;
				m_AxOption.transform.localScale = Vector3.one;
			}
		}
		else if (m_ItemList == ItemList.PICKAX10 && !(m_PickaxOption != null))
		{
			ToolOption toolOption2 = Object.Instantiate(m_ToolOption);
			toolOption2.transform.parent = m_ItemIcon.transform;
			toolOption2.transform.localPosition = Vector3.zero;
			toolOption2.ToolOptionSpriteSet(m_ItemList);
			toolOption2.ToolOptionScale(m_ItemIcon.scale);
			m_PickaxOption = toolOption2;
			m_PickaxOption.transform.localScale = Vector3.one;
		}
		// Base-class helper that configures the extra option sprites for this item.
		ItemIconOptionCheck(m_ItemIconOptions, m_ItemIcon, m_ItemList, this);
		// Re-read on each call because the extension setters may have pointed it at an overlay
		// collider, and SoldOut may have disabled it.
		m_BoxCollider = m_ItemIcon.GetComponent<BoxCollider>();
		m_BoxCollider.enabled = true;
		m_UnLockLevel = data.UnLockLevel;
		m_UnlockFishingLevel = data.UnLockFishingLevel;
		m_MoneyButton.color = Color.white;
		m_MoneyIcon.gameObject.SetActive(true);
		m_SoldOutText.gameObject.SetActive(false);
		int coinPrice = GameController.GetCoinPrice(m_ItemList);
		int rubyPrice = GameController.GetRubyPrice(m_ItemList);
		int catCoinPrice = GameController.GetCatCoinPrice(m_ItemList);
		int eventCurrencyPrice = GameController.GetEventCurrencyPrice(m_ItemList);
		// Event currency takes precedence. A coin price of -1 marks a ruby item, and anything else
		// is paid in coins. For example, event 0, coin -1 and ruby 50 give the ruby icon and price
		// 50.
		if (eventCurrencyPrice > 0)
		{
			m_Price = eventCurrencyPrice;
			m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName("IconUIAtlasPKidsCoin"));
		}
		else if (coinPrice == -1)
		{
			m_Price = rubyPrice;
			m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName("Ruby"));
		}
		else
		{
			m_Price = coinPrice;
			m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName("Coin"));
		}
		m_PriceFont.SetText(m_Price.ToString());
		m_HoldIcon.SetActive(false);
		m_FourText.gameObject.SetActive(false);
		// The count hint appears for FIELD only while ForceDispositionManager.IsEnded is false.
		if (m_ItemList == ItemList.FIELD && !ForceDispositionManager.IsEnded)
		{
			m_FourText.gameObject.SetActive(true);
			m_FourText.SetText("4" + GameString.GetString("SHOP_THE_NUMBER", false, true));
		}
		// Animal and tree shops lift the icon and lower the shadow. CHICKEN, COW and PIG raise the
		// shadow a little, and CHICKEN also overrides the scale set earlier.
		if (data.ShopType == ShopType.NYANKO)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -30f, 0.1f);
		}
		if (data.ShopType == ShopType.TREE)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -30f, 0.1f);
		}
		if (m_ItemList == ItemList.CHICKEN)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
			m_ItemIcon.scale = new Vector2(1.2f, 1.2f);
		}
		if (m_ItemList == ItemList.COW)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
		}
		if (m_ItemList == ItemList.PIG)
		{
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			m_Shadow.transform.localPosition = new Vector3(0f, -20f, 0.1f);
		}
		switch (m_ItemList)
		{
		case ItemList.WHITEGHOST:
			m_ItemIcon.transform.localPosition = new Vector3(0f, 30f, -1f);
			break;
		}
		// Decoration-type shops show no shadow. Every other type turns it back on, because the
		// slot can be reused for another item.
		if (data.ShopType == ShopType.DECORATION || data.ShopType == ShopType.SEASON || data.ShopType == ShopType.NONSEASON)
		{
			m_Shadow.SetActive(false);
		}
		else
		{
			m_Shadow.SetActive(true);
		}
		// NYANKO always shows its coin price, even if an event or ruby price was chosen above.
		if (m_ItemList == ItemList.NYANKO)
		{
			m_Price = GameController.GetCoinPrice(m_ItemList);
			m_PriceFont.SetText(m_Price.ToString());
		}
		// These two items hide the normal icon behind a cloned overlay, and may go straight to
		// SoldOut when already at the top level.
		if (m_ItemList == ItemList.EXTENDSHOP)
		{
			ExtendShopUISet();
		}
		if (m_ItemList == ItemList.CRUISESHIP_EXTEND)
		{
			ExtendCruiseShipUISet();
		}
		// Must follow every m_Price change above. It also resets the font size.
		SetPriceView();
		m_MoneyIcon.scale = m_CoinScale;
		OptionIconCheck(m_ItemList);
		// Updates the new badge from the current new-items list, which SoldOut may have just
		// removed this item from.
		NewChack();
		// Reapplies the async flags to every tracked sprite, including overlays cloned above.
		InitSprite();
	}

	/// <summary>
	/// Marks every tracked sprite as asynchronous with no automatic loading, so they load only when
	/// the state machine calls SpriteLoad. Option sprites are set whether active or not.
	/// </summary>
	public void InitSprite()
	{
		if (m_ItemIcon != null)
		{
			m_ItemIcon.loadAsync = true;
			m_ItemIcon.dynamicAtlasAutoLoad = false;
		}
		if (m_ExtendShopIcon != null)
		{
			m_ExtendShopIcon.loadAsync = true;
			m_ExtendShopIcon.dynamicAtlasAutoLoad = false;
		}
		if (m_ExtendCruiseShipIcon != null)
		{
			m_ExtendCruiseShipIcon.loadAsync = true;
			m_ExtendCruiseShipIcon.dynamicAtlasAutoLoad = false;
		}
		if (m_ItemIconOptions != null)
		{
			for (int i = 0; i < m_ItemIconOptions.Length; i++)
			{
				m_ItemIconOptions[i].loadAsync = true;
				m_ItemIconOptions[i].dynamicAtlasAutoLoad = false;
			}
		}
		if (m_UnlockTexture != null)
		{
			m_UnlockTexture.loadAsync = true;
			m_UnlockTexture.dynamicAtlasAutoLoad = false;
		}
	}

	/// <summary>
	/// Returns true only when the dynamic atlas reports each tracked sprite's blit as done, and
	/// stops at the first one still pending. Null sprites and inactive option sprites are skipped,
	/// so a slot with nothing tracked counts as complete.
	/// </summary>
	public bool CheckBlitComplete()
	{
		if (m_ItemIcon != null && !DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete(m_ItemIcon))
		{
			return false;
		}
		if (m_ExtendShopIcon != null && !DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete(m_ExtendShopIcon))
		{
			return false;
		}
		if (m_ExtendCruiseShipIcon != null && !DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete(m_ExtendCruiseShipIcon))
		{
			return false;
		}
		if (m_ItemIconOptions != null)
		{
			for (int i = 0; i < m_ItemIconOptions.Length; i++)
			{
				if (m_ItemIconOptions[i].gameObject.activeInHierarchy && !DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete(m_ItemIconOptions[i]))
				{
					return false;
				}
			}
		}
		if (m_UnlockTexture != null && !DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete(m_UnlockTexture))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Rebuilds each sprite's mesh from the dynamic atlas. StateLoading calls it only after
	/// CheckBlitComplete returns true, so the meshes use the finished atlas data.
	/// </summary>
	public void ApplyBlitComplete()
	{
		if (m_ItemIcon != null)
		{
			m_ItemIcon.UpdateDynamicAtlasMesh();
		}
		if (m_ExtendShopIcon != null)
		{
			m_ExtendShopIcon.UpdateDynamicAtlasMesh();
		}
		if (m_ExtendCruiseShipIcon != null)
		{
			m_ExtendCruiseShipIcon.UpdateDynamicAtlasMesh();
		}
		if (m_ItemIconOptions != null)
		{
			for (int i = 0; i < m_ItemIconOptions.Length; i++)
			{
				if (m_ItemIconOptions[i].gameObject.activeInHierarchy)
				{
					m_ItemIconOptions[i].UpdateDynamicAtlasMesh();
				}
			}
		}
		if (m_UnlockTexture != null)
		{
			m_UnlockTexture.UpdateDynamicAtlasMesh();
		}
	}

	/// <summary>
	/// Toggles renderers rather than GameObjects, so layout and colliders stay in place while
	/// sprites load. When shown, the overlay managers re-run UISet; when hidden, they are hidden.
	/// </summary>
	public void SetVisible(bool visible)
	{
		if (m_ItemIcon != null)
		{
			m_ItemIcon.GetComponent<Renderer>().enabled = visible;
		}
		if (m_ExtendShopIcon != null)
		{
			m_ExtendShopIcon.GetComponent<Renderer>().enabled = visible;
		}
		if (m_ExtendCruiseShipIcon != null)
		{
			m_ExtendCruiseShipIcon.GetComponent<Renderer>().enabled = visible;
		}
		if (m_ItemIconOptions != null)
		{
			for (int i = 0; i < m_ItemIconOptions.Length; i++)
			{
				if (m_ItemIconOptions[i].gameObject.activeInHierarchy)
				{
					m_ItemIconOptions[i].GetComponent<Renderer>().enabled = visible;
				}
			}
		}
		if (m_UnlockTexture != null)
		{
			m_UnlockTexture.GetComponent<Renderer>().enabled = visible;
		}
		if (m_ExtendShop != null)
		{
			if (!visible)
			{
				m_ExtendShop.SetHide();
			}
			else
			{
				m_ExtendShop.UISet();
			}
		}
		if (m_ExtendCruiseShip != null)
		{
			if (!visible)
			{
				m_ExtendCruiseShip.SetHide();
			}
			else
			{
				m_ExtendCruiseShip.UISet();
			}
		}
	}

	/// <summary>
	/// Per-frame driver of the load. INIT_WAIT waits for SetUI to assign an item, LOADING polls
	/// until the sprites are ready, VISIBLE shows them once, and READY and WAIT do nothing.
	/// </summary>
	private void Update()
	{
		switch (m_State)
		{
		case STATE.WAIT:
			break;
		case STATE.INIT_WAIT:
			// The state change right after SpriteLoad keeps the load from being requested again on
			// the next frame.
			if (m_ItemList != ItemList.NONE)
			{
				SpriteLoad();
				m_State = STATE.LOADING;
			}
			break;
		case STATE.LOADING:
			StateLoading();
			break;
		case STATE.VISIBLE:
			StateVisible();
			break;
		case STATE.READY:
			StateReady();
			break;
		}
	}

	/// <summary>
	/// Stays in LOADING until every load has finished and every blit is reported. The meshes are
	/// applied before the state moves on, so StateVisible turns renderers on only after that.
	/// </summary>
	private void StateLoading()
	{
		if (!IsLoading())
		{
			return;
		}
		if (!CheckBlitComplete())
		{
			return;
		}
		ApplyBlitComplete();
		m_State = STATE.VISIBLE;
	}

	private void StateVisible()
	{
		SetVisible(true);
		m_State = STATE.READY;
	}

	public void StateReady()
	{
	}

	/// <summary>
	/// Returns true only when every tracked sprite has finished loading. Each unfinished sprite is
	/// raised from the REAL_LOW priority used by SpriteLoad to HIGH. The checks continue past the
	/// first unfinished sprite, so every pending one is raised in the same pass.
	/// </summary>
	public bool IsLoading()
	{
		bool result = true;
		if (m_ItemIcon != null && !m_ItemIcon.IsLoadComplete())
		{
			m_ItemIcon.SetDynamicSpritePriority(DynamicAtlas.ResourceLoader.PRIORITY.HIGH);
			result = false;
		}
		if (m_ExtendShopIcon != null && !m_ExtendShopIcon.IsLoadComplete())
		{
			m_ExtendShopIcon.SetDynamicSpritePriority(DynamicAtlas.ResourceLoader.PRIORITY.HIGH);
			result = false;
		}
		if (m_ExtendCruiseShipIcon != null && !m_ExtendCruiseShipIcon.IsLoadComplete())
		{
			m_ExtendCruiseShipIcon.SetDynamicSpritePriority(DynamicAtlas.ResourceLoader.PRIORITY.HIGH);
			result = false;
		}
		if (m_ItemIconOptions != null)
		{
			for (int i = 0; i < m_ItemIconOptions.Length; i++)
			{
				if (m_ItemIconOptions[i].gameObject.activeInHierarchy && !m_ItemIconOptions[i].IsLoadComplete())
				{
					m_ItemIconOptions[i].SetDynamicSpritePriority(DynamicAtlas.ResourceLoader.PRIORITY.HIGH);
					result = false;
				}
			}
		}
		if (m_UnlockTexture != null && !m_UnlockTexture.IsLoadComplete())
		{
			m_UnlockTexture.SetDynamicSpritePriority(DynamicAtlas.ResourceLoader.PRIORITY.HIGH);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Init calls this before a reload, and it can also be called alone to stop loads and hide the
	/// slot.
	/// </summary>
	public void Clear()
	{
		CancelLoad();
		SetVisible(false);
	}

	public void Init()
	{
		Clear();
		m_State = STATE.INIT_WAIT;
	}

	/// <summary>
	/// Starts loads at REAL_LOW, which IsLoading later raises to HIGH. Unlike the blit checks, it
	/// also loads inactive option sprites.
	/// </summary>
	public void SpriteLoad()
	{
		if (m_ItemIcon != null)
		{
			m_ItemIcon.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.REAL_LOW);
		}
		if (m_ExtendShopIcon != null)
		{
			m_ExtendShopIcon.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.REAL_LOW);
		}
		if (m_ExtendCruiseShipIcon != null)
		{
			m_ExtendCruiseShipIcon.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.REAL_LOW);
		}
		if (m_ItemIconOptions != null)
		{
			for (int i = 0; i < m_ItemIconOptions.Length; i++)
			{
				m_ItemIconOptions[i].LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.REAL_LOW);
			}
		}
		if (m_UnlockTexture != null)
		{
			m_UnlockTexture.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.REAL_LOW);
		}
	}

	/// <summary>
	/// Cancels pending loads for every tracked sprite, active or not, so a reused slot stops
	/// loading its previous item.
	/// </summary>
	public void CancelLoad()
	{
		if (m_ItemIcon != null)
		{
			m_ItemIcon.CancelLoad();
		}
		if (m_ExtendShopIcon != null)
		{
			m_ExtendShopIcon.CancelLoad();
		}
		if (m_ExtendCruiseShipIcon != null)
		{
			m_ExtendCruiseShipIcon.CancelLoad();
		}
		if (m_ItemIconOptions != null)
		{
			for (int i = 0; i < m_ItemIconOptions.Length; i++)
			{
				m_ItemIconOptions[i].CancelLoad();
			}
		}
		if (m_UnlockTexture != null)
		{
			m_UnlockTexture.CancelLoad();
		}
	}

	/// <summary>
	/// Setup for fishing-shop items. The price comes from the item's price entry in coins or
	/// rubies, and the slot turns sold out when the rod with this item's name is already bought. It
	/// does not call Init, so the load state is left unchanged and m_ItemList must already be set.
	/// </summary>
	public void SetFishingItem()
	{
		m_UnlockObject.SetActive(false);
		m_MoneyButton.gameObject.SetActive(true);
		m_HoldIcon.SetActive(false);
		m_ItemIcon.gameObject.SetActive(true);
		m_ItemIcon.loadAsync = true;
		m_ItemIcon.dynamicAtlasAutoLoad = false;
		SpriteUtility.SetItemSprite(m_ItemIcon, m_ItemList);
		m_ItemIcon.scale = new Vector2(1.6f, 1.6f);
		m_ItemIcon.color = Color.white;
		exCollisionHelper component = m_ItemIcon.GetComponent<exCollisionHelper>();
		if (component != null)
		{
			component.autoResizeCollision = true;
		}
		ItemListParam.PriceParam price = GameController.sInstance.m_ItemList.GetPrice(m_ItemList);
		// isRuby chooses the currency sprite, and count becomes the price.
		int indexByName = m_MoneyIcon.atlas.GetIndexByName((!price.isRuby) ? "Coin" : "Ruby");
		m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, indexByName);
		m_Price = price.count;
		m_PriceFont.SetText(m_Price.ToString());
		SetPriceView();
		bool rodBuyStatus = FishingController.GetRodBuyStatus(m_ItemList.ToString());
		if (rodBuyStatus)
		{
			SoldOut();
		}
		m_MoneyIcon.scale = m_CoinScale;
	}

	/// <summary>
	/// Same flow as SetFishingItem with a larger icon, but sold-out status comes from the boat
	/// purchase record under the item's name.
	/// </summary>
	public void SetFisheryItem()
	{
		m_UnlockObject.SetActive(false);
		m_MoneyButton.gameObject.SetActive(true);
		m_HoldIcon.SetActive(false);
		m_ItemIcon.loadAsync = true;
		m_ItemIcon.dynamicAtlasAutoLoad = false;
		m_ItemIcon.gameObject.SetActive(true);
		SpriteUtility.SetItemSprite(m_ItemIcon, m_ItemList);
		m_ItemIcon.scale = new Vector2(2f, 2f);
		m_ItemIcon.color = Color.white;
		exCollisionHelper component = m_ItemIcon.GetComponent<exCollisionHelper>();
		if (component != null)
		{
			component.autoResizeCollision = true;
		}
		ItemListParam.PriceParam price = GameController.sInstance.m_ItemList.GetPrice(m_ItemList);
		int indexByName = m_MoneyIcon.atlas.GetIndexByName((!price.isRuby) ? "Coin" : "Ruby");
		m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, indexByName);
		m_Price = price.count;
		m_PriceFont.SetText(m_Price.ToString());
		SetPriceView();
		bool boatBuyStatus = FisheryController.GetBoatBuyStatus(m_ItemList.ToString());
		if (boatBuyStatus)
		{
			SoldOut();
		}
		m_MoneyIcon.scale = m_CoinScale;
	}

	/// <summary>
	/// Event items (EventId above zero) are priced in event currency with their own coin sprite,
	/// and the rest in coins or rubies. This setter never marks the item sold out.
	/// </summary>
	public void SetSnoopyItem()
	{
		m_UnlockObject.SetActive(false);
		m_MoneyButton.gameObject.SetActive(true);
		m_HoldIcon.SetActive(false);
		m_ItemIcon.gameObject.SetActive(true);
		SpriteUtility.SetItemSprite(m_ItemIcon, m_ItemList);
		m_ItemIcon.scale = new Vector2(1.6f, 1.6f);
		m_ItemIcon.color = Color.white;
		exCollisionHelper component = m_ItemIcon.GetComponent<exCollisionHelper>();
		if (component != null)
		{
			component.autoResizeCollision = true;
		}
		int num;
		ItemListParam.InnerClass innerClass = GameController.sInstance.m_ItemList.Param[(int)m_ItemList];
		if (innerClass.EventId > 0)
		{
			ItemListParam.EventCurrencyPriceParam eventCurrencyPrice = GameController.sInstance.m_ItemList.GetEventCurrencyPrice(m_ItemList);
			num = m_MoneyIcon.atlas.GetIndexByName("snoopy_coin");
			m_Price = eventCurrencyPrice.count;
		}
		else
		{
			ItemListParam.PriceParam price = GameController.sInstance.m_ItemList.GetPrice(m_ItemList);
			num = m_MoneyIcon.atlas.GetIndexByName((!price.isRuby) ? "Coin" : "Ruby");
			m_Price = price.count;
		}
		m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, num);
		m_PriceFont.SetText(m_Price.ToString());
		SetPriceView();
		m_MoneyIcon.scale = m_CoinScale;
	}

	/// <summary>
	/// Like the previous setter, but the event currency sprite is set by name through SpriteUtility
	/// and uses the larger event currency scale. Coin and ruby prices keep the coin scale.
	/// </summary>
	public void SetFunassyiItem()
	{
		m_UnlockObject.SetActive(false);
		m_MoneyButton.gameObject.SetActive(true);
		m_HoldIcon.SetActive(false);
		m_ItemIcon.gameObject.SetActive(true);
		SpriteUtility.SetItemSprite(m_ItemIcon, m_ItemList);
		m_ItemIcon.scale = new Vector2(1.6f, 1.6f);
		m_ItemIcon.color = Color.white;
		exCollisionHelper component = m_ItemIcon.GetComponent<exCollisionHelper>();
		if (component != null)
		{
			component.autoResizeCollision = true;
		}
		int num;
		ItemListParam.InnerClass innerClass = GameController.sInstance.m_ItemList.Param[(int)m_ItemList];
		if (innerClass.EventId > 0)
		{
			ItemListParam.EventCurrencyPriceParam eventCurrencyPrice = GameController.sInstance.m_ItemList.GetEventCurrencyPrice(m_ItemList);
			SpriteUtility.SetSpriteFromName(m_MoneyIcon, "Item1908");
			m_Price = eventCurrencyPrice.count;
			m_MoneyIcon.scale = m_EventCurrencyScale;
		}
		else
		{
			ItemListParam.PriceParam price = GameController.sInstance.m_ItemList.GetPrice(m_ItemList);
			num = m_MoneyIcon.atlas.GetIndexByName((!price.isRuby) ? "Coin" : "Ruby");
			m_Price = price.count;
			m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, num);
			m_MoneyIcon.scale = m_CoinScale;
		}
		m_PriceFont.SetText(m_Price.ToString());
		SetPriceView();
	}

	/// <summary>
	/// Event items show the same IconUIAtlasPKidsCoin sprite that SetUI uses for event prices. Only
	/// the coin or ruby branch sets the icon scale here.
	/// </summary>
	public void SetPKidsItem()
	{
		m_UnlockObject.SetActive(false);
		m_MoneyButton.gameObject.SetActive(true);
		m_HoldIcon.SetActive(false);
		m_ItemIcon.gameObject.SetActive(true);
		SpriteUtility.SetItemSprite(m_ItemIcon, m_ItemList);
		m_ItemIcon.scale = new Vector2(1.6f, 1.6f);
		m_ItemIcon.color = Color.white;
		exCollisionHelper component = m_ItemIcon.GetComponent<exCollisionHelper>();
		if (component != null)
		{
			component.autoResizeCollision = true;
		}
		ItemListParam.InnerClass innerClass = GameController.sInstance.m_ItemList.Param[(int)m_ItemList];
		if (innerClass.EventId > 0)
		{
			ItemListParam.EventCurrencyPriceParam eventCurrencyPrice = GameController.sInstance.m_ItemList.GetEventCurrencyPrice(m_ItemList);
			SpriteUtility.SetSpriteFromName(m_MoneyIcon, "IconUIAtlasPKidsCoin");
			m_Price = eventCurrencyPrice.count;
		}
		else
		{
			ItemListParam.PriceParam price = GameController.sInstance.m_ItemList.GetPrice(m_ItemList);
			int indexByName = m_MoneyIcon.atlas.GetIndexByName((!price.isRuby) ? "Coin" : "Ruby");
			m_Price = price.count;
			m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, indexByName);
			m_MoneyIcon.scale = m_CoinScale;
		}
		m_PriceFont.SetText(m_Price.ToString());
		SetPriceView();
	}

	/// <summary>
	/// Sizes the tag from the digit count of m_Price. One to five digits give width 200, six give
	/// 220, and seven or eight give 240; eight digits also shrink the font from 35 to 30. For
	/// example, 1234567 has seven digits, so width 240 and the icon at m_PricePosition[6]. More
	/// digits match no case and keep the old width and position.
	/// </summary>
	private void SetPriceView()
	{
		TextMesh component = m_PriceFont.GetComponent<TextMesh>();
		if (component != null)
		{
			component.fontSize = 35;
		}
		int length = m_Price.ToString().Length;
		switch (length)
		{
		case 8:
			m_MoneyButton.width = 240f;
			m_MoneyIcon.transform.localPosition = m_PricePosition[length - 1];
			if (component != null)
			{
				component.fontSize = 30;
			}
			break;
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
			m_MoneyButton.width = ((length == 6) ? 220 : ((length == 7) ? 240 : ((length <= 6) ? 200 : 240)));
			m_MoneyIcon.transform.localPosition = m_PricePosition[length - 1];
			break;
		}
	}

	/// <summary>
	/// Greys the slot out and replaces the price with a label, but pasture items apply their own
	/// rules first. Below the unlock level they show the locked view, and COW or PIG count as sold
	/// out only when every pen is full.
	/// </summary>
	public void SoldOut()
	{
		switch (m_ItemList)
		{
		case ItemList.COWPASTURE:
			// Below level 35 the pasture shows the locked view with 35 as the required level.
			if (PlayerController.GetLevel() < 35)
			{
				NextOpen(0, 35);
				return;
			}
			break;
		case ItemList.COW:
		{
			if (PlayerController.GetLevel() < 35)
			{
				NextOpen(0, 35);
				return;
			}
			// Sold out requires at least two pens under the box and no pen with free room, where
			// room is the maximum for its animal type minus the active count. Otherwise the slot
			// is rebuilt as buyable. For example, pens at 3 of 3 and 2 of 3 leave room, so SetUI
			// runs.
			bool flag = true;
			if (GameController.sInstance.m_CowPastureBox.transform.childCount < 2)
			{
				flag = false;
			}
			foreach (Transform item in GameController.sInstance.m_CowPastureBox.transform)
			{
				DomesticAnimalManager component3 = item.GetComponent<DomesticAnimalManager>();
				if (component3 != null && component3.m_AnimalMax[(int)component3.m_AnimalType] - component3.GetActiveAnimalCount() > 0)
				{
					flag = false;
				}
			}
			if (!flag)
			{
				// SetUI reaches SoldOut only for the extension items, so for COW this does not
				// recurse.
				SetUI();
				return;
			}
			break;
		}
		case ItemList.PIGPEN:
			if (PlayerController.GetLevel() < 42)
			{
				NextOpen(0, 42);
				return;
			}
			break;
		case ItemList.PIG:
		{
			if (PlayerController.GetLevel() < 42)
			{
				NextOpen(0, 42);
				return;
			}
			bool flag2 = true;
			if (GameController.sInstance.m_PigPenBox.transform.childCount < 2)
			{
				flag2 = false;
			}
			foreach (Transform item2 in GameController.sInstance.m_PigPenBox.transform)
			{
				DomesticAnimalManager component4 = item2.GetComponent<DomesticAnimalManager>();
				if (component4 != null && component4.m_AnimalMax[(int)component4.m_AnimalType] - component4.GetActiveAnimalCount() > 0)
				{
					flag2 = false;
				}
			}
			if (!flag2)
			{
				SetUI();
				return;
			}
			break;
		}
		}
		ItemListParam.InnerClass itemParam = GameController.GetItemParam(m_ItemList);
		m_MoneyButton.color = m_SoldOutPriceTagColor;
		// CATSHOP items keep their normal colour and their collider, so they stay clickable when
		// sold out.
		if (itemParam.DecoType != DecoType.CATSHOP)
		{
			m_ItemIcon.color = m_SoldOutColor;
			if (m_ExtendShopIcon != null)
			{
				m_ExtendShopIcon.color = m_SoldOutColor;
			}
			if (m_ExtendCruiseShipIcon != null)
			{
				m_ExtendCruiseShipIcon.color = m_SoldOutColor;
			}
		}
		m_MoneyIcon.gameObject.SetActive(false);
		m_SoldOutText.gameObject.SetActive(true);
		m_FourText.gameObject.SetActive(false);
		m_MoneyButton.width = 200f;
		m_SoldOutText.SetTextByKeyString("SHOP_SOLDOUT", true, string.Empty);
		// NYANKO gets a different label on a wider tag.
		if (m_ItemList == ItemList.NYANKO)
		{
			m_MoneyButton.width = 220f;
			m_SoldOutText.SetTextByKeyString("SHOP_SEARCHFOR", true, string.Empty);
		}
		m_SoldOutText.Color = m_SoldOutTextColor;
		if (itemParam.DecoType != DecoType.CATSHOP && m_BoxCollider != null)
		{
			m_BoxCollider.enabled = false;
		}
		// Removing the item from the new list before NewChack is what hides its new badge.
		PlayerController.RemoveNewShopItemList(m_ItemList);
		OptionIconAllOFF();
		NewChack();
	}

	/// <summary>
	/// Shows how many of the item the player holds instead of a price, using a yellow tag and the
	/// hold sprite, and keeps the icon clickable. CATSHOP items only hide the money icon. Width
	/// follows the count's digits: one to five give 200 and six or seven give 240, while longer
	/// counts keep the old width and icon position.
	/// </summary>
	public void Hold(int count)
	{
		ItemListParam.InnerClass itemParam = GameController.GetItemParam(m_ItemList);
		if (itemParam != null && itemParam.DecoType == DecoType.CATSHOP)
		{
			m_MoneyIcon.gameObject.SetActive(false);
			return;
		}
		Debug.LogError("count " + count);
		m_MoneyIcon.gameObject.SetActive(true);
		m_HoldIcon.SetActive(true);
		m_PriceFont.SetText(UIController.GetItemCountText(count));
		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = true;
		}
		m_MoneyButton.color = m_HoldTagColor;
		int length = count.ToString().Length;
		switch (length)
		{
		case 6:
		case 7:
			m_MoneyButton.width = 240f;
			m_MoneyIcon.transform.localPosition = m_PricePosition[length - 1];
			break;
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
			m_MoneyButton.width = 200f;
			m_MoneyIcon.transform.localPosition = m_PricePosition[length - 1];
			break;
		}
		m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName("shop_icon_5"));
		m_MoneyIcon.scale = m_HoldScale;
		OptionIconCheck(m_ItemList);
	}

	/// <summary>
	/// Shows the new badge while PlayerController lists this item as new, and hides it otherwise.
	/// </summary>
	public void NewChack()
	{
		if (PlayerController.CheckNewShopItemList(m_ItemList))
		{
			m_NewIcon.SetActive(true);
		}
		else
		{
			m_NewIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Clones the extension overlay once, parents it to this slot at z -1, and points m_ExtendShop
	/// and the collider at the clone so clicks and SetVisible act on it. The regular icon is
	/// hidden, the price is the EXTENDSHOP coin price, and shop level 4 marks it sold out.
	/// </summary>
	public void ExtendShopUISet()
	{
		if (m_ExtendShopIcon == null)
		{
			GameObject gameObject = Object.Instantiate(m_ExtendShop.gameObject);
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			m_ExtendShop = gameObject.GetComponent<ExtendShopIconManager>();
			m_ExtendShopIcon = gameObject.GetComponent<exSprite>();
		}
		m_ExtendShopIcon.color = Color.white;
		m_BoxCollider = m_ExtendShop.GetComponent<BoxCollider>();
		m_ExtendShop.UISet();
		m_ItemIcon.gameObject.SetActive(false);
		m_Price = GameController.GetCoinPrice(ItemList.EXTENDSHOP);
		m_PriceFont.SetText(m_Price.ToString());
		int shopLevel = ShopLevelController.GetShopLevel();
		if (shopLevel == 4)
		{
			SoldOut();
		}
		OptionIconAllOFF();
	}

	/// <summary>
	/// Same as ExtendShopUISet but for the cruise ship overlay. The level is compared by enum
	/// order, so SS and any later kind count as sold out.
	/// </summary>
	public void ExtendCruiseShipUISet()
	{
		if (m_ExtendCruiseShipIcon == null)
		{
			GameObject gameObject = Object.Instantiate(m_ExtendCruiseShip.gameObject);
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			m_ExtendCruiseShip = gameObject.GetComponent<ExtendCruiseShipIconManager>();
			m_ExtendCruiseShipIcon = gameObject.GetComponent<exSprite>();
		}
		m_ExtendCruiseShipIcon.color = Color.white;
		m_BoxCollider = m_ExtendCruiseShip.GetComponent<BoxCollider>();
		m_ExtendCruiseShip.UISet();
		m_ItemIcon.gameObject.SetActive(false);
		m_Price = GameController.GetCoinPrice(ItemList.CRUISESHIP_EXTEND);
		m_PriceFont.SetText(m_Price.ToString());
		CruiseShipInfo.KIND cruiseShipLevel = MapController.GetCruiseShipLevel();
		if (cruiseShipLevel >= CruiseShipInfo.KIND.SS)
		{
			SoldOut();
		}
		OptionIconAllOFF();
	}

	/// <summary>
	/// Shows the locked view: the regular icon is hidden, and the unlock panel shows the item at a
	/// smaller fit with the level required. A non-zero count adds a held-count tag like Hold, while
	/// zero hides the price button. A non-zero unlockLevel overrides the stored player unlock
	/// level.
	/// </summary>
	public void NextOpen(int count = 0, int unlockLevel = 0)
	{
		m_ItemIcon.gameObject.SetActive(false);
		if (count == 0)
		{
			m_HoldIcon.SetActive(false);
			m_MoneyButton.gameObject.SetActive(false);
		}
		else
		{
			m_HoldIcon.SetActive(true);
			m_MoneyButton.gameObject.SetActive(true);
			m_PriceFont.SetText(UIController.GetItemCountText(count));
			m_MoneyIcon.SetSprite(m_MoneyIcon.atlas, m_MoneyIcon.atlas.GetIndexByName("shop_icon_5"));
			m_MoneyIcon.scale = m_HoldScale;
			m_MoneyButton.color = m_HoldTagColor;
			int length = count.ToString().Length;
			int num = length;
			switch (num)
			{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
				// Widths match SetPriceView: six digits give 220, seven give 240 and fewer give
				// 200. Eight or more digits match no case.
				m_MoneyButton.width = ((num != 6) ? ((num == 7) ? 240 : 200) : 220);
				m_MoneyIcon.transform.localPosition = m_PricePosition[length - 1];
				break;
			}
		}
		m_UnlockObject.SetActive(true);
		// The unlock texture loads outside the state machine: it is cancelled, re-pointed and
		// loaded directly in this method.
		m_UnlockTexture.CancelLoad();
		SpriteUtility.SetItemSprite(m_UnlockTexture, m_ItemList);
		ItemListParam.InnerClass itemParam = GameController.GetItemParam(m_ItemList);
		exSprite exSprite2 = NextUnlockLevelTexture[0];
		exSprite exSprite3 = NextUnlockLevelTexture[1];
		// Three badge layouts. Fishing-level items other than SUSHISHOP show the fish badge moved
		// 150 units right, plus the star badge. SUSHISHOP and fishery boats show only the fish
		// badge, and all other items show only the star badge.
		if (itemParam.IsRequiredFishingLevel && itemParam.ObjectName != ItemList.SUSHISHOP)
		{
			exSprite2.gameObject.SetActive(true);
			exSprite2.SetSprite(exSprite2.atlas, exSprite2.atlas.GetIndexByName("fishLevel"), false);
			exSprite3.gameObject.SetActive(true);
			exSprite3.SetSprite(exSprite3.atlas, exSprite3.atlas.GetIndexByName("iconStar"), false);
			Vector3 localPosition = exSprite2.gameObject.transform.localPosition;
			localPosition = new Vector3(localPosition.x + 150f, localPosition.y, localPosition.z);
			exSprite2.gameObject.transform.localPosition = localPosition;
		}
		else if (m_ItemList == ItemList.SUSHISHOP || FisheryController.sInstance.IsFisheryBoatItem(m_ItemList))
		{
			exSprite2.gameObject.SetActive(true);
			exSprite2.SetSprite(exSprite2.atlas, exSprite2.atlas.GetIndexByName("fishLevel"), false);
			exSprite3.gameObject.SetActive(false);
		}
		else
		{
			exSprite2.gameObject.SetActive(true);
			exSprite2.SetSprite(exSprite2.atlas, exSprite2.atlas.GetIndexByName("iconStar"), false);
			exSprite3.gameObject.SetActive(false);
		}
		GameController.ColorVariationDeco(m_ItemList, m_UnlockTexture);
		m_UnlockTexture.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.REAL_LOW);
		float num2 = 0f;
		float num3 = 0f;
		num2 = ((!(m_UnlockTexture.width - m_UnlockTexture.height < 0f)) ? m_UnlockTexture.width : m_UnlockTexture.height);
		if (num2 == 0f)
		{
			num2 = 1f;
		}
		// Fits the longer side to 120 units, smaller than the 160 used by SetUI. For example, a
		// 60x30 sprite gives scale 2.
		num3 = 120f / num2;
		m_UnlockTexture.scale = new Vector2(num3, num3);
		// With no override and no fishing requirement, slot 0 shows the stored player level, or 7
		// for SUSHISHOP, or the boat's fishing level for fishery boats. With a fishing
		// requirement, slot 0 shows the fishing level and slot 1 shows unlockLevel, or the stored
		// level when that is non-zero. Otherwise slot 0 shows unlockLevel.
		if (unlockLevel == 0 && !itemParam.IsRequiredFishingLevel)
		{
			m_UnlockLevel[0].SetText(m_UnLockLevel.ToString());
			if (m_ItemList == ItemList.SUSHISHOP)
			{
				m_UnlockLevel[0].SetText(7.ToString());
			}
			else if (FisheryController.sInstance.IsFisheryBoatItem(m_ItemList))
			{
				m_UnlockLevel[0].SetText(FisheryController.sInstance.GetBoatParamByName(m_ItemList).UnlockFishingLevel.ToString());
			}
		}
		else if (itemParam.IsRequiredFishingLevel)
		{
			m_UnlockLevel[0].SetText(m_UnlockFishingLevel.ToString());
			if (unlockLevel == 0)
			{
				if (m_UnLockLevel != 0)
				{
					m_UnlockLevel[1].SetText(m_UnLockLevel.ToString());
				}
			}
			else
			{
				m_UnlockLevel[1].SetText(unlockLevel.ToString());
			}
		}
		else
		{
			m_UnlockLevel[0].SetText(unlockLevel.ToString());
		}
		OptionIconAllOFF();
	}

	/// <summary>
	/// Removes the whole slot object through Unity's Object.Destroy, which takes effect at the end
	/// of the frame.
	/// </summary>
	public void Destroy()
	{
		Object.Destroy(base.gameObject);
	}

	public void OptionIconAllOFF()
	{
		m_CatOptionIcon.SetActive(false);
		m_SoundOptionIcon.SetActive(false);
		m_TileOptionIcon.SetActive(false);
		m_CatSoundOptionIcon.SetActive(false);
		m_CatTileOptionIcon.SetActive(false);
	}

	/// <summary>
	/// Turns on at most one option icon, chosen from three item flags: cat alone, sound alone, tile
	/// alone, cat with sound, or cat with tile. Any other combination, such as no flags, sound with
	/// tile, or all three, leaves every icon off.
	/// </summary>
	public void OptionIconCheck(ItemList item)
	{
		m_CatOptionIcon.SetActive(false);
		m_SoundOptionIcon.SetActive(false);
		m_TileOptionIcon.SetActive(false);
		m_CatSoundOptionIcon.SetActive(false);
		m_CatTileOptionIcon.SetActive(false);
		if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg && !GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg && !GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag)
		{
			m_CatOptionIcon.SetActive(true);
		}
		else if (!GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg && GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg && !GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag)
		{
			m_SoundOptionIcon.SetActive(true);
		}
		else if (!GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg && !GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg && GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag)
		{
			m_TileOptionIcon.SetActive(true);
		}
		else if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg && GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg && !GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag)
		{
			m_CatSoundOptionIcon.SetActive(true);
		}
		else if (GameController.sInstance.m_ItemList.Param[(int)item].InvolvedWithCatFalg && !GameController.sInstance.m_ItemList.Param[(int)item].SoundDecoPartsFalg && GameController.sInstance.m_ItemList.Param[(int)item].TileDecoPartsFlag)
		{
			m_CatTileOptionIcon.SetActive(true);
		}
	}
}
