/*
 * Walks a character along its route points, climbs the rope to the action point, cheers at the top
 * if not aborted, then jumps to the exit point. The part is released by `_Finish`, which the
 * normal end, an early abort, `OnFinished` and `OnDecopartsMoving` all call; only the first call
 * reaches `RopeClimbing.Finish`.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character climbing the rope up to the top and jumping down by the exit point.
/// </summary>
public class CharacterState_Decoparts_RopeClimbing : CharacterState_DecopartsBase
{
	private RopeClimbing.RoutineParam m_Param;
	/// <summary>
	/// Set by the first `_Finish` call so later calls from the other exit paths don't call `Finish`
	/// on the rope again.
	/// </summary>
	private bool m_Finished;

	public CharacterState_Decoparts_RopeClimbing(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_RopeClimbing)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (decoparts != null)
		{
			((RopeClimbing)decoparts).OnDecopartsMoving();
		}
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		// The points come on the map already.
		m_Param = (RopeClimbing.RoutineParam)param_;
		RopeClimbing rope = (RopeClimbing)decoparts;

		if (m_Param.toActionPoints != null)
		{
			foreach (var point in m_Param.toActionPoints)
			{
				GotoWalkLinerNoNormalize(point);
				yield return null;
			}
		}
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Up the rope, facing the way the rope is climbed.
		playing = true;
		HideShadow();
		bool left = m_Param.direction == RopeClimbing.CLIMBING_DIRECTION.LEFT;
		character.SetBack();
		// Climbing LEFT on an unturned part passes true; the same on a turned part passes false.
		character.SetLeftOrRight(left != decoparts.IsTurned());
		animeManager.UpdateImage();
		SoundManager.GetInstance().Play(rope.m_actionSE);
		// Uses only x and y, so a distance of 3 at crawl speed 1.5 gives a 2-second climb.
		float length = ((Vector2)(m_Param.actionPoint - GetPosition())).magnitude;
		PlayLoopAnimeAndMoveAsync(CharaAnime.RopeClimbing, m_Param.actionPoint, length / character.CrawlSpeed);
		yield return null;

		// A look round from the top.
		character.SetFront();
		animeManager.PlayLoop(CharaAnime.Wait);
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
		playing = false;

		PlayJumpMotionAsync(m_Param.exitPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		RestoreShadow();
		SetNormalizePosition();
		_Finish();
		character.ForceTryUseDcopartsFrame = 3;
	}

	private void _Finish()
	{
		// `m_Param` is still null if the state ends before the routine has started.
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((RopeClimbing)decoparts).Finish(m_Param.useFlag);
	}
}
