using System.Linq;
using UnityEngine;
using Xunit;

// The accessory shop and the closet as the player uses them: the shop building tapped on the
// island opens the shop for a free cat, an outfit is tried on a mannequin and bought, and the
// closet puts an owned outfit on the cat or takes it off, kept in the save.
[Collection("Engine")]
public class AccessoryTests : EngineTest
{
	public AccessoryTests()
	{
		TutorialsDone.Mark();
		// The first start makes the account; the game is played from the next start on.
		Player.Scene.Start("Main");
		Until(() => { lock (m_Server.State.Lock) return m_Server.State.FindById(PlayerController.sInstance.m_UserId) != null; });
		Run(30);
		Restart();
	}

	private static void Restart()
	{
		Engine.Quit();
		Engine.Reset();
		TouchController.m_TouchableFlag = true;
		Player.Scene.Start("Main");
		Run(60);
	}

	private static void Tap(Camera camera, Vector3 world)
	{
		Vector3 screen = camera.WorldToScreenPoint(world);
		Input.SimulateTouch(screen, TouchPhase.Began);
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Run(3);
	}

	// A button of an open dialog.
	private static void Tap(DialogBase dialog, string path)
	{
		Tap(UICamera.Get(), dialog.transform.Find(path).position);
		Run(15);
	}

	// The shop bought, set down and built, its opening tapped; a free cat (the new player's) when
	// cat is set.
	private static AmuseBuildingManager BuildShop(bool cat)
	{
		if (!cat)
		{
			CatController.DebugRemoveNeetCat();
		}
		PlayerController.AddMoney(1000 - PlayerController.GetMoney(), true);
		GameController.sInstance.ItemPurchase(ItemList.ACCESSORYSHOP, false, false, new Vector2Int(18, 11));
		TouchController.sInstance.OnPushDecideButton();
		AmuseBuildingManager shop = GameController.sInstance.AmuseBox.GetComponentInChildren<AmuseBuildingManager>();
		Until(() => shop.HasBuildingCompletion);
		TapBuilding(shop);
		Assert.False(shop.HasBuildingCompletion);
		Until(() => PlayerController.GetFreeCatCount() == (cat ? 1 : 0));
		Run(30);
		return shop;
	}

	private static void TapBuilding(AmuseBuildingManager shop)
	{
		Tap(Camera.main, shop.transform.position);
		Run(15);
	}

	private static T Opened<T>(string name) where T : DialogBase
	{
		T dialog = UIController.GetDialog<T>(name);
		Until(() => dialog.GetState() == PanelState.OPENED);
		return dialog;
	}

	private static Character Cat()
	{
		return GameController.sInstance.m_Game.GetComponentsInChildren<Character>().Single();
	}

	[Fact]
	public void TheShopBuildingOpensTheShopForAFreeCatOrSaysNoCatIsFree()
	{
		AmuseBuildingManager building = BuildShop(false);
		TapBuilding(building);
		Assert.Equal(CautionDialog.CautionType.CAT_EMPTY, ((CautionDialog)DialogBase.sInstance).Type);
		Tap(DialogBase.sInstance, "OkButton");

		CatController.PurchaseNewCat();
		Until(() => PlayerController.GetFreeCatCount() == 1);
		TapBuilding(building);
		AccessoryShopDialog shop = Opened<AccessoryShopDialog>("DialogAccessoryShop");
		Assert.Equal(CharacterState.AccessoryShop, Cat().State);
		// The apron on the body shelf, for its price.
		Assert.Equal("300", shop.transform.Find("Scroll").GetComponentsInChildren<AccessoryMannequin>()
			.Single(m => m.name == "CLBODYAPRON1BLUE").transform.Find("InStock/Price").GetComponent<TextMeshHelper>().text);
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}

	private static AccessoryMannequin Mannequin(DialogBase dialog, ItemList outfit)
	{
		return dialog.transform.Find("Scroll").GetComponentsInChildren<AccessoryMannequin>().Single(m => m.name == outfit.ToString());
	}

	// Tried on a mannequin in the shop, bought with the tailor and worn.
	private static AccessoryShopDialog BuyApron(AmuseBuildingManager building)
	{
		TapBuilding(building);
		AccessoryShopDialog shop = Opened<AccessoryShopDialog>("DialogAccessoryShop");
		Tap(UICamera.Get(), Mannequin(shop, ItemList.CLBODYAPRON1BLUE).NormalCharacterButton.transform.position);
		Tap(shop, "PositiveButton");
		Tap(Opened<AccessorySpeechDialog>("DialogAccessorySpeech"), "PositiveButton");
		return shop;
	}

