using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FarmTests : IDisposable
{
	private readonly string m_Data = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));
	private readonly GameServer.GameHttpServer m_Server;
	private readonly TextWriter m_Stderr = Console.Error;
	private readonly StringWriter m_Errors = new StringWriter();

	public FarmTests()
	{
		Console.SetError(m_Errors);
		m_Server = Player.Program.StartLocalServer();
		Engine.Reset();
		Application.persistentDataPath = m_Data;
		Property.ServerURL = "http://127.0.0.1:" + m_Server.Port;
	}

	public void Dispose()
	{
		Console.SetError(m_Stderr);
		Engine.Reset();
		Thread.Sleep(100);
		m_Server.Stop();
		if (Directory.Exists(m_Data))
			Directory.Delete(m_Data, true);
	}

	static void Run(int frames, Func<bool> done = null)
	{
		for (int i = 0; i < frames && (done == null || !done()); i++)
		{
			Engine.Step();
			Thread.Sleep(2);
		}
	}

	static void StartIsland()
	{
		Player.Scene.Start("Main");
		Run(600, () => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0);
		Run(30);
		// The notices of the requests refused before the account existed are closed, and the
		// camera is put over the farm.
		CloseDialogs();
		GameCamera.InstantMove(Fields()[0].transform.position);
	}

	static Vector2 OnScreen(Component obj)
	{
		Camera camera = UIController.IsUIObject(obj.transform) ? UIController.sInstance.m_UICamera : GameController.sInstance.m_MainCamera;
		return camera.WorldToScreenPoint(obj.transform.position);
	}

	// A tap as the player gives it, then frames for the island to answer.
	static void Tap(Component obj)
	{
		Vector2 at = OnScreen(obj);
		Input.SimulateTouch(at, TouchPhase.Began);
		Input.SimulateTouch(at, TouchPhase.Ended);
		Run(30);
	}

	// The finger goes down on from and moves over each of over before it is lifted.
	static void Drag(Component from, params Component[] over)
	{
		Input.SimulateTouch(OnScreen(from), TouchPhase.Began);
		foreach (Component obj in over)
			Input.SimulateTouch(OnScreen(obj), TouchPhase.Moved);
		Input.SimulateTouch(OnScreen(over.Last()), TouchPhase.Ended);
		Run(over.Length + 3);
	}

	// The player reads the dialogs in front and closes them with their OK buttons.
	static void CloseDialogs()
	{
		for (int i = 0; i < 20 && DialogBase.sInstance != null; i++)
			Tap(DialogBase.sInstance.transform.Find("OkButton"));
		Assert.Null(DialogBase.sInstance);
	}

	static FieldManager[] Fields()
	{
		return GameController.sInstance.m_FieldBox.GetComponentsInChildren<FieldManager>();
	}

	static Transform PopUpIcon(string name)
	{
		return UIController.sInstance.transform.Find("FieldPopUp/" + name);
	}

	[Fact]
	public void TheRipeWheatIsHarvestedWithTheSickle()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		Tap(fields[0]);
		Assert.True(PopUpIcon("HARVEST").gameObject.activeInHierarchy);
		Drag(PopUpIcon("HARVEST"), fields);
		Assert.All(fields, f => Assert.Equal(FieldManager.FieldState.NONE, f.m_State));
		Assert.Equal(8, PlayerController.GetItemCount(ItemList.WHEAT));
		// Three experience a wheat field: the ten of level 1 are passed.
		Assert.Equal(2, PlayerController.GetLevel());
		Assert.Equal(2, PlayerController.GetExperience());
		Assert.Equal(4, fields.Count(f => f.m_ExpStarList.Any(star => star.activeSelf)));
	}

	[Fact]
	public void TheStarsFillTheGaugeAndTheLevelUpShowsWhatItUnlocks()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		Tap(fields[0]);
		Drag(PopUpIcon("HARVEST"), fields);
		Run(60);
		LevelUpDialog dialog = DialogBase.sInstance as LevelUpDialog;
		Assert.NotNull(dialog);
		Assert.Equal("2", dialog.transform.Find("Level").GetComponent<TextMeshHelper>().text);
		Assert.Equal(2, PlayerController.GetDummyLevel());
		Assert.Equal(2, PlayerController.GetItemCount(ItemList.CORN));
		Assert.Equal("CORN", dialog.transform.Find("Items").GetComponent<TextMeshHelper>().text);
		Tap(dialog.transform.Find("OkButton"));
		Assert.Null(DialogBase.sInstance);
		Assert.True(TouchController.m_TouchableFlag);
	}

	[Fact]
	public void WheatIsPlantedInTheEmptyFieldsAndACatComesToFarm()
	{
		StartIsland();
		FieldManager[] fields = Fields();
		Tap(fields[0]);
		Drag(PopUpIcon("HARVEST"), fields);
		Run(60);
		CloseDialogs();
		// With no cat free the wheat grows all the same.
		Tap(fields[0]);
		Assert.True(PopUpIcon("WHEAT").gameObject.activeInHierarchy);
		Drag(PopUpIcon("WHEAT"), fields[0], fields[1]);
		Assert.Equal(6, PlayerController.GetItemCount(ItemList.WHEAT));
		Assert.All(fields.Take(2), f => Assert.Equal(FieldManager.FieldState.GROWING, f.m_State));
		Assert.All(fields.Take(2), f => Assert.Equal(ItemList.WHEAT, f.m_GrowItem));
		Assert.Equal(FieldManager.FieldState.NONE, fields[3].m_State);

		Character cat = CatController.PurchaseNewCat();
		Run(600, () => PlayerController.GetFreeCatCount() > 0);
		Tap(fields[2]);
		Drag(PopUpIcon("WHEAT"), fields[2]);
		Assert.Equal(3, FieldManager.GetGrowingField(ItemList.WHEAT).Count);
		Assert.Equal(CharacterState.Farming, cat.State);
		Assert.Equal("", m_Errors.ToString());
	}
}
