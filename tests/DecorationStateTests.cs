/*
 * Runs decoration play cycles in the stepped engine, against the server and error log that the
 * base class EngineTest holds as m_Server and m_Errors. xUnit builds a new instance for each test
 * case, so the constructor's two boots come before every case: the first registers the player with
 * the server, and the second starts from it with tutorials marked and touches enabled. Each case
 * buys an item at (18, 6), presses decide, buys free cats and waits in stages with Until, which
 * fails with the collected error text when a wait runs out. Rows may repeat an item with another
 * state or cat count.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Each decoration's own play state, as the game runs it: the decoration placed on the island calls
// a free cat, IsUsable hands it the decoration's state, the cat plays through it and leaves free,
// the decoration free again.
[Collection("Engine")]
public class DecorationStateTests : EngineTest
{
	public DecorationStateTests()
	{
		TutorialsDone.Mark();
		// The first start makes the account; the game is played from the next start on.
		Player.Scene.Start("Main");
		// Waits until the server's state holds a user under the id the player now has. The state
		// is read under its lock, as the server runs beside the engine. wait adds 1 ms of real
		// time per frame for the replies, up to 600 frames.
		Run(600, () => { lock (m_Server.State.Lock) return m_Server.State.FindById(PlayerController.sInstance.m_UserId) != null; }, true);
		// Thirty more frames, with real time, run after the player is registered and before Quit
		// ends the first start.
		Run(30, null, true);
		Engine.Quit();
		// Quit then Reset ends the first start and clears the engine, so the second Start builds
		// the scene again from the registered account.
		Engine.Reset();
		TouchController.m_TouchableFlag = true;
		Player.Scene.Start("Main");
		// Sixty frames, with real time, let the second start load before any cat is touched.
		Run(60, null, true);
		// The new player's cat is sent away: each test buys the cats it watches.
		CatController.DebugRemoveNeetCat();
	}

	// Steps frames until done holds; with wait, real time passes too (for the server's replies).
	private static void Run(int frames, Func<bool> done = null, bool wait = false)
	{
		// Frames are stepped back to back unless wait is set. done is checked before every step,
		// so a condition that already holds steps nothing.
		for (int i = 0; i < frames && (done == null || !done()); i++)
		{
			Engine.Step();
			if (wait)
				Thread.Sleep(1);
		}
	}

	private void Until(Func<bool> done, float seconds, string what)
	{
		// seconds converts at 30 frames a second and truncates: 20 s gives 600 frames and 300 s
		// gives 9000. No real time passes here, so every bound counts stepped frames only.
		Run((int)(seconds * 30), done);
		// done is checked again because Run also stops when its frames run out. The message names
		// the wait, its bound and the errors collected so far.
		Assert.True(done(), what + " not within " + seconds + " s\n" + m_Errors);
	}

	// The decorations whose play states were written recently, each with its item; cats is how many
	// free cats it needs (two for those played in pairs, or where a second cat takes the state).
	[Theory]
	[InlineData(ItemList.BIGUMBRELLA, CharacterState.Decoparts_BigUmbrella)]
	[InlineData(ItemList.CIRCUSTIGHTROPE, CharacterState.Decoparts_CircusTightRope)]
	[InlineData(ItemList.GOLDENPAVILION, CharacterState.Decoparts_Pavilion)]
	[InlineData(ItemList.RYOTEI, CharacterState.Decoparts_Ryotei)]
	[InlineData(ItemList.SNOWCASTLE2, CharacterState.Decoparts_SnowCastle2)]
	[InlineData(ItemList.XMAS2015SKATINGRINK, CharacterState.Decoparts_Xmas2015SkatingRink)]
	[InlineData(ItemList.XMAS2015BIGCHURCH, CharacterState.Decoparts_Xmas2015BigChurchSinger, 2)]
	[InlineData(ItemList.XMAS2015GLITTERCASTLE, CharacterState.Decoparts_Xmas2015DollHouse)]
	[InlineData(ItemList.HALLOWEEN15CASTLE1, CharacterState.Decoparts_Halloween15Castle1)]
	[InlineData(ItemList.MUSHROOMHOUSE, CharacterState.Decoparts_HouseWithWindow)]
	[InlineData(ItemList.WOODHOUSE, CharacterState.Decoparts_HouseWithWindow2)]
	[InlineData(ItemList.CIRCUSHOUSELOUD, CharacterState.Decoparts_CircusHouseLoud)]
	[InlineData(ItemList.SCHOOLCHAIRBACK, CharacterState.Decoparts_SchoolChairBack)]
	[InlineData(ItemList.FROGPOND, CharacterState.Decoparts_FrogPond)]
	[InlineData(ItemList.CHRISTMASPRESENTBOX, CharacterState.Decoparts_ChristmasPresentBox)]
	[InlineData(ItemList.HALLOWEENPUMPKINBOX, CharacterState.Decoparts_HalloweenPumpkinBox)]
	[InlineData(ItemList.WEDDINGCAKE2, CharacterState.Decoparts_WeddingCake2)]
	[InlineData(ItemList.SALARDEUYUNI, CharacterState.Decoparts_SalarDeUyuni)]
	[InlineData(ItemList.NORTHEUROPICNICSEAT, CharacterState.Decoparts_Picnicseat)]
	[InlineData(ItemList.SHAVEDICEMACHINE, CharacterState.Decoparts_ShavedIceMachine)]
	[InlineData(ItemList.ABOLISHEDSCHOOL, CharacterState.Decoparts_AbolishedSchool)]
	[InlineData(ItemList.ALICEBOTTLE, CharacterState.Decoparts_AliceBottle)]
	[InlineData(ItemList.TOYBLOCKHOUSE, CharacterState.Decoparts_ToyBlockHouse)]
	[InlineData(ItemList.STARFESCASTLE, CharacterState.Decoparts_StarFesCastle)]
	[InlineData(ItemList.NEWYEAR16SHRINE, CharacterState.Decoparts_Shrine)]
	[InlineData(ItemList.HALLOWEEN15CLOCK, CharacterState.Decoparts_DecoHouse)]
	[InlineData(ItemList.FROGSLIDE, CharacterState.Decoparts_FrogSlide)]
	[InlineData(ItemList.FESLOGHOUSE, CharacterState.Decoparts_FirePlace)]
	[InlineData(ItemList.HOTSPRINGSINN, CharacterState.Decoparts_Hearth)]
	[InlineData(ItemList.PUBCHAIR, CharacterState.Decoparts_StepLadder)]
	[InlineData(ItemList.SCHOOLFENCE, CharacterState.Decoparts_SchoolGate)]
	[InlineData(ItemList.PONDANDBRIDGE, CharacterState.Decoparts_SteppingStone)]
	[InlineData(ItemList.REDLEAVES2, CharacterState.Decoparts_AutamnBonFire)]
	[InlineData(ItemList.AUTAMNHUGEREDLEAVES, CharacterState.Decoparts_AutamnLeavesBed)]
	[InlineData(ItemList.NYANKORIDE, CharacterState.Decoparts_BabyCarriage)]
	[InlineData(ItemList.WATERMELONSEAT, CharacterState.Decoparts_BeachChair)]
	[InlineData(ItemList.FRUITSTREEHOUSE, CharacterState.Decoparts_AppleHouse)]
	[InlineData(ItemList.PLAYHOUSESHEET, CharacterState.Decoparts_Bench)]
	[InlineData(ItemList.HYDRANGEAPOND, CharacterState.Decoparts_BigPuddle)]
	[InlineData(ItemList.WATERPARK, CharacterState.Decoparts_BeachHouse)]
	[InlineData(ItemList.MUSHROOMHOUSEAUTUMN, CharacterState.Decoparts_AutamnMushroomPlayground)]
	[InlineData(ItemList.CASTLE, CharacterState.Decoparts_Castle)]
	[InlineData(ItemList.MACARONTOWER, CharacterState.Decoparts_ChocolateFountain)]
	[InlineData(ItemList.WEDDINGPLACE, CharacterState.Decoparts_ChurchHouse)]
	[InlineData(ItemList.CASTLEPLAYEQUIP2, CharacterState.Decoparts_CinderellaBed)]
	[InlineData(ItemList.CINDERELLACASTLE, CharacterState.Decoparts_CinderellaClockTower)]
	[InlineData(ItemList.GHOSTHAMMOCK, CharacterState.Decoparts_FesSleepingBag)]
	[InlineData(ItemList.MUSHROOMTABLE, CharacterState.Decoparts_FesTable)]
	[InlineData(ItemList.EASTEREGGHOUSE, CharacterState.Decoparts_FesTent)]
	[InlineData(ItemList.FLOWERBASKET, CharacterState.Decoparts_Flower)]
	[InlineData(ItemList.PKIDSFOUNTAIN, CharacterState.Decoparts_Fountain2)]
	[InlineData(ItemList.SNOOPYFOUNTAIN, CharacterState.Decoparts_Fountain3)]
	[InlineData(ItemList.EUROPEANHOUSE, CharacterState.Decoparts_FrenchShop)]
	[InlineData(ItemList.BIGPOND, CharacterState.Decoparts_FrogFountain)]
	[InlineData(ItemList.FRUITSCHERRYHOUSE, CharacterState.Decoparts_FruitsDecoHouse15)]
	[InlineData(ItemList.PUMPKINWAGON, CharacterState.Decoparts_HalloweenPan)]
	[InlineData(ItemList.APPLECUSHION, CharacterState.Decoparts_PaintsSofa)]
	[InlineData(ItemList.CIRCUSCUSHION, CharacterState.Decoparts_PaletteSeat)]
	[InlineData(ItemList.ORGEL, CharacterState.Decoparts_Piano)]
	[InlineData(ItemList.HINAPOOL, CharacterState.Decoparts_PlasticPool)]
	[InlineData(ItemList.TOYAIRTUNNEL, CharacterState.Decoparts_RopeClimbing)]
	[InlineData(ItemList.NYANKOPOT, CharacterState.Decoparts_RunningWheel)]
	[InlineData(ItemList.HYDRANGEATEMPLE, CharacterState.Decoparts_SakuraAndPond)]
	[InlineData(ItemList.HUGETREE, CharacterState.Decoparts_SakuraBig)]
	[InlineData(ItemList.SCHOOLBLACKBOARD, CharacterState.Decoparts_School)]
	[InlineData(ItemList.HOTSPRINGSOPENAIRBATH, CharacterState.Decoparts_SandBath)]
	[InlineData(ItemList.STARFESHOUSE, CharacterState.Decoparts_StarFesDome)]
	[InlineData(ItemList.GHOSTPOND, CharacterState.Decoparts_StarFesPond)]
	[InlineData(ItemList.TURRET, CharacterState.Decoparts_StarFesTelescope)]
	[InlineData(ItemList.FLOWERARCH, CharacterState.Decoparts_WeddingArch)]
	[InlineData(ItemList.ICECASTLE, CharacterState.Decoparts_SnowCatsle)]
	[InlineData(ItemList.WINTER15SNOWYMOUNTAIN, CharacterState.Decoparts_SnowDome)]
	[InlineData(ItemList.HALLOWEENGAZEBO, CharacterState.Decoparts_WeddingGazebo)]
	[InlineData(ItemList.GRAMOPHONE, CharacterState.Decoparts_WeddingPiano)]
	[InlineData(ItemList.PKIDSMUKKUTRAMPOLINE, CharacterState.Decoparts_TrampolineMulti)]
	[InlineData(ItemList.MAIDENHAIRTREE, CharacterState.Decoparts_HanasakaCherryTree)]
	[InlineData(ItemList.WINTER15SNOWMANHOUSE, CharacterState.Decoparts_SnowBrickHouse)]
	[InlineData(ItemList.BALLOONARCH, CharacterState.Decoparts_EnterCloudHouse)]
	[InlineData(ItemList.BALLOONARCH, CharacterState.Decoparts_RideCloudHouse, 2)]
	[InlineData(ItemList.PKIDSGACHABALLOON, CharacterState.Decoparts_Balloon, 2)]
	[InlineData(ItemList.NEWYEAR16SHRINEUPLAND, CharacterState.Decoparts_Shrine2, 2)]
	[InlineData(ItemList.BICYCLE2015, CharacterState.Decoparts_Rickhaw, 2)]
	[InlineData(ItemList.NEWYEAR16BATTLEDORE, CharacterState.Decoparts_Battledore, 2)]
	[InlineData(ItemList.FUNASSYISTAND, CharacterState.Decoparts_StreetStall, 2)]
	[InlineData(ItemList.SANTA_SOCKS, CharacterState.Decoparts_HandBells)]
	[InlineData(ItemList.FRUITSBANANASLIDE, CharacterState.Decoparts_AutamnAthletic)]
	[InlineData(ItemList.FRUITSTREESWING, CharacterState.Decoparts_AutamnAthleticBig)]
	[InlineData(ItemList.CIRCUSSTAGE, CharacterState.Decoparts_CircusFireRing)]
	[InlineData(ItemList.TEACUPRED, CharacterState.Decoparts_BabyMerry)]
	[InlineData(ItemList.SUNFLOWERSHOWER, CharacterState.Decoparts_CloudRain)]
	[InlineData(ItemList.HUGEMAZE, CharacterState.Decoparts_HugeMaze)]
	[InlineData(ItemList.TANGLEDHOUSE, CharacterState.Decoparts_TangledPond)]
	[InlineData(ItemList.CIRCUSTENTMINI, CharacterState.Decoparts_CircusBalanceBall)]
	[InlineData(ItemList.HOTSPRINGSFUJI, CharacterState.Decoparts_ClimbMt)]
	[InlineData(ItemList.SCHOOLFLAGPOLE, CharacterState.Decoparts_SportsSmallDeco1)]
	[InlineData(ItemList.SPORTSPLATFORM, CharacterState.Decoparts_SportsSmallDeco1)]
	[InlineData(ItemList.SPORTSTRACK, CharacterState.Decoparts_SportsSmallDeco1)]
	[InlineData(ItemList.SPORTSTOBIBAKO, CharacterState.Decoparts_SportsSmallDeco1)]
	[InlineData(ItemList.NEWYEAR16SEVENNYANKO, CharacterState.Decoparts_SportsSmallDeco1)]
	[InlineData(ItemList.HOTSPRINGSREFRIGERATOR, CharacterState.Decoparts_SportsSmallDeco1)]
	[InlineData(ItemList.DEPTSPRINGPANDA, CharacterState.Decoparts_Seesaw, 2)]
	[InlineData(ItemList.DEPTSPRINGNYANKO, CharacterState.Decoparts_RockingReindeer)]
	[InlineData(ItemList.LOVEOBJET, CharacterState.Decoparts_Picnicseat)]
	[InlineData(ItemList.HUGEPOOL, CharacterState.Decoparts_HugePool)]
	[InlineData(ItemList.TRAINLOCOMOTIVE, CharacterState.Decoparts_TrainMini)]
	[InlineData(ItemList.TRAINLOCOMOTIVE, CharacterState.Decoparts_TrainMini, 2)]
	public void ADecorationCarriesAFreeCatThroughItsStateAndLetsItGo(ItemList item, CharacterState state, int cats = 1)
	{
		// Bought and set down where the player puts it.
		ObjectManager placed = GameController.sInstance.ItemPurchase(item, false, false, new Vector2Int(18, 6));
		// The decide press confirms the placement, and the assert ends the case at once if the
		// item did not become fixed.
		TouchController.sInstance.OnPushDecideButton();
		Assert.True(placed.IsFixed());
		DecopartsManager decoparts = placed.GetComponent<DecopartsManager>();
		// The constructor sent the starter cat away, so all holds exactly the cats this case
		// watches: one, or two for the rows marked so.
		Character[] all = Enumerable.Range(0, cats).Select(i => CatController.PurchaseNewCat()).ToArray();
		// Every bought cat must first be walking, the free state the decoration calls from; the
		// bound is 600 frames.
		Until(() => all.All(c => c.State == CharacterState.Walk), 20f, "free cats");

		// Each call sends a cat to a random entry point, and some (the ryotei's back seat) start
		// nothing when the decoration is empty, so a few calls may pass first.
		Character cat = null;
		// The assignment inside the lambda keeps whichever cat reached the state first, and the
		// waits below follow that cat only. The 9000 frames leave room for the random calls.
		Until(() => (cat = all.FirstOrDefault(c => c.State == state)) != null, 300f, "the decoration's state");
		// The decoration must report busy within 30 frames of a cat entering its state.
		Until(() => decoparts.IsBusy(), 1f, "the decoration busy");
		// Up to 3600 frames for the play to end; a state that never ends fails here.
		Until(() => cat.State != state, 120f, "the end of the state");
		// Within 300 frames of the state ending, the cat must be walking again.
		Until(() => cat.State == CharacterState.Walk, 10f, "walking again");
		// Walk alone is not enough: IsPlaying must also be false, so the cat is free for the next
		// call.
		Assert.False(cat.IsPlaying());
		// The others leave too, and the decoration is free.
		Until(() => all.All(c => !c.IsPlaying()) && !decoparts.IsBusy(), 120f, "the decoration free");
		// The error text is the assert's message, so any error written during the cycle fails the
		// case and is shown.
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}

	// A stage is never busy: its show calls free cats to its performers' places and the others
	// to watch; after the show (and its encores, each by chance, hence the long bound) the audience is
	// sent away and the performers leave.
	[Theory]
	[InlineData(ItemList.MINISTAGE, CharacterState.Decoparts_StagePerfomer, CharacterState.Decoparts_Stage)]
	[InlineData(ItemList.HALLOWEEN15STAGE, CharacterState.Decoparts_IceStagePerfomer, CharacterState.Decoparts_IceStage)]
	public void AStageGathersPerformersAndAnAudienceForItsShowAndLetsThemGo(ItemList item, CharacterState performer, CharacterState audience)
	{
		ObjectManager placed = GameController.sInstance.ItemPurchase(item, false, false, new Vector2Int(18, 6));
		TouchController.sInstance.OnPushDecideButton();
		Assert.True(placed.IsFixed());
		// A stage item carries Stage or IceStage, and show and the final count read Stage when it
		// is not null, else IceStage.
		Stage stage = placed.GetComponent<Stage>();
		IceStage iceStage = placed.GetComponent<IceStage>();
		Func<bool> show = () => stage != null ? stage.NowPerformance : iceStage.NowPerformance;
		// Three cats are enough for the wait below: two performers and at least one in the
		// audience.
		Character[] all = Enumerable.Range(0, 3).Select(i => CatController.PurchaseNewCat()).ToArray();
		Until(() => all.All(c => c.State == CharacterState.Walk), 20f, "free cats");

		// Both must hold in the same frame: exactly two performers and at least one audience cat,
		// within 1800 frames.
		Until(() => all.Count(c => c.State == performer) == 2 && all.Any(c => c.State == audience), 60f, "two performers and an audience");
		// The show flag must then turn on within another 1800 frames.
		Until(show, 60f, "the show");
		// The 18000-frame bound covers the encores. The show must be over, and every cat must be
		// out of both states and not playing.
		Until(() => !show() && all.All(c => c.State != performer && c.State != audience && !c.IsPlaying()), 600f, "all gone after the show");
		// Performers still listed plus visitors counted must sum to zero, so the stage keeps no
		// cat after the show.
		Assert.Equal(0, stage != null ? stage.GetPerformers().Count + stage.GetVisitors() : iceStage.GetPerformers().Count + iceStage.GetVisitors());
		// Any error written during the show fails the case, with the error text as the message.
		Assert.True(m_Errors.ToString() == "", m_Errors.ToString());
	}
}
