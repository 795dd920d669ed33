using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character taking its seat at the hand bells, waiting for the others, ringing a bell
/// while the tune plays, then putting it back and leaving.
/// </summary>
public class CharacterState_Decoparts_HandBells : CharacterState_DecopartsBase
{
	private HandBell m_HandBell;
	private HandBell.RoutineParam m_Param;
	private int m_BellIndex = -1;
	private bool m_Finished;

	public CharacterState_Decoparts_HandBells(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_HandBells)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_ReleaseBell();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_ReleaseBell();
		if (m_HandBell != null)
		{
			m_HandBell.KillPlay();
		}
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_HandBell = (HandBell)decoparts;
		m_Param = (HandBell.RoutineParam)param_;
		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 middlePosition = basePosition + m_Param.middlePoint;
		Vector3 actionPosition = basePosition + m_Param.actionPoint;
		Vector3 sitPosition = actionPosition + m_HandBell.RevisionTurn(m_HandBell.SitdownOffset);
		Vector3 endPosition = basePosition + m_Param.endPoint;

		// Up onto the seat.
		GotoWalkLinerNoNormalize(middlePosition);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}
		HideShadow();
		PlayJumpMotionAsync(actionPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		playing = true;
		SetDirection(false);
		WaitForSecond(m_HandBell.waitTimeOnTop);
		yield return null;
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPosition, m_HandBell.SitTime);
		yield return null;
		PlayLoop(CharaAnime.Sit);

		// The next bell of this seat is taken in hand.
		m_BellIndex = m_Param.Bell.Index;
		m_Param.Bell.CurrentBell = m_HandBell.GetBell(character, m_Param.Bell, m_BellIndex);
		m_Param.Bell.NextIndex();
		_HoldBell();

		// Everyone waits until the group is full or the wait has run out; the first seated starts the tune.
		m_Param.State = HandBell.ActionState.WAIT;
		m_Param.ready = true;
		m_HandBell.AddHasRoute(m_Param);
		while (!m_HandBell.Playing && !RequestingAbort())
		{
			if (m_HandBell.HasRoute.IndexOf(m_Param) == 0 && m_HandBell.CanPlayBell())
			{
				m_HandBell.PlayBGM();
				break;
			}
			yield return null;
		}

		if (!RequestingAbort())
		{
			m_Param.State = HandBell.ActionState.PLAYING;
			PlayLoop(CharaAnime.RingBell);
			m_Param.Bell.BellMove();
			float t = 0f;
			while (t < m_HandBell.PlayingTime && m_HandBell.Playing && !RequestingAbort())
			{
				t += Time.deltaTime;
				_HoldBell();
				yield return null;
			}
		}

		// Puts the bell back and gets down.
		m_Param.State = HandBell.ActionState.END;
		_ReleaseBell();
		PlayAnimeAndMoveAsync(CharaAnime.Situp, actionPosition, m_HandBell.SitTime);
		yield return null;
		playing = false;
		PlayJumpMotionAsync(endPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		RestoreShadow();
		_Finish();
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
	}

	/// <summary>Keeps the bell in front of the cat, at its pick offset.</summary>
	private void _HoldBell()
	{
		var bell = m_Param.Bell;
		if (bell.CurrentBell == null)
		{
			return;
		}
		Vector3 offset = m_HandBell.BaseOffset;
		if (bell.PickOffset != null && m_BellIndex < bell.PickOffset.Length)
		{
			offset += m_HandBell.RevisionTurn(bell.PickOffset[m_BellIndex]);
		}
		bell.CurrentBell.position = character.transform.position + offset;
	}

	/// <summary>Stops the bell and puts it back in its place on the stand.</summary>
	private void _ReleaseBell()
	{
		if (m_Param == null || m_Param.Bell.CurrentBell == null)
		{
			return;
		}
		var bell = m_Param.Bell;
		bell.BellMoveEnd();
		if (m_BellIndex >= 0 && bell.InitPosition != null && m_BellIndex < bell.InitPosition.Length)
		{
			bell.CurrentBell.localPosition = (m_HandBell != null && m_HandBell.IsTurned()) ? bell.InitFlipPosition[m_BellIndex] : bell.InitPosition[m_BellIndex];
		}
		bell.CurrentBell = null;
	}

	private void _Finish()
	{
		if (m_Finished || m_HandBell == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		m_Param.State = HandBell.ActionState.END;
		m_HandBell.HasRoute.Remove(m_Param);
		m_HandBell.Finish(m_Param.useFlag, m_Param.index);
	}
}
