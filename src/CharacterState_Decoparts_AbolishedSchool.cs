using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat exploring the old school: it goes in through the door, opens a window and
/// plays there a while (and something strange may show in the window beside it), closes the window
/// and comes out by the other way to its exit point.
/// </summary>
public class CharacterState_Decoparts_AbolishedSchool : CharacterState_DecopartsBase
{
	private AbolishedSchool m_School;
	private AbolishedSchool.RoutineParam m_Param;
	private Vector3 m_ExitPos;
	private bool m_DoorOpening;
	private bool m_WindowOpening;
	private bool m_Inside;

	public CharacterState_Decoparts_AbolishedSchool(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_AbolishedSchool)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (m_School == null || m_Param == null)
		{
			return;
		}
		_Door(false);
		_Window(false);
		if (m_Inside)
		{
			SetPosition(m_ExitPos);
			SetNormalizePosition();
		}
		m_School.Finish(m_Param.pointIndex);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_School != null)
		{
			// Everything in the school is put back at once.
			m_DoorOpening = false;
			m_WindowOpening = false;
			m_School.Finish();
			if (m_Inside)
			{
				m_Inside = false;
				SetPosition(m_ExitPos);
			}
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_School = (AbolishedSchool)decoparts;
		m_Param = (AbolishedSchool.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 waitPos = basePos + m_Param.actionWaitPoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;
		m_ExitPos = basePos + m_Param.exitPoint;
		Vector3[] inPath = _ToMap(basePos, m_Param.inPoints);
		Vector3[] outPath = _ToMap(basePos, m_Param.outPoints);

		GotoRunningLinerNoNormalize(entryPos, false);
		yield return null;

		// In through the door.
		character.SetBack();
		animeManager.PlayLoop(CharaAnime.Wait);
		yield return new WaitForSeconds(0.5f);
		_Door(true);
		m_Inside = true;
		if (inPath.Length > 0)
		{
			GotoRunningLinerNoNormalize(inPath, false);
			yield return null;
		}
		_Door(false);
		GotoRunningLinerNoNormalize(waitPos, false);
		yield return null;

		// Opens the window and plays there; something may show in the window next to it.
		playing = true;
		_Window(true);
		m_School.PlayWindowAnimation(m_Param.pointIndex);
		GotoLinerAssignedCharaAnime(actionPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		character.SetFront();
		animeManager.UpdateImage();
		float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		animeManager.PlayLoop(m_Param.anime);
		WaitForSecondWithRequestingAbort(time * 0.5f);
		yield return null;
		if (!RequestingAbort() && Random.Range(0, 2) == 0)
		{
			m_School.PlayGhostAnimation(m_Param.pointIndex);
			PlayAnimeAsync(CharaAnime.Surprise, false);
			yield return null;
			animeManager.PlayLoop(m_Param.anime);
		}
		WaitForSecondWithRequestingAbort(time * 0.5f);
		yield return null;
		GotoLinerAssignedCharaAnime(waitPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		_Window(false);
		playing = false;

		// Out the other way.
		_Door(true);
		if (outPath.Length > 0)
		{
			GotoRunningLinerNoNormalize(outPath, false);
			yield return null;
		}
		m_Inside = false;
		_Door(false);
		GotoRunningLinerNoNormalize(m_ExitPos, false);
		yield return null;
		SetNormalizePosition();
	}

	private static Vector3[] _ToMap(Vector3 basePos, Vector3[] points)
	{
		if (points == null)
		{
			return new Vector3[0];
		}
		var result = new Vector3[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			result[i] = basePos + points[i];
		}
		return result;
	}

	private void _Door(bool open)
	{
		if (m_DoorOpening != open)
		{
			m_DoorOpening = open;
			if (open)
			{
				m_School.OpenDoor();
			}
			else
			{
				m_School.CloseDoor();
			}
		}
	}

	private void _Window(bool open)
	{
		if (m_WindowOpening != open)
		{
			m_WindowOpening = open;
			if (open)
			{
				m_School.OpenWindow();
			}
			else
			{
				m_School.CloseWindow();
			}
		}
	}
}
