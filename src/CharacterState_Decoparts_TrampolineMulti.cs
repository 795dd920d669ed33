using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character on the shared trampoline: it waits at its side until the others are there
/// (or the wait runs out), jumps on and bounces with them, and jumps off at its entry point.
/// </summary>
public class CharacterState_Decoparts_TrampolineMulti : CharacterState_DecopartsBase
{
	/// <summary>Longest time one bounce may take, in case the trampoline's spring is set badly.</summary>
	private const float MAX_BOUNCE_TIME = 3.0f;

	private TrampolineMulti m_Trampoline;
	private TrampolineMulti.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	private bool m_Finished;

	public CharacterState_Decoparts_TrampolineMulti(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_TrampolineMulti)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		RestoreShadow();
		SetPosition(m_EntryPos);
		if (m_Trampoline != null)
		{
			m_Trampoline.KillPlay();
		}
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Trampoline = (TrampolineMulti)decoparts;
		m_Param = (TrampolineMulti.RoutineParam)param_;
		// The trampoline hands its points over unturned and unplaced.
		m_EntryPos = m_Trampoline.TransformPoint(m_Param.entryPoint);
		Vector3 jumpPos = m_Trampoline.TransformPoint(m_Param.jumpPosition);
		Vector3 centerPos = m_Trampoline.TransformPoint(m_Param.centerPosition);

		// Waits at its side for the others.
		m_Param.state = TrampolineMulti.TrampolinState.READY;
		m_Trampoline.SetCurrentLastRoute(m_Param);
		SetLookDirection(centerPos);
		animeManager.PlayLoop(CharaAnime.GladMute);
		while (!m_Trampoline.Jumping && !RequestingAbort())
		{
			if (m_Trampoline.StateReady())
			{
				m_Trampoline.Jumping = true;
				break;
			}
			yield return null;
		}

		if (!RequestingAbort())
		{
			m_Param.state = TrampolineMulti.TrampolinState.JUMP;
			HideShadow();
			PlayJumpMotionAsync(jumpPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			playing = true;
			character.SetFront();
			animeManager.UpdateImage();
			for (int count = m_Trampoline.TrampolineMultiPlayingCount(m_Param.index); count > 0 && !RequestingAbort(); count--)
			{
				RunAsyncAndBlockedResume(_Bounce(jumpPos));
				yield return null;
				if (m_Trampoline.CanJumpingAction())
				{
					PlayAnimeAsync(CharaAnime.GladMute, false);
					yield return null;
				}
			}
			SetPosition(jumpPos);
			playing = false;

			SetLookDirection(m_EntryPos);
			PlayJumpMotionAsync(m_EntryPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			RestoreShadow();
		}
		SetNormalizePosition();
		_Finish();
		if (!RequestingAbort())
		{
			GladAndQuit();
			yield return null;
		}
	}

	/// <summary>
	/// One bounce, as on the single trampoline: param1 is the pull down, param2 the mat's spring
	/// (against the depth pressed in), param3 the push back up; without a spring the cat simply hops.
	/// </summary>
	private IEnumerator _Bounce(Vector3 basePos)
	{
		m_Trampoline.PlayActionSound();
		if (m_Trampoline.param1 >= 0f || m_Trampoline.param2 >= 0f)
		{
			PlayJumpMotionAsync(basePos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			yield break;
		}
		animeManager.PlayLoop(CharaAnime.Jump2, true);
		float height = 0f;
		float velocity = 0f;
		bool airborne = false;
		float t = 0f;
		while (t < MAX_BOUNCE_TIME)
		{
			float dt = Time.deltaTime;
			t += dt;
			// Small steps keep the spring steady.
			const int partition = 16;
			float step = dt / partition;
			float push = m_Trampoline.param3 * Random.Range(0.9f, 1.1f);
			for (int i = 0; i < partition; i++)
			{
				if (height > 0f)
				{
					velocity += m_Trampoline.param1 * step;
					airborne = true;
				}
				else if (velocity <= 0f)
				{
					velocity += (m_Trampoline.param1 + height * m_Trampoline.param2) * step;
				}
				else
				{
					velocity += push * step;
				}
				height += velocity * step;
			}
			if (airborne && height <= 0f)
			{
				break;
			}
			SetPosition(basePos + Character.JumpVector * Mathf.Max(height, 0f));
			yield return null;
		}
		SetPosition(basePos);
	}

	private void _Finish()
	{
		if (m_Finished || m_Trampoline == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		m_Param.state = TrampolineMulti.TrampolinState.END;
		m_Trampoline.Finish(m_Param.index);
	}
}
