/*
 * Runs one character's visit to the snow-brick house, picked by the state in RoutineParam. In stay
 * mode the character locks the house animation, goes in through the door and sits by the light
 * while the house animates a random number of times. It then waits its turn and walks out. In
 * slide mode it goes round the back, jumps onto the roof, and waits until the house's slide
 * semaphore lets it in. It slides along the slide route and then leaves. The lock, door and
 * semaphore flags record what this character holds, so _Release can give them back when the state
 * ends or the part moves.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the snow-brick house: it goes in to sit by the light for a while, or,
/// as the extra visitor, climbs round the back onto the roof and slides down it.
/// </summary>
public class CharacterState_Decoparts_SnowBrickHouse : CharacterState_DecopartsBase
{
	private SnowBrickHouse m_House;
	private SnowBrickHouse.RoutineParam m_Param;
	/// <summary>
	/// Entry point in the parent's space, kept so OnDecopartsMoving can put the character back
	/// outside.
	/// </summary>
	private Vector3 m_EntryPos;
	private bool m_DoorOpened;
	private bool m_Locked;
	/// <summary>
	/// True only while this character holds the slide semaphore; _Release gives it back if the
	/// state ends mid-slide.
	/// </summary>
	private bool m_Sliding;
	private bool m_Finished;

	public CharacterState_Decoparts_SnowBrickHouse(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SnowBrickHouse)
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
		RestoreShadow();
		if (m_House != null)
		{
			_Release();
			m_House.ResetDoor();
		}
		SetPosition(m_EntryPos);
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_House = (SnowBrickHouse)decoparts;
		m_Param = (SnowBrickHouse.RoutineParam)param_;
		m_EntryPos = decoparts.transform.localPosition + m_Param.entryPoint;
		if (m_Param.state == SnowBrickHouse.AnimeState.EnteringHouse)
		{
			RunAsyncAndBlockedResume(_StayMode());
		}
		else
		{
			RunAsyncAndBlockedResume(_SlideMode());
		}
		yield return null;
		_Finish();
	}

	/// <summary>In through the door to sit by the light, and out again.</summary>
	private IEnumerator _StayMode()
	{
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 thresholdPos = basePos + m_Param.thresholdPoint;
		Vector3 stayPos = basePos + m_Param.stayPoint;

		_Lock(true);
		// Waits for a running house animation to end before opening the door.
		while (m_House.IsAnimating())
		{
			yield return null;
		}
		_Door(true);
		SetLookDirection(thresholdPos);
		PlayLoopAnimeAndMoveAsync(CharaAnime.Walk, thresholdPos, m_Param.thresholdPointReachTime);
		yield return null;
		SetLookDirection(stayPos);
		PlayLoopAnimeAndMoveAsync(CharaAnime.Walk, stayPos, m_Param.stayPointReachTime);
		yield return null;
		_Door(false);
		_Lock(false);

		playing = true;
		HideShadow();
		m_House.SetLight(true);
		character.SetFront();
		animeManager.UpdateImage();
		PlayAnimeAsync(CharaAnime.Sitdown, false);
		yield return null;
		PlayLoop(CharaAnime.Sit);
		m_House.PlayTapAnimation();
		// The first wait is one second longer than an animation step. It is followed by a random
		// number of further steps, each with a small random gap. An int Random.Range makes the
		// upper count exclusive, for example 2 and 5 give 2 to 4 steps.
		WaitForSecondWithRequestingAbort(m_Param.stayAnimTime + 1.0f);
		yield return null;
		for (int count = Random.Range(m_Param.minStayCount, m_Param.maxStayCount); count > 0 && !RequestingAbort(); count--)
		{
			m_House.PlayAnimation();
			WaitForSecondWithRequestingAbort(m_Param.stayAnimTime + Random.Range(0.1f, 0.5f));
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.Situp, false);
		yield return null;

		// One at a time, once the house is still.
		_Lock(true);
		// Like the way in, the exit waits for the house to be still and to allow leaving, so
		// visitors come out one at a time.
		while (m_House.IsAnimating() || !m_House.CanExitRoom())
		{
			yield return null;
		}
		playing = false;
		RestoreShadow();
		_Door(true);
		GotoRunningLinerNoNormalize(thresholdPos, false);
		yield return null;
		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		SetNormalizePosition();
		_Door(false);
		_Lock(false);
	}

	/// <summary>Round the back, up on the roof, and down the slide when it is free.</summary>
	private IEnumerator _SlideMode()
	{
		foreach (var point in m_House.GetRouteForBehindTheHouse())
		{
			GotoRunningLinerNoNormalize(point, false);
			yield return null;
		}
		HideShadow();
		PlayJumpMotionAsync(m_House.GetRoofPoint(), DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		GotoWalkLinerNoNormalize(m_House.GetWaitPoint());
		yield return null;

		// Waits its turn on the roof.
		playing = true;
		PlayLoop(CharaAnime.Wait);
		// Polls each frame until SemaphoreForSlide(true) succeeds, or the state is asked to abort.
		while (!RequestingAbort() && !m_House.SemaphoreForSlide(true))
		{
			yield return null;
		}
		if (!RequestingAbort())
		{
			m_Sliding = true;
			Vector3[] route = m_House.GetSLideRoute();
			float[] times = m_House.GetSlideTime();
			if (route.Length > 0)
			{
				GotoWalkLinerNoNormalize(route[0]);
				yield return null;
			}
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			// Faces the end of the slide, or keeps the current facing when the route has fewer
			// than two points.
			SetLookDirection(route.Length > 1 ? route[route.Length - 1] : GetPosition());
			PlayLoop(CharaAnime.Sit);
			for (int i = 1; i < route.Length; i++)
			{
				// The time for the segment into route[i] is times[i - 1], with 0.5 seconds when no
				// entry exists. For example, with three route points and times {0.4}, the segments
				// take 0.4 and 0.5 seconds.
				float time = times != null && i - 1 < times.Length ? times[i - 1] : 0.5f;
				PlayLoopAnimeAndMoveAsync(CharaAnime.Sit, route[i], time);
				yield return null;
			}
			m_Sliding = false;
			m_House.SemaphoreForSlide(false);
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
		playing = false;
		RestoreShadow();
		if (RequestingAbort())
		{
			// After an abort the character is still on the roof or slide, so it jumps down to the
			// exit instead of walking.
			PlayJumpMotionAsync(m_House.GetExitPoint(), DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		}
		else
		{
			GotoWalkLinerNoNormalize(m_House.GetExitPoint());
		}
		yield return null;
		SetNormalizePosition();
	}

	private void _Door(bool open)
	{
		// Only changes are sent, so the door is never opened or closed twice in a row by this
		// character.
		if (m_DoorOpened == open)
		{
			return;
		}
		m_DoorOpened = open;
		if (open)
		{
			m_House.OpenDoor();
		}
		else
		{
			m_House.CloseDoor();
		}
	}

	private void _Lock(bool isLock)
	{
		if (m_Locked != isLock)
		{
			m_Locked = isLock;
			m_House.RequestLockAnimation(isLock);
		}
	}

	private void _Release()
	{
		if (m_House == null)
		{
			return;
		}
		_Lock(false);
		_Door(false);
		if (m_Sliding)
		{
			m_Sliding = false;
			m_House.SemaphoreForSlide(false);
		}
	}

	private void _Finish()
	{
		if (m_Finished || m_House == null)
		{
			return;
		}
		m_Finished = true;
		m_House.Finish();
	}
}
