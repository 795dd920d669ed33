using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The mini games. The ball-toss booth is a decoration of the island: bought, set down and tapped
// there. The card game and the drop game are scenes of their own that nothing in the sources
// loads, so each test sets up the objects their scene hands in, then plays through the game's own
// input.
[Collection("Engine")]
public class MiniGameTests : IDisposable
{
	public void Dispose()
	{
		Engine.Reset();
	}

	private static void Run(int frames, Func<bool> done = null, bool wait = false)
	{
		for (int i = 0; i < frames && (done == null || !done()); i++)
		{
			Engine.Step();
			if (wait)
				Thread.Sleep(1);
		}
	}

	private static void Until(Func<bool> done, float seconds)
	{
		Run((int)(seconds * 30), done);
		Assert.True(done(), "not within " + seconds + " s");
	}

	private static void Tap(Camera camera, Vector3 world)
	{
		Vector3 screen = camera.WorldToScreenPoint(world);
		Input.SimulateTouch(screen, TouchPhase.Began);
		Run(1);
		Input.SimulateTouch(screen, TouchPhase.Ended);
		Run(1);
	}

	// A serialized field, as the scene sets it.
	private static void Set(object component, string field, object value)
	{
		component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
	}

	private static GameObject Child(string name, Transform parent, bool active = true)
	{
		var obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.SetActive(active);
		return obj;
	}

	#region Ball toss

	// The player drags the island to the booth and taps it.
	private static void TapBooth(BallTossGame booth)
	{
		FishingTests.LookAt(booth.transform.position);
		Tap(Camera.main, booth.transform.position + new Vector3(0, 1.5f, 0));
	}

	private static GameObject Pool(BallTossGame booth, string name)
	{
		return booth.transform.Find(name).gameObject;
	}

	[Fact]
	public void BallTossBoothsTappedOnTheIslandThrowUntilOneHasTwentyInAndTheMostWins()
	{
		string data = Path.Combine(Path.GetTempPath(), "minigames-" + Guid.NewGuid().ToString("N"));
		GameServer.GameHttpServer server = Player.Program.StartLocalServer();
		// The day's login bonus would open over the island at the second start.
		server.Data.loginBonus.Clear();
		try
		{
			Engine.Reset();
			Application.persistentDataPath = data;
			TutorialsDone.Mark();
			Property.ServerURL = "http://127.0.0.1:" + server.Port;
			// The first start makes the account; the game is played from the next start on.
			Player.Scene.Start("Main");
			Run(600, () => { lock (server.State.Lock) return server.State.FindById(PlayerController.sInstance.m_UserId) != null; }, true);
			Run(30, null, true);
			Engine.Quit();
			Engine.Reset();
			TouchController.m_TouchableFlag = true;
			Player.Scene.Start("Main");
			Run(60, null, true);

			BallTossGame[] booths = new[] { new Vector2Int(18, 6), new Vector2Int(18, 11) }.Select(coord =>
			{
				ObjectManager placed = GameController.sInstance.ItemPurchase(ItemList.BALLTOSSGAMEWHITE, false, false, coord);
				TouchController.sInstance.OnPushDecideButton();
				Assert.True(placed.IsFixed());
				return placed.GetComponent<BallTossGame>();
			}).ToArray();
			Run(2);

			// A tap enters each booth in the shared round.
			foreach (BallTossGame booth in booths)
			{
				TapBooth(booth);
				Assert.Equal(BallTossGameState.WAIT_READY, booth.m_State);
			}
			BallTossGameManager round = BallTossGameManager.I;
			Until(() => round.m_State == BallTossGameManagerState.COUNTDOWN, 2f);
			Run(1);
			TextMeshHelper countDown = booths[0].transform.Find("CountDown").GetComponent<TextMeshHelper>();
			Assert.True(countDown.gameObject.activeSelf);
			Assert.Equal(round.GetCountDown().ToString(), countDown.text);
			Until(() => round.m_State == BallTossGameManagerState.GAMING, 11f);
			Run(1);
			Assert.All(booths, b => Assert.Equal(BallTossGameState.PLAYING, b.m_State));
			Assert.False(countDown.gameObject.activeSelf);

			// Each throw goes in (kept in the success pool, the target steps up) or misses beside it.
			GameObject success = Pool(booths[0], "SuccessBalls"), failed = Pool(booths[0], "FailedBalls");
			Transform target = booths[0].transform.Find("Target");
			Vector3 aim = target.position;
			Until(() => success.transform.childCount + failed.transform.childCount == 1, 2f);
			bool hit = success.transform.childCount == 1;
			Transform ball = (hit ? success : failed).transform.GetChild(0);
			Run(18);
			Assert.Equal(hit ? 0f : 1f, (ball.position - aim).magnitude, 3);
			Assert.Equal(target.Find(hit ? "Target1" : "Target0").localPosition, target.localPosition);

			// The round ends when a booth has twenty in; the one with the most (the later entrant on a
			// tie) wins and shows its effect.
			Until(() => round.m_State == BallTossGameManagerState.RESULTING, 120f);
			Run(1);
			int[] counts = booths.Select(b => Pool(b, "SuccessBalls").transform.childCount).ToArray();
			Assert.Equal(20, counts.Max());
			BallTossGame winner = counts[0] > counts[1] ? booths[0] : booths[1];
			Assert.True(round.IsMost(winner));
			Assert.All(booths, b =>
			{
				Assert.Equal(BallTossGameState.FINISH, b.m_State);
				Assert.Equal(b == winner, b.transform.Find("WinEffect").gameObject.activeSelf);
			});
			Transform winnerTarget = winner.transform.Find("Target");
			Assert.Equal(winnerTarget.Find("Target2").localPosition, winnerTarget.localPosition);

			// After the result the booths are idle and cleared; a new entry opens a new round.
			Until(() => round.m_State == BallTossGameManagerState.ACCEPTING_NEVER, 4f);
			Run(1);
			Assert.All(booths, b =>
			{
				Assert.Equal(BallTossGameState.NONE, b.m_State);
				Assert.Equal(0, Pool(b, "SuccessBalls").transform.childCount + Pool(b, "FailedBalls").transform.childCount);
				Assert.False(b.transform.Find("WinEffect").gameObject.activeSelf);
			});
			TapBooth(booths[0]);
			Assert.Equal(BallTossGameManagerState.ACCEPTING, round.m_State);
			Assert.Equal(BallTossGameState.WAIT_READY, booths[0].m_State);
		}
		finally
		{
			Engine.Reset();
			Thread.Sleep(100);
			server.Stop();
			if (Directory.Exists(data))
				Directory.Delete(data, true);
		}
	}

