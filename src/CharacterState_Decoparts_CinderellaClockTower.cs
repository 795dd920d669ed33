using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat in the clock tower: it goes in through the door and up its route to its action
/// point and stays there a while. From the top it jumps down to the landing point; from elsewhere
/// it goes back down and out through the door. It leaves by its exit point.
/// </summary>
public class CharacterState_Decoparts_CinderellaClockTower : CharacterState_DecopartsBase
{
	private CinderellaClockTower m_Tower;
	private CinderellaClockTower.RoutineParam m_Param;
	private Vector3 m_ExitPos;
	private bool m_DoorOpened;
	private bool m_Inside;

	public CharacterState_Decoparts_CinderellaClockTower(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_CinderellaClockTower)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Tower == null || m_Param == null)
		{
			return;
		}
		_Door(false);
		if (m_Inside)
		{
			SetPosition(m_ExitPos);
			SetNormalizePosition();
		}
		m_Tower.Finish(m_Param.useFlag);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Door(false);
		m_Inside = false;
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Tower = (CinderellaClockTower)decoparts;
		m_Param = (CinderellaClockTower.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;
		Vector3 landingPos = basePos + m_Param.landingPoint;
		m_ExitPos = basePos + m_Param.exitPoint;
		var route = new Vector3[m_Param.routes.Length];
		for (int i = 0; i < route.Length; i++)
		{
			route[i] = basePos + m_Param.routes[i];
		}

		GotoRunningLinerNoNormalize(entryPos, false);
		yield return null;

		// In through the door and up.
		_Door(true);
		m_Inside = true;
		if (route.Length > 0)
		{
			GotoRunningLinerNoNormalize(route, false);
			yield return null;
		}
		_Door(false);
		GotoRunningLinerNoNormalize(actionPos, false);
		yield return null;

		playing = true;
		character.SetFront();
		animeManager.UpdateImage();
		float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		if (m_Param.isTop)
		{
			// Looks out over the island from the top.
			LookAround(time * 0.5f);
			yield return null;
			PlayAnimeAsync(CharaAnime.Glad, 2);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(time * 0.5f);
			yield return null;
		}
		else
		{
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
		}
		playing = false;

		if (m_Param.isTop)
		{
			HideShadow();
			PlayJumpMotionAsync(landingPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 2f);
			yield return null;
			RestoreShadow();
			m_Inside = false;
			PlayAnimeAsync(CharaAnime.Glad, false);
			yield return null;
		}
		else
		{
			var back = new Vector3[route.Length];
			for (int i = 0; i < route.Length; i++)
			{
				back[i] = route[route.Length - 1 - i];
			}
			_Door(true);
			if (back.Length > 0)
			{
				GotoRunningLinerNoNormalize(back, false);
				yield return null;
			}
			GotoRunningLinerNoNormalize(entryPos, false);
			yield return null;
			m_Inside = false;
			_Door(false);
		}
		GotoRunningLinerNoNormalize(m_ExitPos, false);
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>Shows the tower's door open or shut.</summary>
	private void _Door(bool open)
	{
		if (m_Param == null || m_DoorOpened == open)
		{
			return;
		}
		m_DoorOpened = open;
		if (m_Param.doorClose != null)
		{
			m_Param.doorClose.SetActive(!open);
		}
		if (m_Param.doorOpen != null)
		{
			m_Param.doorOpen.SetActive(open);
		}
	}
}
