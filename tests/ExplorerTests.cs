/*
 * Drives the explorer through the real game scene against the local game server, acting only as
 * the player would: simulated taps and drags, with the clock pushed ahead by Later. Every test
 * first calls StartIsland, which starts the game twice and sets the unlock level. OpenBridge and
 * then OpenCave give the paid, waited-out cave that the dig tests need. Locater and Explorer look
 * the scene up again on each use, so they still hold after Restart. Later turns on
 * Property.debugMenu, and Dispose turns it off again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The explorer's jobs as the player meets them on the island: the cave the server releases, its
// repair paid for and waited out, a tool dragged onto the dig that sends a cat digging, and the
// finds (with the server's ruby lottery) taken with a tap once the dig's time has passed, shown
// in a dialog.
[Collection("Engine")]
public class ExplorerTests : EngineTest
{
	public override void Dispose()
	{
		// Undoes what Later turns on, so the next test in the collection starts without it.
		Property.debugMenu = false;
		// This list is static, so it is cleared here and the next test does not see this test's
		// opened bridge.
		ExtendFieldManager.m_ExtendedFieldIds.Clear();
		base.Dispose();
	}

	// The island with the new player's cat, at its second start: the first made the account, so the
	// server's function note, which releases the explorer, is read.
	private void StartIsland(bool cat = true)
	{
		Start();
		if (!cat)
			CatController.DebugRemoveNeetCat();
		Run(60);
		Restart();
		// Set only after the second start, so the unlock level holds for the rest of the test
		// whatever the start loaded.
		PlayerController.sInstance.m_Level = ExplorerParameterBase.EXPLORER_UNLOCK_LV;
	}

	private void Start()
	{
		Engine.Reset();
		Property.debugMenu = false;
		Application.persistentDataPath = m_Data;
		TutorialsDone.Mark();
		Property.ServerURL = "http://127.0.0.1:" + m_Server.Port;
		Player.Scene.Start("Main");
		// Run returns whether its condition came true within the given frames; here, within 600
		// frames the client must hold a token and a user id from the server.
		Assert.True(Run(600, () => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0));
		Run(30);
		// At most ten dialogs that opened at start are answered with their OkButton, each given 20
		// frames to close.
		for (int i = 0; i < 10 && Singleton<DialogManager>.I.ForefrontPanel != null; i++)
		{
			Tap(UICamera.Get(), Singleton<DialogManager>.I.ForefrontPanel.transform.Find("OkButton").position);
			Run(20);
		}
	}

	private void Restart()
	{
		Engine.Quit();
		Start();
		Assert.True(Run(300, () => Locater.gameObject.activeSelf));
	}

	private static void Tap(Camera camera, Vector3 world)
	{
		Vector3 screen = camera.WorldToScreenPoint(world);
		// Each touch phase gets its own frame, so the input system sees a press and then a
		// release.
		Input.SimulateTouch(screen, TouchPhase.Began);
		Engine.Step();
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Engine.Step();
	}

	private static void TapUI(string path)
	{
		Tap(UICamera.Get(), GameObject.Find("UI").transform.Find(path).position);
		// Ten frames let the tapped button's handler run before the caller checks the result.
		Run(10);
	}

	// Drags the island until the object is in the middle of the screen, then taps it.
	private static void TapIsland(Transform target)
	{
		Camera camera = GameCamera.Get();
		Vector3 middle = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		for (int drag = 0; drag < 20; drag++)
		{
			Vector3 way = middle - camera.WorldToScreenPoint(target.position);
			// WorldToScreenPoint puts the depth in z, which must not count toward the distance.
			way.z = 0;
			if (way.magnitude < 20)
			{
				break;
			}
			// Each drag is at most a third of the screen wide. For example, a target 900 px off
			// the middle of a 1280 px screen is clamped to 426 px, so it takes about three drags.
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
		// The tap comes even when 20 drags did not bring the target within 20 px of the middle.
		Tap(camera, target.position);
	}

	// A finger from the popup's icon onto the island's object, once the camera has come to rest.
	private static void Drag(string icon, Transform target)
	{
		Run(60);
		Vector3 from = UICamera.Get().WorldToScreenPoint(GameObject.Find("UI").transform.Find(icon).position);
		Vector3 to = GameCamera.Get().WorldToScreenPoint(target.position);
		// Touches are on the screen plane, so depth is dropped from both ends.
		from.z = to.z = 0;
		Input.SimulateTouch(from, TouchPhase.Began);
		Engine.Step();
		for (int i = 1; i <= 5; i++)
		{
			Input.SimulateTouch(Vector3.Lerp(from, to, i / 5.0f), TouchPhase.Moved);
			Engine.Step();
		}
		Input.SimulateTouch(to, TouchPhase.Ended);
		Engine.Step();
	}

	private static void Later(int seconds)
	{
		Property.debugMenu = true;
		// Ten million per second, which is .NET's 100-nanosecond tick, so Later(3600) adds
		// 36,000,000,000.
		GameController.sInstance.m_DeltaTime += seconds * 10000000L;
	}

	private static Transform Locater
	{
		// Found by path on every use, so it refers to the current scene after a Restart.
		get { return GameObject.Find("Game").transform.Find("ExplorerLocater"); }
	}

	private static ExplorerManager Explorer
	{
		get { return Locater.Find("ExplorerCave/EXPLORER").GetComponent<ExplorerManager>(); }
	}

	// The broken bridge to the cave's side of the island is tapped, paid and waited out.
	private static void OpenBridge()
	{
		ExtendFieldManager bridge = MapController.sInstance.GetFirstMapManager().GetBrokenBridge();
		// Exactly the first extension's price is added, so tapping can pay for it.
		PlayerController.AddMoney(bridge.m_ExtendCost[0]);
		TapIsland(bridge.transform);
		Assert.True(bridge.m_IsExtending);
		Later(bridge.GetExtendTime());
		Assert.True(Run(10, () => bridge.HasOpenedBridge()));
	}

	// Taps the broken cave and answers its repair dialog with OK.
	private static void Repair(Transform broken)
	{
		TapIsland(broken);
		Assert.True(Run(30, () => DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED));
		Assert.Equal("DialogExplorerExtend", DialogBase.sInstance.name);
		TapUI("DialogExplorerExtend/OkButton");
	}

	// The cave opened as the player opens it: the bridge and then the cave repaired and waited out.
	private static void OpenCave()
	{
		OpenBridge();
		// 3000 is the cave's price; the first test sees 5000 coins become 2000.
		PlayerController.AddMoney(3000);
		Repair(Locater.Find("BrokenExplorerCave"));
		// 3600 seconds is the repair time: the first test finds 3590 is not enough and ten more
		// is.
		Later(3600);
		Assert.True(Run(10, () => ExplorerController.sInstance.HasExtended()));
	}

	private GameServer.UserRecord User
	{
		// The record is read under the state's lock, so the read does not interleave with other
		// holders of that lock.
		get { lock (m_Server.State.Lock) return m_Server.State.FindById(PlayerController.GetUserId()); }
	}

	[Fact]
	public void TheReleasedCaveIsRepairedForItsPriceAndOpensAfterItsTime()
	{
		StartIsland();
		Transform broken = Locater.Find("BrokenExplorerCave");
		Assert.True(broken.gameObject.activeSelf);
		OpenBridge();
		PlayerController.sInstance.m_Money = 5000;

		Repair(broken);
		// The repair costs 3000: 5000 minus 3000 leaves 2000.
		Assert.Equal(2000, PlayerController.GetMoney());
		Assert.True(broken.GetComponent<ExtendBuildingObject>().IsExtending());

		Later(3590);
		Run(10);
		Assert.False(ExplorerController.sInstance.HasExtended());
		Later(10);
		Assert.True(Run(10, () => ExplorerController.sInstance.HasExtended()));
		Assert.False(broken.gameObject.activeSelf);
		Assert.True(Locater.Find("ExplorerCave").gameObject.activeSelf);
		// Nothing must have been logged as an error along the way.
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void TheRepairWaitsForTheLevelTheBridgeAndEnoughCoins()
	{
		StartIsland();
		Transform broken = Locater.Find("BrokenExplorerCave");
		TapIsland(broken);
		Run(30);
		// Before the bridge is open, tapping the cave opens no dialog.
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);
		OpenBridge();
		PlayerController.sInstance.m_Level = ExplorerParameterBase.EXPLORER_UNLOCK_LV - 1;
		TapIsland(broken);
		Run(30);
		// One level short of the unlock, tapping still opens nothing.
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);

		PlayerController.sInstance.m_Level = ExplorerParameterBase.EXPLORER_UNLOCK_LV;
		PlayerController.sInstance.m_Money = 1000;
		// With too few coins the repair dialog still opens; the refusal only comes after OK, as a
		// caution dialog, with no coins taken and no repair started.
		Repair(broken);
		Assert.True(Run(60, () => Singleton<DialogManager>.I.ForefrontPanel != null
			&& Singleton<DialogManager>.I.ForefrontPanel.name == CautionDialog.DIALOG_NAME));
		Assert.Equal(1000, PlayerController.GetMoney());
		Assert.False(broken.GetComponent<ExtendBuildingObject>().IsExtending());
	}

	[Fact]
	public void AScoopSendsACatDiggingAndItsFindsAndLotteryRubiesAreTakenWithATap()
	{
		StartIsland();
		// The server's lottery (a chance of three rubies) is drawn as won.
		m_Server.Data.explorerRubyLottery.rate = 1.0;
		OpenCave();
		PlayerController.AddItemCount(ItemList.EXPLORERSCOOP, 2);
		ExplorerManager explorer = Explorer;

		TapIsland(explorer.transform);
		Assert.True(GameObject.Find("UI").transform.Find("ExplorerPopUp").gameObject.activeSelf);
		Drag("ExplorerPopUp/EXPLORERSCOOP", explorer.transform);
		Assert.Equal(ExplorerManager.ExplorerState.EXPLORING, explorer.m_ExplorerState);
		// Two scoops were given and one was used.
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.EXPLORERSCOOP));
		// The digging cat leaves, so no cat is free.
		Assert.True(Run(60, () => PlayerController.GetFreeCatCount() == 0));
		Character cat = explorer.m_Cat;
		Assert.True(cat.m_AccessoryManager.IsWearing("CLHEADEXPLORERHELMETDUMMY"));

		// 3590 seconds is not enough, and 3610 is, for a plain scoop.
		Later(3590);
		Run(10);
		Assert.Equal(ExplorerManager.ExplorerState.EXPLORING, explorer.m_ExplorerState);
		Later(20);
		Assert.True(Run(10, () => explorer.m_ExplorerState == ExplorerManager.ExplorerState.FINISH));
		Assert.Equal(6, explorer.GetDeverabelsCount());
		// The cat walks back within 3000 frames, and the dig's helmet comes off.
		Assert.True(Run(3000, () => PlayerController.GetFreeCatCount() == 1));
		Assert.False(cat.m_AccessoryManager.IsWearing("CLHEADEXPLORERHELMETDUMMY"));

		// The server's ruby count is read before the take, to measure the lottery's three.
		int gold = User.gold;
		TapIsland(explorer.transform);
		Assert.True(Run(60, () => DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED));
		Transform rows = DialogBase.sInstance.transform.Find("Items");
		Assert.True(Run(300, () => rows.Find("RUBY") != null));
		Assert.Equal("x3", rows.Find("RUBY/Count").GetComponent<TextMeshHelper>().text);
		ItemList[] minerals = { ItemList.EXPLORERSILVER, ItemList.EXPLORERGOLD, ItemList.EXPLORERDIAMOND };
		foreach (ItemList mineral in minerals)
		{
			Transform row = rows.Find(mineral.ToString());
			// Count text reads like "x3", so Substring(1) drops the x; a missing row must mean the
			// player holds none of that mineral.
			Assert.Equal(PlayerController.GetItemCount(mineral), row == null ? 0 : int.Parse(row.Find("Count").GetComponent<TextMeshHelper>().text.Substring(1)));
		}
		TapUI("DialogExplorerItem/CloseButton");
		Assert.True(Run(300, () => explorer.m_ExplorerState == ExplorerManager.ExplorerState.NONE));
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);
		// The six finds of the dig are all among the three minerals.
		Assert.Equal(6, minerals.Sum(m => PlayerController.GetItemCount(m)));
		Assert.Equal(gold + 3, User.gold);
		Assert.True(ExplorerController.GetLotteryRubyResult());
		Assert.Equal(3, ExplorerController.GetLotteryRubyCount());
	}

	[Fact]
	public void AScoopMadeAtTheScoopFactoryDigs()
	{
		StartIsland();
		OpenCave();
		PlayerController.AddItemCount(ItemList.WHEAT, 2);
		Transform factory = ExplorerController.GetScoopFactory();
		TapIsland(factory);
		TapUI("FacilityPanel/Button_0");
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.WHEAT));
		Later(300);
		// Within 1800 frames the factory's cat comes back free.
		Assert.True(Run(1800, () => PlayerController.GetFreeCatCount() == 1));
		TapIsland(factory);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.EXPLORERSCOOP));

		TapIsland(Explorer.transform);
		Drag("ExplorerPopUp/EXPLORERSCOOP", Explorer.transform);
		Assert.Equal(ExplorerManager.ExplorerState.EXPLORING, Explorer.m_ExplorerState);
		Assert.Equal(0, PlayerController.GetItemCount(ItemList.EXPLORERSCOOP));
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void AScoopDraggedWhileNoCatIsFreeIsKeptAndNoDigStarts()
	{
		StartIsland(false);
		OpenCave();
		PlayerController.AddItemCount(ItemList.EXPLORERSCOOP, 1);
		TapIsland(Explorer.transform);
		Drag("ExplorerPopUp/EXPLORERSCOOP", Explorer.transform);
		// With no free cat the dig does not start and the scoop is not used.
		Assert.Equal(ExplorerManager.ExplorerState.NONE, Explorer.m_ExplorerState);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.EXPLORERSCOOP));
		Assert.True(Run(30, () => DialogBase.sInstance is CautionDialog));
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ADigUnderWayIsSavedAndGoesOnAtTheNextStart()
	{
		StartIsland();
		OpenCave();
		PlayerController.AddItemCount(ItemList.EXPLORERSCOOPGOOD, 1);
		TapIsland(Explorer.transform);
		Drag("ExplorerPopUp/EXPLORERSCOOPGOOD", Explorer.transform);
		Assert.Equal(ExplorerManager.ExplorerState.EXPLORING, Explorer.m_ExplorerState);
		// Thirty frames pass before the engine quits.
		Run(30);

		Restart();
		Assert.True(Locater.Find("ExplorerCave").gameObject.activeSelf);
		// Looked up again, because the restart built a new scene.
		ExplorerManager explorer = Explorer;
		Assert.Equal(ExplorerManager.ExplorerState.EXPLORING, explorer.m_ExplorerState);
		Assert.Equal(ItemList.EXPLORERSCOOPGOOD, explorer.m_ExplorerItem);
		Assert.Equal(0, PlayerController.GetFreeCatCount());
		// 7210 seconds finishes a dig with the good scoop, which yields seven finds rather than
		// six.
		Later(7210);
		Assert.True(Run(10, () => explorer.m_ExplorerState == ExplorerManager.ExplorerState.FINISH));
		Assert.Equal(7, explorer.GetDeverabelsCount());
	}
}
