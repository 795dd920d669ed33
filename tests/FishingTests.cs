using System.Linq;
using UnityEngine;
using Xunit;

// The fishing jobs as the player does them on the island: taps on the fishing spot, its popups and
// the fight, the repair of the broken spot that opens it, and the fishery's harbour.
[Collection("Engine")]
public class FishingTests : EngineTest
{
	public override void Dispose()
	{
		Property.debugMenu = false;
		ExtendFieldManager.m_ExtendedFieldIds.Clear();
		EventFishDictionarySettings.I.SetServerModel(null);
		base.Dispose();
	}

	// The island as the player finds it on the first start, with a cat, at fishing's level; every
	// tutorial has ended but those named.
	private void StartIsland(params string[] waiting)
	{
		Engine.Reset();
		Application.persistentDataPath = m_Data;
		TutorialsDone.Mark();
		var save = Nyanko.JSONSerializer.Deserialize<TutorialController.SaveData>(PlayerPrefs.GetString("Tutorial"));
		save.ended.RemoveAll(name => waiting.Contains(name));
		PlayerPrefs.SetString("Tutorial", Nyanko.JSONSerializer.Serialize(save));
		Property.ServerURL = "http://127.0.0.1:" + m_Server.Port;
		Player.Scene.Start("Main");
		Assert.True(Run(600, () => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0));
		Run(30);
		PlayerController.sInstance.m_Level = PlayerController.sInstance.m_DummyLevel = FishingController.sInstance.m_TutorialParam.UnlockLevel;
		Run(60);
	}

	private static void Tap(Camera camera, Vector3 world)
	{
		Vector3 screen = camera.WorldToScreenPoint(world);
		Input.SimulateTouch(screen, TouchPhase.Began);
		Engine.Step();
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Engine.Step();
	}

	// A tap on the screen's UI, then a moment as the player waits for what it opens.
	private static void TapUI(string path)
	{
		Tap(UICamera.Get(), GameObject.Find("UI").transform.Find(path).position);
		Run(10);
	}

	// Drags the island, a screen at a time, until the point is in the middle of the screen.
	internal static void LookAt(Vector3 world)
	{
		Camera camera = GameCamera.Get();
		Vector3 middle = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		for (int drag = 0; drag < 20; drag++)
		{
			Vector3 way = middle - camera.WorldToScreenPoint(world);
			way.z = 0;
			if (way.magnitude < 20)
			{
				break;
			}
			Vector3 to = middle + Vector3.ClampMagnitude(way, Screen.width / 3);
			Input.SimulateTouch(middle, TouchPhase.Began);
			Engine.Step();
			for (int i = 1; i <= 5; i++)
			{
				Input.SimulateTouch(Vector3.Lerp(middle, to, i / 5.0f), TouchPhase.Moved);
				Engine.Step();
			}
			Input.SimulateTouch(to, TouchPhase.Ended);
			Engine.Step();
		}
	}

	// Time goes by on the game's clock (its debug offset).
	private static void Later(int seconds)
	{
		Property.debugMenu = true;
		GameController.sInstance.m_DeltaTime += seconds * 10000000L;
	}

	// Nothing the game reported as an error.
	private void NoErrors()
	{
		Assert.Equal("", m_Errors.ToString());
	}

	private static FishingPoint Point
	{
		get { return FishingController.sInstance.m_FishingPoint; }
	}

	// Taps the fishing spot and picks the bait: the cat goes and casts until a fish bites.
	private static FightController CastUntilBite()
	{
		LookAt(Point.transform.position);
		Tap(GameCamera.Get(), Point.transform.position);
		TapUI("BaitPopUp/FISHINGBAIT");
		FightController fight = Point.GetComponentInChildren<FightController>();
		Assert.True(Run(3000, () => fight.IsFighting));
		return fight;
	}

	// Taps as the fish swims: inside a ring of the circle, or (miss) outside them all.
	private static void Fight(FightController fight, bool hit)
	{
		for (int i = 0; i < 3000 && fight.IsFighting; i++)
		{
			FishingCircleController circle = fight.GetComponentsInChildren<FishingCircleController>().LastOrDefault();
			Fish fish = FishingController.m_TargetFish;
			if (circle != null && fish != null && (circle.GetStarCount(fish.transform) > 0) == hit)
			{
				Tap(GameCamera.Get(), circle.transform.position);
				Run(10);
			}
			else
			{
				Engine.Step();
			}
		}
	}

	#region Rod fishing

