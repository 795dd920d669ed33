using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The screen as the player uses it: taps, drags, pinches and keys on the started island, read
// through the game's own state.
[Collection("Engine")]
public class UITests : EngineTest
{
	// The island's first start.
	public UITests()
	{
		StartDevice();
	}

	private static void StartDevice()
	{
		TutorialsDone.Mark();
		Player.Scene.Start("Main");
		Until(() => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		// The start's other requests are answered (each reply sets the rubies the server held).
		Run(60);
	}

	public override void Dispose()
	{
		Property.debugMenu = false;
		base.Dispose();
	}

	private static DialogBase Front()
	{
		return Singleton<DialogManager>.I.ForefrontPanel;
	}

	private static Transform UI(string path)
	{
		return UIController.sInstance.transform.Find(path);
	}

	private static Vector2 OnScreen(Transform uiObject)
	{
		return UICamera.Get().WorldToScreenPoint(uiObject.position);
	}

	private static Vector2 OnIsland(Transform islandObject)
	{
		return Camera.main.WorldToScreenPoint(islandObject.position);
	}

	private static void Tap(Vector2 point)
	{
		Input.SimulateTouch(point, TouchPhase.Began);
		Input.SimulateTouch(point, TouchPhase.Ended);
		Run(2);
	}

	// A finger put down at from and moved to to in steps, one a frame; lifted in the next frame
	// when release.
	private static void Drag(Vector2 from, Vector2 to, int steps, bool release = true)
	{
		Input.SimulateTouch(from, TouchPhase.Began);
		for (int i = 1; i <= steps; i++)
			Input.SimulateTouch(Vector2.Lerp(from, to, (float)i / steps), TouchPhase.Moved);
		if (release)
			Input.SimulateTouch(to, TouchPhase.Ended);
		Run(1 + steps + (release ? 1 : 0));
	}

	// Two fingers about the middle of the screen, their gap going from one width to another.
	internal static void Pinch(float fromGap, float toGap)
	{
		Vector2 middle = new Vector2(Screen.width / 2, Screen.height / 2);
		for (int i = 0; i <= 4; i++)
		{
			Vector2 half = new Vector2(Mathf.Lerp(fromGap, toGap, i / 4f) / 2, 0);
			TouchPhase phase = (i == 0) ? TouchPhase.Began : TouchPhase.Moved;
			Input.SimulateTouch(middle - half, phase, 0);
			Input.SimulateTouch(middle + half, phase, 1);
		}
		Input.SimulateTouch(middle, TouchPhase.Ended, 0);
		Input.SimulateTouch(middle, TouchPhase.Ended, 1);
		Run(7);
	}

	// The player reaches level 5, where the order line button shows: the level up is closed and
	// the shop's opening show ends.
	private static void ReachOrderLineLevel()
	{
		PlayerController player = PlayerController.sInstance;
		player.m_Level = player.m_DummyLevel = 4;
		player.m_Experience = player.m_DummyExperience = 95;
		GameController.CreateExpStar(GameObject.Find("Game/CATHOUSE"), ItemList.ROCK);
		Assert.True(Run(300, () => Front() is LevelUpDialog && Front().GetState() == PanelState.OPENED));
		Tap(OnScreen(Front().transform.Find("OkButton")));
		Assert.True(Run(900, () => ShopLevelController.GetShopLevel() == 0 && TouchController.m_TouchableFlag));
	}

	private static DialogBase OpenOrderLine()
	{
		ReachOrderLineLevel();
		Tap(OnScreen(UI("NormalUI/OrderLineButton")));
		Assert.True(Run(30, () => Front() is OrderLineDialog && Front().GetState() == PanelState.OPENED));
		return Front();
	}

	private static SoundManager Sound
	{
		get { return EL_Singleton<SoundManager>.GetInstance(); }
	}

	private static Transform Coop()
	{
		return GameController.sInstance.m_Game.GetComponentInChildren<DomesticAnimalManager>().transform;
	}

	[Fact]
	public void AScreenButtonTakesTheTapAndHidesTheIslandBeneath()
	{
		// The coop lies under the button on the screen: the button's dialog opens, the coop's
		// message does not.
		ReachOrderLineLevel();
		Transform coop = Coop();
		Vector2 button = OnScreen(UI("NormalUI/OrderLineButton"));
		Camera island = Camera.main;
		GameCamera.InstantMove(coop.position - (island.ScreenToWorldPoint(button) - island.transform.position));
		AnimalManager hen = coop.GetComponentInChildren<AnimalManager>();
		AnimalManager.AnimalState state = hen.m_State;

		Tap(button);
		Assert.True(Sound.IsPlayingSE(SoundManager.SE.CommonTap));
		Assert.True(Run(30, () => Front() != null && Front().GetState() == PanelState.OPENED));
		Assert.IsType<OrderLineDialog>(Front());
		Assert.Equal(state, hen.m_State);
	}

	[Fact]
	public void ATapOnTheIslandReachesTheObjectUnderTheFinger()
	{
		Transform coop = Coop();
		AnimalManager hen = coop.GetComponentInChildren<AnimalManager>();
		AnimalManager.AnimalState state = hen.m_State;
		GameCamera.InstantMove(coop.position);
		Run(2);

		// A drag that starts on the coop pans the island; it taps nothing.
		Drag(OnIsland(coop), OnIsland(coop) + new Vector2(0, 100), 4);
		Assert.Equal(state, hen.m_State);

		// A tap near the edge tends the hen (her egg is taken, or she is fed), and the camera
		// brings the coop a tenth of the view in from the edge.
		Camera island = Camera.main;
		GameCamera.InstantMove(coop.position - (island.ViewportToWorldPoint(new Vector3(0.05f, 0.5f, 0)) - island.transform.position));
		Tap(OnIsland(coop));
		Assert.NotEqual(state, hen.m_State);
		Run(40);
		Assert.Equal(0.1f, island.WorldToViewportPoint(coop.position).x, 3);
	}

	[Fact]
	public void DialogsOpenInOrderOverTheDarkBackground()
	{
		Transform background = UI("DarkBackGround");
		DialogBase list = OpenOrderLine();
		Run(10);
		Assert.Equal(list.transform.position.z + 3, background.position.z);
		Assert.True(BackGroundAnimation.sInstance.IsDark);
		Assert.False(TouchController.m_TouchableFlag);

		// A message comes over the list, and the background under it.
		bool read = false;
		UIController.OpenOkDialogStartCoroutine(string.Empty, "Hello", () => read = true, null, false);
		Assert.True(Run(30, () => Front() is CautionDialog && Front().GetState() == PanelState.OPENED));
		Assert.Equal(Front().transform.position.z + 3, background.position.z);
		Assert.NotEqual(list.transform.position.z + 3, background.position.z);

		// Closing it brings the list back to the front with the background behind it.
		Tap(OnScreen(Front().transform.Find("OkButton")));
		Assert.True(Run(30, () => Front() == list));
		Assert.True(read);
		Assert.Equal(list.transform.position.z + 3, background.position.z);
		Assert.False(TouchController.m_TouchableFlag);

		// The last one closed: the background goes back and clears, the island takes touches.
		Tap(OnScreen(list.transform.Find("CloseButton")));
		Assert.True(Run(30, () => Front() == null));
		Run(15);
		Assert.Equal(440, background.localPosition.z);
		Assert.False(BackGroundAnimation.sInstance.IsDark);
		Assert.True(TouchController.m_TouchableFlag);
		Assert.False(list.gameObject.activeSelf);
	}

	[Fact]
	public void EscapeClosesTheFrontDialogAndWithNoneQuitsTheGame()
	{
		OpenOrderLine();
		PlayerController.AddMoney(777 - PlayerController.GetMoney());
		Input.SimulateKey(KeyCode.Escape, true);
		Input.SimulateKey(KeyCode.Escape, false);
		Assert.True(Run(30, () => Front() == null));
		Assert.DoesNotContain("\"money\":777", SaveDataManager.GetAllSaveData()[SaveDataManager.KEY_COMMON]);

		// Quitting saves the island first.
		Input.SimulateKey(KeyCode.Escape, true);
		Run(2);
		Assert.Contains("\"money\":777", SaveDataManager.GetAllSaveData()[SaveDataManager.KEY_COMMON]);
	}

	[Fact]
	public void AListInADialogFollowsTheFingerAndGlidesOn()
	{
		DialogBase list = OpenOrderLine();
		Transform scroll = list.transform.Find("StartPoint/ScrollObj");
		Assert.Equal(0, scroll.localPosition.y);

		// Let go while moving, the list runs on and slows to a stop.
		Vector2 from = OnScreen(list.transform.Find("ScrollArea")) - new Vector2(0, 100);
		Drag(from, from + new Vector2(0, 200), 4, false);
		Assert.Equal(200, scroll.localPosition.y, 2);
		Input.SimulateTouch(from + new Vector2(0, 200), TouchPhase.Ended);
		Run(90);
		float stopped = scroll.localPosition.y;
		Run(10);
		Assert.Equal(stopped, scroll.localPosition.y);
		Assert.True(stopped > 500);

		// Held still before it is let go, it stays about where the finger left it.
		Drag(from, from - new Vector2(0, 200), 4, false);
		Run(5);
		Input.SimulateTouch(from - new Vector2(0, 200), TouchPhase.Ended);
		Run(90);
		Assert.Equal(stopped - 200, scroll.localPosition.y, 0);
	}

	[Fact]
	public void DraggingPansTheIslandAndPinchingZoomsItWithinLimits()
	{
		Camera island = Camera.main;
		Camera assist = island.transform.Find("TouchAssistCamera").GetComponent<Camera>();
		Vector2 from = new Vector2(300, 500), to = new Vector2(420, 300);
		Vector3 grabbed = island.ScreenToWorldPoint(from);
		Drag(from, to, 5);
		Vector3 under = island.ScreenToWorldPoint(to);
		Assert.Equal(grabbed.x, under.x, 3);
		Assert.Equal(grabbed.y, under.y, 3);

		// Fingers apart zoom in, down to the nearest view; together, out to the farthest; then
		// the island takes touches again.
		Assert.Equal(10, island.orthographicSize);
		Pinch(200, 250);
		Assert.Equal(8, island.orthographicSize, 3);
		Pinch(100, 400);
		Assert.Equal(6, island.orthographicSize);
		Pinch(400, 50);
		Assert.Equal(20, island.orthographicSize);
		Assert.Equal(island.orthographicSize, assist.orthographicSize);
		Assert.True(GameController.sInstance.IsTouchFree());
	}

	[Fact]
	public void CountersFollowTheMoneyRubiesAndExperience()
	{
		TextMeshHelper money = UI("MoneyText").GetComponent<TextMeshHelper>();
		TextMeshHelper rubies = UI("RubyText").GetComponent<TextMeshHelper>();
		Assert.Equal("1,000", money.text);

		// Money counts up on the screen to what was paid.
		PlayerController.AddMoney(1000);
		Run(1);
		Assert.NotEqual("2,000", money.text);
		Assert.True(Run(60, () => money.text == "2,000"));

		// Rubies show what the server holds.
		lock (m_Server.State.Lock)
			m_Server.State.FindById(PlayerController.GetUserId()).gold = 25;
		bool read = false;
		WebRequest.sInstance.GetUserData(r => read = true);
		Until(() => read);
		Run(1);
		Assert.Equal("25", rubies.text);

		// A broken rock's star rises and flies into the gauge, which then shows its experience.
		Transform coop = Coop();
		GameCamera.InstantMove(coop.position);
		GameController.CreateExpStar(coop.gameObject, ItemList.ROCK);
		Assert.Equal(5, PlayerController.GetExperience());
		Run(10);
		Assert.Equal(0, PlayerController.GetDummyExperience());
		UIExpStarAnimation flying = null;
		Assert.True(Run(60, () => (flying = UI("ExperienceGauge").GetComponentInChildren<UIExpStarAnimation>()) != null));
		Assert.True(Run(60, () => flying == null));
		Assert.Equal(0.5f, UI("ExperienceGauge/Bar").GetComponent<exSprite>().scale.x);
		Assert.Equal("1", UI("ExperienceGauge/LevelText").GetComponent<TextMeshHelper>().text);
	}

	// The gauge shows the level and the experience from the start, and again after a restart.
	[Fact]
	public void TheGaugeShowsTheLevelFromTheStart()
	{
		Assert.Equal("1", UI("ExperienceGauge/LevelText").GetComponent<TextMeshHelper>().text);
		PlayerController player = PlayerController.sInstance;
		player.m_Level = player.m_DummyLevel = 4;
		player.m_Experience = player.m_DummyExperience = 25;
		Engine.Quit();
		Engine.Reset();
		StartDevice();
		Assert.Equal("4", UI("ExperienceGauge/LevelText").GetComponent<TextMeshHelper>().text);
		Assert.Equal(0.25f, UI("ExperienceGauge/Bar").GetComponent<exSprite>().scale.x);
	}

	[Fact]
	public void TheIslandsMusicPlaysAndComesBackToItsVolumeAfterTheLevelUpJingle()
	{
		AudioSource music = Sound.getCurrentBGM().GetComponent<AudioSource>();
		Assert.Equal("BGM_Game", music.clip.name);
		Assert.Equal(SoundManager.DefaultBGMVolume, music.volume);

		// Two rock stars fill the first level: the jingle plays over lowered music.
		Transform coop = Coop();
		GameController.CreateExpStar(coop.gameObject, ItemList.ROCK);
		GameController.CreateExpStar(coop.gameObject, ItemList.ROCK);
		Assert.True(Run(120, () => PlayerController.GetDummyLevel() == 2));
		Run(2);
		Assert.True(music.volume < SoundManager.DefaultBGMVolume);
		Assert.True(music.isPlaying);
		Assert.True(Run(150, () => music.volume == SoundManager.DefaultBGMVolume));
	}

	[Fact]
	public void TheSettingsSwitchesTurnTheMusicAndThePushNoticesOffAndOn()
	{
		AudioSource music = Sound.getCurrentBGM().GetComponent<AudioSource>();
		Tap(OnScreen(UI("NormalUI/SettingButton")));
		Assert.True(Run(30, () => Front() is SettingDialog && Front().GetState() == PanelState.OPENED));
		Transform bgm = Front().transform.Find("BGMButton");
		Tap(OnScreen(bgm));
		Assert.False(PrefsAccessor.GetUseBGM());
		Assert.False(music.isPlaying);
		Tap(OnScreen(bgm));
		Assert.True(PrefsAccessor.GetUseBGM());
		Assert.True(music.isPlaying);
		Tap(OnScreen(Front().transform.Find("PushButton")));
		Assert.False(PrefsAccessor.GetUsePush());
	}

	// A debug build (the player's --debug) has the debug menu and info on the screen; a game
	// without the flag has neither.
	[Fact]
	public void TheDebugMenuAndInfoAreOnTheScreenOfADebugBuildOnly()
	{
		Assert.Null(Object.FindObjectOfType<DebugMenu>());
		Assert.Null(Object.FindObjectOfType<DebugInfo>());
		StartDebugBuild();

		int money = PlayerController.GetMoney();
		DebugButton("1K");
		Assert.Equal(money + 1000, PlayerController.GetMoney());
		long before = GameController.GetNowTime();
		DebugButton("+1h");
		Assert.True(GameController.GetNowTime() - before >= 3600L * 10000000L);
		Assert.NotNull(Object.FindObjectOfType<DebugInfo>());
	}

	// The debug menu's rows share their buttons' labels; each is clicked as the nth of its label.
	[Fact]
	public void TheDebugMenusRubyCoinLevelExpAndExtendButtonsDoWhatTheirLabelsSay()
	{
		StartDebugBuild();
		DebugButton("1K", 2);
		Until(() => PlayerController.GetRuby() == 1000 && User().gold == 1000);
		DebugButton("=0", 2);
		Until(() => PlayerController.GetRuby() == 0);
		int coins = PlayerController.GetCatCoin();
		DebugButton("1K", 3);
		Assert.Equal(coins + 1000, PlayerController.GetCatCoin());

		int level = PlayerController.GetLevel();
		DebugButton("+100");
		Assert.Equal(level + 100, PlayerController.GetLevel());
		int experience = PlayerController.GetExperience();
		DebugButton("+100", 2);
		Assert.Equal(experience + 100, PlayerController.GetExperience());

		// All Extend opens the bridge, the staircase and the signboards' land and repairs the fishing
		// spot, paid from the coins.
		DebugButton("1G");
		DebugButton("All Extend");
		FirstMapManager island = MapController.sInstance.GetFirstMapManager();
		Assert.True(island.GetBrokenBridge().HasOpenedBridge());
		Assert.True(island.transform.Find("BrokenStaircaseBase").GetComponent<ExtendFieldManager>().HasAllExtended());
		Assert.All(GameObject.Find("Game/BushBox").GetComponentsInChildren<ExtendFieldManager>(true), field => Assert.True(field.HasAllExtended()));
		Assert.True(Run(10, () => FishingController.sInstance.HasExtended()));
		Assert.Equal("", m_Errors.ToString());
	}

	// The experience bar shows at once what the debug menu's Exp buttons add.
	[Fact]
	public void TheExperienceBarFollowsTheDebugMenusExpButtons()
	{
		StartDebugBuild();
		exSprite bar = UI("ExperienceGauge/Bar").GetComponent<exSprite>();
		Assert.Equal(0f, bar.scale.x);
		DebugButton("+next-1");
		int next = PlayerController.GetDummyNextLevelExperience();
		Assert.Equal((float)(next - 1) / next, bar.scale.x);
		DebugButton("+100", 2);
		Assert.Equal((float)PlayerController.GetDummyExperience() / PlayerController.GetDummyNextLevelExperience(), bar.scale.x);
	}

	// Experience added while the login bonus takes the touches reaches a level whose dialog
	// opens once the bonus is closed.
	[Fact]
	public void ALevelReachedWhileTouchIsTakenShowsItsLevelUpOnceTouchIsFree()
	{
		StartDebugBuild();
		LoginBonusDialog bonus = UIController.GetDialog<LoginBonusDialog>("DialogLoginBonus");
		Assert.True(Run(300, () => PanelManager.m_CurrentPanel == bonus && PanelManager.GetState() == PanelState.OPENED));
		DebugButton("+100", 2);
		Run(30);
		Assert.Null(Front());
		Tap(OnScreen(bonus.transform.Find("OkButton")));
		Assert.True(Run(300, () => Front() is LevelUpDialog && Front().GetState() == PanelState.OPENED));
		Assert.Equal(PlayerController.GetLevel().ToString(), UI("ExperienceGauge/LevelText").GetComponent<TextMeshHelper>().text);
	}

	// The game started as the player's --debug starts it, on a new device: its own server takes
	// the debug calls.
	private void StartDebugBuild()
	{
		Engine.Quit();
		Engine.Reset();
		Property.debugMenu = true;
		StartShippedServer();
		Application.persistentDataPath = System.IO.Path.Combine(m_Data, "debug");
		StartDevice();
	}

	// The debug menu is opened and the nth button of the label in it clicked.
	private static void DebugButton(string label, int nth = 1)
	{
		GUI.Click("DebugMenu");
		Run(1);
		GUI.Click(label, nth);
		Run(1);
	}

	// A field tapped and the text typed on the keyboard.
	private static void Type(Transform field, string text)
	{
		Tap(OnScreen(field));
		TouchScreenKeyboard.Submit(text);
		Run(2);
	}

	// The account dialog from the screen's account button, the mail and the password typed.
	private static Transform TypeAccount(string mail, string password)
	{
		Tap(OnScreen(UI("NormalUI/AccountButton")));
		Assert.True(Run(30, () => Front() is ModelChangeDialog && Front().GetState() == PanelState.OPENED));
		Transform view = Front().transform.Find("Mail");
		Type(view.Find("MailInputButton"), mail);
		Type(view.Find("PassWordInputButton"), password);
		return view;
	}

	// The message in front is tapped away, back to the account dialog.
	private static void Refused()
	{
		Until(() => Front() is CautionDialog && Front().GetState() == PanelState.OPENED);
		Tap(OnScreen(Front().transform.Find("OkButton")));
		Until(() => Front() is ModelChangeDialog);
	}

	[Fact]
	public void AnAccountMadeHereTakesTheIslandToAnotherDeviceAndARestartKeepsIt()
	{
		// A password too short to log in with and a confirmation that differs are refused.
		UserRecord owner = m_Server.State.FindById(PlayerController.GetUserId());
		PlayerController.AddMoney(4321 - PlayerController.GetMoney());
		Transform account = TypeAccount("tama@example.com", "nyan");
		Tap(OnScreen(account.Find("RegisterButton")));
		Refused();
		Type(account.Find("PassWordInputButton"), "nyanko");
		Tap(OnScreen(account.Find("RegisterButton")));
		Transform register = Front().transform.Find("Forget");
		Type(register.Find("Register/ConfirmPassWordInputButton"), "nyanka");
		Tap(OnScreen(register.Find("QuestionForgetButton")));
		Tap(OnScreen(register.Find("Questions/Question3")));
		Type(register.Find("QuestionAnswerForgetInputButton"), "tora");
		Tap(OnScreen(register.Find("Register/CreateAccountButton")));
		Refused();
		lock (m_Server.State.Lock)
			Assert.Null(owner.account);

		// The account is made with the question and answer, and the island, with the money
		// earned, backed up to it.
		Type(register.Find("Register/ConfirmPassWordInputButton"), "nyanko");
		Tap(OnScreen(register.Find("Register/CreateAccountButton")));
		Until(() => Front() is CautionDialog && Front().transform.Find("Message").GetComponent<TextMeshHelper>().text == "ok" && Front().GetState() == PanelState.OPENED);
		lock (m_Server.State.Lock)
		{
			Assert.Equal("nyanko", owner.account.password);
			Assert.Equal(2, owner.account.secretQuestionType);
			Assert.Equal("tora", owner.account.secretQuestionAnswer);
		}
		// The message is read and closed.
		Tap(OnScreen(Front().transform.Find("OkButton")));
		Until(() => Front() == null && TouchController.m_TouchableFlag);

		// Another device logs in: the island restored from the account runs, and stays after a restart.
		Engine.Reset();
		Application.persistentDataPath = System.IO.Path.Combine(m_Data, "other");
		StartDevice();
		Transform mail = TypeAccount("tama@example.com", "nyanko");
		Assert.Equal("tama@example.com", mail.Find("MailInputButton/Text").GetComponent<TextMeshHelper>().text);
		Assert.Equal("●●●●●●", mail.Find("PassWordInputButton/Text").GetComponent<TextMeshHelper>().text);
		Tap(OnScreen(mail.Find("LoginButton")));
		Until(() => CookieManager.I.MainToken == owner.token && PlayerController.sInstance != null && PlayerController.sInstance.m_Money == 4321);
		Engine.Quit();
		Engine.Reset();
		Player.Scene.Start("Main");
		Until(() => PlayerController.sInstance.m_UserId != 0 && SaveDataManager.GetLoadFinishFlag());
		Assert.Equal(4321, PlayerController.sInstance.m_Money);
		Assert.Equal(owner.userId, PlayerController.GetUserId());
	}

	[Fact]
	public void TheForgottenPasswordMailIsSentOnlyWithAQuestionPickedFromItsList()
	{
		Tap(OnScreen(TypeAccount("tama@example.com", "nyanko").Find("InquiryButton")));
		Transform forget = Front().transform.Find("Forget");
		Type(forget.Find("Inquiry/MailForgetInputButton"), "tama@example.com");
		Type(forget.Find("QuestionAnswerForgetInputButton"), "tora");
		Tap(OnScreen(forget.Find("Inquiry/SendMailButton")));
		Refused();

		Tap(OnScreen(forget.Find("QuestionForgetButton")));
		Tap(OnScreen(forget.Find("Questions/Question2")));
		Assert.False(forget.Find("Questions").gameObject.activeSelf);
		Tap(OnScreen(forget.Find("Inquiry/SendMailButton")));
		Assert.False(Run(30, () => Front() is CautionDialog));
	}

	// The player short of rubies sows a field and asks its meter to end the wait: the ruby dialog
	// leads to the ruby shop.
	private static AddRubyDialog OpenRubyShop()
	{
		Transform field = GameController.sInstance.m_FieldBox.GetComponentInChildren<FieldManager>().transform;
		GameCamera.InstantMove(field.position);
		foreach (string icon in new[] { "HARVEST", "WHEAT" })
		{
			Tap(OnIsland(field));
			Run(30);
			Drag(OnScreen(UI("FieldPopUp/" + icon)), OnIsland(field), 4);
		}
		Tap(OnIsland(field));
		Tap(OnIsland(GrowMeter.sInstance.transform.Find("ShortageButton")));
		Until(() => Front() is UseRubyDialog && Front().GetState() == PanelState.OPENED);
		Tap(OnScreen(Front().transform.Find("OkButton")));
		Until(() => Front() is AddRubyDialog && Front().GetState() == PanelState.OPENED);
		return (AddRubyDialog)Front();
	}

	private AddRubyDialog TapTheFirstRubyPack()
	{
		AddRubyDialog shop = OpenRubyShop();
		Tap(OnScreen(shop.transform.Find("Button_item01")));
		return shop;
	}

	[Fact]
	public void TheRubyShopsHelpOpensItsPageInTheWebView()
	{
		AddRubyDialog shop = OpenRubyShop();
		Tap(OnScreen(shop.transform.Find("RubyButton")));
		Assert.True(Run(30, () => Front() is WebViewDialog && Front().GetState() == PanelState.OPENED));
		Assert.Equal(Property.ServerURL + "/help/termsgold", Front().transform.Find("Url").GetComponent<TextMeshHelper>().text);
		Tap(OnScreen(Front().transform.Find("CloseButton")));
		Assert.True(Run(30, () => Front() == shop));
	}

	private UserRecord User()
	{
		return m_Server.State.FindById(PlayerController.GetUserId());
	}

	[Fact]
	public void ARubyPackAsksTheBirthMonthFirstAndThenGoesToTheBillingWhichAddsNothing()
	{
		AddRubyDialog shop = TapTheFirstRubyPack();
		Assert.Equal("5", shop.m_Item01AmountFont.text);
		Assert.EndsWith("120", shop.m_Item01NedanFont.text);
		Until(() => Front() is BirthDialog && Front().GetState() == PanelState.OPENED);
		Transform birth = Front().transform;
		Tap(OnScreen(birth.Find("YearInputButton")));
		TouchScreenKeyboard.Submit("1990");
		Tap(OnScreen(birth.Find("MonthInputButton")));
		TouchScreenKeyboard.Submit("4");
		Run(2);
		Tap(OnScreen(birth.Find("OkButton")));

		// Once stored, the pack goes on by itself: the age allows it and the billing, asked, pays
		// nothing.
		Until(() => shop.m_PanalProtect2.activeSelf);
		Assert.Same(shop, Front());
		Run(30);
		Assert.Equal(0, PlayerController.GetRuby());
		lock (m_Server.State.Lock)
		{
			Assert.Equal(1990, User().birthYear);
			Assert.Equal(0, User().gold);
		}
	}

	[Fact]
	public void ARubySkipTheServerRefusesLeavesTheWaitAndOffersTheRubyShop()
	{
		// The game shows a ruby that the server no longer holds.
		lock (m_Server.State.Lock)
			User().gold = 1;
		bool read = false;
		WebRequest.sInstance.GetUserData(r => read = true);
		Until(() => read);
		lock (m_Server.State.Lock)
			User().gold = 0;
		OpenRubyShop();
		Assert.Equal(FieldManager.FieldState.GROWING, GameController.sInstance.m_FieldBox.GetComponentInChildren<FieldManager>().m_State);
		Assert.Equal(0, PlayerController.GetRuby());
		Assert.False(UIController.GetDialog<UseRubyDialog>(UseRubyDialog.DIALOG_NAME).m_IsPushOkButton);
	}

	[Fact]
	public void ARubyPackOverTheMonthsCapIsRefusedWithItsMessage()
	{
		// A child who has spent up to the cap is told so.
		lock (m_Server.State.Lock)
		{
			User().birthYear = System.DateTime.Now.Year - 10;
			User().birthMonth = 1;
			User().thisMonthYen = 4950;
		}
		AddRubyDialog shop = TapTheFirstRubyPack();
		Until(() => Front() is CautionDialog && Front().GetState() == PanelState.OPENED);
		Tap(OnScreen(Front().transform.Find("OkButton")));
		Until(() => Front() == shop);

		// An adult over the cap is offered the unlock.
		lock (m_Server.State.Lock)
		{
			User().birthYear = 1990;
			User().thisMonthYen = 49950;
			m_Server.Data.unlockLimitYen = 100000;
		}
		Run(15);
		Tap(OnScreen(shop.transform.Find("Button_item01")));
		Until(() => Front() is HardProtectionDialog && Front().GetState() == PanelState.OPENED);
		Assert.Equal("100,000", Front().transform.Find("UnlockLimit").GetComponent<TextMeshHelper>().text);
		Tap(OnScreen(Front().transform.Find("OkButton")));
		Until(() => Front() == shop);
		Assert.False(shop.m_PanalProtect2.activeSelf);
	}

	[Fact]
	public void TheSafetyPasswordLetsARubyPurchaseThrough()
	{
		lock (m_Server.State.Lock)
		{
			User().birthYear = 1990;
			User().birthMonth = 1;
			User().safety = "on";
			User().safetyPassword = "tama";
		}
		AddRubyDialog shop = TapTheFirstRubyPack();
		Until(() => Front() is PasswordDialog && Front().GetState() == PanelState.OPENED);
		Transform password = Front().transform;
		Tap(OnScreen(password.Find("PasswordInputButton")));
		TouchScreenKeyboard.Submit("pochi");
		Run(2);
		Tap(OnScreen(password.Find("OkButton")));
		Run(30);
		Assert.Equal("", password.Find("PasswordInputButton/Text").GetComponent<TextMeshHelper>().text);
		Assert.False(shop.m_PanalProtect2.activeSelf);

		Tap(OnScreen(password.Find("PasswordInputButton")));
		TouchScreenKeyboard.Submit("tama");
		Run(2);
		Tap(OnScreen(password.Find("OkButton")));
		Until(() => shop.m_PanalProtect2.activeSelf);
	}
}
