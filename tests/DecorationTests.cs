using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The decorations cats play on, as the game runs them: a decoration placed on the island calls
// free cats (or a walking cat finds it), IsUsable hands the cat its state, the cat plays through
// the decoration's entry points and leaves through Finish.
[Collection("Engine")]
public class DecorationTests : EngineTest
{
	public DecorationTests()
	{
		TutorialsDone.Mark();
		// The first start makes the account (the island's requests before it are refused, with
		// messages); the game is played from the next start on.
		Player.Scene.Start("Main");
		Run(600, () => { lock (m_Server.State.Lock) return m_Server.State.FindById(PlayerController.sInstance.m_UserId) != null; });
		Run(30);
		Engine.Quit();
		Engine.Reset();
		// A new process: the messages' dialogs took touch away in the one before.
		TouchController.m_TouchableFlag = true;
		Player.Scene.Start("Main");
		Run(60);
		Assert.Null(Singleton<DialogManager>.I.ForefrontPanel);
		// The new player's cat is sent away: each test buys the cats it watches.
		CatController.DebugRemoveNeetCat();
	}

	// Frames until done holds, at most the game seconds given.
	private static void Until(Func<bool> done, float seconds = 60f)
	{
		Run((int)(seconds * 30), done);
		Assert.True(done(), "not within " + seconds + " s");
	}

	// Bought and set down where the player puts it.
	private static T Place<T>(ItemList item, Vector2Int coord) where T : DecopartsManager
	{
		ObjectManager placed = GameController.sInstance.ItemPurchase(item, false, false, coord);
		TouchController.sInstance.OnPushDecideButton();
		Assert.True(placed.IsFixed());
		return placed.GetComponent<T>();
	}

	// A bought cat, once it walks the island freely.
	private static Character FreeCat()
	{
		Character cat = CatController.PurchaseNewCat();
		Until(() => cat.State == CharacterState.Walk, 20f);
		return cat;
	}

	private static void Touch(Vector3 world, TouchPhase phase)
	{
		Input.SimulateTouch(Camera.main.WorldToScreenPoint(world), phase);
		Run(1);
	}

	private static void Tap(Vector3 world)
	{
		Touch(world, TouchPhase.Began);
		Touch(world, TouchPhase.Ended);
	}

	private static Vector3 Local(Character cat, DecopartsManager decoparts)
	{
		return cat.transform.localPosition - decoparts.transform.localPosition;
	}

	#region The shared machinery

	[Fact]
	public void ATireCallsAFreeCatThatJumpsAcrossAndLeavesItFree()
	{
		Tire tire = Place<Tire>(ItemList.TIRERED, new Vector2Int(18, 6));
		Character cat = FreeCat();

		// The tire calls the cat; it runs to an entry point and takes the tire.
		Until(() => cat.State == CharacterState.GotoDecoparts);
		Until(() => cat.State == CharacterState.Decoparts_Tire, 20f);
		Vector3 entry = Local(cat, tire);
		Assert.Contains(tire.GetEntryPoints(), p => (p - entry).sqrMagnitude < 0.01f);
		Assert.True(tire.IsBusy());
		Assert.True(cat.IsPlaying());

		// Across the tire to the opposite entry point, and the tire is free again.
		Until(() => cat.State != CharacterState.Decoparts_Tire, 10f);
		Vector3 end = Local(cat, tire);
		Assert.Equal(-entry.x, end.x, 2);
		Assert.False(tire.IsBusy());
		Assert.Same(tire, cat.LastUseDecoparts);
		// The same cat, at an entry point, does not take it again so soon.
		Assert.Null(DecopartsManager.IsUsableDecoparts(cat, tire));
	}

	[Fact]
	public void TappingADecorationPlaysItsTapActionOncePerInterval()
	{
		ClockTower tower = Place<ClockTower>(ItemList.CLOCKTOWER, new Vector2Int(18, 6));
		Animation bell = tower.transform.Find("Bell").GetComponent<Animation>();
		exSprite light = tower.transform.Find("Light").GetComponent<exSprite>();
		Vector3 at = tower.transform.position + new Vector3(0, 3, 0);
		// The player brings the tower into view.
		Camera.main.transform.position = new Vector3(at.x, at.y, Camera.main.transform.position.z);

		Tap(at);
		Assert.True(bell.isPlaying);
		// A second tap within the interval is not taken.
		bell.Stop();
		Tap(at);
		Assert.False(bell.isPlaying);

		// The lights go up, then down and out.
		Run(30);
		Assert.True(light.enabled);
		Assert.InRange(light.color.a, 0.1f, 0.9f);
		Run(8 * 30);
		Assert.False(light.enabled);
		Tap(at);
		Assert.True(bell.isPlaying);
	}

