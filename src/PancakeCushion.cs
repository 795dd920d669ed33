/*
 * Lets characters either sit on a cushion or jump and dive onto it, with each occupied entry point
 * tracked as one bit in used. IsUsable finds the first free entry within reach, claims its bit,
 * and chooses between sitting and diving from which points that entry has. It then fills a
 * RoutineParam from the per-entry arrays for the chosen action. Finish frees the bit again, and
 * EmmitDustParticle plays an optional dust effect.
 */
using UnityEngine;

public class PancakeCushion : DecopartsManager {
	/// <summary>
	/// Sit fills the timing, point and type fields; Dive also fills the second timing, jump height,
	/// landing offset and look point.
	/// </summary>
	public class RoutineParam {
		public Vector3     entryPoint;
		public Vector3     jumpPoint;
		public Vector3     actionPoint;
		public ActionType  actionType;
		public float       actionTime;
		public float       situpTime;
		public float       actionStartTiming;
		public float       action2StartTiming;
		public float       diveParsent;
		public float       diveJumpHeight;
		public Vector3     diveLandingOffset;
		public Vector3     diveLookPoint;
		public int         useFlag;
		public float	minSitTime;
		public float	maxSitTime;
	}

	public  enum  ActionType {
		Sit,
		Dive,
	}

	/// <summary>
	/// Only IsBusyByEntryPoint reads this flag.
	/// </summary>
	[SerializeField]
	private bool simultaneousUse = true;

	[SerializeField]
	public  Vector3[]   entryPoints;

	[SerializeField]
	public  Vector3[]   sitPoints;

	[SerializeField]
	public  Vector3[]		divePoints;

	[SerializeField]
	private float[]     sitTimes;

	[SerializeField]
	private float[]     sitStartTimings;

	[SerializeField]
	private float	minSitTime = 5.0f;

	[SerializeField]
	private float	maxSitTime = 10.0f;

	/// <summary>
	/// Chance of diving when an entry supports both actions, compared with Random.value in the
	/// range 0 to 1.
	/// </summary>
	[SerializeField]
	private float		diveParsent;

	[SerializeField]
	private float[]		diveTimes;

	[SerializeField]
	private float[]		diveStartTimings;

	[SerializeField]
	private float[]		diveJumpHeight;

	[SerializeField]
	private float[]		diveAnimeSwitchTimings;

	[SerializeField]
	private float[]		diveSitupTimes;

	[SerializeField]
	private Vector3[]	diveLandingOffset;

	[SerializeField]
	private Vector3[]	diveLookPoints;

	[SerializeField]
	private CharacterState  changeState = CharacterState.Decoparts_PancakeCushion;

	private int     used;

	[SerializeField]
	private ParticleSystem dustParticle;

	public void EmmitDustParticle(){
		// Nothing happens when no dust particle is assigned.
		if( dustParticle != null ){
			dustParticle.Play();
		}
	}

	// コンストラクタ設定したデコパーツの入口を返す
	public override Vector3[]	GetEntryPoints() { return RevisionTurn(entryPoints); }

	/**
	 * 使用中かどうかを返す
	 */
	public override bool IsBusy() {
		return (used != 0);
	}
	/**
	 * すでに全ての入口が使用中かどうかを返す
	 */
	public override bool IsAllBusy() {
		// Mask with one bit per sit point, e.g. 3 sit points give (1 << 3) - 1 = 7; the cushion is
		// full only when all those bits are set in used.
		int all = (1 << sitPoints.Length )-1;
		return ((used & all) == all);
	}

	public override bool IsPlayingAnimation() {
		// Counts as playing only once every seat bit is taken.
		return IsAllBusy();
	}

	/**
	 * 入口が使用中かどうかを返す
	 *  entryPointIndex インデックス
	 */
	public override bool IsBusyByEntryPoint(int entryPointIndex) {
		if (simultaneousUse == true) {
			return (((1 << entryPointIndex) & used) != 0);
		}
		return (used != 0);
	}

	protected override void	Awake() {
		base.Awake();
		used = 0;
	}

	public void Finish(int useFlag) {
		used &= ~useFlag;
	}

	// ソファの開との当たり判定 あたり判定と必要な情報を返す
	protected override DecopartsManager.Param  IsUsable(Character chara) {
		// There is no early exit for a busy cushion here; each entry is judged only by its own
		// bit.
		Vector3  charaLocalPos = chara.transform.localPosition - transform.localPosition;

		for (int entryPointIndex = 0; entryPointIndex < entryPoints.Length ; entryPointIndex ++ ) {
			Vector3  entryPoint;
			entryPoint = RevisionTurn(entryPoints[entryPointIndex]);
			int useEntryPointFlag = (1 << entryPointIndex);
			
			if ((useEntryPointFlag & used) != 0) {
				// 既に使われているので次の入口チェック
				continue;
			}
			
			if ((entryPoint - charaLocalPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				// 範囲外なので次のチェック
				continue;
			}
			// Claimed before the params are built, so a second character skips this entry.
			used |= useEntryPointFlag;
			
			PancakeCushion.RoutineParam  routineParam = new PancakeCushion.RoutineParam();
			bool sit=true;

			// Sit 座り込み --------
			bool suitable = (entryPointIndex < sitPoints.Length) && (sitPoints[entryPointIndex] != Vector3.zero);

			// Dive ジャンプしてダイブ --------
			bool  diveSuitable = (entryPointIndex < divePoints.Length) && (divePoints[entryPointIndex] != Vector3.zero);

			// An entry supports an action when that action's point array reaches its index and the
			// point is not the zero vector.
			if (suitable && diveSuitable) {
				// Sits unless the roll falls below diveParsent, e.g. with 0.3 a roll of 0.2 dives
				// and a roll of 0.5 sits.
				sit = (Random.value >= diveParsent);
			} else {
				// With a single supported action, its flag decides; an entry with only a dive
				// point gets Dive.
				sit = suitable;
			}
			
			if (sit == true) {
				// 座り込みだぜ
				routineParam.actionStartTiming	= sitStartTimings[entryPointIndex];
				routineParam.actionTime			= sitTimes[entryPointIndex];
				routineParam.situpTime          = sitTimes[entryPointIndex];
				routineParam.actionPoint		= RevisionTurn(sitPoints[entryPointIndex]);
				routineParam.entryPoint			= entryPoint;
				routineParam.actionType			= ActionType.Sit;
			} else {
				// ダイビングだぜ
				routineParam.actionStartTiming	  = diveStartTimings[entryPointIndex];
				// The dive arrays are indexed by entry, so each must reach every entry index that
				// can dive.
				routineParam.actionTime			  = diveTimes[entryPointIndex];
				routineParam.actionPoint		  = RevisionTurn(divePoints[entryPointIndex]);
				routineParam.situpTime			  = diveSitupTimes[entryPointIndex];
				routineParam.action2StartTiming   = diveAnimeSwitchTimings[entryPointIndex];
				routineParam.diveParsent		  = diveParsent;
				routineParam.diveJumpHeight		  = diveJumpHeight[entryPointIndex];
				routineParam.diveLandingOffset	  = diveLandingOffset[entryPointIndex];
				routineParam.entryPoint			  = entryPoint;
				routineParam.diveLookPoint        = diveLookPoints[entryPointIndex];
				routineParam.actionType			  = ActionType.Dive;
			}

			// 共通
			routineParam.useFlag				= useEntryPointFlag;
			routineParam.minSitTime = minSitTime;
			routineParam.maxSitTime = maxSitTime;

			return CreateParam(changeState, routineParam);
		}
		return null;
	}

}
