using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character in the running wheel: it jumps in and runs the wheel round (or is carried
/// right round by it), then jumps off along its landing route and leaves by the exit point.
/// </summary>
public class CharacterState_Decoparts_RunningWheel : CharacterState_DecopartsBase
{
	private RunningWheel.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	private bool m_Finished;

	public CharacterState_Decoparts_RunningWheel(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_RunningWheel)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		SetRotate(0f);
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (RunningWheel.RoutineParam)param_;
		RunningWheel wheel = (RunningWheel)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;
		Vector3 exitPos = basePos + m_Param.exitPoint;

		// Into the wheel.
		PlayJumpMotionAsync(actionPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		playing = true;
		HideShadow();
		SetDirection(Random.Range(0, 2) == 0);

		// Runs, and the wheel turns under it.
		wheel.PlayWheelAnimation();
		wheel.EmmitDustParticle();
		animeManager.PlayLoop(CharaAnime.Run);
		float runTime = Random.Range(m_Param.minSitTime, m_Param.maxSitTime);
		float t = 0f;
		while (t < runTime && !RequestingAbort())
		{
			t += Time.deltaTime;
			CharacterAnimeManager.PlayRunningSE = true;
			yield return null;
		}

		if (m_Param.actionType == RunningWheel.ActionType.Tumble && !RequestingAbort())
		{
			// Too fast: the wheel carries it right round once.
			float time = m_Param.actionTime > 0f ? m_Param.actionTime : 1.0f;
			animeManager.PlayLoop(CharaAnime.TumbleNow);
			float sign = (character.Direction & Character.DIRECTION.RIGHT) != 0 ? 1f : -1f;
			t = 0f;
			while (t < time)
			{
				t += Time.deltaTime;
				SetRotate(sign * 360f * Mathf.Clamp01(t / time));
				yield return null;
			}
			SetRotate(0f);
			wheel.EmmitDustParticle();
		}
		animeManager.PlayLoop(CharaAnime.Wait);
		playing = false;

		// Off along the landing route: the first point is jumped to, the rest run.
		var routes = m_Param.landingPoints;
		float height = m_Param.diveJumpHeight > 0f ? m_Param.diveJumpHeight : DEFAULT_JUMP_HEIGHT;
		for (int i = 0; routes != null && i < routes.Length; i++)
		{
			var route = routes[i];
			Vector3 point = route.p;
			if (i == 0)
			{
				point += decoparts.RevisionTurn(m_Param.diveLandingOffset);
				PlayJumpMotionAsync(point, DEFAULT_JUMP_SPEED, height);
			}
			else
			{
				GotoRunningLinerNoNormalize(point, false);
			}
			yield return null;
			if (route.turn)
			{
				character.SetLeftOrRight((character.Direction & Character.DIRECTION.RIGHT) != 0);
			}
			if (route.front)
			{
				character.SetFront();
			}
			animeManager.UpdateImage();
			if (route.end)
			{
				break;
			}
		}
		if (routes == null || routes.Length == 0)
		{
			PlayJumpMotionAsync(m_EntryPos, DEFAULT_JUMP_SPEED, height);
			yield return null;
		}
		RestoreShadow();
		_Finish();

		GotoRunningOrWalkNoNormalizeIfAbort(exitPos);
		yield return null;
		SetNormalizePosition();
		if (!RequestingAbort() && m_Param.actionType == RunningWheel.ActionType.Tumble)
		{
			PlayAnimeAsync(CharaAnime.Surprise);
			yield return null;
		}
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((RunningWheel)decoparts).Finish(m_Param.useFlag);
	}
}
