/*
 * Seats characters at a hearth with bitmask occupancy. IsUsable claims the first free entry point
 * within reach, sets bit i in used, and returns a RoutineParam with the turned entry, middle and
 * sit points plus per-point timings. Finish clears the bit passed back as useFlag. Without
 * simultaneousUse, a single occupant blocks every point.
 */
using UnityEngine;

public class Hearth : DecopartsManager {
	[SerializeField]
	private bool simultaneousUse;
	[SerializeField]
	public Vector3[] entryPoints;
	[SerializeField]
	public Vector3[] middlePoints;
	[SerializeField]
	public Vector3[] sitPoints;
	/// <summary>
	/// Per-point durations, indexed like entryPoints.
	/// </summary>
	[SerializeField]
	private float[] sitTimes;
	[SerializeField]
	private float[] sitStartTimings;
	[SerializeField]
	private float minSitTime = 5f;
	[SerializeField]
	private float maxSitTime = 10f;
	[SerializeField]
	private CharacterState changeState = CharacterState.Decoparts_Hearth;

	private int used;


	public class RoutineParam {
		public Vector3 entryPoint;
		public Vector3 actionPoint;
		public Vector3 middlePoint;
		public float actionTime;
		public float situpTime;
		public float actionStartTiming;
		public float action2StartTiming;

		public int useFlag;
		public float minSitTime;
		public float maxSitTime;
	}

	public override Vector3[] GetEntryPoints() {
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy() {
		return used != 0;
	}

	public override bool IsAllBusy() {
		// With simultaneous use, full means every bit is set: 4 entry points give a mask of 15.
		return !simultaneousUse && used != 0 || simultaneousUse && used == (1 << entryPoints.Length) - 1;
	}

	public override bool IsPlayingAnimation() {
		return !simultaneousUse ? this.IsBusy() : this.IsAllBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex) {
		if(simultaneousUse) {
			// Only this index's bit counts with simultaneous use; otherwise any occupant makes
			// every index busy.
			return ((1 << entryPointIndex) & this.used) != 0;
		}
		return used != 0;
	}

	protected override void Awake() {
		base.Awake();
		used = 0;
	}

	public void Finish(int useFlag) {
		used &= ~useFlag;
	}

	protected override DecopartsManager.Param IsUsable(Character chara) {
		// One occupant is enough to refuse everyone when points cannot be shared.
		if(!simultaneousUse && used != 0) {
			return null;
		}
		
		var charaPos = chara.transform.localPosition - transform.localPosition;
		
		for (int i = 0; i < entryPoints.Length; i++) {
			var ent = RevisionTurn(entryPoints[i]);
			var pointFlag = 1 << i;
			
			if ((pointFlag & used) != 0) {
				continue;
			}
			if ((ent - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			
			// The point is claimed before returning, so later calls skip it until Finish.
			used |= pointFlag;
			var param = new RoutineParam();
			// sitStartTimings, sitTimes, sitPoints and middlePoints are all read at index i and
			// must be at least as long as entryPoints.
			param.actionStartTiming = sitStartTimings[i];
			param.actionTime = sitTimes[i];
			// actionTime and situpTime both take sitTimes[i]; the min/max sit range is passed on
			// separately.
			param.situpTime = sitTimes[i];
			param.actionPoint = RevisionTurn(sitPoints[i]);
			param.entryPoint = ent;
			param.middlePoint = RevisionTurn(middlePoints[i]);
			param.useFlag = pointFlag;

			param.minSitTime = minSitTime;
			param.maxSitTime = maxSitTime;

			return CreateParam(changeState, param);
		}
		
		return null;
	}
}
