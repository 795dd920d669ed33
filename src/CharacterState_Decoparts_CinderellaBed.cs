using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat on the princess bed. A sleeper bounces on the bed a few rounds, dust puffing
/// at each landing, then sits, lies down and sleeps; a diver leaps onto the bed in one flying dive,
/// lies there a while and gets up. Either hops down to its exit point.
/// </summary>
public class CharacterState_Decoparts_CinderellaBed : CharacterState_DecopartsBase
{
	private CinderellaBed m_Bed;
	private CinderellaBed.RoutineParam m_Param;
	private Vector3 m_ExitPos;
	private bool m_OnBed;
	/// <summary>Set once moving the bed has cleared every place on it, this one's too.</summary>
	private bool m_Released;

	public CharacterState_Decoparts_CinderellaBed(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_CinderellaBed)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Bed == null || m_Param == null)
		{
			return;
		}
		if (m_OnBed)
		{
			SetPosition(m_ExitPos);
			SetNormalizePosition();
		}
		if (!m_Released)
		{
			m_Bed.Finish(m_Param.index);
		}
		m_Bed.CloseDoor();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		m_OnBed = false;
		if (m_Bed != null)
		{
			m_Bed.Finish();
			m_Released = true;
			m_Bed.CloseDoor();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Bed = (CinderellaBed)decoparts;
		m_Param = (CinderellaBed.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 jumpPos = basePos + m_Param.jumpPoint;
		m_ExitPos = basePos + m_Param.exitPoint;

		GotoRunningLinerNoNormalize(entryPos, false);
		yield return null;
		m_Bed.OpenDoor();
		m_OnBed = true;
		playing = true;
		HideShadow();

		float playTime = Random.Range(m_Param.minPlayTime, m_Param.maxPlayTime);
		if (m_Param.actionType == CinderellaBed.ActionType.Dive)
		{
			Vector3 landingPos = basePos + m_Param.actionPoint + m_Bed.RevisionTurn(m_Param.diveLandingOffset);
			GotoRunningLinerNoNormalize(jumpPos, false);
			yield return null;
			RunAsyncAndBlockedResume(_Dive(landingPos));
			yield return null;
			_Landed();
			animeManager.PlayLoop(CharaAnime.LieProne);
			WaitForSecondWithRequestingAbort(playTime);
			yield return null;
			PlayAnimeAndMoveAsync(CharaAnime.Situp, basePos + m_Param.actionPoint, m_Param.situpTime);
			yield return null;
		}
		else
		{
			Vector3 highPos = basePos + m_Param.jumpPointHigh;
			Vector3 sleepPos = basePos + m_Param.sleepPoint;
			SetLookDirection(jumpPos);
			PlayLoopAnimeAndTransformAsync(CharaAnime.Run, jumpPos, m_Param.thresholdPointReachTime);
			yield return null;

			// Bounces on the bed a few rounds.
			int terms = Random.Range(m_Param.termCountMin, m_Param.termCountMax + 1);
			for (int term = 0; term < terms && !RequestingAbort(); term++)
			{
				int jumps = Random.Range(m_Param.jumpCountMin, m_Param.jumpCountMax + 1);
				for (int jump = 0; jump < jumps; jump++)
				{
					PlayJumpMotionAsync(highPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
					yield return null;
					PlayJumpMotionAsync(jumpPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
					yield return null;
					_Landed();
				}
				PlayAnimeAsync(CharaAnime.Glad, false);
				yield return null;
			}

			// Sits, lies down and sleeps.
			SetDirection(false);
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecond(m_Param.sitTime);
			yield return null;
			GotoLinerAssignedCharaAnime(sleepPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
			yield return null;
			SetDirection(false);
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(playTime);
			yield return null;
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
		}
		playing = false;

		PlayJumpMotionAsync(m_ExitPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		m_OnBed = false;
		RestoreShadow();
		SetNormalizePosition();
	}

	/// <summary>
	/// Crouches, then flies onto the bed in actionTime along an arc diveJumpHeight high; the body
	/// stretches out into the dive at action2StartTiming (a share of the flight).
	/// </summary>
	private IEnumerator _Dive(Vector3 to)
	{
		SetLookDirection(to);
		animeManager.Play(CharaAnime.Jump1);
		float t = 0f;
		float crouch = m_Param.actionStartTiming;
		while (t < crouch)
		{
			t += Time.deltaTime;
			yield return null;
		}
		Vector3 from = GetPosition();
		var arc = new Bezier2(from, (from + to) * 0.5f + Character.JumpVector * m_Param.diveJumpHeight, to);
		float time = Mathf.Max(m_Param.actionTime, 0.1f);
		bool diving = false;
		animeManager.Play(CharaAnime.Jump2);
		for (t = 0f; t < time; )
		{
			t += Time.deltaTime;
			float r = Mathf.Clamp01(t / time);
			if (!diving && r >= m_Param.action2StartTiming)
			{
				diving = true;
				animeManager.Play(CharaAnime.Dive);
			}
			SetPosition(arc.GetPointAtTime(r));
			yield return null;
		}
		SetPosition(to);
	}

	/// <summary>Dust puffs up and the bed creaks (when the bed is drawn).</summary>
	private void _Landed()
	{
		m_Bed.EmmitDustParticle(m_Param.index);
		if (m_Bed.GetComponent<Renderer>() != null)
		{
			m_Bed.PlaySE();
		}
	}
}
