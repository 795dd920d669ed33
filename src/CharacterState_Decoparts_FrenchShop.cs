/*
 * Runs a cat's visit to a FrenchShop, choosing a mode from the parameter's actionType. The
 * entering modes lock the shop, wait for its animation to stop, open the door, and walk along the
 * threshold and stay points. Inside, a random number of actions plays, and the cat leaves the same
 * way once CanExitRoom allows it. The riding modes jump along the landing points, run the run
 * points, play, and return in reverse. The private flags record what this state has asked of the
 * shop. OnFinished and OnDecopartsMoving use them, together with m_Inside, to undo the requests
 * and put the cat back at the entry point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State for a cat at the French shop: on the right or left entry it goes in through the door and
/// spends a while inside with the lights and chimney on, looking out of the window now and then;
/// on a riding entry it jumps up onto the shop, runs along it and plays there before jumping down.
/// </summary>
public class CharacterState_Decoparts_FrenchShop : CharacterState_DecopartsBase
{
	private FrenchShop m_Shop;
	private FrenchShop.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	/// <summary>
	/// These three flags hold the last state requested from the shop, so _Lock, _Door and _Window
	/// send only changes and every open or lock can be matched by one close or unlock.
	/// </summary>
	private bool m_Locking;
	private bool m_DoorOpening;
	private bool m_WindowOpening;
	/// <summary>True while the cat is inside or up on the shop.</summary>
	private bool m_Inside;

	public CharacterState_Decoparts_FrenchShop(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_FrenchShop)
	{
	}

	/// <summary>
	/// On any ending, this undoes lock, door and window requests and moves a cat that is still
	/// inside or on top back to the entry point before handing the mask back.
	/// </summary>
	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Shop == null)
		{
			return;
		}
		_Lock(false);
		_Door(false);
		_Window(false);
		if (m_Inside)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_Shop.Finish(m_Param.useMask);
	}

	/// <summary>
	/// When the shop is moved mid-visit, the door is reset on the shop directly and its flag
	/// cleared, rather than closed through _Door. A cat inside is placed back at the entry point
	/// before the base handling runs.
	/// </summary>
	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_Shop != null)
		{
			_Lock(false);
			m_DoorOpening = false;
			m_Shop.ResetDoor();
			_Window(false);
			if (m_Inside)
			{
				m_Inside = false;
				SetPosition(m_EntryPos);
			}
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Shop = (FrenchShop)decoparts;
		m_Param = (FrenchShop.RoutineParam)param_;
		// Unlike the other points here, entryPoint is used as given, not added to the shop's local
		// position.
		m_EntryPos = m_Param.entryPoint;

		switch (m_Param.actionType)
		{
			case FrenchShop.ActionType.ENTERING_RIGHT:
			{
				var p = m_Param.enteringRightParams;
				RunAsyncAndBlockedResume(_EnteringMode(p.toDoorPoints, p.thresholdPoints, p.toStayPoints, p.minActionCount, p.maxActionCount));
				yield return null;
				break;
			}
			case FrenchShop.ActionType.ENTERING_LEFT:
			{
				var p = m_Param.enteringLeftParams;
				RunAsyncAndBlockedResume(_EnteringMode(p.toDoorPoints, p.thresholdPoints, p.toStayPoints, p.minActionCount, p.maxActionCount));
				yield return null;
				break;
			}
			case FrenchShop.ActionType.RIDE_RIGHT:
			case FrenchShop.ActionType.RIDE_LEFT:
				RunAsyncAndBlockedResume(_RideMode(m_Param.ridingParams));
				yield return null;
				break;
		}
	}

	/// <summary>
	/// Path lists are copied before being reversed or extended, so the parameter's own lists are
	/// never changed.
	/// </summary>
	private IEnumerator _EnteringMode(List<Vector3> toDoor, List<Vector3> threshold, List<Vector3> toStay, int minCount, int maxCount)
	{
		// To the door, then wait facing it until the shop is still.
		GotoRunningLinerNoNormalize(toDoor.ToArray(), false);
		yield return null;
		character.SetBack();
		animeManager.PlayLoop(CharaAnime.Wait);
		// Pauses half a second facing the door before locking, then waits until the shop's own
		// animation has stopped.
		yield return new WaitForSeconds(0.5f);
		_Lock(true);
		while (m_Shop.IsAnimating())
		{
			yield return null;
		}
		_Door(true);
		m_Inside = true;
		// A single path from the threshold through the stay points is built here; reversed, it
		// later takes the cat from the stay point back out to the threshold.
		var inward = new List<Vector3>(threshold);
		inward.AddRange(toStay);
		GotoRunningLinerNoNormalize(inward.ToArray(), false);
		yield return null;
		// The door shuts and the lock is released as soon as the cat is inside, so other cats can
		// use the door meanwhile.
		_Door(false);
		_Lock(false);

		playing = true;
		m_Shop.SetLight(true);
		m_Shop.SetSmog(true);
		character.SetFront();
		animeManager.PlayLoop(CharaAnime.Sit);
		m_Shop.PlayTapAnimation();
		yield return new WaitForSeconds(1.0f);

		// The integer range excludes its top, hence the +1: a minCount of 2 and a maxCount of 4
		// give 2, 3 or 4 actions. An abort request ends the loop early.
		for (int count = Random.Range(minCount, maxCount + 1); count > 0 && !RequestingAbort(); count--)
		{
			// Draws 0, 1 or 2; 2 falls to the default look-around.
			switch (Random.Range(0, 3))
			{
				case 0:
					// Looks out of the window.
					_Window(true);
					character.SetFront();
					PlayAnimeAsync(CharaAnime.Glad, 2);
					yield return null;
					WaitForSecondWithRequestingAbort(1.5f);
					yield return null;
					_Window(false);
					break;
				case 1:
					m_Shop.PlayAnimation();
					animeManager.PlayLoop(CharaAnime.Sit);
					WaitForSecondWithRequestingAbort(2.0f);
					yield return null;
					break;
				default:
					LookAround(Random.Range(1.0f, 3.0f));
					yield return null;
					break;
			}
		}
		animeManager.PlayLoop(CharaAnime.Wait);

		// One cat at a time leaves, once the shop is still.
		_Lock(true);
		// Besides waiting for the animation, this waits for CanExitRoom, which holds the cat until
		// the shop lets it leave.
		while (m_Shop.IsAnimating() || !m_Shop.CanExitRoom())
		{
			yield return null;
		}
		playing = false;
		_Door(true);
		inward.Reverse();
		GotoRunningLinerNoNormalize(inward.ToArray(), false);
		yield return null;
		m_Inside = false;
		_Door(false);
		_Lock(false);
		// Outside, the cat retraces the door path in reverse and ends at the entry point, e.g.
		// door points A, B give B, A, entry.
		var outward = new List<Vector3>(toDoor);
		outward.Reverse();
		outward.Add(m_EntryPos);
		GotoRunningLinerNoNormalize(outward.ToArray(), false);
		yield return null;
		SetNormalizePosition();

		// A draw of 2 matches no case, so one visit in three ends without a farewell animation.
		switch (Random.Range(0, 3))
		{
			case 0:
				PlayAnimeAsync(CharaAnime.Glad);
				yield return null;
				break;
			case 1:
				PlayAnimeAsync(CharaAnime.FarmCare);
				yield return null;
				break;
		}
	}

	/// <summary>
	/// m_Inside is set before the first jump, so a state ended or moved mid-ride still returns the
	/// cat to the entry point.
	/// </summary>
	private IEnumerator _RideMode(FrenchShop.Riding param)
	{
		// Jumps up from ledge to ledge.
		m_Inside = true;
		HideShadow();
		foreach (var landing in param.landingPoints)
		{
			PlayJumpMotionAsync(landing, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		playing = true;
		GotoRunningLinerNoNormalize(param.runPoints.ToArray(), false);
		yield return null;

		for (int count = Random.Range(param.minActionCount, param.maxActionCount + 1); count > 0 && !RequestingAbort(); count--)
		{
			switch (Random.Range(0, 3))
			{
				case 0:
					PlayAnimeAsync(CharaAnime.Glad, 2);
					yield return null;
					break;
				case 1:
					SetDirection(Random.Range(0, 2) == 0);
					PlayAnimeAsync(CharaAnime.Sitdown);
					yield return null;
					animeManager.PlayLoop(CharaAnime.Sit);
					WaitForSecondWithRequestingAbort(Random.Range(2.0f, 4.0f));
					yield return null;
					PlayAnimeAsync(CharaAnime.Situp, false);
					yield return null;
					break;
				default:
					LookAround(Random.Range(1.0f, 3.0f));
					yield return null;
					break;
			}
		}
		playing = false;

		// Back along the top and down the ledges.
		var back = new List<Vector3>(param.runPoints);
		back.Reverse();
		// With no landing points, the cat runs back along the top only and then jumps straight to
		// the entry point.
		if (param.landingPoints.Count > 0)
		{
			back.Add(param.landingPoints[param.landingPoints.Count - 1]);
		}
		GotoRunningLinerNoNormalize(back.ToArray(), false);
		yield return null;
		// Landings A, B, C: it runs back to C, then jumps to B and A in turn, and finally to the
		// entry point.
		for (int i = param.landingPoints.Count - 2; i >= 0; i--)
		{
			PlayJumpMotionAsync(param.landingPoints[i], DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		PlayJumpMotionAsync(m_EntryPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		m_Inside = false;
		RestoreShadow();
		SetNormalizePosition();
	}

	/// <summary>
	/// Sends a lock request only when the wanted state differs from the last one sent.
	/// </summary>
	private void _Lock(bool isLock)
	{
		if (m_Locking != isLock)
		{
			m_Locking = isLock;
			m_Shop.RequestLockAnimation(isLock);
		}
	}

	private void _Door(bool open)
	{
		if (m_DoorOpening != open)
		{
			m_DoorOpening = open;
			if (open)
			{
				m_Shop.OpenDoor();
			}
			else
			{
				m_Shop.CloseDoor();
			}
		}
	}

	/// <summary>
	/// Unlike _Lock and _Door, this checks m_Shop itself, since OnDecopartsMoving calls it whenever
	/// m_Shop is set.
	/// </summary>
	private void _Window(bool open)
	{
		if (m_Shop != null && m_WindowOpening != open)
		{
			m_WindowOpening = open;
			if (open)
			{
				m_Shop.OpenWindow();
			}
			else
			{
				m_Shop.CloseWindow();
			}
		}
	}
}
