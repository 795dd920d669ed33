/*
 * Walks a character to the chair's middle point and on to a point between there and the seat. It
 * turns the character toward the middle, sits it for actionTime and stands it back up at that
 * point. It then sends it to the exit point. _Finish releases the chair once, from the routine,
 * OnFinished or OnDecopartsMoving.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting on the school chair for a while and leaving by the exit point.
/// </summary>
public class CharacterState_Decoparts_SchoolChairBack : CharacterState_DecopartsBase
{
	private bool m_Finished;

	public CharacterState_Decoparts_SchoolChairBack(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SchoolChairBack)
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
		SchoolChairBack.RoutineParam param = (SchoolChairBack.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 middlePos = basePos + param.middlePoint;
		Vector3 sitPos = basePos + param.actionPoint;
		Vector3 exitPos = basePos + param.exitPoint;
		// sitStartTiming is the fraction of the way from the middle point to the seat. For
		// example, 0.25 stops a quarter of the way there.
		Vector3 sitStartPos = Vector3.Lerp(middlePos, sitPos, param.sitStartTiming);

		GotoWalkLinerNoNormalize(middlePos);
		yield return null;
		GotoWalkLinerNoNormalize(sitStartPos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Turns round and sits down on the chair.
		playing = true;
		// The character faces from the seat toward the middle point, so it sits down facing away
		// from the chair.
		character.Direction = character.GetDirectionByVector(middlePos - sitPos);
		animeManager.UpdateImage();
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown2, sitPos, param.sitdownTime);
		yield return null;
		HideShadow();
		PlayLoop(CharaAnime.Sit2);
		WaitForSecondWithRequestingAbort(param.actionTime);
		yield return null;
		RestoreShadow();
		PlayAnimeAndMoveAsync(CharaAnime.Situp2, sitStartPos, param.situpTime);
		yield return null;
		playing = false;
		_Finish();

		GotoRunningOrWalkNoNormalizeIfAbort(exitPos);
		yield return null;
		SetNormalizePosition();
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null)
		{
			return;
		}
		m_Finished = true;
		((SchoolChairBack)decoparts).Finish();
	}
}
