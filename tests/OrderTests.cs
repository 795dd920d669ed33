using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The customers' jobs as the player does them: the first island's shop line and order dialog,
// the shop level, the second island's customers and their book, and their save over a restart.
[Collection("Engine")]
public class OrderTests : EngineTest
{
	public OrderTests()
	{
		TutorialsDone.Mark();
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
		Assert.True(done(), "not done in time\n" + m_Errors + State());
	}

	private static string State()
	{
		ShopLineManager line = ShopLineManager.sInstance;
		if (line == null) return "no line";
		string extra = "lines " + UnityEngine.Object.FindObjectsOfType<ShopLineManager>().Length + " houses " + UnityEngine.Object.FindObjectsOfType<ShopOrderManager>().Length + " dialog " + UIController.sInstance.GetShopOrderDialog().GetState() + " fore " + Singleton<DialogManager>.I.ForefrontPanel + " " + (Singleton<DialogManager>.I.ForefrontPanel != null ? Singleton<DialogManager>.I.ForefrontPanel.name : "") + "\n";
		extra += "dummy " + PlayerController.sInstance.m_DummyExperience + " exp " + PlayerController.GetExperience() + " wait " + string.Join(";", line.m_WaitCats.Select(c => c.m_Character.CharaState + " " + c.m_Character.transform.localPosition)) + "\n";
		return extra + "frame " + Time.frameCount + " level " + PlayerController.GetLevel() + " shop " + ShopLevelController.GetShopLevel() + " visit " + line.m_VisitCats.Count + " timers " + string.Join(",", line.m_CatWaitTimeList.Select(t => GameController.GetDiffTime(t)))
			+ string.Join(";", line.m_VisitCats.Select(c => c.m_OrderId + " " + c.m_Character.CharaState + " " + c.m_Character.transform.localPosition));
	}

	// The first island, its account made, the player reaching level 5: the level up is closed and
	// the shop opens.
	private void StartIsland()
	{
		// The first start makes the account; the refusals of what was sent before are shown and
		// closed.
		Player.Scene.Start("Main");
		Until(() => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Engine.Run(30);
		CloseCautions();
		m_Errors.GetStringBuilder().Clear();
		PlayerController player = PlayerController.sInstance;
		player.m_Level = player.m_DummyLevel = 4;
		player.m_Experience = player.m_DummyExperience = 95;
		GameController.CreateExpStar(GameObject.Find("Game/CATHOUSE"), ItemList.ROCK);
		LevelUpDialog levelUp = UIController.GetDialog<LevelUpDialog>("DialogLevelUp");
		Until(() => levelUp.GetState() == PanelState.OPENED);
		Assert.Equal(-1, ShopLevelController.GetShopLevel());
		TapUI(levelUp.transform.Find("OkButton"));
		Until(() => ShopLevelController.GetShopLevel() == 0 && TouchController.m_TouchableFlag);
	}

	private void Restart()
	{
		Engine.Quit();
		Engine.Reset();
		Player.Scene.Start("Main");
		Engine.Run(30);
	}

	private void CloseCautions()
	{
		for (int i = 0; i < 20 && Singleton<DialogManager>.I.ForefrontPanel is CautionDialog; i++)
		{
			TapUI(Singleton<DialogManager>.I.ForefrontPanel.transform.Find("OkButton"));
			Engine.Run(30);
		}
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);
	}

	private static void Tap(Vector3 screen)
	{
		Input.SimulateTouch(screen, TouchPhase.Began);
		Engine.Step();
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Engine.Step();
	}

	private static void TapWorld(Transform target)
	{
		Tap(Camera.main.WorldToScreenPoint(target.position));
	}

	private static void TapUI(Transform target)
	{
		Tap(UICamera.Get().WorldToScreenPoint(target.position));
	}

	// The game's own errors in these jobs (other parts of the island may still report theirs).
	private void NoErrors()
	{
		Assert.DoesNotMatch("Order|ShopLine|ShopLevel|Customer|CruiseShip", m_Errors.ToString());
	}

