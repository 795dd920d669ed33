/*
 * Runs a cat's visit to a BigUmbrella as one coroutine. The cat runs to the entry point, walks to
 * the seat, either sleeps or sits sideways for a random time, then runs back to the entry point.
 * DecopartsRoutine stores the umbrella and its parameter in fields, so that OnFinished can hand
 * the parameter's useMask back through Finish whenever the state ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat sheltering under the big umbrella: it goes to its seat, sits sideways or curls
/// up to sleep while the rain falls, then gets up and leaves.
/// </summary>
public class CharacterState_Decoparts_BigUmbrella : CharacterState_DecopartsBase
{
	/// <summary>
	/// Null until DecopartsRoutine casts decoparts, so a state that ends before the routine starts
	/// never calls Finish.
	/// </summary>
	private BigUmbrella m_Umbrella;
	private BigUmbrella.RoutineParam m_Param;
	private Vector3 m_EntryPos;

	public CharacterState_Decoparts_BigUmbrella(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_BigUmbrella)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (m_Umbrella != null && m_Param != null)
		{
			m_Umbrella.Finish(m_Param.useMask);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Umbrella = (BigUmbrella)decoparts;
		m_Param = (BigUmbrella.RoutineParam)param_;
		// Entry and seat points are offsets from the umbrella's local position, so the same
		// parameter fits wherever it stands.
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		GotoLinerAssignedCharaAnime(sitPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		playing = true;
		SetLookDirection(m_EntryPos);
		// The float overload of Random.Range includes both bounds, so the stay lasts from
		// minActionTime to maxActionTime seconds.
		float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		// The integer draw is 0 to 99, so sleepPro works as a percentage: 30 sleeps on 30 of 100
		// visits, 0 never sleeps, and 100 or more always does.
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
