/*
 * Takes a character from a point between the piano's entry and play points onto the stool, back
 * turned, and loops the piano animation while the piano sound plays and the background music is
 * lowered. It then stands the character up at that same point and sends it to the exit point.
 * _Finish releases the piano at most once, and it is reached from the normal path, the early
 * abort, OnFinished or OnDecopartsMoving, whichever comes first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting down at the piano, playing a tune for a while and leaving by the
/// exit point.
/// </summary>
public class CharacterState_Decoparts_Piano : CharacterState_DecopartsBase
{
	/// <summary>
	/// Set by _Finish so that Piano.Finish runs only once, however many of its callers reach it.
	/// </summary>
	private bool m_Finished;

	public CharacterState_Decoparts_Piano(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Piano)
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
		Piano.RoutineParam param = (Piano.RoutineParam)param_;
		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 entryPosition = basePosition + param.entryPoint;
		Vector3 playPosition = basePosition + param.playPoint;
		Vector3 exitPosition = basePosition + param.exitPoint;
		// sitStartTimings is the fraction of the way from the entry point to the play point. For
		// example, 0.5 puts the sit start halfway between them, and 0 puts it on the entry point.
		Vector3 sitStartPosition = Vector3.Lerp(entryPosition, playPosition, param.sitStartTimings);

		GotoWalkLinerNoNormalize(sitStartPosition);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Sits on the stool with its back to the viewer, towards the keys.
		playing = true;
		character.SetBack();
		SetLookDirectionLR(playPosition);
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, playPosition, param.sitTime);
		yield return null;
		HideShadow();

		PlayLoop(CharaAnime.Piano);
		var sound = SoundManager.GetInstance();
		sound.Play(SoundManager.SE.Piano);
		sound.FadeToLowVolumeBGM(1.0f);
		float playTime = Random.Range(param.minPlayTime, param.maxPlayTime);
		float seLength = sound.GetSELength(SoundManager.SE.Piano);
		// A length of zero or less leaves the random play time as it is. Otherwise playing stops
		// no later than the sound ends.
		if (seLength > 0f)
		{
			playTime = Mathf.Min(playTime, seLength);
		}
		WaitForSecondWithRequestingAbort(playTime);
		yield return null;
		sound.StopSE(SoundManager.SE.Piano);
		sound.FadeToDefaultVolumeBGM(1.0f);

		RestoreShadow();
		PlayAnimeAndMoveAsync(CharaAnime.Situp, sitStartPosition, param.sitTime);
		yield return null;
		playing = false;
		character.SetFront();
		_Finish();
		GotoRunningOrWalkNoNormalizeIfAbort(exitPosition);
		yield return null;
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null)
		{
			return;
		}
		m_Finished = true;
		((Piano)decoparts).Finish();
	}
}