	// The first customer in line, once it waits at the shop.
	private OrderIsland1CatManager FirstCustomer()
	{
		ShopLineManager line = ShopLineManager.sInstance;
		Until(() => line.m_VisitCats.Count > 0 && line.m_VisitCats[0].m_Character.CharaState == OrderIsland1Character.State.WAITSHOP);
		return line.m_VisitCats[0];
	}

	// The player holds what the order asks for.
	private static OrderList.InnerClass GetOrderItems(OrderIsland1CatManager cat)
	{
		OrderList.InnerClass order = GameController.sInstance.m_OrderList.Param[cat.m_OrderId];
		for (int i = 0; i < OrderList.ITEM_COUNT; i++)
			if (order.GetOrder(i) != ItemList.NONE)
				PlayerController.AddItemCount(order.GetOrder(i), order.GetOrderCount(i) - PlayerController.GetItemCount(order.GetOrder(i)));
		return order;
	}

	// Taps the shop: the order of the first customer opens.
	private ShopOrderDialog OpenOrder()
	{
		TapWorld(GameObject.Find("Game/CATHOUSE").transform);
		ShopOrderDialog dialog = UIController.sInstance.GetShopOrderDialog();
		Until(() => dialog.GetState() == PanelState.OPENED);
		return dialog;
	}

	[Fact]
	public void ACustomerComesItsOrderIsHandedOverAndItPaysAndLeaves()
	{
		StartIsland();
		ShopLineManager line = ShopLineManager.sInstance;
		OrderIsland1CatManager cat = FirstCustomer();
		OrderList.InnerClass order = GetOrderItems(cat);
		int money = PlayerController.GetMoney();
		int exp = PlayerController.GetExperience();
		var presents = cat.m_SpecialItemList.Where(p => p.ItemId >= 0).ToList();
		Assert.NotEmpty(presents);
		var had = presents.Select(p => p.ItemId).Distinct().ToDictionary(id => id, id => PlayerController.GetItemCount((ItemList)id));

		ShopOrderDialog dialog = OpenOrder();
		Assert.Same(cat, dialog.GetOrderCat());
		for (int i = 0; i < OrderList.ITEM_COUNT; i++)
			for (int n = 0; n < order.GetOrderCount(i); n++)
			{
				Assert.Equal(money, PlayerController.GetMoney());
				TapUI(dialog.transform.Find("UserItem_" + i));
			}
		Assert.Equal(money + order.Money, PlayerController.GetMoney());
		Assert.Equal(exp + order.ExperiencePoint, PlayerController.GetExperience());
		for (int i = 0; i < OrderList.ITEM_COUNT; i++)
			if (order.GetOrder(i) != ItemList.NONE)
				Assert.Equal(0, PlayerController.GetItemCount(order.GetOrder(i)));
		foreach (var present in presents)
			Assert.Equal(had[present.ItemId] + presents.Where(p => p.ItemId == present.ItemId).Sum(p => p.ItemCount), PlayerController.GetItemCount((ItemList)present.ItemId));

		// The clear is shown, then the customer walks off and the star of its experience flies.
		Until(() => dialog.GetState() == PanelState.FINISH_CLOSE);
		Assert.DoesNotContain(cat, line.m_VisitCats);
		Assert.NotEqual(OrderIsland1Character.State.WAITSHOP, cat.m_Character.CharaState);
		Until(() => cat.m_Character.CharaState == OrderIsland1Character.State.DEFAULT && PlayerController.sInstance.m_DummyExperience == PlayerController.GetExperience());
		// Its place is taken by the next customer shortly after.
		int waiting = line.m_VisitCats.Count;
		Until(() => line.m_VisitCats.Count > waiting);
		NoErrors();
	}

