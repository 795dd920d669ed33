/*
 * Runs one character's visit to the star-festival castle, chosen by the type in RoutineParam. In
 * enter mode the character opens the door, walks through the in-points and closes it. It fades the
 * lamps on, waits, fades them off, and walks out the same way. In climb mode it jumps along the
 * in-points, sings, and jumps along the out-points. m_DoorOpened and m_LumpOn record what this
 * character has switched on, so _Release can turn off exactly that when the state ends early.
 * _Finish frees the slot once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the star-festival castle: it goes in through the door and the lamps
/// light up while it is inside, or it climbs up to the top to sing and jumps down by the door.
/// </summary>
public class CharacterState_Decoparts_StarFesCastle : CharacterState_DecopartsBase
{
	/// <summary>
	/// Seconds for a full lamp fade in either direction.
	/// </summary>
	private const float LUMP_FADE_TIME = 1.0f;

	private StarFesCastle m_Castle;
	private StarFesCastle.RoutineParam m_Param;
	private bool m_DoorOpened;
	/// <summary>
	/// True from the start of a fade-on until the next fade, so _Release switches the lamps off if
	/// the state ends while they are lit or fading.
	/// </summary>
	private bool m_LumpOn;
	private bool m_Finished;

	public CharacterState_Decoparts_StarFesCastle(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_StarFesCastle)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Release();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Release();
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Castle = (StarFesCastle)decoparts;
		m_Param = (StarFesCastle.RoutineParam)param_;
		if (m_Param.type == StarFesCastle.ActionType.CLIMB)
		{
			RunAsyncAndBlockedResume(_ClimbMode());
		}
		else
		{
			RunAsyncAndBlockedResume(_EnterMode());
		}
		yield return null;
		_Finish();
	}

	/// <summary>In through the door; the lamps glow while it is inside.</summary>
	private IEnumerator _EnterMode()
	{
		Vector3 basePos = decoparts.transform.localPosition;

		_Door(true);
		foreach (var point in m_Param.inPoints)
		{
			GotoWalkLinerNoNormalize(basePos + point);
			yield return null;
		}
		_Door(false);
		// On an abort after entering, the door has already been closed, and the character goes
		// straight back to the entry.
		if (RequestingAbort())
		{
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + m_Param.entryPoint);
			yield return null;
			yield break;
		}
		HideShadow();
		playing = true;
		RunAsyncAndBlockedResume(_FadeLump(true));
		yield return null;
		WaitForSecondWithRequestingAbort(m_Param.waitTime);
		yield return null;
		RunAsyncAndBlockedResume(_FadeLump(false));
		yield return null;
		playing = false;

		RestoreShadow();
		_Door(true);
		foreach (var point in m_Param.outPoints)
		{
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + point);
			yield return null;
		}
		_Door(false);
		GotoRunningOrWalkNoNormalizeIfAbort(basePos + m_Param.entryPoint);
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>Up to the top, a song under the stars, and one jump down.</summary>
	private IEnumerator _ClimbMode()
	{
		Vector3 basePos = decoparts.transform.localPosition;

		HideShadow();
		foreach (var point in m_Param.inPoints)
		{
			PlayJumpMotionAsync(basePos + point, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		playing = true;
		character.SetFront();
		animeManager.UpdateImage();
		PlayLoop(CharaAnime.Sing);
		WaitForSecondWithRequestingAbort(m_Param.waitTime);
		yield return null;
		PlayLoop(CharaAnime.Wait);
		playing = false;

		foreach (var point in m_Param.outPoints)
		{
			PlayJumpMotionAsync(basePos + point, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		RestoreShadow();
		// The last out-point is where the jumps end; normal positioning resumes from there.
		SetNormalizePosition();
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
	}

	private IEnumerator _FadeLump(bool on)
	{
		m_LumpOn = on;
		// The lamps are switched on even for a fade-out, so the falling alpha is visible. The
		// final state is set after the fade.
		m_Castle.SetLump(true);
		float t = 0f;
		while (t < LUMP_FADE_TIME)
		{
			t += Time.deltaTime;
			// a goes from 0 to 1 over LUMP_FADE_TIME. With the 1-second time, alpha is 0.5 after
			// half a second, rising for a fade-on and falling for a fade-off.
			float a = Mathf.Clamp01(t / LUMP_FADE_TIME);
			m_Castle.SetLumpAlpha(on ? a : 1f - a);
			yield return null;
		}
		m_Castle.SetLump(on);
	}

	private void _Door(bool open)
	{
		if (m_DoorOpened == open)
		{
			return;
		}
		m_DoorOpened = open;
		if (open)
		{
			m_Castle.OpenDoor();
		}
		else
		{
			m_Castle.CloseDoor();
		}
	}

	private void _Release()
	{
		if (m_Castle == null)
		{
			return;
		}
		// Only closes the door if this character opened it, since _Door ignores a request that
		// changes nothing.
		_Door(false);
		if (m_LumpOn)
		{
			m_LumpOn = false;
			m_Castle.SetLump(false);
		}
	}

	private void _Finish()
	{
		if (m_Finished || m_Castle == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		m_Castle.Finish(m_Param.useMask);
	}
}
