using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat using the festival sleeping bag: it sits on the bag and opens it, after a while
/// slips in and sleeps, then wakes, maybe strikes a pose, and hops off, closing the bag behind it.
/// </summary>
public class CharacterState_Decoparts_FesSleepingBag : CharacterState_DecopartsBase
{
	private FesSleepingBag m_Bag;
	private FesSleepingBag.RoutineParam m_Param;
	private bool m_BagUsed;

	public CharacterState_Decoparts_FesSleepingBag(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_FesSleepingBag)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Bag == null || m_Param == null)
		{
			return;
		}
		_ResetBag();
		m_Bag.Finish(m_Param.useFlag);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_ResetBag();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Bag = (FesSleepingBag)decoparts;
		m_Param = (FesSleepingBag.RoutineParam)param_;
		Vector3 sleepStartPos = m_Param.sleepPoint + m_Bag.RevisionTurn(m_Bag.sleepStartOffset);

		GotoLinerAssignedCharaAnime(m_Param.entryPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoLinerAssignedCharaAnime(m_Param.middlePoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		// Sits on the bag and opens it.
		playing = true;
		HideShadow();
		SetDirection(false);
		RunAsyncAndBlockedResume(_Slide(CharaAnime.Sitdown, m_Param.middlePoint, m_Param.actionPoint, m_Param.actionTime, m_Param.actionStartTiming));
		yield return null;
		m_BagUsed = true;
		m_Bag.FesSleepingBagToggle(true);
		animeManager.PlayLoop(CharaAnime.Sit);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minActionTime, m_Param.maxActionTime));
		yield return null;

		// Slips in and sleeps.
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
			SetPosition(sleepStartPos);
			PlayAnimeAndMoveAsync(CharaAnime.SleepBegin, m_Param.sleepPoint, -1f);
			yield return null;
			m_Bag.FesSleeping(true);
			animeManager.PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(Random.Range(m_Param.minPlayTime, m_Param.maxPlayTime));
			yield return null;
			m_Bag.FesSleeping(false);
			PlayAnimeAndMoveAsync(CharaAnime.SleepEnd, sleepStartPos, -1f);
			yield return null;
			if (Random.value < m_Param.poseProbability)
			{
				PlayAnimeAsync(CharaAnime.GladPose, false);
				yield return null;
			}
		}
		else
		{
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
		}
		playing = false;

		// Hops off and closes the bag.
		PlayJumpMotionAsync(m_Param.middlePoint + m_Bag.RevisionTurn(m_Param.jumpOffset), DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		yield return null;
		RestoreShadow();
		_ResetBag();
		GotoLinerAssignedCharaAnime(m_Param.entryPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		SetNormalizePosition();
	}

	private void _ResetBag()
	{
		if (m_BagUsed)
		{
			m_BagUsed = false;
			m_Bag.ResetFesSleepingBag();
		}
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
