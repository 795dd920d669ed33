/*
 * Actors and watchers both run to the entry point, register with the rope, then split. They
 * coordinate only through the shared rope object and each param's State and ready fields. The
 * actor walks its routes in order, mounting the unicycle at the first CYCLE route and dismounting
 * at the next other one. It stops at a route marked end or at a tumble, then slides down unless it
 * tumbled. Watchers key off the rope's Playing flag, which the actor raises on mounting and lowers
 * on stopping. OnFinished and OnDecopartsMoving undo whatever step was left half done.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat at the circus tightrope. The actor climbs up along its route, waits on the
/// platform until the watchers are in place (or a while has passed), then rides the unicycle across
/// the rope with the balance bar, the rope sagging under it; it may tumble off into the net. Then it
/// comes down by the slide route. Watchers go to their places, watch the show and leave after it.
/// </summary>
public class CharacterState_Decoparts_CircusTightRope : CharacterState_DecopartsBase
{
	/// <summary>Longest a watcher waits for the show to start.</summary>
	private const float MAX_SHOW_WAIT = 20.0f;
	/// <summary>Longest a watcher watches.</summary>
	private const float MAX_WATCH_TIME = 60.0f;

	private CircusTightRope m_Rope;
	private CircusTightRope.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	private bool m_OnStage;
	private bool m_Cycling;
	private int m_RopeIndex;

	public CharacterState_Decoparts_CircusTightRope(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_CircusTightRope)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Rope == null || m_Param == null)
		{
			return;
		}
		// m_OnStage covers the span from reaching the platform or visit place until back at the
		// entry, so an interrupted cat is put back on the ground at the entry.
		if (m_OnStage)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		if (m_Param.Ctype == CircusTightRope.CharacterType.ACTOR)
		{
			_StopCycle();
			// Clearing Playing here also ends any watcher still waiting on it.
			m_Rope.Playing = false;
			// The actor slot is cleared only if it still names this character, so a newer actor is
			// not dropped.
			if (m_Rope.ActorChara == character)
			{
				m_Rope.SetNull();
			}
		}
		m_Rope.Finish(m_Param.useFlag, m_Param.index);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		m_OnStage = false;
		// m_Cycling is cleared directly, so a later _StopCycle, as in OnFinished, returns at once
		// without touching the cycle visuals.
		m_Cycling = false;
		if (m_Rope != null)
		{
			m_Rope.KillPlay();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Rope = (CircusTightRope)decoparts;
		m_Param = (CircusTightRope.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		// Registration happens only after reaching the entry point, for actors and watchers alike.
		m_Rope.AddHasRoute(m_Param);

		if (m_Param.Ctype == CircusTightRope.CharacterType.ACTOR)
		{
			RunAsyncAndBlockedResume(_Perform(basePos));
		}
		else
		{
			RunAsyncAndBlockedResume(_Watch(basePos + m_Param.visitPoint));
		}
		yield return null;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		m_OnStage = false;
		RestoreShadow();
		SetNormalizePosition();
	}

	private IEnumerator _Perform(Vector3 basePos)
	{
		m_OnStage = true;
		playing = true;
		HideShadow();
		m_Param.State = CircusTightRope.ActionState.ROUTE;
		bool tumbled = false;
		foreach (var route in m_Param.routes)
		{
			// Mounting happens once, at the first CYCLE route; consecutive CYCLE routes keep
			// riding, and the first non-CYCLE route dismounts.
			if (route.type == CircusTightRope.ActionType.CYCLE && !m_Cycling)
			{
				RunAsyncAndBlockedResume(_StartCycle());
				yield return null;
			}
			else if (route.type != CircusTightRope.ActionType.CYCLE && m_Cycling)
			{
				_StopCycle();
			}

			if (route.barHidden)
			{
				m_Rope.VisibleBar(false);
			}
			RunAsyncAndBlockedResume(_Move(route, basePos));
			yield return null;
			if (route.IsSetFront)
			{
				character.SetFront();
				animeManager.UpdateImage();
			}
			if (route.ropeReset)
			{
				// Sets the sag index back to its start, in step with the rope, so the next CYCLE
				// segment counts from zero again.
				m_RopeIndex = 0;
				m_Rope.SetRope(0, true);
			}

			// A tumble needs all three: riding, a route flagged canTumble, and the rope's own
			// consent. The cat then sits out PlayingTime crouched and skips the slide routes.
			if (m_Cycling && route.canTumble && m_Rope.CanTumble())
			{
				// Falls off into the net.
				_StopCycle();
				PlayAnimeAndMoveAsync(CharaAnime.Tumble, basePos + m_Param.tumblePoint, -1f);
				yield return null;
				PlayAnimeAsync(CharaAnime.Surprise, false);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Crouch);
				WaitForSecond(m_Rope.PlayingTime);
				yield return null;
				tumbled = true;
				break;
			}
			if (route.end)
			{
				break;
			}
		}
		// Safe to call again after a tumble, since _StopCycle returns at once when not riding.
		_StopCycle();
		m_Param.State = CircusTightRope.ActionState.CYCLEEND;
		m_Rope.Playing = false;
		playing = false;

		if (!tumbled)
		{
			PlayAnimeAsync(CharaAnime.GladPose, false);
			yield return null;
			foreach (var route in m_Param.slides)
			{
				RunAsyncAndBlockedResume(_Move(route, basePos));
				yield return null;
				if (route.end)
				{
					break;
				}
			}
		}
	}

	/// <summary>Waits on the platform for the watchers, then gets on the unicycle with the bar.</summary>
	private IEnumerator _StartCycle()
	{
		m_Param.State = CircusTightRope.ActionState.CYCLESTART;
		m_Param.ready = true;
		animeManager.PlayLoop(CharaAnime.Wait);
		WaitForSecond(m_Rope.waitTimeOnTop);
		yield return null;
		// No time limit here: the actor stays on the platform until the rope reports the cycle
		// route ready.
		while (!m_Rope.CanReadyCycleRoute())
		{
			yield return null;
		}
		m_Rope.Playing = true;
		m_Cycling = true;
		m_RopeIndex = 0;
		m_Rope.VisibleBar(true);
		m_Rope.VisibleAnimeCycle(true);
		m_Rope.CycleAnime(true);
		_PlaceCycle();
		m_Param.State = CircusTightRope.ActionState.CYCLEMOVE;
	}

	private void _StopCycle()
	{
		if (!m_Cycling)
		{
			return;
		}
		m_Cycling = false;
		m_Param.State = CircusTightRope.ActionState.CYCLESTOP;
		m_Rope.CycleAnime(false);
		m_Rope.VisibleAnimeCycle(false);
		m_Rope.VisibleBar(false);
	}

	private IEnumerator _Move(CircusTightRope.Route route, Vector3 basePos)
	{
		Vector3 to = route.point;
		switch (route.type)
		{
			case CircusTightRope.ActionType.RUN:
				// The route's multiplier is floored at 0.01 so a zero value cannot stop the cat
				// dead.
				GotoLinerAssignedCharaAnime(to, character.RunningSpeed * Mathf.Max(route.runningSpeed, 0.01f), CharaAnime.Run, true, false, null);
				yield return null;
				break;
			case CircusTightRope.ActionType.JUMP:
				PlayJumpMotionAsync(to, m_Rope.jumpSpeed, DEFAULT_JUMP_HEIGHT);
				yield return null;
				break;
			case CircusTightRope.ActionType.CYCLE:
			{
				// Rides along the rope with the unicycle under it.
				Vector3 from = GetPosition();
				SetLookDirectionLR(to);
				if (route.cycleTurn)
				{
					// The side is set from the RIGHT bit of the direction SetLookDirectionLR just
					// chose.
					character.SetLeftOrRight((character.Direction & Character.DIRECTION.RIGHT) != 0);
					animeManager.UpdateImage();
				}
				animeManager.PlayLoop(CharaAnime.CycleMove);
				// Uses only x and y distance over cycleSpeed (floored at 0.01): a distance of 3 at
				// speed 1.5 takes 2 s, while a speed of 0 gives 300 s.
				float time = ((Vector2)(to - from)).magnitude / Mathf.Max(route.cycleSpeed, 0.01f);
				for (float t = 0f; t < time; )
				{
					t += Time.deltaTime;
					SetPosition(Vector3.Lerp(from, to, Mathf.Clamp01(t / time)));
					_PlaceCycle();
					yield return null;
				}
				SetPosition(to);
				_PlaceCycle();
				if (route.canTihgtRope)
				{
					// Each canTihgtRope segment advances the sag one step: after two such segments
					// the index is 2.
					m_RopeIndex++;
					m_Rope.SetRope(m_RopeIndex);
				}
				break;
			}
			case CircusTightRope.ActionType.ACTION:
				GotoLinerAssignedCharaAnime(to, character.WalkSpeed, CharaAnime.Walk, true, false, null);
				yield return null;
				PlayAnimeAsync(CharaAnime.GladPose, false);
				yield return null;
				break;
		}
	}

	/// <summary>Keeps the unicycle under the riding cat.</summary>
	private void _PlaceCycle()
	{
		if (m_Cycling)
		{
			// The cycle is a child of the part, so its local position is the cat's offset from the
			// part plus the turn-corrected CycleOffset.
			m_Rope.CycleTransform.localPosition = GetPosition() - decoparts.transform.localPosition + m_Rope.RevisionTurn(m_Rope.CycleOffset);
		}
	}

	/// <summary>Goes to its place and watches the show from its start to its end.</summary>
	private IEnumerator _Watch(Vector3 visitPos)
	{
		m_Param.State = CircusTightRope.ActionState.VISITOR;
		GotoRunningLinerNoNormalize(visitPos, false);
		yield return null;
		m_OnStage = true;
		playing = true;
		m_Param.ready = true;
		SetLookDirectionLR(decoparts.transform.localPosition);
		animeManager.PlayLoop(CharaAnime.Sit);

		float t = 0f;
		// If the show never starts within MAX_SHOW_WAIT, Playing is still false and the watch loop
		// below is skipped.
		while (!m_Rope.Playing && t < MAX_SHOW_WAIT && !RequestingAbort())
		{
			t += Time.deltaTime;
			yield return null;
		}
		// t grows by 2 per round, so at most 30 rounds; each round has a 1 in 3 chance of a Glad.
		for (t = 0f; m_Rope.Playing && t < MAX_WATCH_TIME && !RequestingAbort(); t += 2.0f)
		{
			if (Random.Range(0, 3) == 0)
			{
				PlayAnimeAsync(CharaAnime.Glad, false);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sit);
			}
			WaitForSecond(2.0f);
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;
		playing = false;
	}
}
