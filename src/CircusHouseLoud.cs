using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Circus piece, the big loud house: cats go in by the door and either slide down the wheel inside or
/// sit at one of the two windows while confetti flies. Door, lights and lock are shared by all.
/// </summary>
public class CircusHouseLoud : DecopartsManager
{
	public enum ActionType
	{
		SLIDE,
		ENTERING,
		ENTERING2,
	}

	/// <summary>One leg of the slide, from the decoration's centre (on the map in a RoutineParam).</summary>
	[Serializable]
	public class SlideRoute
	{
		public Vector3 p;
		public float charaRotate;
		/// <summary>Faces the other way than the way of travel.</summary>
		public bool reverseLR;
		public bool isFront = true;
		/// <summary>Units a second.</summary>
		public float slideSpeed = 1f;

		public SlideRoute Clone()
		{
			return (SlideRoute)MemberwiseClone();
		}
	}

	[Serializable]
	public class EnteringAndSlide
	{
		public List<Vector3> toDoorPoints = new List<Vector3>();
		public List<Vector3> thresholdPoints = new List<Vector3>();
		public List<Vector3> actionPoints = new List<Vector3>();
		public List<SlideRoute> slidingPoints = new List<SlideRoute>();
		public Vector3 exitPoint;

		public EnteringAndSlide ToMap(DecopartsManager deco)
		{
			var copy = (EnteringAndSlide)MemberwiseClone();
			copy.toDoorPoints = deco.TransformPointList(toDoorPoints);
			copy.thresholdPoints = deco.TransformPointList(thresholdPoints);
			copy.actionPoints = deco.TransformPointList(actionPoints);
			copy.slidingPoints = slidingPoints.ConvertAll(r => {
				var route = r.Clone();
				route.p = deco.TransformPoint(r.p);
				return route;
			});
			copy.exitPoint = deco.TransformPoint(exitPoint);
			return copy;
		}
	}

	[Serializable]
	public class Entering
	{
		public List<Vector3> toDoorPoints = new List<Vector3>();
		public List<Vector3> thresholdPoints = new List<Vector3>();
		public List<Vector3> actionPoints = new List<Vector3>();
		/// <summary>The seat at the window.</summary>
		public Vector3 stayPoint;
		public float minStaySec = 5f;
		public float maxStaySec = 10f;

		public Entering ToMap(DecopartsManager deco)
		{
			var copy = (Entering)MemberwiseClone();
			copy.toDoorPoints = deco.TransformPointList(toDoorPoints);
			copy.thresholdPoints = deco.TransformPointList(thresholdPoints);
			copy.actionPoints = deco.TransformPointList(actionPoints);
			copy.stayPoint = deco.TransformPoint(stayPoint);
			return copy;
		}
	}

	public class RoutineParam
	{
		public int useMask;
		public Vector3 entryPoint;
		public ActionType actionType;
		public EnteringAndSlide enteringAndSlideParams;
		/// <summary>The two window seats (ENTERING, ENTERING2).</summary>
		public Entering[] enteringParams;
	}

	[SerializeField] private List<Vector3> m_EntryPoints = new List<Vector3>();
	[SerializeField] private EnteringAndSlide m_EnteringAndSlideParam = new EnteringAndSlide();
	[SerializeField] private Entering[] m_EnteringParams = new Entering[0];

	/// <summary>Where a sliding cat sits, from its point on the slide.</summary>
	public Vector3 sitdownOffset;

	[SerializeField] private List<GameObject> m_CloseDoorObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_OpenDoorObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_LightOnObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_LightOffObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_CloseWindowObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_OpenWindowObjects = new List<GameObject>();
	[SerializeField] private List<ParticleSystem> m_ConfettiParticles = new List<ParticleSystem>();
	[SerializeField] private List<Animation> m_WheelAnimations = new List<Animation>();
	[SerializeField] private Animation m_GondolaAnimation;
	[SerializeField] private float m_ExitRoomInterval = 1f;

	private int m_UseMask;
	private int m_OpenDoorRequestCount;
	private int m_LockRequestCount;
	private int m_LightCount;
	private float m_LastExitTime;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints.ToArray());
	}

	public override bool IsBusy()
	{
		return m_UseMask != 0;
	}

	/// <summary>One cat slides and one sits at each window.</summary>
	public override bool IsAllBusy()
	{
		int mask = (1 << _ActionCount()) - 1;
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
		m_UseMask &= ~useMask;
		if (m_UseMask == 0) {
			// Whoever left half way leaves nothing locked or lit.
			m_LockRequestCount = 0;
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

	public void ResetDoor()
	{
		m_OpenDoorRequestCount = 0;
		_SetDoor(false);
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
		m_LightCount = Mathf.Max(0, m_LightCount + (isEnable ? 1 : -1));
		_SetLightForce(m_LightCount > 0);
	}

	public void SetConfetti(bool isEnable)
	{
		foreach (var particle in m_ConfettiParticles) {
			if (isEnable) {
				particle.Play();
			} else {
				particle.Stop();
			}
		}
	}

	/// <summary>Lights off, confetti stopped and window shut.</summary>
	public void ResetPhenomObject()
	{
		m_LightCount = 0;
		_SetLightForce(false);
		SetConfetti(false);
		CloseWindow();
	}

	public void PlayWheelAnimations()
	{
		m_WheelAnimations.ForEach(a => a.Play());
	}

	public void PlayGondolaAnimation()
	{
		if (m_GondolaAnimation != null) {
			m_GondolaAnimation.Play();
		}
	}

	public void StopFerrisAnimations()
	{
		m_WheelAnimations.ForEach(a => a.Stop());
		if (m_GondolaAnimation != null) {
			m_GondolaAnimation.Stop();
		}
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

	/// <summary>The slide and at most two windows.</summary>
	private int _ActionCount()
	{
		return 1 + Mathf.Min(2, m_EnteringParams.Length);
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

	protected override Param IsUsable(Character chara)
	{
		if (IsAllBusy()) {
			return null;
		}
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		foreach (var point in m_EntryPoints) {
			if ((RevisionTurn(point) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			// A free action at random: bit 0 the slide, then one bit a window.
			var free = new List<int>();
			for (int i = 0; i < _ActionCount(); ++i) {
				if ((m_UseMask & (1 << i)) == 0) {
					free.Add(i);
				}
			}
			int action = free[UnityEngine.Random.Range(0, free.Count)];
			var param = new RoutineParam();
			param.useMask = 1 << action;
			param.entryPoint = TransformPoint(point);
			param.actionType = action == 0 ? ActionType.SLIDE : (action == 1 ? ActionType.ENTERING : ActionType.ENTERING2);
			if (action == 0) {
				param.enteringAndSlideParams = m_EnteringAndSlideParam.ToMap(this);
			} else {
				param.enteringParams = new Entering[m_EnteringParams.Length];
				param.enteringParams[action - 1] = m_EnteringParams[action - 1].ToMap(this);
			}
			m_UseMask |= param.useMask;
			return CreateParam(CharacterState.Decoparts_CircusHouseLoud, param);
		}
		return null;
	}
}
