using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The small sports decorations (flag pole, stand, gym mat, vaulting box, the seven cats' stand,
/// refrigerator): one class, the kind set on each piece. A cat comes by an entry point and plays.
/// </summary>
public class SportsSmallDeco1 : DecopartsManager
{
	public enum DECOTYPE
	{
		FLAGPOLE,
		PLATFORM,
		GYMNASTICMAT,
		TOBIBAKO,
		SEVEN_NYANKO,
		SREFRIGE_RATOR,
	}

	/// <summary>The points of one entry, from the decoration's centre.</summary>
	[Serializable]
	public class Route
	{
		public Vector3 entryPoint;
		public Vector3 middlePoint;
		public Vector3 actionPoint;
		public Vector3 exitPoint;
		public Vector3 sitPoint;
		/// <summary>Seconds of a move on the piece (sitting down, a roll).</summary>
		public float actionTime = 0.5f;
	}

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 middlePoint;
		public Vector3 actionPoint;
		public Vector3 exitPoint;
		public Vector3 sitPoint;
		public float actionTime;
		public int useFlag;
	}

	[SerializeField] private DECOTYPE m_DecoType;
	[SerializeField] private Route[] m_Routes = new Route[0];

	public float waitTimeOnTop = 0.5f;
	public float minActionTime = 5f;
	public float maxActionTime = 10f;
	/// <summary>Where a cat sits on the vaulting box, from its sit point.</summary>
	public Vector3 sitOffset;
	/// <summary>Where a roll on the mat ends, from the action point.</summary>
	public Vector3 tumbleOffset;
	/// <summary>Where a cat lies down on the mat, from the action point.</summary>
	public Vector3 sleepStartOffset;

	/// <summary>Chance in percent that a cat vaults the box (else sits on it).</summary>
	[SerializeField] private int m_JumpTobibakoPercent = 50;
	/// <summary>Chance in percent that a cat rolls on the mat (else naps on it).</summary>
	[SerializeField] private int m_TumbleMatPercent = 50;

	/// <summary>The flag, raised between its two heights.</summary>
	[SerializeField] private Transform m_Flag;
	[SerializeField] private Vector3 m_FlagBottom;
	[SerializeField] private Vector3 m_FlagTop;

	[SerializeField] private List<GameObject> m_CloseDoorObjects = new List<GameObject>();
	[SerializeField] private List<GameObject> m_OpenDoorObjects = new List<GameObject>();

	private int used;

	public DECOTYPE TargetDecoType { get { return m_DecoType; } }
	/// <summary>True while a cat plays on the piece.</summary>
	public bool Playing { get; set; }
	/// <summary>The next FlagMove lowers the flag.</summary>
	public bool FlagReverse { get; set; }

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(Array.ConvertAll(m_Routes, r => r.entryPoint));
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		int mask = (1 << m_Routes.Length) - 1;
		return (used & mask) == mask;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (used & (1 << entryPointIndex)) != 0;
	}

	public override bool IsPlayingAnimation()
	{
		return Playing;
	}

	public void Finish(int useFlag)
	{
		used &= ~useFlag;
		if (used == 0) {
			Playing = false;
		}
	}

	public bool CanJumpTobibako()
	{
		return UnityEngine.Random.Range(0, 100) < m_JumpTobibakoPercent;
	}

	public bool CanTumbleMat()
	{
		return UnityEngine.Random.Range(0, 100) < m_TumbleMatPercent;
	}

	/// <summary>Raises the flag (lowers it once FlagReverse is set) over a third of the time given.</summary>
	public IEnumerator FlagMove(float totalTime, Action onComplete = null)
	{
		if (m_Flag != null) {
			Vector3 from = m_Flag.localPosition;
			Vector3 to = RevisionTurn(FlagReverse ? m_FlagBottom : m_FlagTop);
			float time = Mathf.Max(totalTime / 3f, 0.01f);
			float t = 0f;
			while (t < time) {
				t += Time.deltaTime;
				m_Flag.localPosition = Vector3.Lerp(from, to, t / time);
				yield return null;
			}
			m_Flag.localPosition = to;
		}
		if (onComplete != null) {
			onComplete();
		}
	}

	/// <summary>The flag back down, ready to be raised again.</summary>
	public void FlagDisplayOnReset()
	{
		FlagReverse = false;
		if (m_Flag != null) {
			m_Flag.localPosition = RevisionTurn(m_FlagBottom);
		}
	}

	public void OpenDoor()
	{
		m_CloseDoorObjects.ForEach(o => o.SetActive(false));
		m_OpenDoorObjects.ForEach(o => o.SetActive(true));
	}

	public void CloseDoor()
	{
		m_CloseDoorObjects.ForEach(o => o.SetActive(true));
		m_OpenDoorObjects.ForEach(o => o.SetActive(false));
	}

	/// <summary>Door shut and flag down, as placed.</summary>
	public void ResetDoor()
	{
		CloseDoor();
		FlagDisplayOnReset();
	}

	protected override void OnChangeTurn()
	{
		FlagDisplayOnReset();
	}

	protected override Param IsUsable(Character chara)
	{
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < m_Routes.Length; ++i) {
			int mask = 1 << i;
			if ((used & mask) != 0) {
				continue;
			}
			var route = m_Routes[i];
			if ((RevisionTurn(route.entryPoint) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.entryPoint = RevisionTurn(route.entryPoint);
			param.middlePoint = RevisionTurn(route.middlePoint);
			param.actionPoint = RevisionTurn(route.actionPoint);
			param.exitPoint = RevisionTurn(route.exitPoint);
			param.sitPoint = RevisionTurn(route.sitPoint);
			param.actionTime = route.actionTime;
			param.useFlag = mask;
			used |= mask;
			return CreateParam(CharacterState.Decoparts_SportsSmallDeco1, param);
		}
		return null;
	}
}
