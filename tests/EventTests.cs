using System.IO;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// The game's progress jobs: tutorials, unlocked functions, events, achievements, the login bonus,
// visits to a friend's island and friends made through an invitation link, on the Main scene against
// the server stand-in.
[Collection("Engine")]
public class EventTests : EngineTest
{
	public override void Dispose()
	{
		if (FriendIslandController.In())
			FriendIslandController.BackToHome(true);
		GameController.BackToHome = false;
		GameController.DontOpenMoveFriendIslandDialog = false;
		// A visit stops the tutorials until the home island has started again; the next test is a new start.
		TutorialLine.StopTutorial = false;
		base.Dispose();
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step();
			Thread.Sleep(1);
		}
	}

	// Starts the game on the device's data (a new player on an empty folder); returns the account.
	private UserRecord Start()
	{
		Player.Scene.Start("Main");
		Until(() => PlayerController.sInstance != null && PlayerController.sInstance.m_UserId != 0 && SaveDataManager.GetLoadFinishFlag());
		Frames(10);
		lock (m_Server.State.Lock)
			return m_Server.State.FindById(PlayerController.sInstance.m_UserId);
	}

	// The game is closed (it saves) and started again on the same device.
	private void Restart()
	{
		Engine.Quit();
		Engine.Reset();
		Start();
	}

	private static void Tap()
	{
		Input.SimulateTouch(new Vector2(10, 10), TouchPhase.Began);
		Engine.Step();
		Input.SimulateTouch(new Vector2(10, 10), TouchPhase.Ended);
		Frames(2);
	}

	private static void TapOnScreen(Transform uiObject)
	{
		Vector2 point = UICamera.Get().WorldToScreenPoint(uiObject.position);
		Input.SimulateTouch(point, TouchPhase.Began);
		Input.SimulateTouch(point, TouchPhase.Ended);
		Frames(2);
	}

	#region Tutorials

	[Fact]
	public void ANewIslandStartsTheFirstTutorial()
	{
		Start();
		TutorialBase bakery = TutorialController.GetRunningTutorial("Bakery");
		Assert.NotNull(bakery);
		Assert.Equal("MSG0", Tutorial_Bakery.GetStateName(bakery.Progress));
		Assert.NotNull(bakery.line.Speech);
		Assert.False(TouchController.m_TouchableFlag);
		Assert.Equal("", m_Errors.ToString());
	}


	private static string Step(TutorialBase tutorial)
	{
		return Tutorial_Bakery.GetStateName(tutorial.Progress);
	}

	[Fact]
	public void ATutorialResumesAtTheStepItSavedAfterARestart()
	{
		Start();
		Tap();
		PlayerController.AddExperience(PlayerController.GetNextLevelExperience());
		Frames(2);
		TutorialBase banana = TutorialController.GetRunningTutorial("Banana");
		Assert.Equal("MSG0", Tutorial_Banana.GetStateName(banana.Progress));
		Tap();
		Assert.Equal("SHOP0", Tutorial_Banana.GetStateName(banana.Progress));

		// The bakery's tutorial saved nothing and speaks again; the banana tree's goes on where it
		// saved, without its speech.
		Restart();
		TutorialBase bakery = TutorialController.GetRunningTutorial("Bakery");
		Assert.Equal("MSG0", Step(bakery));
		Tap();
		Frames(2);
		banana = TutorialController.GetRunningTutorial("Banana");
		Assert.Equal("SHOP0", Tutorial_Banana.GetStateName(banana.Progress));
		Assert.Null(banana.line.Speech);
		Assert.True(TouchController.m_TouchableFlag);
		Assert.Equal("", m_Errors.ToString());
	}

	// Fishing opens after the first tutorials: its tutorial waits for fishing's level.
	[Fact]
	public void TheFishingTutorialWaitsForFishingsOpeningLevel()
	{
		Start();
		while (PlayerController.GetLevel() < 3)
			PlayerController.AddExperience(PlayerController.GetNextLevelExperience());
		// The speeches of the tutorials that the levels start are read.
		for (int i = 0; i < 10; i++)
			Tap();
		Assert.NotNull(TutorialController.GetRunningTutorial("Bee"));
		Assert.Null(TutorialController.GetRunningTutorial("LetsFishing"));
		PlayerController.AddExperience(PlayerController.GetNextLevelExperience());
		Until(() => { Tap(); return TutorialController.GetRunningTutorial("LetsFishing") != null; });
		Assert.Equal(4, PlayerController.GetLevel());
		Assert.Equal("", m_Errors.ToString());
	}
	#endregion

	#region Functions

	[Fact]
	public void TheServersFunctionNoteOpensTheTramForGood()
	{
		m_Server.Data.functions.Clear();
		Start();
		GameObject tram = MapController.sInstance.m_tramObject.gameObject;
		Assert.False(tram.activeSelf);

		// The server releases the second island: the next start reads the note and shows the tram.
		lock (m_Server.State.Lock)
			m_Server.Data.functions.Add("SECOND_ISLAND");
		Restart();
		Until(() => MapController.sInstance.m_tramObject.gameObject.activeSelf);
		Assert.True(FunctionController.I.IsFunctionUnlocked(FunctionType.SECOND_ISLAND));

		// A released function stays released when the note no longer names it.
		lock (m_Server.State.Lock)
			m_Server.Data.functions.Clear();
		Restart();
		Assert.True(MapController.sInstance.m_tramObject.gameObject.activeSelf);
		Assert.False(FunctionController.I.IsFunctionUnlocked(FunctionType.EXPLORER));
		Assert.Equal("", m_Errors.ToString());
	}

	#endregion

	#region Achievements

	[Fact]
	public void CropsCountToTheFarmAchievementAndItsRewardIsDepositedOnce()
	{
		UserRecord user = Start();
		m_Server.Data.achievementRewardGold = 3;

		// The platform reports a failure: no reward is asked for.
		Singleton<NativeReceiver>.I.onAchievementUpdated("{\"achievementId\":\"achievement_farm\",\"statusCode\":7,\"percent\":100}");
		Frames(30);
		lock (m_Server.State.Lock)
			Assert.Empty(user.presents);

		// Crops come in (as a harvest adds them); the goal of five is reached, the device (signed in
		// at the start) reports the unlock and the reward is deposited into the present box, once.
		PlayerController.AddItemCount(ItemList.WHEAT, 2);
		PlayerController.AddItemCount(ItemList.CORN, 3);
		Assert.Equal(5, AchievementController.GetSaveData().records["FARM"].c);
		Until(() => AchievementController.GetSaveData().records["FARM"].u);
		Singleton<NativeReceiver>.I.onAchievementUpdated("{\"achievementId\":\"achievement_farm\",\"statusCode\":0,\"percent\":100}");
		Frames(30);
		lock (m_Server.State.Lock)
			Assert.Single(user.presents);

		// The progress is kept in the save.
		Restart();
		Assert.True(AchievementController.GetSaveData().records["FARM"].u);
		Assert.Equal(5, AchievementController.GetSaveData().records["FARM"].c);
		Assert.Equal("", m_Errors.ToString());
	}

	#endregion

	#region Login bonus

	[Fact]
	public void TheLoginBonusIsGivenAtTheFirstStartOfTheDay()
	{
		StartShippedServer();
		UserRecord user = Start();
		Until(() => { lock (m_Server.State.Lock) return user.presents.Count == 1; });
		Until(() => UIController.sInstance.transform.FindChild("PresentIcon").gameObject.activeSelf);
		// Its dialog shows the day's gift; a tap on its button closes it.
		LoginBonusDialog bonus = UIController.GetDialog<LoginBonusDialog>("DialogLoginBonus");
		Until(() => PanelManager.m_CurrentPanel == bonus && PanelManager.GetState() == PanelState.OPENED);
		Assert.Equal("x1", bonus.transform.Find("Count").GetComponent<TextMeshHelper>().text);
		TapOnScreen(bonus.transform.Find("OkButton"));
		Until(() => !bonus.gameObject.activeSelf);

		Restart();
		Frames(30);
		lock (m_Server.State.Lock)
			Assert.Single(user.presents);
		Assert.Equal("", m_Errors.ToString());
	}

	#endregion

	#region Friends' islands

	[Fact]
	public void AFriendsIslandIsVisitedWithItsOwnDataAndNothingIsSavedTillHome()
	{
		// The friend plays on their device: a cat is bought and the game put aside (saved and
		// backed up).
		UserRecord friend = Start();
		CatController.PurchaseNewCat();
		Frames(60);
		Engine.Pause(true);
		Until(() => { lock (m_Server.State.Lock) return friend.backup != null; });

		Engine.Reset();
		Application.persistentDataPath = Path.Combine(m_Data, "mine");
		UserRecord user = Start();
		Assert.Equal(1, PlayerController.GetAllCatCount());

		// The friend dialog shows the player's own invitation code; the friend's code typed in it
		// makes them friends.
		TapOn(ScreenButton("FriendButton"));
		Until(() => PanelManager.m_CurrentPanel is FriendDialog && PanelManager.GetState() == PanelState.OPENED
			&& PanelManager.m_CurrentPanel.transform.Find("Invite/Code").GetComponent<TextMeshHelper>().text == user.inviteCode);
		Transform dialog = PanelManager.m_CurrentPanel.transform;
		TapOn(dialog.Find("SerialInputButton"));
		// A code that nobody holds is refused: over the server's reason, the dialog shows its
		// failure line and clears the code.
		TapOn(dialog.Find("InputSerial/InputButton"));
		TouchScreenKeyboard.Submit("NOSUCHCODE");
		Frames(2);
		TapOn(dialog.Find("InputSerial/OkButton"));
		Until(() => Front() is CautionDialog && Front().GetState() == PanelState.OPENED);
		Assert.True(dialog.Find("InputSerial/Failure").gameObject.activeSelf);
		Assert.Equal("", dialog.GetComponent<FriendDialog>().m_InputButton.GetText());
		TapOn(Front().transform.Find("OkButton"));
		Until(() => Front() == null);
		TapOn(dialog.Find("InputSerial/InputButton"));
		TouchScreenKeyboard.Submit(friend.inviteCode);
		Frames(2);
		TapOn(dialog.Find("InputSerial/OkButton"));
		Until(() => { lock (m_Server.State.Lock) return user.following.Contains(friend.userId) && friend.following.Contains(user.userId); });
		TapOn(dialog.Find("CloseButton"));
		Until(() => !PanelManager.IsVisible());

		// A tap on the friend in the friends' list moves the player (the player's island is saved
		// first): the scene is loaded again with the friend's island.
		GameController home = GameController.sInstance;
		TapOn(ScreenButton("FriendListButton"));
		Until(() => Front() is SearchMeowingDialog && Front().GetState() == PanelState.OPENED);
		TapOn(Front().GetComponentInChildren<MeowingFriendList>().transform);
		Until(() => GameController.sInstance != home && GameController.sInstance != null && SaveDataManager.GetLoadFinishFlag());
		Assert.True(FriendIslandController.In());
		Assert.False(ScreenButton("FriendButton").gameObject.activeSelf);
		Frames(30);
		Assert.Equal(2, PlayerController.GetAllCatCount());
		Assert.Equal(2, GameController.sInstance.m_Game.GetComponentsInChildren<Character>().Length);
		string mine = SaveDataManager.GetAllSaveData()[SaveDataManager.KEY_COMMON];
		Assert.Contains("\"userId\":" + user.userId, mine);
		object backup;
		lock (m_Server.State.Lock)
			backup = user.backup;
		Engine.Pause(true);
		Frames(30);
		Assert.Equal(mine, SaveDataManager.GetAllSaveData()[SaveDataManager.KEY_COMMON]);
		lock (m_Server.State.Lock)
			Assert.Same(backup, user.backup);

		GameController visited = GameController.sInstance;
		TapOn(ScreenButton("HomeButton"));
		Until(() => GameController.sInstance != visited && GameController.sInstance != null && SaveDataManager.GetLoadFinishFlag());
		Assert.False(FriendIslandController.In());
		Assert.False(ScreenButton("HomeButton").gameObject.activeSelf);
		Assert.True(ScreenButton("FriendButton").gameObject.activeSelf);
		Frames(30);
		Assert.Equal(1, PlayerController.GetAllCatCount());
		Assert.Single(GameController.sInstance.m_Game.GetComponentsInChildren<Character>());
		Assert.Equal(user.userId, PlayerController.GetUserId());
		Assert.Equal("", m_Errors.ToString());
	}

	private static DialogBase Front()
	{
		return Singleton<DialogManager>.I.ForefrontPanel;
	}

	private static void TapOn(Transform uiObject)
	{
		Vector2 point = UICamera.Get().WorldToScreenPoint(uiObject.position);
		Input.SimulateTouch(point, TouchPhase.Began);
		Engine.Step();
		Input.SimulateTouch(point, TouchPhase.Ended);
		Frames(2);
	}

	// A button of the screen.
	private static Transform ScreenButton(string button)
	{
		return UIController.sInstance.transform.Find("NormalUI/" + button);
	}

	// The friends' islands as laid out in the opened list.
	private static FriendIslandIcon[] OpenedIslands()
	{
		MoveFriendIslandDialog list = Front() as MoveFriendIslandDialog;
		return (list != null && list.GetState() == PanelState.OPENED) ? list.GetComponentsInChildren<FriendIslandIcon>() : new FriendIslandIcon[0];
	}

	[Fact]
	public void BackHomeTheFriendsIslandsAreListedAndATapVisitsOne()
	{
		UserRecord friend = Start();
		Engine.Pause(true);
		Until(() => { lock (m_Server.State.Lock) return friend.backup != null; });
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(m_Data, "mine");
		UserRecord user = Start();
		UserRecord other;
		lock (m_Server.State.Lock)
		{
			other = m_Server.State.CreateUser("other device");
			m_Server.State.CreateUser("stranger");
			foreach (UserRecord f in new[] { friend, other })
			{
				user.following.Add(f.userId);
				f.following.Add(user.userId);
			}
		}
		GameController home = GameController.sInstance;
		TapOn(ScreenButton("FriendIslandButton"));
		Until(() => OpenedIslands().Length == 3);
		TapOn(OpenedIslands().Single(i => i.userId == friend.userId).transform);
		Until(() => GameController.sInstance != home && GameController.sInstance != null && SaveDataManager.GetLoadFinishFlag());
		Frames(30);

		GameController visited = GameController.sInstance;
		TapOn(ScreenButton("HomeButton"));
		Until(() => GameController.sInstance != visited && OpenedIslands().Length == 3);
		FriendIslandIcon[] islands = OpenedIslands();
		Assert.Equal(new[] { user.userId, friend.userId, other.userId }.OrderBy(id => id), islands.Select(i => i.userId).OrderBy(id => id));
		Assert.Equal(user.userId, islands.Single(i => i.MyIsland).userId);

		home = GameController.sInstance;
		TapOn(islands.Single(i => i.userId == friend.userId).transform);
		Until(() => GameController.sInstance != home && GameController.sInstance != null && SaveDataManager.GetLoadFinishFlag());
		Assert.True(FriendIslandController.In());
		Assert.Equal(friend.userId.ToString(), FriendIslandController.UserId);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void YesToAnInvitationLinksPartnerMakesFriendsAndOpensTheList()
	{
		UserRecord user = Start();
		UserRecord partner;
		lock (m_Server.State.Lock)
			partner = m_Server.State.CreateUser("other device");
		// The partner's invitation link opens the game: the device keeps the link's token.
		Engine.Quit();
		Engine.Reset();
		string link = LINEMatching.GetInvitationUrl(partner.userId.ToString());
		PlayerPrefs.SetString("lt", link.Substring(link.LastIndexOf("k=lt&v=") + 7));
		Start();
		Until(() => Front() is LineMatchingMenuDialog && Front().GetState() == PanelState.OPENED);

		TapOn(Front().transform.Find("YesButton"));
		Until(() => OpenedIslands().Length == 2);
		lock (m_Server.State.Lock)
		{
			Assert.Contains(partner.userId, user.following);
			Assert.Contains(user.userId, partner.following);
		}
		Assert.Contains(OpenedIslands(), i => i.userId == partner.userId);
		Assert.False(LINEMatching.CheckLineMatchingToken());
		Assert.Equal("", m_Errors.ToString());
	}

	#endregion
}
