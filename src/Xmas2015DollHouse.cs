/*
 * Lets cats use the doll house's actions, one cat to each: IsUsable gives a nearby cat a free
 * entry of m_Actions and marks its bit in m_UseMask until Finish clears it. The other public
 * methods set how the house looks. The door, lights and chimney smoke follow counters, so several
 * cats inside can overlap, and a lock counter keeps a tap from playing the tap clip. When the last
 * bit is cleared, Finish turns lights and smoke off and zeroes the inside and lock counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Christmas doll house: a cat goes in by the door and does one of the house's five things
/// (the tree, the calendar, a meal, a nap, a game) for a while, one cat to each.
/// </summary>
public class Xmas2015DollHouse : DecopartsManager
{
	public enum ActionType
	{
		TREE,
		CALENDAR,
		EAT,
		SLEEP,
		FUN,
	}

	/// <summary>The ways of one action, from the decoration's centre.</summary>
	[Serializable]
	public class ActionRoute
	{
		/// <summary>
		/// An action's bit in m_UseMask is its place in m_Actions, not this value.
		/// </summary>
		public ActionType actionType;
		/// <summary>From inside the door to the action.</summary>
		public List<Vector3> actionRoute1 = new List<Vector3>();
		/// <summary>Where the action is done.</summary>
		public List<Vector3> actionRoute2 = new List<Vector3>();
		/// <summary>From the entry to the door.</summary>
		public List<Vector3> actionRoute3 = new List<Vector3>();
	}

	/// <summary>
	/// Its points have gone through TransformPoint, unlike the ActionRoute lists they come from.
	/// </summary>
	public class RoutineParam
	{
		public int useMask;
		public Vector3 entryPoint;
		public ActionType actionType;
		public float minActionTime;
		public float maxActionTime;
		/// <summary>Just inside the door.</summary>
		public Vector3 thresholdPoint;
		public List<Vector3> actionRoute1;
		public List<Vector3> actionRoute2;
		public List<Vector3> actionRoute3;
	}

	[SerializeField] private List<Vector3> m_EntryPoints = new List<Vector3>();
	[SerializeField] private Vector3 m_ThresholdPoint;
	[SerializeField] private List<ActionRoute> m_Actions = new List<ActionRoute>();
	[SerializeField] private float m_MinActionTime = 5f;
	[SerializeField] private float m_MaxActionTime = 10f;

	[SerializeField] private List<GameObject> m_CloseDoorObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_OpenDoorObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_LightOnObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_LightOffObjects = new List<GameObject>();
	[SerializeField] private List<ParticleEmitter> m_SmokeParticles = new List<ParticleEmitter>();
	[SerializeField] private List<GameObject> m_CloseWindowObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_OpenWindowObjects = new List<GameObject>();
	/// <summary>The show the house puts on as a cat finishes.</summary>
	[SerializeField] private List<Animation> m_PhenomAnimations = new List<Animation>();
	[SerializeField] private List<GameObject> m_PhenomObjects = new List<GameObject>();
	/// <summary>The dishes on the table, by food id.</summary>
	[SerializeField] private List<GameObject> m_FoodObjects = new List<GameObject>();
	[SerializeField] private float m_ExitRoomInterval = 1f;

	/// <summary>
	/// Bit i is set while m_Actions[i] is taken; with five actions, all busy is 0b11111 = 31.
	/// </summary>
	private int m_UseMask;
	/// <summary>
	/// Open requests still pending; the door closes only when this falls back to 0.
	/// </summary>
	private int m_OpenDoorRequestCount;
	/// <summary>
	/// While above 0, TapAction does not play the tap clip.
	/// </summary>
	private int m_LockRequestCount;
	/// <summary>
	/// Cats inside; the lights stay on while it is above 0.
	/// </summary>
	private int m_InsideCount;
	private float m_LastExitTime;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints.ToArray());
	}

	public override bool IsBusy()
	{
		return m_UseMask != 0;
	}

	public override bool IsAllBusy()
	{
		// A count of 5 gives (1 << 5) - 1 = 31. With no actions the mask is 0, so the house counts
		// as all busy and IsUsable gives no cat anything.
		int mask = (1 << m_Actions.Count) - 1;
		return (m_UseMask & mask) == mask;
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	public override bool IsAnimationEnable()
	{
		return !IsBusy();
	}

	public void Finish(int useMask)
	{
		// Clears only the given bits, so freeing one action leaves the others taken.
		m_UseMask &= ~useMask;
		if (m_UseMask == 0) {
			m_LockRequestCount = 0;
			m_InsideCount = 0;
			_SetLightForce(false);
			_SetSmogForce(false);
		}
	}

	public void RequestLockAnimation(bool isLock)
	{
		// Floored at 0, so an extra unlock cannot leave the count negative.
		m_LockRequestCount = Mathf.Max(0, m_LockRequestCount + (isLock ? 1 : -1));
	}

	public bool IsAnimating()
	{
		var anim = GetComponent<Animation>();
		if (anim != null && anim.isPlaying) {
			return true;
		}
		return m_PhenomAnimations.Exists(a => a != null && a.isPlaying);
	}

	/// <summary>Lets one cat out at a time; a true answer is taken as a cat leaving.</summary>
	public bool CanExitRoom()
	{
		// Strictly more than m_ExitRoomInterval must pass; the time is stored only on a true
		// answer, so a false answer does not delay the next cat.
		if (Time.time - m_LastExitTime > m_ExitRoomInterval) {
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}

	public void OpenDoor()
	{
		_SetDoor(true);
		// The door shows open at once, whatever the count was.
		++m_OpenDoorRequestCount;
	}

	public void CloseDoor()
	{
		// Floored at 0, so a close without an open still closes the door.
		m_OpenDoorRequestCount = Mathf.Max(0, m_OpenDoorRequestCount - 1);
		if (m_OpenDoorRequestCount == 0) {
			_SetDoor(false);
		}
	}

	/// <summary>
	/// Drops all counts at once, whatever requests are still pending.
	/// </summary>
	public void ResetDoor()
	{
		m_OpenDoorRequestCount = 0;
		_SetDoor(false);
		m_InsideCount = 0;
		_SetLightForce(false);
		_SetSmogForce(false);
	}

	public void CloseWindow()
	{
		m_CloseWindowObjects.ForEach(o => o.SetActive(true));
		m_OpenWindowObjects.ForEach(o => o.SetActive(false));
	}

	public void SetLight(bool isEnable)
	{
		// Each true adds one cat and each false takes one off, never below 0.
		m_InsideCount = Mathf.Max(0, m_InsideCount + (isEnable ? 1 : -1));
		_SetLightForce(m_InsideCount > 0);
	}

	/// <summary>The chimney smokes while any cat is inside; called after SetLight with the same value.</summary>
	public void SetSmog(bool isEnable)
	{
		_SetSmogForce(isEnable || m_InsideCount > 0);
	}

	public void PlayPhenomAnimation()
	{
		m_PhenomObjects.ForEach(o => o.SetActive(true));
		m_PhenomAnimations.ForEach(a => a.Play());
	}

	public void ResetPhenomObject()
	{
		m_PhenomAnimations.ForEach(a => a.Stop());
		m_PhenomObjects.ForEach(o => o.SetActive(false));
	}

	/// <summary>Shows or clears the dish of that food id.</summary>
	public void PlayFoodAnimation(bool show, int foodId)
	{
		// An id out of range or with no dish is ignored.
		if (foodId < 0 || foodId >= m_FoodObjects.Count || m_FoodObjects[foodId] == null) {
			return;
		}
		m_FoodObjects[foodId].SetActive(show);
		var anim = m_FoodObjects[foodId].GetComponent<Animation>();
		if (show && anim != null) {
			anim.Play();
		}
	}

	public override void TapAction()
	{
		base.TapAction();
		var anim = GetComponent<Animation>();
		// The tap clip waits while the house or its show animates, or while animation is locked.
		if (anim == null || IsAnimating() || m_LockRequestCount > 0 || anim.GetClip("DecopartsTap") == null) {
			return;
		}
		anim.Play("DecopartsTap");
	}

	private void _SetDoor(bool open)
	{
		m_CloseDoorObjects.ForEach(o => o.SetActive(!open));
		m_OpenDoorObjects.ForEach(o => o.SetActive(open));
	}

	private void _SetLightForce(bool isEnable)
	{
		m_LightOnObjects.ForEach(o => o.SetActive(isEnable));
		m_LightOffObjects.ForEach(o => o.SetActive(!isEnable));
	}

	private void _SetSmogForce(bool isEnable)
	{
		m_SmokeParticles.ForEach(smoke => smoke.emit = isEnable);
	}

	protected override Param IsUsable(Character chara)
	{
		if (IsAllBusy()) {
			return null;
		}
		// Both sides are taken from the house's position, so the entry check works in the house's
		// frame.
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		foreach (var point in m_EntryPoints) {
			// An entry too far from the cat is skipped; only the first close entry is tried.
			if ((RevisionTurn(point) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var free = new List<int>();
			for (int i = 0; i < m_Actions.Count; ++i) {
				// Every way is walked from its first point.
				var a = m_Actions[i];
				// An action is offered only if it is free and all three of its ways have points.
				if ((m_UseMask & (1 << i)) == 0 && a.actionRoute1.Count > 0 && a.actionRoute2.Count > 0 && a.actionRoute3.Count > 0) {
					free.Add(i);
				}
			}
			// Every action left is taken or has an empty way.
			if (free.Count == 0) {
				return null;
			}
			// With m_UseMask 0b00101 and five full actions, free is {1, 3, 4}, and one of them is
			// picked at random.
			int index = free[UnityEngine.Random.Range(0, free.Count)];
			var action = m_Actions[index];
			var param = new RoutineParam();
			// A single bit, the form Finish takes to free this action.
			param.useMask = 1 << index;
			param.entryPoint = TransformPoint(point);
			param.actionType = action.actionType;
			param.minActionTime = m_MinActionTime;
			param.maxActionTime = m_MaxActionTime;
			param.thresholdPoint = TransformPoint(m_ThresholdPoint);
			param.actionRoute1 = TransformPointList(action.actionRoute1);
			param.actionRoute2 = TransformPointList(action.actionRoute2);
			param.actionRoute3 = TransformPointList(action.actionRoute3);
			// Marked before the param is returned, so the next cat cannot get the same action.
			m_UseMask |= param.useMask;
			return CreateParam(CharacterState.Decoparts_Xmas2015DollHouse, param);
		}
		return null;
	}
}
