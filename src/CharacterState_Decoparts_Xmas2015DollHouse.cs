/*
 * Runs one doll-house visit for a character as a coroutine chain. DecopartsRoutine stores the
 * house and param, rolls an action length and a food variant, and then blocks on one of five
 * action routines chosen by the action type. Each action has the same shape: lock the house
 * animation, open the door, walk in through the threshold, close the door, switch on light and
 * smog, and walk actionRoute1. It then does a timed activity, triggers the phenomenon animation,
 * waits until the house allows exit, walks the route reversed and leaves through the door to the
 * entry point. OnDecopartsMoving and OnFinished reset the house and the shadow when a visit is
 * interrupted or ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterState_Decoparts_Xmas2015DollHouse : CharacterState_DecopartsBase
{
	private Xmas2015DollHouse m_Decoparts;
	private Xmas2015DollHouse.RoutineParam m_Param;
	/// <summary>
	/// Seconds the in-room activity lasts, rolled once per visit between the param's min and max.
	/// </summary>
	private float m_ActionTime;
	/// <summary>
	/// Food variant, 0 or 1, because the int Random.Range excludes its upper bound; every
	/// PlayFoodAnimation call reuses it, so showing and hiding affect the same food.
	/// </summary>
	private int m_FoodId;
	/// <summary>
	/// Copied from the param at the start; every action snaps the character back here at the end.
	/// </summary>
	private Vector3 m_EntryPos = Vector3.zero;

	public CharacterState_Decoparts_Xmas2015DollHouse(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Xmas2015DollHouse)
	{
	}

	/// <summary>
	/// After the base finish, restores the shadow and tells the house to finish with the param's
	/// useMask; that call is skipped unless the routine stored both the house and the param.
	/// </summary>
	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Decoparts != null && m_Param != null)
		{
			m_Decoparts.Finish(m_Param.useMask);
		}
	}

	/// <summary>
	/// Runs when the house is moved mid-visit: it restores identity scale and rotation and resets
	/// the door, phenomenon object, food and window before the base moving routine runs.
	/// </summary>
	protected override IEnumerator OnDecopartsMoving()
	{
		RestoreShadow();
		if (m_Decoparts != null)
		{
			m_Decoparts.transform.localScale = Vector3.one;
			m_Decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);

			m_Decoparts.ResetDoor();
			m_Decoparts.ResetPhenomObject();
			m_Decoparts.PlayFoodAnimation(false, m_FoodId);
			m_Decoparts.CloseWindow();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Decoparts = (Xmas2015DollHouse)decoparts;
		m_Param = (Xmas2015DollHouse.RoutineParam)param_;
		m_EntryPos = m_Param.entryPoint;
		// The float Random.Range includes both ends: with 5 and 10, any duration from 5 to 10
		// seconds can come out.
		m_ActionTime = UnityEngine.Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		m_FoodId = UnityEngine.Random.Range(0, 2);
		// Each action runs blocking; an action type outside the five listed does nothing, and the
		// routine ends at once.
		switch (m_Param.actionType)
		{
		case Xmas2015DollHouse.ActionType.TREE:
			RunAsyncAndBlockedResume(_TreeAction());
			break;
		case Xmas2015DollHouse.ActionType.CALENDAR:
			RunAsyncAndBlockedResume(_CalendarAction());
			yield return null;
			break;
		case Xmas2015DollHouse.ActionType.EAT:
			RunAsyncAndBlockedResume(_EatAction());
			yield return null;
			break;
		case Xmas2015DollHouse.ActionType.SLEEP:
			RunAsyncAndBlockedResume(_SleepAction());
			yield return null;
			break;
		case Xmas2015DollHouse.ActionType.FUN:
			RunAsyncAndBlockedResume(_FunAction());
			yield return null;
			break;
		default:
			break;
		}
		yield break;
	}

	/// <summary>
	/// Sets the facing for passing through the door. Entering faces back-left when TurnFlag is set
	/// and back-right otherwise. Leaving faces front-right or front-left respectively.
	/// </summary>
	private void UpdateCharacterDivision(bool IsEnteringRoom)
	{
		if (IsEnteringRoom)
		{
			character.SetBack();
			if (objManager.TurnFlag)
			{
				character.SetLeft();
			}
			else
			{
				character.SetRight();
			}
		}
		else
		{
			character.SetFront();
			if (objManager.TurnFlag)
			{
				character.SetRight();
			}
			else
			{
				character.SetLeft();
			}
		}
		return;
	}

	/// <summary>
	/// Tree activity: each pass picks 0-9, with 0-3 (40%) playing Kone twice and the rest playing
	/// Wait three times.
	/// </summary>
	private IEnumerator _TreeAction()
	{
		List<Vector3> toActionPoints = m_Param.actionRoute1;
		UpdateCharacterDivision(true);
		animeManager.PlayLoop(CharaAnime.Wait, false);
		// Half-second pause, then the house animation is locked; the door opens only after any
		// running house animation has finished.
		yield return new WaitForSeconds(0.5f);
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating()) {
			yield return null;
		}
		// Door sequence: walk to the first actionRoute3 point, then to the threshold, and only
		// then close the door and release the lock.
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_Param.thresholdPoint, false, 1f);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);

		// playing stays true from lights-on until the character is back at the inner end of the
		// reversed route.
		playing = true;
		m_Decoparts.SetLight(true);
		m_Decoparts.SetSmog(true);
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;
		// Each pass lasts as long as its animation, so the action is timed by the clock.
		float end = Time.time + m_ActionTime;
		// An abort request ends the activity early and jumps straight to the exit sequence.
		while (Time.time < end && !RequestingAbort()) {
			switch (UnityEngine.Random.Range(0, 10)) {
			default:
				PlayAnimeAsync(CharaAnime.Wait, 3, false);
				break;
			case 0:
			case 1:
			case 2:
			case 3:
				PlayAnimeAsync(CharaAnime.Kone, 2, false);
				break;
			}
			yield return null;
		}
		// Plays the phenomenon animation and locks the house again; the character leaves only once
		// the house is idle and CanExitRoom returns true.
		m_Decoparts.PlayPhenomAnimation();
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom()) {
			yield return null;
		}
		// Reverse flips m_Param.actionRoute1 in place; IsUsable gives each visit its own copy of the
		// route.
		toActionPoints.Reverse();
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;

		playing = false;
		m_Decoparts.SetLight(false);
		m_Decoparts.SetSmog(false);
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_EntryPos, false, 1f);
		yield return null;
		// Snaps exactly onto the entry point after the walk.
		SetPosition(m_EntryPos);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);
		yield return null;
	}

	/// <summary>
	/// Same door and route sequence as the tree action; here 0-2 of 0-9 (30%) plays Sing four times
	/// and the rest play Wait three times.
	/// </summary>
	private IEnumerator _CalendarAction()
	{
		List<Vector3> toActionPoints = m_Param.actionRoute1;
		UpdateCharacterDivision(true);
		animeManager.PlayLoop(CharaAnime.Wait, false);
		yield return new WaitForSeconds(0.5f);
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating()) {
			yield return null;
		}
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_Param.thresholdPoint, false, 1f);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);

		playing = true;
		m_Decoparts.SetLight(true);
		m_Decoparts.SetSmog(true);
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;
		// Each pass lasts as long as its animation, so the action is timed by the clock.
		float end = Time.time + m_ActionTime;
		while (Time.time < end && !RequestingAbort()) {
			switch (UnityEngine.Random.Range(0, 10)) {
			default:
				PlayAnimeAsync(CharaAnime.Wait, 3, false);
				break;
			case 0:
			case 1:
			case 2:
				PlayAnimeAsync(CharaAnime.Sing, 4, false);
				break;
			}
			yield return null;
		}
		m_Decoparts.PlayPhenomAnimation();
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom()) {
			yield return null;
		}
		// After the in-place reversal, actionRoute1 runs from the activity spot back to the
		// threshold.
		toActionPoints.Reverse();
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;

		playing = false;
		m_Decoparts.SetLight(false);
		m_Decoparts.SetSmog(false);
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_EntryPos, false, 1f);
		yield return null;
		SetPosition(m_EntryPos);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);
		yield return null;
	}

	/// <summary>
	/// Eat activity: at the end of actionRoute1 the character sits onto actionRoute2[0], and the
	/// house shows the rolled food during the timed loop.
	/// </summary>
	private IEnumerator _EatAction()
	{
		List<Vector3> toActionPoints = m_Param.actionRoute1;
		UpdateCharacterDivision(true);
		animeManager.PlayLoop(CharaAnime.Wait, false);
		yield return new WaitForSeconds(0.5f);
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating()) {
			yield return null;
		}
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_Param.thresholdPoint, false, 1f);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);

		playing = true;
		m_Decoparts.SetLight(true);
		m_Decoparts.SetSmog(true);
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;
		Vector3 fromPosition = GetPosition();
		Vector3 toPosition = m_Param.actionRoute2[0];
		// Sitting starts a quarter of the way from the current spot to the seat and slides the
		// rest in 0.2 seconds. Vector3.Lerp clamps d/sitTime at 1, so the last frame lands on the
		// seat.
		Vector3 middlePosition = Vector3.Lerp(fromPosition, toPosition, 0.25f);
		// Faces back normally and front when the house is turned.
		Character.DIRECTION sitDirection = (!m_Decoparts.IsTurned()) ? Character.DIRECTION.BACK : Character.DIRECTION.FRONT;
		character.Direction = sitDirection;
		animeManager.Play(CharaAnime.Sitdown, null, false);
		float d = 0f;
		float sitTime = 0.2f;
		while (d < sitTime) {
			d += Time.deltaTime;
			SetPosition(Vector3.Lerp(middlePosition, toPosition, d / sitTime));
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Sit, false);
		SetPosition(toPosition);
		m_Decoparts.PlayFoodAnimation(true, m_FoodId);
		// Each pass lasts as long as its animation, so the action is timed by the clock.
		float end = Time.time + m_ActionTime;
		while (Time.time < end && !RequestingAbort()) {
			// 0-2 of 0-9 (30%) loops Sit2 for two seconds; the rest play SitShake four times.
			switch (UnityEngine.Random.Range(0, 10)) {
			default:
				PlayAnimeAsync(CharaAnime.SitShake, 4, false);
				yield return null;
				break;
			case 0:
			case 1:
			case 2:
				PlayLoop(CharaAnime.Sit2);
				yield return new WaitForSeconds(2f);
				yield return null;
				break;
			}
			yield return null;
		}
		m_Decoparts.PlayPhenomAnimation();
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom()) {
			yield return null;
		}
		// Hides the food and stands up, sliding from the seat back to the quarter point over 0.25
		// seconds before the reversed route.
		m_Decoparts.PlayFoodAnimation(false, m_FoodId);
		SetLookDirectionLR(fromPosition, false);
		animeManager.Play(CharaAnime.Situp, null, false);
		float ed = 0f;
		float sitUpTime = 0.25f;
		while (ed < sitUpTime) {
			ed += Time.deltaTime;
			SetPosition(Vector3.Lerp(toPosition, middlePosition, ed / sitUpTime));
			yield return null;
		}
		SetPosition(middlePosition);
		toActionPoints.Reverse();
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;

		playing = false;
		m_Decoparts.SetLight(false);
		m_Decoparts.SetSmog(false);
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_EntryPos, false, 1f);
		yield return null;
		SetPosition(m_EntryPos);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);
		yield return null;
	}

	/// <summary>
	/// Sleep activity: moves onto actionRoute2[0] with SleepBegin, loops Sleeping, then returns
	/// with SleepEnd to the point where it lay down.
	/// </summary>
	private IEnumerator _SleepAction()
	{
		List<Vector3> toActionPoints = m_Param.actionRoute1;
		UpdateCharacterDivision(true);
		animeManager.PlayLoop(CharaAnime.Wait, false);
		yield return new WaitForSeconds(0.5f);
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating()) {
			yield return null;
		}
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_Param.thresholdPoint, false, 1f);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);

		playing = true;
		m_Decoparts.SetLight(true);
		m_Decoparts.SetSmog(true);
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;
		Vector3 fromPosition = GetPosition();
		Vector3 toPosition = m_Param.actionRoute2[0];
		PlayAnimeAndMoveAsync(CharaAnime.SleepBegin, toPosition, -1f);
		yield return null;
		PlayLoop(CharaAnime.Sleeping);
		WaitForSecondWithRequestingAbort(m_ActionTime);
		yield return null;
		m_Decoparts.PlayPhenomAnimation();
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom())
		{
			yield return null;
		}
		PlayAnimeAndMoveAsync(CharaAnime.SleepEnd, fromPosition, -1f);
		yield return null;
		toActionPoints.Reverse();
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;

		playing = false;
		m_Decoparts.SetLight(false);
		m_Decoparts.SetSmog(false);
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_EntryPos, false, 1f);
		yield return null;
		SetPosition(m_EntryPos);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);
		yield return null;
	}

	/// <summary>
	/// Fun activity, with four outcomes per pass from 0-9: 0, 3, 4 and 5 (40%) play Sing four
	/// times; 1 and 6 (20%) play Dance twice; 2 and 7 (20%) play Turn three times; 8 and 9 (20%)
	/// play a single Wait.
	/// </summary>
	private IEnumerator _FunAction()
	{
		List<Vector3> toActionPoints = m_Param.actionRoute1;
		UpdateCharacterDivision(true);
		animeManager.PlayLoop(CharaAnime.Wait, false);
		yield return new WaitForSeconds(0.5f);
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating()) {
			yield return null;
		}
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_Param.thresholdPoint, false, 1f);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);

		playing = true;
		m_Decoparts.SetLight(true);
		m_Decoparts.SetSmog(true);
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;
		// Each pass lasts as long as its animation, so the action is timed by the clock.
		float end = Time.time + m_ActionTime;
		while (Time.time < end && !RequestingAbort()) {
			switch (UnityEngine.Random.Range(0, 10)) {
			default:
				animeManager.Play(CharaAnime.Wait, null, false);
				break;
			case 0:
			case 3:
			case 4:
			case 5:
				PlayAnimeAsync(CharaAnime.Sing, 4, false);
				break;
			case 1:
			case 6:
				PlayAnimeAsync(CharaAnime.Dance, 2, false);
				break;
			case 2:
			case 7:
				PlayAnimeAsync(CharaAnime.Turn, 3, false);
				break;
			}
			yield return null;
		}
		m_Decoparts.PlayPhenomAnimation();
		m_Decoparts.RequestLockAnimation(true);
		while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom()) {
			yield return null;
		}
		toActionPoints.Reverse();
		GotoRunningLinerNoNormalize(toActionPoints.ToArray(), false);
		yield return null;

		playing = false;
		m_Decoparts.SetLight(false);
		m_Decoparts.SetSmog(false);
		m_Decoparts.OpenDoor();
		GotoRunningLinerNoNormalize(m_Param.actionRoute3[0], false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(m_EntryPos, false, 1f);
		yield return null;
		SetPosition(m_EntryPos);
		yield return null;
		m_Decoparts.CloseDoor();
		m_Decoparts.RequestLockAnimation(false);
		yield return null;
	}
}
