/*
 * Runs a cat through the course's route list, in order or reversed. Shared flags on the course
 * object make the two narrow wait points and the swing take one cat each. Each route first walks
 * or runs through its own path points, then ends with a walk, run, jump, swing ride or sit. The
 * m_Holding fields record which shared flags this cat owns, so _ReleaseAll clears only those,
 * whether the course ends normally, the piece is moved or the state finishes early.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat going round the autumn climbing course: from its entry it follows its route
/// point by point, walking, running, jumping (turning in the air where the route says), riding the
/// swing across or sitting a moment, waits where a narrow spot is taken by another cat, and leaves
/// by its exit point.
/// </summary>
public class CharacterState_Decoparts_AutamnAthletic : CharacterState_DecopartsBase
{
	/// <summary>
	/// Bounds in seconds of the random sit on a SitUp route.
	/// </summary>
	private const float SIT_MIN_TIME = 2.0f;
	private const float SIT_MAX_TIME = 4.0f;

	private AutamnAthletic m_Athletic;
	private AutamnAthletic.RoutineParam m_Param;
	private Vector3 m_ExitPos;
	/// <summary>
	/// True from reaching the entry point until the exit jump lands; OnFinished uses it to put an
	/// interrupted cat at the exit point.
	/// </summary>
	private bool m_OnCourse;
	private bool m_HoldingSwing;
	private bool m_HoldingWait1;
	private bool m_HoldingWait2;

	public CharacterState_Decoparts_AutamnAthletic(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_AutamnAthletic)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		// Both fields are set only once DecopartsRoutine starts, so a state finished before then
		// has no flags to give back.
		if (m_Athletic == null || m_Param == null)
		{
			return;
		}
		_ReleaseAll();
		if (m_OnCourse)
		{
			SetPosition(m_ExitPos);
			SetNormalizePosition();
		}
		m_Athletic.Finish(m_Param.useFlag);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		// Moving the piece takes the cat off the course, so it straightens up and gives back its
		// flags before the base moving routine runs.
		m_OnCourse = false;
		SetRotate(0f);
		if (m_Athletic != null)
		{
			_ReleaseAll();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Athletic = (AutamnAthletic)decoparts;
		m_Param = (AutamnAthletic.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		// Entry and exit are offsets from the piece's local position, so the course works wherever
		// the piece stands.
		Vector3 entryPos = basePos + m_Param.entryPoint;
		m_ExitPos = basePos + m_Param.exitPoint;

		GotoRunningLinerNoNormalize(entryPos, false);
		yield return null;
		m_OnCourse = true;
		playing = true;
		HideShadow();

		var routes = m_Param.landingPoints;
		for (int n = 0; n < routes.Length; n++)
		{
			// With reverse set the list is walked from the end; for three routes, n = 0, 1, 2
			// picks indices 2, 1, 0.
			var route = routes[m_Param.reverse ? routes.Length - 1 - n : n];

			// Narrow spots take one cat at a time.
			while ((route.waitPoint1 && !m_HoldingWait1 && m_Athletic.WaitPoint1) || (route.waitPoint2 && !m_HoldingWait2 && m_Athletic.WaitPoint2))
			{
				// Blocks only while a route needs a point this cat does not hold and the shared
				// flag is set; a point this cat already holds never blocks it.
				animeManager.PlayLoop(CharaAnime.Wait);
				yield return null;
			}
			// The held points are made to match exactly what this route needs. A point the route
			// no longer needs is given back here, and consecutive routes that share a point keep
			// it without waiting again.
			_HoldWaitPoints(route);

			RunAsyncAndBlockedResume(_Move(route, basePos));
			yield return null;
			// An end route stops the walk early, even when more routes follow it.
			if (route.end)
			{
				break;
			}
		}
		_ReleaseAll();
		playing = false;

		// Points and the swing are already given back, so other cats can use the course while this
		// one jumps out.
		PlayJumpMotionAsync(m_ExitPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		m_OnCourse = false;
		SetRotate(0f);
		RestoreShadow();
		SetNormalizePosition();
	}

	private IEnumerator _Move(AutamnAthletic.Route route, Vector3 basePos)
	{
		// Through the route's own path points first.
		if (route.movePath != null)
		{
			foreach (var p in route.movePath)
			{
				// Path points are in course space and go through TransformPoint, while route.p is
				// used as given; on any non-Walk route the path is taken at running pace.
				RunAsyncAndBlockedResume(_Step(route.type == AutamnAthletic.ActionType.Walk, m_Athletic.TransformPoint(p), route.speed));
				yield return null;
			}
		}
		switch (route.type)
		{
			case AutamnAthletic.ActionType.Walk:
			case AutamnAthletic.ActionType.Run:
				RunAsyncAndBlockedResume(_Step(route.type == AutamnAthletic.ActionType.Walk, route.p, route.speed));
				yield return null;
				_Face(route, GetPosition(), route.p);
				break;
			case AutamnAthletic.ActionType.Swing:
				// Without the swing option, a Swing route is simply jumped.
				if (m_Param.swing)
				{
					RunAsyncAndBlockedResume(_RideSwing(route, basePos));
				}
				else
				{
					RunAsyncAndBlockedResume(_Jump(route));
				}
				yield return null;
				break;
			case AutamnAthletic.ActionType.SitUp:
			{
				_Face(route, GetPosition(), route.p);
				// Sits down while moving onto route.p over sitTime, sits for 2 to 4 seconds, then
				// stands up where it is.
				PlayAnimeAndMoveAsync(CharaAnime.Sitdown, route.p, m_Param.sitTime);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sit);
				WaitForSecondWithRequestingAbort(Random.Range(SIT_MIN_TIME, SIT_MAX_TIME));
				yield return null;
				PlayAnimeAsync(CharaAnime.Situp, false);
				yield return null;
				break;
			}
			default:
				// Every other action type is a plain jump to route.p.
				RunAsyncAndBlockedResume(_Jump(route));
				yield return null;
				break;
		}
	}

	private IEnumerator _Step(bool walk, Vector3 to, float speedRate)
	{
		// The route's rate scales walking or running speed and is floored at 0.01, so a zero rate
		// still moves; for example, rate 0.5 with a running speed of 4 gives 2.
		float speed = (walk ? character.WalkSpeed : character.RunningSpeed) * Mathf.Max(speedRate, 0.01f);
		GotoLinerAssignedCharaAnime(to, speed, walk ? CharaAnime.Walk : CharaAnime.Run, true, false, null);
		yield return null;
	}

	/// <summary>Jumps to the route's point, taking the route's facing at jumpTurnRate of the flight.</summary>
	private IEnumerator _Jump(AutamnAthletic.Route route)
	{
		Vector3 from = GetPosition();
		Vector3 to = route.p;
		SetLookDirection(to);
		animeManager.Play(CharaAnime.Jump1);
		while (animeManager.IsPlaying())
		{
			yield return null;
		}
		animeManager.Play(CharaAnime.Jump2);
		// Lifting the midpoint by the jump height makes this control point the top of the arc.
		var arc = new Bezier2(from, (from + to) * 0.5f + Character.JumpVector * DEFAULT_JUMP_HEIGHT, to);
		// Flight time is arc length divided by jump speed times the route rate, never under 0.1 s;
		// for example, length 6, speed 3 and rate 1 give 2 s.
		float time = Mathf.Max(arc.GetLength() / (DEFAULT_JUMP_SPEED * Mathf.Max(route.speed, 0.01f)), 0.1f);
		bool turned = false;
		for (float t = 0f; t < time; )
		{
			t += Time.deltaTime;
			float r = Mathf.Clamp01(t / time);
			// The facing changes once, on the first frame the flight fraction reaches
			// jumpTurnRate; 0.5 turns at mid-air. A rate above 1 is never reached, so the turn
			// comes after landing.
			if (!turned && r >= route.jumpTurnRate)
			{
				turned = true;
				_Face(route, from, to);
			}
			SetPosition(arc.GetPointAtTime(r));
			yield return null;
		}
		SetPosition(to);
		if (!turned)
		{
			_Face(route, from, to);
		}
		animeManager.Play(CharaAnime.Jump3);
		while (animeManager.IsPlaying())
		{
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	/// <summary>
	/// Waits for the swing, hangs on it as it runs from its start to its end ever faster, lets go
	/// onto the route's point, and sends the swing back.
	/// </summary>
	private IEnumerator _RideSwing(AutamnAthletic.Route route, Vector3 basePos)
	{
		// The shared Swing flag marks the swing as taken by another cat; this cat waits until that
		// cat lets go.
		while (m_Athletic.Swing && !m_HoldingSwing)
		{
			animeManager.PlayLoop(CharaAnime.Wait);
			yield return null;
		}
		m_HoldingSwing = true;
		m_Athletic.Swing = true;

		// Swing points and the hang offset pass through RevisionTurn, and all three are relative
		// to the piece's base position.
		Vector3 from = m_Athletic.RevisionTurn(m_Athletic.swingFromPoint);
		Vector3 to = m_Athletic.RevisionTurn(m_Athletic.swingToPoint);
		Vector3 hang = m_Athletic.RevisionTurn(m_Athletic.charaOffset);
		m_Athletic.SetSwingPosition(from);
		PlayJumpMotionAsync(basePos + from + hang, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		yield return null;

		_Face(route, from, to);
		animeManager.PlayLoop(CharaAnime.KeepSwingUpArms);
		float length = (to - from).magnitude;
		float speed = m_Athletic.swingSpeed;
		// Speed grows by acceleration every second from swingSpeed, floored at 0.01, and the
		// distance covered is capped at the length so the ride stops exactly at the far end; for
		// example, a speed of 2 with acceleration 1 is about 3 after one second.
		for (float covered = 0f; covered < length; )
		{
			speed += m_Athletic.acceleration * Time.deltaTime;
			covered = Mathf.Min(covered + Mathf.Max(speed, 0.01f) * Time.deltaTime, length);
			Vector3 swingPos = Vector3.Lerp(from, to, length > 0f ? covered / length : 1f);
			m_Athletic.SetSwingPosition(swingPos);
			SetPosition(basePos + swingPos + hang);
			yield return null;
		}

		PlayJumpMotionAsync(route.p, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		yield return null;
		// The swing is given back only after landing, so the next cat waits until this one is off
		// it.
		_ReleaseSwing();
	}

	/// <summary>Left or right by the move (the other way when the route turns), front or back as the route says.</summary>
	private void _Face(AutamnAthletic.Route route, Vector3 from, Vector3 to)
	{
		// The move's x direction picks the side and route.turn inverts that choice; front or back
		// comes straight from the route.
		character.SetLeftOrRight((from.x > to.x) != route.turn);
		character.SetFrontOrBack(route.front);
		animeManager.UpdateImage();
	}

	private void _HoldWaitPoints(AutamnAthletic.Route route)
	{
		if (m_HoldingWait1 != route.waitPoint1)
		{
			m_HoldingWait1 = route.waitPoint1;
			m_Athletic.WaitPoint1 = route.waitPoint1;
		}
		if (m_HoldingWait2 != route.waitPoint2)
		{
			m_HoldingWait2 = route.waitPoint2;
			m_Athletic.WaitPoint2 = route.waitPoint2;
		}
	}

	private void _ReleaseSwing()
	{
		if (m_HoldingSwing)
		{
			m_HoldingSwing = false;
			m_Athletic.Swing = false;
			m_Athletic.ResetSwingPosition();
		}
	}

	/// <summary>
	/// Clears only the flags this cat holds, so calling it again, or with nothing held, leaves
	/// other cats' flags alone.
	/// </summary>
	private void _ReleaseAll()
	{
		_ReleaseSwing();
		if (m_HoldingWait1)
		{
			m_HoldingWait1 = false;
			m_Athletic.WaitPoint1 = false;
		}
		if (m_HoldingWait2)
		{
			m_HoldingWait2 = false;
			m_Athletic.WaitPoint2 = false;
		}
	}
}
