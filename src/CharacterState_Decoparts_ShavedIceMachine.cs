/*
 * Runs one character's visit to the shaved-ice machine, using the RoutineParam passed into
 * DecopartsRoutine. The character either eats cups of shaved ice for a random span, sometimes
 * jumping from the cold, or, when the sleep flag is set, naps across the bench. m_Param and
 * m_SeatIndex are set at the start of the routine. _ShowIce and _HideIce use them to toggle only
 * this seat's cup sprites. _Finish frees the seat through the machine exactly once, whether the
 * routine ends normally, is aborted, the state finishes, or the part is moved.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the shaved-ice bench: it sits and eats shaved ice (now and then the cold
/// makes it jump), or, finding the bench empty, lies down across it for a nap.
/// </summary>
public class CharacterState_Decoparts_ShavedIceMachine : CharacterState_DecopartsBase
{
	private ShavedIceMachine.RoutineParam m_Param;
	/// <summary>
	/// Seat index taken from a single-bit use mask, or -1 when the mask covers more than one seat;
	/// it selects which option sprites count as this character's cup.
	/// </summary>
	private int m_SeatIndex = -1;
	/// <summary>
	/// Guards _Finish so the machine's Finish runs once, even though normal exit, abort, OnFinished
	/// and OnDecopartsMoving all call it.
	/// </summary>
	private bool m_Finished;

	public CharacterState_Decoparts_ShavedIceMachine(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_ShavedIceMachine)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		// Hides the cup in case the state ends mid-eating; _HideIce tolerates a null m_Param for
		// states that never started the routine.
		_HideIce();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_HideIce();
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (ShavedIceMachine.RoutineParam)param_;
		ShavedIceMachine machine = (ShavedIceMachine)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;
		Vector3 exitPos = basePos + m_Param.exitPoint;
		// sitStartPos is the fraction sitStartTiming of the way from the entry point to the seat.
		// For example, a timing of 0.5 puts it halfway, and the character walks there before the
		// sit-down animation carries it onto the seat.
		Vector3 sitStartPos = Vector3.Lerp(entryPos, sitPos, m_Param.sitStartTiming);
		m_SeatIndex = _SeatIndex(m_Param.useMask);

		GotoWalkLinerNoNormalize(sitStartPos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}
		playing = true;
		// Faces the character from the seat back toward the entry, so it sits facing away from
		// where it will sit down.
		character.Direction = character.GetDirectionByVector(entryPos - sitPos);
		animeManager.UpdateImage();

		if (m_Param.sleep)
		{
			// Lies across the whole bench.
			Vector3 sleepPos = basePos + m_Param.sleepPoint;
			PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPos, m_Param.sitTime);
			yield return null;
			HideShadow();
			SetPosition(sleepPos);
			// Random facing, left or right, for the nap.
			SetDirection(Random.Range(0, 2) == 0);
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(Random.Range(m_Param.sleepingMinTime, m_Param.sleepingMaxTime));
			yield return null;
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
			// Returns to the sit point so the shared Situp move below starts from the same place
			// in both branches.
			SetPosition(sitPos);
		}
		else
		{
			PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPos, m_Param.sitTime);
			yield return null;
			HideShadow();
			// The machine's animation and particles start per sitter; _Finish stops them only when
			// the machine reports it is no longer busy.
			machine.PlayDecoAnimation();
			machine.PlayDecoParticle();

			float time = Random.Range(m_Param.actionMinTime, m_Param.actionMaxTime);
			float t = 0f;
			while (t < time && !RequestingAbort())
			{
				// A cup of shaved ice.
				_ShowIce();
				PlayAnimeAsync(CharaAnime.EatBegin, false);
				yield return null;
				PlayLoop(CharaAnime.EatMiddle);
				WaitForSecondWithRequestingAbort(m_Param.shavedIceTime);
				yield return null;
				PlayAnimeAsync(CharaAnime.EatEnd, false);
				yield return null;
				_HideIce();
				// Each cup counts as its eating time plus the one-second sit that follows. With
				// shavedIceTime 3 and an action time of 10, cups end at t = 4, 8 and 12, so three
				// cups are eaten. This is only a count of time, not a measured one.
				t += m_Param.shavedIceTime + 1f;

				// The cold goes to its head: it jumps, then sits with its eyes shut until it passes.
				if (Random.Range(0, 100) < m_Param.jumpRate && !RequestingAbort())
				{
					Vector3 here = GetPosition();
					PlayAnimeAsync(CharaAnime.SurpriseMute, false);
					yield return null;
					PlayJumpMotionAsync(here, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * m_Param.jumpHeightRate);
					yield return null;
					// The eyes-closed span is added to t too, so a jump shortens the number of
					// cups left.
					float close = Random.Range(m_Param.closeMinTime, m_Param.closeMaxTime);
					PlayLoop(CharaAnime.Sit);
					WaitForSecondWithRequestingAbort(close);
					yield return null;
					t += close;
				}
				PlayLoop(CharaAnime.Sit);
				WaitForSecondWithRequestingAbort(1f);
				yield return null;
			}
		}

		RestoreShadow();
		PlayAnimeAndMoveAsync(CharaAnime.Situp, sitStartPos, m_Param.sitTime);
		yield return null;
		playing = false;
		_Finish();
		GotoRunningOrWalkNoNormalizeIfAbort(exitPos);
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>The seat of a one-seat mask; -1 for the whole bench.</summary>
	private static int _SeatIndex(int useMask)
	{
		// Bits 0 to 30 only. A mask of 4 returns 2, while a mask of 6 or 0 matches no single bit
		// and returns -1.
		for (int i = 0; i < 31; i++)
		{
			if (useMask == (1 << i))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>Shows the cup sprites that belong to this seat.</summary>
	private void _ShowIce()
	{
		if (m_Param.optionSprites == null)
		{
			return;
		}
		foreach (var option in m_Param.optionSprites)
		{
			if (option.index == m_SeatIndex && option.sprite != null)
			{
				option.sprite.enabled = true;
				// Restores full colour in case _HideIce left the sprite at defaultColor.
				option.sprite.color = Color.white;
			}
		}
	}

	private void _HideIce()
	{
		if (m_Param == null || m_Param.optionSprites == null)
		{
			return;
		}
		foreach (var option in m_Param.optionSprites)
		{
			if (option.index == m_SeatIndex && option.sprite != null)
			{
				option.sprite.color = m_Param.defaultColor;
				option.sprite.enabled = false;
			}
		}
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		var machine = (ShavedIceMachine)decoparts;
		machine.Finish(m_Param.useMask);
		// Only the last user of the machine stops its shared animation and particles.
		if (!machine.IsBusy())
		{
			machine.StopDecoAnimation();
			machine.StopDecoParticle();
		}
	}
}
