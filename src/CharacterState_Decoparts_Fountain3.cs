/*
 * Walks a cat from the entry point to the middle point, runs one of four actions picked by the
 * parameter's action type, then walks it back to the entry. Each movement or animation call is
 * followed by a yield before the next step starts. One random duration, drawn between the minimum
 * and maximum sit times, sets how long the chosen action lasts. The fountain and parameter are
 * cached in fields so OnFinished can restore the shadow and hand the use flag back however the
 * state ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat at the fountain: by its middle point it takes its place and, as the place
/// says, sits on the rim, splashes about in the pool making ripples, naps, or stands looking on;
/// then it leaves the way it came.
/// </summary>
public class CharacterState_Decoparts_Fountain3 : CharacterState_DecopartsBase
{
	/// <summary>
	/// Seconds each ripple object lives before Object.Destroy removes it.
	/// </summary>
	private const float RIPPLE_LIFE_TIME = 2.0f;
	/// <summary>
	/// Seconds between ripples while splashing; also the step of the splash loop's counter.
	/// </summary>
	private const float RIPPLE_INTERVAL = 0.8f;

	/// <summary>
	/// Null until DecopartsRoutine starts, which is why OnFinished checks both fields before
	/// calling Finish.
	/// </summary>
	private Fountain3 m_Fountain;
	private Fountain3.RoutineParam m_Param;

	public CharacterState_Decoparts_Fountain3(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Fountain3)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		// The pool action hides the shadow, so a state that ends mid-splash still gets it back
		// here.
		RestoreShadow();
		if (m_Fountain != null && m_Param != null)
		{
			m_Fountain.Finish(m_Param.useFlag);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Fountain = (Fountain3)decoparts;
		m_Param = (Fountain3.RoutineParam)param_;

		GotoLinerAssignedCharaAnime(m_Param.entryPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoLinerAssignedCharaAnime(m_Param.middlePoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		playing = true;
		float time = Random.Range(m_Param.minSitTime, m_Param.maxSitTime);
		switch (m_Param.actionType)
		{
			case Fountain3.ActionType.SitAround:
				SetLookDirection(m_Param.lookPosition);
				// The cat holds the middle point for the actionStartTiming share of actionTime,
				// then moves onto the action point.
				RunAsyncAndBlockedResume(_Slide(CharaAnime.Sitdown, m_Param.middlePoint, m_Param.actionPoint, m_Param.actionTime, m_Param.actionStartTiming));
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sit);
				WaitForSecondWithRequestingAbort(time);
				yield return null;
				// A start timing of zero spreads the move back over the whole Situp animation.
				RunAsyncAndBlockedResume(_Slide(CharaAnime.Situp, m_Param.actionPoint, m_Param.middlePoint, m_Param.actionTime, 0f));
				yield return null;
				break;

			case Fountain3.ActionType.PlayInPool:
				// Jumps into the pool and splashes about.
				PlayJumpMotionAsync(m_Param.actionPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
				yield return null;
				HideShadow();
				_Ripple();
				SetLookDirection(m_Param.lookPosition);
				PlayAnimeAsync(CharaAnime.SplashBegin, false);
				yield return null;
				animeManager.PlayLoop(CharaAnime.SplashMiddle);
				// The counter advances by the interval rather than by measured time: with time
				// 3.0, t takes the values 0, 0.8, 1.6 and 2.4. That gives four loop ripples on top
				// of the first one, and about 3.2 seconds of splashing. An abort request ends the
				// loop only after the current wait.
				for (float t = 0f; t < time && !RequestingAbort(); t += RIPPLE_INTERVAL)
				{
					_Ripple();
					WaitForSecond(RIPPLE_INTERVAL);
					yield return null;
				}
				PlayAnimeAsync(CharaAnime.SplashEnd, false);
				yield return null;
				RestoreShadow();
				PlayJumpMotionAsync(m_Param.middlePoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
				yield return null;
				break;

			case Fountain3.ActionType.Sleep:
				GotoLinerAssignedCharaAnime(m_Param.actionPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
				yield return null;
				SetLookDirectionLR(m_Param.lookPosition);
				PlayAnimeAsync(CharaAnime.SleepBegin, false);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sleeping);
				WaitForSecondWithRequestingAbort(time);
				yield return null;
				PlayAnimeAsync(CharaAnime.SleepEnd, false);
				yield return null;
				GotoLinerAssignedCharaAnime(m_Param.middlePoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
				yield return null;
				break;

			default:
				GotoLinerAssignedCharaAnime(m_Param.actionPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
				yield return null;
				SetLookDirection(m_Param.lookPosition);
				// Half the time goes to looking around and the other half to waiting after Glad.
				LookAround(time * 0.5f);
				yield return null;
				SetLookDirection(m_Param.lookPosition);
				PlayAnimeAsync(CharaAnime.Glad);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Wait);
				WaitForSecondWithRequestingAbort(time * 0.5f);
				yield return null;
				GotoLinerAssignedCharaAnime(m_Param.middlePoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
				yield return null;
				break;
		}
		playing = false;

		GotoLinerAssignedCharaAnime(m_Param.entryPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>A ripple on the water where the cat is; it fades away by itself.</summary>
	private void _Ripple()
	{
		// Without a ripple prefab the splash still runs, only with no ripples.
		if (m_Param.ripple == null)
		{
			return;
		}
		var ripple = (GameObject)Object.Instantiate(m_Param.ripple);
		ripple.transform.parent = decoparts.transform;
		// Subtracting the part's own local position places the ripple, which is parented to the
		// part, under the cat.
		ripple.transform.localPosition = GetPosition() - decoparts.transform.localPosition;
		ripple.SetActive(true);
		Object.Destroy(ripple, RIPPLE_LIFE_TIME);
	}

	/// <summary>
	/// Plays the animation for time and moves from one point to the other in the part of it that
	/// follows startTiming (a share of time).
	/// </summary>
	private IEnumerator _Slide(CharaAnime anime, Vector3 from, Vector3 to, float time, float startTiming)
	{
		animeManager.Play(anime);
		// Example: time 1.0 with startTiming 0.3 gives start 0.3, so r stays 0 until t reaches 0.3
		// and then rises linearly to 1 at t = 1.0.
		float start = time * Mathf.Clamp01(startTiming);
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			// When start equals time, the ratio would divide by zero, so r is set to 1 and the cat
			// goes straight to the destination.
			float r = time - start > 0f ? Mathf.Clamp01((t - start) / (time - start)) : 1f;
			SetPosition(Vector3.Lerp(from, to, r));
			yield return null;
		}
		// The last frame can overshoot, and a time of zero or less skips the loop, so the cat is
		// snapped exactly onto the destination.
		SetPosition(to);
	}
}
