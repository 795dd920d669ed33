/*
 * Calls the game's client API against the in-process game server m_Server and checks both sides:
 * the server's UserRecord, read straight from m_Server.State, and the client's caches and dialogs.
 * Each test begins with StartGame and then changes server data or records directly so the next
 * request sees them. Until steps frames until a reply's effect appears. Messages and Dialog build
 * just enough UI for a dialog that the game opens by name, so a test can read the text that an
 * error or a refusal shows.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

// The game's server jobs, through its own client (WebRequest, HTTPRequest2, CookieManager) against
// the server stand-in, frames stepped until the replies have come.
[Collection("Engine")]
public class ServerTests : EngineTest
{
	public ServerTests()
	{
		// Downloads are written under m_Data, so the folder must exist; the resources test checks
		// for a file there.
		Directory.CreateDirectory(m_Data);
	}

	public override void Dispose()
	{
		// The flag is static, so it is reset and does not carry into the next test.
		WebRequest.m_CheckingRubyFlag = false;
		base.Dispose();
	}

	// The start of the game: the account, then the player's record; gold rubies on the server.
	private UserRecord StartGame(int gold = 0)
	{
		WebRequest.sInstance.WebRequestStart();
		// Start is complete once the local cache holds a copy of the player's record.
		Until(() => LocalCacheManager.I.My.GetClone() != null);
		UserRecord user = m_Server.State.FindById(PlayerController.GetUserId());
		if (gold > 0)
		{
			// Rubies are set on the server and then read back, so the client also holds them
			// before the test begins; with gold 0 the extra read is skipped.
			user.gold = gold;
			bool read = false;
			WebRequest.sInstance.GetUserData(r => read = true);
			Until(() => read);
		}
		return user;
	}

	private static GameObject Dialog(string name)
	{
		GameObject dialog = new GameObject(name);
		// Made inactive and registered with UIController, so the game finds it by name and opens
		// it itself.
		dialog.SetActive(false);
		UIController.AddDialog(dialog);
		return dialog;
	}

	// The screen with the game's message dialog; returns the text the player reads.
	private static TextMeshHelper Messages()
	{
		new GameObject("UI").AddComponent<UIController>();
		GameObject dialog = Dialog(CautionDialog.DIALOG_NAME);
		dialog.AddComponent<CautionDialog>();
		TextMeshHelper text = new GameObject("Message").AddComponent<TextMeshHelper>();
		// The message is a child named Message of the caution dialog, and the returned text lets a
		// test read what the player sees.
		text.transform.SetParent(dialog.transform);
		return text;
	}

	private static ButtonManager Button(string name)
	{
		return new GameObject(name).AddComponent<ButtonManager>();
	}

	private class Wait : MonoBehaviour
	{
		public bool skipped;

		/// <summary>
		/// Nothing in this file calls SkipTime; UsingRubiesSpendsThemOnTheServerAndSkipsTheWait
		/// expects it to run on the object given to the ruby dialog once OK is pressed.
		/// </summary>
		void SkipTime()
		{
			skipped = true;
		}
	}

	#region Account

	[Fact]
	public void FirstStartMakesAnAccountAndTheNextStartIsTheSamePlayer()
	{
		UserRecord user = StartGame();
		Assert.Equal(user.token, CookieManager.I.MainToken);

		user.gold = 12;
		// The token survives Engine.Reset, so the second start signs in as the same player.
		Engine.Reset();
		Assert.Equal(user.token, CookieManager.I.MainToken);
		StartGame();
		// Still one account on the server, and the 12 rubies set there are read at the second
		// start.
		Assert.Single(m_Server.State.Users);
		Assert.Equal(user.userId, PlayerController.GetUserId());
		Assert.Equal(12, PlayerController.GetRuby());
		Assert.Equal(12, LocalCacheManager.I.My.GetClone().my.gold);
	}

	[Fact]
	public void AnUnknownSessionGetsTheErrorHandling()
	{
		StartGame(5);
		TextMeshHelper message = Messages();
		WebRequest.sInstance.ErrorCookie();
		bool failed = false, read = false;
		WebRequest.sInstance.GetUserData(r => read = true, () => failed = true);
		// Only the failure callback runs, and the caution dialog shows the server's message.
		Until(() => failed);
		Until(() => message.text == "The session is not known.");
		Assert.False(read);
		// The five rubies read at start are unchanged by the failed request.
		Assert.Equal(5, PlayerController.GetRuby());
	}

	[Fact]
	public void AServerUnderMaintenanceRefusesRequests()
	{
		StartGame();
		TextMeshHelper message = Messages();
		m_Server.Data.maintenance = new ServerData.Maintenance { status = true, message = "Back at noon." };
		bool failed = false, read = false;
		WebRequest.sInstance.GetUserData(r => read = true, () => failed = true);
		Until(() => failed);
		Until(() => message.text == "Back at noon.");
		Assert.False(read);
	}

	[Fact]
	public void TheServersResourcesAreDownloadedOnce()
	{
		StartGame();
		m_Server.Data.resources.Clear();
		m_Server.Data.resources.Add(new ServerData.Resource { name = "ItemListParam", version = 2 });
		bool downloading;
		// Before any download, the one-entry list is not complete.
		Assert.False(Singleton<ResourceManager>.I.CheckDownLoadList(out downloading));
		Singleton<ResourceManager>.I.DownloadVersionDicStart();
		Until(() => Singleton<ResourceManager>.I.CheckDownLoadList(out downloading) && !downloading);
		Assert.True(File.Exists(Path.Combine(m_Data, "Download", "ItemListParam")));

		m_Server.Data.resources.Add(new ServerData.Resource { name = "NoSuchResource", version = 1 });
		Singleton<ResourceManager>.I.DownloadVersionDicStart();
		// With a name the server cannot supply, the list ends not complete, and the wait stops
		// once downloading has stopped.
		Until(() => Singleton<ResourceManager>.I.CheckDownLoadList(out downloading) == false && !downloading);
	}

	#endregion

	#region Rubies

	[Fact]
	public void UsingRubiesSpendsThemOnTheServerAndSkipsTheWait()
	{
		UserRecord user = StartGame(10);
		UseRubyDialog dialog = Dialog(UseRubyDialog.DIALOG_NAME).AddComponent<UseRubyDialog>();
		Wait wait = new GameObject("Field").AddComponent<Wait>();
		// A request to spend 3 rubies, with the Wait object as its target.
		UIController.OpenUseRubyDialog(3, wait.gameObject, CautionDetailType.SKIPTIME);
		Engine.Run(3);
		// The dialog acts by the button's name, so a bare ButtonManager named OkButton does for
		// the press.
		dialog.ButtonReleased(Button("OkButton"));
		Until(() => wait.skipped);
		// 10 minus 3 leaves 7, on the server and in the client.
		Assert.Equal(7, user.gold);
		Assert.Equal(7, PlayerController.GetRuby());
		Assert.False(dialog.m_IsPushOkButton);
	}

	[Fact]
	public void ToolsBoughtWithRubiesAreGivenOnceTheServerTookThem()
	{
		UserRecord user = StartGame(10);
		UseRubyDialog dialog = Dialog(UseRubyDialog.DIALOG_NAME).AddComponent<UseRubyDialog>();
		// As the shop asks for an axe.
		dialog.m_IsPushOkButton = true;
		dialog.m_TargetItemList.Add(ItemList.AX);
		dialog.m_ToolCount = 1;
		dialog.m_UseRubyType = UseRubyType.shortage_tools;
		WebRequest.sInstance.CheckRuby(UseRubyType.shortage_tools.ToString(), "4", ItemList.AX);
		Until(() => !dialog.m_IsPushOkButton);
		Assert.Equal(1, PlayerController.GetItemCount(ItemList.AX));
		// The price "4" is taken on the server: 10 minus 4 leaves 6.
		Assert.Equal(6, user.gold);
	}

	[Fact]
	public void AnUnreachableServerFreesTheRubyDialog()
	{
		StartGame(10);
		UseRubyDialog dialog = Dialog(UseRubyDialog.DIALOG_NAME).AddComponent<UseRubyDialog>();
		// Nothing that answers as the game server is reached here, so the request fails.
		Property.ServerURL = "http://127.0.0.1:1";
		dialog.m_IsPushOkButton = true;
		WebRequest.sInstance.CheckRuby(UseRubyType.shortage_tools.ToString(), "4", ItemList.AX);
		Until(() => !dialog.m_IsPushOkButton);
		// The failure clears both flags, and no rubies are spent.
		Assert.False(WebRequest.m_CheckingRubyFlag);
		Assert.Equal(10, PlayerController.GetRuby());
	}

	#endregion

	#region Presents and rewards

	[Fact]
	public void ThePresentIconShowsWhetherPresentsWait()
	{
		UserRecord user = StartGame();
		UIController ui = new GameObject("UI").AddComponent<UIController>();
		GameObject icon = new GameObject("PresentIcon");
		// The icon field is private, so reflection puts a plain object in its place to watch its
		// active state.
		typeof(UIController).GetField("m_PresentIcon", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ui, icon);
		WebRequest.sInstance.GetPresentList();
		Until(() => !icon.activeSelf);
		// One waiting present on the server must make the next list request show the icon.
		m_Server.State.AddPresent(user, "gift", "ruby", null, 3);
		WebRequest.sInstance.GetPresentList();
		Until(() => icon.activeSelf);
	}

	[Fact]
	public void AnAchievementRewardIsDepositedOnce()
	{
		UserRecord user = StartGame();
		m_Server.Data.achievementRewardGold = 5;
		var replies = new List<DepositAchievementModel>();
		WebRequest.sInstance.DepositAchievemntReward(7, replies.Add, null);
		Until(() => replies.Count == 1);
		// The same reward id 7 is asked for twice.
		WebRequest.sInstance.DepositAchievemntReward(7, replies.Add, null);
		Until(() => replies.Count == 2);
		Assert.True(replies[0].isDeposit);
		Assert.Equal(5, replies[0].addRubyNum);
		Assert.True(replies[1].alreadyDeposit);
		// The reward is deposited as a present on the server, and only once.
		Assert.Single(user.presents);
	}

	[Fact]
	public void TheLoginBonusIsGivenOnceADay()
	{
		UserRecord user = StartGame();
		m_Server.Data.loginBonus.Add(new ServerData.BonusItem { id = 0, name = "ruby", count = 2 });
		new GameObject("UI").AddComponent<UIController>();
		GameController.OpenLogInBonus();
		LoginBonusDialog bonus = null;
		Until(() => (bonus = UIController.GetDialog<LoginBonusDialog>("DialogLoginBonus")) != null && bonus.gameObject.activeSelf);
		// The dialog shows the bonus count as "x2", and the server holds one present for it.
		Assert.Equal("x2", bonus.transform.Find("Count").GetComponent<TextMeshHelper>().text);
		Assert.Single(user.presents);

		bonus.ButtonReleased(Button("OkButton"));
		Until(() => !bonus.gameObject.activeSelf);
		user.gold = 4;
		GameController.OpenLogInBonus();
		// Seeing the 4 rubies set on the server shows the second call reached it; still no dialog
		// opens and no second present is made.
		Until(() => PlayerController.GetRuby() == 4);
		Assert.False(bonus.gameObject.activeSelf);
		Assert.Single(user.presents);
	}

	[Fact]
	public void ItemsGotInAnEventAreTalliedByTheServerAndRewarded()
	{
		UserRecord user = StartGame();
		m_Server.Data.itemGetCountEvents.Add(new ServerData.ItemGetCountEvent { eventId = 4, targetItems = { (int)ItemList.HALLOWEENCANDY },
			remaining = 3600, goal = 5, rewardName = "ruby", rewardCount = 2 });
		new GameObject("Event").AddComponent<EventController>();
		GameController.SetServerStatus();
		// The event is on only after the client has read the server's status.
		Until(() => ItemGetCountEventUtil.IsHalloween2015EventEnable());

		// As the shop line counts the candies an order brought.
		ItemGetCountEventUtil.AddItemGetCount(ItemList.HALLOWEENCANDY, 3);
		ItemGetCountEventUtil.SendItemGetCountDate();
		// A send clears the pending count from PlayerPrefs, so its "c":3 is gone once the server
		// has the tally.
		Until(() => !PlayerPrefs.GetString(ItemGetCountEventUtil.ITEM_GET_COUNT_EVENT_KEY).Contains("\"c\":3"));
		// Three of the goal of five brings no reward yet.
		Assert.Empty(user.presents);
		ItemGetCountEventUtil.AddItemGetCount(ItemList.HALLOWEENCANDY, 2);
		ItemGetCountEventUtil.SendItemGetCountDate();
		// Two more make five, and the goal is met with one present.
		Until(() => user.presents.Count == 1);
		// The event master is cleared so it does not carry into later tests.
		ItemGetCountEventUtil.SetEventMaster(null);
	}

	#endregion

	#region Friends

	[Fact]
	public void AnInviteCodeMakesFriendsOnlyOnce()
	{
		UserRecord user = StartGame();
		UserRecord friend = m_Server.State.CreateUser("other device");
		int done = 0, failed = 0;
		WebRequest.sInstance.FriendInvite(friend.inviteCode, () => done++, () => failed++);
		Until(() => done == 1);
		FriendListModel list = null;
		WebRequest.sInstance.GetFriendList(r => list = r, null);
		Until(() => list != null);
		// The invite made exactly one friend, the other device's player.
		Assert.Equal(friend.userId, list.friends.Single().friendDetail.userId);

		TextMeshHelper message = Messages();
		WebRequest.sInstance.FriendInvite(friend.inviteCode, () => done++, () => failed++);
		Until(() => failed == 1);
		// A second invite fails with the server's message; the first still counts once.
		Until(() => message.text == "An invite code was entered before.");
		Assert.Equal(1, done);
		Assert.Equal(1, friend.inviteCount);
	}

	[Fact]
	public void AnInvitationLinkMakesFriendsAtOnce()
	{
		UserRecord user = StartGame();
		UserRecord friend = m_Server.State.CreateUser("other device");
		string link = LINEMatching.GetInvitationUrl(friend.userId.ToString());
		bool done = false;
		// The code is whatever follows "k=lt&v=" in the link; 7 is that marker's length.
		WebRequest.sInstance.FriendQuickPermit(link.Substring(link.LastIndexOf("k=lt&v=") + 7), r => done = true, null);
		Until(() => done);
		// Both players follow each other at once, with no invite request in between.
		Assert.Contains(friend.userId, user.following);
		Assert.Contains(user.userId, friend.following);
	}

	[Fact]
	public void FriendsSeeTheIslandsNameAndStanding()
	{
		UserRecord user = StartGame();
		PlayerController.sInstance.m_Level = 7;
		PlayerController.AddItemCount(ItemList.EXTENDSHOP, 3);
		// Both are sent without waiting for callbacks; the wait below watches the server's record
		// instead.
		WebRequest.sInstance.SaveUserParamater();
		WebRequest.sInstance.ChangeIslandName("Tama island");
		Until(() => user.lv == 7 && user.islandName.Length > 0);
		FriendIslandFromUserIdModel island = null;
		WebRequest.sInstance.GetFriendIslandData(user.userId, r => island = r, null);
		Until(() => island != null);
		Assert.Equal("Tama island", island.friendIsland.friendDetail.name);
		Assert.Equal(7, island.friendIsland.friendDetail.lv);
		// Holding three EXTENDSHOP items must show as shop level 2.
		Assert.Equal(2, island.friendIsland.friendDetail.shopLv);
	}

	#endregion
}
