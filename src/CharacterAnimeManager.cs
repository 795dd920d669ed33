/*
 * Builds the shared lookup data for character animation once per run. For each CharaAnime value it
 * records the animation names that drive the body, the per-part tool animations for the front
 * view, the back view or both, a few sound effects under integer keys, the "Apron" option
 * animations, and which part each accessory hand follows during given body animations. The static
 * constructor first creates the five tables and clears PlayRunningSE, then makes its registration
 * calls grouped by helper: body names, tool parts, sounds, options and accessory parts. Every
 * string is an exact name that must match an animation or part name used elsewhere. The same
 * strings recur across groups: body names given to _RegisterAnime come back as the first argument
 * of the accessory calls. All of this state is static, so every CharacterAnimeManager component
 * shares it and none of it is per instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;

public partial class CharacterAnimeManager : MonoBehaviour {
    /// <summary>
    /// Static constructor. The runtime runs it once, before the first instance is created or any
    /// static member is used, so all of these tables are complete before any component reads them.
    /// It holds no instance state and needs no Awake or Start ordering. If any call in it throws,
    /// the runtime reports a TypeInitializationException and the type stays unusable for the rest
    /// of the run, so a bad argument here disables every character animation, not just the one
    /// entry.
    /// </summary>
    static CharacterAnimeManager() {
        // anime2names maps each CharaAnime to its body animation names. It uses the default
        // equality for the enum key. The arrays passed below hold one name or two. Every
        // registration helper called later runs after this assignment, so none of them sees a null
        // table.
        CharacterAnimeManager.anime2names = new Dictionary<CharaAnime, string[]>();
        // option2anime is keyed by an option string and holds a list of (CharaAnime, names) pairs,
        // so one option can cover several anime. In this constructor the only option string passed
        // is "Apron", and it is used with four anime.
        CharacterAnimeManager.option2anime = new Dictionary<string, List<KeyValuePair<CharaAnime, string[]>>>();
        // anime2toolAnimeDef has a List value, so one CharaAnime can carry many part entries: one
        // per body part and view, and sometimes more than one per part. Wait, for example, gets
        // two Front entries and three Back entries in the tool group below.
        CharacterAnimeManager.anime2toolAnimeDef = new Dictionary<CharaAnime, List<CharacterAnimeManager.TOOL_ANIME_DEF>>();
        // The custom SyncSpecificPartKeyComparer given here decides how this dictionary hashes and
        // compares keys, in place of the default reference or field equality of
        // SyncSpecificPartKey. Changing the key type means changing that comparer as well. The
        // accessory calls at the end of the constructor pass an animation name, an
        // Accessory.SpecificPartType and a part name, and the part name is a string like this
        // table's value type.
        CharacterAnimeManager.m_SyncSpecificPartsTable = new Dictionary<CharacterAnimeManager.SyncSpecificPartKey, string>(new CharacterAnimeManager.SyncSpecificPartKeyComparer());
        // soundDefTable is nested, with an inner dictionary keyed by int for each anime. One anime
        // can therefore hold several sound effects, but at most one per integer key. The sound
        // group below gives Chop three distinct keys (3, 9 and 15) and every other anime a single
        // key.
        CharacterAnimeManager.soundDefTable = new Dictionary<CharaAnime, Dictionary<int, SoundManager.SE>>();
        // PlayRunningSE is static, so this one flag is shared by every character. The constructor
        // sets it to false before any registration runs.
        CharacterAnimeManager.PlayRunningSE = false;
        // Body names start here, one _RegisterAnime call per CharaAnime. Where two names are
        // given, the tool group below also registers that anime with separate ToolAnimeType.Front
        // and ToolAnimeType.Back entries. Wait is one example: "waitflont" pairs with "waitback",
        // and Wait later gets Front hand entries and Back hand and tail entries. Single-name anime
        // mostly get ToolAnimeType.Both entries instead. The names must be spelled exactly as
        // given, including "waitflont".
        CharacterAnimeManager._RegisterAnime(CharaAnime.Wait, new string[]{"waitflont", "waitback"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Walk, new string[]{"walk", "backwalk"});
        // EyeWalk uses the same two names as Walk except for the first one, "eyewalk". The tool
        // group gives EyeWalk the same five part entries as Walk, so only the front body animation
        // tells them apart.
        CharacterAnimeManager._RegisterAnime(CharaAnime.EyeWalk, new string[]{"eyewalk", "backwalk"});
        // Run is the only movement pair whose names carry an "_01" suffix. Its Front tool entries
        // add a HandBackLeft part that Wait and Walk do not have.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Run, new string[]{"runFront_01", "runBack_01"});
        // The three Tumble values pick a numbered set by suffix: Tumble takes the _00 names,
        // Tumble1 the _01 names and Tumble2 the _02 names. The same suffix appears in their tool
        // clip names, for example "tumbleFrontHandLeft_00" for Tumble. A new Tumble variant needs
        // a matching numbered body pair and a full set of Front and Back tool entries.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Tumble, new string[]{"tumbleFront_00", "tumbleBack_00"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Tumble1, new string[]{"tumbleFront_01", "tumbleBack_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Tumble2, new string[]{"tumbleFront_02", "tumbleBack_02"});
        // From here on, most anime take a single name. Sleep comes in begin, loop and end stages:
        // SleepBegin, Sleeping and SleepEnd each name their own animation. The chair variants
        // follow the same begin and end pattern with their own names.
        CharacterAnimeManager._RegisterAnime(CharaAnime.SleepBegin, new string[]{"sleepBegin_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SleepEnd, new string[]{"sleepEnd_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SleepChairBegin, new string[]{"sleepChairBegin_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SleepChairEnd, new string[]{"sleepChairEnd_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Sleeping, new string[]{"sleeping_01"});
        // FarmCare's body name "farmCare_01" is also used at the end of the constructor as an
        // accessory key, tying the right-hand accessory to the HandFrontRight part. Renaming it
        // here without changing that call would break the link.
        CharacterAnimeManager._RegisterAnime(CharaAnime.FarmCare, new string[]{"farmCare_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Watering, new string[]{"watering"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.WateringLong, new string[]{"wateringlong"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.WateringRepeat, new string[]{"wateringrepeat"});
        // Pickaxe, PickaxeNoSE and Kuwa all drive the body with the same name, "destroy". What
        // sets them apart is registered elsewhere in this constructor. Pickaxe and PickaxeNoSE get
        // the same hand and "pickax" tool parts, Kuwa gets a "kuwa" part in place of "pickax", and
        // only Pickaxe has a sound entry (RockBreak under key 6). PickaxeNoSE therefore plays the
        // same motion with no sound from these tables.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Pickaxe, new string[]{"destroy"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.PickaxeNoSE, new string[]{"destroy"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Kuwa, new string[]{"destroy"});
        // Hammer and HammerNoTool share "build_02". In the tool group, Hammer gets a
        // HandFrontRight entry plus a "hamme" tool part, while HammerNoTool gets only the
        // HandFrontRight entry. "build_02" is also an accessory key at the end, tying the right
        // hand to HandFrontRight.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Hammer, new string[]{"build_02"});
        // Food's body name "foodbase" is the one accessory key registered for both hands: the
        // LeftHand and RightHand accessory calls both point at the same "FoodHand" part, which is
        // also a tool part of Food.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Food, new string[]{"foodbase"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Chop, new string[]{"chop_02"});
        // Glad and GladMute share "glad_01" and get the same five tool entries below, and neither
        // has a sound entry in this constructor. So nothing registered here tells them apart
        // beyond the enum value itself.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Glad, new string[]{"glad_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.GladMute, new string[]{"glad_01"});
        // Angry and ShortAngry have different body names but the same sound, CatTapAngry, under
        // key 0 in the sound group. Surprise, just below, takes CatTap under key 0.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Angry, new string[]{"angry"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ShortAngry, new string[]{"shortangry"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Surprise, new string[]{"surprise_01"});
        // Jump1 to Jump3 are front/back pairs with numbered names. The JumpWithScoop values later
        // reuse exactly these pairs and add a "TruckScoop" tool part, and the Reflection jump
        // values split each pair into a separate front value and back value.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Jump1, new string[]{"jumpFront01", "jumpBack01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Jump2, new string[]{"jumpFront02", "jumpBack02"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Jump3, new string[]{"jumpFront03", "jumpBack03"});
        // Sit, Sitdown and Situp name only a front animation. The later Sit2, Sitdown2 and Situp2
        // pair the same front names with "back" names and split their tool entries into Front and
        // Back.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Sit, new string[]{"sit"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Sitdown, new string[]{"sitdown"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Situp, new string[]{"situp"});
        // Dive is a front/back pair whose tool entries follow the same shape as Tumble's. The
        // front side uses a Head part and the back side uses HeadBack, and the back side also adds
        // HandMask and LegMask entries.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Dive, new string[]{"diveFront", "diveBack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Smoked, new string[]{"smoked"});
        // The fishing names start with a capital letter, unlike most others, and are used exactly
        // as spelled.
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishingStart, new string[]{"FishingStart"});
        // FishingWait is bound to "FishingWait2", not "FishingWait". Its only tool entry reuses
        // Wait's front hand animation "waitFrontHandFront".
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishingWait, new string[]{"FishingWait2"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Fishing, new string[]{"Fishing"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Crouch, new string[]{"crouch"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SleepingOpenEye, new string[]{"sleepingOpenEye_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishingFailed, new string[]{"FishingFailed"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishingSuccess, new string[]{"FishingSuccess"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishingSuccessWait, new string[]{"FishingSuccessWait"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishingCatch, new string[]{"FishingCatch"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishingCatch2, new string[]{"FishingCatch2"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishingCatching, new string[]{"FishingCatching"});
        // Drum and DrumNoTool share "drum_body". In the tool group, Drum gets two extra parts,
        // BachiLeft and BachiRight, on top of the two hand entries that DrumNoTool also has. That
        // extra pair is the only difference this constructor records.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Drum, new string[]{"drum_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.DrumNoTool, new string[]{"drum_body"});
        // Each DrumSet value has its own body name. Every tool entry for them uses a stick or hand
        // part whose clip name follows the pattern "drumset_<move>_<part>", for example
        // "drumset_hh_stl" for the left stick of DrumSet_HH.
        CharacterAnimeManager._RegisterAnime(CharaAnime.DrumSet_HH, new string[]{"drumset_hh_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.DrumSet_HHSN, new string[]{"drumset_hhsn_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.DrumSet_Move, new string[]{"drumset_move_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.DrumSet_Fill, new string[]{"drumset_Fill_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.DrumSet_Flam, new string[]{"drumset_Flam_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.DrumSet_Pause, new string[]{"drumset_Pause_body"});
        // RepairRod's body name "repair" is also the accessory key that sends the LeftHand
        // accessory to the "FishingHand" part and the RightHand accessory to "FishingHandR". Those
        // are the two hand parts RepairRod animates in the tool group.
        CharacterAnimeManager._RegisterAnime(CharaAnime.RepairRod, new string[]{"repair"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FishWait, new string[]{"fishWait"});
        // Heartbroken uses only the front wait name "waitflont". Its tool entries are Wait's front
        // hand animations registered as Both, so it shows the front wait pose in either view.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Heartbroken, new string[]{"waitflont"});
        // HalfSitting is a pair. In the tool group, the front side animates the hand and leg, and
        // the back side animates only the Tail part.
        CharacterAnimeManager._RegisterAnime(CharaAnime.HalfSitting, new string[]{"halfSittingFront", "halfSittingBack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Turn, new string[]{"turn"});
        // Sit2, Sitdown2 and Situp2 add back names ("sitback", "sitdownback", "situpback") to the
        // front names of Sit, Sitdown and Situp. Their Front tool entries largely repeat the
        // single-view entries of those anime, and the Back entries use the "...back..." clips.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Sit2, new string[]{"sit", "sitback"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Sitdown2, new string[]{"sitdown", "sitdownback"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Situp2, new string[]{"situp", "situpback"});
        // GladMute2 pairs "glad_01" with "glad_back_01". Its Front tool entries match Glad's five,
        // and its Back entries use the "glad_back_" clips with an added Tail part.
        CharacterAnimeManager._RegisterAnime(CharaAnime.GladMute2, new string[]{"glad_01", "glad_back_01"});
        // Gathering and GatheringFast differ in name only by a "_fast" suffix, and their tool
        // clips follow the same pattern ("kumade" and "kumade_fast", "sand_te" and
        // "sand_te_fast").
        CharacterAnimeManager._RegisterAnime(CharaAnime.Gathering, new string[]{"gathering"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.GatheringFast, new string[]{"gathering_fast"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.HammerNoTool, new string[]{"build_02"});
        // HeartbrokenWalk uses the same pair as Walk, and its tool entries below match Walk's one
        // for one.
        CharacterAnimeManager._RegisterAnime(CharaAnime.HeartbrokenWalk, new string[]{"walk", "backwalk"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Kine, new string[]{"kine"});
        // Kone is bound to "pickupAndPut", a name that does not follow its enum name. Its tool
        // entries use "kone" clip names.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Kone, new string[]{"pickupAndPut"});
        // FastDrumNoTool, FastTurn and FastDance name "_fast" versions of DrumNoTool, Turn and
        // Dance. Each has its own "_fast" tool clips in the tool group.
        CharacterAnimeManager._RegisterAnime(CharaAnime.FastDrumNoTool, new string[]{"drum_body_fast"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FastTurn, new string[]{"turn_fast"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Touch, new string[]{"touch"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Dance, new string[]{"dance"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FastDance, new string[]{"dance_fast"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Sing, new string[]{"sing"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Piano, new string[]{"piano"});
        // Heartbroken2 uses Wait's pair. Its tool entries copy Wait's own Front and Back entries,
        // so in this constructor it differs from Wait only by enum value.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Heartbroken2, new string[]{"waitflont", "waitback"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SurpriseMute, new string[]{"surprise_01"});
        // SitFront, SitBack and SitSide each name one view. Sit3 combines the first two as a pair:
        // its Front tool entries equal SitFront's three and its Back entries equal SitBack's two.
        CharacterAnimeManager._RegisterAnime(CharaAnime.SitFront, new string[]{"sit_front"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SitBack, new string[]{"sit_back"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SitSide, new string[]{"sit_side"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Sit3, new string[]{"sit_front", "sit_back"});
        // HalloweenPan shares "facility00body" with Facility_DAIRY, and both get the same four
        // hand entries. They differ in the tool part: HalloweenPan animates "HALLOWEENPANROD" and
        // DAIRY animates "DAIRY1", both with the clip "facility00spatula".
        CharacterAnimeManager._RegisterAnime(CharaAnime.HalloweenPan, new string[]{"facility00body"});
        // The SitSide variants share names in pairs. SitSide_WithoutTail gets SitSide's tool
        // entries except Tail, and SitSide_ShakeHandWithoutTail gets SitSide_ShakeHand's except
        // Tail. "sit_side_shake_hand" is also an accessory key that sends the right-hand accessory
        // to HandFrontRight.
        CharacterAnimeManager._RegisterAnime(CharaAnime.SitSide_ShakeHand, new string[]{"sit_side_shake_hand"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SitSide_WithoutTail, new string[]{"sit_side"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SitSide_ShakeHandWithoutTail, new string[]{"sit_side_shake_hand"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Tamaire, new string[]{"tamaire_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.GladPose, new string[]{"glad_pose"});
        // SwingDownArms and KeepSwingUpArms are pairs. Each has three Front tool entries (two
        // hands and a mask) and four Back entries that add Tail.
        CharacterAnimeManager._RegisterAnime(CharaAnime.SwingDownArms, new string[]{"swingDownArmFront", "swingDownArmBack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.KeepSwingUpArms, new string[]{"KeepSwingUpArmsFront", "KeepSwingUpArmsBack"});
        // Tea pouring is split into begin, middle and end. In the tool group, begin and end
        // animate a HandMask part as well as both hands, while the middle stage animates only the
        // two hands.
        CharacterAnimeManager._RegisterAnime(CharaAnime.TeaPourBegin, new string[]{"tea_pour_body_begin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.TeaPourMiddle, new string[]{"tea_pour_body_middle"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.TeaPourEnd, new string[]{"tea_pour_body_end"});
        // SigPose and SigPoseReserve name two separate poses. ReflectionSigPose and
        // ReflectionSigPoseReserve reuse these names along with their hand tool entries.
        CharacterAnimeManager._RegisterAnime(CharaAnime.SigPose, new string[]{"sig_pose"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SigPoseReserve, new string[]{"sig_pose_reserve"});
        // SitShake is bound to "tea_shake_body" and its tool clips also start with "tea_shake", so
        // the enum name and the animation names do not match.
        CharacterAnimeManager._RegisterAnime(CharaAnime.SitShake, new string[]{"tea_shake_body"});
        // Paint and PaintNonBlush share "paint_back". In the tool group, only Paint animates a
        // "PaintBrush" part. PaintNonBlush keeps only the hand and tail entries.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Paint, new string[]{"paint_back"});
        // The eat stages come in front and back sets. The front ones (Begin, Middle, End, Wait)
        // get hand tool entries below, but the back ones (EatBackBegin, EatBackMiddle, EatBackEnd)
        // get no tool entries at all in this constructor.
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatBegin, new string[]{"eat_body_front_begin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatMiddle, new string[]{"eat_body_front_middle"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatEnd, new string[]{"eat_body_front_end"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatWait, new string[]{"eat_body_front_wait"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatBackBegin, new string[]{"eat_body_back_begin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatBackMiddle, new string[]{"eat_body_back_middle"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatBackEnd, new string[]{"eat_body_back_end"});
        // CustomerEatMiddle has its own body name. Its tool entries mirror EatMiddle's three and
        // add a "FacilityFood1" part.
        CharacterAnimeManager._RegisterAnime(CharaAnime.CustomerEatMiddle, new string[]{"customer_eat_body_front_middle"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.BackFlip, new string[]{"backflip"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ShopStop, new string[]{"shopstop"});
        // EatFood and EatFoodWait share "bbqbaseNonLoop". In the tool group, EatFood animates the
        // right hand and Head, while EatFoodWait animates only the right hand with "bbqteWait".
        // "bbqbaseNonLoop" is also an accessory key tying the right hand to HandFrontRight.
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatFood, new string[]{"bbqbaseNonLoop"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.EatFoodWait, new string[]{"bbqbaseNonLoop"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Ride, new string[]{"ride"});
        // RingBell and the three SwingWoodenHammer stages use "joya" names. Their tool entries use
        // part names of their own ("HandRightFront", "HandLeftBack", "LegFront", "TailBack",
        // "HandTool"), not the HandFrontRight style used elsewhere, so new entries for them must
        // copy those exact strings.
        CharacterAnimeManager._RegisterAnime(CharaAnime.RingBell, new string[]{"joya"});
        // Lay is a pair. Its Front tool entries cover the left and right hands, right leg and
        // Head, and its Back entries switch to HeadBack and add Tail and HandMask.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Lay, new string[]{"lay", "layBack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SwingWoodenHammerBegin, new string[]{"joyaBegin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SwingWoodenHammer, new string[]{"joya_pre"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SwingWoodenHammerAct, new string[]{"joya_performance"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Rickshaw, new string[]{"rickshaw_anim"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Standby_Rickshaw, new string[]{"standby_rickshaw"});
        // LieProne takes a single name, but its tool entries are all registered as
        // ToolAnimeType.Front, with none for Back or Both.
        CharacterAnimeManager._RegisterAnime(CharaAnime.LieProne, new string[]{"lieprone"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Pickup, new string[]{"pickup"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Put, new string[]{"put"});
        // SkiTurnLeft and SkiTurnRight share "ski_turn", and their tool entries below use the same
        // "LeftTurn" clips part for part. SkiLeft and SkiRight likewise share "ski_left" and
        // identical tool entries, so nothing in these tables tells left from right.
        CharacterAnimeManager._RegisterAnime(CharaAnime.SkiTurnLeft, new string[]{"ski_turn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SkiTurnRight, new string[]{"ski_turn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SkiJump, new string[]{"SkiJump"});
        // CrawlFront and CrawlBack are separate enum values, each with a single name, rather than
        // one front/back pair. Front animates Head and back animates Tail in the tool group.
        CharacterAnimeManager._RegisterAnime(CharaAnime.CrawlFront, new string[]{"crawlFront"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.CrawlBack, new string[]{"crawlBack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.TumbleNow, new string[]{"tumbleNow"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SkiLeft, new string[]{"ski_left"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SkiRight, new string[]{"ski_left"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.RopeClimbing, new string[]{"ropeClimbing"});
        // TruckThrow, TruckBegin and TruckEnd use "truck_Base" names. In the tool group, TruckEnd
        // has no "TruckTail" entry while the other two do.
        CharacterAnimeManager._RegisterAnime(CharaAnime.TruckThrow, new string[]{"truck_Base"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.TruckBegin, new string[]{"truck_Base_Begin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.TruckEnd, new string[]{"truck_Base_End"});
        // The JumpWithScoop values reuse the Jump1 to Jump3 pairs unchanged. Their only tool entry
        // is the "TruckScoop" part with "truck_Scoop", so they get none of Jump's hand entries.
        CharacterAnimeManager._RegisterAnime(CharaAnime.JumpWithScoop1, new string[]{"jumpFront01", "jumpBack01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.JumpWithScoop2, new string[]{"jumpFront02", "jumpBack02"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.JumpWithScoop3, new string[]{"jumpFront03", "jumpBack03"});
        // The Reflection values each bind one view of a base animation as a separate enum value.
        // For example, ReflectionWaitFront takes "waitflont" and ReflectionWaitBack takes
        // "waitback". Their tool entries are all Both and copy the matching side of the base
        // anime. They also get a "Reflection" part whose clip is named in the tool group.
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionWaitFront, new string[]{"waitflont"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionWaitBack, new string[]{"waitback"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionWalkFront, new string[]{"walk"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionWalkBack, new string[]{"backwalk"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionGlad, new string[]{"glad_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionCrouch, new string[]{"crouch"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionSleepBegin, new string[]{"sleepBegin_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionSleepEnd, new string[]{"sleepEnd_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionSleeping, new string[]{"sleeping_01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionSigPose, new string[]{"sig_pose"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionSigPoseReserve, new string[]{"sig_pose_reserve"});
        // The Reflection jumps split each Jump pair: the Front value takes the first name and the
        // Back value the second. Their tool entries copy Jump's Front or Back entries as Both.
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionJumpFront1, new string[]{"jumpFront01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionJumpBack1, new string[]{"jumpBack01"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionJumpFront2, new string[]{"jumpFront02"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionJumpBack2, new string[]{"jumpBack02"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionJumpFront3, new string[]{"jumpFront03"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionJumpBack3, new string[]{"jumpBack03"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.ReflectionHalfSittingBack, new string[]{"halfSittingBack"});
        // Each Funassyi animation has a "_Turn" enum partner whose name ends in "Turn", for
        // example FunassyiWaitFront with "FunassyiWaitFront" and FunassyiWaitFront_Turn with
        // "FunassyiWaitFrontTurn". None of the plain Funassyi values or their _Turn partners get
        // tool entries here.
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiWaitFront, new string[]{"FunassyiWaitFront"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiWaitFront_Turn, new string[]{"FunassyiWaitFrontTurn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiWaitBack, new string[]{"FunassyiWaitBack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiWaitBack_Turn, new string[]{"FunassyiWaitBackTurn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiWalkFront, new string[]{"FunassyiWalkFront"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiWalkFront_Turn, new string[]{"FunassyiWalkFrontTurn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiWalkBack, new string[]{"FunassyiWalkBack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiWalkBack_Turn, new string[]{"FunassyiWalkBackTurn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiRunFront, new string[]{"FunassyiRunFront"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiRunFront_Turn, new string[]{"FunassyiRunFrontTurn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiRunBack, new string[]{"FunassyiRunBack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiRunBack_Turn, new string[]{"FunassyiRunBackTurn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiJump, new string[]{"FunassyiJump"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiJump_Turn, new string[]{"FunassyiJumpTurn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiPose, new string[]{"FunassyiPose"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiPose_Turn, new string[]{"FunassyiPoseTurn"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiHeadBanging, new string[]{"FunassyiHeadBanging"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiHeadBanging_Turn, new string[]{"FunassyiHeadBangingTurn"});
        // Only the Nyanko Funassyi values (JumpNyanko, PoseNyanko, HeadBangingNyanko,
        // JumpNyankoSequence) have tool entries in the tool group. The tool clip names use
        // "Headbanging" with a lowercase b, unlike the body name "FunassyiHeadBangingNyanko".
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiJumpNyanko, new string[]{"FunassyiJumpNyanko"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiPoseNyanko, new string[]{"FunassyiPoseNyanko"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiHeadBangingNyanko, new string[]{"FunassyiHeadBangingNyanko"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.FunassyiJumpNyankoSequence, new string[]{"FunassyiJumpNyankoSequence"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.BrideBow, new string[]{"BrideBow"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.CatPlay, new string[]{"catPlay"});
        // RainCoat is bound to "raincort", and its tool clips keep that spelling
        // ("raincortHandFront" and so on). The spelling must be kept exactly.
        CharacterAnimeManager._RegisterAnime(CharaAnime.RainCoat, new string[]{"raincort"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Orihiko, new string[]{"orihiko"});
        // The GachaMuk values map to names that do not contain "GachaMuk": "Gachamuku", "Cossack"
        // and "Handclap". Their tool clips follow those body names.
        CharacterAnimeManager._RegisterAnime(CharaAnime.GachaMukPose, new string[]{"Gachamuku"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.GachaMukCossack, new string[]{"Cossack"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.GachaMukHandclap, new string[]{"Handclap"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Balloon, new string[]{"balloonCat"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.HipDance, new string[]{"HipDance"});
        // Swimming has begin, loop and end stages. Only SwimLoop adds a "WATER" tool part.
        CharacterAnimeManager._RegisterAnime(CharaAnime.SwimStart, new string[]{"SwimStart"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SwimLoop, new string[]{"SwimLoop"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SwimEnd, new string[]{"SwimEnd"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.LegSwing, new string[]{"LegSwing"});
        // The Splash values come in plain and Scared sets with begin and middle stages. Every one
        // except SplashEnd animates a "SPLASH_BAR" part; SplashEnd uses "SPLASH_BAR_END".
        CharacterAnimeManager._RegisterAnime(CharaAnime.Splash, new string[]{"Splash"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SplashScared, new string[]{"SplashScared"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SplashEnd, new string[]{"SplashEnd"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SplashBegin, new string[]{"SplashBegin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SplashMiddle, new string[]{"SplashMiddle"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SplashScaredBegin, new string[]{"SplashScaredBegin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.SplashScaredMiddle, new string[]{"SplashScaredMiddle"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Hula, new string[]{"Hula"});
        // The roller coaster values come in plain and Scared sets of begin, middle and end. Each
        // has its own body name and a different mix of hand, leg, tail and head parts in the tool
        // group.
        CharacterAnimeManager._RegisterAnime(CharaAnime.RollerCoasterBegin, new string[]{"RollerCoasterBegin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.RollerCoasterMiddle, new string[]{"RollerCoasterMiddle"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.RollerCoasterEnd, new string[]{"RollerCoasterEnd"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.RollerCoasterScaredBegin, new string[]{"RollerCoasterScaredBegin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.RollerCoasterScaredMiddle, new string[]{"RollerCoasterScaredMiddle"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.RollerCoasterScaredEnd, new string[]{"RollerCoasterScaredEnd"});
        // YukataGoldFish and YukataFireWork share "YukataA". Their six tool entries are the same
        // part for part except the "YUKATA_FAN_PIC" part, which takes "YukataFanPicA" for the
        // first and "YukataFanPicB" for the second.
        CharacterAnimeManager._RegisterAnime(CharaAnime.YukataGoldFish, new string[]{"YukataA"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.YukataFireWork, new string[]{"YukataA"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Lottery, new string[]{"Lottery"});
        // Mikoshi has separate begin and end values. Their tool clips add "Pre" and "PreEnd" to
        // Mikoshi's own hand and leg clip names.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Mikoshi, new string[]{"Mikoshi"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Scooping, new string[]{"Scooping"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.MikoshiBegin, new string[]{"MikoshiBegin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.MikoshiEnd, new string[]{"MikoshiEnd"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.DestroyNoTool, new string[]{"DestroyNoTool"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Witch, new string[]{"Witch"});
        // BBQPotate and Facility_BBQGRILL share "bbqbase". Their tool entries agree on BBQGRILL0,
        // BBQGRILL1 and HandMask, and differ only for BBQGRILL2 ("bbqpotate" against "bbqbq").
        // "bbqbase" is also an accessory key that sends the right-hand accessory to the BBQGRILL0
        // part.
        CharacterAnimeManager._RegisterAnime(CharaAnime.BBQPotate, new string[]{"bbqbase"});
        // CycleMove's two tool entries are the same as Facility_BLENDER's first two
        // ("BlenderLegRight" with "mixerFoot", "HandFrontLeft" with "mixerHandFront"). CycleBegin
        // uses its own "CycleBegin" clips on the same two parts.
        CharacterAnimeManager._RegisterAnime(CharaAnime.CycleBegin, new string[]{"CycleBegin"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.CycleMove, new string[]{"CycleMove"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.JumpThrough, new string[]{"JumpThrough"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.PaintNonBlush, new string[]{"paint_back"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Battledore, new string[]{"battledore"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.StrikeWithHammer, new string[]{"strikeWithHammer"});
        // The Facility_ values bind one body name per facility. Several share names: DAIRY shares
        // "facility00body" with HalloweenPan, SMOKING shares "smoked" with Smoked, ICECREAMMAKER
        // and CAKEOVEN share "ice", and BREADFACTORY and SCOOPFACTORY share "breadfactory_nyan".
        // In each case the tool entries decide what differs.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_BAKERY, new string[]{"bekary"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_DAIRY, new string[]{"facility00body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_FRYER, new string[]{"flyer"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_FRYERStart, new string[]{"flyerStart"});
        // Facility_SMOKING shares "smoked" with Smoked and gets the same hand and tail clips. The
        // fan is animated through a part named "SMOKING0" rather than Smoked's "smokedFan", with
        // the same clip "smokedFan".
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_SMOKING, new string[]{"smoked"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_GRILL, new string[]{"grill"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_BLENDER, new string[]{"mixer"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_POT, new string[]{"stewpan"});
        // Facility_ICECREAMMAKER and Facility_CAKEOVEN, and their Start variants, share names and
        // tool clips. The only difference is the part prefix: ICECREAMMAKER0/1 for the first,
        // CAKEOVEN0/1 for the second.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_ICECREAMMAKER, new string[]{"ice"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_ICECREAMMAKERStart, new string[]{"iceStart"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_KITCHEN, new string[]{"cookingbase"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_CAKEOVEN, new string[]{"ice"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_CAKEOVENStart, new string[]{"iceStart"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_TOFUFACTORY, new string[]{"tofu_main"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_STEAMER, new string[]{"destroy_steamer"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_HAMBURGERSHOP, new string[]{"humMain"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_PANCAKESHOP, new string[]{"pancake"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_SMOOTHIE, new string[]{"smoothie"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_FISHBAITFACTORY, new string[]{"lure"});
        // BREADFACTORY and SCOOPFACTORY share "breadfactory_nyan" and the clips
        // "breadfactory_right" and "breadfactory_left". BREADFACTORY puts those clips on the
        // HandFrontRight and HandFrontLeft parts, while SCOOPFACTORY puts them on SCOOPFACTORY0
        // and SCOOPFACTORY1 and adds SCOOPFACTORY2 and SCOOPFACTORY3.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_BREADFACTORY, new string[]{"breadfactory_nyan"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_BBQGRILL, new string[]{"bbqbase"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_SUSHISHOP, new string[]{"sushi"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_SANDWICHFACTORY, new string[]{"sandwich"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_ODENSTAND, new string[]{"oden"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_CHOCOLATEFACTORY, new string[]{"ChoclateFondueBody"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_FLORIST, new string[]{"floristMain"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_SCOOPFACTORY, new string[]{"breadfactory_nyan"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_JEWELRYSTUDIO, new string[]{"jewelry_studio"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_RYOTEI, new string[]{"Ryoutei"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_FLOURSHOP, new string[]{"Okonomiyaki"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_CANDYMAKER, new string[]{"CandyMakerBase"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_DONUTSHOP, new string[]{"donutshop_body"});
        // Facility_SOUPSHOP has its own body name, but its five tool entries match
        // Facility_DAIRY's exactly, including the "DAIRY1" part.
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_SOUPSHOP, new string[]{"soupshop_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_CREPESHOP, new string[]{"crepeshop_body"});
        CharacterAnimeManager._RegisterAnime(CharaAnime.Facility_RAMENSHOP, new string[]{"ramenshop_body"});
        // Tool entries start here. Each call gives an anime, the part name to drive, the clip to
        // play on it, and whether it applies to the Front view, the Back view or Both. Pair anime
        // take separate Front and Back calls, and single-name anime mostly take Both. The part and
        // clip names must match objects and clips of those exact names.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Wait, "HandFrontRight", "waitFrontHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Wait, "HandMask", "waitFrontHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        // ShopStop has a single name and gets only ToolAnimeType.Front entries: its own "shopstop"
        // hand and mask clips on the same two parts Wait uses.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ShopStop, "HandFrontRight", "shopstopHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ShopStop, "HandMask", "shopstopHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        // Wait's Back entries add a Tail part that its Front entries lack. Walk, EyeWalk,
        // HeartbrokenWalk and Heartbroken2 follow the same pattern of two front parts and three
        // back parts.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Wait, "HandFrontRight", "waitBackHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Wait, "HandMask", "waitBackHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Wait, "Tail", "waitBackTail", CharacterAnimeManager.ToolAnimeType.Back);
        // Walk's clips name the back side by a "back" prefix ("backwalkHandFront") rather than the
        // "Back" infix Wait uses ("waitBackHandFront").
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Walk, "HandFrontRight", "walkHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Walk, "HandMask", "walkHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Walk, "HandFrontRight", "backwalkHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Walk, "HandMask", "backwalkHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Walk, "Tail", "backwalkTail", CharacterAnimeManager.ToolAnimeType.Back);
        // EyeWalk's five entries repeat Walk's clips exactly, so only its front body name
        // "eyewalk" differs from Walk.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EyeWalk, "HandFrontRight", "walkHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EyeWalk, "HandMask", "walkHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EyeWalk, "HandFrontRight", "backwalkHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EyeWalk, "HandMask", "backwalkHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EyeWalk, "Tail", "backwalkTail", CharacterAnimeManager.ToolAnimeType.Back);
        // Run's Front side has three entries, adding a HandBackLeft part, and its Back side has
        // three entries with Tail.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Run, "HandFrontRight", "runFrontHand", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Run, "HandBackLeft", "runFrontHandBackFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Run, "HandMask", "runFrontHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Run, "HandFrontRight", "runBackHand", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Run, "HandMask", "runBackHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Run, "Tail", "runBackTail", CharacterAnimeManager.ToolAnimeType.Back);
        // Each Tumble front set animates five parts: both hands, the right leg, Head and Tail. The
        // back sets use HeadBack in place of Head and add a HandMask and a LegMask clip, so they
        // run to more than five entries.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "HandBackLeft", "tumbleFrontHandLeft_00", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "HandFrontRight", "tumbleFrontHandRight_00", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "LegFrontRight", "tumbleFrontLegRight_00", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "Head", "tumbleFrontHeadFront_00", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "Tail", "tumbleFrontTail_00", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "HandBackLeft", "tumbleFrontHandLeft_01", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "HandFrontRight", "tumbleFrontHandRight_01", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "LegFrontRight", "tumbleFrontLegRight_01", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "Head", "tumbleFrontHeadFront_01", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "Tail", "tumbleFrontTail_01", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "HandBackLeft", "tumbleFrontHandLeft_02", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "HandFrontRight", "tumbleFrontHandRight_02", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "LegFrontRight", "tumbleFrontLegRight_02", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "Head", "tumbleFrontHeadFront_02", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "Tail", "tumbleFrontTail_02", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "HandBackLeft", "tumbleBackHandLeft_00", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "HandFrontRight", "tumbleBackHandRight_00", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "LegFrontRight", "tumbleBackLegRight_00", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "HeadBack", "tumbleBackHeadFront_00", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "Tail", "tumbleBackTail_00", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble, "HandMask", "tumbleBack_HandBackMask_00", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "LegMask", "tumbleBackHeadMask_00", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "HandBackLeft", "tumbleBackHandLeft_01", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "HandFrontRight", "tumbleBackHandRight_01", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "LegFrontRight", "tumbleBackLegRight_01", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "HeadBack", "tumbleBackHeadFront_01", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "Tail", "tumbleBackTail_01", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble1, "HandMask", "tumbleBack_HandBackMask_01", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "LegMask", "tumbleBackHeadMask_01", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "HandBackLeft", "tumbleBackHandLeft_02", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "HandFrontRight", "tumbleBackHandRight_02", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "LegFrontRight", "tumbleBackLegRight_02", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "HeadBack", "tumbleBackHeadFront_02", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "Tail", "tumbleBackTail_02", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tumble2, "LegMask", "tumbleBackHeadMask_02", CharacterAnimeManager.ToolAnimeType.Back);
        // The sleep stages use Both for every entry, covering both front hands and legs plus a
        // HandMask. Sleeping and SleepingOpenEye animate only the left hand and leg plus the mask.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepBegin, "HandFrontLeft", "sleepHandLeftBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepBegin, "HandFrontRight", "sleepHandRightBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepBegin, "LegFrontLeft", "sleepLegLeftBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepBegin, "LegFrontRight", "sleepLegRightBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepBegin, "HandMask", "sleepBeginHandBackMask_01", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepEnd, "HandFrontLeft", "sleepHandLeftEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepEnd, "HandFrontRight", "sleepHandRightEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepEnd, "LegFrontLeft", "sleepLegLeftEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepEnd, "LegFrontRight", "sleepLegRightEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepEnd, "HandMask", "sleepEndHandBackMask_01", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairBegin, "HandFrontLeft", "sleepHandLeftChairBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairBegin, "HandFrontRight", "sleepHandRightChairBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairBegin, "LegFrontLeft", "sleepLegLeftChairBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairBegin, "LegFrontRight", "sleepLegRightChairBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairBegin, "HandMask", "sleepChairBeginHandBackMask_01", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairEnd, "HandFrontLeft", "sleepHandLeftChairEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairEnd, "HandFrontRight", "sleepHandRightChairEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairEnd, "LegFrontLeft", "sleepLegLeftChairEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairEnd, "LegFrontRight", "sleepLegRightChairEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepChairEnd, "HandMask", "sleepChairEndHandBackMask_01", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sleeping, "HandFrontLeft", "sleepingHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sleeping, "LegFrontLeft", "sleepingLegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sleeping, "HandMask", "sleepingHandBackMask_01", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepingOpenEye, "HandFrontLeft", "sleepingOpenEyeHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepingOpenEye, "LegFrontLeft", "sleepingOpenEyeLegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SleepingOpenEye, "HandMask", "sleepingOpenEyeHandBackMask_01", CharacterAnimeManager.ToolAnimeType.Both);
        // FarmCare animates the right hand and the mask with Both. Its right hand is also where
        // the accessory call at the end sends the right-hand accessory during "farmCare_01".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FarmCare, "HandFrontRight", "farmCareHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FarmCare, "HandMask", "farmCareHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        // The three watering values each animate the mask, the right hand and a "WateringCan"
        // part. A "Water" part is added later in the tool group with "water", "waterlong" or
        // "waterrepeat".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Watering, "HandMask", "wateringHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Watering, "HandFrontRight", "wateringHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Watering, "WateringCan", "wateringcan", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.WateringLong, "HandMask", "wateringlongHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.WateringLong, "HandFrontRight", "wateringlongHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.WateringLong, "WateringCan", "wateringcanlong", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.WateringRepeat, "HandMask", "wateringrepeatHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.WateringRepeat, "HandFrontRight", "wateringrepeatHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.WateringRepeat, "WateringCan", "wateringcanrepeat", CharacterAnimeManager.ToolAnimeType.Both);
        // Pickaxe and Kuwa use the "DestroyHandRight" and "DestroyHandLeft" parts rather than the
        // usual HandFront parts. The tool itself is a part named like its clip ("pickax" or
        // "kuwa").
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Pickaxe, "DestroyHandRight", "destroyHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Pickaxe, "DestroyHandLeft", "destroyHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Pickaxe, "pickax", "pickax", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kuwa, "kuwa", "kuwa", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kuwa, "DestroyHandRight", "destroyHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kuwa, "DestroyHandLeft", "destroyHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        // Kine animates both front hands and a "kine" part. Its body name "kine" and this part
        // share the same string.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kine, "HandFrontRight", "kine_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kine, "HandFrontLeft", "kine_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kine, "kine", "kine", CharacterAnimeManager.ToolAnimeType.Both);
        // HeartbrokenWalk's five entries are Walk's exact part and clip choices, split into Front
        // and Back the same way.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HeartbrokenWalk, "HandFrontRight", "walkHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HeartbrokenWalk, "HandMask", "walkHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HeartbrokenWalk, "HandFrontRight", "backwalkHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HeartbrokenWalk, "HandMask", "backwalkHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HeartbrokenWalk, "Tail", "backwalkTail", CharacterAnimeManager.ToolAnimeType.Back);
        // Hammer animates the right hand with "buildHand" and a "hamme" part.
        // Facility_JEWELRYSTUDIO later reuses the "hamme" part with its own "jewelry_hammer" clip.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Hammer, "HandFrontRight", "buildHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Hammer, "hamme", "hamme", CharacterAnimeManager.ToolAnimeType.Both);
        // Food drives three parts: "FoodHand", "Food" and "Rustling". "FoodHand" is also the part
        // that both hand accessories follow during "foodbase".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Food, "FoodHand", "foodhand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Food, "Food", "food", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Food, "Rustling", "rustling", CharacterAnimeManager.ToolAnimeType.Both);
        // Chop uses its own "ChopHandRight" and "ChopHandLeft" parts, a HandMask whose clip is
        // "chopHandLeftMask", and an "ax" part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Chop, "ChopHandRight", "chopHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Chop, "ChopHandLeft", "chopHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Chop, "HandMask", "chopHandLeftMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Chop, "ax", "ax", CharacterAnimeManager.ToolAnimeType.Both);
        // Glad drives five parts with Both: two hands, the mask and two legs. GladMute and
        // ReflectionGlad repeat these same five entries, and GladMute2's Front side does too.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Glad, "HandBackLeft", "gladHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Glad, "HandFrontRight", "gladHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Glad, "HandMask", "gladHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Glad, "LegBackLeft", "gladLegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Glad, "LegFrontRight", "gladLegRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute, "HandBackLeft", "gladHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute, "HandFrontRight", "gladHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute, "HandMask", "gladHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute, "LegBackLeft", "gladLegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute, "LegFrontRight", "gladLegRight", CharacterAnimeManager.ToolAnimeType.Both);
        // Surprise animates the left hand, right hand and right leg. SurpriseMute repeats these
        // three entries, so apart from the enum value the only difference between them here is
        // Surprise's sound entry.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Surprise, "HandFrontLeft", "surpriseHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Surprise, "HandFrontRight", "surpriseHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Surprise, "LegFrontRight", "surpriseLegRight", CharacterAnimeManager.ToolAnimeType.Both);
        // The three Jump values have different numbers of entries per side: Jump1 three Front and
        // three Back, Jump2 five Front and three Back, Jump3 two of each. Every Back side animates
        // Tail.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump1, "HandMask", "jumpFront01_HandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump1, "HandFrontRight", "jumpFront01_HandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump1, "HandBackLeft", "jumpFront01_HandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump1, "HandFrontRight", "jumpBack01_HandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump1, "HandBackLeft", "jumpBack01_HandLeft", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump1, "Tail", "jumpBack01_Tail", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump2, "HandMask", "jumpFront02_HandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump2, "HandBackLeft", "jumpFront02_HandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump2, "HandFrontRight", "jumpFront02_HandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump2, "LegBackLeft", "jumpFront02_LegLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump2, "LegFrontRight", "jumpFront02_LegRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump2, "HandFrontRight", "jumpBack02_HandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump2, "HandBackLeft", "jumpBack02_HandLeft", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump2, "Tail", "jumpBack02_Tail", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump3, "HandMask", "jumpFront03_HandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump3, "HandFrontRight", "jumpFront03_HandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump3, "HandFrontRight", "jumpBack03_HandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Jump3, "Tail", "jumpBack03_Tail", CharacterAnimeManager.ToolAnimeType.Back);
        // Sitdown animates three parts, while Situp and Sit animate two, with no HandMask. The
        // Sitdown2 and Situp2 entries below add back-side clips to these.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown, "HandMask", "sitdownHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown, "HandFrontRight", "sitdownHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown, "LegFrontRight", "sitdownLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp, "HandFrontRight", "situpHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp, "LegFrontRight", "situpLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit, "HandFrontRight", "sitHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit, "LegFrontRight", "sitLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        // Dive's Front entries follow the same five-part shape as Tumble's front, and its Back
        // entries use HeadBack and add HandMask and LegMask.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "HandBackLeft", "diveFront_HandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "HandFrontRight", "diveFront_HandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "LegFrontRight", "diveFront_LegRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "Head", "diveFront_HeadFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "Tail", "diveFront_Tail", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "HandBackLeft", "diveBack_HandLeft", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "HandFrontRight", "diveBack_HandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "LegFrontRight", "diveBack_LegRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "HeadBack", "diveBack_HeadFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "Tail", "diveBack_Tail", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "HandMask", "diveBack_HandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dive, "LegMask", "diveBack_BackHeadMask", CharacterAnimeManager.ToolAnimeType.Back);
        // Smoked drives Tail, the right hand and a "smokedFan" part. Facility_SMOKING reuses all
        // three clips but names the fan part "SMOKING0".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Smoked, "Tail", "smokedTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Smoked, "HandFrontRight", "smokedHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Smoked, "smokedFan", "smokedFan", CharacterAnimeManager.ToolAnimeType.Both);
        // Fishing uses two hand parts, "FishingHand" and "FishingHandR". Most fishing stages give
        // each part its own clip ending in "_HandL" or "_HandR", and FishingFailed also animates
        // two legs.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingStart, "FishingHand", "FishingStart_Hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingStart, "HandFrontLeft", "FishingStart_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Fishing, "FishingHand", "Fishing_HandL", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingFailed, "FishingHand", "FishingFailed_HandL", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingSuccess, "FishingHand", "FishingSuccess_Hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingSuccessWait, "FishingHand", "FishingSuccessWait_Hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingCatch, "FishingHand", "FishingCatch_HandL", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingCatch2, "FishingHand", "FishingCatch2_HandL", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingCatching, "FishingHand", "FishingCatching_HandL", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Fishing, "FishingHandR", "Fishing_HandR", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingFailed, "FishingHandR", "FishingFailed_HandR", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingFailed, "LegFrontLeft", "FishingFailed_LegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingFailed, "LegBackRight", "FishingFailed_LegBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingCatch, "FishingHandR", "FishingCatch_HandR", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingCatch2, "FishingHandR", "FishingCatch2_HandR", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingCatching, "FishingHandR", "FishingCatching_HandR", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishWait, "FishingHand", "fishWaitHandR", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishWait, "FishingHandR", "fishWaitHandL", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Crouch, "HandFrontRight", "crouch_Hand", CharacterAnimeManager.ToolAnimeType.Both);
        // Drum drives four parts: two "Bachi" parts named like their clips and two hands. The
        // hands pair HandFrontLeft with HandBackRight, a combination the DrumSet and
        // FastDrumNoTool entries also use.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Drum, "BachiLeft", "BachiLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Drum, "BachiRight", "BachiRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Drum, "HandFrontLeft", "drum_leftHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Drum, "HandBackRight", "drum_rightHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumNoTool, "HandFrontLeft", "drum_leftHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumNoTool, "HandBackRight", "drum_rightHand", CharacterAnimeManager.ToolAnimeType.Both);
        // RepairRod animates "FishingHand", "FishingHandR" and a "repairRod" part whose clip is
        // "repairPole". The two fishing hand parts are the targets of the "repair" accessory calls
        // at the end.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RepairRod, "FishingHand", "repairLeftHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RepairRod, "FishingHandR", "repairRightHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RepairRod, "repairRod", "repairPole", CharacterAnimeManager.ToolAnimeType.Both);
        // Heartbroken gets Wait's two front clips as Both entries, matching its single body name
        // "waitflont".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Heartbroken, "HandMask", "waitFrontHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Heartbroken, "HandFrontRight", "waitFrontHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        // HalfSitting animates the right hand and leg on the Front side, and only the tail on the
        // Back side, with the clip "halfSittingBackShippo".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HalfSitting, "HandFrontRight", "halfSittingFrontHandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HalfSitting, "LegFrontRight", "halfSittingFrontLegRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HalfSitting, "Tail", "halfSittingBackShippo", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Turn, "HandFrontRight", "turn_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FastTurn, "HandFrontRight", "turn_fast_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        // Sit2's Front side repeats Sit's two entries. Its Back side has four "sitback" entries:
        // hand, leg, Tail and HandMask.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit2, "HandFrontRight", "sitHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit2, "LegFrontRight", "sitLegFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit2, "HandFrontRight", "sitbackHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit2, "LegFrontRight", "sitbackLegFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit2, "Tail", "sitbackTail", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit2, "HandMask", "sitbackHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        // Sitdown2 has four Back entries with "sitdownback" clips and two Front entries that
        // repeat Sitdown's hand and leg clips.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown2, "HandMask", "sitdownbackHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown2, "LegFrontRight", "sitdownbackLegFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown2, "HandFrontRight", "sitdownbackHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown2, "Tail", "sitdownbackTail", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown2, "HandFrontRight", "sitdownHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sitdown2, "LegFrontRight", "sitdownLegFront", CharacterAnimeManager.ToolAnimeType.Front);
        // Situp2 has four Back entries with "situpback" clips and three Front entries.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp2, "HandMask", "situpbackHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp2, "LegFrontRight", "situpbackLegFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp2, "HandFrontRight", "situpbackHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp2, "Tail", "situpbackTail", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp2, "HandMask", "situpbackHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp2, "HandFrontRight", "situpHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Situp2, "LegFrontRight", "situpLegFront", CharacterAnimeManager.ToolAnimeType.Front);
        // GladMute2's Front side repeats Glad's five entries. Its Back side has four "glad_back_"
        // entries that add Tail and have no leg parts.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "HandBackLeft", "gladHandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "HandFrontRight", "gladHandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "HandMask", "gladHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "LegBackLeft", "gladLegLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "LegFrontRight", "gladLegRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "HandBackLeft", "glad_back_HandLeft", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "HandFrontRight", "glad_back_HandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "HandMask", "glad_back_Mask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladMute2, "Tail", "glad_back_Tail", CharacterAnimeManager.ToolAnimeType.Back);
        // Gathering registers each part twice, once for Front and once for Back with the same
        // clip, which works like a Both entry for these parts. It drives a "kumade" part, the
        // mask, the right leg and the right hand.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "kumade", "kumade", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "kumade", "kumade", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "HandMask", "sand_kumaHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "HandMask", "sand_kumaHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "LegFrontRight", "sand_kumaLegFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "LegFrontRight", "sand_kumaLegFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "HandFrontRight", "sand_te", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "HandFrontRight", "sand_te", CharacterAnimeManager.ToolAnimeType.Back);
        // GatheringFast, like Gathering, lists the same clip for Front and Back, but it animates
        // only the "kumade" part and the right hand, using "_fast" clips.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GatheringFast, "kumade", "kumade_fast", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GatheringFast, "kumade", "kumade_fast", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GatheringFast, "HandFrontRight", "sand_te_fast", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GatheringFast, "HandFrontRight", "sand_te_fast", CharacterAnimeManager.ToolAnimeType.Back);
        // HammerNoTool has only Hammer's hand entry, with no "hamme" part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HammerNoTool, "HandFrontRight", "buildHand", CharacterAnimeManager.ToolAnimeType.Both);
        // Kone animates the right hand and Tail, with clips named "kone" even though its body name
        // is "pickupAndPut".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kone, "HandFrontRight", "koneHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kone, "Tail", "koneTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Touch, "HandFrontRight", "touch_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Touch, "Tail", "touch_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FastDrumNoTool, "HandFrontLeft", "drum_leftHand_fast", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FastDrumNoTool, "HandBackRight", "drum_rightHand_fast", CharacterAnimeManager.ToolAnimeType.Both);
        // Dance and FastDance animate both front hands. The fast clips insert "_fast" after
        // "dance", as in "dance_fast_handback".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dance, "HandFrontLeft", "dance_handback", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Dance, "HandFrontRight", "dance_handfront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FastDance, "HandFrontLeft", "dance_fast_handback", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FastDance, "HandFrontRight", "dance_fast_handfront", CharacterAnimeManager.ToolAnimeType.Both);
        // Sing and Piano list the same clip for Front and Back on each part, which covers both
        // views in the same way as a Both entry.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sing, "HandFrontLeft", "singHandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sing, "HandFrontLeft", "singHandLeft", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sing, "HandFrontRight", "singHandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sing, "HandFrontRight", "singHandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Piano, "HandFrontRight", "pianoHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Piano, "HandFrontRight", "pianoHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Piano, "Tail", "pianoTail", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Piano, "Tail", "pianoTail", CharacterAnimeManager.ToolAnimeType.Back);
        // Heartbroken2's five entries repeat Wait's Front and Back entries exactly.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Heartbroken2, "HandMask", "waitFrontHandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Heartbroken2, "HandFrontRight", "waitFrontHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Heartbroken2, "HandMask", "waitBackHandBackMask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Heartbroken2, "HandFrontRight", "waitBackHandFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Heartbroken2, "Tail", "waitBackTail", CharacterAnimeManager.ToolAnimeType.Back);
        // DrumSet_HH is the only DrumSet value that also animates a leg ("LegFrontLeft"). The Fill
        // and Flam values add a "HandMask" part on top of the two sticks and two hands.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HH, "LegFrontLeft", "drumset_hh_legfront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HH, "DrumSetStickLeft", "drumset_hh_stl", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HH, "DrumSetStickRight", "drumset_hh_str", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HH, "HandFrontLeft", "drumset_hh_tel", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HH, "HandBackRight", "drumset_hh_ter", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HHSN, "DrumSetStickLeft", "drumset_hhsn_stl", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HHSN, "DrumSetStickRight", "drumset_hhsn_str", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HHSN, "HandFrontLeft", "drumset_hhsn_tel", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_HHSN, "HandBackRight", "drumset_hhsn_ter", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Move, "DrumSetStickLeft", "drumset_move_stl", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Move, "DrumSetStickRight", "drumset_move_str", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Move, "HandFrontLeft", "drumset_move_tel", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Move, "HandBackRight", "drumset_move_ter", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Fill, "HandMask", "drumset_Fill_Mask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Fill, "DrumSetStickRight", "drumset_Fill_str", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Fill, "HandFrontLeft", "drumset_Fill_tel", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Fill, "HandBackRight", "drumset_Fill_ter", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Fill, "DrumSetStickLeft", "drumset_Fill_stl", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Flam, "HandMask", "drumset_Flam_Mask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Flam, "DrumSetStickRight", "drumset_Flam_str", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Flam, "HandFrontLeft", "drumset_Flam_tel", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Flam, "HandBackRight", "drumset_Flam_ter", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Flam, "DrumSetStickLeft", "drumset_Flam_stl", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SurpriseMute, "HandFrontLeft", "surpriseHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SurpriseMute, "HandFrontRight", "surpriseHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SurpriseMute, "LegFrontRight", "surpriseLegRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Pause, "DrumSetStickLeft", "drumset_Pause_stl", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Pause, "DrumSetStickRight", "drumset_Pause_str", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Pause, "HandFrontLeft", "drumset_Pause_tel", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DrumSet_Pause, "HandBackRight", "drumset_Pause_ter", CharacterAnimeManager.ToolAnimeType.Both);
        // SitFront animates two legs and the left hand. SitBack animates a "Body" part and Tail,
        // and is one of the few places a Body part is driven.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitFront, "LegFrontLeft", "sit_front_leg_left", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitFront, "LegFrontRight", "sit_front_leg_right", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitFront, "HandFrontLeft", "sit_frontBodyHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitBack, "Body", "sit_back_body", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitBack, "Tail", "sit_back_tail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide, "HandFrontRight", "sit_side_hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide, "LegFrontRight", "sit_side_leg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide, "LegBackLeft", "sit_side_leg_back", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide, "Tail", "sit_side_tail", CharacterAnimeManager.ToolAnimeType.Both);
        // Sit3's Front entries repeat SitFront's three, and its Back entries repeat SitBack's two.
        // This matches its body pair of "sit_front" and "sit_back".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit3, "LegFrontLeft", "sit_front_leg_left", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit3, "LegFrontRight", "sit_front_leg_right", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit3, "HandFrontLeft", "sit_frontBodyHandFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit3, "Body", "sit_back_body", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Sit3, "Tail", "sit_back_tail", CharacterAnimeManager.ToolAnimeType.Back);
        // HalloweenPan's four hand entries match Facility_DAIRY's and Facility_SOUPSHOP's. Its
        // tool is added later as a "HALLOWEENPANROD" part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HalloweenPan, "HandFrontLeft", "facility00hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HalloweenPan, "HandBackLeft", "facility00HandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HalloweenPan, "HandMask", "facility00handBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HalloweenPan, "HandFrontRight", "facility00HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        // PickaxeNoSE's tool entries match Pickaxe's: the two Destroy hands and "pickax".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.PickaxeNoSE, "DestroyHandRight", "destroyHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.PickaxeNoSE, "DestroyHandLeft", "destroyHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.PickaxeNoSE, "pickax", "pickax", CharacterAnimeManager.ToolAnimeType.Both);
        // SitSide_ShakeHand uses "_shake" versions of SitSide's four clips on the same four parts.
        // The "WithoutTail" values that follow drop the Tail entry and keep the rest.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_ShakeHand, "HandFrontRight", "sit_side_hand_shake", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_ShakeHand, "LegBackLeft", "sit_side_leg_back_shake", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_ShakeHand, "LegFrontRight", "sit_side_leg_shake", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_ShakeHand, "Tail", "sit_side_tail_shake", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_WithoutTail, "HandFrontRight", "sit_side_hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_WithoutTail, "LegFrontRight", "sit_side_leg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_WithoutTail, "LegBackLeft", "sit_side_leg_back", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_ShakeHandWithoutTail, "HandFrontRight", "sit_side_hand_shake", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_ShakeHandWithoutTail, "LegFrontRight", "sit_side_leg_shake", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitSide_ShakeHandWithoutTail, "LegBackLeft", "sit_side_leg_back_shake", CharacterAnimeManager.ToolAnimeType.Both);
        // Tamaire animates the right leg, the mask, both front hands and a "TamaireTama" part. The
        // "tel" and "ter" suffixes on the hand clips match HandFrontLeft and HandFrontRight.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tamaire, "LegFrontRight", "tamaire_legfront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tamaire, "HandMask", "tamaire_mask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tamaire, "HandFrontLeft", "tamaire_tel", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tamaire, "HandFrontRight", "tamaire_ter", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Tamaire, "TamaireTama", "tamaire_tm", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladPose, "HandBackLeft", "glad_pose_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladPose, "HandFrontRight", "glad_pose_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladPose, "HandMask", "glad_pose_HandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladPose, "LegBackLeft", "glad_pose_LegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GladPose, "LegFrontRight", "glad_pose_LegRight", CharacterAnimeManager.ToolAnimeType.Both);
        // SwingDownArms animates two hands and the mask on the Front side, and adds Tail on the
        // Back side. KeepSwingUpArms follows the same layout.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingDownArms, "HandBackLeft", "swingDownArmFront_HandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingDownArms, "HandFrontRight", "swingDownArmFront_HandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingDownArms, "HandMask", "swingDownArmFront_HandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingDownArms, "HandBackLeft", "swingDownArmBack_HandLeft", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingDownArms, "HandFrontRight", "swingDownArmBack_HandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingDownArms, "HandMask", "swingDownArmBack_Mask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingDownArms, "Tail", "swingDownArmBack_Tail", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.KeepSwingUpArms, "HandBackLeft", "KeepSwingUpArmsFront_HandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.KeepSwingUpArms, "HandFrontRight", "KeepSwingUpArmsFront_HandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.KeepSwingUpArms, "HandMask", "KeepSwingUpArmsFront_HandBackMask", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.KeepSwingUpArms, "HandBackLeft", "KeepSwingUpArmsBack_HandLeft", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.KeepSwingUpArms, "HandFrontRight", "KeepSwingUpArmsBack_HandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.KeepSwingUpArms, "HandMask", "KeepSwingUpArmsBack_Mask", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.KeepSwingUpArms, "Tail", "KeepSwingUpArmsBack_Tail", CharacterAnimeManager.ToolAnimeType.Back);
        // The "tel" and "ter" suffixes in the tea clips go with HandFrontLeft and HandFrontRight
        // throughout. TeaPourMiddle is the only tea stage without a HandMask entry.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TeaPourBegin, "HandFrontRight", "tea_pour_ter_begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TeaPourBegin, "HandFrontLeft", "tea_pour_tel_begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TeaPourBegin, "HandMask", "tea_mask_body_begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TeaPourMiddle, "HandFrontRight", "tea_pour_ter_middle", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TeaPourMiddle, "HandFrontLeft", "tea_pour_tel_middle", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TeaPourEnd, "HandFrontRight", "tea_pour_ter_end", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TeaPourEnd, "HandFrontLeft", "tea_pour_tel_end", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TeaPourEnd, "HandMask", "tea_mask_body_end", CharacterAnimeManager.ToolAnimeType.Both);
        // SigPose animates the right hand, the back-left hand and the mask. SigPoseReserve
        // animates only the two hands, and the Reflection copies of both keep the same split.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SigPose, "HandFrontRight", "sig_pose_front", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SigPose, "HandBackLeft", "sig_pose_back", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SigPose, "HandMask", "sig_pose_mask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SigPoseReserve, "HandFrontRight", "sig_pose_reserve_front", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SigPoseReserve, "HandBackLeft", "sig_pose_reserve_back", CharacterAnimeManager.ToolAnimeType.Both);
        // SitShake animates both hands and the mask with "tea_shake" clips.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitShake, "HandFrontLeft", "tea_shake_tel", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitShake, "HandFrontRight", "tea_shake_ter", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SitShake, "HandMask", "tea_shake_mask", CharacterAnimeManager.ToolAnimeType.Both);
        // Paint animates a brush part, the right hand and Tail. PaintNonBlush, further down,
        // repeats the hand and tail entries only.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Paint, "PaintBrush", "paint_back_brush", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Paint, "HandFrontRight", "paint_back_hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Paint, "Tail", "paint_back_tail", CharacterAnimeManager.ToolAnimeType.Both);
        // Each eat stage animates the right hand and mask, and Begin and Middle add the left hand.
        // End and Wait leave the left hand out.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatBegin, "HandFrontRight", "eat_ter_front_begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatBegin, "HandFrontLeft", "eat_tel_front_begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatBegin, "HandMask", "eat_mask_front_begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatEnd, "HandFrontRight", "eat_ter_front_end", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatEnd, "HandMask", "eat_mask_front_end", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatMiddle, "HandFrontRight", "eat_ter_front_middle", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatMiddle, "HandFrontLeft", "eat_tel_front_middle", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatMiddle, "HandMask", "eat_mask_front_middle", CharacterAnimeManager.ToolAnimeType.Both);
        // CustomerEatMiddle repeats EatMiddle's three parts with "customer_" clips and adds a
        // "FacilityFood1" part whose clip has the same name.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CustomerEatMiddle, "HandFrontRight", "customer_eat_ter_front_middle", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CustomerEatMiddle, "HandFrontLeft", "customer_eat_tel_front_middle", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CustomerEatMiddle, "HandMask", "customer_eat_mask_front_middle", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CustomerEatMiddle, "FacilityFood1", "FacilityFood1", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatWait, "HandFrontRight", "eat_ter_front_wait", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatWait, "HandMask", "eat_mask_front_wait", CharacterAnimeManager.ToolAnimeType.Both);
        // EatFood's clips end in "NonLoop", matching its body name "bbqbaseNonLoop". EatFoodWait
        // drives only the right hand.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatFood, "HandFrontRight", "bbqteNonLoop", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatFood, "Head", "bbqmeNonLoop", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.EatFoodWait, "HandFrontRight", "bbqteWait", CharacterAnimeManager.ToolAnimeType.Both);
        // Ride animates both front hands with "ride_hand" clips.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Ride, "HandFrontLeft", "ride_hand_left", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Ride, "HandFrontRight", "ride_hand_right", CharacterAnimeManager.ToolAnimeType.Both);
        // Lay animates four Front parts, including Head, and five Back parts, including HeadBack,
        // Tail and a HandMask whose clip is "layBack_HeadMask".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "HandBackLeft", "lay_HandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "HandFrontRight", "lay_HandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "LegFrontRight", "lay_LegRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "Head", "lay_HeadFront", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "HandFrontRight", "layBack_HandRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "LegFrontRight", "layBack_LegRight", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "HeadBack", "layBack_HeadFront", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "Tail", "layBack_Tail", CharacterAnimeManager.ToolAnimeType.Back);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lay, "HandMask", "layBack_HeadMask", CharacterAnimeManager.ToolAnimeType.Back);
        // Rickshaw and Standby_Rickshaw each animate the right hand, the right leg and the mask.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Rickshaw, "HandFrontRight", "rickshaw_handbackfront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Rickshaw, "LegFrontRight", "rickshaw_legfront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Rickshaw, "HandMask", "rickshaw_handbackmask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Standby_Rickshaw, "HandFrontRight", "standby_rickshaw_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Standby_Rickshaw, "LegFrontRight", "standby_rickshaw_LegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Standby_Rickshaw, "HandMask", "standby_rickshaw_HandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        // LieProne's four entries are all Front, in the same hand, leg and Head layout as Lay's
        // front.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.LieProne, "HandBackLeft", "lieprone_HandLeft", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.LieProne, "HandFrontRight", "lieprone_HandRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.LieProne, "LegFrontRight", "lieprone_LegRight", CharacterAnimeManager.ToolAnimeType.Front);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.LieProne, "Head", "lieprone_HeadFront", CharacterAnimeManager.ToolAnimeType.Front);
        // Pickup and Put each animate the right hand and Tail with clips named after them.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Pickup, "HandFrontRight", "pickup_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Pickup, "Tail", "pickup_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Put, "HandFrontRight", "put_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Put, "Tail", "put_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        // CrawlFront animates the hand, Head and leg, while CrawlBack animates the hand, Tail and
        // leg.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CrawlFront, "HandFrontRight", "crawlFrontHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CrawlFront, "Head", "crawlFrontHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CrawlFront, "LegFrontRight", "crawlFrontLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CrawlBack, "HandFrontRight", "crawlBackHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CrawlBack, "Tail", "crawlBackTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CrawlBack, "LegFrontRight", "crawlBackLeg", CharacterAnimeManager.ToolAnimeType.Both);
        // RopeClimbing animates Body, the back-right hand, the back-right leg and Tail. It is the
        // only anime here that uses LegBackRight together with HandBackRight.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RopeClimbing, "Body", "ropeClimbingBody", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RopeClimbing, "HandBackRight", "ropeClimbingHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RopeClimbing, "LegBackRight", "ropeClimbingLegBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RopeClimbing, "Tail", "ropeClimbingTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.JumpWithScoop3, "TruckScoop", "truck_Scoop", CharacterAnimeManager.ToolAnimeType.Both);
        // The Reflection tool entries are all Both and copy one side of the base anime.
        // ReflectionWaitFront takes Wait's two Front entries, and ReflectionWaitBack takes Wait's
        // three Back entries, Tail included.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWaitFront, "HandFrontRight", "waitFrontHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWaitFront, "HandMask", "waitFrontHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWaitBack, "HandFrontRight", "waitBackHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWaitBack, "HandMask", "waitBackHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWaitBack, "Tail", "waitBackTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWalkFront, "HandFrontRight", "walkHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWalkFront, "HandMask", "walkHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWalkBack, "HandFrontRight", "backwalkHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWalkBack, "HandMask", "backwalkHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWalkBack, "Tail", "backwalkTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionGlad, "HandBackLeft", "gladHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionGlad, "HandFrontRight", "gladHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionGlad, "HandMask", "gladHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionGlad, "LegBackLeft", "gladLegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionGlad, "LegFrontRight", "gladLegRight", CharacterAnimeManager.ToolAnimeType.Both);
        // ReflectionSleepBegin and ReflectionSleepEnd repeat the four hand and leg entries of
        // SleepBegin and SleepEnd without their HandMask entries. ReflectionSleeping does the same
        // for Sleeping.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepBegin, "HandFrontLeft", "sleepHandLeftBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepBegin, "HandFrontRight", "sleepHandRightBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepBegin, "LegFrontLeft", "sleepLegLeftBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepBegin, "LegFrontRight", "sleepLegRightBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepEnd, "HandFrontLeft", "sleepHandLeftEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepEnd, "HandFrontRight", "sleepHandRightEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepEnd, "LegFrontLeft", "sleepLegLeftEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepEnd, "LegFrontRight", "sleepLegRightEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleeping, "HandFrontLeft", "sleepingHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleeping, "LegFrontLeft", "sleepingLegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSigPose, "HandFrontRight", "sig_pose_front", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSigPose, "HandBackLeft", "sig_pose_back", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSigPose, "HandMask", "sig_pose_mask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSigPoseReserve, "HandFrontRight", "sig_pose_reserve_front", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSigPoseReserve, "HandBackLeft", "sig_pose_reserve_back", CharacterAnimeManager.ToolAnimeType.Both);
        // Each Reflection jump value repeats the Front or Back entries of the matching Jump value,
        // so Front values have no Tail and Back values do.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront1, "HandMask", "jumpFront01_HandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront1, "HandFrontRight", "jumpFront01_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront1, "HandBackLeft", "jumpFront01_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack1, "HandFrontRight", "jumpBack01_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack1, "HandBackLeft", "jumpBack01_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack1, "Tail", "jumpBack01_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront2, "HandMask", "jumpFront02_HandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront2, "HandBackLeft", "jumpFront02_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront2, "HandFrontRight", "jumpFront02_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront2, "LegBackLeft", "jumpFront02_LegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront2, "LegFrontRight", "jumpFront02_LegRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack2, "HandFrontRight", "jumpBack02_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack2, "HandBackLeft", "jumpBack02_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack2, "Tail", "jumpBack02_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront3, "HandMask", "jumpFront03_HandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront3, "HandFrontRight", "jumpFront03_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack3, "HandFrontRight", "jumpBack03_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack3, "Tail", "jumpBack03_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        // ReflectionHalfSittingBack repeats HalfSitting's single Back entry, the Tail clip
        // "halfSittingBackShippo", as a Both entry.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionHalfSittingBack, "Tail", "halfSittingBackShippo", CharacterAnimeManager.ToolAnimeType.Both);
        // Only the Nyanko Funassyi values get tool entries. Each animates some mix of the right
        // hand, left or back hand, right leg and Head.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiJumpNyanko, "HandFrontRight", "FunassyiJumpNyankoFrontHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiJumpNyanko, "LegFrontRight", "FunassyiJumpNyankoFrontLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiJumpNyanko, "Head", "FunassyiJumpNyankoHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiPoseNyanko, "HandFrontRight", "FunassyiPoseNyankoFrontHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiPoseNyanko, "HandFrontLeft", "FunassyiPoseNyankoBackHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiPoseNyanko, "LegFrontRight", "FunassyiPoseNyankoFrontLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiHeadBangingNyanko, "HandBackLeft", "FunassyiHeadbangingNyankoBackHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiHeadBangingNyanko, "HandFrontRight", "FunassyiHeadbangingNyankoFrontHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiHeadBangingNyanko, "LegFrontRight", "FunassyiHeadbangingNyankoFrontLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiHeadBangingNyanko, "Head", "FunassyiHeadbangingNyankoHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiJumpNyankoSequence, "HandFrontRight", "FunassyiJumpNyankoFrontHandSequence", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FunassyiJumpNyankoSequence, "Head", "FunassyiJumpNyankoHeadSequence", CharacterAnimeManager.ToolAnimeType.Both);
        // BrideBow animates the right hand, the left front hand (with clip "BrideBow_HandBack")
        // and the right leg.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.BrideBow, "HandFrontRight", "BrideBow_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.BrideBow, "HandFrontLeft", "BrideBow_HandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.BrideBow, "LegFrontRight", "BrideBow_LegFront", CharacterAnimeManager.ToolAnimeType.Both);
        // CatPlay animates the mask, the right hand and the left leg.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CatPlay, "HandMask", "catPlayHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CatPlay, "HandFrontRight", "catPlayHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CatPlay, "LegFrontLeft", "catPlayLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        // RainCoat animates the mask, both hands, the right leg and two umbrella parts,
        // "RAINCOAT0" and "RAINCOAT1", each with its own clip.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RainCoat, "HandMask", "raincortHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RainCoat, "HandFrontRight", "raincortHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RainCoat, "LegFrontRight", "raincortLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RainCoat, "RAINCOAT0", "raincortUmbrellaColor", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RainCoat, "RAINCOAT1", "raincortUmbrellaWhite", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RainCoat, "HandFrontLeft", "raincortHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        // Orihiko registers the Head part twice, with "orihikoKira" and then "orihikoStar". The
        // table's List value type leaves room for more than one entry per part. Its right hand
        // takes "orihikoHandBack" and its left hand "orihikoHandFront".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Orihiko, "HandFrontRight", "orihikoHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Orihiko, "HandMask", "orihikoHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Orihiko, "HandFrontLeft", "orihikoHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Orihiko, "Head", "orihikoKira", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Orihiko, "LegFrontRight", "orihikoLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Orihiko, "Head", "orihikoStar", CharacterAnimeManager.ToolAnimeType.Both);
        // FishingWait has a single entry that reuses Wait's front hand clip.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.FishingWait, "HandFrontRight", "waitFrontHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        // The GachaMuk entries animate arms, Head and legs. The pose's leg clip is spelled
        // "GachamukuRegFront", and it must stay spelled that way to match the clip.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukPose, "HandFrontLeft", "GachamukuArmBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukPose, "HandFrontRight", "GachamukuArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukPose, "Head", "GachamukuHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukPose, "LegFrontRight", "GachamukuRegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukCossack, "HandFrontLeft", "CossackArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukCossack, "Head", "CossackHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukCossack, "LegFrontLeft", "CossackLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukHandclap, "HandFrontLeft", "HandclapArmBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukHandclap, "HandFrontRight", "HandclapArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GachaMukHandclap, "LegFrontRight", "HandclapLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        // Balloon animates both front hands.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Balloon, "HandFrontRight", "balloonHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Balloon, "HandFrontLeft", "balloonHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        // HipDance animates the left hand, Head, the left leg and Tail.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HipDance, "HandFrontLeft", "HipDanceArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HipDance, "Head", "HipDanceHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HipDance, "LegFrontLeft", "HipDanceLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HipDance, "Tail", "HipDanceTail", CharacterAnimeManager.ToolAnimeType.Both);
        // The swim stages animate the left hand, Head and the left leg. SwimLoop leaves out the
        // leg but adds a "WATER" part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimStart, "HandFrontLeft", "SwimStartArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimStart, "Head", "SwimStartHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimStart, "LegFrontLeft", "SwimStartLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimLoop, "HandFrontLeft", "SwimLoopArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimLoop, "WATER", "SwimLoopWater", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimLoop, "Head", "SwimLoopHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimEnd, "HandFrontLeft", "SwimEndArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimEnd, "LegFrontLeft", "SwimEndLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwimEnd, "Head", "SwimEndHead", CharacterAnimeManager.ToolAnimeType.Both);
        // LegSwing animates the left hand and left leg.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.LegSwing, "HandFrontLeft", "LegSwingArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.LegSwing, "LegFrontLeft", "LegSwingLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        // The Splash stages each animate a hand, Head, a leg and a safety bar part. SplashEnd
        // instead animates the mask, hand, leg, Tail and a "SPLASH_BAR_END" bar.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Splash, "HandFrontLeft", "SplashHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Splash, "Head", "SplashHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Splash, "LegFrontLeft", "SplashLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Splash, "SPLASH_BAR", "SplashSafetyBar", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScared, "HandFrontLeft", "SplashScaredHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScared, "Head", "SplashScaredHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScared, "LegFrontLeft", "SplashScaredLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScared, "SPLASH_BAR", "SplashScaredSafetyBar", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashEnd, "HandMask", "SplashEndHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashEnd, "HandFrontLeft", "SplashEndHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashEnd, "LegFrontLeft", "SplashEndLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashEnd, "Tail", "SplashEndTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashEnd, "SPLASH_BAR_END", "SplashEndSafetyBar", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashBegin, "HandFrontLeft", "SplashBeginHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashBegin, "Head", "SplashBeginHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashBegin, "LegFrontLeft", "SplashBeginLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashBegin, "SPLASH_BAR", "SplashBeginSafetyBar", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashMiddle, "HandFrontLeft", "SplashMiddleHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashMiddle, "Head", "SplashMiddleHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashMiddle, "LegFrontLeft", "SplashMiddleLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashMiddle, "SPLASH_BAR", "SplashMiddleSafetyBar", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScaredBegin, "HandFrontLeft", "SplashScaredBeginHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScaredBegin, "Head", "SplashScaredBeginHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScaredBegin, "LegFrontLeft", "SplashScaredBeginLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScaredBegin, "SPLASH_BAR", "SplashScaredBeginSafetyBar", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScaredMiddle, "HandFrontLeft", "SplashScaredMiddleHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScaredMiddle, "Head", "SplashScaredMiddleHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScaredMiddle, "LegFrontLeft", "SplashScaredMiddleLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SplashScaredMiddle, "SPLASH_BAR", "SplashScaredMiddleSafetyBar", CharacterAnimeManager.ToolAnimeType.Both);
        // Hula animates both front hands and the right leg. The left hand takes "HulaBackHand" and
        // the right hand "HulaFrontHand".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Hula, "HandFrontLeft", "HulaBackHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Hula, "HandFrontRight", "HulaFrontHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Hula, "LegFrontRight", "HulaFrontLeg", CharacterAnimeManager.ToolAnimeType.Both);
        // Each roller coaster stage animates its own set of parts, and the Scared stages add Head.
        // The clip names state the part they drive, as in "RollerCoasterMiddle_LegFrontLeft".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterBegin, "HandFrontLeft", "RollerCoasterBegin_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterBegin, "LegFrontRight", "RollerCoasterBegin_LegFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterMiddle, "LegFrontLeft", "RollerCoasterMiddle_LegFrontLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterMiddle, "LegFrontRight", "RollerCoasterMiddle_LegFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterEnd, "HandFrontRight", "RollerCoasterEnd_HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterEnd, "LegFrontRight", "RollerCoasterEnd_LegFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterEnd, "Tail", "RollerCoasterEnd_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredBegin, "HandFrontLeft", "RollerCoasterScaredBegin_HandFrontLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredBegin, "LegFrontRight", "RollerCoasterScaredBegin_LegFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredBegin, "Head", "RollerCoasterScaredBegin_Head", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredMiddle, "HandFrontLeft", "RollerCoasterScaredMiddle_HandFrontLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredMiddle, "HandFrontRight", "RollerCoasterScaredMiddle_HandFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredMiddle, "LegFrontLeft", "RollerCoasterScaredMiddle_LegFrontLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredMiddle, "LegFrontRight", "RollerCoasterScaredMiddle_LegFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredMiddle, "Head", "RollerCoasterScaredMiddle_Head", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredEnd, "HandFrontRight", "RollerCoasterScaredEnd_HandFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredEnd, "LegFrontRight", "RollerCoasterScaredEnd_LegFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredEnd, "Tail", "RollerCoasterScaredEnd_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RollerCoasterScaredEnd, "Head", "RollerCoasterScaredEnd_Head", CharacterAnimeManager.ToolAnimeType.Both);
        // The two Yukata values give the same six parts the same clips, except that the
        // "YUKATA_FAN_PIC" part takes "YukataFanPicA" for YukataGoldFish and "YukataFanPicB" for
        // YukataFireWork.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataGoldFish, "YUKATA_FAN_COLOR", "YukataFanColor", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataGoldFish, "YUKATA_FAN_PIC", "YukataFanPicA", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataGoldFish, "HandBackRight", "YukataHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataGoldFish, "HandMask", "YukataHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataGoldFish, "HandFrontRight", "YukataHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataGoldFish, "LegFrontLeft", "YukataLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataFireWork, "YUKATA_FAN_COLOR", "YukataFanColor", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataFireWork, "YUKATA_FAN_PIC", "YukataFanPicB", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataFireWork, "HandBackRight", "YukataHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataFireWork, "HandMask", "YukataHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataFireWork, "HandFrontRight", "YukataHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.YukataFireWork, "LegFrontLeft", "YukataLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        // Lottery animates the right hand, the right leg and Tail.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lottery, "HandFrontRight", "LotteryHandFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lottery, "LegFrontRight", "LotteryLegFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Lottery, "Tail", "LotteryTail", CharacterAnimeManager.ToolAnimeType.Both);
        // Mikoshi, MikoshiBegin and MikoshiEnd each animate the right hand and right leg, with
        // "Pre" and "PreEnd" clip suffixes for the begin and end stages.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Mikoshi, "HandFrontRight", "MikoshiHandFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Mikoshi, "LegFrontRight", "MikoshiLegFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        // Scooping reuses the "kumade" part that Gathering drives, but plays "Scooping_Poi" on it.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Scooping, "HandFrontRight", "Scooping_Hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Scooping, "kumade", "Scooping_Poi", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.MikoshiBegin, "HandFrontRight", "MikoshiHandFrontRightPre", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.MikoshiBegin, "LegFrontRight", "MikoshiLegFrontRightPre", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.MikoshiEnd, "HandFrontRight", "MikoshiHandFrontRightPreEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.MikoshiEnd, "LegFrontRight", "MikoshiLegFrontRightPreEnd", CharacterAnimeManager.ToolAnimeType.Both);
        // DestroyNoTool animates both front hands with no tool part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DestroyNoTool, "HandFrontRight", "DestroyNoTool_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.DestroyNoTool, "HandFrontLeft", "DestroyNoTool_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        // Witch animates the left hand, the mask, the left leg and a "WITCH_OPTION" part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Witch, "HandFrontLeft", "WitchHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Witch, "HandMask", "WitchHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Witch, "LegFrontLeft", "WitchLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Witch, "WITCH_OPTION", "WitchOption", CharacterAnimeManager.ToolAnimeType.Both);
        // BBQPotate drives three numbered "BBQGRILL" parts and the mask. Facility_BBQGRILL drives
        // the same parts with the same clips, except "bbqbq" in place of "bbqpotate" on BBQGRILL2.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.BBQPotate, "BBQGRILL0", "bbqte", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.BBQPotate, "BBQGRILL1", "bbqme", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.BBQPotate, "BBQGRILL2", "bbqpotate", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.BBQPotate, "HandMask", "bbqhandbackmask", CharacterAnimeManager.ToolAnimeType.Both);
        // CycleBegin and CycleMove drive "BlenderLegRight", the same leg part that
        // Facility_BLENDER animates.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CycleBegin, "BlenderLegRight", "CycleBeginFoot", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CycleBegin, "HandFrontLeft", "CycleBeginHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CycleMove, "BlenderLegRight", "mixerFoot", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.CycleMove, "HandFrontLeft", "mixerHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        // JumpThrough animates both front hands, the right leg and Head.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.JumpThrough, "HandFrontLeft", "JumpThrough_HandFrontLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.JumpThrough, "HandFrontRight", "JumpThrough_HandFrontRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.JumpThrough, "LegFrontRight", "JumpThrough_LegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.JumpThrough, "Head", "JumpThrough_Head", CharacterAnimeManager.ToolAnimeType.Both);
        // PaintNonBlush repeats Paint's hand and tail clips on the same parts and has no brush
        // entry.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.PaintNonBlush, "HandFrontRight", "paint_back_hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.PaintNonBlush, "Tail", "paint_back_tail", CharacterAnimeManager.ToolAnimeType.Both);
        // Battledore drives the "WateringCan" part with the clip "battledoreBoard". The part name
        // is shared with the watering anime, but the clip differs.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Battledore, "HandMask", "battledoreHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Battledore, "HandFrontRight", "battledoreHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Battledore, "WateringCan", "battledoreBoard", CharacterAnimeManager.ToolAnimeType.Both);
        // StrikeWithHammer animates both hands, the mask and a "Dharma_Hammer" part named like its
        // clip.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.StrikeWithHammer, "HandFrontRight", "strikeWithHammer_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.StrikeWithHammer, "HandFrontLeft", "strikeWithHammer_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.StrikeWithHammer, "HandMask", "strikeWithHammer_HandLeftMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.StrikeWithHammer, "Dharma_Hammer", "Dharma_Hammer", CharacterAnimeManager.ToolAnimeType.Both);
        // The facility tool entries mix ordinary body parts with numbered facility parts such as
        // "BAKERY0". The numbered parts keep the facility's name plus an index, and the index
        // sequence need not start at 0 (KITCHEN starts at 2, RYOTEI at 1).
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BAKERY, "HandFrontRight", "bekaryHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BAKERY, "Tail", "bekaryTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BAKERY, "BAKERY0", "bekaryPeel", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_DAIRY drives four hand parts and a "DAIRY1" spatula part. Facility_SOUPSHOP
        // later repeats all five entries, "DAIRY1" included.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DAIRY, "HandFrontLeft", "facility00hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DAIRY, "HandBackLeft", "facility00HandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DAIRY, "HandMask", "facility00handBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DAIRY, "HandFrontRight", "facility00HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DAIRY, "DAIRY1", "facility00spatula", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_FRYER animates both hands and the "FRYER0" net. The Start stage animates
        // "FRYER0" and the left hand with "Start" clips.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FRYER, "HandFrontRight", "flyerHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FRYER, "HandFrontLeft", "flyerHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FRYER, "FRYER0", "flyerNet", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FRYERStart, "FRYER0", "flyerNetStart", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FRYERStart, "HandFrontLeft", "flyerStartHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SMOKING, "HandFrontRight", "smokedHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SMOKING, "Tail", "smokedTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SMOKING, "SMOKING0", "smokedFan", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_GRILL animates the left hand, the mask and "GRILL0". A "GRILL1" entry whose
        // clip is also "grillhand" is added later in the tool group.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_GRILL, "HandFrontLeft", "grillhand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_GRILL, "HandMask", "grillhandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_GRILL, "GRILL0", "spatula", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_BLENDER plays "mixerFoot" on both "BlenderLegRight" and "BLENDER0", and
        // "mixerPedal" on "BLENDER1".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BLENDER, "BlenderLegRight", "mixerFoot", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BLENDER, "HandFrontLeft", "mixerHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BLENDER, "BLENDER0", "mixerFoot", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BLENDER, "BLENDER1", "mixerPedal", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_POT animates the mask, the left hand, Tail and a "POT0" part with the clip
        // "wood".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_POT, "HandMask", "stewpanHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_POT, "HandFrontLeft", "stewpanHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_POT, "Tail", "stewpanTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_POT, "POT0", "wood", CharacterAnimeManager.ToolAnimeType.Both);
        // The ice cream maker's "ICECREAMMAKER1" part plays "icehand", a hand clip on a numbered
        // part. Its Start stage also drives "HandFrontRightStart", a part name used only here and
        // in the cake oven Start entries.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ICECREAMMAKER, "ICECREAMMAKER0", "bowl", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ICECREAMMAKER, "ICECREAMMAKER1", "icehand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ICECREAMMAKER, "HandMask", "icehandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ICECREAMMAKERStart, "ICECREAMMAKER0", "bowlStart", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ICECREAMMAKERStart, "HandFrontLeft", "icehandStart", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ICECREAMMAKERStart, "HandMask", "icehandStartBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ICECREAMMAKERStart, "HandFrontRightStart", "icehandStart1", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_KITCHEN animates both front hands and three numbered parts, KITCHEN2 to
        // KITCHEN4. "cookingbase" is also the accessory key that sends each hand's accessory to
        // the matching HandFront part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_KITCHEN, "HandFrontLeft", "hand_left", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_KITCHEN, "HandFrontRight", "hand_right", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_KITCHEN, "KITCHEN2", "potato_back", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_KITCHEN, "KITCHEN3", "knife", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_KITCHEN, "KITCHEN4", "potato_flont", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CAKEOVEN, "CAKEOVEN0", "bowl", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CAKEOVEN, "CAKEOVEN1", "icehand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CAKEOVEN, "HandMask", "icehandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CAKEOVENStart, "CAKEOVEN0", "bowlStart", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CAKEOVENStart, "HandFrontLeft", "icehandStart", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CAKEOVENStart, "HandMask", "icehandStartBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CAKEOVENStart, "HandFrontRightStart", "icehandStart1", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_TOFUFACTORY uses "TofuHandLeft" for the left hand instead of HandFrontLeft,
        // plus HandFrontRight, the left leg and a "TOFUFACTORY0" bar.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_TOFUFACTORY, "TofuHandLeft", "tofu_mainHandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_TOFUFACTORY, "HandFrontRight", "tofu_mainHandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_TOFUFACTORY, "LegFrontLeft", "tofu_mainLegLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_TOFUFACTORY, "TOFUFACTORY0", "bar", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_STEAMER animates both hands and four numbered parts, STEAMER0 to STEAMER3, each
        // with its own clip.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_STEAMER, "HandFrontLeft", "destroy_steamer_HandLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_STEAMER, "HandFrontRight", "destroy_steamer_HandRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_STEAMER, "STEAMER0", "kuwa_steamer", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_STEAMER, "STEAMER1", "firewood_back", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_STEAMER, "STEAMER2", "firewood_flont", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_STEAMER, "STEAMER3", "firewood_scum", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_HAMBURGERSHOP drives three numbered parts and the left front hand, each with a
        // short clip name.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_HAMBURGERSHOP, "HAMBURGERSHOP0", "hb", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_HAMBURGERSHOP, "HAMBURGERSHOP1", "te", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_HAMBURGERSHOP, "HAMBURGERSHOP2", "hr", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_HAMBURGERSHOP, "HandFrontLeft", "te_left", CharacterAnimeManager.ToolAnimeType.Both);
        // PANCAKESHOP0 is registered with two clips, "pancakete" and "kaiten", and PANCAKESHOP1
        // also plays "pancakete".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_PANCAKESHOP, "PANCAKESHOP0", "pancakete", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_PANCAKESHOP, "PANCAKESHOP0", "kaiten", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_PANCAKESHOP, "PANCAKESHOP1", "pancakete", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_PANCAKESHOP, "PANCAKESHOP2", "pancake_hera", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_SMOOTHIE drives three numbered parts and the right leg.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SMOOTHIE, "SMOOTHIE0", "smoothie_right", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SMOOTHIE, "SMOOTHIE1", "smoothie_left", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SMOOTHIE, "SMOOTHIE2", "smoothieAnime", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SMOOTHIE, "LegFrontRight", "smoothie_legfront", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_FISHBAITFACTORY animates the left hand, Tail and "FISHBAITFACTORY0".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FISHBAITFACTORY, "HandFrontLeft", "lureHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FISHBAITFACTORY, "Tail", "lureTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FISHBAITFACTORY, "FISHBAITFACTORY0", "blush", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_BREADFACTORY puts "breadfactory_right" and "breadfactory_left" on the ordinary
        // front hands. SCOOPFACTORY plays the same two clips on its own numbered parts.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BREADFACTORY, "BREADFACTORY0", "pan", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BREADFACTORY, "BREADFACTORY1", "men", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BREADFACTORY, "HandFrontRight", "breadfactory_right", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BREADFACTORY, "HandFrontLeft", "breadfactory_left", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BBQGRILL, "BBQGRILL0", "bbqte", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BBQGRILL, "BBQGRILL1", "bbqme", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BBQGRILL, "BBQGRILL2", "bbqbq", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BBQGRILL, "HandMask", "bbqhandbackmask", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_SUSHISHOP drives only numbered parts, SUSHISHOP0 to SUSHISHOP4. Two of them
        // play hand clips, "tel_Work" and "tel_Wait".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SUSHISHOP, "SUSHISHOP0", "ter", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SUSHISHOP, "SUSHISHOP1", "tel_Work", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SUSHISHOP, "SUSHISHOP2", "net", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SUSHISHOP, "SUSHISHOP3", "sya", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SUSHISHOP, "SUSHISHOP4", "tel_Wait", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_SANDWICHFACTORY also drives only numbered parts, including the two hand clips
        // "sandwich_handBack" and "sandwich_handFront".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SANDWICHFACTORY, "SANDWICHFACTORY0", "sandwich_cheese", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SANDWICHFACTORY, "SANDWICHFACTORY1", "sandwich_cheeseBunch", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SANDWICHFACTORY, "SANDWICHFACTORY2", "sandwich_handBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SANDWICHFACTORY, "SANDWICHFACTORY3", "sandwich_handFront", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_ODENSTAND animates two numbered parts, the mask, the right hand and Head.
        // "oden" is also an accessory key tying the right-hand accessory to HandFrontRight.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ODENSTAND, "ODENSTAND0", "oden_chikuwa", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ODENSTAND, "ODENSTAND1", "oden_chopsticks", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ODENSTAND, "HandMask", "odenHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ODENSTAND, "HandFrontRight", "odenHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_ODENSTAND, "Head", "oden_eyes", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_CHOCOLATEFACTORY's numbered part is "CHOCOLATEFACTORY2", and its clip names are
        // spelled "Choclate..." and "Chocolatea...". "ChoclateFondueBody" is also an accessory key
        // for the right hand.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CHOCOLATEFACTORY, "HandMask", "ChoclateFondueHandBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CHOCOLATEFACTORY, "LegFrontRight", "ChoclateFondueLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CHOCOLATEFACTORY, "CHOCOLATEFACTORY2", "ChocolateaFondueFork", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CHOCOLATEFACTORY, "HandFrontRight", "ChocolateaFondueHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_FLORIST animates "FLORIST0", two hands and the right leg.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLORIST, "FLORIST0", "floristFlower", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLORIST, "HandFrontRight", "floristArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLORIST, "HandBackLeft", "floristArmBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLORIST, "LegFrontRight", "floristLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_SCOOPFACTORY drives four numbered parts and no ordinary body parts.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SCOOPFACTORY, "SCOOPFACTORY0", "breadfactory_right", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SCOOPFACTORY, "SCOOPFACTORY1", "breadfactory_left", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SCOOPFACTORY, "SCOOPFACTORY2", "plane", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SCOOPFACTORY, "SCOOPFACTORY3", "chip", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_JEWELRYSTUDIO drives the "hamme" part also used by Hammer, with its own
        // "jewelry_hammer" clip. Its hands match the "jewelry_studio" accessory calls at the end.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_JEWELRYSTUDIO, "hamme", "jewelry_hammer", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_JEWELRYSTUDIO, "HandFrontLeft", "hand_left", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_JEWELRYSTUDIO, "HandFrontRight", "jewelry_hand_right", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_RYOTEI's numbered parts run from RYOTEI1 to RYOTEI4.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RYOTEI, "RYOTEI1", "RyouteiSaucer", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RYOTEI, "RYOTEI2", "RyouteiHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RYOTEI, "RYOTEI3", "RyouteiSalt", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RYOTEI, "RYOTEI4", "RyouteiArm", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_FLOURSHOP uses descriptive upper-case part names with an "OKONOMIYAKI" prefix,
        // not a facility index.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLOURSHOP, "HandFrontLeft", "OkonomiyakiArmFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLOURSHOP, "OKONOMIYAKI_DOUGH", "OkonomiyakiDough", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLOURSHOP, "OKONOMIYAKI_HAND2", "OkonomiyakiHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLOURSHOP, "OKONOMIYAKI_HAND1", "OkonomiyakiHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLOURSHOP, "OKONOMIYAKI_TERNER", "OkonomiyakiTerner", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_FLOURSHOP, "OKONOMIYAKI_TERNER2", "OkonomiyakiTerner2", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_CANDYMAKER drives four named parts, and none of them is a general body part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CANDYMAKER, "CANDYMAKER_ARM_RIGHT", "CandyMakerArmRight", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CANDYMAKER, "CANDYMAKER_ARM_LEFT", "CandyMakerArmLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CANDYMAKER, "CANDYMAKER_HEAD", "CandyMakerHead", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CANDYMAKER, "CANDYMAKER_CANDY", "CandyMakerCandy", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_SOUPSHOP's entries match Facility_DAIRY's one for one, including the "DAIRY1"
        // spatula part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SOUPSHOP, "HandFrontLeft", "facility00hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SOUPSHOP, "HandBackLeft", "facility00HandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SOUPSHOP, "HandMask", "facility00handBackMask", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SOUPSHOP, "HandFrontRight", "facility00HandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SOUPSHOP, "DAIRY1", "facility00spatula", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_CREPESHOP animates the right hand and two named parts.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CREPESHOP, "HandFrontRight", "crepeshop_hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CREPESHOP, "CREPESHOP_CREPE", "crepeshop_crepe", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_CREPESHOP, "CREPESHOP_SPREADER", "crepeshop_spreader", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_RAMENSHOP animates both hands, the right leg and two sieve parts.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RAMENSHOP, "HandFrontLeft", "ramenshop_handback", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RAMENSHOP, "HandFrontRight", "ramenshop_handfront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RAMENSHOP, "LegFrontRight", "ramenshop_legfront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RAMENSHOP, "RAMENSHOP_SIEVE", "ramenshop_sieve", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_RAMENSHOP, "RAMENSHOP_SIEVESPLASH", "ramenshop_sievesplash", CharacterAnimeManager.ToolAnimeType.Both);
        // Facility_DONUTSHOP animates a donut part, both front hands and both front legs.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DONUTSHOP, "DONUTSHOP_DONUT", "donutshop_donut", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DONUTSHOP, "HandFrontLeft", "donutshop_armback", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DONUTSHOP, "HandFrontRight", "donutshop_armfront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DONUTSHOP, "LegFrontLeft", "donutshop_legback", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_DONUTSHOP, "LegFrontRight", "donutshop_legfront", CharacterAnimeManager.ToolAnimeType.Both);
        // These add a "Water" part to each watering value, with a clip matching its body
        // animation: "water", "waterlong" or "waterrepeat".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Watering, "Water", "water", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.WateringLong, "Water", "waterlong", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.WateringRepeat, "Water", "waterrepeat", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Pickaxe, "pickax", "pickax", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.PickaxeNoSE, "pickax", "pickax", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Kuwa, "kuwa", "kuwa", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Hammer, "hamme", "hamme", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Chop, "ax", "ax", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Smoked, "smokedFan", "smokedFan", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Gathering, "kumade", "kumade", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.GatheringFast, "kumade", "kumade_fast", CharacterAnimeManager.ToolAnimeType.Both);
        // "HALLOWEENPANROD" gives HalloweenPan its tool part, using the same "facility00spatula"
        // clip that DAIRY plays on "DAIRY1".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.HalloweenPan, "HALLOWEENPANROD", "facility00spatula", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Paint, "PaintBrush", "paint_back_brush", CharacterAnimeManager.ToolAnimeType.Both);
        // "PaintHand" is a separate part from HandFrontRight, but it plays the same
        // "paint_back_hand" clip.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Paint, "PaintHand", "paint_back_hand", CharacterAnimeManager.ToolAnimeType.Both);
        // RingBell's tool entries use the "joya" part names. Every SwingWoodenHammer stage drives
        // the same five parts, except that SwingWoodenHammerBegin has no "HandLeftBack" entry.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RingBell, "HandRightFront", "joyaHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RingBell, "HandLeftBack", "joyaHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RingBell, "LegFront", "joyaLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RingBell, "TailBack", "joyaTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.RingBell, "HandTool", "joyaRope", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerBegin, "HandRightFront", "joyaBeginHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerBegin, "LegFront", "joyaBeginLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerBegin, "TailBack", "joyaBeginTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerBegin, "HandTool", "joyaBeginRope", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammer, "HandRightFront", "joya_preHandFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammer, "HandLeftBack", "joya_preHandBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammer, "LegFront", "joya_preLegFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammer, "TailBack", "joya_preTail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammer, "HandTool", "joya_preRope", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerAct, "HandRightFront", "joyaHandFront_performance", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerAct, "HandLeftBack", "joyaHandBack_performance", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerAct, "LegFront", "joyaLegFront_performance", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerAct, "TailBack", "joyaTail_performance", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SwingWoodenHammerAct, "HandTool", "joyaRope_performance", CharacterAnimeManager.ToolAnimeType.Both);
        // Each ski value drives the same five parts: plate, boot, front arm and two sticks.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnLeft, "SkiPlate", "skiPlateLeftTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnLeft, "SkiBoot", "skiBootLeftTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnLeft, "SkiArmFront", "skiArmFrontLeftTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnLeft, "SkiStickBack", "skiStickBackTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnLeft, "SkiStickFront", "skiStickFrontTurn", CharacterAnimeManager.ToolAnimeType.Both);
        // SkiTurnRight's clips are exactly SkiTurnLeft's "LeftTurn" clips.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnRight, "SkiPlate", "skiPlateLeftTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnRight, "SkiBoot", "skiBootLeftTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnRight, "SkiArmFront", "skiArmFrontLeftTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnRight, "SkiStickBack", "skiStickBackTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiTurnRight, "SkiStickFront", "skiStickFrontTurn", CharacterAnimeManager.ToolAnimeType.Both);
        // SkiJump's boot clip is named "skiBootJumpTurn", while its other parts use "Jump" clips.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiJump, "SkiPlate", "skiPlateJump", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiJump, "SkiBoot", "skiBootJumpTurn", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiJump, "SkiArmFront", "skiArmFrontJump", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiJump, "SkiStickBack", "skiStickBackJump", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiJump, "SkiStickFront", "skiStickFrontJump", CharacterAnimeManager.ToolAnimeType.Both);
        // SkiLeft and SkiRight give each part the same clip. The stick clips carry no "Left" in
        // their names.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiLeft, "SkiPlate", "skiPlateLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiLeft, "SkiBoot", "skiBootLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiLeft, "SkiArmFront", "skiArmFrontLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiLeft, "SkiStickBack", "skiStickBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiLeft, "SkiStickFront", "skiStickFront", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiRight, "SkiPlate", "skiPlateLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiRight, "SkiBoot", "skiBootLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiRight, "SkiArmFront", "skiArmFrontLeft", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiRight, "SkiStickBack", "skiStickBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.SkiRight, "SkiStickFront", "skiStickFront", CharacterAnimeManager.ToolAnimeType.Both);
        // The truck values drive "TruckHand", "TruckLeg", "TruckTail" and "TruckEar" with "_Begin"
        // and "_End" clip suffixes for the outer stages. TruckEnd has no TruckTail entry.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckThrow, "TruckHand", "truck_FrontHand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckThrow, "TruckLeg", "truck_FrontLeg", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckThrow, "TruckTail", "truck_Tail", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckThrow, "TruckEar", "truck_Ear", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckBegin, "TruckHand", "truck_FrontHand_Begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckBegin, "TruckLeg", "truck_FrontLeg_Begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckBegin, "TruckTail", "truck_Tail_Begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckBegin, "TruckEar", "truck_Ear_Begin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckEnd, "TruckHand", "truck_FrontHand_End", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckEnd, "TruckLeg", "truck_FrontLeg_End", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.TruckEnd, "TruckEar", "truck_Ear_End", CharacterAnimeManager.ToolAnimeType.Both);
        // Each JumpWithScoop value plays "truck_Scoop" on the "TruckScoop" part.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.JumpWithScoop1, "TruckScoop", "truck_Scoop", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.JumpWithScoop2, "TruckScoop", "truck_Scoop", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.JumpWithScoop3, "TruckScoop", "truck_Scoop", CharacterAnimeManager.ToolAnimeType.Both);
        // Each Reflection value gets a "Reflection" part. For ReflectionWaitFront,
        // ReflectionWaitBack, ReflectionWalkFront, ReflectionWalkBack, ReflectionSigPose and
        // ReflectionSigPoseReserve, this part plays the value's own body name; the others use
        // names such as "glad_reflection" or "jumpfront1".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWaitFront, "Reflection", "waitflont", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWaitBack, "Reflection", "waitback", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWalkFront, "Reflection", "walk", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionWalkBack, "Reflection", "backwalk", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionGlad, "Reflection", "glad_reflection", CharacterAnimeManager.ToolAnimeType.Both);
        // ReflectionCrouch is the one Reflection value that also animates a hand, reusing Crouch's
        // "crouch_Hand" clip. Its Reflection part plays "crouch_with_hand".
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionCrouch, "HandFrontRight", "crouch_Hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionCrouch, "Reflection", "crouch_with_hand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepBegin, "Reflection", "sleepBegin", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleepEnd, "Reflection", "sleepEnd", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSleeping, "Reflection", "sleeping", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSigPose, "Reflection", "sig_pose", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionSigPoseReserve, "Reflection", "sig_pose_reserve", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront1, "Reflection", "jumpfront1", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack1, "Reflection", "jumpback1", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront2, "Reflection", "jumpfront2", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack2, "Reflection", "jumpback2", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpFront3, "Reflection", "jumpfront3", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionJumpBack3, "Reflection", "jumpback3", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.ReflectionHalfSittingBack, "Reflection", "halfSittingBack", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_SMOKING, "SMOKING0", "smokedFan", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_GRILL, "GRILL0", "spatula", CharacterAnimeManager.ToolAnimeType.Both);
        // "GRILL1" is a second numbered grill part that plays the same "grillhand" clip as
        // Facility_GRILL's HandFrontLeft entry.
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_GRILL, "GRILL1", "grillhand", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BLENDER, "BLENDER0", "mixerFoot", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_BLENDER, "BLENDER1", "mixerPedal", CharacterAnimeManager.ToolAnimeType.Both);
        CharacterAnimeManager._RegisterToolAnime(CharaAnime.Facility_POT, "POT0", "wood", CharacterAnimeManager.ToolAnimeType.Both);
        // Sound entries start here. Each gives an anime, an int and a SoundManager.SE, the same
        // types as soundDefTable's key, inner key and value. Angry, ShortAngry and Surprise take
        // key 0, and only these anime and Pickaxe and Chop have sounds in this constructor.
        CharacterAnimeManager._RegisterPlaySound(CharaAnime.Angry, 0, SoundManager.SE.CatTapAngry);
        CharacterAnimeManager._RegisterPlaySound(CharaAnime.ShortAngry, 0, SoundManager.SE.CatTapAngry);
        CharacterAnimeManager._RegisterPlaySound(CharaAnime.Surprise, 0, SoundManager.SE.CatTap);
        // Pickaxe takes RockBreak under key 6. PickaxeNoSE and Kuwa, which share Pickaxe's body
        // name, get no sound entry.
        CharacterAnimeManager._RegisterPlaySound(CharaAnime.Pickaxe, 6, SoundManager.SE.RockBreak);
        // Chop takes TreeRemove three times, under keys 3, 9 and 15. The keys are 6 apart and all
        // distinct, so they occupy three separate slots in Chop's inner dictionary.
        CharacterAnimeManager._RegisterPlaySound(CharaAnime.Chop, 3, SoundManager.SE.TreeRemove);
        CharacterAnimeManager._RegisterPlaySound(CharaAnime.Chop, 9, SoundManager.SE.TreeRemove);
        CharacterAnimeManager._RegisterPlaySound(CharaAnime.Chop, 15, SoundManager.SE.TreeRemove);
        // Option entries: each pairs an anime with the option "Apron" and a single name. This
        // matches option2anime's string key and its list of (CharaAnime, names) pairs.
        CharacterAnimeManager._RegisterOptionAnime(CharaAnime.Wait, "Apron", "APRON_waitfront");
        // Run's Apron entry gives only "APRON_runBack", even though Run has a front/back pair.
        // Glad and GladMute share "APRON_glad".
        CharacterAnimeManager._RegisterOptionAnime(CharaAnime.Run, "Apron", "APRON_runBack");
        CharacterAnimeManager._RegisterOptionAnime(CharaAnime.Glad, "Apron", "APRON_glad");
        CharacterAnimeManager._RegisterOptionAnime(CharaAnime.GladMute, "Apron", "APRON_glad");
        // Accessory entries: each gives a body animation name, an Accessory.SpecificPartType hand
        // and the part name that hand follows during that animation. Every first argument here is
        // a name passed to _RegisterAnime above, and every part is one driven in the tool group
        // for that animation's anime, so renaming either side needs both changed.
        CharacterAnimeManager._RegisterAccessorySpecificSprite("repair", Accessory.SpecificPartType.LeftHand, "FishingHand");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("repair", Accessory.SpecificPartType.RightHand, "FishingHandR");
        // The three sitting and field entries ("sit_side_shake_hand", "farmCare_01", "build_02")
        // all send the right hand to HandFrontRight. "build_02" covers both Hammer and
        // HammerNoTool, since they share that name.
        CharacterAnimeManager._RegisterAccessorySpecificSprite("sit_side_shake_hand", Accessory.SpecificPartType.RightHand, "HandFrontRight");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("farmCare_01", Accessory.SpecificPartType.RightHand, "HandFrontRight");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("build_02", Accessory.SpecificPartType.RightHand, "HandFrontRight");
        // "foodbase" registers both hands to the same "FoodHand" part, so either hand's accessory
        // follows that one part during Food.
        CharacterAnimeManager._RegisterAccessorySpecificSprite("foodbase", Accessory.SpecificPartType.RightHand, "FoodHand");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("foodbase", Accessory.SpecificPartType.LeftHand, "FoodHand");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("oden", Accessory.SpecificPartType.RightHand, "HandFrontRight");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("ChoclateFondueBody", Accessory.SpecificPartType.RightHand, "HandFrontRight");
        // "bbqbase" sends the right-hand accessory to "BBQGRILL0", a numbered part, not a hand
        // part. It applies to both BBQPotate and Facility_BBQGRILL because they share this name.
        CharacterAnimeManager._RegisterAccessorySpecificSprite("bbqbase", Accessory.SpecificPartType.RightHand, "BBQGRILL0");
        // "bbqbaseNonLoop", shared by EatFood and EatFoodWait, sends the right hand to
        // HandFrontRight, the part both of them animate.
        CharacterAnimeManager._RegisterAccessorySpecificSprite("bbqbaseNonLoop", Accessory.SpecificPartType.RightHand, "HandFrontRight");
        // "cookingbase" and "jewelry_studio" each register both hands, sending the LeftHand
        // accessory to HandFrontLeft and the RightHand accessory to HandFrontRight. These are the
        // hand parts that Facility_KITCHEN and Facility_JEWELRYSTUDIO animate.
        CharacterAnimeManager._RegisterAccessorySpecificSprite("cookingbase", Accessory.SpecificPartType.LeftHand, "HandFrontLeft");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("cookingbase", Accessory.SpecificPartType.RightHand, "HandFrontRight");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("jewelry_studio", Accessory.SpecificPartType.LeftHand, "HandFrontLeft");
        CharacterAnimeManager._RegisterAccessorySpecificSprite("jewelry_studio", Accessory.SpecificPartType.RightHand, "HandFrontRight");
    }
}
