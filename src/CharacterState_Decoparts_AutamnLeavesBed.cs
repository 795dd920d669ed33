/*
 * Runs a cat's visit to either an autumn leaf bed or a saury grill, chosen by which of the two the
 * decoration and its param turn out to be. Both paths share one shape: _Approach runs from the
 * entry through the middle point to the stay point, a timed play phase follows, and _Leave runs
 * back to the entry. m_OnSpot and m_EntryPos let OnFinished and OnDecopartsMoving put the cat back
 * on the entry when it is stopped midway. OnFinished also gives this cat's slot back to whichever
 * decoration it used, and at the grill it puts the fire out once no cat is left.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat at the autumn leaf bed or at the saury grill, which share it. At the leaf bed
/// it dives into the leaves, sending them flying, and naps or rolls about in them (by the waterfall
/// it sits and watches). At the grill it sits by the fire, which the first cat lights, and grills a
/// saury that shows when done; the last cat to leave puts the fire out.
/// </summary>
public class CharacterState_Decoparts_AutamnLeavesBed : CharacterState_DecopartsBase
{
	private AutamnLeavesBed m_Bed;
	private AutamnSaries m_Grill;
	private Vector3 m_EntryPos;
	/// <summary>
	/// Slot index from the param. The bed's Finish gets it as a one-bit mask, the grill's Finish as
	/// a plain index.
	/// </summary>
	private int m_Index;
	/// <summary>
	/// True from reaching the entry until back there. While it is set, ending the state moves the
	/// cat back onto the entry.
	/// </summary>
	private bool m_OnSpot;

	public CharacterState_Decoparts_AutamnLeavesBed(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_AutamnLeavesBed)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_OnSpot)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		if (m_Bed != null)
		{
			// Index 3 becomes mask 8 (binary 1000), so only this cat's bit is cleared.
			m_Bed.Finish(1 << m_Index);
		}
		if (m_Grill != null)
		{
			m_Grill.Finish(m_Index);
			// IsBusy is checked after this cat's own Finish, so the fire goes out only when the
			// grill reports no other user.
			if (!m_Grill.IsBusy())
			{
				// The last one puts the fire out; what was grilled stays.
				m_Grill.SauryHandleEvent(false);
				m_Grill.Fade(false);
				m_Grill.StopSE();
			}
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		// Cleared first so a later OnFinished does not snap the cat back to the entry after the
		// base routine has jumped it to a walkable cell.
		m_OnSpot = false;
		if (m_Bed != null)
		{
			m_Bed.ParticleReset();
		}
		if (m_Grill != null)
		{
			m_Grill.ResetSaury();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		// Both as-casts run. A branch is taken only when the decoration and the param are of the
		// same kind; otherwise the routine ends at once.
		m_Bed = decoparts as AutamnLeavesBed;
		m_Grill = decoparts as AutamnSaries;
		var bedParam = param_ as AutamnLeavesBed.RoutineParam;
		var grillParam = param_ as AutamnSaries.RoutineParam;
		Vector3 basePos = decoparts.transform.localPosition;

		if (m_Bed != null && bedParam != null)
		{
			// Index and entry are set before the sub-routine starts, so an abort at any point can
			// still release the slot and restore the position.
			m_Index = bedParam.index;
			m_EntryPos = basePos + bedParam.entryPoint;
			RunAsyncAndBlockedResume(_LeavesBed(bedParam, basePos));
			yield return null;
		}
		else if (m_Grill != null && grillParam != null)
		{
			m_Index = grillParam.index;
			m_EntryPos = basePos + grillParam.entryPoint;
			RunAsyncAndBlockedResume(_Grill(grillParam, basePos));
			yield return null;
		}
	}

	private IEnumerator _LeavesBed(AutamnLeavesBed.RoutineParam param, Vector3 basePos)
	{
		Vector3 middlePos = basePos + param.middlePoint;
		Vector3 stayPos = basePos + param.stayPoint;
		Vector3 sitPos = stayPos + param.sitOffset;

		RunAsyncAndBlockedResume(_Approach(middlePos, stayPos, param.thresholdPointReachTime, param.stayPointReachTime, m_Bed.waitTimeOnTop));
		yield return null;

		playing = true;
		float time = Random.Range(param.minTime, param.maxTime);
		// Only the LEAVES_BED kind dives in; any other kind of bed takes the sitting branch below.
		if (m_Bed.m_DecoType == AutamnLeavesBed.DECO_TYPE.LEAVES_BED)
		{
			// Dives into the leaves.
			HideShadow();
			PlayJumpMotionAsync(sitPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			m_Bed.AnimationLeafParticles(param.index, 1.0f);
			// DEFAULT always sleeps and RANDOM sleeps only when the bed allows it; any other type
			// romps instead.
			bool sleep = param.type == AutamnLeavesBed.ActionType.DEFAULT
				|| (param.type == AutamnLeavesBed.ActionType.RANDOM && m_Bed.CanSleep());
			if (sleep)
			{
				SetDirection(Random.Range(0, 2) == 0);
				PlayAnimeAsync(CharaAnime.SleepBegin, false);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sleeping);
				WaitForSecondWithRequestingAbort(time);
				yield return null;
				PlayAnimeAsync(CharaAnime.SleepEnd, false);
				yield return null;
			}
			else
			{
				// Rolls and romps in the leaves.
				for (float t = 0f; t < time && !RequestingAbort(); t += param.stayAnimTime)
				{
					CharaAnime anime = Random.Range(0, 2) == 0 ? CharaAnime.Tumble : CharaAnime.Glad;
					PlayAnimeAsync(anime, false);
					m_Bed.AnimationLeafParticles(param.index, param.stayAnimTime);
					yield return null;
					animeManager.PlayLoop(CharaAnime.Sit);
					WaitForSecond(param.stayAnimTime);
					yield return null;
				}
			}
			// Particles are stopped for the jump back, then one more one-second burst marks the
			// landing.
			m_Bed.StopAnimationLeafParticles(param.index);
			PlayJumpMotionAsync(stayPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			m_Bed.AnimationLeafParticles(param.index, 1.0f);
			RestoreShadow();
		}
		else
		{
			// Sits watching the waterfall.
			SetLookDirectionLR(basePos);
			PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPos, -1f);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			for (float t = 0f; t < time && !RequestingAbort(); t += param.stayAnimTime)
			{
				// Under DEFAULT the cat never stirs. Otherwise each step has a one-in-four chance
				// of a GladMute2.
				if (param.type != AutamnLeavesBed.ActionType.DEFAULT && Random.Range(0, 4) == 0)
				{
					PlayAnimeAsync(CharaAnime.GladMute2, false);
					yield return null;
					animeManager.PlayLoop(CharaAnime.Sit);
				}
				WaitForSecond(param.stayAnimTime);
				yield return null;
			}
			PlayAnimeAndMoveAsync(CharaAnime.Situp, stayPos, -1f);
			yield return null;
		}
		playing = false;

		RunAsyncAndBlockedResume(_Leave(middlePos, param.thresholdPointReachTime, param.stayPointReachTime));
		yield return null;
	}

	private IEnumerator _Grill(AutamnSaries.RoutineParam param, Vector3 basePos)
	{
		Vector3 middlePos = basePos + param.middlePoint;
		Vector3 stayPos = basePos + param.stayPoint;
		Vector3 sitPos = stayPos + param.sitOffset;

		RunAsyncAndBlockedResume(_Approach(middlePos, stayPos, param.thresholdPointReachTime, param.stayPointReachTime, m_Grill.waitTimeOnTop));
		yield return null;

		// Sits down by the grill; the first one lights it.
		playing = true;
		SetLookDirectionLR(basePos);
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, sitPos, -1f);
		yield return null;
		// The Playing flag lives on the grill and is shared, so only the first cat to sit lights
		// it.
		if (!m_Grill.Playing)
		{
			m_Grill.Playing = true;
			m_Grill.HideFish();
			m_Grill.SauryHandleEvent(true);
		}

		bool grilled = false;
		float time = Random.Range(param.minTime, param.maxTime);
		for (float t = 0f; t < time && !RequestingAbort(); t += param.stayAnimTime)
		{
			// ACTION grills on every step and RANDOM on half of them. grilled remembers any step,
			// so a single grilling step is enough for the fish to show.
			bool grill = param.type == AutamnSaries.ActionType.ACTION
				|| (param.type == AutamnSaries.ActionType.RANDOM && Random.Range(0, 2) == 0);
			animeManager.PlayLoop(grill ? CharaAnime.BBQPotate : CharaAnime.Sit);
			grilled |= grill;
			WaitForSecond(param.stayAnimTime);
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Sit);
		if (grilled)
		{
			// The saury is done.
			m_Grill.Fade();
			PlayAnimeAsync(CharaAnime.Glad, false);
			yield return null;
		}
		playing = false;

		PlayAnimeAndMoveAsync(CharaAnime.Situp, stayPos, -1f);
		yield return null;
		RunAsyncAndBlockedResume(_Leave(middlePos, param.thresholdPointReachTime, param.stayPointReachTime));
		yield return null;
	}

	/// <summary>From the entry by the middle point to the stay point, then a short wait there.</summary>
	private IEnumerator _Approach(Vector3 middlePos, Vector3 stayPos, float middleTime, float stayTime, float wait)
	{
		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		// Set only after the entry is reached, so an abort on the way there leaves the cat where
		// it stands.
		m_OnSpot = true;
		SetLookDirection(middlePos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, middlePos, middleTime);
		yield return null;
		SetLookDirection(stayPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, stayPos, stayTime);
		yield return null;
		animeManager.PlayLoop(CharaAnime.Wait);
		WaitForSecond(wait);
		yield return null;
	}

	/// <summary>Back by the middle point to the entry.</summary>
	private IEnumerator _Leave(Vector3 middlePos, float middleTime, float stayTime)
	{
		SetLookDirection(middlePos);
		// The times are swapped on the way back, so each leg takes as long in both directions.
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, middlePos, stayTime);
		yield return null;
		SetLookDirection(m_EntryPos);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Run, m_EntryPos, middleTime);
		yield return null;
		m_OnSpot = false;
		// Positions along the route are left un-normalized until the cat is back at the entry.
		SetNormalizePosition();
		animeManager.PlayLoop(CharaAnime.Wait);
	}
}
