using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FarmTests : EngineTest
{
	public FarmTests()
	{
		// The game starts afresh: no fields of an earlier start are growing.
		FieldManager.ResetStaticValues();
		TutorialsDone.Mark();
	}

	public override void Dispose()
	{
		Property.debugMenu = false;
		base.Dispose();
	}

	new static void Run(int frames, Func<bool> done = null)
	{
		for (int i = 0; i < frames && (done == null || !done()); i++)
		{
			Engine.Step();
			Thread.Sleep(2);
		}
	}

	static void StartIsland()
	{
		Player.Scene.Start("Main");
		Run(600, () => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Run(30);
		// The new player's cat is sent away: the tests buy the cat they watch.
		CatController.DebugRemoveNeetCat();
		// The camera is put over the farm.
		GameCamera.InstantMove(Fields()[0].transform.position);
	}

	static Vector2 OnScreen(Component obj)
	{
		Camera camera = UIController.IsUIObject(obj.transform) ? UIController.sInstance.m_UICamera : GameController.sInstance.m_MainCamera;
		return camera.WorldToScreenPoint(obj.transform.position);
	}

	// A tap as the player gives it, then frames for the island to answer.
	static void Tap(Component obj)
	{
		Vector2 at = OnScreen(obj);
		Input.SimulateTouch(at, TouchPhase.Began);
		Input.SimulateTouch(at, TouchPhase.Ended);
		Run(30);
	}

	// The finger goes down on from and moves over each of over before it is lifted.
	internal static void Drag(Component from, params Component[] over)
	{
		Input.SimulateTouch(OnScreen(from), TouchPhase.Began);
		foreach (Component obj in over)
			Input.SimulateTouch(OnScreen(obj), TouchPhase.Moved);
		Input.SimulateTouch(OnScreen(over.Last()), TouchPhase.Ended);
		Run(over.Length + 3);
	}

	// The player reads the dialogs in front and closes them with their OK buttons.
	static void CloseDialogs()
	{
		for (int i = 0; i < 20 && DialogBase.sInstance != null; i++)
			Tap(DialogBase.sInstance.transform.Find("OkButton"));
		Assert.Null(DialogBase.sInstance);
	}

	static FieldManager[] Fields()
	{
		return GameController.sInstance.m_FieldBox.GetComponentsInChildren<FieldManager>();
	}

	internal static Transform PopUpIcon(string name)
	{
		return UIController.sInstance.transform.Find("FieldPopUp/" + name);
	}

	[Fact]
	public void TheRipeWheatIsHarvestedWithTheSickle()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		Tap(fields[0]);
		Assert.True(PopUpIcon("HARVEST").gameObject.activeInHierarchy);
		Drag(PopUpIcon("HARVEST"), fields);
		Assert.All(fields, f => Assert.Equal(FieldManager.FieldState.NONE, f.m_State));
		Assert.Equal(8, PlayerController.GetItemCount(ItemList.WHEAT));
		// Three experience a wheat field: the ten of level 1 are passed.
		Assert.Equal(2, PlayerController.GetLevel());
		Assert.Equal(2, PlayerController.GetExperience());
		Assert.Equal(4, fields.Count(f => f.m_ExpStarList.Any(star => star.activeSelf)));
	}

	[Fact]
	public void TheStarsFillTheGaugeAndTheLevelUpShowsWhatItUnlocks()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		Tap(fields[0]);
		Drag(PopUpIcon("HARVEST"), fields);
		Run(60);
		LevelUpDialog dialog = DialogBase.sInstance as LevelUpDialog;
		Assert.NotNull(dialog);
		Assert.Equal("2", dialog.transform.Find("Level").GetComponent<TextMeshHelper>().text);
		Assert.Equal(2, PlayerController.GetDummyLevel());
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.CORN));
		// The farm achievement counts the eight wheat harvested, not the corn the level gave.
		Assert.Equal(8, AchievementController.GetSaveData().records["FARM"].c);
		Assert.Equal("CORN", dialog.transform.Find("Items").GetComponent<TextMeshHelper>().text);
		Tap(dialog.transform.Find("OkButton"));
		Assert.Null(DialogBase.sInstance);
		Assert.True(TouchController.m_TouchableFlag);
	}

	[Fact]
	public void WheatIsPlantedInTheEmptyFieldsAndACatComesToFarm()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		HarvestTheWheat();
		// With no cat free the wheat grows all the same.
		Tap(fields[0]);
		Assert.True(PopUpIcon("WHEAT").gameObject.activeInHierarchy);
		Drag(PopUpIcon("WHEAT"), fields[0], fields[1]);
		Assert.Equal(6, PlayerController.GetItemCount(ItemList.WHEAT));
		Assert.All(fields.Take(2), f => Assert.Equal(FieldManager.FieldState.GROWING, f.m_State));
		Assert.All(fields.Take(2), f => Assert.Equal(ItemList.WHEAT, f.m_GrowItem));
		Assert.Equal(FieldManager.FieldState.NONE, fields[3].m_State);

		Character cat = CatController.PurchaseNewCat();
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		Tap(fields[2]);
		Drag(PopUpIcon("WHEAT"), fields[2]);
		Assert.Equal(3, FieldManager.GetGrowingField(ItemList.WHEAT).Count);
		Assert.Equal(CharacterState.Farming, cat.State);
		Assert.Equal("", m_Errors.ToString());
	}

	// Corn, handed out at level 2, and the astragalus of level 3 are sown from their levels and
	// harvested.
	[Fact]
	public void CornAndAstragalusAreSownFromTheirLevelsAndHarvested()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		HarvestTheWheat();
		Tap(fields[0]);
		Assert.False(PopUpIcon("ASTRAGALUS").gameObject.activeSelf);
		Drag(PopUpIcon("CORN"), fields[0]);
		PlayerController.AddExperience(PlayerController.GetNextLevelExperience());
		Run(60);
		CloseDialogs();
		Tap(fields[1]);
		Drag(PopUpIcon("ASTRAGALUS"), fields[1]);

		TimePasses("+10m");
		Run(5);
		Assert.Equal("farm_CORN03", fields[0].m_Texture.textureName);
		Tap(fields[0]);
		Drag(PopUpIcon("HARVEST"), fields[0], fields[1]);
		Assert.Equal(3, PlayerController.GetItemCount(ItemList.CORN));
		Assert.Equal(3, PlayerController.GetItemCount(ItemList.ASTRAGALUS));
		Assert.Equal("", m_Errors.ToString());
	}

	// Time passes on the island: the debug menu's button (+1m, +10m, +1h ...) puts the game's
	// clock forward.
	static void TimePasses(string button)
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
	public void TheWheatRipensWhenItsTimeHasPassed()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		Character cat = HarvestTheWheatAndBuyACat();
		Tap(fields[0]);
		Drag(PopUpIcon("WHEAT"), fields[0]);
		Run(30);
		Assert.Equal("farm_WHEAT00", fields[0].m_Texture.textureName);
		Assert.Equal(CharacterState.Farming, cat.State);

		TimePasses("+10m");
		Run(5);
		Assert.Equal(FieldManager.FieldState.FINISH, fields[0].m_State);
		Assert.Equal("farm_WHEAT03", fields[0].m_Texture.textureName);
		Assert.Empty(FieldManager.GetGrowingField(ItemList.WHEAT));
		// The cat has nothing left to tend and goes back to walking.
		Run(1500, () => cat.State == CharacterState.Walk);
		Assert.Equal(CharacterState.Walk, cat.State);
		Assert.Equal(1, PlayerController.GetFreeCatCount());
		Assert.Equal("", m_Errors.ToString());
	}

	// The first wheat is harvested and the level up read.
	internal static void HarvestTheWheat()
	{
		FieldManager[] fields = Fields();
		Tap(fields[0]);
		Drag(PopUpIcon("HARVEST"), fields);
		Run(60);
		CloseDialogs();
	}

	// The first wheat is harvested and the level up read; a cat is bought and waits for work.
	static Character HarvestTheWheatAndBuyACat()
	{
		HarvestTheWheat();
		Character cat = CatController.PurchaseNewCat();
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		return cat;
	}

	// The game is closed and started again on the same data: the fields of the process before
	// are gone with it.
	static void Restart()
	{
		Engine.Quit();
		Engine.Reset();
		FieldManager.ResetStaticValues();
		Player.Scene.Start("Main");
		Run(60);
	}

	// The levels go on to the highest that the game waits for (the pig pen's 42): a debug build's
	// menu takes the player up forty levels, experience the last one, and the save loads at it.
	[Fact]
	public void TheLevelsGoOnToTheHighestUnlockLevel()
	{
		Property.debugMenu = true;
		StartIsland();
		GUI.Click("DebugMenu");
		Run(1);
		GUI.Click("+40");
		Run(1);
		Assert.Equal(41, PlayerController.GetLevel());
		PlayerController.AddExperience(PlayerController.GetNextLevelExperience());
		Assert.Equal(42, PlayerController.GetLevel());
		Restart();
		Assert.Equal(42, PlayerController.GetLevel());
		Assert.Equal("", m_Errors.ToString());
	}

	// The cat tending a growing field when the game closes tends it again after the restart, no
	// cat more is made, and the wheat ripens.
	[Fact]
	public void TheCatTendingAFieldTendsItAgainAfterARestart()
	{
		StartIsland();
		HarvestTheWheatAndBuyACat();
		Tap(Fields()[0]);
		Drag(PopUpIcon("WHEAT"), Fields()[0]);
		Restart();
		Character[] cats = GameController.sInstance.m_Game.GetComponentsInChildren<Character>();
		Assert.Equal(CharacterState.Farming, Assert.Single(cats).State);
		Assert.Equal(1, PlayerController.GetAllCatCount());
		TimePasses("+10m");
		Run(5);
		Assert.Equal(FieldManager.FieldState.FINISH, Fields()[0].m_State);
		Assert.Equal("", m_Errors.ToString());
	}

	// Wheat planted while no cat is owned grows on over a restart, and no cat is made for it.
	[Fact]
	public void WheatPlantedWithNoCatGrowsOnAfterARestartWithNoCatMade()
	{
		StartIsland();
		HarvestTheWheat();
		Tap(Fields()[0]);
		Drag(PopUpIcon("WHEAT"), Fields()[0]);
		Restart();
		Assert.Empty(GameController.sInstance.m_Game.GetComponentsInChildren<Character>());
		Assert.Equal(0, PlayerController.GetAllCatCount());
		Assert.Equal(FieldManager.FieldState.GROWING, Fields()[0].m_State);
		Assert.Equal("", m_Errors.ToString());
	}

	// The first island's chicken is kept by the save: after a restart its egg is still ready.
	[Fact]
	public void TheChickenIsKeptOverARestart()
	{
		StartIsland();
		Restart();
		DomesticAnimalManager coop = GameController.sInstance.m_ChickenCoopBox.GetComponentInChildren<DomesticAnimalManager>();
		GameCamera.InstantMove(coop.transform.position);
		Tap(coop);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.EGG));
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void TheChickenIsFedWithWheatAndGivesAnEgg()
	{
		StartIsland();
		Character cat = HarvestTheWheatAndBuyACat();
		DomesticAnimalManager coop = GameController.sInstance.m_ChickenCoopBox.GetComponentInChildren<DomesticAnimalManager>();
		AnimalManager chicken = coop.GetComponentInChildren<AnimalManager>();
		GameCamera.InstantMove(coop.transform.position);

		// The first island's chicken has its egg ready.
		Tap(coop);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.EGG));
		Assert.Equal(AnimalManager.AnimalState.NONE, chicken.m_State);
		Run(30);
		Assert.Equal(2 + 4, PlayerController.GetExperience());

		Tap(chicken);
		Assert.Equal(AnimalManager.AnimalState.WAITING, chicken.m_State);
		Assert.Equal(7, PlayerController.GetItemCount(ItemList.WHEAT));
		Assert.Equal(CharacterState.CareAnimal, cat.State);

		TimePasses("+1h");
		Run(5);
		Assert.Equal(AnimalManager.AnimalState.FINISH, chicken.m_State);
		Tap(coop);
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.EGG));
		Assert.Equal("", m_Errors.ToString());
	}

	static DomesticAnimalManager Coop()
	{
		return GameController.sInstance.m_ChickenCoopBox.GetComponentInChildren<DomesticAnimalManager>();
	}

	// The first island's coop takes two chickens more from the animal shelf, at the second and
	// third of the chickens' prices; the three, fed, each give an egg.
	[Fact]
	public void TheCoopTakesThreeChickensAtTheirPricesAndEachGivesAnEgg()
	{
		StartIsland();
		HarvestTheWheat();
		// The shop shows chickens from level 4.
		for (int level = 2; level < 4; level++)
			PlayerController.AddExperience(PlayerController.GetNextLevelExperience());
		Run(60);
		CloseDialogs();
		GameCamera.InstantMove(Coop().transform.position);
		Tap(Coop());
		PlayerController.AddMoney(60 + 70 - PlayerController.GetMoney(), true);
		ShopTests.Buy(ShopTests.OpenShop(), ItemList.CHICKEN);
		Run(300, () => Coop().GetActiveAnimalCount() == 2);
		Assert.Equal(70, PlayerController.GetMoney());
		ShopTests.Buy(ShopTests.OpenShop(), ItemList.CHICKEN);
		Run(300, () => Coop().GetActiveAnimalCount() == 3);
		Assert.Equal(0, PlayerController.GetMoney());

		Tap(Coop());
		Assert.Equal(8 - 3, PlayerController.GetItemCount(ItemList.WHEAT));
		TimePasses("+1h");
		Run(5);
		Tap(Coop());
		Assert.Equal(1 + 3, PlayerController.GetItemCount(ItemList.EGG));
		Assert.Equal("", m_Errors.ToString());
	}

	// The cat tending the fed chickens when the game closes tends them again after the restart,
	// and comes back free once the eggs are made.
	[Fact]
	public void TheCatTendingTheChickensIsBackAfterARestartAndFreeOnceTheEggsAreMade()
	{
		StartIsland();
		Character cat = HarvestTheWheatAndBuyACat();
		GameCamera.InstantMove(Coop().transform.position);
		Tap(Coop());
		Tap(Coop());
		Assert.Equal(CharacterState.CareAnimal, cat.State);
		Restart();
		cat = Assert.Single(GameController.sInstance.m_Game.GetComponentsInChildren<Character>());
		Assert.Equal(CharacterState.CareAnimal, cat.State);
		Assert.Equal(1, PlayerController.GetAllCatCount());
		TimePasses("+1h");
		Run(1500, () => cat.State == CharacterState.Walk);
		Assert.Equal(CharacterState.Walk, cat.State);
		Assert.Equal(1, PlayerController.GetFreeCatCount());
		Assert.Equal("", m_Errors.ToString());
	}

	GameServer.UserRecord User
	{
		get { lock (m_Server.State.Lock) return m_Server.State.FindById(PlayerController.GetUserId()); }
	}

	// The player's rubies as the server holds them, read again by the game.
	void GiveRubies(int count)
	{
		User.gold = count;
		bool read = false;
		WebRequest.sInstance.GetUserData(r => read = true);
		Run(600, () => read);
	}

	// The waiting thing is tapped; its meter's button, over it on the island, asks to spend the
	// rubies, and the dialog's OK spends them.
	static void SkipWithRubies(Component waiting)
	{
		Tap(waiting);
		Vector2 at = GameController.sInstance.m_MainCamera.WorldToScreenPoint(GrowMeter.sInstance.transform.Find("ShortageButton").position);
		Input.SimulateTouch(at, TouchPhase.Began);
		Input.SimulateTouch(at, TouchPhase.Ended);
		Run(30);
		Tap(UIController.GetDialog<UseRubyDialog>(UseRubyDialog.DIALOG_NAME).transform.Find("OkButton"));
	}

	[Fact]
	public void AGrowingFieldShowsItsMeterWhoseButtonEndsTheWaitForTheRubiesTheServerTakes()
	{
		StartIsland();
		FieldManager field = Fields()[0];
		HarvestTheWheat();
		Tap(field);
		Drag(PopUpIcon("WHEAT"), field);

		// Too few rubies: the ruby shop is offered and the wheat grows on.
		SkipWithRubies(field);
		Assert.Same(field, GrowMeter.sInstance.Farm);
		Assert.Equal("DialogAddRuby", DialogBase.sInstance.name);
		Assert.Equal(FieldManager.FieldState.GROWING, field.m_State);
		Tap(DialogBase.sInstance.transform.Find("CloseButton"));

		GiveRubies(10);
		SkipWithRubies(field);
		// The server's reply to the spending is waited for in real time.
		Until(() => field.m_State == FieldManager.FieldState.FINISH);
		Assert.Equal(FieldManager.FieldState.FINISH, field.m_State);
		Assert.Equal(9, User.gold);
		Assert.Equal(9, PlayerController.GetRuby());
		Assert.Equal("", m_Errors.ToString());
	}

	// The meter of the tapped tree shows its watering can, which the finger drags onto the tree.
	static void WaterWithTheCan(TreeManager tree)
	{
		Assert.Same(tree, GrowMeter.sInstance.Tree);
		Vector2 can = GameController.sInstance.m_MainCamera.WorldToScreenPoint(GrowMeter.sInstance.transform.Find("WateringCan").position);
		Input.SimulateTouch(can, TouchPhase.Began);
		Input.SimulateTouch(OnScreen(tree), TouchPhase.Moved);
		Input.SimulateTouch(OnScreen(tree), TouchPhase.Ended);
		Run(5);
	}

	// Watered, the tree's meter ends its growth for rubies; its bananas are picked.
	[Fact]
	public void ABoughtBananaTreeIsWateredAndItsBananasPicked()
	{
		StartIsland();
		Character cat = HarvestTheWheatAndBuyACat();
		// Bought in the shop, the tree is put down where the camera looks.
		GameCamera.InstantMove(MapController.sInstance.GetPositionByCoord(new Vector2Int(10, 2)));
		ObjectManager bought = GameController.sInstance.ItemPurchase(ItemList.BANANATREE);
		TouchController.sInstance.OnPushDecideButton();
		Run(5);
		Assert.Equal((int)ItemList.BANANATREE, MapController.sInstance.GetMapGrid(bought.m_Coord).m_ObjectType);
		TreeManager tree = bought.GetComponent<TreeManager>();

		Tap(tree);
		WaterWithTheCan(tree);
		Assert.Equal(TreeManager.TreeState.Step2, tree.m_State);
		Assert.Equal(CharacterState.TreeGrow, cat.State);
		// The growing tree's meter ends the wait for rubies.
		GiveRubies(10);
		SkipWithRubies(tree);
		Assert.Same(tree, GrowMeter.sInstance.Tree);
		Run(300, () => tree.m_State == TreeManager.TreeState.FINISH);
		Assert.Equal(TreeManager.TreeState.FINISH, tree.m_State);
		Assert.Equal(7, User.gold);
		FruitManager fruit = tree.GetComponentInChildren<FruitManager>();
		Assert.NotNull(fruit);

		Tap(fruit);
		Assert.Equal(3, PlayerController.GetItemCount(ItemList.BANANA));
		Assert.Equal(TreeManager.TreeState.WAIT, tree.m_State);
		Assert.False(fruit.gameObject.activeSelf);
		Run(30);
		Assert.Equal(2 + 5, PlayerController.GetExperience());
		Assert.Equal("", m_Errors.ToString());
	}

	// The apple, cacao and coconut trees are bought from the tree shelf at their levels, watered
	// and their fruits picked.
	[Fact]
	public void TheFruitTreesAreBoughtFromTheTreeShelfWateredAndPicked()
	{
		StartIsland();
		while (PlayerController.GetLevel() < 12)
			PlayerController.AddExperience(PlayerController.GetNextLevelExperience());
		Run(60);
		CloseDialogs();
		PlayerController.AddMoney(500 + 800 + 1200 - PlayerController.GetMoney(), true);
		FruitTreesAreBoughtWateredAndPicked(new Vector2Int(18, 11), ItemList.APPLETREE, ItemList.CACAOTREE, ItemList.COCONUTTREE);
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.Equal("", m_Errors.ToString());
	}

	// Each tree is bought from the tree shelf and set down, two cells below the one before,
	// then tapped and watered with its meter's can; ten hours on, its fruits are picked.
	internal static void FruitTreesAreBoughtWateredAndPicked(Vector2Int first, params ItemList[] kinds)
	{
		TreeManager[] trees = new TreeManager[kinds.Length];
		for (int i = 0; i < kinds.Length; i++)
		{
			trees[i] = ShopTests.BuyAndPlace(kinds[i], first - new Vector2Int(0, 2 * i)).GetComponent<TreeManager>();
			Tap(trees[i]);
			WaterWithTheCan(trees[i]);
			Assert.Equal(TreeManager.TreeState.Step2, trees[i].m_State);
		}
		TimePasses("+10h");
		Run(5);
		foreach (TreeManager tree in trees)
		{
			Assert.Equal(TreeManager.TreeState.FINISH, tree.m_State);
			GameCamera.InstantMove(tree.transform.position);
			Tap(tree.GetComponentInChildren<FruitManager>());
			Assert.Equal(TreeManager.TreeState.WAIT, tree.m_State);
			Assert.Equal(3, PlayerController.GetItemCount(tree.m_GrowItem));
		}
	}

	// The banana tree's tutorials at level 2: the tree is bought and set down where the arrows point,
	// then tapped, and the watering can of its meter, which the arrow shows, dragged onto it; the
	// watered tree grows and the watering tutorial has ended.
	[Fact]
	public void TheBananaTreeIsBoughtAndWateredWhereItsTutorialsPoint()
	{
		TutorialController.SaveData save = Nyanko.JSONSerializer.Deserialize<TutorialController.SaveData>(PlayerPrefs.GetString("Tutorial"));
		save.ended.RemoveAll(t => t.StartsWith("Banana"));
		PlayerPrefs.SetString("Tutorial", Nyanko.JSONSerializer.Serialize(save));
		StartIsland();
		GameCamera.InstantMove(MapController.sInstance.GetPositionByCoord(new Vector2Int(10, 2)));
		// A tap at the screen's corner reads a speech or a panel on.
		Action readOn = () =>
		{
			Input.SimulateTouch(new Vector2(10, 10), TouchPhase.Began);
			Input.SimulateTouch(new Vector2(10, 10), TouchPhase.Ended);
			Run(30);
		};
		PlayerController.AddExperience(PlayerController.GetNextLevelExperience());
		TutorialBase banana = null;
		Run(60, () => (banana = TutorialController.GetRunningTutorial("Banana")) != null && banana.line.Speech != null);
		readOn();
		// The shop button, the tree on its shelf (tapped where the screen shows it), the buy button.
		Transform shopButton = UIController.sInstance.transform.Find("NormalUI/ShopButton");
		Assert.Equal(shopButton.position, banana.line.UIArrow.transform.position);
		Tap(shopButton);
		ShopDialog shop = UIController.GetDialog<ShopDialog>("DialogSHOP");
		Run(60, () => shop.GetState() == PanelState.OPENED);
		Assert.Equal(shop.GetItemTransform("BANANATREE").position, banana.line.UIArrow.transform.position);
		ShopTests.TapItem(shop, ItemList.BANANATREE);
		Assert.Equal(shop.AkindoDialog.m_BuyButton.transform.position, banana.line.UIArrow.transform.position);
		Tap(shop.AkindoDialog.m_BuyButton.transform);
		Tap(AssistButtons.sInstance.m_DecideButton.transform);
		Assert.True(TutorialController.IsTutorialEnd("Banana"));

		TutorialBase watering = null;
		Run(60, () => (watering = TutorialController.GetRunningTutorial("BananaWatering")) != null);
		// Its panel, over the tree the camera moves to, is read.
		Run(60);
		readOn();
		TreeManager tree = TutorialUtility.GetMostGrowthBananaTree();
		Assert.Equal(tree.transform.position + new Vector3(0f, 1.5f, 0f), watering.line.GameArrow.transform.position);
		Tap(tree);
		Assert.Equal(GrowMeter.sInstance.transform.Find("WateringCan").position, watering.line.UIArrow.transform.position);
		WaterWithTheCan(tree);
		Assert.Equal(TreeManager.TreeState.Step2, tree.m_State);
		Assert.True(TutorialController.IsTutorialEnd("BananaWatering"));
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void PuttingTheGameAsideTellsTheDeviceWhenTheWheatWillBeRipe()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		HarvestTheWheat();
		Tap(fields[0]);
		Drag(PopUpIcon("WHEAT"), fields[0]);

		Engine.Pause(true);
		Assert.True(Device.Notifications.ContainsKey(1));
		Assert.InRange((int)Device.Notifications[1][2], 1, 600);
		Engine.Pause(false);
		Assert.Empty(Device.Notifications);
	}

	[Fact]
	public void HarvestingUpToTheFarmAchievementDepositsItsRewardOnce()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		Tap(fields[0]);
		Drag(PopUpIcon("HARVEST"), fields);
		Run(600, () => AchievementController.GetSaveData().records["FARM"].u);
		Assert.True(AchievementController.GetSaveData().records["FARM"].u);
		Run(60);
		lock (m_Server.State.Lock)
			Assert.Single(m_Server.State.FindById(PlayerController.GetUserId()).presents);
	}
}
