using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat going into the cloud house: the cloud wall clears while it passes, it looks
/// around inside as the house plays its animations, sometimes jumps up to the seat for a rest, and
/// leaves the way it came.
/// </summary>
public class CharacterState_Decoparts_EnterCloudHouse : CharacterState_DecopartsBase
{
	private CloudHouse m_House;
	private CloudHouse.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	private bool m_Locking;
	private bool m_DoorOpening;
	private bool m_Inside;

	public CharacterState_Decoparts_EnterCloudHouse(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_EnterCloudHouse)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_House == null)
		{
			return;
		}
		_Lock(false);
		_Door(false);
		if (m_Inside)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_House.Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_House != null)
		{
			_Lock(false);
			m_DoorOpening = false;
			m_House.ResetDoor();
			m_House.CloseDoor();
			if (m_Inside)
			{
				m_Inside = false;
				SetPosition(m_EntryPos);
			}
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_House = (CloudHouse)decoparts;
		m_Param = (CloudHouse.RoutineParam)param_;

		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 thresholdPos = basePos + m_Param.thresholdPoint;
		Vector3 stayPos = basePos + m_Param.stayPoint;
		Vector3 stepPos = basePos + m_Param.stepPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;

		GotoRunningLinerNoNormalize(new[] { m_EntryPos, thresholdPos }, false);
		yield return null;

		// The cloud wall clears while the cat passes through.
		_Door(true);
		m_Inside = true;
		GotoRunningLinerNoNormalize(stayPos, false);
		yield return null;
		_Door(false);
		playing = true;

		m_House.PlayTapAnimation();
		for (int count = Random.Range(m_Param.minStayCount, m_Param.maxStayCount + 1); count > 0 && !RequestingAbort(); count--)
		{
			LookAround(Random.Range(m_Param.lookAroundMinTime, m_Param.lookAroundMaxTime));
			yield return null;
			m_House.PlayAnimation();
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecondWithRequestingAbort(m_Param.stayAnimTime);
			yield return null;
		}

		// Sometimes rests up on the seat.
		if (!RequestingAbort() && Random.value < m_Param.sitParsent)
		{
			GotoRunningLinerNoNormalize(stepPos, false);
			yield return null;
			PlayJumpMotionAsync(sitPos, m_Param.jumpSpeed, m_Param.jumpHeight);
			yield return null;
			SetDirection(false);
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSitTime, m_Param.maxSitTime));
			yield return null;
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
			PlayJumpMotionAsync(stepPos, m_Param.jumpSpeed, m_Param.jumpHeight);
			yield return null;
			GotoRunningLinerNoNormalize(stayPos, false);
			yield return null;
		}

		// One cat at a time leaves, once the house is still.
		_Lock(true);
		while (m_House.IsAnimating() || !m_House.CanExitRoom())
		{
			yield return null;
		}
		playing = false;
		_Door(true);
		GotoRunningLinerNoNormalize(thresholdPos, false);
		yield return null;
		m_Inside = false;
		_Door(false);
		_Lock(false);
		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		SetNormalizePosition();
	}

	private void _Lock(bool isLock)
	{
		if (m_Locking != isLock)
		{
			m_Locking = isLock;
			m_House.RequestLockAnimation(isLock);
		}
	}

	/// <summary>Opening holds an open request so that no other cat's CloseDoor shuts the wall on this one.</summary>
	private void _Door(bool open)
	{
		if (m_DoorOpening == open)
		{
			return;
		}
		m_DoorOpening = open;
		if (open)
		{
			m_House.RequestOpenDoor(true);
			m_House.OpenDoor();
		}
		else
		{
			m_House.RequestOpenDoor(false);
			m_House.CloseDoor();
		}
	}
}
