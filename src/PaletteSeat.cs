/*
 * Manages a seat that several characters can use at once, with each occupied entry point tracked
 * as one bit in used. IsUsable picks the first free entry within reach, claims its bit and fills a
 * RoutineParam with that entry's sit and middle points plus the shared center, tumble, slip and
 * exit points, each passed through TransformPoint. SetPaint shows the paint sprite and forwards
 * the chosen color index to the PaletteSeat_paint timer, whose flag count GetMixedColorCount
 * reports; Finish frees a bit again.
 */
using UnityEngine;

public class PaletteSeat : DecopartsManager
{
	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 actionPoint;
		public Vector3 middlePoint;
		public Vector3 centerPoint;
		public Vector3 tumblePoint;
		public Vector3 slipPoint;
		public Vector3 exitPoint;
		public int useFlag;
		public float minSitTime;
		public float maxSitTime;
	}

	/// <summary>
	/// Hides the base field and defaults to true, so each entry is occupied independently.
	/// </summary>
	[SerializeField]
	private new bool simultaneousUse = true;
	
	[SerializeField]
	public Vector3[] entryPoints;

	[SerializeField]
	public Vector3[] sitPoints;

	[SerializeField]
	public Vector3[] middlePoints;

	[SerializeField]
	public Vector3 m_CenterPoint;

	[SerializeField]
	public Vector3 m_ExitPoint;

	[SerializeField]
	public Vector3 m_SlipPoint;

	[SerializeField]
	public Vector3 m_TumblePoint;

	[SerializeField]
	public exSprite m_Paint;

	[SerializeField]
	public PaletteSeat_paint m_Timer;

	[SerializeField]
	private float[] sitTimes;

	[SerializeField]
	private float[] sitStartTimings;

	[SerializeField]
	private float minSitTime = 5.0f;

	[SerializeField]
	private float maxSitTime = 10.0f;

	[SerializeField]
	private CharacterState changeState = CharacterState.Decoparts_PaletteSeat;


	/// <summary>
	/// Occupied-entry bitmask with bit i for entryPoints[i]; cleared in Awake and by Finish.
	/// </summary>
	private int used;
	
	
	// コンストラクタ設定したデコパーツの入口を返す
	public override Vector3[] GetEntryPoints() { return RevisionTurn(entryPoints); }
	
	/**
	 * 使用中かどうかを返す
	 */
	public override bool IsBusy()
	{
		return (used != 0);
	}
	/**
	 * すでに全ての入口が使用中かどうかを返す
	 */
	public override bool IsAllBusy()
	{
		if (simultaneousUse == false) return (used != 0);
		// The seat is full when every entry bit is set, e.g. 4 entries give the mask 15.
		return (used == ((1 << entryPoints.Length) - 1));
	}

	public override bool IsPlayingAnimation()
	{
		return simultaneousUse ? IsAllBusy() : IsBusy();
	}

	/**
	 * 入口が使用中かどうかを返す
	 *  entryPointIndex インデックス
	 */
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if (simultaneousUse == true) return (((1 << entryPointIndex) & used) != 0);
		return (used != 0);
	}
	
	protected override void Awake()
	{
		base.Awake();
		// The paint sprite starts hidden and is shown again by SetPaint.
		m_Paint.gameObject.SetActive(false);
		used = 0;

	}

	public void SetPaint(int index)
	{
		m_Paint.gameObject.SetActive(true);

		// index selects one of the timer's three color flags, so it must be 0, 1 or 2.
		m_Timer.SetFlagAndColor(index);
	}

	public int GetMixedColorCount()
	{
		return m_Timer.GetMixedColorCount();
	}
	
	public void Finish(int useFlag)
	{
		// Callers pass the useFlag from the RoutineParam they were given.
		used &= ~useFlag;
	}
	
	/// <summary>
	/// あたり判定と必要な情報を返す
	/// </summary>
	/// <param name="chara"></param>
	/// <returns></returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{

		if ((simultaneousUse == false) && (used != 0))
		{
			return null;
		}
		
		Vector3 charaLocalPos = chara.transform.localPosition - transform.localPosition;
		
		for (int entryPointIndex = 0; entryPointIndex < entryPoints.Length; entryPointIndex++)
		{
			Vector3 entryPoint;
			entryPoint = RevisionTurn(entryPoints[entryPointIndex]);
			int useEntryPointFlag = (1 << entryPointIndex);
			
			if ((useEntryPointFlag & used) != 0)
			{
				// 既に使われているので次の入口チェック
				continue;
			}
			
			// The distance check uses the RevisionTurn entry point, while the params below use
			// TransformPoint on the raw entry.
			if ((entryPoint - charaLocalPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				// 範囲外なので次のチェック
				continue;
			}
			// Claimed before the params are built, so the next character skips this entry.
			used |= useEntryPointFlag;
			
			PaletteSeat.RoutineParam routineParam = new global::PaletteSeat.RoutineParam();

			// sitPoints and middlePoints are indexed by entry, so they need at least as many
			// elements as entryPoints.
			routineParam.actionPoint         = TransformPoint(sitPoints[entryPointIndex]);
			routineParam.entryPoint          = TransformPoint(entryPoints[entryPointIndex]);
			routineParam.middlePoint          = TransformPoint(middlePoints[entryPointIndex]);
			routineParam.centerPoint         = TransformPoint(m_CenterPoint);
			routineParam.tumblePoint         = TransformPoint(m_TumblePoint);
			routineParam.slipPoint			 = TransformPoint(m_SlipPoint);
			routineParam.exitPoint			 = TransformPoint(m_ExitPoint);
			

			// 共通
			routineParam.useFlag = useEntryPointFlag;
			routineParam.minSitTime = minSitTime;
			routineParam.maxSitTime = maxSitTime;

			return CreateParam(changeState, routineParam);
		}
		return null;
	}
}
