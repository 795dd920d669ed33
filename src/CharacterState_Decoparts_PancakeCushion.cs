/*
 * Moves a character onto a pancake cushion decoration and back off it. The routine first takes the
 * character to a point partway between an entry point and an action point. It then either sits
 * down onto the cushion or dives onto it along a curved jump. After a random wait, it either
 * stands up and slides back, or tumbles and jumps out to the entry point. All positions come from
 * the routine parameter, offset by the decoration's local position, and OnFinished restores the
 * shadow and reports the stored use flag to the cushion.
 */
using UnityEngine;
public class CharacterState_Decoparts_PancakeCushion : CharacterState_DecopartsBase
{
	private PancakeCushion.RoutineParam routineParam;

	public CharacterState_Decoparts_PancakeCushion(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_PancakeCushion)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		// routineParam stays null until DecopartsRoutine has started, so Finish is only called for
		// a routine that actually ran.
		if ((bool)decoparts && routineParam != null)
		{
			((PancakeCushion)(object)decoparts).Finish(routineParam.useFlag);
		}
	}

	protected override System.Collections.IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		routineParam = (PancakeCushion.RoutineParam)param_;
		UnityEngine.Vector3 basePosition = ((UnityEngine.Component)decoparts).transform.localPosition;
		PancakeCushion cushion = ((UnityEngine.Component)decoparts).GetComponent<PancakeCushion>();
		UnityEngine.Vector3 fromPosition = basePosition + routineParam.entryPoint;
		UnityEngine.Vector3 toPosition = basePosition + routineParam.actionPoint;
		// With actionStartTiming 0.5, entry (0,0,0) and action (2,0,0), the start point is the
		// base position plus (1,0,0).
		UnityEngine.Vector3 middlePosition = UnityEngine.Vector3.Lerp(fromPosition, toPosition, routineParam.actionStartTiming);
		KeepGotoNoNormalize(middlePosition);
		yield return null;
		if ((int)routineParam.actionType == 0)
		{
			Character.DIRECTION sitDirection = ((fromPosition.x < toPosition.x) ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT);
			character.Direction = sitDirection;
			animeManager.Play(CharaAnime.Sitdown, null);
			float t = 0f;
			float time = routineParam.actionTime;
			while (t < time)
			{
				t += UnityEngine.Time.deltaTime;
				// On the last frame t/time can go past 1; Vector3.Lerp clamps it, and the later
				// snap to toPosition removes any leftover gap.
				SetPosition(UnityEngine.Vector3.Lerp(middlePosition, toPosition, t / time));
				yield return null;
			}
			animeManager.PlayLoop(CharaAnime.Sit);
		}
		else
		{
			SetLookDirection(toPosition);
			// This quadratic curve uses as its control point the midpoint of the path lifted by
			// diveJumpHeight along the jump vector.
			Bezier2 bezier = new Bezier2(middlePosition, (middlePosition + toPosition) * 0.5f + Character.JumpVector * routineParam.diveJumpHeight, toPosition);
			PlayAnimeAsync(CharaAnime.Jump1);
			yield return null;
			animeManager.Play(CharaAnime.Jump2, null);
			float t = 0f;
			float time = routineParam.actionTime;
			bool switchAnime = false;
			while (t < time)
			{
				t += UnityEngine.Time.deltaTime;
				float time2 = UnityEngine.Mathf.Clamp01(t / time);
				// The switch to the dive animation happens only once, when progress first passes
				// action2StartTiming.
				if (!switchAnime && time2 > routineParam.action2StartTiming)
				{
					animeManager.Play(CharaAnime.Dive, null);
					switchAnime = true;
				}
				SetPosition(bezier.GetPointAtTime(time2));
				yield return null;
			}
			if ((bool)cushion)
			{
				cushion.EmmitDustParticle();
			}
			middlePosition = fromPosition + routineParam.diveLandingOffset;
		}
		SetPosition(toPosition);
		Debug.LogError("[pancake]minSitTime" + routineParam.minSitTime);
		Debug.LogError("[pancake]maxSitTime" + routineParam.maxSitTime);
		WaitForSecondWithRequestingAbort(UnityEngine.Random.Range(routineParam.minSitTime, routineParam.maxSitTime));
		yield return null;
		if ((int)routineParam.actionType == 0)
		{
			animeManager.Play(CharaAnime.Situp, null);
			float t = 0f;
			float time = routineParam.situpTime;
			while (t < time)
			{
				t += UnityEngine.Time.deltaTime;
				SetPosition(UnityEngine.Vector3.Lerp(toPosition, middlePosition, t / time));
				yield return null;
			}
			SetPosition(middlePosition);
			GotoWalkLinerNoNormalize(middlePosition);
		}
		else
		{
			PlayAnimeAsync(CharaAnime.Tumble2);
			yield return null;
			SetLookDirection(fromPosition);
			PlayJumpMotionAsync(fromPosition);
		}
		yield return null;
	}
}
