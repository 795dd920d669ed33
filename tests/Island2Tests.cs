using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The second island's customers as the player meets them: the player goes over to the second
// island, customers come by the cruise ship and queue at the cat shop, an order is served or the
// customer sent away; those waiting come back into line after a restart and call the tram on
// the first island.
[Collection("Engine")]
public class Island2Tests : EngineTest
{
	public Island2Tests()
	{
		// A new start of the game: the order table is read afresh.
		OrderListIsland2.Initialize = false;
		TutorialsDone.Mark();
	}

	public override void Dispose()
	{
		ServerAnswered();
		Property.debugMenu = false;
		base.Dispose();
	}

	// Steps frames until done holds (at most seconds of real time).
	private void Until(Func<bool> done, float seconds = 10f)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < seconds * 1000)
		{
			Engine.Step();
			Thread.Sleep(2);
		}
		Assert.True(done(), "not done in time\n" + m_Errors + string.Join("; ", CustomerManager.GetCustomerList().Select(c => c.State + " " + c.transform.localPosition)));
	}

	private static void Tap(Vector3 screen)
	{
		Input.SimulateTouch(screen, TouchPhase.Began);
		Engine.Step();
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Engine.Step();
	}

	private static void TapUI(Transform target)
	{
		Tap(UICamera.Get().WorldToScreenPoint(target.position));
	}

	// The shop button shows from level 2; the player taps it.
	private ShopDialog OpenShop()
	{
		PlayerController.AddExperience(10);
		TapUI(UIController.sInstance.transform.Find("NormalUI/ShopButton"));
		ShopDialog shop = UIController.GetDialog<ShopDialog>("DialogSHOP");
		Until(() => shop.GetState() == PanelState.OPENED);
		return shop;
	}

	private static void TapShop()
	{
		Tap(Camera.main.WorldToScreenPoint(GameObject.Find("Game/CatShopBox/CATSHOP2_RED").transform.position));
	}

	// The island's account is made on the first island; at the next start the server's note has
	// opened the second island, and the player taps the tram to go over.
	private void StartSecondIsland()
	{
		Player.Scene.Start("Main");
		Until(() => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Engine.Run(30);
		for (int i = 0; i < 20 && Singleton<DialogManager>.I.ForefrontPanel is CautionDialog; i++)
		{
			TapUI(Singleton<DialogManager>.I.ForefrontPanel.transform.Find("OkButton"));
			Engine.Run(30);
		}
		Restart();
		Until(() => MapController.I.GetTramObject().gameObject.activeInHierarchy);
		m_Errors.GetStringBuilder().Clear();
		TapTram();
		Assert.True(PlayerController.sInstance.IsSecondMap());
	}

	// The speeches of the book's opening are tapped away until it comes to the step.
	private void SpeechesUntil(string step)
	{
		Until(() =>
		{
			TutorialBase book = TutorialController.GetRunningTutorial("Island2_Opening3");
			if (book != null && Tutorial_Island2_Opening3.GetStateName(book.Progress) == step)
				return true;
			Tap(new Vector3(10, 10, 0));
			return false;
		}, 30f);
	}

	// The player looks at the customer book on the island and taps it.
	private static void TapBook()
	{
		GameCamera.InstantMove(CustomerBookManager.sInstance.transform.position);
		Engine.Run(2);
		Tap(Camera.main.WorldToScreenPoint(CustomerBookManager.sInstance.transform.position));
	}

	// The server's answer to the island's start is in, so no request is left pending for the
	// next start in this process (its static controller would skip the next start's request).
	private void ServerAnswered()
	{
		FieldInfo requesting = typeof(ServerStatusController).GetField("m_Requesting", BindingFlags.NonPublic | BindingFlags.Instance);
		Until(() => !(bool)requesting.GetValue(ServerStatusController.sInstance));
	}

	// The game is closed (it saves) and started again on the same device; or put aside and killed.
	private void Restart(bool killed = false)
	{
		ServerAnswered();
		if (killed)
			Engine.Pause(true);
		else
			Engine.Quit();
		Engine.Reset();
		OrderListIsland2.Initialize = false;
		Player.Scene.Start("Main");
		Engine.Run(30);
	}

	// The player looks at the island's tram and taps it.
	private static void TapTram()
	{
		Transform tram = MapController.I.GetTramObject().transform;
		GameCamera.InstantMove(tram.position);
		Engine.Run(2);
		Tap(Camera.main.WorldToScreenPoint(tram.GetComponent<Collider>().bounds.center));
		Engine.Run(30);
	}

	// Time passes on the island (the debug menu's button puts the game's clock forward).
	private static void TimePasses(string button)
	{
		Property.debugMenu = true;
		if (UnityEngine.Object.FindObjectOfType<DebugMenu>() == null)
			new GameObject("DebugMenu").AddComponent<DebugMenu>();
		GUI.Click("DebugMenu");
		Engine.Run(1);
		GUI.Click(button);
		Engine.Run(1);
	}

	// The next customer comes by the ship and stands at the counter.
	private Customer CustomerAtCounter()
	{
		TimePasses("+10m");
		Until(() => CustomerManager.GetCustomerList().Any(c => c.State == CharacterState.Customer_WaitLine));
		return CustomerManager.GetCustomerList().Single(c => c.State == CharacterState.Customer_WaitLine);
	}

	private ShopOrderIsland2Dialog OpenOrder()
	{
		TapShop();
		var dialog = UIController.GetDialog<ShopOrderIsland2Dialog>(ShopOrderIsland2Dialog.DIALOG_NAME);
		Until(() => dialog.GetState() == PanelState.OPENED);
		return dialog;
	}

	// The player hands over every item of the customer's order at the shop, and closes the level
	// up that a level reached by the order shows as the dialog goes; true when it showed.
	private bool Serve(Customer customer)
	{
		OrderListIsland2.InnerClass order = CustomerUtil.GetOrder(customer.Data.OrderId);
		for (int i = 0; i < order.ItemList.Count; i++)
			PlayerController.AddItemCount(order.ItemList[i], order.CountList[i]);
		ShopOrderIsland2Dialog dialog = OpenOrder();
		for (int i = 0; i < order.ItemList.Count; i++)
			for (int n = 0; n < order.CountList[i]; n++)
				TapUI(dialog.transform.Find("UserItem_" + i));
		Until(() => dialog.GetState() == PanelState.FINISH_CLOSE);
		Engine.Run(2);
		DialogBase levelUp = Singleton<DialogManager>.I.ForefrontPanel as LevelUpDialog;
		if (levelUp == null)
			return false;
		Until(() => levelUp.GetState() == PanelState.OPENED);
		TapUI(levelUp.transform.Find("OkButton"));
		Until(() => Singleton<DialogManager>.I.ForefrontPanel == null && TouchController.m_TouchableFlag);
		return true;
	}

	// The next customer comes by the ship.
	private Customer NextCustomer()
	{
		int count = CustomerManager.GetCustomerList().Count;
		TimePasses("+10m");
		Until(() => CustomerManager.GetCustomerList().Count > count);
		return CustomerManager.GetCustomerList().Last();
	}

	// A new player takes the tram over: the second island is laid out with its shops, trees and
	// rocks, its opening tutorials run by taps from their first step to their end (the tutorial
	// customer served, the customer book shown); the player takes the tram back, and after a
	// restart both islands are as they were left.
	[Fact]
	public void TheTramTakesThePlayerToTheSecondIslandWhoseOpeningRunsAndBack()
	{
		var save = Nyanko.JSONSerializer.Deserialize<TutorialController.SaveData>(PlayerPrefs.GetString("Tutorial"));
		save.ended.RemoveAll(name => name.StartsWith("Island2_"));
		PlayerPrefs.SetString("Tutorial", Nyanko.JSONSerializer.Serialize(save));
		StartSecondIsland();
		Assert.True(SaveDataManager.GetSaveData().m_commonData.systemData.isCreateSecondMap);
		int trees = GameController.sInstance.m_TreeBox.transform.childCount;
		int rocks = GameController.sInstance.m_RockBox.transform.childCount;
		Assert.True(trees > 0 && rocks > 0);
		TutorialBase opening = TutorialController.GetRunningTutorial("Island2_Opening1");
		Assert.Equal("SPEECH60", Tutorial_Island2_Opening1.GetStateName(opening.Progress));

		// The speech is tapped away; the ship brings the customer to the counter, the customer the
		// arrow points at is tapped and the items the tutorial gave are handed over.
		Tap(new Vector3(10, 10, 0));
		Customer guest = null;
		Until(() => (guest = CustomerManager.GetCustomerList().FirstOrDefault()) != null && guest.State == CharacterState.Customer_WaitLine
			&& Tutorial_Island2_Opening1.GetStateName(opening.Progress) == "WAIT_TAP_CUSTOMER", 30f);
		int money = PlayerController.GetMoney();
		Tap(Camera.main.WorldToScreenPoint(guest.GetComponent<Collider>().bounds.center));
		var dialog = UIController.GetDialog<ShopOrderIsland2Dialog>(ShopOrderIsland2Dialog.DIALOG_NAME);
		Until(() => dialog.GetState() == PanelState.OPENED);
		OrderListIsland2.InnerClass order = CustomerUtil.GetOrder(guest.Data.OrderId);
		for (int i = 0; i < order.ItemList.Count; i++)
			for (int n = 0; n < order.CountList[i]; n++)
				TapUI(dialog.transform.Find("UserItem_" + i));
		Until(() => TutorialController.IsTutorialEnd("Island2_Opening1"));
		Assert.Equal(money + order.Money, PlayerController.GetMoney());
		Assert.Equal(1, CustomerBookManager.sInstance.GetOrderCount(Customer.CUSTOMER_ID.PATTERN006));

		// The next opening follows the customer aboard and speaks; then the tram takes the player back.
		Until(() => { Tap(new Vector3(10, 10, 0)); return TutorialController.IsTutorialEnd("Island2_Opening2"); }, 60f);

		// The third opening shows the customer book: the book the arrow points at is tapped, the
		// served customer's page is opened from its photo and its reward taken, then the page of a
		// customer not met yet; the book closed, the order line button shows.
		SpeechesUntil("WAIT_TAP_CUSTOMER_BOOK");
		TapBook();
		var book = UIController.GetDialog<CustomerBookDialog>(CustomerBookDialog.DIALOG_NAME);
		var page = UIController.GetDialog<CustomerBookDetailDialog>(CustomerBookDetailDialog.DIALOG_NAME);
		var accept = UIController.GetDialog<CustomerBookAchieveAcceptDialog>(CustomerBookAchieveAcceptDialog.DIALOG_NAME);
		SpeechesUntil("WAIT_TAP_CUSTOMER_PATTERN006");
		Until(() => book.GetState() == PanelState.OPENED);
		TapUI(book.GetPhotoObject(Customer.CUSTOMER_ID.PATTERN006).transform.Find("Photo"));
		Until(() => page.GetState() == PanelState.OPENED);
		TapUI(page.transform.Find("AcceptButton"));
		Until(() => accept.GetState() == PanelState.OPENED);
		TapUI(accept.transform.Find("OkButton"));
		SpeechesUntil("WAIT_RESHOW_CUSTOMER_BOOK_TOP_1");
		TapUI(page.transform.Find("CloseButton"));
		SpeechesUntil("WAIT_TAP_CUSTOMER_PATTERN015");
		TapUI(book.GetPhotoObject(Customer.CUSTOMER_ID.PATTERN015).transform.Find("Photo"));
		SpeechesUntil("WAIT_RESHOW_CUSTOMER_BOOK_TOP_2");
		Assert.Equal("???", page.transform.Find("Name").GetComponent<TextMeshHelper>().text);
		TapUI(page.transform.Find("CloseButton"));
		SpeechesUntil("WAIT_CLOSE_CUSTOMER_BOOK");
		TapUI(book.transform.Find("CloseButton"));
		Until(() => { Tap(new Vector3(10, 10, 0)); return TutorialController.IsTutorialEnd("Island2_Opening3"); }, 60f);
		Assert.True(TutorialController.sInstance.m_OrderLineButton.activeSelf);

		// The order line the opening brought: each customer comes to the counter in turn, is served
		// once for its pay, leaves and counts in the book.
		Customer.CUSTOMER_ID[] line = { Customer.CUSTOMER_ID.PATTERN001, Customer.CUSTOMER_ID.PATTERN012, Customer.CUSTOMER_ID.PATTERN017 };
		Assert.Equal(line, CustomerManager.GetCustomerList().Select(c => c.CustomerId).ToArray());
		foreach (Customer.CUSTOMER_ID id in line)
		{
			Customer next = null;
			Until(() => (next = CustomerManager.GetCustomerList().FirstOrDefault(c => c.Island2StackInfoIndex == 0)) != null && next.State == CharacterState.Customer_WaitLine, 60f);
			Assert.Equal(id, next.CustomerId);
			FishingTests.LookAt(GameObject.Find("Game/CatShopBox/CATSHOP2_RED").transform.position);
			money = PlayerController.GetMoney();
			Serve(next);
			Assert.Equal(money + CustomerUtil.GetOrder(next.Data.OrderId).Money, PlayerController.GetMoney());
			Assert.True(CustomerManager.IsLeaving(next));
			Assert.Equal(1, CustomerBookManager.sInstance.GetOrderCount(id));
		}
		Assert.Equal(line.Length + 1, CustomerManager.sInstance.LotContoller.TotalOrder);
		TapTram();
		Assert.True(PlayerController.sInstance.IsFirstMap());
		int firstTrees = GameController.sInstance.m_TreeBox.transform.childCount;

		Restart();
		Assert.True(PlayerController.sInstance.IsFirstMap());
		Assert.Equal(firstTrees, GameController.sInstance.m_TreeBox.transform.childCount);
		TapTram();
		Assert.True(PlayerController.sInstance.IsSecondMap());
		Assert.Equal(trees, GameController.sInstance.m_TreeBox.transform.childCount);
		Assert.Equal(rocks, GameController.sInstance.m_RockBox.transform.childCount);
		Assert.Equal(1, GameObject.Find("Game/CatShopBox").transform.childCount);
		Assert.Null(TutorialController.GetRunningTutorial("Island2_Opening1"));
		Assert.Equal(1, CustomerBookManager.sInstance.GetOrderCount(Customer.CUSTOMER_ID.PATTERN006));
		Assert.All(line, id => Assert.Equal(1, CustomerBookManager.sInstance.GetOrderCount(id)));
		Assert.Equal(line.Length + 1, CustomerManager.sInstance.LotContoller.TotalOrder);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ACustomerComesItsOrderIsServedItPaysIsCountedInTheBookAndSailsAway()
	{
		StartSecondIsland();
		// No one stands at the counter yet: the shop takes no order.
		TapShop();
		Engine.Run(10);
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);

		Customer customer = CustomerAtCounter();
		Assert.Equal(0, customer.Island2StackInfoIndex);
		OrderListIsland2.InnerClass order = CustomerUtil.GetOrder(customer.Data.OrderId);
		for (int i = 0; i < order.ItemList.Count; i++)
			PlayerController.AddItemCount(order.ItemList[i], order.CountList[i]);
		int money = PlayerController.GetMoney();
		int exp = PlayerController.GetExperience();
		int coins = PlayerController.GetCatCoin();

		ShopOrderIsland2Dialog dialog = OpenOrder();
		for (int i = 0; i < order.ItemList.Count; i++)
			for (int n = 0; n < order.CountList[i]; n++)
			{
				Assert.Equal(money, PlayerController.GetMoney());
				TapUI(dialog.transform.Find("UserItem_" + i));
			}
		Assert.Equal(money + order.Money, PlayerController.GetMoney());
		Assert.Equal(exp + order.ExperiencePoint, PlayerController.GetExperience());
		Assert.Equal(coins + customer.Data.NyanCoin, PlayerController.GetCatCoin());
		Assert.All(order.ItemList, item => Assert.Equal(0, PlayerController.GetItemCount(item)));
		Assert.Equal(1, CustomerBookManager.sInstance.GetOrderCount(customer.CustomerId));
		Assert.Equal(CustomerCatBookSetting.RANK.RANK2, CustomerBookManager.sInstance.GetRank(customer.CustomerId));
		Assert.True(CustomerManager.IsLeaving(customer));
		Assert.Null(CustomerManager.sInstance.CurrentCustomerData());

		// The clear is shown and the dialog closes; the customer walks back aboard and sails.
		Until(() => dialog.GetState() == PanelState.FINISH_CLOSE);
		Assert.Equal(-1, customer.Island2StackInfoIndex);
		Until(() => customer == null, 30f);
		Assert.Empty(CustomerManager.GetCustomerList());
		Assert.Equal("", m_Errors.ToString());
	}

	// The order's experience shows on the gauge, and the level it reaches opens the level up.
	[Fact]
	public void AnOrdersExperienceShowsOnTheGaugeAndTheLevelItReachesOpensTheLevelUp()
	{
		StartSecondIsland();
		Customer customer = CustomerAtCounter();
		PlayerController player = PlayerController.sInstance;
		player.m_DummyLevel = player.m_Level;
		player.m_Experience = player.m_DummyExperience = PlayerController.GetNextLevelExperience() - 1;
		Assert.True(Serve(customer));
		Transform gauge = UIController.sInstance.transform.Find("ExperienceGauge");
		Assert.Equal(PlayerController.GetLevel().ToString(), gauge.Find("LevelText").GetComponent<TextMeshHelper>().text);
		Assert.Equal((float)PlayerController.GetExperience() / PlayerController.GetNextLevelExperience(), gauge.Find("Bar").GetComponent<exSprite>().scale.x);
	}

	[Fact]
	public void ACustomerSentAwayPaysNothingAndTheNextIsWelcomedOffTheShip()
	{
		StartSecondIsland();
		Customer customer = CustomerAtCounter();
		int money = PlayerController.GetMoney();
		int coins = PlayerController.GetCatCoin();

		ShopOrderIsland2Dialog dialog = OpenOrder();
		TapUI(dialog.transform.Find("ButtonByeBye"));
		Until(() => dialog.GetState() == PanelState.FINISH_CLOSE);
		Assert.Equal(CharacterState.Customer_OrderCancel, customer.State);
		Assert.Equal(-1, customer.Island2StackInfoIndex);
		Assert.Equal(money, PlayerController.GetMoney());
		Assert.Equal(coins, PlayerController.GetCatCoin());
		Assert.Equal(CustomerCatBookSetting.RANK.LOCK, CustomerBookManager.sInstance.GetRank(customer.CustomerId));

		// The next customer, met before, gets off the ship without the new customer's show and
		// takes the free place at the counter.
		Customer next = CustomerAtCounter();
		Assert.NotSame(customer, next);
		Assert.Equal(0, next.Island2StackInfoIndex);
		Until(() => customer == null, 30f);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ACustomerInLineIsBackInLineAfterARestart()
	{
		StartSecondIsland();
		Customer customer = CustomerAtCounter();
		OrderShopModel.CustomerData order = customer.Data;

		Restart();
		Assert.True(PlayerController.sInstance.IsSecondMap());
		Customer back = Assert.Single(CustomerManager.GetCustomerList());
		Assert.Equal(order.OrderId, back.Data.OrderId);
		Assert.Equal(order.NyanCoin, back.Data.NyanCoin);
		Assert.Equal(0, back.Island2StackInfoIndex);
		Until(() => back.State == CharacterState.Customer_WaitLine);
		Engine.Run(300);
		Assert.Equal(CharacterState.Customer_WaitLine, back.State);
		Assert.Equal("", m_Errors.ToString());
	}

	// A served customer is not back after a quit and a restart, nor one sent away after the game
	// was put aside and killed.
	[Fact]
	public void AServedOrSentAwayCustomerStaysGoneOverAQuitAndAKill()
	{
		StartSecondIsland();
		Serve(CustomerAtCounter());
		Restart();
		Assert.Empty(CustomerManager.GetCustomerList());

		// The clock put forward is not kept over the restart: the next customer comes later.
		TimePasses("+10m");
		CustomerAtCounter();
		ShopOrderIsland2Dialog dialog = OpenOrder();
		TapUI(dialog.transform.Find("ButtonByeBye"));
		Until(() => dialog.GetState() == PanelState.FINISH_CLOSE);
		Restart(true);
		Assert.Empty(CustomerManager.GetCustomerList());
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ACustomerWaitingOnTheSecondIslandCallsTheTramOnTheFirst()
	{
		StartSecondIsland();
		CustomerAtCounter();
		TapTram();
		Assert.True(PlayerController.sInstance.IsFirstMap());
		TramController tram = MapController.I.GetTramObject();
		Until(() => tram.GetSaveData().isApron);
		Assert.Equal("", m_Errors.ToString());
	}

	// PATTERN002 starts to come once one order is cleared on the island, and the special PATTERN003
	// only once unlocked by hand: before, with PATTERN001 already there, the draw falls back on
	// PATTERN001; after, PATTERN002 comes, and PATTERN003 once the debug menu unlocks every
	// customer. Each drawn customer is served once for its reward at the counter, leaves and counts
	// in the book, and the counts are kept over a restart.
	[Fact]
	public void ACustomerWhoseOrderCountIsReachedComesOnlyThen()
	{
		StartSecondIsland();
		Customer first = CustomerAtCounter();
		Assert.Equal(Customer.CUSTOMER_ID.PATTERN001, first.CustomerId);
		Assert.Equal(Customer.CUSTOMER_ID.PATTERN001, NextCustomer().CustomerId);

		Serve(first);
		Assert.Equal(1, CustomerManager.sInstance.LotContoller.TotalOrder);
		Assert.Equal(Customer.CUSTOMER_ID.PATTERN002, NextCustomer().CustomerId);
		Engine.Run(1);
		GUI.Click("DebugMenu");
		Engine.Run(1);
		GUI.Click("Unlock All Customer");
		Engine.Run(1);
		Assert.Equal(Customer.CUSTOMER_ID.PATTERN003, NextCustomer().CustomerId);

		foreach (Customer.CUSTOMER_ID id in new[] { Customer.CUSTOMER_ID.PATTERN001, Customer.CUSTOMER_ID.PATTERN002, Customer.CUSTOMER_ID.PATTERN003 })
		{
			Customer next = null;
			Until(() => (next = CustomerManager.GetCustomerList().FirstOrDefault(c => c.Island2StackInfoIndex == 0)) != null && next.State == CharacterState.Customer_WaitLine, 30f);
			Assert.Equal(id, next.CustomerId);
			int money = PlayerController.GetMoney();
			Serve(next);
			Assert.Equal(money + CustomerUtil.GetOrder(next.Data.OrderId).Money, PlayerController.GetMoney());
			Assert.True(CustomerManager.IsLeaving(next));
		}
		Restart();
		Assert.Equal(2, CustomerBookManager.sInstance.GetOrderCount(Customer.CUSTOMER_ID.PATTERN001));
		Assert.Equal(1, CustomerBookManager.sInstance.GetOrderCount(Customer.CUSTOMER_ID.PATTERN002));
		Assert.Equal(1, CustomerBookManager.sInstance.GetOrderCount(Customer.CUSTOMER_ID.PATTERN003));
		Assert.Equal(4, CustomerManager.sInstance.LotContoller.TotalOrder);
		Assert.Equal("", m_Errors.ToString());
	}

	// The book, shown on the island as the opening tutorial shows it, marks the news of a title
	// reached by a customer's first cleared order; tapped, a friend's photo opens its page, and
	// the title's reward is taken into the items; the news is gone, and the book keeps the reward
	// taken after a restart.
	[Fact]
	public void AFriendsTitleRewardIsTakenFromItsPageInTheBook()
	{
		StartSecondIsland();
		CustomerBookManager.sInstance.ApperCustomerBook();
		Serve(CustomerAtCounter());
		Customer.CUSTOMER_ID id = Customer.CUSTOMER_ID.PATTERN001;
		Assert.Equal(CustomerCatBookSetting.RANK.RANK1, CustomerBookManager.sInstance.GetNotReceiveAchievement(id));
		GameObject news = CustomerBookManager.sInstance.transform.Find("EventMark").gameObject;
		Assert.True(news.activeSelf);
		int wheat = PlayerController.GetItemCount(ItemList.WHEAT);

		TapBook();
		var book = UIController.GetDialog<CustomerBookDialog>(CustomerBookDialog.DIALOG_NAME);
		Until(() => book.GetState() == PanelState.OPENED);
		TapUI(book.GetPhotoObject(id).transform.Find("Photo"));
		var page = UIController.GetDialog<CustomerBookDetailDialog>(CustomerBookDetailDialog.DIALOG_NAME);
		Until(() => page.GetState() == PanelState.OPENED);
		Assert.Equal(id, page.CustomerId);
		TapUI(page.transform.Find("AcceptButton"));
		var accept = UIController.GetDialog<CustomerBookAchieveAcceptDialog>(CustomerBookAchieveAcceptDialog.DIALOG_NAME);
		Until(() => accept.GetState() == PanelState.OPENED);
		TapUI(accept.transform.Find("OkButton"));
		Until(() => accept.GetState() == PanelState.FINISH_CLOSE);
		Assert.Equal(wheat + 5, PlayerController.GetItemCount(ItemList.WHEAT));
		Assert.Equal(CustomerCatBookSetting.RANK.LOCK, CustomerBookManager.sInstance.GetNotReceiveAchievement(id));
		Assert.False(page.transform.Find("AcceptButton").gameObject.activeSelf);
		Assert.False(news.activeSelf);

		Restart();
		Assert.Equal(CustomerCatBookSetting.RANK.RANK1, CustomerBookManager.sInstance.GetReceivedRank(id));
		Assert.Equal(Vector3.one, CustomerBookManager.sInstance.transform.localScale);
		Assert.Equal(wheat + 5, PlayerController.GetItemCount(ItemList.WHEAT));
		Assert.Equal("", m_Errors.ToString());
	}

	// The shop's shelf shows the cruise ship extension with its price; the player taps it and buys
	// it from the shopkeeper: the coins shown and the cat coins are taken, the level is kept in the save and, after the
	// show, the larger ship lies at the pier.
	[Fact]
	public void TheCruiseShipIsExtendedFromTheShop()
	{
		StartSecondIsland();
		Assert.Equal("CRUISESHIP_01", CruiseShipManager.sInstance.CurrentCruiseShip().name);
		Vector3 docked = CruiseShipManager.sInstance.CurrentCruiseShip().transform.localPosition;
		PlayerController.AddMoney(1500, true);
		PlayerController.AddCatCoin(15, "test");
		int money = PlayerController.GetMoney();
		int coins = PlayerController.GetCatCoin();
		ShopDialog shop = OpenShop();
		ShopItem item = ShopTests.TapItem(shop, ItemList.CRUISESHIP_EXTEND);
		Assert.Equal("1,000", item.transform.Find("Unlocked/Board/Price").GetComponent<TextMeshHelper>().text);
		Assert.Equal("1,000", shop.AkindoDialog.m_PriceText.text);
		TapUI(shop.AkindoDialog.m_BuyButton.transform);
		Assert.Equal(money - 1000, PlayerController.GetMoney());
		Assert.Equal(coins - 10, PlayerController.GetCatCoin());
		Assert.Equal(CruiseShipInfo.KIND.LEVEL_02, SaveDataManager.GetSaveData().m_secondIslandData.cruiseShipInfo.cruiseShipLevel);
		Assert.True(CustomerManager.sInstance.IsLock());
		Until(() => !CustomerManager.sInstance.IsLock());
		Assert.Equal("CRUISESHIP_02", CruiseShipManager.sInstance.CurrentCruiseShip().name);
		// The new ship is where the old one was docked, once the show is over.
		Until(() => !ShopDialog.m_BuyExtendShop);
		Assert.Equal(docked, CruiseShipManager.sInstance.CurrentCruiseShip().transform.localPosition);
		Assert.Equal("", m_Errors.ToString());
	}

	// The almond tree of the second island's tree shelf is bought, watered and its almonds picked.
	[Fact]
	public void TheAlmondTreeIsBoughtFromTheTreeShelfWateredAndPicked()
	{
		StartSecondIsland();
		// The shop button shows from level 2.
		PlayerController.AddExperience(10);
		PlayerController.AddMoney(1500 - PlayerController.GetMoney(), true);
		FarmTests.FruitTreesAreBoughtWateredAndPicked(new Vector2Int(18, 11), ItemList.ALMONDTREE);
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.Equal("", m_Errors.ToString());
	}

	// The opening of the building shelf: its speech read, the shop button it points at is tapped,
	// the shelves scroll to the donut shop, and the arrow on it is on the screen, as the donut
	// shop's icon is; a tap at the donut shop's centre ends the opening.
	[Fact]
	public void TheBuildingShelfsOpeningPointsAtTheDonutShopOnTheScreen()
	{
		var save = Nyanko.JSONSerializer.Deserialize<TutorialController.SaveData>(PlayerPrefs.GetString("Tutorial"));
		save.ended.Remove("Island2_Opening5");
		PlayerPrefs.SetString("Tutorial", Nyanko.JSONSerializer.Serialize(save));
		StartSecondIsland();
		TutorialBase opening = TutorialController.GetRunningTutorial("Island2_Opening5");
		Until(() =>
		{
			if (Tutorial_Island2_Opening5.GetStateName(opening.Progress) == "WAIT_TAP_SHOP_BUTTON")
				return true;
			Tap(new Vector3(10, 10, 0));
			return false;
		}, 30f);
		TapUI(UIController.sInstance.transform.Find("NormalUI/ShopButton"));
		ShopDialog shop = UIController.GetDialog<ShopDialog>("DialogSHOP");
		Until(() => shop.GetState() == PanelState.OPENED && !shop.transform.Find("Shelves/Top").GetComponent<ShopShelfController>().IsAutoScroll);
		Transform donut = shop.GetItemTransform(ItemList.DONUTSHOP.ToString());
		Camera ui = UICamera.Get();
		Vector3 arrow = ui.WorldToScreenPoint(opening.line.UIArrow.transform.position);
		Assert.InRange(arrow.x, 0f, Screen.width);
		Assert.InRange(arrow.y, 0f, Screen.height);
		Bounds icon = donut.Find("Unlocked/Icon").GetComponent<Collider>().bounds;
		Assert.InRange(ui.WorldToScreenPoint(icon.min).x, 0f, Screen.width);
		Assert.InRange(ui.WorldToScreenPoint(icon.max).x, 0f, Screen.width);
		TapUI(donut);
		Until(() => TutorialController.IsTutorialEnd("Island2_Opening5"));
		Assert.Equal("", m_Errors.ToString());
	}

	// A food shop on the second island's building shelf is bought for its price and set down.
	[Fact]
	public void AFoodShopIsBoughtFromTheSecondIslandShelfAndSetDown()
	{
		StartSecondIsland();
		PlayerController.AddExperience(10);
		CatController.PurchaseNewCat();
		Until(() => PlayerController.GetFreeCatCount() > 0, 20f);
		PlayerController.AddMoney(500, true);
		int money = PlayerController.GetMoney();
		ProcessingFacilityManager shop = FacilityTests.BuyFacility(ItemList.DONUTSHOP, new Vector2Int(18, 11));
		Assert.Equal(money - 500, PlayerController.GetMoney());
		Assert.Equal((int)ItemList.DONUTSHOP, MapController.sInstance.GetMapGrid(18, 11).m_ObjectType);
		Assert.True(shop.IsBuilding);
		Assert.Equal("", m_Errors.ToString());
	}

	// A colour on the cat shop's shelf is bought through its speech: its price is taken, the
	// colour kept in the save and, after the show, the shop stands in that colour.
	[Fact]
	public void TheCatShopTakesAColourBoughtThroughItsSpeech()
	{
		StartSecondIsland();
		PlayerController.AddMoney(1000, true);
		int money = PlayerController.GetMoney();
		ShopDialog shop = OpenShop();
		ShopTests.TapItem(shop, ItemList.CATSHOP2_BLUE);
		TapUI(shop.transform.Find("CatShop2Speech/Info/CatShopPurchase"));
		Assert.Equal(money - 1000, PlayerController.GetMoney());
		Assert.Equal(CatShopInfo.KIND.BLUE, SaveDataManager.GetSaveData().m_secondIslandData.catShopInfo.catShopColor);
		Until(() => TouchController.m_TouchableFlag && !ShopDialog.m_BuyExtendShop);
		Assert.NotNull(GameObject.Find("Game/CatShopBox/CATSHOP2_BLUE"));
		Assert.Null(GameObject.Find("Game/CatShopBox/CATSHOP2_RED"));
		Assert.Equal("", m_Errors.ToString());
	}
}
