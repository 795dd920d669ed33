/*
 * Runs a character's visit to a Pavilion, choosing a mode from the parameter's actionType. House
 * modes go in through the locked door to sit or stand and leave through CanExitRoom. Roof mode
 * jumps onto the roof to sleep. Every other type walks the aroundRoute list, with each route entry
 * choosing the movement, doors, effects and actions at its point. The lock, door and sub-door
 * flags mirror what has been requested of the pavilion, so _ReleaseDoors and OnDecopartsMoving can
 * undo it. m_Finished makes sure Finish runs once, however many of the ending paths reach _Finish.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at a pavilion: it goes in through the door to sit or stand, sleeps on the
/// roof, or walks the entrance's route (upstairs, round the water), as the entrance's action says.
/// </summary>
public class CharacterState_Decoparts_Pavilion : CharacterState_DecopartsBase
{
	private Pavilion m_Pavilion;
	private Pavilion.RoutineParam m_Param;
	private Vector3 m_EntryPosition;
	/// <summary>
	/// Set by the first _Finish that reaches Finish; later calls from OnFinished or
	/// OnDecopartsMoving then do nothing.
	/// </summary>
	private bool m_Finished;
	/// <summary>
	/// These flags are raised and cleared next to each pavilion call, so at any moment they list
	/// exactly the requests still to be undone.
	/// </summary>
	private bool m_DoorOpened;
	private bool m_SubDoorOpened;
	private bool m_Locked;

	public CharacterState_Decoparts_Pavilion(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Pavilion)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_ReleaseDoors();
		_Finish();
	}

	/// <summary>
	/// A move puts the character back at the entry point and drops the lock, doors and particles,
	/// before the base handling runs.
	/// </summary>
	protected override IEnumerator OnDecopartsMoving()
	{
		RestoreShadow();
		SetPosition(m_EntryPosition);
		if (m_Pavilion != null)
		{
			if (m_Locked)
			{
				m_Pavilion.RequestLockAnimation(false);
				m_Locked = false;
			}
			m_Pavilion.ResetDoor();
			m_Pavilion.ParticleReset();
		}
		m_DoorOpened = false;
		m_SubDoorOpened = false;
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Pavilion = (Pavilion)decoparts;
		m_Param = (Pavilion.RoutineParam)param_;
		m_EntryPosition = _Local(m_Param.entryPoint);

		// Every type other than the three listed falls to _RouteMode, which sorts them further.
		switch (m_Param.actionType)
		{
			case Pavilion.ActionType.HOUSE_IN_SIT:
				RunAsyncAndBlockedResume(_HouseMode(true));
				break;
			case Pavilion.ActionType.HOUSE_IN_STAND:
				RunAsyncAndBlockedResume(_HouseMode(false));
				break;
			case Pavilion.ActionType.JUMP_PROOF_SLEEP:
				RunAsyncAndBlockedResume(_RoofMode());
				break;
			default:
				RunAsyncAndBlockedResume(_RouteMode());
				break;
		}
		yield return null;
		// The visit's flag is returned as soon as the chosen mode ends; m_Finished stops
		// OnFinished from returning it again.
		_Finish();
	}

	//-----------------------------------------------------------------------------------
	// Modes
	//-----------------------------------------------------------------------------------
	/// <summary>In through the door to sit (or stand) inside for a while, then out again.</summary>
	private IEnumerator _HouseMode(bool sit)
	{
		// The stay point is where the character sits or stands inside after passing the threshold.
		Vector3 thresholdPosition = _Local(m_Param.thresholdPoint);
		Vector3 stayPosition = _Local(m_Param.stayPoint);

		SetLookDirection(thresholdPosition);
		RunAsyncAndBlockedResume(_EnterDoor(thresholdPosition, stayPosition));
		yield return null;

		playing = true;
		// Faces one fixed side while staying, whichever way it walked in.
		SetDirection(false);
		if (sit)
		{
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			PlayLoop(CharaAnime.Sit);
		}
		else
		{
			PlayLoop(CharaAnime.Wait);
		}
		if (m_Param.stayCallback)
		{
			m_Pavilion.OnStayCallback(m_Param, true);
		}
		m_Pavilion.PlayTapAnimation();
		WaitForSecondWithRequestingAbort(m_Param.stayAnimTime);
		yield return null;

		// The stay is played in rounds of 2 to 4 seconds, each followed by a pavilion animation. A
		// play time of 5 with waits of 3 and 2.5 gives two rounds and t of 5.5, so it can run past
		// playTime.
		float playTime = m_Pavilion.GetPlayTime();
		float t = 0f;
		while (t < playTime && !RequestingAbort())
		{
			float wait = Random.Range(2f, 4f);
			WaitForSecondWithRequestingAbort(wait);
			yield return null;
			t += wait;
			m_Pavilion.PlayAnimation();
		}
		if (sit)
		{
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
		}
		playing = false;

		RunAsyncAndBlockedResume(_ExitDoor(thresholdPosition, m_EntryPosition, false));
		yield return null;
		// The glad motion after leaving depends on the pavilion's CanLateAction.
		if (m_Pavilion.CanLateAction())
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
	}

	/// <summary>Jumps up on the roof, naps there and jumps down.</summary>
	private IEnumerator _RoofMode()
	{
		Vector3 thresholdPosition = _Local(m_Param.thresholdPoint);
		// The roof point is the stay point raised by roofOffset, turned to match the pavilion
		// through RevisionTurn.
		Vector3 roofPosition = _Local(m_Param.stayPoint) + m_Pavilion.RevisionTurn(m_Param.roofOffset);

		GotoWalkLinerNoNormalize(thresholdPosition);
		yield return null;
		// An abort before the jump leaves the character on the ground with its shadow still shown.
		if (RequestingAbort())
		{
			yield break;
		}
		HideShadow();
		PlayJumpMotionAsync(roofPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		playing = true;
		// This wait uses WaitForSecond, not the abort-aware variant, so WaitTimeOnTop always
		// passes before the nap begins.
		WaitForSecond(m_Pavilion.WaitTimeOnTop);
		yield return null;

		SetDirection(Random.Range(0, 2) == 0);
		PlayAnimeAsync(CharaAnime.SleepBegin, false);
		yield return null;
		PlayLoop(CharaAnime.Sleeping);
		WaitForSecondWithRequestingAbort(m_Pavilion.GetPlayTime());
		yield return null;
		PlayAnimeAsync(CharaAnime.SleepEnd, false);
		yield return null;
		playing = false;

		// Jumps back down to the threshold and shows the shadow again before heading to the entry
		// point.
		PlayJumpMotionAsync(thresholdPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		RestoreShadow();
		GotoRunningOrWalkNoNormalizeIfAbort(m_EntryPosition);
		yield return null;
	}

	/// <summary>Walks the entrance's route, upstairs or round the grounds, and comes back the way it went in.</summary>
	private IEnumerator _RouteMode()
	{
		Pavilion.ActionType type = m_Param.actionType;
		Vector3 thresholdPosition = _Local(m_Param.thresholdPoint);
		Vector3 middlePosition = _Local(m_Param.middlePoint);
		// HOUSE_BACKWARDS enters through the door and later leaves backwards; every other route
		// type walks in past threshold and middle.
		bool house = type == Pavilion.ActionType.HOUSE_BACKWARDS;
		bool upstairs = type == Pavilion.ActionType.WALK_UP_FLOOR || type == Pavilion.ActionType.WALK_UP_THIRD_FLOOR_TO_ACTION;

		if (house)
		{
			RunAsyncAndBlockedResume(_EnterDoor(thresholdPosition, middlePosition));
			yield return null;
		}
		else
		{
			GotoWalkLinerNoNormalize(thresholdPosition);
			yield return null;
			GotoWalkLinerNoNormalize(middlePosition);
			yield return null;
			if (RequestingAbort())
			{
				yield break;
			}
		}
		Vector3 upperPosition = _Local(m_Param.upperPoint);
		Vector3 upperEndPosition = _Local(m_Param.upperEndPoint);
		if (upstairs)
		{
			GotoWalkLinerNoNormalize(upperPosition);
			yield return null;
			GotoWalkLinerNoNormalize(upperEndPosition);
			yield return null;
		}

		playing = true;
		// Holds the last route point reached, so the return can skip the walk to upperEndPosition
		// when the route already ended there.
		Vector3 last = GetPosition();
		var routes = m_Param.aroundRoute;
		// The loop stops on a null or used-up route list, an abort request, or a route marked End.
		for (int i = 0; routes != null && i < routes.Length && !RequestingAbort(); i++)
		{
			var route = routes[i];
			Vector3 point = _RoutePoint(route.Point, type);
			// Only long-action points of the third-floor type get the extra turned offset.
			if (type == Pavilion.ActionType.WALK_UP_THIRD_FLOOR_TO_ACTION && route.LongAction)
			{
				// The top floor is a roof above the third floor.
				point += m_Pavilion.RevisionTurn(m_Pavilion.ThirdProofOffset);
			}
			RunAsyncAndBlockedResume(_MoveRoute(route, point));
			yield return null;
			last = point;
			m_Pavilion.RippeCreate(point, type);

			// The sub door follows each route's openSubDoor: it opens at the first route that
			// wants it and closes at the first one that doesn't.
			if (route.openSubDoor && !m_SubDoorOpened)
			{
				m_Pavilion.OpenSubDoor();
				m_SubDoorOpened = true;
			}
			else if (m_SubDoorOpened && !route.openSubDoor)
			{
				m_Pavilion.CloseSubDoor();
				m_SubDoorOpened = false;
			}
			if (route.SpriteAction)
			{
				if (route.type == Pavilion.Route.SpriteActionType.Shadow)
				{
					m_Pavilion.OnStayCallback(m_Param, true);
				}
				else if (route.type == Pavilion.Route.SpriteActionType.Smoke)
				{
					m_Pavilion.PlayAnimation();
				}
			}
			if (route.LateAction && m_Pavilion.CanLateAction())
			{
				RunAsyncAndBlockedResume(_LateAction());
				yield return null;
			}
			if (route.LongAction)
			{
				RunAsyncAndBlockedResume(_LongAction(route.actionType, type));
				yield return null;
			}
			if (route.End)
			{
				break;
			}
		}
		// A sub door still open when the loop breaks is closed before the walk back.
		if (m_SubDoorOpened)
		{
			m_Pavilion.CloseSubDoor();
			m_SubDoorOpened = false;
		}
		playing = false;

		// Back the way it came.
		if (upstairs)
		{
			// A sqrMagnitude of 0.0001 means a distance of 0.01, so the step is skipped when the
			// last route point is that close to the upper end.
			if ((last - upperEndPosition).sqrMagnitude > 0.0001f)
			{
				GotoRunningOrWalkNoNormalizeIfAbort(upperEndPosition);
				yield return null;
			}
			GotoRunningOrWalkNoNormalizeIfAbort(upperPosition);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(middlePosition);
		yield return null;
		if (house)
		{
			// Steps out backwards, still facing into the house.
			RunAsyncAndBlockedResume(_ExitDoor(thresholdPosition, m_EntryPosition, true));
			yield return null;
		}
		else
		{
			GotoRunningOrWalkNoNormalizeIfAbort(thresholdPosition);
			yield return null;
			GotoRunningOrWalkNoNormalizeIfAbort(m_EntryPosition);
			yield return null;
		}
	}

	//-----------------------------------------------------------------------------------
	// Pieces
	//-----------------------------------------------------------------------------------
	private IEnumerator _EnterDoor(Vector3 thresholdPosition, Vector3 stayPosition)
	{
		// Locks the pavilion and waits for its animation to stop before opening the door, so the
		// door never opens over another animation.
		m_Pavilion.RequestLockAnimation(true);
		m_Locked = true;
		while (m_Pavilion.IsAnimating())
		{
			yield return null;
		}
		m_Pavilion.OpenDoor();
		m_DoorOpened = true;
		// The reach times are clamped to at least 0.01 seconds, so a zero in the parameter never
		// gives a zero-length move.
		PlayLoopAnimeAndMoveAsync(CharaAnime.Walk, thresholdPosition, Mathf.Max(m_Param.thresholdPointReachTime, 0.01f));
		yield return null;
		SetLookDirection(stayPosition);
		PlayLoopAnimeAndMoveAsync(CharaAnime.Walk, stayPosition, Mathf.Max(m_Param.stayPointReachTime, 0.01f));
		yield return null;
		// Inside, the shadow is hidden and the door is closed and unlocked at once, freeing it for
		// other characters.
		HideShadow();
		m_Pavilion.CloseDoor();
		m_DoorOpened = false;
		m_Pavilion.RequestLockAnimation(false);
		m_Locked = false;
	}

	private IEnumerator _ExitDoor(Vector3 thresholdPosition, Vector3 exitPosition, bool backwards)
	{
		// The lock is taken before waiting for CanExitRoom and released only after the door closes
		// behind the character.
		m_Pavilion.RequestLockAnimation(true);
		m_Locked = true;
		// One leaves at a time, and not in the middle of the house's own animation.
		while (m_Pavilion.IsAnimating() || !m_Pavilion.CanExitRoom())
		{
			yield return null;
		}
		m_Pavilion.OpenDoor();
		m_DoorOpened = true;
		RestoreShadow();
		if (backwards)
		{
			// Looks at its own position mirrored away from the threshold: at (2,0) with the
			// threshold at (0,0) it looks at (4,0), so it faces inward while stepping back.
			SetLookDirection(GetPosition() + (GetPosition() - thresholdPosition));
			KeepGotoNoNormalize(thresholdPosition);
			yield return null;
			KeepGotoNoNormalize(exitPosition);
			yield return null;
		}
		else
		{
			GotoRunningLinerNoNormalize(thresholdPosition, false);
			yield return null;
			GotoRunningLinerNoNormalize(exitPosition, false);
			yield return null;
		}
		SetNormalizePosition();
		m_Pavilion.CloseDoor();
		m_DoorOpened = false;
		m_Pavilion.RequestLockAnimation(false);
		m_Locked = false;
	}

	private IEnumerator _MoveRoute(Pavilion.Route route, Vector3 point)
	{
		// Route movements are checked in a fixed order: warp, jump, crawl, avoiding obstacles,
		// walk, and otherwise run.
		if (route.warp)
		{
			SetPosition(point);
			yield break;
		}
		if (route.routeJump)
		{
			PlayJumpMotionAsync(point, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			yield break;
		}
		if (route.setCrawlFront || route.setCrawlBack)
		{
			// The length is taken in x and y only, by casting to Vector2; a 3-unit crawl at a
			// CrawlSpeed of 1.5 lasts 2 seconds.
			float length = ((Vector2)(point - GetPosition())).magnitude;
			SetLookDirection(point);
			PlayLoopAnimeAndMoveAsync(route.setCrawlFront ? CharaAnime.CrawlFront : CharaAnime.CrawlBack, point, length / character.CrawlSpeed);
			yield return null;
			yield break;
		}
		if (route.avoidObstacle)
		{
			// The second argument is the negation of SetWalk, so an obstacle-avoiding route runs
			// unless it asks to walk.
			GotoMapPosition(point, !route.SetWalk, false);
		}
		else if (route.SetWalk)
		{
			GotoWalkLinerNoNormalize(point);
		}
		else
		{
			GotoRunningLinerNoNormalize(point, false);
		}
		yield return null;
	}

	private IEnumerator _LateAction()
	{
		// Each of the three draws is equally likely: glad, two seconds of looking around, or
		// FarmCare.
		switch (Random.Range(0, 3))
		{
			case 0:
				PlayAnimeAsync(CharaAnime.Glad);
				break;
			case 1:
				LookAround(2f);
				break;
			default:
				PlayAnimeAsync(CharaAnime.FarmCare);
				break;
		}
		yield return null;
	}

	private IEnumerator _LongAction(Pavilion.Route.LongActionType action, Pavilion.ActionType type)
	{
		// Sleep routes nap for the pavilion's play time; water-play types splash; every other type
		// idles in rounds.
		float time = m_Pavilion.GetPlayTime();
		if (action == Pavilion.Route.LongActionType.Sleep)
		{
			HideShadow();
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
			RestoreShadow();
			yield break;
		}
		if (type == Pavilion.ActionType.WALK_AROUND_WATER_PLAY || type == Pavilion.ActionType.WALK_AROUND_RIPPLE_PLAY)
		{
			PlayAnimeAsync(CharaAnime.SplashBegin, false);
			yield return null;
			PlayLoop(CharaAnime.SplashMiddle);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
			PlayAnimeAsync(CharaAnime.SplashEnd, false);
			yield return null;
			yield break;
		}
		// Whiles the time away: sits, looks around or is glad by turns.
		float t = 0f;
		// Each round counts as 3 seconds whichever case is drawn: a time of 7 gives rounds at t of
		// 0, 3 and 6, then stops at 9.
		while (t < time && !RequestingAbort())
		{
			switch (Random.Range(0, 3))
			{
				case 0:
					PlayLoop(CharaAnime.Sit);
					WaitForSecondWithRequestingAbort(3f);
					break;
				case 1:
					LookAround(3f);
					break;
				default:
					PlayAnimeAsync(CharaAnime.Glad, 2);
					break;
			}
			yield return null;
			t += 3f;
		}
		PlayLoop(CharaAnime.Wait);
	}

	//-----------------------------------------------------------------------------------
	// Private
	//-----------------------------------------------------------------------------------
	/// <summary>A point given from the pavilion (already turned) on the map.</summary>
	private Vector3 _Local(Vector3 offset)
	{
		// Offsets from the parameter are added to the pavilion's local position without any
		// turning here.
		return decoparts.transform.localPosition + offset;
	}

	/// <summary>Route points of the routes the pavilion puts on the map itself come as they are; the others are turned and placed here.</summary>
	private Vector3 _RoutePoint(Vector3 point, Pavilion.ActionType type)
	{
		// These four types already give route points in map space; all other types give points
		// relative to the pavilion, placed through TransformPoint.
		if (type == Pavilion.ActionType.HOUSE_BACKWARDS ||
			type == Pavilion.ActionType.WALK_UP_FLOOR ||
			type == Pavilion.ActionType.WALK_UP_THIRD_FLOOR_TO_ACTION ||
			type == Pavilion.ActionType.WALK_AROUND_RIPPLE_PLAY)
		{
			return point;
		}
		return decoparts.TransformPoint(point);
	}

	private void _ReleaseDoors()
	{
		// Undoes, in order, the lock, door and sub-door requests this state still has open.
		if (m_Pavilion == null)
		{
			return;
		}
		if (m_Locked)
		{
			m_Pavilion.RequestLockAnimation(false);
			m_Locked = false;
		}
		if (m_DoorOpened)
		{
			m_Pavilion.CloseDoor();
			m_DoorOpened = false;
		}
		if (m_SubDoorOpened)
		{
			m_Pavilion.CloseSubDoor();
			m_SubDoorOpened = false;
		}
	}

	private void _Finish()
	{
		// Does nothing before the routine has stored the pavilion and parameter, or after Finish
		// has already run once.
		if (m_Finished || m_Pavilion == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		m_Pavilion.Finish(m_Param.useFlag);
	}
}
