using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Halloween castle: by entry point, a cat goes in and shows itself at the window (the castle's
/// spooky show plays, and its fever show when the cat poses), goes in and sits a while, or hops up
/// the footholds outside for a nap. Door, lights and smoke are shared by all.
/// </summary>
public class Halloween15Castle1 : DecopartsManager
{
	public enum ActionType
	{
		WINDOW,
		ENTERING,
		RIDE,
	}

	/// <summary>Points from the decoration's centre (on the map in a RoutineParam).</summary>
	[Serializable]
	public class EnteringAndWindow
	{
		public List<Vector3> toDoorPoints = new List<Vector3>();
		public List<Vector3> thresholdPoints = new List<Vector3>();
		public Vector3 stayPoint;
		/// <summary>Lies at the window (else sits at it).</summary>
		public bool isLieProne;
		public Vector3 windowFromPoint;
		public Vector3 windowThresholdPoint;
		public Vector3 windowToPoint;
		public float minViewSec = 5f;
		public float maxViewSec = 10f;

		public EnteringAndWindow ToMap(DecopartsManager deco)
		{
			var copy = (EnteringAndWindow)MemberwiseClone();
			copy.toDoorPoints = deco.TransformPointList(toDoorPoints);
			copy.thresholdPoints = deco.TransformPointList(thresholdPoints);
			copy.stayPoint = deco.TransformPoint(stayPoint);
			copy.windowFromPoint = deco.TransformPoint(windowFromPoint);
			copy.windowThresholdPoint = deco.TransformPoint(windowThresholdPoint);
			copy.windowToPoint = deco.TransformPoint(windowToPoint);
			return copy;
		}
	}

	[Serializable]
	public class Entering
	{
		public List<Vector3> toDoorPoints = new List<Vector3>();
		public List<Vector3> thresholdPoints = new List<Vector3>();
		public Vector3 stayPoint;
		public float minStaySec = 5f;
		public float maxStaySec = 10f;

		public Entering ToMap(DecopartsManager deco)
		{
			var copy = (Entering)MemberwiseClone();
			copy.toDoorPoints = deco.TransformPointList(toDoorPoints);
			copy.thresholdPoints = deco.TransformPointList(thresholdPoints);
			copy.stayPoint = deco.TransformPoint(stayPoint);
			return copy;
		}
	}

	[Serializable]
	public class Riding
	{
		/// <summary>The footholds jumped to one after another.</summary>
		public Vector3[] landingPoints = new Vector3[0];
		public Vector3 sleepPoint;
		public float minSleepSec = 5f;
		public float maxSleepSec = 10f;

		public Riding ToMap(DecopartsManager deco)
		{
			var copy = (Riding)MemberwiseClone();
			copy.landingPoints = deco.TransformPoint(landingPoints);
			copy.sleepPoint = deco.TransformPoint(sleepPoint);
			return copy;
		}
	}

	public class RoutineParam
	{
		public int useMask;
		public Vector3 entryPoint;
		public ActionType actionType;
		public EnteringAndWindow enteringAndWindowParams;
		public Entering enteringParams;
		public Riding ridingParams;
	}

	/// <summary>Entry 0 is for the window, entry 1 for staying in, the others for riding.</summary>
	[SerializeField] private List<Vector3> m_EntryPoints = new List<Vector3>();
	[SerializeField] private EnteringAndWindow m_EnteringAndWindowParam = new EnteringAndWindow();
	[SerializeField] private Entering m_EnteringParam = new Entering();
	[SerializeField] private Riding m_RidingParam = new Riding();

	[SerializeField] private List<GameObject> m_CloseDoorObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_OpenDoorObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_LightOnObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_LightOffObjects = new List<GameObject>();
	[SerializeField] private List<ParticleEmitter> m_SmokeParticles = new List<ParticleEmitter>();
	[SerializeField] private List<GameObject> m_CloseWindowObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_OpenWindowObjects = new List<GameObject>();
	/// <summary>The spooky show while a cat is at the window, and the fever show when it poses.</summary>
	[SerializeField] private List<Animation> m_PhenomAnimations = new List<Animation>();
	[SerializeField] private List<GameObject> m_PhenomObjects = new List<GameObject>();
	[SerializeField] private List<Animation> m_FeverAnimations = new List<Animation>();
	[SerializeField] private float m_ExitRoomInterval = 1f;

	private int m_UseMask;
	private int m_OpenDoorRequestCount;
	private int m_LockRequestCount;
	/// <summary>Cats inside that want the lights and smoke.</summary>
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
		int mask = (1 << m_EntryPoints.Count) - 1;
		return (m_UseMask & mask) == mask;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (m_UseMask & (1 << entryPointIndex)) != 0;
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
		m_UseMask &= ~useMask;
		if (m_UseMask == 0) {
			m_LockRequestCount = 0;
			m_InsideCount = 0;
			_SetLightForce(false);
			_SetSmogForce(false);
			ResetPhenomObject();
		}
	}

	public void RequestLockAnimation(bool isLock)
	{
		m_LockRequestCount = Mathf.Max(0, m_LockRequestCount + (isLock ? 1 : -1));
	}

	public bool IsAnimating()
	{
		var anim = GetComponent<Animation>();
		return anim != null && anim.isPlaying;
	}

	/// <summary>Lets one cat out at a time; a true answer is taken as a cat leaving.</summary>
	public bool CanExitRoom()
	{
		if (Time.time - m_LastExitTime > m_ExitRoomInterval) {
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}

	/// <summary>Opening and closing come in pairs; the door shuts when the last one through closes it.</summary>
	public void OpenDoor()
	{
		_SetDoor(true);
		++m_OpenDoorRequestCount;
	}

	public void CloseDoor()
	{
		m_OpenDoorRequestCount = Mathf.Max(0, m_OpenDoorRequestCount - 1);
		if (m_OpenDoorRequestCount == 0) {
			_SetDoor(false);
		}
	}

	/// <summary>Door shut, lights and smoke off, whoever is inside.</summary>
	public void ResetDoor()
	{
		m_OpenDoorRequestCount = 0;
		_SetDoor(false);
		m_InsideCount = 0;
		_SetLightForce(false);
		_SetSmogForce(false);
	}

	public void OpenWindow()
	{
		m_CloseWindowObjects.ForEach(o => o.SetActive(false));
		m_OpenWindowObjects.ForEach(o => o.SetActive(true));
	}

	public void CloseWindow()
	{
		m_CloseWindowObjects.ForEach(o => o.SetActive(true));
		m_OpenWindowObjects.ForEach(o => o.SetActive(false));
	}

	/// <summary>The lights stay on while any cat inside wants them.</summary>
	public void SetLight(bool isEnable)
	{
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

	public void PlayFeverAnimation()
	{
		m_FeverAnimations.ForEach(a => a.Play());
	}

	/// <summary>Stops the shows and hides what they brought out.</summary>
	public void ResetPhenomObject()
	{
		m_PhenomAnimations.ForEach(a => a.Stop());
		m_FeverAnimations.ForEach(a => a.Stop());
		m_PhenomObjects.ForEach(o => o.SetActive(false));
	}

	public override void TapAction()
	{
		base.TapAction();
		var anim = GetComponent<Animation>();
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
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < m_EntryPoints.Count; ++i) {
			if (IsBusyByEntryPoint(i)) {
				continue;
			}
			if ((RevisionTurn(m_EntryPoints[i]) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.useMask = 1 << i;
			param.entryPoint = TransformPoint(m_EntryPoints[i]);
			if (i == 0) {
				param.actionType = ActionType.WINDOW;
				param.enteringAndWindowParams = m_EnteringAndWindowParam.ToMap(this);
			} else if (i == 1) {
				param.actionType = ActionType.ENTERING;
				param.enteringParams = m_EnteringParam.ToMap(this);
			} else {
				if (m_RidingParam.landingPoints.Length == 0) {
					continue;
				}
				param.actionType = ActionType.RIDE;
				param.ridingParams = m_RidingParam.ToMap(this);
			}
			m_UseMask |= param.useMask;
			return CreateParam(CharacterState.Decoparts_Halloween15Castle1, param);
		}
		return null;
	}
}
