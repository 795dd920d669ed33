using System.Linq;
using UnityEngine;
using Xunit;

// The island's flower beds as the player meets them from level 15: a bed bought and set down, a
// seed dragged onto it from the popup of the unlocked seeds, the flower that blooms when the
// seed's time has passed, picked into the items and counted in the flower dictionary (kept in the
// save), and the butterflies that come to the beds and give seeds when tapped.
[Collection("Engine")]
public class FlowerTests : EngineTest
{
	private static readonly Vector2Int BED_CELL = new Vector2Int(18, 11);

	public FlowerTests()
	{
		// The game starts afresh: no flowers counted by an earlier start.
		FlowerBedController.I.Achieve.Clear();
		TutorialsDone.Mark();
	}

	// The island of a player at level 15, once the account is made and its notices read.
	private static void StartIsland()
	{
		Player.Scene.Start("Main");
		Run(600, () => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Run(30);
		for (int i = 0; i < 20 && DialogBase.sInstance != null; i++)
			Tap(DialogBase.sInstance.transform.Find("OkButton"));
		Assert.Null(DialogBase.sInstance);
		PlayerController.sInstance.m_Level = PlayerController.sInstance.m_DummyLevel = FlowerBedSettings.FLOWERBED_UNLOCK_LV;
	}

	private static Vector2 OnScreen(Component obj)
	{
		Camera camera = UIController.IsUIObject(obj.transform) ? UIController.sInstance.m_UICamera : GameController.sInstance.m_MainCamera;
		return camera.WorldToScreenPoint(obj.transform.position);
	}

	// A tap as the player gives it, then frames for the island to answer.
	private static void Tap(Component obj)
	{
		Vector2 at = OnScreen(obj);
		Input.SimulateTouch(at, TouchPhase.Began);
		Input.SimulateTouch(at, TouchPhase.Ended);
		Run(30);
	}

	// The finger goes down on from and moves over to before it is lifted.
	private static void Drag(Component from, Component to)
	{
		Input.SimulateTouch(OnScreen(from), TouchPhase.Began);
		Input.SimulateTouch(OnScreen(to), TouchPhase.Moved);
		Input.SimulateTouch(OnScreen(to), TouchPhase.Ended);
		Run(4);
	}

	// Bought in the shop, the bed is set down on its cell with the decide button.
	private static FlowerBedManager BuyAndSetDownABed()
	{
		GameCamera.InstantMove(MapController.sInstance.GetPositionByCoord(BED_CELL));
		ObjectManager bought = GameController.sInstance.ItemPurchase(ItemList.FLOWERBED, false, false, BED_CELL);
		TouchController.sInstance.OnPushDecideButton();
		Run(5);
		return bought.GetComponent<FlowerBedManager>();
	}

	private static Transform SeedIcon(ItemList seed)
	{
		return UIController.sInstance.transform.Find("FlowerBedPopUp/" + seed);
	}

	// The bed is tapped and the seed dragged from its popup onto it.
	private static void Plant(FlowerBedManager bed, ItemList seed)
	{
		Tap(bed);
		Drag(SeedIcon(seed), bed);
	}

	// Time passes on the island: the debug menu's button puts the game's clock forward.
	private static void TimePasses(string button)
	{
		Property.debugMenu = true;
		if (UnityEngine.Object.FindObjectOfType<DebugMenu>() == null)
			new GameObject("DebugMenu").AddComponent<DebugMenu>();
		GUI.Click("DebugMenu");
		Run(1);
		GUI.Click(button);
		Run(1);
	}

	[Fact]
	public void ABoughtBedIsSetDownAndTheSeedDraggedFromItsPopUpIsPlanted()
	{
		m_Server.Data.functions.Remove("AUTUMN_FLOWER");
		StartIsland();
		PlayerController.AddItemCount(ItemList.FLORISTSEEDSPRINGNORMAL, 1);
		FlowerBedManager bed = BuyAndSetDownABed();
		Assert.True(bed.GetComponent<ObjectManager>().IsFixed());
		Assert.Equal((int)ItemList.FLOWERBED, MapController.sInstance.GetMapGrid(BED_CELL).m_ObjectType);
		Assert.Equal(GameController.sInstance.m_FlowerBedBox.transform, bed.transform.parent);

		// The popup shows the spring and summer seeds; the autumn ones are not yet released.
		Tap(bed);
		Assert.True(SeedIcon(ItemList.FLORISTSEEDSPRINGNORMAL).gameObject.activeInHierarchy);
		Assert.True(SeedIcon(ItemList.FLORISTSEEDSUMMERBEST).gameObject.activeInHierarchy);
		Assert.False(SeedIcon(ItemList.FLORISTSEEDAUTUMNNORMAL).gameObject.activeSelf);
		// A seed the player has none of plants nothing.
		Drag(SeedIcon(ItemList.FLORISTSEEDSUMMERNORMAL), bed);
		Assert.Equal(FlowerBedManager.GrowState.NONE, bed.m_GrowState);
		Assert.False(SeedIcon(ItemList.FLORISTSEEDSPRINGNORMAL).gameObject.activeInHierarchy);

		// The new player's cat comes to water it.
		Character cat = GameController.sInstance.m_Game.GetComponentsInChildren<Character>().Single();
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		Plant(bed, ItemList.FLORISTSEEDSPRINGNORMAL);
		Assert.Equal(FlowerBedManager.GrowState.GROWING, bed.m_GrowState);
		Assert.Equal(ItemList.FLORISTSEEDSPRINGNORMAL, bed.m_GrowItem);
		Assert.Equal(CharacterState.FlowerBedGrow, cat.State);
		Assert.Contains(bed.m_FlowerItem, FlowerBedSettings.FLOWER_POP_RATE[ItemList.FLORISTSEEDSPRINGNORMAL].Keys);
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.FLORISTSEEDSPRINGNORMAL));
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}

	[Fact]
	public void TheFlowerBloomsInItsTimeAndIsPickedIntoTheDictionaryThatTheSaveKeeps()
	{
		StartIsland();
		PlayerController.AddItemCount(ItemList.FLORISTSEEDSPRINGNORMAL, 1);
		FlowerBedManager bed = BuyAndSetDownABed();
		Plant(bed, ItemList.FLORISTSEEDSPRINGNORMAL);
		ItemList flower = bed.m_FlowerItem;

		// Tapped while it grows, nothing is picked.
		Tap(bed);
		Assert.Equal(FlowerBedManager.GrowState.GROWING, bed.m_GrowState);
		TimePasses("+10m");
		Run(5);
		Assert.Equal(FlowerBedManager.GrowState.GROWING, bed.m_GrowState);
		TimePasses("+1h");
		Run(5);
		Assert.Equal(FlowerBedManager.GrowState.FINISH, bed.m_GrowState);
		Assert.Equal(flower.ToString(), bed.m_Texture.textureName);

		int exp = PlayerController.GetExperience();
		Tap(bed);
		Assert.Equal(FlowerBedManager.GrowState.NONE, bed.m_GrowState);
		Assert.Equal(1, PlayerController.GetItemCount(flower));
		FlowerBedController.AchieveInfo info = FlowerBedController.I.Achieve[flower];
		Assert.Equal(1, info.totalCount);
		Assert.Equal(new[] { 1, 0 }, info.isAchieveClearedList);
		Run(60);
		Assert.Equal(exp + 5, PlayerController.GetExperience());

		// The next start of the game counts the flower from the save.
		Engine.Quit();
		Engine.Reset();
		FlowerBedController.I.Achieve.Clear();
		Player.Scene.Start("Main");
		Run(60);
		Assert.Equal(1, FlowerBedController.I.Achieve[flower].totalCount);
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}

	private static int Seeds()
	{
		return FlowerBedSettings.FLOWER_POP_RATE.Keys.Sum(s => PlayerController.GetItemCount(s));
	}

	[Fact]
	public void AButterflyComesToTheFlowerBedAndATapGivesSeedsAndExperience()
	{
		StartIsland();
		FlowerBedManager bed = BuyAndSetDownABed();
		Transform butterflies = AnimalController.sInstance.m_ButterflyBox;
		Run(90 * 30, () => butterflies.childCount > 0);
		Assert.Equal(1, butterflies.childCount);
		ButterflyAnimationManager butterfly = butterflies.GetChild(0).GetComponent<ButterflyAnimationManager>();
		Assert.True(Vector3.Distance(bed.transform.position + Vector3.up * 2.5f, butterfly.transform.position) < 1f);

		int exp = PlayerController.GetExperience();
		int seeds = Seeds();
		Tap(butterfly);
		Assert.True(butterfly == null);
		Assert.True(Seeds() > seeds);
		Run(60);
		Assert.Equal(exp + 1, PlayerController.GetExperience());
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}

	[Fact]
	public void NoButterflyComesToAnIslandWithoutAFlowerBed()
	{
		StartIsland();
		Run(90 * 30);
		Assert.Equal(0, AnimalController.sInstance.m_ButterflyBox.childCount);
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}
}
