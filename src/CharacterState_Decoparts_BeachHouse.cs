using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat playing at the beach house: it comes in by the middle point, spins round at the
/// turn point, dances its way from the break point to the break end, then at its action point waits
/// a while and sits about, strikes poses, or jumps up for a nap; it leaves the same way back.
/// </summary>
public class CharacterState_Decoparts_BeachHouse : CharacterState_DecopartsBase
{
	private BeachHouse m_House;
	private BeachHouse.RoutineParam m_Param;

	public CharacterState_Decoparts_BeachHouse(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_BeachHouse)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		if (m_House != null && m_Param != null)
		{
			m_House.Finish(m_Param.useFlag);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_House = (BeachHouse)decoparts;
		m_Param = (BeachHouse.RoutineParam)param_;
		var p = m_Param;

		GotoRunningLinerNoNormalize(new[] { p.entryPoint, p.middlePoint, p.turnPoint }, false);
		yield return null;

		// Spins round, ending up facing back.
		playing = true;
		SetLookDirection(p.turnEndPoint);
		PlayAnimeAndMoveAsync(CharaAnime.FastTurn, p.turnEndPoint, -1f);
		yield return null;
		SetLookDirection(p.turnPoint);

		// Dances along.
		GotoRunningLinerNoNormalize(p.breakPoint, false);
		yield return null;
		SetLookDirection(p.breakEndPoint);
		PlayAnimeAndMoveAsync(Random.Range(0, 2) == 0 ? CharaAnime.FastDance : CharaAnime.HipDance, p.breakEndPoint, -1f);
		yield return null;

		// Waits a while before the action starts; a sitting cat sits down onto its place from here.
		if (p.actionType != BeachHouse.ActionType.SIT_AROUND)
		{
			GotoLinerAssignedCharaAnime(p.actionPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Wait);
		WaitForSecondWithRequestingAbort(Random.Range(p.minActionTime, p.maxActionTime));
		yield return null;

		float playTime = Random.Range(p.minPlayTime, p.maxPlayTime);
		switch (p.actionType)
		{
			case BeachHouse.ActionType.SIT_AROUND:
				SetDirection(false);
				RunAsyncAndBlockedResume(_Slide(CharaAnime.Sitdown, p.breakEndPoint, p.actionPoint, p.actionTime, p.actionStartTiming));
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sit);
				WaitForSecondWithRequestingAbort(p.sittingTime + playTime);
				yield return null;
				RunAsyncAndBlockedResume(_Slide(CharaAnime.Situp, p.actionPoint, p.actionPoint, p.actionTime, 0f));
				yield return null;
				break;
			case BeachHouse.ActionType.RANDOM_POSE:
				for (float t = 0f; t < playTime && !RequestingAbort(); )
				{
					if (Random.value < p.poseProbability)
					{
						CharaAnime pose = Random.Range(0, 2) == 0 ? CharaAnime.GladPose : CharaAnime.SigPoseReserve;
						PlayAnimeAsync(pose, false);
						yield return null;
						t += animeManager.GetAnimeLength(pose);
					}
					else
					{
						LookAround(1.0f);
						yield return null;
						t += 1.0f;
					}
				}
				animeManager.PlayLoop(CharaAnime.Wait);
				break;
			case BeachHouse.ActionType.JUMP_SLEEP:
			{
				Vector3 bedPos = p.actionPoint + p.jumpOffset;
				HideShadow();
				PlayJumpMotionAsync(bedPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
				SetDirection(false);
				PlayAnimeAsync(CharaAnime.SleepBegin, false);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sleeping);
				WaitForSecondWithRequestingAbort(playTime);
				yield return null;
				PlayAnimeAsync(CharaAnime.SleepEnd, false);
				yield return null;
				PlayJumpMotionAsync(p.actionPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
				RestoreShadow();
				break;
			}
		}
		playing = false;

		// Back the same way, spinning round again at the turn.
		GotoRunningLinerNoNormalize(new[] { p.breakEndPoint, p.breakPoint, p.turnEndPoint }, false);
		yield return null;
		SetLookDirection(p.turnPoint);
		PlayAnimeAndMoveAsync(CharaAnime.FastTurn, p.turnPoint + p.reverseTurnOffset, -1f);
		yield return null;
		GotoRunningLinerNoNormalize(new[] { p.middlePoint, p.entryPoint }, false);
		yield return null;
		SetNormalizePosition();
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
