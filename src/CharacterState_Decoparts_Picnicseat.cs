/*
 * Walks a character straight to the sheet's sleep point and lays it down facing a random side. It
 * sleeps for a random time between the given bounds, gets up and returns to the entry point,
 * sometimes looking glad. The parameter is kept in a field because _Finish needs its index to
 * release this place on the sheet.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character lying down for a nap on the picnic sheet.
/// </summary>
public class CharacterState_Decoparts_Picnicseat : CharacterState_DecopartsBase
{
	private Picnicseat.RoutineParam m_Param;
	/// <summary>
	/// Guards _Finish so the sheet place is released once, whichever caller gets there first.
	/// </summary>
	private bool m_Finished;

	public CharacterState_Decoparts_Picnicseat(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Picnicseat)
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
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (Picnicseat.RoutineParam)param_;
		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 entryPosition = basePosition + m_Param.entryPoint;
		Vector3 sleepPosition = basePosition + m_Param.sleepPoint;

		GotoWalkLinerNoNormalize(sleepPosition);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		playing = true;
		// The int Random.Range excludes its upper bound, so this picks 0 or 1 with even odds.
		SetDirection(Random.Range(0, 2) == 0);
		HideShadow();
		PlayAnimeAsync(CharaAnime.SleepBegin, false);
		yield return null;
		PlayLoop(CharaAnime.Sleeping);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSleepTime, m_Param.maxSleepTime));
		yield return null;
		PlayAnimeAsync(CharaAnime.SleepEnd, false);
		yield return null;
		RestoreShadow();
		playing = false;
		_Finish();

		GotoRunningOrWalkNoNormalizeIfAbort(entryPosition);
		yield return null;
		if (!RequestingAbort() && Random.Range(0, 2) == 0)
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
	}

	private void _Finish()
	{
		// Before the routine has stored m_Param there is no index to release, so nothing is done.
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((Picnicseat)decoparts).Finish(m_Param.index);
	}
}
