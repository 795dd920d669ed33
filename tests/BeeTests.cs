using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Beekeeping as a player at level 3 meets it: the bee tutorial leads to the apiary and a bee on
// the shop's animal shelf; the bee, fed with astragalus, makes honey that a tap collects, which
// ends the tutorial that waits for it; the apiary and its bee are kept by the save.
[Collection("Engine")]
public class BeeTests : EngineTest
{
	public BeeTests()
	{
		// Every tutorial has ended but the bee tutorials.
		TutorialsDone.Mark();
		TutorialController.SaveData save = Nyanko.JSONSerializer.Deserialize<TutorialController.SaveData>(PlayerPrefs.GetString("Tutorial"));
		save.ended.RemoveAll(name => name.StartsWith("Bee"));
		PlayerPrefs.SetString("Tutorial", Nyanko.JSONSerializer.Serialize(save));
	}

	public override void Dispose()
	{
		Property.debugMenu = false;
		base.Dispose();
	}

	// The island of a new player who has reached level 3.
	private static void StartIsland()
	{
		Player.Scene.Start("Main");
		Until(() => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Run(30);
		PlayerController.AddExperience(40);
		Assert.Equal(3, PlayerController.GetLevel());
		Run(5);
	}

	private static void Restart()
	{
		Engine.Quit();
		Engine.Reset();
		Player.Scene.Start("Main");
		Until(() => PlayerController.sInstance != null && SaveDataManager.GetLoadFinishFlag());
		Run(30);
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

	// The island dragged until the point is in view, and tapped there.
	private static void TapIsland(Vector3 world)
	{
		FishingTests.LookAt(world);
		Tap(Camera.main, world);
		Run(25);
	}

	private static DomesticAnimalManager Apiary()
	{
		return GameController.sInstance.m_ApiaryBox.GetComponentInChildren<DomesticAnimalManager>();
	}

	private static AnimalManager Bee()
	{
		return Apiary().GetComponentsInChildren<AnimalManager>().Single();
	}

	// The step a bee tutorial runs, or null when it does not run.
	private static string Step(string tutorial)
	{
		TutorialBase running = TutorialController.GetRunningTutorial(tutorial);
		if (running == null)
		{
			return null;
		}
		return running is Tutorial_Beekeeping ? Tutorial_Beekeeping.GetStateName(running.Progress) : Tutorial_BeeComplete2.GetStateName(running.Progress);
	}

	// The bee tutorial is followed: the apiary is bought and set down on the cell, then a bee.
	private static void BuyApiaryAndBee(Vector2Int cell)
	{
		PlayerController.AddMoney(GameController.GetCoinPrice(ItemList.APIARY) + GameController.GetCoinPrice(ItemList.BEE) - PlayerController.GetMoney(), true);
		FishingTests.LookAt(MapController.sInstance.GetPositionByCoord(cell));
		Until(() => { ShopTests.TapAside(); return Step("Bee") == "SHOP_A1"; });
		ShopTests.Buy(ShopTests.OpenShop(), ItemList.APIARY);
		ShopTests.PlaceAt(cell);
		Until(() => { ShopTests.TapAside(); return Step("Bee") == "SHOP_B1"; });
		ShopTests.Buy(ShopTests.OpenShop(), ItemList.BEE);
		Until(() => TutorialUtility.GetBee().Length == 1);
	}

	// The bee tutorial points at the shop button, the apiary on the animal shelf (refused while the
	// coins are too few, nothing spent) and the apiary is set down; then at a bee, bought, and it
	// ends.
	[Fact]
	public void TheBeeTutorialLeadsToTheApiaryAndABee()
	{
		StartIsland();
		PlayerController.AddMoney(300 - PlayerController.GetMoney(), true);
		Until(() => { ShopTests.TapAside(); return Step("Bee") == "SHOP_A1"; });
		TutorialBase bee = TutorialController.GetRunningTutorial("Bee");
		Assert.Equal(UIController.sInstance.transform.Find("NormalUI/ShopButton").position, bee.line.UIArrow.transform.position);

		FishingTests.LookAt(MapController.sInstance.GetPositionByCoord(new Vector2Int(17, 6)));
		ShopDialog shop = ShopTests.OpenShop();
		Assert.Equal("SHOP_A2", Step("Bee"));
		Until(() => bee.line.UIArrow.activeSelf);
		Assert.Equal(shop.GetItemTransform("APIARY").position, bee.line.UIArrow.transform.position);
		ShopTests.Buy(shop, ItemList.APIARY);
		Assert.Equal(CautionDialog.CautionType.SHORTAGE_MONEY, ((CautionDialog)DialogBase.sInstance).Type);
		Assert.Equal(300, PlayerController.GetMoney());
		Assert.True(ObjectManager.m_MovingObject == null);
		TapUI(DialogBase.sInstance.transform.Find("OkButton"));
		Run(15);

		PlayerController.AddMoney(500 - PlayerController.GetMoney(), true);
		TapUI(shop.AkindoDialog.m_BuyButton.transform);
		Run(15);
		Assert.Equal("SHOP_A3", Step("Bee"));
		ShopTests.PlaceAt(new Vector2Int(17, 6));
		Assert.Equal(100, PlayerController.GetMoney());
		Assert.NotNull(TutorialUtility.GetApiary());

		Until(() => { ShopTests.TapAside(); return Step("Bee") == "SHOP_B1"; });
		shop = ShopTests.OpenShop();
		Until(() => Step("Bee") == "SHOP_B2" && bee.line.UIArrow.activeSelf);
		Assert.Equal(shop.GetItemTransform("BEE").position, bee.line.UIArrow.transform.position);
		ShopTests.Buy(shop, ItemList.BEE);
		Assert.Equal(0, PlayerController.GetMoney());
		Until(() => TutorialController.IsTutorialEnd("Bee"));
		Until(() => TutorialUtility.GetBee().Length == 1);
		Assert.Equal("", m_Errors.ToString());
	}

	// The bee is fed with astragalus by a tap on the apiary and makes honey over its time; the
	// tutorial that follows the bee tutorial points at the apiary once the honey is made and ends
	// when a tap collects it into the items, which the animal achievement counts.
	[Fact]
	public void TheBeeIsFedAndItsHoneyCollectedWhichEndsTheHoneyTutorial()
	{
		StartIsland();
		BuyApiaryAndBee(new Vector2Int(17, 6));
		Until(() => Step("BeeComplete2") == "WAIT_GROW");
		AnimalManager bee = Bee();
		int astragalus = PlayerController.GetItemCount(ItemList.ASTRAGALUS);
		TapIsland(Apiary().transform.position);
		Assert.Equal(AnimalManager.AnimalState.WAITING, bee.m_State);
		Assert.Equal(astragalus - 1, PlayerController.GetItemCount(ItemList.ASTRAGALUS));

		FacilityTests.TimePasses("+10m");
		Assert.Equal("WAIT_GROW", Step("BeeComplete2"));
		FacilityTests.TimePasses("+1h");
		Until(() => Step("BeeComplete2") == "END");
		Assert.Equal(AnimalManager.AnimalState.FINISH, bee.m_State);
		Assert.True(TutorialController.GetRunningTutorial("BeeComplete2").line.GameArrow.activeSelf);
		int experience = PlayerController.GetExperience();
		TapIsland(Apiary().transform.position);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.HONEY));
		Assert.Equal(1, AchievementController.GetSaveData().records["ANIMAL"].c);
		Assert.Equal(AnimalManager.AnimalState.NONE, bee.m_State);
		Until(() => TutorialController.IsTutorialEnd("BeeComplete2"));
		Assert.Equal(experience + 6, PlayerController.GetExperience());
		Assert.Equal("", m_Errors.ToString());
	}

	// The apiary and its fed bee are kept over a restart, and the honey is made after it.
	[Fact]
	public void TheApiaryAndItsBeeAreKeptOverARestart()
	{
		StartIsland();
		BuyApiaryAndBee(new Vector2Int(17, 6));
		TapIsland(Apiary().transform.position);
		Assert.Equal(AnimalManager.AnimalState.WAITING, Bee().m_State);
		Run(60);
		Restart();
		Assert.NotNull(Apiary());
		Assert.Equal(new Vector2Int(17, 6), Apiary().GetComponent<ObjectManager>().m_Coord);
		Assert.True(Bee().gameObject.activeSelf);
		Assert.Equal(AnimalManager.AnimalState.WAITING, Bee().m_State);
		FacilityTests.TimePasses("+1h");
		TapIsland(Apiary().transform.position);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.HONEY));
		Assert.Equal("", m_Errors.ToString());
	}
}
