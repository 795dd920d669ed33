/*
 * Builds routine data for a character at this fountain: entry, middle and action points, an action
 * type, sit timings and a look target. The used bitmask tracks occupied entry points. With
 * simultaneousUse off, any set bit makes the whole fountain busy; with it on, each entry point is
 * taken on its own. IsUsable claims the first free entry point within range and packs its
 * per-index data into a RoutineParam for CreateParam. Finish clears the flag carried back in that
 * param.
 */
using UnityEngine;

public class Fountain3 : DecopartsManager
{
	public enum ActionType{
		SitAround,
		PlayInPool,
		Sleep,
		Stand,
	}

	public class RoutineParam{
		public UnityEngine.Vector3 entryPoint;
		public UnityEngine.Vector3 middlePoint;
		public UnityEngine.Vector3 actionPoint;
		public ActionType actionType;
		public float actionTime;
		public float actionStartTiming;
		public UnityEngine.GameObject ripple;
		public int useFlag;
		public float minSitTime;
		public float maxSitTime;
		public Vector3 lookPosition;
	}

	/// <summary>
	/// Off means one character at a time; on means one character per entry point.
	/// </summary>
	[SerializeField] private bool simultaneousUse;
	[SerializeField] public Vector3[] entryPoints;
	[SerializeField] public Vector3[] middlePoints;
	[SerializeField] public Vector3[] actionPoints;
	/// <summary>
	/// ActionTypes, sitTimes and sitStartTimings, like middlePoints and actionPoints, are read by
	/// entry point index and need at least as many elements as entryPoints. lookPositions may be
	/// shorter.
	/// </summary>
	[SerializeField] private ActionType[] ActionTypes;
	[SerializeField] private float[] sitTimes;
	[SerializeField] private float[] sitStartTimings;
	[SerializeField] private GameObject m_Ripple;
	[SerializeField] private Vector3[] lookPositions;

	[SerializeField] private float minSitTime = 5f;
	[SerializeField] private float maxSitTime = 10f;

	[SerializeField] private CharacterState changeState = CharacterState.Decoparts_Fountain3;

	private int used;

	public override UnityEngine.Vector3[] GetEntryPoints()
	{
		return RevisionTurn(this.entryPoints);
	}
	
	public override bool IsBusy()
	{
		return this.used != 0;
	}
	
	public override bool IsAllBusy()
	{
		// Example with simultaneousUse on and 2 entry points: all busy when used equals 3, binary
		// 11.
		return (!this.simultaneousUse && this.used != 0)
			|| ( this.simultaneousUse  && this.used == (1<<this.entryPoints.Length)-1 );
	}

	public override bool IsPlayingAnimation()
	{
		// Without simultaneous use, a single character is enough to count as playing.
		return this.simultaneousUse ? IsAllBusy() : IsBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if(this.simultaneousUse)
		{
			return ((1<<entryPointIndex) & this.used) != 0;
		}
		else
		{
			return this.used != 0;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		this.used = 0;
	}

	public void Finish(int useFlag)
	{
		// Receives RoutineParam.useFlag and clears just those bits.
		used &= ~useFlag;
	}

	protected override DecopartsManager.Param IsUsable (Character chara)
	{
		// In single-use mode a taken fountain turns away every newcomer before any distance check.
		if( !this.simultaneousUse && this.used != 0 )
		{
			return null;
		}
		
		var localPos = chara.transform.localPosition - this.transform.localPosition;
		for(int i=0; i<this.entryPoints.Length; ++i)
		{
			// Here the entry point is turned by RevisionTurn and compared with the character's
			// unturned local offset.
			var entryPoint = this.RevisionTurn(this.entryPoints[i]);
			var flag = 1<<i;
			
			// use check
			if( (flag & this.used) != 0)
				continue;

			var distancePow2 = (entryPoint-localPos).sqrMagnitude;
			if( distancePow2 > ENTRY_DISTANCE_LIMIT_SQR )
				continue;
			
			
			// Claims the slot before the param is built.
			this.used |= flag;
			
			var param = new RoutineParam();
			param.entryPoint = this.TransformPoint(this.entryPoints[i]);
			param.middlePoint = this.TransformPoint(this.middlePoints[i]);
			param.actionPoint = this.TransformPoint(this.actionPoints[i]);
			param.actionType = this.ActionTypes[i];
			param.actionTime = this.sitTimes[i];
			param.actionStartTiming = this.sitStartTimings[i];
			param.ripple = this.m_Ripple;
			param.useFlag = flag;
			param.minSitTime = this.minSitTime;
			param.maxSitTime = this.maxSitTime;
			// Indices past the end of lookPositions fall back to TransformPoint of the zero
			// vector.
			if(i < lookPositions.Length){
				param.lookPosition = this.TransformPoint(this.lookPositions[i]);
			}else{
				param.lookPosition = this.TransformPoint(Vector3.zero);
			}

			// changeState is serialized, so each instance can choose a state other than
			// Decoparts_Fountain3.
			return this.CreateParam(this.changeState,param);
		}
		
		return null;
	}
} // class Fountain3
