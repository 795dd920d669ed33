using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat sitting at the frog fountain. On the splash place it sits on the rim while the
/// frog spouts water, gets splashed and is startled; elsewhere it just sits a while. It leaves by
/// its exit point.
/// </summary>
public class CharacterState_Decoparts_FrogFountain : CharacterState_DecopartsBase
{
	private FrogFountain m_Fountain;
	private FrogFountain.RoutineParam m_Param;
	private bool m_Spouting;

	public CharacterState_Decoparts_FrogFountain(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_FrogFountain)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (m_Fountain == null || m_Param == null)
		{
			return;
		}
		_StopSpout();
		m_Fountain.Finish(m_Param.useMask);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_StopSpout();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Fountain = (FrogFountain)decoparts;
		m_Param = (FrogFountain.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;
		Vector3 exitPos = basePos + m_Param.exitPoint;
		Vector3 seatPos = m_Param.splash ? basePos + m_Param.sitPoint : actionPos;
		float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);

		GotoLinerAssignedCharaAnime(entryPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoLinerAssignedCharaAnime(middlePos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoLinerAssignedCharaAnime(actionPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		playing = true;
		SetLookDirectionLR(middlePos);
		RunAsyncAndBlockedResume(_Slide(CharaAnime.Sitdown, actionPos, seatPos, m_Param.sitTime, m_Param.sitStartTiming));
		yield return null;
		animeManager.PlayLoop(CharaAnime.Sit);

		if (m_Param.splash)
		{
			// The frog spouts; half way through the cat gets splashed.
			m_Spouting = true;
			m_Fountain.PlayFountainAnimation();
			m_Fountain.PlayWaterAnimation();
			WaitForSecondWithRequestingAbort(time * 0.5f);
			yield return null;
			m_Fountain.PlaySplashAnimation();
			PlayAnimeAsync(CharaAnime.Surprise, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(time * 0.5f);
			yield return null;
			_StopSpout();
		}
		else
		{
			WaitForSecondWithRequestingAbort(time);
			yield return null;
		}

		RunAsyncAndBlockedResume(_Slide(CharaAnime.Situp, seatPos, actionPos, m_Param.sitTime, 0f));
		yield return null;
		playing = false;

		GotoLinerAssignedCharaAnime(middlePos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoLinerAssignedCharaAnime(exitPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		SetNormalizePosition();
	}

	private void _StopSpout()
	{
		if (m_Spouting)
		{
			m_Spouting = false;
			m_Fountain.StopAnimation();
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
