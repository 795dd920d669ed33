/*
 * Runs one character's visit to the shrine, chosen by the isEnteringMode flag of the passed
 * RoutineParam. Dancers lock the shrine's animation and wait for it to be idle. They open the
 * doors, walk in, close them and dance while the BGM plays, then wait for the shrine to allow an
 * exit and walk out. Non-dancers walk through threshold points to the step, sit, and retrace the
 * same points back. _Lock and the m_DoorOpened flag track what this character has requested, so
 * OnFinished and OnDecopartsMoving can undo exactly that. _Finish frees the slot once and stops
 * the music after the last dancer.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the shrine: the first four go in through the sliding doors and dance
/// to the music, the fifth sits outside on the step and listens.
/// </summary>
public class CharacterState_Decoparts_Shrine : CharacterState_DecopartsBase
{
	private Shrine m_Shrine;
	private Shrine.RoutineParam m_Param;
	/// <summary>
	/// True while this character is responsible for the doors being open; used on an early end to
	/// close or reset them.
	/// </summary>
	private bool m_DoorOpened;
	/// <summary>
	/// Mirrors this character's last lock request, so _Lock only sends changes and an unlock is
	/// never sent without a lock.
	/// </summary>
	private bool m_Locked;
	private bool m_Finished;

	public CharacterState_Decoparts_Shrine(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Shrine)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Shrine != null)
		{
			_Lock(false);
			if (m_DoorOpened)
			{
				m_DoorOpened = false;
				// The door is closed through the shrine's own coroutine, since this state is
				// ending and will not run it.
				m_Shrine.StartCoroutine(m_Shrine.CloseDoor());
			}
		}
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_Shrine != null)
		{
			_Lock(false);
			m_DoorOpened = false;
			// When the part is moved, the door is reset at once instead of animated closed.
			m_Shrine.ResetDoor();
		}
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Shrine = (Shrine)decoparts;
		m_Param = (Shrine.RoutineParam)param_;
		if (m_Param.isEnteringMode)
		{
			// The chosen mode runs to completion before _Finish frees the slot.
			RunAsyncAndBlockedResume(_DanceMode());
		}
		else
		{
			RunAsyncAndBlockedResume(_SitMode());
		}
		yield return null;
		_Finish();
	}

	/// <summary>In through the doors, dancing to the music, and out again.</summary>
	private IEnumerator _DanceMode()
	{
		Vector3 basePos = decoparts.transform.localPosition;

		_Lock(true);
		// Waits for any running shrine animation to end before opening the doors, while the lock
		// holds off new ones.
		while (m_Shrine.IsAnimating())
		{
			yield return null;
		}
		RunAsyncAndBlockedResume(m_Shrine.OpenDoor());
		m_DoorOpened = true;
		yield return null;
		foreach (var point in m_Param.toStayPoints)
		{
			GotoRunningLinerNoNormalize(basePos + point, false);
			yield return null;
		}
		GotoRunningLinerNoNormalize(basePos + m_Param.stayPoint, false);
		yield return null;
		m_DoorOpened = false;
		RunAsyncAndBlockedResume(m_Shrine.CloseDoor());
		yield return null;
		_Lock(false);

		// Dances as long as the tune lasts.
		playing = true;
		HideShadow();
		character.SetFront();
		animeManager.UpdateImage();
		m_Shrine.ReqPlayBGM();
		m_Shrine.PlayTapAnimation();
		PlayLoop(CharaAnime.Dance);
		float t = 0f;
		// Every two seconds of dancing, the character flips to a random side and the shrine
		// animates. With soundLength 7, this happens at t = 2, 4 and 6.
		float next = 2f;
		while (t < m_Param.soundLength && !RequestingAbort())
		{
			t += Time.deltaTime;
			if (t >= next)
			{
				next += 2f;
				SetDirection(Random.Range(0, 2) == 0);
				m_Shrine.PlayAnimation();
			}
			yield return null;
		}
		PlayLoop(CharaAnime.Wait);
		playing = false;

		// One at a time out through the doors.
		_Lock(true);
		// CanExitRoom is also required, so dancers leave one at a time.
		while (m_Shrine.IsAnimating() || !m_Shrine.CanExitRoom())
		{
			yield return null;
		}
		RunAsyncAndBlockedResume(m_Shrine.OpenDoor());
		m_DoorOpened = true;
		yield return null;
		RestoreShadow();
		foreach (var point in m_Param.toExitPoints)
		{
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + point);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(basePos + m_Param.exitPoint);
		yield return null;
		SetNormalizePosition();
		m_DoorOpened = false;
		RunAsyncAndBlockedResume(m_Shrine.CloseDoor());
		yield return null;
		_Lock(false);
	}

	/// <summary>Sits on the step outside and listens.</summary>
	private IEnumerator _SitMode()
	{
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;
		// A missing threshold array is treated as empty, so the character walks straight to
		// sitting from where it is.
		var thresholds = m_Param.sitThreasholdPoint ?? new Vector3[0];

		foreach (var point in thresholds)
		{
			GotoWalkLinerNoNormalize(basePos + point);
			yield return null;
		}
		// The place where the walk ended, which is the last threshold, becomes where the character
		// stands up to after sitting.
		Vector3 sitStartPos = GetPosition();
		if (RequestingAbort())
		{
			GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
			yield return null;
			yield break;
		}
		playing = true;
		character.Direction = character.GetDirectionByVector(sitStartPos - sitPos);
		animeManager.UpdateImage();
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPos, -1f);
		yield return null;
		HideShadow();
		PlayLoop(CharaAnime.Sit);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSitTimeSec, m_Param.maxSitTimeSec + 1));
		yield return null;
		RestoreShadow();
		PlayAnimeAndMoveAsync(CharaAnime.Situp, sitStartPos, -1f);
		yield return null;
		playing = false;
		// Starts at the second-to-last threshold because Situp already returns to the last one.
		// With three thresholds the way back is index 1, then 0, then the entry.
		for (int i = thresholds.Length - 2; i >= 0; i--)
		{
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + thresholds[i]);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
	}

	private void _Lock(bool isLock)
	{
		if (m_Locked != isLock)
		{
			m_Locked = isLock;
			m_Shrine.RequestLockAnimation(isLock);
		}
	}

	private void _Finish()
	{
		if (m_Finished || m_Shrine == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		m_Shrine.Finish(m_Param.useMask);
		// The music stops once the last dancer has gone.
		if (m_Param.isEnteringMode && !_AnyDancer())
		{
			m_Shrine.ReqStopBGM();
		}
	}

	/// <summary>True while one of the dancing slots (0 to 3) is still taken.</summary>
	private bool _AnyDancer()
	{
		for (int i = 0; i < 4; i++)
		{
			if (m_Shrine.IsBusyByEntryPoint(i))
			{
				return true;
			}
		}
		return false;
	}
}