	#endregion

	#region Card game

	private MiniGameController m_Game;
	private CardManager[] m_Cards;
	private Camera m_Camera;

	// The card scene: a camera, the counters and banners, a box of four cards (two pairs), the
	// touch input.
	private void CardScene()
	{
		m_Camera = new GameObject("Main Camera").AddComponent<Camera>();
		m_Camera.orthographic = true;
		m_Camera.orthographicSize = 6;
		m_Camera.transform.position = new Vector3(0, 0, -10);
		GameObject root = new GameObject("MiniGame");
		m_Game = root.AddComponent<MiniGameController>();
		m_Game.m_Font = Child("Count", root.transform).AddComponent<exSpriteFont>();
		m_Game.m_CardCountFont = Child("CardCount", root.transform).AddComponent<exSpriteFont>();
		m_Game.m_StartSprite = Child("Start", root.transform, false);
		m_Game.m_Congratulation = Child("Congratulation", root.transform, false);
		m_Game.m_NotClear = Child("NotClear", root.transform, false);
		m_Game.m_CardBox = Child("CardBox", root.transform).transform;
		ItemList[] kinds = { ItemList.CORN, ItemList.WHEAT, ItemList.CORN, ItemList.WHEAT };
		m_Cards = kinds.Select((kind, i) =>
		{
			GameObject card = Child("Card" + i, m_Game.m_CardBox);
			card.transform.position = new Vector3(-3 + 2 * i, 0, 0);
			card.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2, 0.1f);
			CardManager manager = card.AddComponent<CardManager>();
			manager.m_ItemKind = kind;
			GameObject front = Child("Front", card.transform);
			Set(manager, "m_Front", front);
			Set(manager, "m_Back", Child("Back", card.transform));
			Set(manager, "m_ItemSprite", front.AddComponent<exSprite>());
			return manager;
		}).ToArray();
		root.AddComponent<MiniGameTouchController>().m_MainCamera = m_Camera;
	}

	private void Open(params int[] cards)
	{
		foreach (int i in cards)
			Tap(m_Camera, m_Cards[i].transform.position);
	}

	private bool Face(int card)
	{
		return m_Cards[card].transform.Find("Front").gameObject.activeSelf;
	}

	[Fact]
	public void CardGameTakesMatchingPairsTurnsBackOthersAndIsClearedWithTheLastPair()
	{
		CardScene();
		Run(1);
		Assert.Equal("10", m_Game.m_Font.text);
		Assert.Equal("4", m_Game.m_CardCountFont.text);
		Assert.True(m_Game.m_StartSprite.activeSelf);
		Assert.All(m_Cards, c => Assert.False(c.transform.Find("Front").gameObject.activeSelf));
		Engine.RunFor(2.1f);
		Assert.False(m_Game.m_StartSprite.activeSelf);

		// Two cards of different kinds: shown, then turned back, and one count gone. The first card
		// tapped again does not count; a tap during the reveal opens nothing.
		Open(0, 0, 1, 2);
		Engine.RunFor(0.5f);
		Assert.True(Face(0) && Face(1));
		Assert.False(Face(2));
		Engine.RunFor(2f);
		Assert.False(Face(0) || Face(1));
		Assert.Equal("9", m_Game.m_Font.text);
		Assert.Equal("4", m_Game.m_CardCountFont.text);

		// A pair of one kind is taken off the board.
		Open(0, 2);
		Engine.RunFor(2.5f);
		Assert.True(m_Cards[0] == null && m_Cards[2] == null);
		Assert.Equal("2", m_Game.m_CardCountFont.text);

		// The last pair clears the game; input stays off.
		Open(1, 3);
		Engine.RunFor(2.5f);
		Assert.Equal("0", m_Game.m_CardCountFont.text);
		Assert.True(m_Game.m_Congratulation.activeSelf);
		Assert.False(MiniGameController.m_StartFlag);
		Assert.Equal("9", m_Game.m_Font.text);
	}

	[Fact]
	public void CardGameEndsAtTheTenthMissAndTakesNoMoreTaps()
	{
		CardScene();
		Engine.RunFor(2.1f);
		for (int miss = 1; miss <= 10; miss++)
		{
			Open(0, 1);
			Engine.RunFor(2.5f);
		}
		Assert.Equal("0", m_Game.m_Font.text);
		Assert.True(m_Game.m_NotClear.activeSelf);
		Open(0);
		Engine.RunFor(0.5f);
		Assert.False(Face(0));
	}

	#endregion

	#region Drop game

	[Fact]
	public void DropGameCatMovesWithTheArrowKeysAndTakesTheColourOfADropItCatches()
	{
		GameObject root = new GameObject("MiniGame2");
		MiniGameController2 game = root.AddComponent<MiniGameController2>();
		GameObject cat = Child("PlayerCat", root.transform);
		game.m_PlayerCat = cat.AddComponent<exSprite>();
		cat.AddComponent<MiniGameCat>();
		BoxCollider body = cat.AddComponent<BoxCollider>();
		body.size = new Vector3(20, 20, 1);
		body.isTrigger = true;
		cat.AddComponent<Rigidbody>();
		MiniGameSpawner spawner = Child("Spawner", root.transform).AddComponent<MiniGameSpawner>();
		spawner.transform.localPosition = new Vector3(0, 100, 0);
		spawner.m_Drop = Resources.Load<GameObject>("MiniGameDrop");

		// Left and right move the cat two units a frame and turn it that way.
		Input.SimulateKey(KeyCode.LeftArrow, true);
		Run(6);
		Input.SimulateKey(KeyCode.LeftArrow, false);
		Run(1);
		Assert.Equal(-12f, cat.transform.localPosition.x, 3);
		Assert.Equal(-0.3f, game.m_PlayerCat.scale.x, 3);

		// A drop of one colour comes from the spawner and falls; the cat goes under it.
		Until(() => spawner.transform.childCount == 1, 4f);
		Transform drop = spawner.transform.GetChild(0);
		float y = drop.localPosition.y;
		Run(1);
		Assert.Equal(y - 1, drop.localPosition.y, 3);
		Color color = drop.GetComponent<exSprite>().color;
		Assert.Contains(color, new[] { Color.red, Color.green, Color.blue });
		KeyCode way = drop.position.x > cat.transform.position.x ? KeyCode.RightArrow : KeyCode.LeftArrow;
		Input.SimulateKey(way, true);
		Until(() => Mathf.Abs(drop.position.x - cat.transform.position.x) <= 2, 4f);
		Input.SimulateKey(way, false);
		Assert.Equal(way == KeyCode.RightArrow ? 0.3f : -0.3f, game.m_PlayerCat.scale.x, 3);

		// Caught: the other two channels drop by a tenth; the drop falls on out of the game.
		Until(() => drop.position.y < cat.transform.position.y - 20, 5f);
		Color tint = game.m_PlayerCat.color;
		Assert.Equal(color.r == 1 ? 1 : 0.9f, tint.r, 3);
		Assert.Equal(color.g == 1 ? 1 : 0.9f, tint.g, 3);
		Assert.Equal(color.b == 1 ? 1 : 0.9f, tint.b, 3);
		Until(() => drop == null, 3f);
	}

	#endregion
}
