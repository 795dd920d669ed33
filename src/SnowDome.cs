/*
 * Runs a seat decoration in which entry point i owns bit i of the sits mask. IsUsable claims the
 * first free entry point near the character and returns its sit point along with the sit-time
 * range. Finish clears the bits, and a tap is forwarded to the SnowDomeEffect.
 */
using UnityEngine;

public class SnowDome : DecopartsManager
{
	[SerializeField] CharacterState changeState = CharacterState.Decoparts_SnowDome;
	[SerializeField] Vector3[] entryPoints;
	[SerializeField] Vector3[] sitPoints;
	[SerializeField] SnowDomeEffect snowDomeEffect;
	[SerializeField] float      sideSitTime = 0.8f;
	[SerializeField] float      sideSitStartTiming = 0.7f;
	[SerializeField] float      minSitTime = 5.0f;
	[SerializeField] float      maxSitTime = 10.0f;
	[SerializeField] int        sleepPro = 50;

	/// <summary>
	/// Bit i is set while entry point i is occupied.
	/// </summary>
	int       sits;

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 sitPoint;
		public int     useMask;
		public float   minActionTime;
		public float   maxActionTime;
		public int     sleepPro;
	};

	public override Vector3[] GetEntryPoints() { return RevisionTurn(entryPoints); }

	public override bool IsBusy()
	{ 
		return (sits != 0);
	}

	public override bool IsAllBusy()
	{ 
		// With 2 sit points the mask is 0b11, so the dome is full only when both bits are set.
		int allMask = (1 << sitPoints.Length) - 1;
		return ((sits & allMask) == allMask);
	}
	
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return ((sits & (1 << entryPointIndex)) != 0);
	}
	
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	protected override void Awake() 
	{
		base.Awake();
		sits  = 0;
	}

	public void Finish(int useMask) { sits &= ~useMask; }

	protected override Param IsUsable(Character chara)
	{
		Vector3 charaRoomPos = chara.transform.localPosition - transform.localPosition;

		for( int i = 0; i < entryPoints.Length; i ++ )
		{
			Vector3 entryPoint = RevisionTurn(entryPoints[i]);

			int useMask = (1 << i);

			// Occupied entry points are skipped, so each character gets a distinct bit.
			if((sits & useMask) != 0)
				continue;

			if( (entryPoint - charaRoomPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR )
				continue;

			RoutineParam prm = new RoutineParam();
			prm.entryPoint  = entryPoint;
			// sitPoints runs parallel to entryPoints, index for index.
			prm.sitPoint    = RevisionTurn(sitPoints[i]);
			prm.useMask     = useMask;
			prm.minActionTime   = minSitTime;
			prm.maxActionTime   = maxSitTime;
			prm.sleepPro        =  sleepPro;

			// The bit is reserved here and released by Finish with the same useMask.
			sits  |= prm.useMask;

			return CreateParam(changeState, prm);
		}

		return null;
	}

    public override void TapAction()
	{
		snowDomeEffect.EffectStart();
	}
}
