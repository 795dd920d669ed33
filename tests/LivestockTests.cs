using System.Linq;
using UnityEngine;
using Xunit;

// Cows and pigs as a player meets them: from level 35 the cow pasture and a cow, from 42 the pig
// pen and a pig are bought from the shop's animal shelf; a tap on the pen feeds the animal (a
// soybean for the cow, a pumpkin for the pig), and once its time has passed a tap collects the
// milk or the pork.
[Collection("Engine")]
public class LivestockTests : EngineTest
{
	public LivestockTests()
	{
		TutorialsDone.Mark();
	}

	public override void Dispose()
	{
		Property.debugMenu = false;
		base.Dispose();
	}

	// The debug menu's button pressed.
	private static void DebugButton(string button)
	{
		GUI.Click("DebugMenu");
		Run(1);
		GUI.Click(button);
		Run(5);
	}

	// A new player's island, with coins given by the debug menu.
	private static void StartIsland()
	{
		Player.Scene.Start("Main");
		Until(() => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Run(30);
		Property.debugMenu = true;
		new GameObject("DebugMenu").AddComponent<DebugMenu>();
		DebugButton("1M");
	}

	// The debug menu's level buttons take the player up to the level; the level-up notice is read
	// and closed, and its show ends.
	private static void LevelUp(int level, params string[] buttons)
	{
		foreach (string button in buttons)
		{
			DebugButton(button);
		}
		Assert.Equal(level, PlayerController.GetLevel());
		for (int i = 0; i < 20 && DialogBase.sInstance != null; i++)
		{
			Tap(UICamera.Get(), DialogBase.sInstance.transform.Find("OkButton").position);
			// A level reached while the notice was up shows its own once the touches are back.
			Until(() => DialogBase.sInstance != null || TouchController.m_TouchableFlag);
			Run(2);
		}
		Assert.Null(DialogBase.sInstance);
		Until(() => TouchController.m_TouchableFlag);
	}

	// A finger put down on what the camera shows at world and lifted again.
	private static void Tap(Camera camera, Vector3 world)
	{
		Vector3 screen = camera.WorldToScreenPoint(world);
		Input.SimulateTouch(screen, TouchPhase.Began);
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Run(30);
	}

	// The pen is bought on the animal shelf and set down on the cell, then an animal is bought
	// for it, each at its first price.
	private static DomesticAnimalManager BuyPenAndAnimal(ItemList pen, ItemList animal, Vector2Int cell, int price)
	{
		int money = PlayerController.GetMoney();
		DomesticAnimalManager bought = ShopTests.BuyAndPlace(pen, cell).GetComponent<DomesticAnimalManager>();
		Assert.Equal(cell, bought.GetComponent<ObjectManager>().m_Coord);
		ShopTests.Buy(ShopTests.OpenShop(), animal);
		Until(() => bought.GetActiveAnimalCount() == 1);
		Assert.Equal(money - price, PlayerController.GetMoney());
		return bought;
	}

	// The animal fed with a tap on its pen makes its product over its time; a tap collects it.
	private static void FeedAndCollect(DomesticAnimalManager pen, ItemList feed, ItemList product)
	{
		int fed = PlayerController.GetItemCount(feed);
		FishingTests.LookAt(pen.transform.position);
		Tap(Camera.main, pen.transform.position);
		AnimalManager animal = pen.GetComponentsInChildren<AnimalManager>().Single();
		Assert.Equal(AnimalManager.AnimalState.WAITING, animal.m_State);
		Assert.Equal(fed - 1, PlayerController.GetItemCount(feed));
		FacilityTests.TimePasses("+10h");
		Assert.Equal(AnimalManager.AnimalState.FINISH, animal.m_State);
		Tap(Camera.main, pen.transform.position);
		Assert.Equal(1, PlayerController.GetItemCount(product));
		Assert.Equal(AnimalManager.AnimalState.NONE, animal.m_State);
	}

	[Fact]
	public void AtLevel35TheCowPastureAndACowAreBoughtAndGiveMilk()
	{
		StartIsland();
		LevelUp(34, "+30", "+3");
		// Below level 35 the pasture cannot be bought.
		int money = PlayerController.GetMoney();
		ShopDialog shop = ShopTests.OpenShop();
		ShopTests.Buy(shop, ItemList.COWPASTURE);
		Assert.True(ObjectManager.m_MovingObject == null);
		Assert.Equal(money, PlayerController.GetMoney());
		Tap(UICamera.Get(), shop.transform.Find("CloseButton").position);
		LevelUp(35, "+1");
		DomesticAnimalManager pasture = BuyPenAndAnimal(ItemList.COWPASTURE, ItemList.COW, new Vector2Int(17, 6), 600 + 200);
		FeedAndCollect(pasture, ItemList.SOYBEAN, ItemList.MILK);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void AtLevel42ThePigPenAndAPigAreBoughtAndGivePork()
	{
		StartIsland();
		LevelUp(42, "+40", "+1");
		DomesticAnimalManager pen = BuyPenAndAnimal(ItemList.PIGPEN, ItemList.PIG, new Vector2Int(17, 6), 400 + 150);
		FeedAndCollect(pen, ItemList.PUMPKINCROP, ItemList.PORK);
		Assert.Equal("", m_Errors.ToString());
	}
}
