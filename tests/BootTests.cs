/*
 * Boots the Main scene twice against a local game server, with a fresh temporary data folder and
 * standard error captured. The first start must register a player, lay out the first island's
 * default objects and write the save. The second start must load that save, rebuild the same
 * island and reuse the account. Whatever fails, the finally block puts back standard error, resets
 * the engine, stops the server and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BootTests
{
	// Steps frames (with a little real time each, for the server's answers) until done holds.
	static void Run(int frames, Func<bool> done = null)
	{
		for (int i = 0; i < frames && (done == null || !done()); i++)
		{
			Engine.Step();
			// Five milliseconds per frame gives the server thread real time to reply, so 600
			// frames span at least three seconds.
			Thread.Sleep(5);
		}
	}

	static string[] PlacedObjects()
	{
		return GameController.sInstance.m_Game.GetComponentsInChildren<ObjectManager>(true)
			.Select(o => o.name + "@" + o.m_Coord.x + "," + o.m_Coord.y).OrderBy(s => s).ToArray();
	}

	[Fact]
	public void MainSceneStartsANewIslandThenLoadsItBack()
	{
		// A new folder for each run, so the first start finds no save.
		string data = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
		GameServer.GameHttpServer server = Player.Program.StartLocalServer();
		TextWriter stderr = Console.Error;
		var errors = new StringWriter();
		Console.SetError(errors);
		try
		{
			Engine.Reset();
			Application.persistentDataPath = data;
			Property.ServerURL = "http://127.0.0.1:" + server.Port;

			// First start: a new account, the first island's default objects, the save.
			Player.Scene.Start("Main");
			// The first start counts as done once a token is held and a user id is set; 30 more
			// frames run before the checks.
			Run(600, () => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
			Run(30);
			int userId = PlayerController.sInstance.m_UserId;
			lock (server.State.Lock)
				Assert.Equal(CookieManager.I.MainToken, server.State.FindById(userId).token);
			Assert.False(PrefsAccessor.GetFirstActive());
			Assert.Equal((int)ItemList.FIELD, MapController.sInstance.GetMapGrid(12, 2).m_ObjectType);
			Assert.Equal((int)ItemList.GODDESSSTATUES, MapController.sInstance.GetMapGrid(GameController.GODDESSSTATUES_MAP_COORD).m_ObjectType);
			Assert.Equal(4, GameController.sInstance.m_FieldBox.transform.childCount);
			string[] placed = PlacedObjects();
			Assert.Contains("CHICKENCOOP@12,8", placed);
			Assert.Equal((int)ItemList.FIELD, SaveDataManager.GetObjectList(MAP_TYPE.FIRST_MAP)[new Vector2Int(13, 3)]);
			Assert.Contains("\"FIELD\"", SaveDataManager.GetAllSaveData()[SaveDataManager.KEY_ISLAND_1]);
			Assert.True(File.Exists(Path.Combine(data, "PlayerPrefs.json")));

			// The new player's cat: it comes out again at the next start.
			Assert.Single(GameController.sInstance.m_Game.GetComponentsInChildren<Character>());

			// Second start: the save is loaded and the island is made again from its map.
			Engine.Quit();
			Engine.Reset();
			Player.Scene.Start("Main");
			Run(60);
			Assert.Equal(userId, PlayerController.sInstance.m_UserId);
			// The sorted name@x,y lists must match exactly.
			Assert.Equal(placed, PlacedObjects());
			Assert.All(GameController.sInstance.m_FieldBox.GetComponentsInChildren<FieldManager>(),
				f => Assert.Equal(ItemList.WHEAT, f.m_GrowItem));
			Assert.Equal(1, PlayerController.GetAllCatCount());
			Assert.Single(GameController.sInstance.m_Game.GetComponentsInChildren<Character>());
			Assert.Equal((int)ItemList.FIELD, MapController.sInstance.GetMapGrid(12, 2).m_ObjectType);
			// A single user means the second start reused the account.
			lock (server.State.Lock)
				Assert.Single(server.State.Users);
			Assert.Equal("", errors.ToString());
		}
		finally
		{
			Console.SetError(stderr);
			Engine.Reset();
			Thread.Sleep(200);
			server.Stop();
			if (Directory.Exists(data))
				Directory.Delete(data, true);
		}
	}
}
