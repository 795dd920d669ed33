/*
 * Walks a character to the telescope's seat and sits it facing away for a random time between
 * minActionTime and maxActionTime. It then stands the character up, shows it glad unless an abort
 * is pending, and sends it back to the entry point. Positions are offsets from the decoration's
 * local position. The telescope is released once, through _Finish: as soon as the character
 * stands, or earlier on an abort, a moving decoration or the end of the state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting at the telescope and looking at the stars for a while.
/// </summary>
public class CharacterState_Decoparts_StarFesTelescope : CharacterState_DecopartsBase
{
	private StarFesTelescope.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_StarFesTelescope(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_StarFesTelescope)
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
		m_Param = (StarFesTelescope.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;

		// Sits at the eyepiece, its back to the viewer.
		GotoWalkLinerNoNormalize(sitPos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}
		playing = true;
		character.SetBack();
		// Refreshes the image right after the facing change, before the sit-down plays.
		animeManager.UpdateImage();
		PlayAnimeAsync(CharaAnime.Sitdown, false);
		yield return null;
		HideShadow();
		PlayLoop(CharaAnime.SitBack);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minActionTime, m_Param.maxActionTime));
		yield return null;
		PlayAnimeAsync(CharaAnime.Situp, false);
		yield return null;
		RestoreShadow();
		character.SetFront();
		playing = false;
		_Finish();

		// Glad at what it saw.
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
	}

	private void _Finish()
	{
		// m_Param stays null until the routine starts, so an OnFinished that comes earlier
		// releases nothing.
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((StarFesTelescope)decoparts).Finish(m_Param.useMask);
	}
}
