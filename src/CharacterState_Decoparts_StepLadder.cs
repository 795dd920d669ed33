using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character climbing the step ladder: it steps up, jumps to the top, looks around
/// from up there and sometimes sits a while, then jumps down.
/// </summary>
public class CharacterState_Decoparts_StepLadder : CharacterState_DecopartsBase
{
	private bool m_Finished;

	public CharacterState_Decoparts_StepLadder(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_StepLadder)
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
		StepLadder.RoutineParam param = (StepLadder.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + param.entryPoint;
		Vector3 stepPos = basePos + param.stepPoint;
		Vector3 sitPos = basePos + param.sitPoint;

		// Up a step, then up to the top.
		HideShadow();
		PlayJumpMotionAsync(stepPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		yield return null;
		PlayJumpMotionAsync(sitPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		yield return null;
		playing = true;

		LookAround(Random.Range(param.lookAroundMinTime, param.lookAroundMaxTime));
		yield return null;
		if (!RequestingAbort() && Random.value < param.sitParsent)
		{
			SetDirection(Random.Range(0, 2) == 0);
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(Random.Range(param.minSitTime, Mathf.Max(param.minSitTime, param.maxSitTime)));
			yield return null;
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
		}
		playing = false;

		// Down the way it came.
		PlayJumpMotionAsync(stepPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		yield return null;
		PlayJumpMotionAsync(entryPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
		yield return null;
		RestoreShadow();
		SetNormalizePosition();
		_Finish();
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null)
		{
			return;
		}
		m_Finished = true;
		((StepLadder)decoparts).Finish();
	}
}
