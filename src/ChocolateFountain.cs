/*
 * Seats characters at a chocolate fountain that has several entry points. The used field is a
 * bitmask with one bit per entry point. IsUsable claims the first free point in range and returns
 * its bit as useFlag, and Finish clears those bits. With simultaneousUse off, any set bit blocks
 * the whole fountain. With it on, each point is occupied independently.
 */
using UnityEngine;

public class ChocolateFountain : DecopartsManager
{
	public enum ActionType
	{
		SitAround,
		SitSide,
	}

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 middlePoint;
		public Vector3 actionPoint;
		public ActionType actionType;
		public float shakeHandParsent;
		public float actionTime;
		public float actionStartTiming;
		public GameObject ripple;
		public int useFlag;
		public float minSitTime;
		public float maxSitTime;
	}

	[SerializeField]bool simultaneousUse = false;
	[SerializeField] public Vector3[] entryPoints;
	[SerializeField] public Vector3[] middlePoints;
	[SerializeField] public Vector3[] actionPoints;
	[SerializeField] ActionType[] ActionTypes;
	[SerializeField] float[] sitTimes;
	[SerializeField] float[] sitStartTimings;
	[SerializeField] GameObject m_Ripple;

	[SerializeField] float shakeHandParsent = 0.5f;
	[SerializeField] float minSitTime = 5.0f;
	[SerializeField] float maxSitTime = 10.0f;

	int used;

	[SerializeField] CharacterState changeState = CharacterState.Decoparts_ChocolateFountain;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy()
	{
		return used != 0;
	}
	public override bool IsAllBusy()
	{
		if(simultaneousUse == false && used != 0){
			return true;
		}

		// Every bit set means every point is taken: three entry points give the mask 7.
		if(simultaneousUse == true && used == (1 << entryPoints.Length)-1){
			return true;
		}

		return false;

	}

	public override bool IsPlayingAnimation()
	{
		// Single-use fountains count as animating as soon as one character is in. Shared ones
		// count only when full.
		return simultaneousUse ? IsAllBusy() : IsBusy();
	}
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if(simultaneousUse){
			return ( ((1 << entryPointIndex) & used) != 0 );
		}

		return used != 0;
	}
	protected override void Awake()
	{
		base.Awake();
		used = 0;
	}

	public void Finish(int useFlag)
	{
		// Clears only the bits passed in, so one character leaving frees just its own point.
		used &= ~useFlag;
	}

	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if(simultaneousUse == false && used != 0){
			return null;
		}

		// The character position is made relative to the fountain so it can be compared with the
		// turn-corrected local entry points.
		Vector3 from = chara.transform.localPosition - transform.localPosition;

		for (int i = 0; i < entryPoints.Length; ++i)
		{
			// The per-point arrays are read by the same index i, so they must all be at least as
			// long as entryPoints.
			Vector3 to = RevisionTurn(entryPoints[i]);
			int flag = 1 << i;
			if ((flag & used) != 0)
			{
				continue;
			}

			if ((to - from).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR){
				continue;
			}

			// The bit is set before the param is returned, so a second caller in the same frame
			// skips this point.
			used |= flag;

			var param = new RoutineParam();
			param.entryPoint = TransformPoint(entryPoints[i]);
			param.middlePoint = TransformPoint(middlePoints[i]);
			param.actionPoint = TransformPoint(actionPoints[i]);
			param.actionType = ActionTypes[i];
			param.shakeHandParsent = shakeHandParsent;
			param.actionTime = sitTimes[i];
			param.actionStartTiming = sitStartTimings[i];
			param.ripple = m_Ripple;
			param.useFlag = flag;
			param.minSitTime = minSitTime;
			param.maxSitTime = maxSitTime;

			return CreateParam(changeState, param);
		}

		return null;
	}
}
