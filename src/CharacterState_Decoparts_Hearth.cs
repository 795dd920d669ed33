/*
 * Runs a character sitting at a Hearth as a coroutine. It walks to the middle point and then to a
 * point part way toward the seat, turns to face along the entry-to-seat line, and slides onto the
 * seat while playing Sitdown. It sits with its shadow hidden for a random time, rises back to the
 * start point, and returns to the entry point. _Finish hands the useFlag back to the hearth at the
 * end, after an abort, when the hearth is moved and when the state finishes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting down by the hearth to warm itself for a while.
/// </summary>
public class CharacterState_Decoparts_Hearth : CharacterState_DecopartsBase
{
	private Hearth.RoutineParam m_Param;

	public CharacterState_Decoparts_Hearth(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Hearth)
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
		m_Param = (Hearth.RoutineParam)param_;
		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 entryPosition = basePosition + m_Param.entryPoint;
		Vector3 middlePosition = basePosition + m_Param.middlePoint;
		Vector3 sitPosition = basePosition + m_Param.actionPoint;
		// The sitting down starts part way from the middle point to the seat.
		Vector3 sitStartPosition = Vector3.Lerp(middlePosition, sitPosition, m_Param.actionStartTiming);

		// With actionStartTiming 0.25 the walk stops a quarter of the way from the middle point to
		// the seat, and Sitdown covers the remaining three quarters.
		GotoWalkLinerNoNormalize(middlePosition);
		yield return null;
		GotoWalkLinerNoNormalize(sitStartPosition);
		yield return null;
		// An abort during the approach ends the visit here, before the character has sat down.
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Sits facing the fire.
		character.Direction = character.GetDirectionByVector(sitPosition - entryPosition);
		animeManager.UpdateImage();
		playing = true;
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPosition, m_Param.actionTime);
		yield return null;
		// The shadow is hidden only once Sitdown has finished, and shown again before Situp
		// starts.
		HideShadow();
		PlayLoop(CharaAnime.Sit);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSitTime, m_Param.maxSitTime));
		yield return null;

		RestoreShadow();
		// Rising moves back to the sit start point, not the middle point, before heading to the
		// entry point.
		PlayAnimeAndMoveAsync(CharaAnime.Situp, sitStartPosition, m_Param.situpTime);
		yield return null;
		playing = false;
		GotoRunningOrWalkNoNormalizeIfAbort(entryPosition);
		yield return null;
		_Finish();
	}

	/// <summary>
	/// Does nothing until DecopartsRoutine has stored the parameter, so it can be called from any
	/// of its callers at any time.
	/// </summary>
	private void _Finish()
	{
		if (decoparts != null && m_Param != null)
		{
			((Hearth)decoparts).Finish(m_Param.useFlag);
		}
	}
}
