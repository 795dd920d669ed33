/*
 * Runs a cat's visit to a FirePlace as a coroutine. The cat runs to the entry point, walks to its
 * seat, then sleeps or sits sideways for a random time between the parameter's bounds before
 * running back to the entry point. The fireplace and parameter are kept so that OnFinished can
 * release the parameter's useMask through Finish.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat warming itself at the fireplace: it goes to its seat, sits sideways or curls
/// up to sleep by the fire, then gets up and leaves.
/// </summary>
public class CharacterState_Decoparts_FirePlace : CharacterState_DecopartsBase
{
	private FirePlace m_Fire;
	private FirePlace.RoutineParam m_Param;
	private Vector3 m_EntryPos;

	public CharacterState_Decoparts_FirePlace(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_FirePlace)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		// Both fields stay null if the state ends before DecopartsRoutine sets them.
		if (m_Fire != null && m_Param != null)
		{
			m_Fire.Finish(m_Param.useMask);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Fire = (FirePlace)decoparts;
		m_Param = (FirePlace.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		GotoLinerAssignedCharaAnime(sitPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		playing = true;
		// Turns only left or right toward the fireplace's centre, unlike the umbrella, which faces
		// its entry point.
		SetLookDirectionLR(decoparts.GetCenter());
		float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		// sleepPro is a percentage against a draw of 0 to 99: 50 means about half the visits end
		// in sleep.
		if (Random.Range(0, 100) < m_Param.sleepPro)
		{
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
		}
		else
		{
			animeManager.PlayLoop(CharaAnime.SitSide);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
		}
		playing = false;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		SetNormalizePosition();
	}
}
