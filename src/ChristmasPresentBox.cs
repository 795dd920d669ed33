/*
 * Lets characters climb into a present box, up to m_MaxEnteringCount at a time. IsUsable checks
 * capacity and distance and raises the count. It packs turn-corrected points, lid and parent
 * animations, and timing and rate settings into a RoutineParam. Finish lowers the count and puts
 * the lid back at its default pose. All three busy checks report whether the box is full.
 */
using UnityEngine;

public class ChristmasPresentBox : DecopartsManager
{
	[SerializeField] Vector3 m_EntryPoint;
	[SerializeField] Vector3 m_JumpPoint;
	[SerializeField] Vector3 m_SleepPoint;
	[SerializeField] Vector3 m_ExitPoint;
	[SerializeField] Animation PumpkinBox_LidAnimation;
	[SerializeField] Animation ParentAnimation;

	[SerializeField] int m_MaxEnteringCount = 1;
	int m_EnteringCount;

	[SerializeField] float m_SleepingMinTime = 30.0f;
	[SerializeField] float m_SleepingMaxTime = 60.0f;
	[SerializeField] int m_CloseMinTime = 10;
	[SerializeField] int m_CloseMaxTime = 20;

	[SerializeField] int m_SleepLibCloseRate = 50;
	[SerializeField] int m_JumpRate = 50;

	int m_LockRequestCount;
	float m_LastExitTime;

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 jumpPoint;
		public Vector3 sleepPoint;
		public Vector3 exitPoint;
		public Animation pumpkinBox_LidAnimation;
		public Animation parentAnimation;
		public float sleepingMinTime;
		public float sleepingMaxTime;
		public float closeMinTime;
		public float closeMaxTime;
		public int sleepLibCloseRate;
		public int jumpRate;
	}

	CharacterState changeState = CharacterState.Decoparts_ChristmasPresentBox;
	/// <summary>
	/// Lid pose restored by LidSetDefault after each visit.
	/// </summary>
	Vector3 LidDefaultLocalPosition = new Vector3(0,1.5f,-0.08f);

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(new Vector3[] {m_EntryPoint});
	}
	public override bool IsBusy()
	{
		return m_EnteringCount > 0;
	}
	public override bool IsAllBusy()
	{
		return m_EnteringCount >= m_MaxEnteringCount;
	}
	public override bool IsBusyByEntryPoint(int i)
	{
		return IsAllBusy();
	}
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	public void Finish()
	{
		m_EnteringCount--;
		LidSetDefault ();
	}

	protected override void Awake()
	{
		base.Awake();
		m_EnteringCount = 0;
	}
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if (IsAllBusy())
		{
			return null;
		}

		// Relative to the box, so it matches the turn-corrected local entry point in the distance
		// test.
		Vector3 from = chara.transform.localPosition - transform.localPosition;
		Vector3 to = RevisionTurn(m_EntryPoint);

		for(int i = 0; i < m_MaxEnteringCount; ++i) {
			if((to - from).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				return null;
			} else {
				// The count rises before the param is returned, so callers must call Finish once
				// per accepted entry to free the place.
				m_EnteringCount++;
	
				var param = new RoutineParam();
				param.entryPoint = to;
				// These points stay in turn-corrected local space. Unlike ChocolateFountain, they
				// are not passed through TransformPoint.
				param.jumpPoint = RevisionTurn(m_JumpPoint);
				param.sleepPoint = RevisionTurn(m_SleepPoint);
				param.exitPoint = RevisionTurn(m_ExitPoint);
				param.pumpkinBox_LidAnimation = PumpkinBox_LidAnimation;
				param.sleepingMinTime = m_SleepingMinTime;
				param.sleepingMaxTime = m_SleepingMaxTime;
				param.sleepLibCloseRate = m_SleepLibCloseRate;
				param.jumpRate = m_JumpRate;
				param.closeMinTime = m_CloseMinTime;
				param.closeMaxTime = m_CloseMaxTime;
				param.parentAnimation = ParentAnimation;

				return CreateParam(changeState, param);
			}
		}

		return  null;
	}

	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}

	public void LidSetDefault()
	{
		PumpkinBox_LidAnimation.transform.localPosition = LidDefaultLocalPosition;
		// The rotation is set in world space to identity, not relative to the box.
		PumpkinBox_LidAnimation.transform.rotation = Quaternion.Euler (Vector3.zero);
	}
}
