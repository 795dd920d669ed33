using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat going by the middle point into the festival tent, resting inside while the tent
/// plays its animations, and coming out again the same way.
/// </summary>
public class CharacterState_Decoparts_FesTent : CharacterState_DecopartsBase
{
	private FesTent m_Tent;
	private FesTent.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	/// <summary>Held lock and door requests, given back however the state ends.</summary>
	private bool m_Locking;
	private bool m_DoorOpening;
	/// <summary>True from passing the door inwards until back at the entry.</summary>
	private bool m_Inside;

	public CharacterState_Decoparts_FesTent(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_FesTent)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Tent == null)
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
		m_Tent.Finish(m_Param.useFlag);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_Tent != null)
		{
			_Lock(false);
			m_DoorOpening = false;
			m_Tent.ResetDoor();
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
		m_Tent = (FesTent)decoparts;
		m_Param = (FesTent.RoutineParam)param_;

		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 thresholdPos = basePos + m_Param.thresholdPoint;
		Vector3 stayPos = basePos + m_Param.stayPoint;

		// Comes up to the tent's opening and waits there, facing in, until the tent is still.
		GotoRunningLinerNoNormalize(new[] { m_EntryPos, middlePos, thresholdPos }, false);
		yield return null;
		_FaceInside(true);
		animeManager.PlayLoop(CharaAnime.Wait);
		WaitForSecond(m_Param.thresholdPointReachTime);
		yield return null;
		_Lock(true);
		while (m_Tent.IsAnimating())
		{
			yield return null;
		}

		_Door(true);
		m_Inside = true;
		GotoRunningLinerNoNormalize(stayPos, false);
		yield return null;
		_Door(false);
		_Lock(false);
		_FaceInside(false);
		animeManager.PlayLoop(CharaAnime.Wait);
		WaitForSecond(m_Param.stayPointReachTime);
		yield return null;

		// Rests inside while the tent shows it.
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

		// One cat at a time leaves, once the tent is still.
		_Lock(true);
		while (m_Tent.IsAnimating() || !m_Tent.CanExitRoom())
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
		GotoRunningLinerNoNormalize(new[] { middlePos, m_EntryPos }, false);
		yield return null;
		SetNormalizePosition();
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

	/// <summary>Plays one of the tent's animations (the tap one first) and waits for it.</summary>
	private IEnumerator _StayAnimation(float animTime, bool first)
	{
		if (first)
		{
			m_Tent.PlayTapAnimation();
		}
		else
		{
			m_Tent.PlayAnimation();
		}
		float t = 0f;
		while (t < animTime)
		{
			t += Time.deltaTime;
			yield return null;
		}
		yield return new WaitForSeconds(first ? 1.0f : Random.Range(0.1f, 0.5f));
	}

	/// <summary>Going in the cat shows its back; inside it faces the viewer. A turned tent mirrors both.</summary>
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
			m_Tent.RequestLockAnimation(isLock);
		}
	}

	private void _Door(bool open)
	{
		if (m_DoorOpening != open)
		{
			m_DoorOpening = open;
			if (open)
			{
				m_Tent.OpenDoor();
			}
			else
			{
				m_Tent.CloseDoor();
			}
		}
	}
}