	[Fact]
	public void ACaughtFishGoesToTheItemsWithFishingExperience()
	{
		StartIsland();
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 3);
		FightController fight = CastUntilBite();
		Fish fish = FishingController.m_TargetFish;
		ItemList kind = fish.m_FishInfo.Name;
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.FISHINGBAIT));

		Fight(fight, true);
		Assert.True(Run(300, () => PlayerController.GetItemCount(kind) == 1));
		Assert.Equal(fish.m_FishInfo.Exp, FishingController.GetExp());
		Assert.Equal(1, FishingController.sInstance.m_FishRecordList[kind.ToString()].count);
		Assert.Equal(4, FishingController.GetRodCount("FISHINGROD"));
		Assert.True(FishingPoint.IsActive);
		NoErrors();
	}

	[Fact]
	public void AFishCaughtDuringTheServersEventCountsInItsDictionary()
	{
		StartIsland();
		Assert.True(Run(60, () => EventFishDictionarySettings.I.IsEventEnable()));
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 3);
		FightController fight = CastUntilBite();
		ItemList kind = FishingController.m_TargetFish.m_FishInfo.Name;
		Fight(fight, true);
		Assert.True(Run(300, () => PlayerController.GetItemCount(kind) == 1));
		Assert.Equal(1, EventFishDictionaryController.I.GetFishRecord(kind).count);

		// Put aside and taken up again, the game sends the event's records to the server.
		Engine.Pause(true);
		Engine.Pause(false);
		string kept = null;
		Assert.True(Run(300, () => { lock (m_Server.State.Lock) return m_Server.State.FindById(PlayerController.GetUserId()).fishDictionary.TryGetValue("summer", out kept) && kept.Contains("\"c\":1"); }));
	}

	[Fact]
	public void TapsOutsideTheRingsLetTheFishGetAwayAndTheCatCastsAgain()
	{
		StartIsland();
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 2);
		FightController fight = CastUntilBite();
		Fish fish = FishingController.m_TargetFish;

		Fight(fight, false);
		Assert.Equal(3, fish.m_MissCount);
		Assert.True(fish.IsEscaping);
		Assert.Equal(0, PlayerController.GetItemCount(fish.m_FishInfo.Name));
		Assert.Equal(0, FishingController.GetExp());
		Assert.Equal(4, FishingController.GetRodCount("FISHINGROD"));
		Assert.True(Run(300, () => Point.IsFishing()));
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.FISHINGBAIT));
		NoErrors();
	}

	[Fact]
	public void AnotherRodIsEquippedInTheRodPopupAndTheFightsWearIt()
	{
		StartIsland();
		FishingController.sInstance.UnlockFishing();
		// As the shop sells them: the first one bought is equipped.
		FishingController.BuyRod("FISHINGROD");
		FishingController.BuyRod("FISHINGRODGOOD");
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 3);
		LookAt(Point.transform.position);
		Tap(GameCamera.Get(), Point.transform.position);
		TapUI("BaitPopUp/FISHINGBAIT");
		TapUI("FishingUI/FishingRodButton");
		TapUI("FishingRodPopUp/Menu/FrontPage/Button_1");
		TapUI("FishingRodPopUp/Info/EquipButton");
		Assert.Equal(ItemList.FISHINGRODGOOD, FishingController.GetEquipRod());
		Assert.True(Run(30, () => !FishingRodDialog._sInstance.gameObject.activeSelf));

		FightController fight = Point.GetComponentInChildren<FightController>();
		Assert.True(Run(3000, () => fight.IsFighting));
		Fight(fight, true);
		Assert.Equal(9, FishingController.GetRodCount("FISHINGRODGOOD"));
		Assert.Equal(5, FishingController.GetRodCount("FISHINGROD"));
		NoErrors();
	}

	[Fact]
	public void ARodAtItsLastUseBreaksAndACatMendsItAtTheRodBox()
	{
		StartIsland();
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		FishingController.sInstance.m_RodList["FISHINGROD"].count = 1;
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 3);
		Fight(CastUntilBite(), true);
		Assert.True(Run(300, () => FishingRodDialog._sInstance != null && FishingRodDialog._sInstance.gameObject.activeSelf));
		Assert.True(FishingController.IsRodBroken("FISHINGROD"));
		Assert.False(FishingPoint.IsActive);
		Run(30);

		TapUI("FishingRodPopUp/Menu/FrontPage/Button_0");
		TapUI("FishingRodPopUp/Info/RepairButton");
		Assert.True(FishingController.IsRodRepairing("FISHINGROD"));
		Assert.True(Run(10, () => PlayerController.GetFreeCatCount() == 0));

		Later(590);
		Run(30);
		Assert.True(FishingController.IsRodBroken("FISHINGROD"));
		Later(10);
		Assert.True(Run(30, () => !FishingController.IsRodRepairing("FISHINGROD")));
		Assert.Equal(5, FishingController.GetRodCount("FISHINGROD"));
		Assert.True(Run(30, () => PlayerController.GetFreeCatCount() == 1));
		NoErrors();
	}

	// While the cat fishes, the fishing screen's buttons stand in for the island's; its end button
	// stops the fishing, and the island's buttons come back.
	[Fact]
	public void TheFishingScreensEndButtonStopsTheFishingAndBringsBackTheIslandsButtons()
	{
		StartIsland();
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 3);
		GameObject shopButton = GameObject.Find("UI/NormalUI/ShopButton");
		LookAt(Point.transform.position);
		Tap(GameCamera.Get(), Point.transform.position);
		TapUI("BaitPopUp/FISHINGBAIT");
		Assert.True(Run(3000, () => Point.IsFishing()));
		Assert.False(shopButton.activeInHierarchy);

		TapUI("FishingUI/FishingEndButton");
		Assert.False(FishingPoint.IsActive);
		Assert.True(shopButton.activeInHierarchy);
		Assert.False(GameObject.Find("UI").transform.Find("FishingUI").gameObject.activeSelf);
		Run(1500);
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.FISHINGBAIT));
		Assert.Equal(5, FishingController.GetRodCount("FISHINGROD"));
		Assert.True(Run(300, () => PlayerController.GetFreeCatCount() == 1));
		NoErrors();
	}

	// A catch that raises the fishing level shows its level up with the new level, closed by its
	// button; the debug menu's next fishing level shows it too.
	[Fact]
	public void ACatchThatRaisesTheFishingLevelShowsTheFishingLevelUp()
	{
		StartIsland();
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 1);
		// The debug menu's button: one experience point short of the next level.
		FacilityTests.TimePasses("Next-1");
		int level = FishingController.GetLevel();
		Fight(CastUntilBite(), true);
		Assert.True(Run(300, () => DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED));
		Assert.Equal("DialogFishingLevelUp", DialogBase.sInstance.name);
		Assert.Equal(level + 1, FishingController.GetLevel());
		Transform shown = DialogBase.sInstance.transform.Find("Level");
		Assert.Equal((level + 1).ToString(), shown.GetComponent<TextMeshHelper>().text);
		TapUI("DialogFishingLevelUp/OkButton");
		Assert.True(Run(30, () => DialogBase.sInstance == null));

		FacilityTests.TimePasses("Next");
		Assert.True(Run(30, () => DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED));
		Assert.Equal((level + 2).ToString(), shown.GetComponent<TextMeshHelper>().text);
		TapUI("DialogFishingLevelUp/OkButton");
		Assert.True(Run(30, () => DialogBase.sInstance == null));
		NoErrors();
	}

	#endregion

	#region The broken spot

	// The first seaside signboard opened to its end: the player taps it for each phase, pays it
	// and waits its time out.
	private static void OpenSeaside()
	{
		ExtendFieldManager seaside = MapController.sInstance.GetBushManager().GetSignBoards()[0];
		for (int i = 0; i < 5; i++)
		{
			PlayerController.AddMoney(seaside.m_ExtendCost[i]);
			LookAt(seaside.transform.position);
			Tap(GameCamera.Get(), seaside.transform.position);
			Later(seaside.GetExtendTime());
			Engine.Step();
		}
		Assert.True(seaside.HasAllExtended());
	}

	[Fact]
	public void TheBrokenSpotIsRepairedForItsPriceOnceTheSeasideIsOpenAndThenFishes()
	{
		StartIsland();
		Transform broken = GameObject.Find("Game").transform.Find("FishingPointLocater/BrokenFishingPoint");
		Assert.True(broken.gameObject.activeSelf);
		LookAt(broken.position);
		Tap(GameCamera.Get(), broken.position);
		Run(30);
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);

		OpenSeaside();
		PlayerController.sInstance.m_Money = 5000;
		LookAt(broken.position);
		Tap(GameCamera.Get(), broken.position);
		Assert.True(Run(30, () => DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED));
		Assert.Equal("DialogFishingExtend", DialogBase.sInstance.name);
		TapUI("DialogFishingExtend/OkButton");
		Assert.Equal(4000, PlayerController.GetMoney());
		Assert.True(broken.GetComponent<ExtendBuildingObject>().IsExtending());

		Later(590);
		Run(10);
		Assert.False(FishingController.sInstance.HasExtended());
		Later(10);
		Assert.True(Run(10, () => FishingController.sInstance.HasExtended()));
		Assert.False(broken.gameObject.activeSelf);

		// A tap on the spot now offers the bait.
		FishingController.BuyRod("FISHINGROD");
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 1);
		Tap(GameCamera.Get(), Point.transform.position);
		Assert.True(Point.IsFishingPopup);
		NoErrors();
	}

	// The seaside opened and the broken fishing spot repaired for its price.
	private static void RepairFishingSpot()
	{
		OpenSeaside();
		PlayerController.sInstance.m_Money = 5000;
		Transform broken = GameObject.Find("Game").transform.Find("FishingPointLocater/BrokenFishingPoint");
		LookAt(broken.position);
		Tap(GameCamera.Get(), broken.position);
		Assert.True(Run(30, () => DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED));
		TapUI("DialogFishingExtend/OkButton");
		Later(600);
		Assert.True(Run(10, () => FishingController.sInstance.HasExtended()));
	}

	[Fact]
	public void BaitMadeAtTheBaitFactoryCatchesAFish()
	{
		StartIsland();
		RepairFishingSpot();
		FishingController.BuyRod("FISHINGROD");
		PlayerController.AddItemCount(ItemList.WHEAT, 1);

		Transform factory = FishingController.GetBaitFactory();
		Tap(GameCamera.Get(), factory.position);
		TapUI("FacilityPanel/Button_0");
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.WHEAT));
		// Queued, the bait is still queued after a restart.
		Engine.Quit();
		Engine.Reset();
		Player.Scene.Start("Main");
		Run(60);
		factory = FishingController.GetBaitFactory();
		Assert.Equal(new[] { ItemList.FISHINGBAIT }, factory.GetComponent<ProcessingFacilityManager>().GetWaitItemList().ToArray());
		Later(300);
		Assert.True(Run(1800, () => PlayerController.GetFreeCatCount() == 1));
		LookAt(factory.position);
		Tap(GameCamera.Get(), factory.position);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.FISHINGBAIT));

		FightController fight = CastUntilBite();
		ItemList kind = FishingController.m_TargetFish.m_FishInfo.Name;
		Fight(fight, true);
		Assert.True(Run(300, () => PlayerController.GetItemCount(kind) == 1));
		NoErrors();
	}

	#endregion

	#region Fishery

	// The broken harbour repaired for its price (that of the fishing spot's hut), once the seaside is open.
	internal static void RepairHarbour()
	{
		OpenSeaside();
		PlayerController.sInstance.m_Money = 5000;
		Transform broken = FisheryManager.sInstance.transform.Find("BrokenFishery");
		LookAt(broken.position);
		Tap(GameCamera.Get(), broken.position);
		Assert.True(Run(30, () => DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED));
		TapUI("DialogFishingExtend/OkButton");
		Assert.Equal(4000, PlayerController.GetMoney());
		Later(600);
		Assert.True(Run(10, () => FisheryController.sInstance.m_HasExtended));
		Assert.False(broken.gameObject.activeSelf);
	}

	// The fishery as built, with a boat bought in the shop (the first one goes into use).
	private static void BuyBoat()
	{
		RepairHarbour();
		FisheryController.BuyBoat("FISHERYBOAT");
	}

	[Fact]
	public void TheBrokenHarbourIsRepairedForItsPriceAndThenItsTapOpensTheBoatPopup()
	{
		StartIsland();
		Transform harbour = FisheryManager.sInstance.transform;
		LookAt(harbour.position);
		Tap(GameCamera.Get(), harbour.position);
		Run(30);
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);

		BuyBoat();
		Tap(GameCamera.Get(), harbour.position);
		Run(20);
		Assert.True(FisheryBoatDialog.sInstance.gameObject.activeSelf);
		NoErrors();
	}

	// A tap on the boat in use: its popup opens, or its haul is taken in.
	private static void TapBoat()
	{
		Transform boat = FisheryController.sInstance.GetUsingBoatObject().transform;
		LookAt(boat.position);
		Tap(GameCamera.Get(), boat.position);
		Run(20);
	}

	[Fact]
	public void ABoatSentOnARouteComesBackAfterItsTimeWithAHaul()
	{
		StartIsland();
		BuyBoat();
		TapBoat();
		TapUI("FisheryPopup/Menu/FrontPage/Button_0");
		TapUI("FisheryPopup/Info/StartButton");
		FisheryManager harbour = FisheryManager.sInstance;
		Assert.Equal(FisheryManager.FisheryState.SAILING, harbour.m_FisheryState);
		Assert.Equal(ItemList.FISHERYROUTE, FisheryController.sInstance.m_UsingRoute);
		Assert.True(Run(60, () => PlayerController.GetFreeCatCount() == 0));

		Later(3590);
		Run(30);
		Assert.Equal(FisheryManager.FisheryState.SAILING, harbour.m_FisheryState);
		Later(10);
		Assert.True(Run(300, () => harbour.m_FisheryState == FisheryManager.FisheryState.FINISH));
		ItemList[] haul = harbour.m_Catches.ToArray();
		Assert.InRange(haul.Length, 2, 4);
		Assert.Equal(2, FisheryController.GetUsingBoatCount());
		Assert.True(Run(30, () => PlayerController.GetFreeCatCount() == 1));

		TapBoat();
		Assert.Equal(FisheryManager.FisheryState.NONE, harbour.m_FisheryState);
		foreach (ItemList fish in new[] { ItemList.SARDINE, ItemList.SEABREAM })
		{
			Assert.Equal(haul.Count(f => f == fish), PlayerController.GetItemCount(fish));
		}
		Assert.Equal(haul.Length, FishingController.sInstance.m_FishRecordList.Values.Sum(r => r.count));
		// Each fish's experience; level 1 takes 10 to level 2.
		int exp = haul.Sum(f => GameController.sInstance.m_FishList.GetParamByName(f).Exp);
		Assert.Equal(exp, FishingController.GetExp() + 10 * (FishingController.GetLevel() - 1));
		NoErrors();
	}

	// A haul that raises the fishing level shows the fishing level up, as a catch by rod does.
	[Fact]
	public void AHaulThatRaisesTheFishingLevelShowsTheFishingLevelUp()
	{
		StartIsland();
		BuyBoat();
		TapBoat();
		TapUI("FisheryPopup/Menu/FrontPage/Button_0");
		TapUI("FisheryPopup/Info/StartButton");
		FishingLevel("Next-1", 1);
		Later(3600);
		Assert.True(Run(300, () => FisheryManager.sInstance.m_FisheryState == FisheryManager.FisheryState.FINISH));
		TapBoat();
		Assert.Equal(2, FishingController.GetLevel());
		Assert.True(Run(300, () => DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED));
		Assert.Equal("DialogFishingLevelUp", DialogBase.sInstance.name);
		NoErrors();
	}

	// The fishing screen's end button, shown with the boat's popup and with the rod popup, closes
	// the popup and brings back the island's buttons.
	[Fact]
	public void TheEndButtonClosesTheBoatAndRodPopupsAndBringsBackTheIslandsButtons()
	{
		StartIsland();
		BuyBoat();
		GameObject shopButton = GameObject.Find("UI/NormalUI/ShopButton");
		TapBoat();
		Assert.False(shopButton.activeInHierarchy);
		TapUI("FishingUI/FishingEndButton");
		Assert.False(FisheryBoatDialog.sInstance.gameObject.activeSelf);
		Assert.True(shopButton.activeInHierarchy);

		// A rod at its last use breaks, and the rod popup shows.
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		FishingController.sInstance.m_RodList["FISHINGROD"].count = 1;
		PlayerController.AddItemCount(ItemList.FISHINGBAIT, 1);
		Fight(CastUntilBite(), true);
		Assert.True(Run(300, () => FishingRodDialog._sInstance != null && FishingRodDialog._sInstance.gameObject.activeSelf));
		Run(30);
		Assert.False(shopButton.activeInHierarchy);
		TapUI("FishingUI/FishingEndButton");
		Assert.False(FishingRodDialog._sInstance.gameObject.activeSelf);
		Assert.True(shopButton.activeInHierarchy);
		NoErrors();
	}

	[Fact]
	public void ABoatWithNoUsesLeftIsMendedByACatWithItsMaterials()
	{
		StartIsland();
		BuyBoat();
		FisheryController.sInstance.m_BoatList["FISHERYBOAT"].count = 0;
		// One silver of the two it takes: nothing is used up and no cat goes.
		PlayerController.AddItemCount(ItemList.EXPLORERSILVER, 1);
		TapBoat();
		TapUI("FisheryPopup/Info/RepairButton");
		Assert.False(FisheryManager.IsUsingBoatRepairing());
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.EXPLORERSILVER));
		Assert.False(Run(30, () => PlayerController.GetFreeCatCount() == 0));

		PlayerController.AddItemCount(ItemList.EXPLORERSILVER, 2);
		TapBoat();
		TapUI("FisheryPopup/Info/RepairButton");
		Assert.True(FisheryManager.IsUsingBoatRepairing());
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.EXPLORERSILVER));
		Assert.True(Run(60, () => PlayerController.GetFreeCatCount() == 0));

		Later(1790);
		Run(30);
		Assert.True(FisheryManager.IsBrokenUsingBoat());
		Later(10);
		Assert.True(Run(30, () => !FisheryManager.IsUsingBoatRepairing()));
		Assert.Equal(3, FisheryController.GetUsingBoatCount());
		Assert.False(FisheryManager.IsBrokenUsingBoat());
		Assert.True(Run(30, () => PlayerController.GetFreeCatCount() == 1));
		NoErrors();
	}

	#endregion

	#region Tutorials

	private static string Step<T>(string name) where T : TutorialBase2<T>
	{
		TutorialBase tutorial = TutorialController.GetRunningTutorial(name);
		return (tutorial != null) ? TutorialBase2<T>.GetStateName(tutorial.Progress) : null;
	}

	// The tutorial's arrow, on the screen or on the island, stands over the target.
	private static void AssertArrowOn(string name, Transform target)
	{
		TutorialLine line = TutorialController.GetRunningTutorial(name).line;
		GameObject arrow = (line.UIArrow != null && line.UIArrow.activeSelf) ? line.UIArrow : line.GameArrow;
		Assert.True(arrow != null && arrow.activeSelf, "no arrow");
		Assert.InRange(arrow.transform.position.x, target.position.x - 0.5f, target.position.x + 0.5f);
	}

	private static void TapUI(Transform target)
	{
		Tap(UICamera.Get(), target.position);
		Run(10);
	}

	// The spot open, a player without a rod is led to the shop's first rod and buys it, then to the
	// rod box, the rod in its popup and its equip button.
	[Fact]
	public void TheRodTutorialLeadsToARodInTheShopThenToTheRodBoxToEquipIt()
	{
		StartIsland("FishingEquipRod");
		FishingController.sInstance.UnlockFishing();
		PlayerController.AddMoney(500 - PlayerController.GetMoney(), true);
		System.Func<string> step = () => Step<Tutorial_FishingEquipRod>("FishingEquipRod");
		// Its speech and the panel of how to equip a rod are read on.
		Assert.True(Run(600, () => { ShopTests.TapAside(); return step() == "SHOP0"; }));
		AssertArrowOn("FishingEquipRod", GameObject.Find("UI/NormalUI/ShopButton").transform);
		ShopDialog shop = ShopTests.OpenShop();
		Assert.Equal("SHOP1", step());
		AssertArrowOn("FishingEquipRod", shop.GetItemTransform("FISHINGROD"));
		ShopTests.TapItem(shop, ItemList.FISHINGROD);
		TapUI(shop.transform.Find("FishingShopSpeech/Info/FishingBuyButton"));
		Assert.Equal("TAP_ROD_BOX", step());
		GetFishingRodDialog got = UIController.GetDialog<GetFishingRodDialog>("DialogGetFishingRod");
		Assert.True(Run(300, () => got.GetState() == PanelState.OPENED));
		TapUI(got.transform.Find("CloseButton"));
		Assert.True(Run(300, () => shop.transform.Find("FishingEquipSpeech").gameObject.activeSelf));
		TapUI(shop.transform.Find("FishingEquipSpeech/Info/FishingEquipButton"));
		Assert.True(Run(300, () => !shop.gameObject.activeSelf));

		Transform box = TutorialUtility.GetFishingRodBox().transform;
		AssertArrowOn("FishingEquipRod", box);
		LookAt(box.position);
		Tap(GameCamera.Get(), box.position);
		Run(10);
		Assert.Equal("TAP_ROD", step());
		Transform rod = FishingRodDialog._sInstance.transform.Find("Menu/FrontPage/Button_0");
		AssertArrowOn("FishingEquipRod", rod);
		TapUI(rod);
		Assert.Equal("TAP_EQUIP", step());
		Transform equip = FishingRodDialog._sInstance.transform.Find("Info/EquipButton");
		AssertArrowOn("FishingEquipRod", equip);
		TapUI(equip);
		Assert.Equal("MSG1", step());
		Assert.True(Run(600, () => { ShopTests.TapAside(); return TutorialController.IsTutorialEnd("FishingEquipRod"); }));
		Assert.Equal(ItemList.FISHINGROD, FishingController.GetEquipRod());
		NoErrors();
	}

	// At the shop's opening level, with the fish order tutorial waiting, the next customer asks for
	// fish; the fish handed over in its order ends the tutorial.
	[Fact]
	public void AFishOrderComesAndServedEndsTheFishOrderTutorial()
	{
		StartIsland("FishingOrderComplete");
		FishingController.sInstance.UnlockFishing();
		System.Func<string> step = () => Step<Tutorial_FishingOrderComplete>("FishingOrderComplete");
		Assert.True(Run(600, () => { ShopTests.TapAside(); return step() == "WAIT_FINISH_ORDER"; }));
		PlayerController.sInstance.m_Level = PlayerController.sInstance.m_DummyLevel = 5;
		ShopLevelController.Open();
		ShopLineManager line = ShopLineManager.sInstance;
		Assert.True(Run(3000, () => line.m_VisitCats.Count > 0 && line.m_VisitCats[0].m_Character.CharaState == OrderIsland1Character.State.WAITSHOP));
		OrderList.InnerClass order = GameController.sInstance.m_OrderList.Param[line.m_VisitCats[0].m_OrderId];
		Assert.True(order.HasItemOfShopType(ShopType.FISH));
		PlayerController.AddItemCount(order.Order_0, order.OrderCount_0);

		Transform shop = GameObject.Find("Game/CATHOUSE").transform;
		LookAt(shop.position);
		Tap(GameCamera.Get(), shop.position);
		ShopOrderDialog dialog = UIController.sInstance.GetShopOrderDialog();
		Assert.True(Run(300, () => dialog.GetState() == PanelState.OPENED));
		int money = PlayerController.GetMoney();
		for (int i = 0; i < order.OrderCount_0; i++)
		{
			TapUI(dialog.transform.Find("UserItem_0"));
		}
		Assert.Equal(money + order.Money, PlayerController.GetMoney());
		Assert.True(Run(600, () => { ShopTests.TapAside(); return TutorialController.IsTutorialEnd("FishingOrderComplete"); }));
		NoErrors();
	}

	// A repair asked for a broken rod starts the tutorial of buying another rod: it leads to the
	// shop and the next rod there, and ends with the rod bought.
	[Fact]
	public void ARepairOfTheBrokenRodLeadsToAnotherRodInTheShop()
	{
		StartIsland("FishingBuyRod");
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		FishingController.sInstance.m_RodList["FISHINGROD"].count = 0;
		PlayerController.AddMoney(3000 - PlayerController.GetMoney(), true);
		Transform box = TutorialUtility.GetFishingRodBox().transform;
		LookAt(box.position);
		Tap(GameCamera.Get(), box.position);
		Run(10);
		TapUI("FishingRodPopUp/Menu/FrontPage/Button_0");
		TapUI("FishingRodPopUp/Info/RepairButton");
		Assert.True(FishingController.IsRodRepairing("FISHINGROD"));
		System.Func<string> step = () => Step<Tutorial_FishingBuyRod>("FishingBuyRod");
		// Its speech waits for the rod popup to be closed.
		Run(60);
		Assert.Equal("START", step());
		TapUI("FishingRodPopUp/CloseButton");
		Assert.True(Run(600, () => { ShopTests.TapAside(); return step() == "SHOP0"; }));
		AssertArrowOn("FishingBuyRod", GameObject.Find("UI/NormalUI/ShopButton").transform);
		ShopDialog shop = ShopTests.OpenShop();
		Assert.Equal("SHOP1", step());
		AssertArrowOn("FishingBuyRod", shop.GetItemTransform("FISHINGRODGOOD"));
		ShopTests.TapItem(shop, ItemList.FISHINGRODGOOD);
		TapUI(shop.transform.Find("FishingShopSpeech/Info/FishingBuyButton"));
		Assert.True(FishingController.GetRodBuyStatus("FISHINGRODGOOD"));
		Assert.Equal("MSG1", step());
		Assert.True(Run(600, () => { ShopTests.TapAside(); return TutorialController.IsTutorialEnd("FishingBuyRod"); }));
		NoErrors();
	}

	// The lost bait tutorial waits while the first bait is made; once the baits made are used up,
	// its arrow leads back to the bait factory.
	[Fact]
	public void TheBaitsMadeAndUsedUpLeadBackToTheBaitFactory()
	{
		StartIsland("FishingLostBait");
		FishingController.sInstance.UnlockFishing();
		FishingController.BuyRod("FISHINGROD");
		PlayerController.AddItemCount(ItemList.WHEAT, 1);
		System.Func<string> step = () => Step<Tutorial_FishingLostBait>("FishingLostBait");
		Transform factory = FishingController.GetBaitFactory();
		LookAt(factory.position);
		Tap(GameCamera.Get(), factory.position);
		TapUI("FacilityPanel/Button_0");
		Run(600, () => { ShopTests.TapAside(); return false; });
		Assert.Equal("WAIT_LOST", step());
		Later(300);
		Assert.True(Run(1800, () => PlayerController.GetFreeCatCount() == 1));
		LookAt(factory.position);
		Tap(GameCamera.Get(), factory.position);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.FISHINGBAIT));
		Assert.Equal("WAIT_LOST", step());

		Tap(GameCamera.Get(), Point.transform.position);
		TapUI("BaitPopUp/FISHINGBAIT");
		Assert.True(Run(3000, () => Point.IsFishing()));
		TapUI("FishingUI/FishingEndButton");
		Assert.True(Run(600, () => { ShopTests.TapAside(); return step() == "TAP_FACTORY"; }));
		AssertArrowOn("FishingLostBait", factory);
		LookAt(factory.position);
		Tap(GameCamera.Get(), factory.position);
		Assert.Equal("MSG1", step());
		Assert.True(Run(600, () => { ShopTests.TapAside(); return TutorialController.IsTutorialEnd("FishingLostBait"); }));
		NoErrors();
	}

	// The fishing spot and then the harbour repaired, its tutorial leads to the first boat in the
	// shop, then to the boat, a route and the start.
	[Fact]
	public void TheHarboursTutorialLeadsToTheFirstBoatARouteAndTheStart()
	{
		StartIsland("LetsFishery");
		RepairFishingSpot();
		RepairHarbour();
		PlayerController.AddMoney(5000 - PlayerController.GetMoney(), true);
		System.Func<string> step = () => Step<Tutorial_LetsFishery>("LetsFishery");
		Assert.True(Run(600, () => { ShopTests.TapAside(); return step() == "SHOP0"; }));
		AssertArrowOn("LetsFishery", GameObject.Find("UI/NormalUI/ShopButton").transform);
		ShopDialog shop = ShopTests.OpenShop();
		Assert.Equal("SHOP1", step());
		// The shop scrolls (1.2 s) to the boat's row, past the rods'; the arrow stands on its icon on the screen.
		Run(60);
		Assert.InRange(UICamera.Get().WorldToScreenPoint(shop.GetItemTransform("FISHERYBOAT").position).y, 0, Screen.height);
		AssertArrowOn("LetsFishery", shop.GetItemTransform("FISHERYBOAT"));
		ShopTests.TapItem(shop, ItemList.FISHERYBOAT);
		TapUI(shop.transform.Find("FisheryBoatShopSpeech/Purchase/FisheryBoatBuyButton"));
		Assert.True(Run(300, () => !shop.gameObject.activeSelf));

		Assert.Equal("TAP_BOAT", step());
		AssertArrowOn("LetsFishery", FisheryController.sInstance.GetUsingBoatObject().transform);
		TapBoat();
		Assert.Equal("TAP_ROUTE", step());
		Transform route = FisheryBoatDialog.sInstance.transform.Find("Menu/FrontPage/Button_0");
		AssertArrowOn("LetsFishery", route);
		TapUI(route);
		Assert.Equal("TAP_START", step());
		Transform start = FisheryBoatDialog.sInstance.transform.Find("Info/StartButton");
		AssertArrowOn("LetsFishery", start);
		TapUI(start);
		Assert.Equal(FisheryManager.FisheryState.SAILING, FisheryManager.sInstance.m_FisheryState);
		Assert.True(Run(600, () => { ShopTests.TapAside(); return TutorialController.IsTutorialEnd("LetsFishery"); }));
		NoErrors();
	}

	// The debug menu's fishing level button; the level-up view, if it opens, is closed by its button.
	private static bool FishingLevel(string button, int nth)
	{
		Property.debugMenu = true;
		if (Object.FindObjectOfType<DebugMenu>() == null)
		{
			new GameObject("DebugMenu").AddComponent<DebugMenu>();
		}
		GUI.Click("DebugMenu");
		Run(1);
		GUI.Click(button, nth);
		Run(30);
		Transform ok = UIController.sInstance.transform.Find("DialogFishingLevelUp/OkButton");
		if (ok != null && ok.gameObject.activeInHierarchy)
		{
			TapUI(ok);
			Run(30);
			return true;
		}
		return false;
	}

	// Each of the debug menu's fishing level buttons reaches its level and shows it in the level-up
	// view; at the top level, 16, Next, Next-1 and Max stay there.
	[Fact]
	public void TheDebugMenusFishingLevelButtonsReachTheirLevelsWithTheLevelUpView()
	{
		StartIsland();
		foreach (string button in new[] { "6", "7", "10", "14", "15", "16", "Next", "Max" })
		{
			string level = (button == "Next" || button == "Max") ? "16" : button;
			// The player's level 10 comes first in the menu.
			Assert.True(FishingLevel(button, (button == "10") ? 2 : 1), button);
			Assert.Equal(level, FishingController.GetLevel().ToString());
			Assert.Equal(level, UIController.sInstance.transform.Find("DialogFishingLevelUp/Level").GetComponent<TextMeshHelper>().text);
		}
		FishingLevel("Next-1", 1);
		Assert.Equal(16, FishingController.GetLevel());
		NoErrors();
	}

	// The boat bought in the shop through its speech; the shop closes over the boat.
	private static void BuyBoatInShop(ShopDialog shop, ItemList boat)
	{
		ShopTests.TapItem(shop, boat);
		TapUI(shop.transform.Find("FisheryBoatShopSpeech/Purchase/FisheryBoatBuyButton"));
		Assert.True(Run(300, () => !shop.gameObject.activeSelf));
		Assert.Equal(boat, FisheryController.sInstance.m_UsingBoat);
	}

	// With the first boat, at the second boat's fishing level the tutorial leads to it in the shop;
	// bought, it sails its own route and brings fish. The third comes at its level.
	[Fact]
	public void AtTheNextBoatsLevelItsTutorialLeadsToItAndItSailsItsRoute()
	{
		StartIsland();
		RepairHarbour();
		PlayerController.AddMoney(60000 - PlayerController.GetMoney(), true);
		BuyBoatInShop(ShopTests.OpenShop(), ItemList.FISHERYBOAT);
		Engine.Quit();
		StartIsland("LevelUpFishery");
		System.Func<string> step = () => Step<Tutorial_LevelUpFishery>("LevelUpFishery");
		Assert.True(Run(60, () => step() != null));
		Run(60);
		Assert.Equal("WAIT_NEW_BOAT", step());

		FishingLevel("6", 1);
		Assert.True(Run(600, () => { ShopTests.TapAside(); return step() == "SHOP0"; }));
		AssertArrowOn("LevelUpFishery", GameObject.Find("UI/NormalUI/ShopButton").transform);
		ShopDialog shop = ShopTests.OpenShop();
		Assert.Equal("SHOP1", step());
		AssertArrowOn("LevelUpFishery", shop.GetItemTransform("FISHERYBOATGOOD"));
		BuyBoatInShop(shop, ItemList.FISHERYBOATGOOD);
		Assert.Equal(40000, PlayerController.GetMoney());
		Assert.True(Run(600, () => { ShopTests.TapAside(); return TutorialController.IsTutorialEnd("LevelUpFishery"); }));

		TapBoat();
		TapUI("FisheryPopup/Menu/FrontPage/Button_0");
		TapUI("FisheryPopup/Info/StartButton");
		Assert.Equal(ItemList.FISHERYROUTEGOOD, FisheryController.sInstance.m_UsingRoute);
		Later(7200);
		FisheryManager harbour = FisheryManager.sInstance;
		Assert.True(Run(300, () => harbour.m_FisheryState == FisheryManager.FisheryState.FINISH));
		Assert.InRange(harbour.m_Catches.Count, 3, 6);
		int sardines = harbour.m_Catches.Count(f => f == ItemList.SARDINE);
		Assert.True(Run(30, () => PlayerController.GetFreeCatCount() == 1));
		TapBoat();
		Assert.Equal(sardines, PlayerController.GetItemCount(ItemList.SARDINE));

		FishingLevel("10", 2);
		shop = ShopTests.OpenShop();
		BuyBoatInShop(shop, ItemList.FISHERYBOATBEST);
		Assert.Equal(0, PlayerController.GetMoney());
		NoErrors();
	}

	#endregion
}
