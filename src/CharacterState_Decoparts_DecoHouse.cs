using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat going into a decoration house (the Halloween clock tower) through its door,
/// resting inside while the house plays its animations, and coming out again; its shadow shows in
/// the window as it leaves.
/// </summary>
public class CharacterState_Decoparts_DecoHouse : CharacterState_DecopartsBase
{
	private Halloween15ClockTower m_House;
	private Halloween15ClockTower.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	/// <summary>Held lock and door requests, given back however the state ends.</summary>
	private bool m_Locking;
	private bool m_DoorOpening;
	/// <summary>True from passing the door inwards until back at the entry.</summary>
	private bool m_Inside;
	/// <summary>Set once moving the house has cleared every place in it, this one's too.</summary>
	private bool m_Released;

	public CharacterState_Decoparts_DecoHouse(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_DecoHouse)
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
		if (!m_Released)
		{
			m_House.Finish();
		}
		m_House.ToggleLightUp();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_House != null)
		{
			_Lock(false);
			m_DoorOpening = false;
			m_House.DecoPartsMove();
			m_Released = true;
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
		m_House = (Halloween15ClockTower)decoparts;
		m_Param = (Halloween15ClockTower.RoutineParam)param_;

		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 thresholdPos = basePos + m_Param.thresholdPoint;
		Vector3 stayPos = basePos + m_Param.stayPoint;

		// Waits at the door, facing in, until the house is still.
		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		_FaceInside(true);
		animeManager.PlayLoop(CharaAnime.Wait);
		yield return new WaitForSeconds(0.5f);
		_Lock(true);
		while (m_House.IsAnimating())
		{
			yield return null;
		}

		_Door(true);
		m_Inside = true;
		SetLookDirection(thresholdPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, thresholdPos, m_Param.thresholdPointReachTime);
		yield return null;
		SetLookDirection(stayPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, stayPos, m_Param.stayPointReachTime);
		yield return null;
		_Door(false);
		_Lock(false);

		// Rests inside while the house shows it.
		playing = true;
		animeManager.PlayLoop(CharaAnime.Sit);
		_FaceInside(false);
		RunAsyncAndBlockedResume(_StayAnimation(m_Param.stayAnimTime, true));
		yield return null;
		for (int count = Random.Range(m_Param.minStayCount, m_Param.maxStayCount + 1); count > 0 && !RequestingAbort(); count--)
		{
			RunAsyncAndBlockedResume(_StayAnimation(m_Param.stayAnimTime, false));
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
		SetLookDirection(thresholdPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, thresholdPos, m_Param.stayPointReachTime);
		yield return null;
		SetLookDirection(m_EntryPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, m_EntryPos, m_Param.thresholdPointReachTime);
		yield return null;
		m_Inside = false;
		SetNormalizePosition();
		if (m_DoorOpening)
		{
			m_DoorOpening = false;
			m_House.CloseDoor(false);
		}
		_Lock(false);
		animeManager.PlayLoop(CharaAnime.Wait);

		switch (Random.Range(0, 4))
		{
			case 0:
				PlayAnimeAsync(CharaAnime.Glad);
				yield return null;
				break;
			case 1:
				PlayAnimeAsync(CharaAnime.FarmCare);
				yield return null;
				break;
			case 2:
				PlayAnimeAsync(CharaAnime.Tumble);
				yield return null;
				PlayAnimeAsync(CharaAnime.Surprise);
				yield return null;
				break;
		}
	}

	/// <summary>Plays one of the house's animations (the tap one first) and waits for it.</summary>
	private IEnumerator _StayAnimation(float animTime, bool first)
	{
		if (first)
		{
			m_House.PlayTapAnimation();
		}
		else
		{
			m_House.PlayAnimation();
		}
		float t = 0f;
		while (t < animTime)
		{
			t += Time.deltaTime;
			yield return null;
		}
		yield return new WaitForSeconds(first ? 1.0f : Random.Range(0.1f, 0.5f));
	}

	/// <summary>Going in the cat shows its back; inside it faces the viewer. A turned house mirrors both.</summary>
	private void _FaceInside(bool entering)
	{
		character.SetFrontOrBack(!entering);
		character.SetLeftOrRight(entering == objManager.TurnFlag);
		animeManager.UpdateImage();
	}

	private void _Lock(bool isLock)
	{
		if (m_Locking != isLock)
		{
			m_Locking = isLock;
			m_House.RequestLockAnimation(isLock);
		}
	}

	private void _Door(bool open)
	{
		if (m_DoorOpening != open)
		{
			m_DoorOpening = open;
			if (open)
			{
				m_House.OpenDoor();
			}
			else
			{
				m_House.CloseDoor();
			}
		}
	}
}
