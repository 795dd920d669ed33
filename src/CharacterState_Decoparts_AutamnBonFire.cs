using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat at the autumn bonfire: it comes to its spot and sits by the fire, which the
/// first cat lights; it warms itself or roasts a sweet potato, which shows when done. The last cat
/// to leave puts the fire out.
/// </summary>
public class CharacterState_Decoparts_AutamnBonFire : CharacterState_DecopartsBase
{
	private AutamnBonfire m_Bonfire;
	private AutamnBonfire.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	private bool m_AtFire;

	public CharacterState_Decoparts_AutamnBonFire(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_AutamnBonFire)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (m_Bonfire == null || m_Param == null)
		{
			return;
		}
		if (m_AtFire)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_Bonfire.Finish(m_Param.index);
		if (!m_Bonfire.IsBusy())
		{
			// The last one puts the fire out; what was roasted stays.
			m_Bonfire.FireHandleEvent(false);
			m_Bonfire.Fade(false);
			m_Bonfire.StopSE();
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		m_AtFire = false;
		if (m_Bonfire != null)
		{
			m_Bonfire.ResetBonfire();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Bonfire = (AutamnBonfire)decoparts;
		m_Param = (AutamnBonfire.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 stayPos = basePos + m_Param.stayPoint;
		Vector3 sitPos = stayPos + m_Param.sitOffset;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		m_AtFire = true;
		SetLookDirection(middlePos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, middlePos, m_Param.thresholdPointReachTime);
		yield return null;
		SetLookDirection(stayPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, stayPos, m_Param.stayPointReachTime);
		yield return null;
		animeManager.PlayLoop(CharaAnime.Wait);
		WaitForSecond(m_Bonfire.waitTimeOnTop);
		yield return null;

		// Sits down by the fire; the first one lights it.
		playing = true;
		SetLookDirectionLR(basePos);
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPos, -1f);
		yield return null;
		if (!m_Bonfire.Playing)
		{
			m_Bonfire.Playing = true;
			m_Bonfire.HidePotate();
			m_Bonfire.FireHandleEvent(true);
		}

		bool roasted = false;
		float time = Random.Range(m_Param.minTime, m_Param.maxTime);
		for (float t = 0f; t < time && !RequestingAbort(); t += m_Param.stayAnimTime)
		{
			bool roast = m_Param.type == AutamnBonfire.ActionType.ACTION
				|| (m_Param.type == AutamnBonfire.ActionType.RANDOM && Random.Range(0f, 100f) < AutamnBonfire.m_BonfirePercent);
			animeManager.PlayLoop(roast ? CharaAnime.BBQPotate : CharaAnime.Sit);
			roasted |= roast;
			WaitForSecond(m_Param.stayAnimTime);
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Sit);
		if (roasted)
		{
			// The sweet potato is done.
			m_Bonfire.Fade();
			PlayAnimeAsync(CharaAnime.Glad, false);
			yield return null;
		}
		playing = false;

		PlayAnimeAndMoveAsync(CharaAnime.Situp, stayPos, -1f);
		yield return null;
		SetLookDirection(middlePos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, middlePos, m_Param.stayPointReachTime);
		yield return null;
		SetLookDirection(m_EntryPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, m_EntryPos, m_Param.thresholdPointReachTime);
		yield return null;
		m_AtFire = false;
		SetNormalizePosition();
		animeManager.PlayLoop(CharaAnime.Wait);
	}
}
