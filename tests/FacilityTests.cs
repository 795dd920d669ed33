using System.Linq;
using UnityEngine;
using Xunit;

// The processing facilities as the player meets them: a bakery bought in the shop and set down is
// built by a cat over its time and opened with a tap; its panel queues bread from wheat, a cat
// makes it over its time, and a tap collects it.
[Collection("Engine")]
public class FacilityTests : EngineTest
{
	public FacilityTests()
	{
		TutorialsDone.Mark();
		Player.Scene.Start("Main");
		Until(() => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Run(30);
		CloseDialogs();
		// The shop button shows from level 2.
		PlayerController.AddExperience(10);
		// The new player's cat is sent away: each test buys the cat it watches.
		CatController.DebugRemoveNeetCat();
		Run(1);
	}

	// A finger put down on what the camera shows at world and lifted again.
	private static void Tap(Camera camera, Vector3 world)
	{
		Vector3 screen = camera.WorldToScreenPoint(world);
		Input.SimulateTouch(screen, TouchPhase.Began);
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Run(5);
	}

	private static void TapUI(Transform target)
	{
		Tap(UICamera.Get(), target.position);
	}

	// The player reads the dialogs in front (and a level up coming as the touches come back) and
	// closes them with their OK buttons.
	private static void CloseDialogs()
	{
		Run(2);
		for (int i = 0; i < 20 && DialogBase.sInstance != null; i++)
		{
			TapUI(DialogBase.sInstance.transform.Find("OkButton"));
			Run(15);
		}
		Assert.Null(DialogBase.sInstance);
	}

	// Time passes on the island: the debug menu's button puts the game's clock forward.
	internal static void TimePasses(string button)
	{
		Property.debugMenu = true;
		if (UnityEngine.Object.FindObjectOfType<DebugMenu>() == null)
		{
			new GameObject("DebugMenu").AddComponent<DebugMenu>();
		}
		GUI.Click("DebugMenu");
		Run(1);
		GUI.Click(button);
		Run(5);
	}

	private static Character BuyACat()
	{
		Character cat = CatController.PurchaseNewCat();
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		return cat;
	}

	// The bakery is bought in the shop and set down on the cell.
	private static ProcessingFacilityManager BuyBakery(Vector2Int cell)
	{
		return BuyFacility(ItemList.BAKERY, cell);
	}

	internal static ProcessingFacilityManager BuyFacility(ItemList facility, Vector2Int cell)
	{
		FishingTests.LookAt(MapController.sInstance.GetPositionByCoord(cell));
		TapUI(UIController.sInstance.transform.Find("NormalUI/ShopButton"));
		ShopDialog shop = UIController.GetDialog<ShopDialog>("DialogSHOP");
		Until(() => shop.GetState() == PanelState.OPENED);
		ShopTests.TapItem(shop, facility);
		TapUI(shop.AkindoDialog.m_BuyButton.transform);
		Run(15);
		ObjectManager bought = ObjectManager.m_MovingObject;
		Vector3 from = Camera.main.WorldToScreenPoint(bought.transform.position);
		Vector3 to = Camera.main.WorldToScreenPoint(MapController.sInstance.GetPositionByCoord(cell));
		Input.SimulateTouch(from, TouchPhase.Began);
		for (int i = 1; i <= 5; i++)
		{
			Input.SimulateTouch(Vector3.Lerp(from, to, i / 5f), TouchPhase.Moved);
		}
		Input.SimulateTouch(to, TouchPhase.Ended);
		Run(8);
		TapUI(AssistButtons.sInstance.m_DecideButton.transform);
		Run(3);
		return bought.GetComponent<ProcessingFacilityManager>();
	}

	private static void TapFacility(ProcessingFacilityManager facility)
	{
		Tap(Camera.main, facility.transform.position);
	}

	// Built over its time, then opened with a tap.
	private static ProcessingFacilityManager OpenBakery()
	{
		ProcessingFacilityManager bakery = BuyBakery(new Vector2Int(18, 11));
		TimePasses("+10m");
		TapFacility(bakery);
		Run(300, () => bakery.IsOpening && TouchController.m_TouchableFlag);
		CloseDialogs();
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		return bakery;
	}

	private static Transform PanelButton(int index)
	{
		return UIController.sInstance.transform.Find("FacilityPanel/Button_" + index);
	}

	[Fact]
	public void ABoughtBakeryIsBuiltByACatOverItsTimeAndOpenedWithATap()
	{
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		Character cat = BuyACat();
		ProcessingFacilityManager bakery = BuyBakery(new Vector2Int(18, 11));
		Assert.Equal(500, PlayerController.GetMoney());
		Assert.Equal((int)ItemList.BAKERY, MapController.sInstance.GetMapGrid(18, 11).m_ObjectType);
		Assert.True(bakery.IsBuilding);
		Assert.True(bakery.transform.Find("BuildingCover").gameObject.activeSelf);
		Run(30);
		Assert.Equal(CharacterState.Build, cat.State);

		// Not yet built after a minute.
		TimePasses("+1m");
		Assert.True(bakery.IsBuilding);
		TimePasses("+10m");
		Assert.False(bakery.IsBuilding);
		Assert.True(bakery.GetBuildingCompletionFlag());
		Run(600, () => cat.State == CharacterState.Walk);
		Assert.Equal(1, PlayerController.GetFreeCatCount());

		// The opening: ten times the bakery's experience.
		TapFacility(bakery);
		Assert.Equal(2, PlayerController.GetLevel());
		Assert.Equal(10, PlayerController.GetExperience());
		Run(300, () => TouchController.m_TouchableFlag);
		Assert.True(bakery.IsOpening);
		Assert.False(bakery.transform.Find("BuildingCover").gameObject.activeSelf);
		Assert.Equal("", m_Errors.ToString());
	}

	// The opening's experience shows on the gauge, and the level it reaches opens the level up
	// once the ceremony is over.
	[Fact]
	public void TheOpeningsExperienceShowsOnTheGaugeAndTheLevelItReachesOpensTheLevelUp()
	{
		PlayerController player = PlayerController.sInstance;
		player.m_DummyLevel = 2;
		player.m_Experience = player.m_DummyExperience = 25;
		PlayerController.AddMoney(1000, true);
		BuyACat();
		ProcessingFacilityManager bakery = BuyBakery(new Vector2Int(18, 11));
		TimePasses("+10m");
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		TapFacility(bakery);
		Assert.True(Run(600, () => DialogBase.sInstance is LevelUpDialog));
		Transform gauge = UIController.sInstance.transform.Find("ExperienceGauge");
		Assert.Equal("3", gauge.Find("LevelText").GetComponent<TextMeshHelper>().text);
		Assert.Equal(5f / 60, gauge.Find("Bar").GetComponent<exSprite>().scale.x);
	}

	// The florist's rose bouquet takes the three roses drawn from those the player holds; the
	// white bouquet, short of its violet, is refused with its tulip and pansy kept.
	[Fact]
	public void AFloristMakesItsGoodsFromTheFlowersDrawnForThem()
	{
		PlayerController.AddExperience(200);
		PlayerController.AddMoney(2000 - PlayerController.GetMoney(), true);
		Character cat = BuyACat();
		ProcessingFacilityManager florist = BuyFacility(ItemList.FLORIST, new Vector2Int(18, 11));
		Assert.Equal(0, PlayerController.GetMoney());
		TimePasses("+10m");
		TapFacility(florist);
		Run(300, () => florist.IsOpening && TouchController.m_TouchableFlag);
		CloseDialogs();
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		PlayerController.AddItemCount(ItemList.FLORISTROSERED, 2);
		PlayerController.AddItemCount(ItemList.FLORISTROSEPINK, 1);
		PlayerController.AddItemCount(ItemList.FLORISTTULIPWHITE, 1);
		PlayerController.AddItemCount(ItemList.FLORISTPANSYWHITE, 1);
		// The stock shutter, its item table read, shows the flowers held with the panel.
		Run(2500);

		TapFacility(florist);
		Assert.Equal("×2", ShutterCount("FLORISTROSERED"));
		Assert.Equal("×1", ShutterCount("FLORISTPANSYWHITE"));
		Assert.True(UIController.sInstance.transform.Find("Shutter/Normal/Items/FLORISTTULIPWHITE").gameObject.activeSelf);
		TapUI(PanelButton(0));
		Assert.Empty(florist.GetWaitItemList());
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.FLORISTTULIPWHITE) + PlayerController.GetItemCount(ItemList.FLORISTPANSYWHITE));
		TapUI(PanelButton(1));
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.FLORISTROSERED) + PlayerController.GetItemCount(ItemList.FLORISTROSEPINK));
		Assert.Equal(new[] { ItemList.FLORISTROSEBOUQUET }, florist.GetWaitItemList().ToArray());
		TimePasses("+10m");
		Run(600, () => cat.State == CharacterState.Walk);
		TapFacility(florist);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.FLORISTROSEBOUQUET));
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void BreadIsMadeFromWheatByACatAndCollectedWithItsExperience()
	{
		PlayerController.AddMoney(1000, true);
		Character cat = BuyACat();
		ProcessingFacilityManager bakery = OpenBakery();
		PlayerController.AddItemCount(ItemList.WHEAT, 5);

		TapFacility(bakery);
		Assert.True(UIController.IsOpenProcessingFacilityUI());
		TapUI(PanelButton(0));
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.WHEAT));
		Assert.Equal(new[] { ItemList.BREAD }, bakery.GetWaitItemList().ToArray());
		Run(30);
		Assert.Equal(CharacterState.Facility, cat.State);

		TimePasses("+10m");
		Assert.False(bakery.IsBaking);
		Assert.Equal(new[] { ItemList.BREAD }, bakery.GetCompletionItemList().ToArray());
		Assert.False(UIController.IsOpenProcessingFacilityUI());
		Run(600, () => cat.State == CharacterState.Walk);
		Assert.Equal(1, PlayerController.GetFreeCatCount());

		int experience = PlayerController.GetExperience();
		TapFacility(bakery);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.BREAD));
		Assert.Empty(bakery.GetCompletionItemList());
		Assert.Equal(experience + 2, PlayerController.GetExperience());

		// Opened again, the panel's queue no longer shows the bread made while it was shut.
		TapFacility(bakery);
		Assert.True(UIController.IsOpenProcessingFacilityUI());
		Assert.False(UIController.sInstance.transform.Find("FacilityPanel/Frame_0/Icon").gameObject.activeSelf);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void TheQueueTakesAsManyAsItsSlotsAndTheTimeAwayCountsForAllOfThem()
	{
		PlayerController.AddMoney(1000, true);
		BuyACat();
		ProcessingFacilityManager bakery = OpenBakery();
		PlayerController.AddItemCount(ItemList.WHEAT, 9);

		// Two slots: the third bread is refused and keeps its wheat.
		TapFacility(bakery);
		TapUI(PanelButton(0));
		TapUI(PanelButton(0));
		TapUI(PanelButton(0));
		Assert.Equal(new[] { ItemList.BREAD, ItemList.BREAD }, bakery.GetWaitItemList().ToArray());
		Assert.Equal(3, PlayerController.GetItemCount(ItemList.WHEAT));

		// Time passed away from the island counts for the whole queue: the second bread counts
		// from when the first was done, not from when the first was seen done.
		TimePasses("+10m");
		Assert.Equal(2, bakery.GetCompletionItemList().Count);
		Assert.False(bakery.IsBaking);

		// One a tap.
		TapFacility(bakery);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.BREAD));
		TapFacility(bakery);
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.BREAD));
		Assert.Equal("", m_Errors.ToString());
	}

	// The count shown in the stock shutter's box of an item.
	private static string ShutterCount(string item)
	{
		return UIController.sInstance.transform.Find("Shutter/Normal/Items/" + item).GetComponent<ShutterNormalBoxManager>().m_ItemCountText.text;
	}

	// Whether any part of the stock shutter is drawn on the screen.
	private static bool ShutterOnScreen()
	{
		Rect screen = new Rect(0, 0, Screen.width, Screen.height);
		return ShutterParentManager.sInstance.GetComponentsInChildren<Renderer>()
			.Any(r => r.enabled && screen.Contains(UICamera.Get().WorldToScreenPoint(r.transform.position)));
	}

	// A finger drawn over the screen's UI from one point to another.
	private static void DragUI(Vector3 from, Vector3 to)
	{
		from = UICamera.Get().WorldToScreenPoint(from);
		to = UICamera.Get().WorldToScreenPoint(to);
		Input.SimulateTouch(from, TouchPhase.Began);
		for (int i = 1; i <= 5; i++)
		{
			Input.SimulateTouch(Vector3.Lerp(from, to, i / 5f), TouchPhase.Moved);
		}
		Input.SimulateTouch(to, TouchPhase.Ended);
		Run(8);
	}

	// The item table is read into the stock shutter while it waits off the screen, so the bakery's
	// panel brings it with the crops and goods held and their counts at once, in an order that
	// stays; a bread queued puts its wheat first and frames it, red when too little is left for
	// another; the debug menu's SILO and BARN buttons fill and empty it; it slides off with the
	// panel, and a tap where it stood reaches the island.
	[Fact]
	public void TheStockShutterShowsWithThePanelTheCropsAndGoodsHeld()
	{
		FieldManager field = GameController.sInstance.m_FieldBox.GetComponentInChildren<FieldManager>();
		FishingTests.LookAt(field.transform.position);
		FarmTests.HarvestTheWheat();
		PlayerController.AddMoney(1000, true);
		BuyACat();
		ProcessingFacilityManager bakery = OpenBakery();
		TimePasses("BARN 999");
		Run(2500);
		Assert.False(ShutterOnScreen());

		TapFacility(bakery);
		Assert.True(ShutterOnScreen());
		Transform boxes = UIController.sInstance.transform.Find("Shutter/Normal/Items");
		Assert.Equal("×8", ShutterCount("WHEAT"));
		Assert.Equal("×999", ShutterCount("EGG"));
		Assert.Equal("×999", ShutterCount("MILK"));
		Assert.Equal("×999", ShutterCount("BREAD"));
		Assert.True(new[] { "WHEAT", "EGG", "MILK", "BREAD" }.All(item => boxes.Find(item).gameObject.activeSelf));
		Assert.False(boxes.Find("PUMPKINCROP").gameObject.activeSelf);
		Vector3[] order = boxes.Cast<Transform>().Select(box => box.localPosition).ToArray();
		Run(100);
		Assert.Equal(order, boxes.Cast<Transform>().Select(box => box.localPosition).ToArray());

		TapUI(PanelButton(0));
		TapUI(PanelButton(0));
		Assert.Equal("×2", ShutterCount("WHEAT"));
		Assert.Equal(new Vector3(0, 0, 6), boxes.Find("WHEAT").localPosition);
		Assert.Equal(Color.red, boxes.Find("WHEAT").GetComponent<ShutterNormalBoxManager>().m_ItemCountText.Color);
		Assert.Equal(new Vector3(185, 0, 6), boxes.Find("BREAD").localPosition);
		Transform frame = boxes.parent.Find("SortFrame_0");
		Assert.True(frame.gameObject.activeSelf);
		Assert.Equal(boxes.Find("WHEAT").position.x, frame.position.x);
		Assert.Equal(boxes.Find("WHEAT").position.y, frame.position.y);
		Assert.False(boxes.parent.Find("SortFrame_1").gameObject.activeSelf);

		TimePasses("SILO 999");
		Assert.Equal("×1001", ShutterCount("WHEAT"));
		Assert.Equal("×999", ShutterCount("PUMPKINCROP"));
		Assert.True(boxes.Find("PUMPKINCROP").gameObject.activeSelf);
		TimePasses("SILO 0");
		Assert.False(boxes.Find("WHEAT").gameObject.activeSelf);
		TimePasses("BARN 0");
		Assert.False(boxes.Find("EGG").gameObject.activeSelf);

		// The breads are done and the panel shuts.
		TimePasses("+1h");
		Assert.False(UIController.IsOpenProcessingFacilityUI());
		Assert.False(ShutterOnScreen());
		FishingTests.LookAt(field.transform.position);
		Tap(Camera.main, field.transform.position);
		Assert.True(UIController.sInstance.transform.Find("FieldPopUp").gameObject.activeSelf);
		Assert.Equal("", m_Errors.ToString());
	}

	// With more kinds held than its rows show, a drag on the stock shutter scrolls its shelf to the
	// last row and back with the panel open, and a tap on a box neither closes the panel nor queues.
	[Fact]
	public void ADragOnTheStockShutterScrollsItsShelfAndATapOnItQueuesNothing()
	{
		PlayerController.AddMoney(1000, true);
		BuyACat();
		ProcessingFacilityManager bakery = OpenBakery();
		TimePasses("BARN 999");
		Run(2500);
		TapFacility(bakery);
		Transform shutter = ShutterParentManager.sInstance.transform;
		Transform shelf = shutter.Find("Normal");
		// The boxes shown, lowest first.
		Transform[] held = shelf.Find("Items").Cast<Transform>().Where(box => box.gameObject.activeSelf).OrderBy(box => box.position.y).ToArray();
		Transform last = held[0];
		Bounds area = shutter.GetComponent<Collider>().bounds;
		Assert.True(last.position.y < area.min.y);

		for (int i = 0; i < 3; i++)
		{
			DragUI(shutter.position, shutter.position + new Vector3(0, 500, 0));
		}
		Assert.InRange(last.position.y, area.min.y, area.max.y);
		Assert.True(UIController.IsOpenProcessingFacilityUI());
		TapUI(held[1]);
		Assert.True(UIController.IsOpenProcessingFacilityUI());
		Assert.Empty(bakery.GetWaitItemList());

		for (int i = 0; i < 3; i++)
		{
			DragUI(shutter.position + new Vector3(0, 400, 0), shutter.position - new Vector3(0, 100, 0));
		}
		Assert.Equal(420f, shelf.localPosition.y);
		Assert.True(UIController.IsOpenProcessingFacilityUI());
		Assert.Equal("", m_Errors.ToString());
	}

	private GameServer.UserRecord User
	{
		get { lock (m_Server.State.Lock) return m_Server.State.FindById(PlayerController.GetUserId()); }
	}

	// The player's rubies as the server holds them, read again by the game.
	private void GiveRubies(int count)
	{
		User.gold = count;
		bool read = false;
		WebRequest.sInstance.GetUserData(r => read = true);
		Until(() => read);
	}

	// The ruby dialog opened by a ruby button is answered with OK.
	private static void SpendRubies()
	{
		UseRubyDialog dialog = UIController.GetDialog<UseRubyDialog>(UseRubyDialog.DIALOG_NAME);
		Until(() => dialog.GetState() == PanelState.OPENED);
		TapUI(dialog.transform.Find("OkButton"));
		Run(30);
	}

	[Fact]
	public void ABakeryUnderConstructionShowsItsMeterWhoseButtonEndsTheBuildForRubies()
	{
		PlayerController.AddMoney(1000, true);
		BuyACat();
		ProcessingFacilityManager bakery = BuyBakery(new Vector2Int(18, 11));
		GiveRubies(10);
		TapFacility(bakery);
		Assert.Same(bakery, GrowMeter.sInstance.Facility);
		Tap(Camera.main, GrowMeter.sInstance.transform.Find("ShortageButton").position);
		SpendRubies();
		Assert.False(bakery.IsBuilding);
		Assert.True(bakery.GetBuildingCompletionFlag());
		Assert.Equal(8, User.gold);
		Assert.Equal(8, PlayerController.GetRuby());
		Assert.Equal("", m_Errors.ToString());
	}

	// The panel's ruby buttons add a slot and finish the bread being made, each for the rubies the
	// server takes; without them the ruby shop is offered.
	[Fact]
	public void ThePanelsRubyButtonsAddASlotAndFinishTheBreadForRubies()
	{
		PlayerController.AddMoney(1000, true);
		BuyACat();
		ProcessingFacilityManager bakery = OpenBakery();
		PlayerController.AddItemCount(ItemList.WHEAT, 3);
		TapFacility(bakery);
		TapUI(PanelButton(0));
		Transform panel = UIController.sInstance.transform.Find("FacilityPanel");
		TapUI(panel.Find("RubyBase"));
		SpendRubies();
		Until(() => DialogBase.sInstance is AddRubyDialog);
		Assert.True(bakery.IsBaking);
		TapUI(DialogBase.sInstance.transform.Find("CloseButton"));
		Run(15);

		GiveRubies(20);
		int slots = PlayerController.GetFacilityCount(bakery.m_ProcessingFacilityId);
		TapUI(panel.Find("AddSpace"));
		SpendRubies();
		Assert.Equal(slots + 1, PlayerController.GetFacilityCount(bakery.m_ProcessingFacilityId));
		Assert.Equal(20 - slots * 3, User.gold);

		TapUI(panel.Find("RubyBase"));
		SpendRubies();
		Assert.False(bakery.IsBaking);
		Assert.Single(bakery.GetCompletionItemList());
		Assert.Equal(18 - slots * 3, User.gold);
		Assert.Equal(18 - slots * 3, PlayerController.GetRuby());
		Assert.Equal("", m_Errors.ToString());
	}

	// The island is saved and the game started again.
	private static void Restart()
	{
		Engine.Quit();
		Engine.Reset();
		Player.Scene.Start("Main");
		Run(60);
	}

	[Fact]
	public void ABakeryUnderConstructionIsBuiltOnAfterARestartAndAnOpenedOneStaysOpen()
	{
		PlayerController.AddMoney(1000, true);
		Character cat = BuyACat();
		BuyBakery(new Vector2Int(18, 11));
		Run(30);
		Assert.Equal(CharacterState.Build, cat.State);
		Restart();
		ProcessingFacilityManager bakery = GameController.sInstance.m_FacilityBox.GetComponentInChildren<ProcessingFacilityManager>();
		Assert.True(bakery.IsBuilding);
		Assert.Contains(GameController.sInstance.m_Game.GetComponentsInChildren<Character>(), c => c.State == CharacterState.Build);
		TimePasses("+10m");
		Assert.True(bakery.GetBuildingCompletionFlag());

		TapFacility(bakery);
		Run(300, () => TouchController.m_TouchableFlag);
		int experience = PlayerController.GetExperience();
		Restart();
		bakery = GameController.sInstance.m_FacilityBox.GetComponentInChildren<ProcessingFacilityManager>();
		TimePasses("+10m");
		Assert.True(bakery.IsOpening);
		Assert.False(bakery.GetBuildingCompletionFlag());
		Assert.Equal(experience, PlayerController.GetExperience());
		Assert.Equal("", m_Errors.ToString());
	}

	// The bread queued when the game closes is still queued after the restart, and made; the cat
	// that makes it is free again when it is done.
	[Fact]
	public void AQueuedBreadIsStillQueuedAfterARestartAndMade()
	{
		PlayerController.AddMoney(1000, true);
		BuyACat();
		ProcessingFacilityManager bakery = OpenBakery();
		PlayerController.AddItemCount(ItemList.WHEAT, 3);
		TapFacility(bakery);
		TapUI(PanelButton(0));
		Restart();
		bakery = GameController.sInstance.m_FacilityBox.GetComponentInChildren<ProcessingFacilityManager>();
		Assert.Equal(new[] { ItemList.BREAD }, bakery.GetWaitItemList().ToArray());

		TimePasses("+10m");
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		Assert.Equal(1, PlayerController.GetFreeCatCount());
		// Made, it waits for its tap over another restart.
		Restart();
		TapFacility(GameController.sInstance.m_FacilityBox.GetComponentInChildren<ProcessingFacilityManager>());
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.BREAD));
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void BreadWithoutItsWheatIsRefused()
	{
		PlayerController.AddMoney(1000, true);
		BuyACat();
		ProcessingFacilityManager bakery = OpenBakery();
		PlayerController.AddItemCount(ItemList.WHEAT, 2);

		TapFacility(bakery);
		TapUI(PanelButton(0));
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.WHEAT));
		Assert.False(bakery.IsBaking);
		Assert.Equal("", m_Errors.ToString());
	}

	// The cat building when the game closes builds on after the restart, and is not made a
	// second time as a free cat.
	[Fact]
	public void ACatBuildingWhenTheGameClosesIsTheOnlyCatAfterARestart()
	{
		PlayerController.AddMoney(1000, true);
		BuyACat();
		BuyBakery(new Vector2Int(18, 11));
		Run(30);
		Restart();
		Character[] cats = GameController.sInstance.m_Game.GetComponentsInChildren<Character>();
		Assert.Equal(1, PlayerController.GetAllCatCount());
		Assert.Equal(CharacterState.Build, Assert.Single(cats).State);
	}
}
