/*
 * Walks a character to the sand bath's middle point, turns it toward the middle and sits it at the
 * action point. The bath's begin animation then heaps sand over it while it sits or sleeps for a
 * random time. Getting up plays the end animation through _Unbury; the character shakes off and
 * returns to the entry point. m_Buried and m_Finished make the end animation and the release each
 * happen once, whether the routine, OnFinished or OnDecopartsMoving gets there first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character lying in the sand bath: the sand heaps over it while it sits or dozes,
/// and falls away when it gets up.
/// </summary>
public class CharacterState_Decoparts_SandBath : CharacterState_DecopartsBase
{
	private SandBath.RoutineParam m_Param;
	/// <summary>
	/// True only between the begin animation and its matching end animation.
	/// </summary>
	private bool m_Buried;
	private bool m_Finished;

	public CharacterState_Decoparts_SandBath(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SandBath)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Unbury();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Unbury();
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (SandBath.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;

		GotoWalkLinerNoNormalize(middlePos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Settles into the sand.
		playing = true;
		// Direction comes from the vector pointing from the action point to the middle point, so
		// the seated character faces the way it came in.
		character.Direction = character.GetDirectionByVector(middlePos - actionPos);
		animeManager.UpdateImage();
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, actionPos, -1f);
		yield return null;
		HideShadow();
		m_Buried = true;
		((SandBath)decoparts).PlayBeginAnimation(m_Param.decoAnimation);

		// sleepPro works as a percentage. The roll is 0 to 99, so a sleepPro of 30 sleeps on rolls
		// 0 to 29.
		bool sleep = Random.Range(0, 100) < m_Param.sleepPro;
		if (sleep)
		{
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			PlayLoop(CharaAnime.Sleeping);
		}
		else
		{
			PlayLoop(CharaAnime.Sit);
		}
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minActionTime, m_Param.maxActionTime));
		yield return null;

		// Shakes the sand off.
		_Unbury();
		if (sleep)
		{
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
		}
		RestoreShadow();
		PlayAnimeAndMoveAsync(CharaAnime.Situp, middlePos, -1f);
		yield return null;
		playing = false;
		_Finish();
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.SitShake);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
	}

	private void _Unbury()
	{
		if (!m_Buried || decoparts == null)
		{
			return;
		}
		m_Buried = false;
		((SandBath)decoparts).PlayEndAnimation(m_Param.decoAnimation);
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((SandBath)decoparts).Finish(m_Param.useMask);
	}
}
