/*
 * Lets up to m_MaxEnteringCount characters use a piano through one entry point. IsUsable checks
 * capacity and distance, then counts the character in. It returns a RoutineParam with the entry,
 * play and exit points passed through RevisionTurn, plus the timing values. Finish counts one
 * character out, never below zero, restores background music volume and stops the piano sound
 * effect.
 */
using UnityEngine;

public class Piano : DecopartsManager
{

	/// <summary>
	/// Positions are already passed through RevisionTurn; the times and objectManager are copied
	/// from the inspector fields.
	/// </summary>
	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 playPoint;
		public Vector3 exitPoint;

		public ObjectManager objectManager;

		public float minPlayTime;
		public float maxPlayTime;
		public float sitTime;
		public float sitStartTimings;
	}

	[SerializeField]
	Vector3 m_EntryPoint;
	[SerializeField]
	Vector3 m_PlayPoint;
	[SerializeField]
	Vector3 m_ExitPoint;

	[SerializeField]
	float m_MinPlayTime = 30;
	[SerializeField]
	float m_MaxPlayTime = 60;
	[SerializeField]
	float m_SitTime;
	[SerializeField]
	float m_SitStartTiming;
	[SerializeField]
	ObjectManager m_ObjectManager;

	[SerializeField]
	int m_MaxEnteringCount = 1;

	int m_EnteringCount;

	[SerializeField]
	CharacterState changeState = CharacterState.Decoparts_Piano;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(new Vector3[] { m_EntryPoint });
	}

	public override bool IsBusy()
	{
		return m_EnteringCount > 0;
	}

	public override bool IsAllBusy()
	{
		return m_EnteringCount >= m_MaxEnteringCount;
	}

	/// <summary>
	/// 入口の指定が行き渡る場合、使用の判定を行う
	/// </summary>
	/// <param name="entryPointIndex">入り口のインデックス。</param>
	public override bool IsBusyByEntryPoint(int i)
	{
		// There is only one shared entry, so the index is ignored and busy means full.
		return IsAllBusy();
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	public void Finish()
	{
		// Floors at zero, so an extra Finish cannot make the count negative.
		m_EnteringCount = m_EnteringCount >= 1 ? m_EnteringCount - 1 : 0;
		EL_Singleton<SoundManager>.GetInstance().FadeToDefaultVolumeBGM(0f, false, null);
		EL_Singleton<SoundManager>.GetInstance().StopSE(SoundManager.SE.Piano);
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
		Vector3 pos = chara.transform.localPosition - this.transform.localPosition;
		Vector3 entryPoint = RevisionTurn(m_EntryPoint);
		// Capacity was already checked by IsAllBusy; the count rises only after the distance check
		// passes.
		if (m_EnteringCount < m_MaxEnteringCount)
		{
			if ((entryPoint - pos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				return null;
			}
			m_EnteringCount++;
			Piano.RoutineParam param = new Piano.RoutineParam();
			param.entryPoint = entryPoint;
			param.playPoint = this.RevisionTurn(this.m_PlayPoint);
			param.exitPoint = this.RevisionTurn(this.m_ExitPoint);
			param.minPlayTime = this.m_MinPlayTime;
			param.maxPlayTime = this.m_MaxPlayTime;
			param.sitTime = this.m_SitTime;
			param.sitStartTimings = this.m_SitStartTiming;
			param.objectManager = this.m_ObjectManager;
			return CreateParam(changeState, param);
		}
		return null;
	}
	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}
}