	[Fact]
	public void ACatOnADecorationThePlayerPicksUpJumpsOffAndLeavesItFree()
	{
		Balanco swing = Place<Balanco>(ItemList.REDLEAVESSWING, new Vector2Int(18, 6));
		Transform board = swing.transform.Find("Board");
		Vector3 hanging = board.localPosition;
		Character cat = FreeCat();
		Until(() => cat.State == CharacterState.Decoparts_Balanco, 30f);
		Run(3 * 30);

		// A long press picks the swing up from under the cat.
		Vector3 at = swing.transform.position + new Vector3(0, 3, 0);
		Camera.main.transform.position = new Vector3(at.x, at.y, Camera.main.transform.position.z);
		Touch(at, TouchPhase.Began);
		Run(30);
		Assert.False(swing.GetComponent<ObjectManager>().IsFixed());
		Until(() => cat.State != CharacterState.Decoparts_Balanco, 10f);
		Assert.Equal(0f, cat.transform.localEulerAngles.z, 2);
		Vector3 landing = cat.transform.localPosition;
		MapController map = MapController.sInstance;
		Assert.Equal(map.GetCharaWalkPositionByCoord(map.Position2NearCoord(landing)), landing);
		Assert.False(swing.IsBusy());
		Assert.Equal(hanging, board.localPosition);

		// Set down again, it takes cats again.
		Touch(at, TouchPhase.Ended);
		TouchController.sInstance.OnPushDecideButton();
		Assert.True(swing.GetComponent<ObjectManager>().IsFixed());
		Until(() => cat.State == CharacterState.Decoparts_Balanco, 30f);
	}

	#endregion

	#region Decorations with their own rules

	[Fact]
	public void ASwingCarriesACatToAndFroAndComesToRestWhenItLeaves()
	{
		Balanco swing = Place<Balanco>(ItemList.REDLEAVESSWING, new Vector2Int(18, 6));
		Transform board = swing.transform.Find("Board");
		Vector3 hanging = board.localPosition;
		Character cat = FreeCat();

		Until(() => cat.State == CharacterState.Decoparts_Balanco, 30f);
		Assert.True(swing.IsBusy());
		float reach = 0f;
		Run(4 * 30, () => { reach = Mathf.Max(reach, Mathf.Abs(board.localPosition.x - hanging.x)); return false; });
		Assert.True(reach > 0.3f, "the board does not swing");

		Until(() => cat.State != CharacterState.Decoparts_Balanco, 30f);
		Assert.Equal(0f, cat.transform.localEulerAngles.z, 2);
		Until(() => swing.IsStoped(), 30f);
		Assert.Equal(hanging, board.localPosition);
	}

	[Fact]
	public void AHouseTakesCatsInAndOnItWithItsDoorAndLightFollowingThoseInside()
	{
		TallHouse house = Place<TallHouse>(ItemList.WATERSIDEHIGHTOWER, new Vector2Int(18, 6));
		GameObject lightOn = house.transform.Find("LightOn").gameObject;
		GameObject doorOpen = house.transform.Find("DoorOpen").gameObject;
		Character[] cats = { FreeCat(), FreeCat() };
		Func<int, bool> held = i => house.IsBusyByEntryPoint(i);

		// Two slots go in (entering, with the light on inside), two onto the roof.
		bool together = false, rideLeftWhileInside = false, doorSeenOpen = false, closedInside = false;
		bool lightBefore = false, insideBefore = false, rideBefore = false;
		Run(240 * 30, () =>
		{
			bool inside = held(0) || held(1);
			bool ride = held(2) || held(3);
			together |= inside && ride;
			doorSeenOpen |= doorOpen.activeSelf;
			closedInside |= inside && lightOn.activeSelf && !doorOpen.activeSelf;
			if (rideBefore && !ride && insideBefore && inside && lightBefore)
			{
				// A cat off the roof does not put out the light of the cat inside.
				Assert.True(lightOn.activeSelf);
				rideLeftWhileInside = true;
			}
			if (!inside)
				Assert.False(lightOn.activeSelf);
			lightBefore = lightOn.activeSelf;
			insideBefore = inside;
			rideBefore = ride;
			return rideLeftWhileInside;
		});
		Assert.True(together && rideLeftWhileInside && doorSeenOpen && closedInside);

		// Once all have left, the house is free, dark and shut.
		Until(() => !house.IsBusy(), 120f);
		Assert.False(lightOn.activeSelf);
		Assert.False(doorOpen.activeSelf);
	}

	#endregion
}
