/*
 * Opens the school door, walks a character along inPoints and closes the door, then moves it to
 * the wait point. It opens the window, loops the lesson's animation at the action point and closes
 * the window again. It then goes out along outPoints, reopening the door, and walks to the exit.
 * _Door and _Window remember their last request, so repeats are ignored and OnFinished or
 * OnDecopartsMoving can close both wherever the routine stopped. _Finish releases the school once
 * by pointIndex.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character going to school: in through the door, up to its window, which it opens
/// to do its lesson's action there for a while, then out through the door to its exit.
/// </summary>
public class CharacterState_Decoparts_School : CharacterState_DecopartsBase
{
	private School m_School;
	private School.RoutineParam m_Param;
	/// <summary>
	/// These fields record the last request made to the school; nothing is read back from it.
	/// </summary>
	private bool m_DoorOpened;
	private bool m_WindowOpened;
	private bool m_Finished;

	public CharacterState_Decoparts_School(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_School)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Door(false);
		_Window(false);
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Door(false);
		_Window(false);
		_Finish();
		RestoreShadow();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_School = (School)decoparts;
		m_Param = (School.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;

		// In through the door.
		_Door(true);
		foreach (var point in m_Param.inPoints)
		{
			GotoWalkLinerNoNormalize(basePos + point);
			yield return null;
		}
		_Door(false);
		// On abort after entering, the character heads straight back to the entry point and the
		// routine ends. The door has already been closed above.
		if (RequestingAbort())
		{
			_Finish();
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + m_Param.entryPoint);
			yield return null;
			yield break;
		}
		HideShadow();
		GotoWalkLinerNoNormalize(basePos + m_Param.actionWaitPoint);
		yield return null;

		// At the window for the lesson.
		playing = true;
		_Window(true);
		GotoWalkLinerNoNormalize(basePos + m_Param.actionPoint);
		yield return null;
		character.SetFront();
		animeManager.UpdateImage();
		PlayLoop(m_Param.anime);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minActionTime, m_Param.maxActionTime));
		yield return null;
		PlayLoop(CharaAnime.Wait);
		GotoWalkLinerNoNormalize(basePos + m_Param.actionWaitPoint);
		yield return null;
		_Window(false);
		playing = false;

		// Out through the door.
		foreach (var point in m_Param.outPoints)
		{
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + point);
			yield return null;
			// The door opens once the first outPoint is reached and is skipped after that, while
			// it stays open.
			if (!m_DoorOpened)
			{
				_Door(true);
			}
		}
		RestoreShadow();
		GotoRunningOrWalkNoNormalizeIfAbort(basePos + m_Param.exitPoint);
		yield return null;
		_Door(false);
		SetNormalizePosition();
		_Finish();
		if (!RequestingAbort() && Random.Range(0, 2) == 0)
		{
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
		}
	}

	private void _Door(bool open)
	{
		// With no school yet, or with the door already in the requested state, nothing is called.
		if (m_School == null || m_DoorOpened == open)
		{
			return;
		}
		m_DoorOpened = open;
		if (open)
		{
			m_School.OpenDoor();
		}
		else
		{
			m_School.CloseDoor();
		}
	}

	private void _Window(bool open)
	{
		if (m_School == null || m_WindowOpened == open)
		{
			return;
		}
		m_WindowOpened = open;
		if (open)
		{
			m_School.OpenWindow();
		}
		else
		{
			m_School.CloseWindow();
		}
	}

	private void _Finish()
	{
		if (m_Finished || m_School == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		m_School.Finish(m_Param.pointIndex);
	}
}
