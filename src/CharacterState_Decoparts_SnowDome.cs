/*
 * Runs one character's stay in the snow dome. It walks to the sit point, and a sleepPro percent
 * roll decides whether it sits or sleeps there for a random time. It then gets up and walks back
 * to the entry. _Finish frees this character's slot once, from the normal path, an abort,
 * OnFinished or OnDecopartsMoving.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting (or dozing) inside the snow dome for a while.
/// </summary>
public class CharacterState_Decoparts_SnowDome : CharacterState_DecopartsBase
{
	private SnowDome.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_SnowDome(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SnowDome)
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
		m_Param = (SnowDome.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;

		GotoWalkLinerNoNormalize(sitPos);
		yield return null;
		if (RequestingAbort())
		{
			// An abort on the way in frees the slot and ends without sitting or walking back.
			_Finish();
			yield break;
		}

		playing = true;
		SetDirection(Random.Range(0, 2) == 0);
		HideShadow();
		bool sleep = Random.Range(0, 100) < m_Param.sleepPro;
		if (sleep)
		{
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			PlayLoop(CharaAnime.Sleeping);
		}
		else
		{
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			PlayLoop(CharaAnime.Sit);
		}
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minActionTime, m_Param.maxActionTime));
		yield return null;
		// The closing animation matches whichever one started the stay.
		PlayAnimeAsync(sleep ? CharaAnime.SleepEnd : CharaAnime.Situp, false);
		yield return null;
		RestoreShadow();
		playing = false;
		// The slot is freed before the walk out, so another visitor can take it while this one
		// leaves.
		_Finish();

		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((SnowDome)decoparts).Finish(m_Param.useMask);
	}
}