	[Fact]
	public void TheOrderLineButtonListsTheWaitingCustomersAndALineOpensItsOrder()
	{
		StartIsland();
		ShopLineManager line = ShopLineManager.sInstance;
		Until(() => line.m_VisitCats.Count == ShopLineManager.MaxVisitorCount() && line.m_CatWaitTimeList.Count == 0);
		OrderLineDialog list = UIController.GetDialog<OrderLineDialog>(OrderLineDialog.DIALOG_NAME);
		TapUI(GameObject.Find("UI/NormalUI/OrderLineButton").transform);
		Until(() => list.GetState() == PanelState.OPENED);
		OrderLineDialogIsland1Cat[] lines = list.GetComponentsInChildren<OrderLineDialogIsland1Cat>();
		Assert.Equal(line.m_VisitCats.Select(c => Util.Number2StringComma(line.GetOrderMoney(c.m_OrderId))), lines.Select(l => l.m_UI.m_Money.text));

		TapUI(lines[1].transform);
		ShopOrderDialog dialog = UIController.sInstance.GetShopOrderDialog();
		Until(() => dialog.GetState() == PanelState.OPENED);
		Assert.Same(line.m_VisitCats[1], dialog.GetOrderCat());

		// Its close button closes it with the list, and the first customer is served.
		TapUI(dialog.transform.Find("CloseButton"));
		Until(() => dialog.GetState() == PanelState.FINISH_CLOSE && TouchController.m_TouchableFlag);
		Assert.False(list.gameObject.activeSelf);
		OrderList.InnerClass order = GetOrderItems(FirstCustomer());
		int money = PlayerController.GetMoney();
		dialog = OpenOrder();
		for (int i = 0; i < OrderList.ITEM_COUNT; i++)
			for (int n = 0; n < order.GetOrderCount(i); n++)
				TapUI(dialog.transform.Find("UserItem_" + i));
		Assert.Equal(money + order.Money, PlayerController.GetMoney());
		NoErrors();
	}

	[Fact]
	public void ACustomerSentAwayPaysNothingAndTheNextComesMuchLater()
	{
		StartIsland();
		ShopLineManager line = ShopLineManager.sInstance;
		OrderIsland1CatManager cat = FirstCustomer();
		Until(() => line.m_VisitCats.Count == ShopLineManager.MaxVisitorCount() && line.m_CatWaitTimeList.Count == 0);
		int money = PlayerController.GetMoney();
		int exp = PlayerController.GetExperience();

		ShopOrderDialog dialog = OpenOrder();
		TapUI(dialog.transform.Find("ButtonByeBye"));
		Until(() => dialog.GetState() == PanelState.FINISH_CLOSE);
		Assert.DoesNotContain(cat, line.m_VisitCats);
		Assert.Equal(OrderIsland1Character.State.BYEBYEMOTION, cat.m_Character.CharaState);
		Assert.Equal(money, PlayerController.GetMoney());
		Assert.Equal(exp, PlayerController.GetExperience());
		// The empty place waits five minutes for its next customer; the others move up.
		long wait = -GameController.GetDiffTime(Assert.Single(line.m_CatWaitTimeList));
		Assert.InRange(wait, 290, 300);
		Until(() => cat.m_Character.CharaState == OrderIsland1Character.State.DEFAULT
			&& line.m_VisitCats[0].m_Character.CharaState == OrderIsland1Character.State.WAITSHOP
			&& line.m_VisitCats[0].m_Character.transform.localPosition == new Vector3(4, -2, 0));
		Assert.Equal(ShopLineManager.MaxVisitorCount() - 1, line.m_VisitCats.Count);
		NoErrors();
	}

