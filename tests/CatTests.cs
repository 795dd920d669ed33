using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The cats as the game runs them: bought, walking the island, handed a rock, a tree or a field
// to work at, and back free.
[Collection("Engine")]
public class CatTests : EngineTest
{
	public CatTests()
	{
		TutorialsDone.Mark();
	}

	public override void Dispose()
	{
		base.Dispose();
		ExtendFieldManager.m_ExtendedFieldIds.Clear();
		ExtendFieldManager.m_ExtendingStartTimes.Clear();
		Property.debugMenu = false;
		Assert.Equal("", m_Errors.ToString());
	}

	// Steps frames until done holds; with wait, real time passes too (for the server's replies).
	private static void Run(int frames, Func<bool> done = null, bool wait = false)
	{
		for (int i = 0; i < frames && (done == null || !done()); i++)
		{
			Engine.Step();
			if (wait)
				Thread.Sleep(2);
		}
	}

	// The island started, its first messages read and closed.
	private static void StartGame()
	{
		Player.Scene.Start("Main");
		Run(600, () => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0, true);
		Run(30, null, true);
		for (int i = 0; i < 20 && Singleton<DialogManager>.I.ForefrontPanel is CautionDialog; i++)
		{
			TapButton(Singleton<DialogManager>.I.ForefrontPanel.transform.Find("OkButton").gameObject);
			Run(20);
		}
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);
		// The new player's cat is sent away: each test sets the cats it buys to work.
		CatController.DebugRemoveNeetCat();
	}

	// A cat bought as the shop buys it, once it walks free.
	private static Character BuyCat()
	{
		Character cat = CatController.PurchaseNewCat();
		Run(300, () => cat.State == CharacterState.Walk);
		Assert.Equal(CharacterState.Walk, cat.State);
		return cat;
	}

	private static void Touch(Vector3 screen)
	{
		Input.SimulateTouch(screen, TouchPhase.Began);
		Run(1);
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Run(1);
	}

	// The player's finger on the thing, once the island is dragged to show it.
	private static void Tap(Component target)
	{
		FishingTests.LookAt(target.transform.position);
		Touch(Camera.main.WorldToScreenPoint(target.transform.position));
	}

	// The player's finger on a button of the screen.
	private static void TapButton(GameObject button)
	{
		Touch(UICamera.Get().WorldToScreenPoint(button.transform.position));
	}

	// The nearest thing of that name on the opened land (where it can be tapped).
	private static T Nearest<T>(Component from, string name) where T : Component
	{
		return GameController.sInstance.m_Game.GetComponentsInChildren<T>()
			.Where(t => t.name == name && t.GetComponent<Collider>().enabled)
			.OrderBy(t => (t.transform.position - from.transform.position).sqrMagnitude).First();
	}

	// Seconds pass on the island's clock.
	private static void Later(int seconds)
	{
		Property.debugMenu = true;
		GameController.sInstance.m_DeltaTime += seconds * 10000000L;
		Run(2);
	}

	// The seaside's right signboard (Kanban_1) is tapped and paid for phase after phase, each
	// opening its land after its time.
	private static void OpenLand(int phases)
	{
		ExtendFieldManager board = MapController.sInstance.GetBushManager().GetSignBoards()[1];
		for (int i = 0; i < phases; i++)
		{
			PlayerController.AddMoney(board.m_ExtendCost[i], true);
			Tap(board);
			Later(board.GetExtendTime());
		}
	}

	private static void AssertBackFree(params Character[] cats)
	{
		Run(600, () => cats.All(c => c.State == CharacterState.Walk));
		Assert.All(cats, c => Assert.Equal("FreeBox", c.transform.parent.name));
		Assert.Equal(0, PlayerController.GetWarkingCatCount());
	}

	// As the shop sells a cat: its price is paid, a balloon brings it down onto its cell, and it walks free.
	[Fact]
	public void ACatBoughtInTheShopComesDownByBalloonAndWalksFree()
	{
		StartGame();
		int cats = PlayerController.GetAllCatCount();
		PlayerController.AddMoney(GameController.GetCoinPrice(ItemList.NYANKO) - PlayerController.GetMoney());
		GameObject shop = new GameObject("DialogSHOP");
		UIController.AddDialog(shop);
		shop.AddComponent<ShopDialog>().OnTappedPurchaseButton(ItemList.NYANKO);
		CatBalloonAnimationManager balloon = UnityEngine.Object.FindObjectOfType<CatBalloonAnimationManager>();
		Assert.NotNull(balloon);
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.Equal(cats, PlayerController.GetAllCatCount());
		Run(300, () => PlayerController.GetAllCatCount() > cats);
		Assert.Equal(cats + 1, PlayerController.GetAllCatCount());
		Run(1);
		Assert.Null(UnityEngine.Object.FindObjectOfType<CatBalloonAnimationManager>());
		Character cat = GameController.sInstance.m_Game.GetComponentsInChildren<Character>().OrderBy(c => (c.transform.localPosition - MapController.sInstance.GetCharaWalkPositionByCoord(new Vector2Int(13, 5))).sqrMagnitude).First();
		AssertBackFree(cat);
		// From the cell it was set down on, it walks away.
		Vector3 landed = cat.transform.localPosition;
		Run(900, () => cat.transform.localPosition != landed);
		Assert.NotEqual(landed, cat.transform.localPosition);
	}

	[Fact]
	public void BoughtCatsComeOutThenWalkFromCellToFreeCell()
	{
		StartGame();
		Character[] cats = { CatController.PurchaseNewCat(), CatController.PurchaseNewCat(), CatController.PurchaseNewCat() };
		Assert.Equal(3, PlayerController.GetWarkingCatCount());
		AssertBackFree(cats);

		// Where each cat stops, from cell to cell: every step is one the map lets it take.
		MapController map = MapController.sInstance;
		var stops = cats.Select(c => new List<Vector2Int> { map.Position2NearCoord(c.transform.localPosition) }).ToArray();
		for (int i = 0; i < 9000 && stops.Any(s => s.Count < 20); i++)
		{
			Run(1);
			for (int n = 0; n < cats.Length; n++)
			{
				Vector2Int c = map.Position2NearCoord(cats[n].transform.localPosition);
				if (c != stops[n].Last() && cats[n].transform.localPosition == map.GetCharaWalkPositionByCoord(c))
					stops[n].Add(c);
			}
		}
		foreach (List<Vector2Int> s in stops)
		{
			Assert.True(s.Count >= 20);
			for (int i = 1; i < s.Count; i++)
			{
				bool jump, highCost;
				Assert.True(map.IsMovable(s[i - 1], s[i], out jump, out highCost), s[i - 1] + " to " + s[i]);
			}
		}
	}

	// A signboard's phase is paid with its coins (refused without them) and its land opens after
	// its time: the tree standing there can then be tapped.
	[Fact]
	public void ASignboardOpensItsLandForItsCoinsAfterItsTime()
	{
		StartGame();
		ExtendFieldManager board = MapController.sInstance.GetBushManager().GetSignBoards()[1];
		ObstacleTreeManager tree = GameController.sInstance.m_TreeBox.GetComponentsInChildren<ObstacleTreeManager>()
			.Single(t => t.GetComponent<ObjectManager>().m_Coord == new Vector2Int(22, 11));
		// From the first start a rock can be tapped where its land is open (the tutorial's) only.
		Assert.All(GameController.sInstance.m_RockBox.GetComponentsInChildren<ObjectManager>(),
			r => Assert.Equal(MapController.sInstance.GetMapGrid(r.m_Coord).m_IsExtended, r.GetComponent<Collider>().enabled));
		PlayerController.AddMoney(999 - PlayerController.GetMoney(), true);
		Tap(board);
		Run(20);
		Assert.IsType<CautionDialog>(Singleton<DialogManager>.I.ForefrontPanel);
		Assert.False(board.m_IsExtending);
		Assert.Equal(999, PlayerController.GetMoney());
		TapButton(Singleton<DialogManager>.I.ForefrontPanel.transform.Find("OkButton").gameObject);
		Run(20);

		PlayerController.AddMoney(1, true);
		Tap(board);
		Assert.True(board.m_IsExtending);
		Assert.Equal(0, PlayerController.GetMoney());
		Later(59);
		Assert.False(tree.GetComponent<Collider>().enabled);
		Later(1);
		Assert.False(board.m_IsExtending);
		Assert.True(MapController.sInstance.GetMapGrid(new Vector2Int(22, 11)).m_IsExtended);
		Assert.True(tree.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void ATappedRockAndTreeAreClearedByFreeCatsWhoComeBackFree()
	{
		StartGame();
		Character[] cats = { BuyCat(), BuyCat() };
		OpenLand(2);
		PlayerController.AddItemCount(ItemList.PICKAX, 1);
		PlayerController.AddItemCount(ItemList.AX, 1);
		RockManager rock = Nearest<RockManager>(cats[0], "ROCK");
		ObstacleTreeManager tree = Nearest<ObstacleTreeManager>(cats[0], "TREE1");
		Tap(rock);
		Tap(tree);
		Run(5);
		Assert.Equal(new[] { CharacterState.RockDestroy, CharacterState.TreeDestroy }, cats.Select(c => c.State).OrderBy(s => s).ToArray());
		Assert.Equal(2, PlayerController.GetWarkingCatCount());
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.PICKAX) + PlayerController.GetItemCount(ItemList.AX));
		Run(900, () => rock == null && tree == null);
		Assert.True(rock == null && tree == null);
		AssertBackFree(cats);
	}

	// A cat called off a swing to a rock still swings a while before it leaves it: a tree tapped
	// meanwhile is not handed to that same cat, and both are cleared.
	[Fact]
	public void ATreeTappedWhileTheOnlyCatLeavesASwingForARockIsNotHandedToItToo()
	{
		StartGame();
		OpenLand(2);
		GameController.sInstance.ItemPurchase(ItemList.REDLEAVESSWING, false, false, new Vector2Int(18, 6));
		TouchController.sInstance.OnPushDecideButton();
		Character cat = BuyCat();
		Run(1800, () => cat.State == CharacterState.Decoparts_Balanco);
		PlayerController.AddItemCount(ItemList.PICKAX, 1);
		PlayerController.AddItemCount(ItemList.AX, 1);
		RockManager rock = Nearest<RockManager>(cat, "ROCK");
		ObstacleTreeManager tree = Nearest<ObstacleTreeManager>(cat, "TREE1");
		Tap(rock);
		Tap(tree);
		Assert.Equal(CharacterState.Decoparts_Balanco, cat.State);
		Run(900, () => rock == null && tree == null);
		Assert.True(rock == null && tree == null);
		Assert.Equal("", m_Errors.ToString());
	}

	// A felled tree pays its experience, as a broken rock does.
	[Fact]
	public void AFelledTreePaysFiveExperience()
	{
		StartGame();
		Character cat = BuyCat();
		OpenLand(2);
		PlayerController.AddItemCount(ItemList.AX, 1);
		ObstacleTreeManager tree = Nearest<ObstacleTreeManager>(cat, "TREE1");
		int exp = PlayerController.GetExperience();
		Tap(tree);
		Run(900, () => tree == null);
		Assert.True(tree == null);
		Assert.Equal(exp + 5, PlayerController.GetExperience());
	}

	[Fact]
	public void ARockTappedWithoutAPickaxOrAgainWhileBrokenTakesNoCatAndNoMorePickaxes()
	{
		StartGame();
		Character cat = BuyCat();
		OpenLand(2);
		RockManager rock = Nearest<RockManager>(cat, "ROCK");
		Tap(rock);
		Run(5);
		Assert.Equal(CharacterState.Walk, cat.State);
		Assert.Equal(0, PlayerController.GetWarkingCatCount());
		Run(150);
		Assert.True(rock != null);

		PlayerController.AddItemCount(ItemList.PICKAX, 2);
		Tap(rock);
		Tap(rock);
		Assert.Equal(CharacterState.RockDestroy, cat.State);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.PICKAX));
		Assert.Equal(1, PlayerController.GetWarkingCatCount());
	}

	// A tree tapped with no axe and a rock with no pickaxe show their red cautions, which rise over
	// them and go.
	[Fact]
	public void ATreeWithNoAxeAndARockWithNoPickaxeShowTheirCautionsOverThem()
	{
		StartGame();
		BuyCat();
		AssertCautionRises(Nearest<ObstacleTreeManager>(Camera.main, "TREE1"));
		AssertCautionRises(Nearest<RockManager>(Camera.main, "ROCK"));
	}

	private static void AssertCautionRises(Component target)
	{
		Tap(target);
		FieldCautionText caution = UnityEngine.Object.FindObjectOfType<FieldCautionText>();
		Assert.Equal(Color.red, caution.m_TextMeshHelper.Color);
		Vector3 at = target.transform.position;
		Run(60);
		Assert.Equal(at.x, caution.transform.position.x);
		Assert.InRange(caution.transform.position.y, at.y + 0.5f, at.y + 3);
		Run(200, () => caution == null);
		Assert.True(caution == null);
	}

	[Fact]
	public void ARockOrTreeTappedWithItsToolWhileNoCatIsFreeKeepsTheToolAndStands()
	{
		StartGame();
		OpenLand(2);
		PlayerController.AddItemCount(ItemList.PICKAX, 1);
		PlayerController.AddItemCount(ItemList.AX, 1);
		RockManager rock = Nearest<RockManager>(Camera.main, "ROCK");
		ObstacleTreeManager tree = Nearest<ObstacleTreeManager>(Camera.main, "TREE1");
		Tap(rock);
		Run(30);
		Assert.Equal(CautionDialog.CautionType.CAT_EMPTY, ((CautionDialog)DialogBase.sInstance).Type);
		TapButton(DialogBase.sInstance.transform.Find("OkButton").gameObject);
		Run(20);
		Tap(tree);
		Run(5);
		Assert.Equal(CautionDialog.CautionType.CAT_EMPTY, ((CautionDialog)DialogBase.sInstance).Type);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.PICKAX));
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.AX));
		Run(150);
		Assert.True(rock != null && tree != null);
	}

	[Fact]
	public void APlantedFieldIsTendedUntilItsCropHasGrown()
	{
		StartGame();
		Character cat = BuyCat();
		FieldManager field = GameController.sInstance.m_FieldBox.GetComponentsInChildren<FieldManager>().First();
		field.CheckType("HARVEST");
		field.CheckType("WHEAT");
		Run(5);
		Assert.Equal(CharacterState.Farming, cat.State);
		Assert.Equal(1, PlayerController.GetWarkingCatCount());
		Run(300, () => (cat.transform.position - field.transform.position).magnitude < 3);
		Assert.Equal(CharacterState.Farming, cat.State);
		field.SkipTime();
		Run(1000, () => field.m_State == FieldManager.FieldState.FINISH, true);
		AssertBackFree(cat);
	}
}
