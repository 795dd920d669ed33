using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat at the festival table: it comes round to its seat and sits a while facing the
/// seat's way, or on a sleeping place hops up and naps across the table; then it leaves by the
/// seat's exit point.
/// </summary>
public class CharacterState_Decoparts_FesTable : CharacterState_DecopartsBase
{
	private FesTable m_Table;
	private FesTable.RoutineParam m_Param;
	private Vector3 m_ExitPos;
	private bool m_Seated;

	public CharacterState_Decoparts_FesTable(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_FesTable)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Table == null || m_Param == null)
		{
			return;
		}
		if (m_Seated)
		{
			SetPosition(m_ExitPos);
			SetNormalizePosition();
		}
		m_Table.Finish(m_Param.useFlag, m_Param.index);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		m_Seated = false;
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Table = (FesTable)decoparts;
		m_Param = (FesTable.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 offset = m_Table.RevisionTurn(m_Table.baseOffset);
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 middleTwoPos = basePos + m_Param.middlePointTwo;
		Vector3 seatPos = basePos + m_Param.actionPoint + offset;
		Vector3 sleepPos = basePos + m_Param.sleepPoint + offset;
		m_ExitPos = basePos + m_Param.exitPoint;

		GotoLinerAssignedCharaAnime(entryPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoRunningLinerNoNormalize(new[] { middlePos, middleTwoPos }, false);
		yield return null;

		m_Seated = true;
		playing = true;
		if (m_Param.type == FesTable.ActionType.SLEEP)
		{
			// Hops up and naps across the table.
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecond(m_Table.waitTimeOnTop);
			yield return null;
			HideShadow();
			PlayJumpMotionAsync(sleepPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			_FaceSeatWay();
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(Random.Range(m_Table.minActionTime, m_Table.maxActionTime) * 2f);
			yield return null;
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
			PlayJumpMotionAsync(middleTwoPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			RestoreShadow();
		}
		else
		{
			_FaceSeatWay();
			RunAsyncAndBlockedResume(_Slide(CharaAnime.Sitdown, middleTwoPos, seatPos, m_Param.actionTime, m_Param.actionStartTiming));
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			float time = Random.Range(m_Table.minActionTime, m_Table.maxActionTime);
			WaitForSecondWithRequestingAbort(time * 0.5f);
			yield return null;
			if (!RequestingAbort())
			{
				PlayAnimeAsync(Random.Range(0, 2) == 0 ? CharaAnime.SitShake : CharaAnime.GladMute2);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sit);
			}
			WaitForSecondWithRequestingAbort(time * 0.5f);
			yield return null;
			RunAsyncAndBlockedResume(_Slide(CharaAnime.Situp, seatPos, middleTwoPos, m_Param.actionTime, 0f));
			yield return null;
		}
		playing = false;

		GotoRunningLinerNoNormalize(new[] { middlePos, m_ExitPos }, false);
		yield return null;
		m_Seated = false;
		SetNormalizePosition();
	}

	/// <summary>Faces the way the seat is set, mirrored on a turned table.</summary>
	private void _FaceSeatWay()
	{
		character.SetFront();
		character.SetLeftOrRight((m_Param.flipping == FesTable.Flipping.LEFT) != decoparts.IsTurned());
		animeManager.UpdateImage();
	}

	/// <summary>
	/// Plays the animation for time and moves from one point to the other in the part of it that
	/// follows startTiming (a share of time).
	/// </summary>
	private IEnumerator _Slide(CharaAnime anime, Vector3 from, Vector3 to, float time, float startTiming)
	{
		animeManager.Play(anime);
		float start = time * Mathf.Clamp01(startTiming);
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			float r = time - start > 0f ? Mathf.Clamp01((t - start) / (time - start)) : 1f;
			SetPosition(Vector3.Lerp(from, to, r));
			yield return null;
		}
		SetPosition(to);
	}
}