	[Fact]
	public void ExtendingTheShopLetsMoreCustomersCome()
	{
		StartIsland();
		PlayerController.sInstance.m_Level = PlayerController.sInstance.m_DummyLevel = 8;
		ShopLineManager line = ShopLineManager.sInstance;
		int before = ShopLineManager.MaxVisitorCount();
		Until(() => line.m_VisitCats.Count == 3);
		int price = GameController.ShopPrice();
		PlayerController.AddMoney(price - PlayerController.GetMoney());

		GameObject shopDialog = new GameObject("DialogShop");
		UIController.AddDialog(shopDialog);
		shopDialog.AddComponent<ShopDialog>().OnTappedPurchaseButton(ItemList.EXTENDSHOP);
		Assert.Equal(0, PlayerController.GetMoney());
		Assert.Equal(1, ShopLevelController.GetShopLevel());
		Assert.Equal(before + 2, ShopLineManager.MaxVisitorCount());
		// The opening of the larger shop plays, then two more customers come.
		Assert.False(TouchController.m_TouchableFlag);
		Until(() => TouchController.m_TouchableFlag && line.m_VisitCats.Count >= 5);
		NoErrors();
	}

	private static string Describe(OrderIsland1CatManager cat)
	{
		return cat.m_OrderId + " " + cat.m_CatLooks.m_Color + " " + string.Join(",", cat.m_CatLooks.m_OptionList)
			+ " " + string.Join(",", cat.m_SpecialItemList.Select(p => p.ItemId + "x" + p.ItemCount));
	}

	[Fact]
	public void TheCustomersInLineAndTheirTimesAreKeptOverARestart()
	{
		StartIsland();
		ShopLineManager line = ShopLineManager.sInstance;
		Until(() => line.m_VisitCats.Count == 2);
		string[] customers = line.m_VisitCats.Select(Describe).ToArray();
		long[] times = line.m_CatWaitTimeList.ToArray();
		Assert.NotEmpty(times);

		Engine.Quit();
		Engine.Reset();
		Player.Scene.Start("Main");
		ShopLineManager before = line;
		Until(() => ShopLineManager.sInstance != before && SaveDataManager.GetLoadFinishFlag());
		line = ShopLineManager.sInstance;
		Assert.Equal(customers, line.m_VisitCats.Select(Describe).ToArray());
		Assert.Equal(times, line.m_CatWaitTimeList.ToArray());
		// They walk back to their places and the next ones come as they were to come.
		Until(() => line.m_VisitCats.Count == 3 && line.m_VisitCats.All(c => c.m_Character.CharaState == OrderIsland1Character.State.WAITSHOP));
		Assert.Equal(customers, line.m_VisitCats.Take(2).Select(Describe).ToArray());
		NoErrors();
	}

	// From flower orders' level one customer in five asks for flowers: the customers are served in
	// turn until the first in line does, and the flowers handed over clear its order.
	[Fact]
	public void FromFlowerOrdersLevelACustomerAsksForFlowersAndIsServed()
	{
		StartIsland();
		PlayerController.sInstance.m_Level = PlayerController.sInstance.m_DummyLevel = FlowerBedSettings.ORDER_UNLOCK_MIN_LEVEL;
		ShopLineManager line = ShopLineManager.sInstance;
		OrderIsland1CatManager cat = FirstCustomer();
		for (int i = 0; i < 60 && !GameController.sInstance.m_OrderList.Param[cat.m_OrderId].HasItemOfShopType(ShopType.FLOWER); i++)
		{
			Serve(GetOrderItems(cat));
			cat = FirstCustomer();
		}
		OrderList.InnerClass order = GetOrderItems(cat);
		Assert.True(order.HasItemOfShopType(ShopType.FLOWER));
		int money = PlayerController.GetMoney();
		Serve(order);
		Assert.Equal(money + order.Money, PlayerController.GetMoney());
		Assert.Equal(0, PlayerController.GetItemCount(order.Order_0));
		Assert.DoesNotContain(cat, line.m_VisitCats);
		NoErrors();
	}

	// The order of the first customer opened and its items handed over.
	private void Serve(OrderList.InnerClass order)
	{
		ShopOrderDialog dialog = OpenOrder();
		for (int i = 0; i < OrderList.ITEM_COUNT; i++)
			for (int n = 0; n < order.GetOrderCount(i); n++)
				TapUI(dialog.transform.Find("UserItem_" + i));
		Until(() => dialog.GetState() == PanelState.FINISH_CLOSE);
	}
}
