using System.Linq;
using UnityEngine;
using Xunit;

// Buying and building as the player does it: the shop's shelves, a purchase set down on the island
// with the assist buttons, the box, a facility built and making a product, and the save.
[Collection("Engine")]
public class ShopTests : EngineTest
{
	public ShopTests()
	{
		Player.Scene.Start("Main");
		Until(() => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Run(30);
		// The first tutorial's speech is read on.
		TapAside();
		Run(15);
	}

	public override void Dispose()
	{
		base.Dispose();
		ExtendFieldManager.m_ExtendedFieldIds.Clear();
		Property.debugMenu = false;
	}

	// A finger put down on what the camera shows at world and lifted again.
	private static void Tap(Camera camera, Vector3 world)
	{
		Vector3 screen = camera.WorldToScreenPoint(world);
		Input.SimulateTouch(screen, TouchPhase.Began);
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Run(3);
	}

	private static void Tap(Transform target)
	{
		Tap(UICamera.Get(), target.position);
	}

	// A finger put down on from, moved over to to, and lifted there.
	private static void Drag(Camera camera, Vector3 from, Vector3 to)
	{
		Vector3 start = camera.WorldToScreenPoint(from);
		Vector3 end = camera.WorldToScreenPoint(to);
		Input.SimulateTouch(start, TouchPhase.Began);
		for (int i = 1; i <= 5; i++)
		{
			Input.SimulateTouch(Vector3.Lerp(start, end, i / 5f), TouchPhase.Moved);
		}
		Input.SimulateTouch(end, TouchPhase.Ended);
		Run(8);
	}

	// The island dragged until the point is in view, and tapped there.
	private static void TapIsland(Vector3 world)
	{
		FishingTests.LookAt(world);
		Tap(Camera.main, world);
	}

	// A tap on the screen's corner, away from what the island shows, as a speech is read on.
	internal static void TapAside()
	{
		Tap(UICamera.Get(), UICamera.Get().ScreenToWorldPoint(new Vector3(10, 10, 0)));
	}

	// Drags the object being placed onto the cell, then taps the decide button.
	internal static void PlaceAt(Vector2Int cell)
	{
		ObjectManager placing = ObjectManager.m_MovingObject;
		Drag(Camera.main, placing.transform.position, MapController.sInstance.GetPositionByCoord(cell));
		Tap(AssistButtons.sInstance.m_DecideButton.transform);
	}

	// The player drags the island until the cell is in the middle of the screen.
	private static void LookAt(Vector2Int cell)
	{
		FishingTests.LookAt(MapController.sInstance.GetPositionByCoord(cell));
	}

	internal static ShopDialog OpenShop()
	{
		Tap(UIController.sInstance.transform.Find("NormalUI/ShopButton"));
		ShopDialog shop = UIController.GetDialog<ShopDialog>("DialogSHOP");
		Until(() => shop.GetState() == PanelState.OPENED);
		return shop;
	}

	// The item on the shelves of the top page or of the category page.
	private static ShopItem ShelfItem(ShopDialog shop, ItemList item, string page = "Top")
	{
		return shop.transform.Find("Shelves/" + page).GetComponentsInChildren<ShopItem>().First(i => i.ItemId == (int)item);
	}

	// Drags the shelves, from an item in view, until the item is in view (up to the rows below the
	// top one, down to those above), and taps it at its centre.
	internal static ShopItem TapItem(ShopDialog shop, ItemList item, string page = "Top")
	{
		Camera ui = UICamera.Get();
		ShopShelfController shelves = shop.transform.Find("Shelves/" + page).GetComponent<ShopShelfController>();
		for (int i = 0; i < 20; i++)
		{
			ShopItem[] items = shelves.GetComponentsInChildren<ShopItem>();
			ShopItem found = items.FirstOrDefault(s => s.ItemId == (int)item);
			Vector3 at = found == null ? Vector3.zero : ui.WorldToScreenPoint(found.transform.position);
			if (at.y > 300 && at.y < 1000)
			{
				Tap(ui, ui.ScreenToWorldPoint(at));
				Run(5);
				return found;
			}
			bool down = found == null ? shelves.FindShelfIndexByItemId((int)item) < shelves.TopShelf.m_shopShelfData.m_index : at.y >= 1000;
			Vector3 way = new Vector3(0, down ? -250 : 250, 0);
			Vector3 from = items.Select(s => ui.WorldToScreenPoint(s.transform.position)).First(p => p.y > 150 && p.y < 1000 && (p + way).y > 150 && (p + way).y < 1000);
			Drag(ui, ui.ScreenToWorldPoint(from), ui.ScreenToWorldPoint(from + way));
			Run(60);
		}
		return null;
	}

	// Taps the item on the shelf, then the shopkeeper's buy button.
	internal static void Buy(ShopDialog shop, ItemList item, string page = "Top")
	{
		TapItem(shop, item, page);
		Tap(shop.AkindoDialog.m_BuyButton.transform);
		Run(15);
	}

	// Buys the item in the shop and sets it down on the cell.
	internal static ObjectManager BuyAndPlace(ItemList item, Vector2Int cell)
	{
		LookAt(cell);
		Buy(OpenShop(), item);
		ObjectManager bought = ObjectManager.m_MovingObject;
		PlaceAt(cell);
		return bought;
	}

	// A finger held on the placed object until it is picked up, then lifted.
	private static void LongPress(ObjectManager target)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
		Input.SimulateTouch(screen, TouchPhase.Began);
		Run(30);
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Run(3);
	}

