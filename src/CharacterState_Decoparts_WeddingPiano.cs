/*
 * Walks a character to a spot between the entry and play points and sits it at the keys with its
 * back turned. It plays the piano loop and sound for a random time, then gets up, releases the
 * piano and goes to the exit point. There it shows gladness unless an abort is pending.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting down at the wedding piano, playing its tune for a while and
/// leaving by the exit point.
/// </summary>
public class CharacterState_Decoparts_WeddingPiano : CharacterState_DecopartsBase
{
	private bool m_Finished;

	public CharacterState_Decoparts_WeddingPiano(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_WeddingPiano)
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
		WeddingPiano.RoutineParam param = (WeddingPiano.RoutineParam)param_;
		WeddingPiano piano = (WeddingPiano)decoparts;
		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 entryPosition = basePosition + param.entryPoint;
		Vector3 playPosition = basePosition + param.playPoint;
		Vector3 exitPosition = basePosition + param.exitPoint;
		// Lerp clamps the timing to 0..1. With entry (0,0,0), play (2,0,0) and timing 0.75, the
		// character stops at (1.5,0,0) and the sit-down covers the last quarter.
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
		piano.PianoPlaySE();
		WaitForSecondWithRequestingAbort(Random.Range(param.minPlayTime, param.maxPlayTime));
		yield return null;
		// Stopped right after the wait, so the sound runs only while the piano loop plays.
		piano.PianoStopSE();

		// The shadow returns before the sit-up slides the character back to sitStartPosition.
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
		// This state keeps no stored param, so only the flag and the decoration guard the release.
		if (m_Finished || decoparts == null)
		{
			return;
		}
		m_Finished = true;
		((WeddingPiano)decoparts).Finish();
	}
}