	[Fact]
	public void AnOutfitBoughtInTheShopIsPaidOwnedAndWornByTheCat()
	{
		AmuseBuildingManager building = BuildShop(true);
		PlayerController.AddMoney(500, true);
		AccessoryShopDialog shop = BuyApron(building);
		Assert.Equal(200, PlayerController.GetMoney());
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.CLBODYAPRON1BLUE));
		Assert.True(Cat().m_AccessoryManager.IsWearing("CLBODYAPRON1BLUE"));
		Assert.True(Mannequin(shop, ItemList.CLBODYAPRON1BLUE).transform.Find("SoldOut").gameObject.activeSelf);
		Tap(shop, "PositiveButton");
		Until(() => !shop.gameObject.activeSelf);
		Assert.True(Cat().m_AccessoryManager.IsWearing("CLBODYAPRON1BLUE"));
		// The cat that waited at the shop is free again.
		Until(() => Cat().State == CharacterState.Walk);
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}

	// Through the shop to the closet; the mannequin of the apron tapped, then the change button.
	private static void ChangeInCloset(AmuseBuildingManager building)
	{
		TapBuilding(building);
		Tap(Opened<AccessoryShopDialog>("DialogAccessoryShop"), "AnchorButton_Closet");
		AccessoryClosetDialog closet = Opened<AccessoryClosetDialog>("DialogAccessoryCloset");
		Tap(UICamera.Get(), Mannequin(closet, ItemList.CLBODYAPRON1BLUE).NormalCharacterButton.transform.position);
		Tap(closet, "ChangeButton");
		Until(() => !closet.gameObject.activeSelf);
	}

	[Fact]
	public void TheClosetTakesAnOwnedOutfitOffAndPutsItOnAndTheSaveKeepsIt()
	{
		AmuseBuildingManager building = BuildShop(true);
		PlayerController.AddMoney(500, true);
		Tap(BuyApron(building), "PositiveButton");
		Run(30);

		ChangeInCloset(building);
		Assert.False(Cat().m_AccessoryManager.IsWearing("CLBODYAPRON1BLUE"));
		Run(30);
		Restart();
		Assert.False(Cat().m_AccessoryManager.IsWearing("CLBODYAPRON1BLUE"));
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.CLBODYAPRON1BLUE));

		building = GameController.sInstance.AmuseBox.GetComponentInChildren<AmuseBuildingManager>();
		ChangeInCloset(building);
		Assert.True(Cat().m_AccessoryManager.IsWearing("CLBODYAPRON1BLUE"));
		Run(30);
		Restart();
		Assert.True(Cat().m_AccessoryManager.IsWearing("CLBODYAPRON1BLUE"));
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}

	[Fact]
	public void TooFewCoinsBuyNothingAndTheCatKeepsWhatItWore()
	{
		BuyApron(BuildShop(true));
		Assert.Equal(CautionDialog.CautionType.SHORTAGE_MONEY, ((CautionDialog)DialogBase.sInstance).Type);
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.CLBODYAPRON1BLUE));
		Assert.False(Cat().m_AccessoryManager.IsWearing("CLBODYAPRON1BLUE"));
	}

	[Fact]
	public void TheCopyButtonTriesOnTheOutfitOfACatTappedOnTheIsland()
	{
		// One cat wears the apron, another is bought; the shop opens for the nearer.
		AmuseBuildingManager building = BuildShop(true);
		PlayerController.AddMoney(500, true);
		Tap(BuyApron(building), "PositiveButton");
		Run(30);
		CatController.PurchaseNewCat();
		Until(() => PlayerController.GetFreeCatCount() == 2);
		TapBuilding(building);
		AccessoryShopDialog shop = Opened<AccessoryShopDialog>("DialogAccessoryShop");
		Character other = GameController.sInstance.m_Game.GetComponentsInChildren<Character>().Single(c => c.State != CharacterState.AccessoryShop);
		CharacterAccessoryManager figure = shop.transform.Find("Figure").GetComponent<CharacterAccessoryManager>();
		bool otherWears = other.m_AccessoryManager.IsWearing("CLBODYAPRON1BLUE");
		Assert.NotEqual(otherWears, figure.IsWearing("CLBODYAPRON1BLUE"));

		// The shop steps aside while the player taps the other cat on the island.
		Tap(shop, "CopyButton");
		Assert.False(shop.gameObject.activeSelf);
		Opened<AccessoryCopyDialog>("DialogAccessoryCopy");
		GameCamera.InstantMove(other.transform.position);
		Tap(Camera.main, other.transform.position);
		Until(() => shop.gameObject.activeSelf);
		Assert.Equal(otherWears, figure.IsWearing("CLBODYAPRON1BLUE"));
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}
}
