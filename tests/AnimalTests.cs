using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The island's wild animals, as the game runs them: from level 5 AnimalController lets moles
// peek out of free cells and crabs walk the beach of the first island; a tap on one gives seeds
// and experience and sends it away.
[Collection("Engine")]
public class AnimalTests : EngineTest
{
	public AnimalTests()
	{
		TutorialsDone.Mark();
	}

	// Frames until done holds, at most the game seconds given.
	private static void Until(Func<bool> done, float seconds)
	{
		Run((int)(seconds * 30), done);
		Assert.True(done(), "not within " + seconds + " s");
	}

	// The island of a player at the level given, once the account is made and its notices read.
	private static void StartIsland(int level)
	{
		Player.Scene.Start("Main");
		Until(() => CookieManager.I.MainToken != null && PlayerController.sInstance.m_UserId != 0, 20f);
		Run(30);
		for (int i = 0; i < 20 && DialogBase.sInstance != null; i++)
			Tap(DialogBase.sInstance.transform.Find("OkButton"));
		Assert.Null(DialogBase.sInstance);
		PlayerController.sInstance.m_Level = PlayerController.sInstance.m_DummyLevel = level;
	}

	private static Transform Box(string name)
	{
		return AnimalController.sInstance.transform.Find(name);
	}

	// A tap as the player gives it on what the camera shows, then frames for the island to answer.
	private static void Tap(Component obj)
	{
		Camera camera = UIController.IsUIObject(obj.transform) ? UIController.sInstance.m_UICamera : GameController.sInstance.m_MainCamera;
		Vector2 at = camera.WorldToScreenPoint(obj.transform.position);
		Input.SimulateTouch(at, TouchPhase.Began);
		Input.SimulateTouch(at, TouchPhase.Ended);
		Run(30);
	}

	// The florist's seeds the player holds, of every season and grade.
	private static int Seeds()
	{
		return Enum.GetValues(typeof(ItemList)).Cast<ItemList>().Where(i => i.ToString().StartsWith("FLORISTSEED")).Sum(i => PlayerController.GetItemCount(i));
	}

	[Fact]
	public void AtLevelFiveAMolePeeksOutOfAFreeCellAndATapGivesSeedsAndExperience()
	{
		StartIsland(5);
		Transform moles = Box("MoleBox");
		Until(() => moles.childCount > 0, 150f);
		MoleAnimationManager mole = moles.GetChild(0).GetComponent<MoleAnimationManager>();
		Assert.Contains(mole.m_Coord, MapController.sInstance.GetEmptyCoords());
		Assert.True(mole.m_Coord.y >= -1);

		int exp = PlayerController.GetExperience();
		int seeds = Seeds();
		GameCamera.InstantMove(mole.transform.position);
		Tap(mole);
		Assert.True(mole == null);
		Assert.Equal(exp + 1, PlayerController.GetExperience());
		Assert.True(Seeds() > seeds);
		// The star flies to the gauge, which shows the experience.
		Run(90);
		Assert.Equal(exp + 1, PlayerController.GetDummyExperience());
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void CrabsWalkTheBeachAndATapGivesSeedsAndTwoExperience()
	{
		StartIsland(5);
		Transform crabs = Box("CrabBox");
		Until(() => crabs.childCount > 0, 300f);
		CrabAnimationManager crab = crabs.GetChild(0).GetComponent<CrabAnimationManager>();
		int exp = PlayerController.GetExperience();
		int seeds = Seeds();
		GameCamera.InstantMove(crab.transform.position);
		Tap(crab);
		Assert.True(crab == null);
		Assert.Equal(exp + 2, PlayerController.GetExperience());
		Assert.True(Seeds() > seeds);
		Run(90);
		Assert.Equal(exp + 2, PlayerController.GetDummyExperience());
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void BelowLevelFiveNoMoleComes()
	{
		StartIsland(4);
		Run(100 * 30);
		Assert.Equal(0, Box("MoleBox").childCount);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void ADecorationSetOnAMolesCellSendsTheMoleDown()
	{
		StartIsland(5);
		Transform moles = Box("MoleBox");
		Until(() => moles.childCount > 0, 150f);
		MoleAnimationManager mole = moles.GetChild(0).GetComponent<MoleAnimationManager>();
		ObjectManager tire = GameController.sInstance.ItemPurchase(ItemList.TIRERED, false, false, mole.m_Coord);
		TouchController.sInstance.OnPushDecideButton();
		Run(2);
		Assert.True(tire.IsFixed());
		Assert.Equal(mole.m_Coord, tire.m_Coord);
		Assert.True(mole == null);
		Assert.Equal("", m_Errors.ToString());
	}

	[Fact]
	public void AnUntappedMoleGoesBackDownAfterItsTimeAndGivesNothing()
	{
		StartIsland(5);
		Transform moles = Box("MoleBox");
		Until(() => moles.childCount > 0, 150f);
		MoleAnimationManager mole = moles.GetChild(0).GetComponent<MoleAnimationManager>();
		int exp = PlayerController.GetExperience();
		int seeds = Seeds();
		Run(29 * 30);
		Assert.True(mole != null);
		Until(() => mole == null, 2f);
		Assert.Equal(seeds, Seeds());
		Assert.Equal(exp, PlayerController.GetExperience());
		Assert.Equal("", m_Errors.ToString());
	}
}
