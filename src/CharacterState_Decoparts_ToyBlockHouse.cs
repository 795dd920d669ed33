/*
 * Drives one visit to the toy-block house. The character walks to a middle point, steps to the
 * threshold and enters while the door is open. Inside, it performs the action chosen by actionType
 * for a random number of house animations. It then waits until the house is still and CanExitRoom
 * allows leaving, and runs back out. _Lock and _Door remember what they last requested and pass
 * only changes to the house, so the cleanup in OnFinished and OnDecopartsMoving can call them
 * freely. The house is released once through _Finish.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character visiting the toy-block house: in through the door, where it sits, crouches,
/// naps or crawls about while the house lights up and plays, then out again one at a time.
/// </summary>
public class CharacterState_Decoparts_ToyBlockHouse : CharacterState_DecopartsBase
{
	private ToyBlockHouse m_House;
	private ToyBlockHouse.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	/// <summary>
	/// These flags mirror what was last sent to the house, so _Door and _Lock forward only changes.
	/// </summary>
	private bool m_DoorOpened;
	private bool m_Locked;
	private bool m_Finished;

	public CharacterState_Decoparts_ToyBlockHouse(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_ToyBlockHouse)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Lock(false);
		_Door(false);
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		RestoreShadow();
		// Snaps the character back to the entry point when the house moves. The door flag is
		// cleared alongside ResetDoor so that a later _Door(true) is sent again.
		SetPosition(m_EntryPos);
		if (m_House != null)
		{
			_Lock(false);
			m_DoorOpened = false;
			m_House.ResetDoor();
		}
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_House = (ToyBlockHouse)decoparts;
		m_Param = (ToyBlockHouse.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 thresholdPos = basePos + m_Param.thresholdPoint;
		Vector3 stayPos = basePos + m_Param.stayPoint;

		// Up to the door.
		GotoWalkLinerNoNormalize(middlePos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}
		SetLookDirection(thresholdPos);
		// The 0.01 floor keeps the move time above zero when a reach time is set to zero or less.
		PlayLoopAnimeAndMoveAsync(CharaAnime.Walk, thresholdPos, Mathf.Max(m_Param.thresholdPointReachTime, 0.01f));
		yield return null;

		// In.
		_Lock(true);
		// The lock is taken first, and the door opens only once the house has stopped animating.
		while (m_House.IsAnimating())
		{
			yield return null;
		}
		_Door(true);
		SetLookDirection(stayPos);
		PlayLoopAnimeAndMoveAsync(CharaAnime.Walk, stayPos, Mathf.Max(m_Param.stayPointReachTime, 0.01f));
		yield return null;
		HideShadow();
		_Door(false);
		_Lock(false);
		playing = true;

		character.SetFront();
		SetDirection(Random.Range(0, 2) == 0);
		RunAsyncAndBlockedResume(_BeginAction());
		yield return null;
		m_House.PlayTapAnimation();
		WaitForSecondWithRequestingAbort(m_Param.stayAnimTime + 1.0f);
		yield return null;
		// Random.Range on ints excludes the upper bound, so minStayCount 2 and maxStayCount 5 give
		// 2 to 4 rounds. Each round plays the house animation and waits stayAnimTime plus 0.1 to
		// 0.5 seconds.
		for (int count = Random.Range(m_Param.minStayCount, m_Param.maxStayCount); count > 0 && !RequestingAbort(); count--)
		{
			m_House.PlayAnimation();
			if (m_Param.actionType == ToyBlockHouse.ActionType.CIRCUS_SIT_HALF && Random.Range(0, 2) == 0)
			{
				PlayAnimeAsync(CharaAnime.Glad);
				yield return null;
				PlayLoop(CharaAnime.HalfSitting);
			}
			WaitForSecondWithRequestingAbort(m_Param.stayAnimTime + Random.Range(0.1f, 0.5f));
			yield return null;
		}
		RunAsyncAndBlockedResume(_EndAction());
		yield return null;

		// Out, one at a time once the house is still.
		_Lock(true);
		// Holds the lock until the house is still and CanExitRoom allows leaving.
		while (m_House.IsAnimating() || !m_House.CanExitRoom())
		{
			yield return null;
		}
		playing = false;
		RestoreShadow();
		_Door(true);
		GotoRunningLinerNoNormalize(thresholdPos, false);
		yield return null;
		_Door(false);
		_Lock(false);
		GotoRunningLinerNoNormalize(middlePos, false);
		yield return null;
		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		// The moves used NoNormalize, so the position is normalized once the character is back at
		// the entry point.
		SetNormalizePosition();
		_Finish();
	}

	/// <summary>
	/// Starts the stay loop for actionType. Any type other than SIT, SLEEP and CRAWL falls to the
	/// half-sitting loop.
	/// </summary>
	private IEnumerator _BeginAction()
	{
		switch (m_Param.actionType)
		{
			case ToyBlockHouse.ActionType.SIT:
				PlayAnimeAsync(CharaAnime.Sitdown, false);
				yield return null;
				PlayLoop(CharaAnime.Sit);
				break;
			case ToyBlockHouse.ActionType.SLEEP:
				PlayAnimeAsync(CharaAnime.SleepBegin, false);
				yield return null;
				PlayLoop(CharaAnime.Sleeping);
				break;
			case ToyBlockHouse.ActionType.CRAWL:
				PlayLoop(CharaAnime.Crawl);
				break;
			default:
				PlayLoop(CharaAnime.HalfSitting);
				break;
		}
	}

	/// <summary>
	/// Only SIT and SLEEP have a getting-up animation; every action type ends on the Wait loop.
	/// </summary>
	private IEnumerator _EndAction()
	{
		switch (m_Param.actionType)
		{
			case ToyBlockHouse.ActionType.SIT:
				PlayAnimeAsync(CharaAnime.Situp, false);
				yield return null;
				break;
			case ToyBlockHouse.ActionType.SLEEP:
				PlayAnimeAsync(CharaAnime.SleepEnd, false);
				yield return null;
				break;
		}
		PlayLoop(CharaAnime.Wait);
	}

	private void _Door(bool open)
	{
		if (m_House == null || m_DoorOpened == open)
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
		if (m_House != null && m_Locked != isLock)
		{
			m_Locked = isLock;
			m_House.RequestLockAnimation(isLock);
		}
	}

	/// <summary>
	/// Guarded by m_Finished and by m_House and m_Param, which stay null until the routine has
	/// started.
	/// </summary>
	private void _Finish()
	{
		if (m_Finished || m_House == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		m_House.Finish(m_Param.useFlag);
	}
}