	private static ObjectManager Placed(ItemList item)
	{
		return GameController.sInstance.m_Game.GetComponentsInChildren<ObjectManager>().SingleOrDefault(o => o.m_Item == item);
	}

	private static int Cell(int x, int y)
	{
		return MapController.sInstance.GetMapGrid(x, y).m_ObjectType;
	}

	#region Shop

	[Fact]
	public void TheShopShowsTheItemsOnItsShelvesWithTheirPrices()
	{
		ShopDialog shop = OpenShop();
		ShopItem arch = ShelfItem(shop, ItemList.CIRCUSARCH);
		Assert.Equal("300", arch.transform.Find("Unlocked/Board/Price").GetComponent<TextMeshHelper>().text);
		Assert.True(arch.transform.Find("Unlocked").gameObject.activeInHierarchy);
		Assert.Equal("", m_Errors.ToString());
	}

	// The shelves' four columns are wholly on the screen: each item's icon lies within the screen's
	// width, and a house of the last column, tapped at its centre, is bought and set down.
	[Fact]
	public void EachShelfItemIsOnTheScreenAndOneOfTheLastColumnIsBoughtByATapAtItsCentre()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		LookAt(new Vector2Int(18, 11));
		ShopDialog shop = OpenShop();
		Camera ui = UICamera.Get();
		Assert.All(shop.transform.Find("Shelves/Top").GetComponentsInChildren<ShopItem>(), item =>
		{
			Bounds icon = item.transform.Find("Unlocked/Icon").GetComponent<Collider>().bounds;
			Assert.InRange(ui.WorldToScreenPoint(icon.min).x, 0f, Screen.width);
			Assert.InRange(ui.WorldToScreenPoint(icon.max).x, 0f, Screen.width);
		});
		Assert.True(ui.WorldToScreenPoint(ShelfItem(shop, ItemList.MUSHROOMHOUSE).transform.position).x > Screen.width * 3 / 4);
		Buy(shop, ItemList.MUSHROOMHOUSE);
		Assert.Equal(ItemList.MUSHROOMHOUSE, ObjectManager.m_MovingObject.m_Item);
		PlaceAt(new Vector2Int(18, 11));
		Assert.Equal(500, PlayerController.GetMoney());
		Assert.Equal((int)ItemList.MUSHROOMHOUSE, Cell(18, 11));
		Assert.Equal("", m_Errors.ToString());
	}

	// The debug build's menu opens the shop while it is open: its shelves are not built twice.
	[Fact]
	public void TheShopOpenedAgainWhileOpenShowsItsItemsOnce()
	{
		ShopDialog shop = OpenShop();
		int items = shop.transform.Find("Shelves/Top").GetComponentsInChildren<ShopItem>().Length;
		Property.debugMenu = true;
		if (Object.FindObjectOfType<DebugMenu>() == null)
		{
			new GameObject("DebugMenu").AddComponent<DebugMenu>();
		}
		GUI.Click("DebugMenu");
		Run(1);
		GUI.Click("Shop");
		Run(30);
		Assert.Equal(PanelState.OPENED, shop.GetState());
		Assert.Equal(items, shop.transform.Find("Shelves/Top").GetComponentsInChildren<ShopItem>().Length);
	}

	[Fact]
	public void ADecorationBoughtWithCoinsIsPaidForWhenItIsSetDown()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		LookAt(new Vector2Int(18, 11));
		Buy(OpenShop(), ItemList.CIRCUSARCH);
		ObjectManager arch = ObjectManager.m_MovingObject;
		Assert.Equal(ItemList.CIRCUSARCH, arch.m_Item);
		Assert.Equal(1000, PlayerController.GetMoney());

		PlaceAt(new Vector2Int(18, 11));
		Assert.Equal(700, PlayerController.GetMoney());
		Assert.True(ObjectManager.m_MovingObject == null);
		Assert.True(arch.IsFixed());
		Assert.Equal((int)ItemList.CIRCUSARCH, Cell(18, 11));
		Assert.False(AssistButtons.sInstance.gameObject.activeSelf);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void TooFewCoinsAreRefused()
	{
		PlayerController.AddMoney(100 - PlayerController.GetMoney(), true);
		ShopDialog shop = OpenShop();
		Buy(shop, ItemList.CIRCUSARCH);
		Assert.Equal(CautionDialog.CautionType.SHORTAGE_MONEY, ((CautionDialog)DialogBase.sInstance).Type);
		Assert.True(ObjectManager.m_MovingObject == null);
		Assert.Null(Placed(ItemList.CIRCUSARCH));
		Assert.Equal(100, PlayerController.GetMoney());
	}

	// The shopkeeper offers the crop the player has none of: wheat as a present, then corn for its
	// price, 3 at a time; too few coins are refused and nothing is spent.
	[Fact]
	public void TheShopkeeperOffersACropThePlayerHasRunOutOf()
	{
		PlayerController.sInstance.m_Level = PlayerController.sInstance.m_DummyLevel = 2;
		PlayerController.AddMoney(39 - PlayerController.GetMoney(), true);
		ShopDialog shop = OpenShop();
		Assert.False(shop.AkindoDialog.m_NotBuyButton.activeSelf);
		Tap(shop.AkindoDialog.m_BuyButton.transform);
		Run(15);
		Assert.Equal(3, PlayerController.GetItemCount(ItemList.WHEAT));
		Assert.Equal(39, PlayerController.GetMoney());

		shop = OpenShop();
		Assert.Equal("40", shop.AkindoDialog.m_PriceText.text);
		Tap(shop.AkindoDialog.m_BuyButton.transform);
		Run(15);
		Assert.Equal(CautionDialog.CautionType.SHORTAGE_MONEY, ((CautionDialog)DialogBase.sInstance).Type);
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.CORN));
		Assert.Equal(39, PlayerController.GetMoney());

		Tap(DialogBase.sInstance.transform.Find("OkButton"));
		Run(15);
		PlayerController.AddMoney(1, true);
		Tap(shop.AkindoDialog.m_BuyButton.transform);
		Run(15);
		Assert.Equal(3, PlayerController.GetItemCount(ItemList.CORN));
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ARodBoughtInTheShopIsShownInItsDialogAndOfferedToEquip()
	{
		FishingController.sInstance.UnlockFishing();
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		ShopDialog shop = OpenShop();
		TapItem(shop, ItemList.FISHINGROD);
		Tap(shop.transform.Find("FishingShopSpeech/Info/FishingBuyButton"));
		GetFishingRodDialog got = UIController.GetDialog<GetFishingRodDialog>("DialogGetFishingRod");
		Until(() => got.GetState() == PanelState.OPENED);
		Assert.Equal(SpriteUtility.GetItemTextureName(ItemList.FISHINGROD), got.transform.Find("Item").GetComponent<exSprite>().textureName);
		Assert.True(FishingController.GetRodBuyStatus("FISHINGROD"));
		Assert.Equal(500, PlayerController.GetMoney());

		Tap(got.transform.Find("CloseButton"));
		Until(() => !got.gameObject.activeSelf && shop.transform.Find("FishingEquipSpeech").gameObject.activeSelf);
		Tap(shop.transform.Find("FishingEquipSpeech/Info/FishingEquipButton"));
		Assert.Equal(ItemList.FISHINGROD, FishingController.GetEquipRod());
		Until(() => !shop.gameObject.activeSelf);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ACatIsBoughtFromItsShelfAndComesDownOnTheIsland()
	{
		int cats = PlayerController.GetAllCatCount();
		PlayerController.AddMoney(GameController.GetCoinPrice(ItemList.NYANKO) - PlayerController.GetMoney(), true);
		Buy(OpenShop(), ItemList.NYANKO);
		Assert.Equal(0, PlayerController.GetMoney());
		Run(300, () => PlayerController.GetAllCatCount() > cats);
		Assert.Equal(cats + 1, PlayerController.GetAllCatCount());
		Assert.Equal("", m_Errors.ToString());
	}

	// The shop reopened after a cat's purchase shows its shelves where they were left; the rows
	// above them are dragged back into view and the florist on the top row is bought.
	[Fact]
	public void TheShopReopenedAfterACatsPurchaseIsDraggedBackToTheFlorist()
	{
		PlayerController.AddExperience(200);
		PlayerController.AddMoney(GameController.GetCoinPrice(ItemList.NYANKO) + GameController.GetCoinPrice(ItemList.FLORIST) - PlayerController.GetMoney(), true);
		Buy(OpenShop(), ItemList.NYANKO);
		Run(300, () => PlayerController.GetFreeCatCount() > 0);
		Buy(OpenShop(), ItemList.FLORIST);
		Assert.Equal(ItemList.FLORIST, ObjectManager.m_MovingObject.m_Item);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void AChickenCoopAndAChickenAreBoughtFromTheAnimalShelf()
	{
		PlayerController.AddExperience(100);
		PlayerController.AddMoney(560 - PlayerController.GetMoney(), true);
		int chickens = ActiveChickens();
		ObjectManager coop = BuyAndPlace(ItemList.CHICKENCOOP, new Vector2Int(17, 6));
		Assert.True(coop.IsFixed());
		Assert.Equal(60, PlayerController.GetMoney());

		Buy(OpenShop(), ItemList.CHICKEN);
		Assert.Equal(0, PlayerController.GetMoney());
		Until(() => ActiveChickens() == chickens + 1);
		Assert.Equal("", m_Errors.ToString());
	}

	private static int ActiveChickens()
	{
		return GameController.sInstance.m_ChickenCoopBox.GetComponentsInChildren<DomesticAnimalManager>().Sum(c => c.GetActiveAnimalCount());
	}

	[Fact]
	public void AnAxeIsBoughtWithRubiesAndTooFewRubiesAreRefused()
	{
		PlayerController.AddExperience(350);
		GameServer.UserRecord user = m_Server.State.FindById(PlayerController.GetUserId());
		user.gold = 5;
		ShopDialog shop = OpenShop();
		Buy(shop, ItemList.AX);
		Until(() => PlayerController.GetItemCount(ItemList.AX) == 1);
		Assert.Equal(2, user.gold);

		shop = OpenShop();
		Buy(shop, ItemList.AX);
		Run(60);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.AX));
		Assert.Equal(2, user.gold);
	}

	[Fact]
	public void TheAxesBuyPanelShowsItsRubyPrice()
	{
		PlayerController.AddExperience(350);
		ShopDialog shop = OpenShop();
		TapItem(shop, ItemList.AX);
		Assert.Equal("3", shop.AkindoDialog.m_PriceText.text);
		Assert.Equal("IconAtlasRuby", shop.AkindoDialog.m_PriceIcon.textureName);
	}

	// The axe tutorial of a new player: the axe and the pickaxe are bought from the shelves it
	// points at, its tree, which the player's cat can cut on its opened cell, is tapped, then its
	// rock, and the tutorial ends.
	[Fact]
	public void TheAxeTutorialIsFinishedByTapsOnItsTreeAndRock()
	{
		PlayerController.AddExperience(350);
		m_Server.State.FindById(PlayerController.GetUserId()).gold = 6;
		System.Func<string> step = () => Tutorial_Ax.GetStateName(TutorialController.GetRunningTutorial("Ax").Progress);
		// The speeches (the tutorials before it too) are tapped away.
		Until(() => { TapAside(); return TutorialController.GetRunningTutorial("Ax") != null && step() == "SHOP_AX0"; });
		ShopDialog shop = OpenShop();
		Buy(shop, ItemList.AX);
		Until(() => step() == "CUT_TREE");
		ObjectManager tree = TutorialUtility.GetObjectOnCoord(Tutorial_Ax.TreeCoord);
		Assert.True(tree.GetComponent<Collider>().enabled);
		TapIsland(tree.transform.position);
		Until(() => { TapAside(); return step() == "SHOP_PICKAX0"; });

		shop = OpenShop();
		Buy(shop, ItemList.PICKAX);
		Until(() => step() == "BREAK_ROCK");
		// The cat comes back free from the tree: a rock takes no pickaxe while no cat is free.
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		TapIsland(TutorialUtility.GetObjectOnCoord(Tutorial_Ax.RockCoord).transform.position);
		Until(() => { TapAside(); return TutorialController.IsTutorialEnd("Ax"); });
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ABoatIsBoughtFromTheFisheryShelfThroughItsSpeech()
	{
		// The harbour is mended from fishing's level; the speeches of the tutorials it starts are read.
		PlayerController.sInstance.m_Level = FishingController.sInstance.m_TutorialParam.UnlockLevel;
		Until(() => { TapAside(); return TutorialController.GetRunningTutorial("LetsFishing") != null
			&& Tutorial_LetsFishing.GetStateName(TutorialController.GetRunningTutorial("LetsFishing").Progress) == "TAP_BROKEN_POINT"; });
		FishingTests.RepairHarbour();
		PlayerController.AddMoney(5000 - PlayerController.GetMoney(), true);
		ShopDialog shop = OpenShop();
		TapItem(shop, ItemList.FISHERYBOAT);
		Tap(shop.transform.Find("FisheryBoatShopSpeech/Purchase/FisheryBoatBuyButton"));
		Run(15);
		Assert.True(FisheryController.GetBoatBuyStatus("FISHERYBOAT"));
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.False(shop.transform.Find("FisheryBoatShopSpeech").gameObject.activeSelf);
		Assert.Equal("", m_Errors.ToString());
	}

	// The shop building its tutorial points at is on the building shelf.
	[Fact]
	public void TheAccessoryShopIsBoughtFromTheBuildingShelf()
	{
		PlayerController.AddExperience(100);
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		CatController.PurchaseNewCat();
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		ObjectManager shop = BuyAndPlace(ItemList.ACCESSORYSHOP, new Vector2Int(18, 11));
		Assert.True(shop.IsFixed());
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.Equal((int)ItemList.ACCESSORYSHOP, Cell(18, 11));
		Assert.Equal("", m_Errors.ToString());
	}

	// From level 10 the last row previews the items still locked. Resting at the top of the view,
	// it takes the drag back to the first row, also when the shop is reopened there.
	[Fact]
	public void TheShelvesAreDraggedBackFromTheLockedLastRow()
	{
		PlayerController.sInstance.m_Level = PlayerController.sInstance.m_DummyLevel = 10;
		ShopDialog shop = OpenShop();
		ShopShelfController shelves = shop.transform.Find("Shelves/Top").GetComponent<ShopShelfController>();
		System.Func<bool> lockedRowAtTop = () => shelves.GetComponentsInChildren<ShopShelf>().Any(s => Mathf.Abs(s.transform.localPosition.y) < 20 && s.m_shopShelfData.m_itemDataList.All(d => d.m_displayType == ShopItem.DisplayType.SHOP_LOCKED));
		System.Func<bool> firstRowAtTop = () => shelves.TopShelf.m_shopShelfData.m_index == 0 && Mathf.Abs(shelves.TopShelf.transform.localPosition.y) < 20;
		DragShelves(shelves, 250, lockedRowAtTop);
		DragShelves(shelves, -250, firstRowAtTop);
		DragShelves(shelves, 250, lockedRowAtTop);
		Tap(shop.transform.Find("CloseButton"));
		Until(() => !shop.gameObject.activeSelf);
		shop = OpenShop();
		Assert.True(lockedRowAtTop());
		DragShelves(shelves, -250, firstRowAtTop);
	}

	// The shelves dragged by way from an item shown, until done holds.
	private static void DragShelves(ShopShelfController shelves, float way, System.Func<bool> done)
	{
		Camera ui = UICamera.Get();
		for (int i = 0; i < 20 && !done(); i++)
		{
			Vector3 from = shelves.GetComponentsInChildren<ShopItem>().Select(s => ui.WorldToScreenPoint(s.transform.position)).First(p => p.y > 150 && p.y < 1000 && p.y + way > 150 && p.y + way < 1000);
			from.x = Mathf.Clamp(from.x, 30, Screen.width - 30);
			Drag(ui, ui.ScreenToWorldPoint(from), ui.ScreenToWorldPoint(from + new Vector3(0, way, 0)));
			Run(60);
		}
		Assert.True(done());
	}

	// The shop's background takes the touches between its icons: a tap where the account button
	// lies beneath opens nothing, and a drag begun between two rows scrolls the shelves by the
	// finger's way.
	[Fact]
	public void TheShopTakesTapsAndDragsBetweenItsIcons()
	{
		ShopDialog shop = OpenShop();
		Camera ui = UICamera.Get();
		Tap(ui, UIController.sInstance.transform.Find("NormalUI/AccountButton").position);
		Run(30);
		Assert.True(Singleton<DialogManager>.I.ForefrontPanel == shop);

		Transform item = shop.transform.Find("Shelves/Top").GetComponentsInChildren<ShopItem>().First(i => ui.WorldToScreenPoint(i.transform.position).y < 600).transform;
		float y = ui.WorldToScreenPoint(item.position).y;
		Vector3 from = new Vector3(80, 580, 0);
		Input.SimulateTouch(from, TouchPhase.Began);
		for (int i = 1; i <= 5; i++)
		{
			Input.SimulateTouch(from + new Vector3(0, 50 * i, 0), TouchPhase.Moved);
		}
		Run(6);
		Assert.InRange(ui.WorldToScreenPoint(item.position).y - y, 245f, 255f);
		Input.SimulateTouch(from + new Vector3(0, 250, 0), TouchPhase.Ended);
		Run(60);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ATreeIsBoughtFromItsShelfAndPlanted()
	{
		PlayerController.AddExperience(10);
		PlayerController.AddMoney(300 - PlayerController.GetMoney(), true);
		ObjectManager tree = BuyAndPlace(ItemList.BANANATREE, new Vector2Int(18, 11));
		Assert.True(tree.IsFixed());
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.Equal((int)ItemList.BANANATREE, Cell(18, 11));
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void TwoDecorationsAreBoughtFromTheDecorationShelfForTheirPrices()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		BuyAndPlace(ItemList.TIRERED, new Vector2Int(18, 11));
		Assert.Equal(500, PlayerController.GetMoney());
		BuyAndPlace(ItemList.WOODHOUSE, new Vector2Int(17, 7));
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.NotNull(Placed(ItemList.TIRERED));
		Assert.True(Placed(ItemList.WOODHOUSE).IsFixed());
		Assert.Equal("", m_Errors.ToString());
	}

	// A new player goes through the first tutorial alone, by taps on what its arrows point at: the
	// shop button, the bakery on its shelf and the shopkeeper's buy button; the bakery is set down
	// for the player's cat to build, and the finished tutorial does not start again.
	[Fact]
	public void ANewPlayerGoesThroughTheBakeryTutorialByTaps()
	{
		TutorialBase bakery = TutorialController.GetRunningTutorial("Bakery");
		Assert.Equal("SHOP0", Tutorial_Bakery.GetStateName(bakery.Progress));
		Assert.Null(TutorialController.GetRunningTutorial("LetsFishing"));
		Assert.Equal(1, PlayerController.GetFreeCatCount());
		LookAt(new Vector2Int(18, 11));
		Tap(bakery.line.UIArrow.transform);
		ShopDialog shop = UIController.GetDialog<ShopDialog>("DialogSHOP");
		Until(() => shop.GetState() == PanelState.OPENED);
		Assert.Equal("SHOP1", Tutorial_Bakery.GetStateName(bakery.Progress));
		Until(() => bakery.line.UIArrow != null && bakery.line.UIArrow.activeSelf);
		Tap(bakery.line.UIArrow.transform);
		Run(5);
		Tap(bakery.line.UIArrow.transform);
		Run(15);
		Assert.Equal("WAIT_PURCHASE", Tutorial_Bakery.GetStateName(bakery.Progress));
		PlaceAt(new Vector2Int(18, 11));
		Assert.True(TutorialController.IsTutorialEnd("Bakery"));
		Assert.NotNull(Placed(ItemList.BAKERY));
		Run(30);
		Assert.Equal(0, PlayerController.GetFreeCatCount());
		Engine.Quit();
		Engine.Reset();
		Player.Scene.Start("Main");
		Until(() => PlayerController.sInstance != null && SaveDataManager.GetLoadFinishFlag());
		Assert.Null(TutorialController.GetRunningTutorial("Bakery"));
		Assert.Equal("", m_Errors.ToString());
	}

	// The bread tutorial that follows it: the meter of the bakery being built and, once the bakery
	// has opened, its panel are closed by a tap beside them; the wheat is harvested where the arrow
	// shows; the bread queued and the panel closed, the tutorial ends and the banana tree's runs.
	[Fact]
	public void TheBreadTutorialEndsWhenTheBakerysPanelIsTappedAway()
	{
		Buy(OpenShop(), ItemList.BAKERY);
		PlaceAt(new Vector2Int(18, 11));
		TutorialBase bread = TutorialController.GetRunningTutorial("CreateBread");
		System.Func<string> step = () => Tutorial_CreateBread.GetStateName(bread.Progress);
		Vector3 bakery = Placed(ItemList.BAKERY).transform.position;
		Vector3 beside = bakery + new Vector3(0, -3, 0);
		GameCamera.InstantMove(bakery);
		Tap(Camera.main, bakery);
		Assert.True(GrowMeter.sInstance.gameObject.activeSelf);
		Tap(Camera.main, beside);
		Assert.False(GrowMeter.sInstance.gameObject.activeSelf);

		// The bakery built, the arrow shows a ripe field: the field is tapped and its sickle dragged
		// over it, until the new player has the wheat for the bread.
		Property.debugMenu = true;
		GameController.sInstance.m_DeltaTime += 600 * 10000000L;
		Until(() => { TapAside(); return step() == "HARVEST"; });
		for (int i = 0; i < 4 && step() == "HARVEST"; i++)
		{
			Run(30);
			FieldManager field = GameController.sInstance.m_FieldBox.GetComponentsInChildren<FieldManager>().First(f => f.transform.position == bread.line.GameArrow.transform.position);
			Tap(Camera.main, field.transform.position);
			FarmTests.Drag(FarmTests.PopUpIcon("HARVEST"), field);
		}
		Assert.Equal("WAIT_OPEN_POPUP", step());
		Assert.Equal(4, PlayerController.GetItemCount(ItemList.WHEAT));
		Run(60);
		Tap(Camera.main, bakery);
		Run(300, () => TouchController.m_TouchableFlag);
		// The bakery's opening has brought level 2, whose banana tree tutorial speaks first; then
		// its level up shows and is closed.
		for (int i = 0; i < 10 && step() != "MSG2"; i++)
		{
			if (DialogBase.sInstance is LevelUpDialog)
				Tap(DialogBase.sInstance.transform.Find("OkButton"));
			else
				Tap(Camera.main, bakery);
		}
		Assert.Equal("MSG2", step());
		TapAside();
		Tap(UIController.sInstance.transform.Find("FacilityPanel/Button_0"));
		Assert.Equal("FACILITY1", step());
		Tap(Camera.main, beside);
		Assert.False(UIController.IsOpenProcessingFacilityUI());
		Until(() => { TapAside(); return TutorialController.IsTutorialEnd("CreateBread"); });
		Assert.NotNull(TutorialController.GetRunningTutorial("Banana"));
		Assert.Equal("", m_Errors.ToString());
	}

	#endregion

	#region Placing

	[Fact]
	public void AnObjectIsNotSetDownOnATakenCellAndACancelledPurchaseCostsNothing()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		LookAt(new Vector2Int(12, 8));
		Buy(OpenShop(), ItemList.CIRCUSARCH);
		// The chicken coop stands there.
		PlaceAt(new Vector2Int(12, 8));
		ObjectManager arch = ObjectManager.m_MovingObject;
		Assert.NotNull(arch);
		Assert.Equal((int)ItemList.CHICKENCOOP, Cell(12, 8));
		// The caution rises over the arch.
		Vector3 caution = Object.FindObjectOfType<FieldCautionText>().transform.position;
		Assert.Equal(arch.transform.position.x, caution.x);
		Assert.InRange(caution.y, arch.transform.position.y + 0.01f, arch.transform.position.y + 3);

		Tap(AssistButtons.sInstance.m_CancelButton.transform);
		Run(15);
		Assert.True(ObjectManager.m_MovingObject == null);
		Assert.Equal(1000, PlayerController.GetMoney());
		Assert.Equal(PanelState.OPENED, UIController.GetDialog<ShopDialog>("DialogSHOP").GetState());
		Assert.Equal("", m_Errors.ToString());
	}

	// The shop does not open over an object being placed; set down, it is paid for.
	[Fact]
	public void TheShopDoesNotOpenOverAnObjectBeingPlaced()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		LookAt(new Vector2Int(18, 11));
		Buy(OpenShop(), ItemList.CIRCUSARCH);
		ObjectManager arch = ObjectManager.m_MovingObject;
		Tap(UIController.sInstance.transform.Find("NormalUI/ShopButton"));
		Run(30);
		Assert.False(UIController.GetDialog<ShopDialog>("DialogSHOP").gameObject.activeSelf);
		Assert.True(ObjectManager.m_MovingObject == arch);

		PlaceAt(new Vector2Int(18, 11));
		Assert.Equal(700, PlayerController.GetMoney());
		Assert.True(Placed(ItemList.CIRCUSARCH).IsFixed());
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void APlacedObjectIsPickedUpAndMovedForFree()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		ObjectManager arch = BuyAndPlace(ItemList.CIRCUSARCH, new Vector2Int(18, 11));
		LongPress(arch);
		Assert.True(ObjectManager.m_MovingObject == arch);
		Assert.Equal(-1, Cell(18, 11));
		Assert.True(AssistButtons.sInstance.m_InBoxButton.activeSelf);

		PlaceAt(new Vector2Int(19, 10));
		Assert.Equal(-1, Cell(18, 11));
		Assert.Equal((int)ItemList.CIRCUSARCH, Cell(19, 10));
		Assert.Equal(700, PlayerController.GetMoney());
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void AStoredObjectGoesIntoTheBoxAndComesBackOutOfItThroughTheShop()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		ObjectManager arch = BuyAndPlace(ItemList.CIRCUSARCH, new Vector2Int(18, 11));
		LongPress(arch);
		Tap(AssistButtons.sInstance.m_InBoxButton.transform);
		Run(3);
		Assert.True(arch == null);
		Assert.Equal(-1, Cell(18, 11));
		Assert.Equal(1, PlayerController.GetCountInBox(ItemList.CIRCUSARCH));

		// The box's shelf: the stored arch is set down again, for nothing.
		ShopDialog shop = OpenShop();
		Tap(shop.transform.Find("HeaderTop/BoxSign"));
		Run(30);
		Buy(shop, ItemList.CIRCUSARCH, "Category");
		PlaceAt(new Vector2Int(19, 10));
		Assert.Equal((int)ItemList.CIRCUSARCH, Cell(19, 10));
		Assert.Equal(0, PlayerController.GetCountInBox(ItemList.CIRCUSARCH));
		Assert.Equal(700, PlayerController.GetMoney());

		// Put away again, the arch brings the shop back on the box's shelf; its back button leads to
		// the shelves, where a tyre is bought, and the shop reopens on the shelves.
		LongPress(Placed(ItemList.CIRCUSARCH));
		Tap(AssistButtons.sInstance.m_InBoxButton.transform);
		shop = OpenShop();
		Assert.True(shop.transform.Find("HeaderCategory").gameObject.activeSelf);
		Tap(shop.transform.Find("HeaderCategory/BackButton"));
		Run(30);
		Buy(shop, ItemList.TIRERED);
		PlaceAt(new Vector2Int(19, 10));
		Assert.Equal(200, PlayerController.GetMoney());
		shop = OpenShop();
		Assert.True(shop.transform.Find("HeaderTop").gameObject.activeSelf);
		Assert.Equal("", m_Errors.ToString());
	}

	// The island panned, then pinched, while an object is placed: the placing buttons keep under
	// the object, and its decide button sets it down where it stands.
	[Fact]
	public void AfterAPanAndAPinchWhilePlacingTheDecideButtonIsUnderTheObjectAndSetsItDown()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		LookAt(new Vector2Int(18, 11));
		Buy(OpenShop(), ItemList.CIRCUSARCH);
		ObjectManager arch = ObjectManager.m_MovingObject;
		Vector2Int cell = arch.m_Coord;
		Camera ui = UICamera.Get();
		System.Func<Vector3> archOnScreen = () => Camera.main.WorldToScreenPoint(arch.transform.position);
		System.Func<Vector3> decideBelow = () => ui.WorldToScreenPoint(AssistButtons.sInstance.m_DecideButton.transform.position) - archOnScreen();
		Vector3 at = archOnScreen();
		Vector3 below = decideBelow();
		Vector3 from = new Vector3(Screen.width / 2, Screen.height * 3 / 4, 0);
		Drag(ui, ui.ScreenToWorldPoint(from), ui.ScreenToWorldPoint(from + new Vector3(100, -100, 0)));
		Assert.InRange((archOnScreen() - at - new Vector3(100, -100, 0)).magnitude, 0f, 1f);
		Assert.InRange((decideBelow() - below).magnitude, 0f, 1f);

		below = decideBelow();
		float size = Camera.main.orthographicSize;
		UITests.Pinch(100, 400);
		// Across, the button stands as before; below, at the same way on the island.
		Vector2 after = decideBelow();
		Assert.InRange((after - new Vector2(below.x, below.y * size / Camera.main.orthographicSize)).magnitude, 0f, 1f);

		Tap(AssistButtons.sInstance.m_DecideButton.transform);
		Assert.True(arch.IsFixed());
		Assert.Equal((int)ItemList.CIRCUSARCH, Cell(cell.x, cell.y));
		Assert.Equal(700, PlayerController.GetMoney());
		Assert.Equal("", m_Errors.ToString());
	}

	// The broken bridge stands in front of an object dragged over it: a finger on the object still
	// drags it off, and it is set down there.
	[Fact]
	public void AnObjectPlacedOverTheBrokenBridgeIsDraggedOffItByAFingerOnIt()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		LookAt(new Vector2Int(15, 13));
		Buy(OpenShop(), ItemList.TIRERED);
		ObjectManager tire = ObjectManager.m_MovingObject;
		Drag(Camera.main, tire.transform.position, MapController.sInstance.GetPositionByCoord(new Vector2Int(15, 13)));
		Assert.Equal(new Vector2Int(15, 13), tire.m_Coord);

		PlaceAt(new Vector2Int(18, 11));
		Assert.True(tire.IsFixed());
		Assert.Equal((int)ItemList.TIRERED, Cell(18, 11));
		Assert.Equal("", m_Errors.ToString());
	}

	#endregion
}
