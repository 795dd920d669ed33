/*
 * Lets up to m_MaxEnteringCount characters use a pool through one entry point. IsUsable checks
 * capacity and distance, counts the character in, and returns a RoutineParam. That param holds the
 * entry, jump and exit points, the ripple object and points, the high jump point, and the jump and
 * term count bounds. Finish counts one character out.
 */
using UnityEngine;

public class PlasticPool : DecopartsManager {

	public class RoutineParam {
		
		public Vector3 entryPoint;				
		public Vector3 jumpPoint;				
		public Vector3 stayPoint;					
		public Vector3 exitPoint;

		public float thresholdPointReachTime;		
		public float sitTime;						
		public float stayPointReachTime;			
		public float stayAnimTime;

		public GameObject ripple;					
		public Vector3 ripplePoint; 					
		public Vector3 ripplePoint1; 				

		public Vector3 jumpPointHigh; 				

		public int jumpCountMax;						
		public int jumpCountMin;
		public int termCountMin;
		public int termCountMax;

	}

	[SerializeField]
	Vector3 m_EntryPoint;
	[SerializeField]
	Vector3 m_JumpPoint;
	[SerializeField]
	Vector3 m_ExitPoint;

	[SerializeField]
	GameObject m_Ripple;

	[SerializeField]
	Vector3 m_RipplePoint;
	[SerializeField]
	Vector3 m_RipplePoint1;

	[SerializeField]
	Vector3 m_JumpPositionHigh;

	[SerializeField]
	float m_ThresholdPointReachTime = 0.05f;
	[SerializeField]
	float m_SitTime = 0.05f;


	[SerializeField]
	int m_MaxEnteringCount = 1;

	int m_EnteringCount;

	int m_LockRequestCount;

	float m_LastExitTime;

	[SerializeField]
	int m_JumpCountMAX = 3;

	[SerializeField]
	int m_JumpCountMIN = 3;

	[SerializeField]
	int m_TermCountMIN = 1;

	[SerializeField]
	int m_TermCountMAX = 4;

	[SerializeField]
	CharacterState changeState = CharacterState.Decoparts_PlasticPool;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(new Vector3[] { m_EntryPoint });
	}

	/// <summary>
	/// どこか１つ使用中であれば真を返す
	/// </summary>
	/// <returns></returns>
	public override bool IsBusy()
	{
		return m_EnteringCount > 0;
	}

	/// <summary>
	/// 全てが使用中であれば真を返す
	/// </summary>
	/// <returns></returns>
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
		return IsAllBusy();
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	public void Finish()
	{
		// One decrement per call, so each Finish must match one successful IsUsable.
		m_EnteringCount--;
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
		// Reached only after IsAllBusy returned false, so capacity is at least one here.
		if (m_MaxEnteringCount > 0)
		{
			if ((entryPoint - pos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				return null;
			}
			// The count rises only after the distance check passes.
			m_EnteringCount++;
			PlasticPool.RoutineParam param = new PlasticPool.RoutineParam();

			param.entryPoint = entryPoint;
			param.jumpPoint = this.RevisionTurn(this.m_JumpPoint);
			param.exitPoint = this.RevisionTurn(this.m_ExitPoint);

			param.thresholdPointReachTime = this.m_ThresholdPointReachTime;
			param.sitTime = this.m_SitTime;
			param.ripple = this.m_Ripple;
			// The ripple points and the high jump point are copied without RevisionTurn, unlike
			// the entry, jump and exit points.
			param.ripplePoint = this.m_RipplePoint;
			param.ripplePoint1 = this.m_RipplePoint1;
			param.jumpPointHigh = this.m_JumpPositionHigh;
			// The jump and term count bounds are copied unchanged from the inspector.
			param.jumpCountMax = this.m_JumpCountMAX;
			param.jumpCountMin = this.m_JumpCountMIN;
			param.termCountMax = this.m_TermCountMAX;
			param.termCountMin = this.m_TermCountMIN;

			return CreateParam(changeState, param);
		}
		return null;
	}

	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}
}
