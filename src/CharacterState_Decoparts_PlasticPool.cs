/*
 * Jumps a character into the pool and splashes it there for a random number of terms. Each term
 * ends in a random number of small hops up to a turned high point and back down. It then jumps out
 * to the exit point and shakes off. Ripple copies are parented to the pool at points passed
 * through RevisionTurn and destroyed after RIPPLE_LIFE_TIME. The pool is released once through
 * _Finish, from the routine, OnFinished or OnDecopartsMoving.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character jumping into the paddling pool, splashing and hopping about in it, and
/// jumping out by the exit point.
/// </summary>
public class CharacterState_Decoparts_PlasticPool : CharacterState_DecopartsBase
{
	/// <summary>
	/// Seconds each ripple copy exists before Object.Destroy removes it.
	/// </summary>
	private const float RIPPLE_LIFE_TIME = 2.0f;

	private bool m_Finished;

	public CharacterState_Decoparts_PlasticPool(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_PlasticPool)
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
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		PlasticPool.RoutineParam param = (PlasticPool.RoutineParam)param_;
		Vector3 basePosition = decoparts.transform.localPosition;
		Vector3 inPosition = basePosition + param.jumpPoint;
		Vector3 exitPosition = basePosition + param.exitPoint;
		// The ripple and high points come unturned.
		Vector3 highPosition = basePosition + decoparts.RevisionTurn(param.jumpPointHigh);

		// Into the water.
		SetLookDirection(inPosition);
		PlayJumpMotionAsync(inPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		playing = true;
		HideShadow();
		_Ripple(param, param.ripplePoint);
		PlayAnimeAsync(CharaAnime.SplashBegin, false);
		yield return null;

		// The int Random.Range excludes its upper bound, hence the +1. With termCountMin 1 and
		// termCountMax 3, terms is 1, 2 or 3.
		int terms = Random.Range(param.termCountMin, param.termCountMax + 1);
		for (int term = 0; term < terms && !RequestingAbort(); term++)
		{
			PlayLoop(CharaAnime.SplashMiddle);
			// Each term's splash lasts at least one second, even when sitTime is shorter.
			WaitForSecondWithRequestingAbort(Mathf.Max(param.sitTime, 1.0f));
			yield return null;
			int jumps = Random.Range(param.jumpCountMin, param.jumpCountMax + 1);
			for (int jump = 0; jump < jumps && !RequestingAbort(); jump++)
			{
				PlayJumpMotionAsync(highPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
				yield return null;
				PlayJumpMotionAsync(inPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT * 0.5f);
				yield return null;
				// Ripples alternate: hops 0, 2, 4 use ripplePoint1, and odd hops use ripplePoint.
				_Ripple(param, jump % 2 == 0 ? param.ripplePoint1 : param.ripplePoint);
			}
		}
		PlayAnimeAsync(CharaAnime.SplashEnd, false);
		yield return null;

		// Out of the water, shaking itself dry.
		playing = false;
		RestoreShadow();
		SetLookDirection(exitPosition);
		PlayJumpMotionAsync(exitPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		_Finish();
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.SitShake);
			yield return null;
		}
	}

	/// <summary>A ripple on the water at the point (given from the pool, unturned).</summary>
	private void _Ripple(PlasticPool.RoutineParam param, Vector3 point)
	{
		// Without a ripple object in the parameter, or with the pool gone, no ripple is made.
		if (param.ripple == null || decoparts == null)
		{
			return;
		}
		GameObject ripple = (GameObject)Object.Instantiate(param.ripple);
		// Parented to the pool, so the turned point below is in the pool's local space.
		ripple.transform.parent = decoparts.transform;
		ripple.transform.localPosition = decoparts.RevisionTurn(point);
		ripple.SetActive(true);
		Object.Destroy(ripple, RIPPLE_LIFE_TIME);
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null)
		{
			return;
		}
		m_Finished = true;
		((PlasticPool)decoparts).Finish();
	}
}
