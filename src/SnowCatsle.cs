/*
 * Runs a seat decoration in which entry point i owns bit i of the sits mask. IsUsable claims the
 * first free entry point close to the character and sends the character either to a sit spot or to
 * a fixed resident-behaviour point, picking between them by chance when both exist. The chosen bit
 * is set before the param is returned, and Finish clears it.
 */
using UnityEngine;
using System;

public class SnowCatsle : DecopartsManager
{
	[SerializeField] CharacterState changeState = CharacterState.Decoparts_SnowCatsle;
	
	[SerializeField] Vector3[] entryPoints;

	[SerializeField] Vector3[] sitPoints;
	
	[SerializeField] float      sideSitTime = 0.8f;
	[SerializeField] float      sideSitStartTiming = 0.7f;
	[SerializeField] float      minSitTime = 5.0f;
	[SerializeField] float      maxSitTime = 10.0f;

	[SerializeField] int        sleepPro = 50;

	/// <summary>
	/// Bit i is set while entry point i is occupied.
	/// </summary>
	int       sits;
	
	//常駐行動用
	[SerializeField]
	Vector3[] fixedPoints;
	[SerializeField]
	int		  minTermCount = 2;
	[SerializeField]
	int		  maxTermCount = 5;
	[SerializeField]
	int		  minActionCount = 2;
	[SerializeField]
	int		  maxActionCount = 5;

	//どっちを利用するか
	[SerializeField]
	float	  fixedParsent = 0.5f;

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 actionPoint;
		public int     useMask;
		public float   minActionTime;
		public float   maxActionTime;
		public int     sleepPro;

		//フラグ用
		public int     minTermCount;
		public int	   maxTermCount;
		public int 	   minActionCount;
		public int     maxActionCount;

		public bool    fixedFlag = false;
	};

	public override Vector3[] GetEntryPoints() { return RevisionTurn(entryPoints); }
	
	public override bool IsBusy()
	{
		return (sits != 0);
	}
	
	public override bool IsAllBusy()
	{ 
		// With 3 sit points, allMask is 0b111, so the castle is full only when bits 0 to 2 are all
		// set.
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
	
	/// <summary>
	/// Clears only the bits passed in, normally the useMask handed out in RoutineParam.
	/// </summary>
	public void Finish(int useMask) { sits &= ~useMask; }
	
	protected override Param IsUsable(Character chara)
	{
		Vector3 charaRoomPos = chara.transform.localPosition - transform.localPosition;

		for( int i = 0; i < entryPoints.Length; i ++ )
		{
			Vector3 entryPoint = RevisionTurn(entryPoints[i]);

			int useMask = (1 << i);

			if((sits & useMask) != 0)
				continue;

			if( (entryPoint - charaRoomPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR )
				continue;
			
			//一定の確率で、常駐行動か、スポット行動を決める
			bool isActionFlag = true;
			// A point equal to Vector3.zero counts as not configured for that slot.
			bool isSpotFlag = (i < sitPoints.Length && sitPoints[i] != Vector3.zero);
			bool isFixedFlag = (i < fixedPoints.Length && fixedPoints[i] != Vector3.zero);

			//スポットと、常駐行動、両方が設定されていたら、確率を考慮したフラグを立てる
			if(isSpotFlag && isFixedFlag)
			{
				// With fixedParsent at 0.5, a random value of 0.5 or more chooses the sit spot and
				// anything lower chooses the fixed point.
				isActionFlag = (UnityEngine.Random.value >= fixedParsent);
			}
			else
			{
				// When only one kind is configured, that kind is used.
				isActionFlag = isSpotFlag;
			}

			RoutineParam prm = new RoutineParam();
			prm.entryPoint  = entryPoint;

			if(isActionFlag)
			{
				prm.actionPoint = RevisionTurn(sitPoints[i]);
				prm.useMask     = useMask;

				prm.minActionTime   = minSitTime;
				prm.maxActionTime   = maxSitTime;
				prm.sleepPro        =  sleepPro;
				
				prm.fixedFlag = false;
			}
			else
			{
				prm.actionPoint = RevisionTurn(fixedPoints[i]);
				prm.useMask     = useMask;
				
				prm.minActionTime   = minSitTime;
				prm.maxActionTime   = maxSitTime;

				prm.minTermCount = minTermCount;
				prm.maxTermCount = maxTermCount;

				prm.minActionCount = minActionCount;
				prm.maxActionCount = maxActionCount;
				
				prm.sleepPro        =  sleepPro;
				
				prm.fixedFlag = true;				
			}

			// The bit is reserved before returning, so later calls skip this entry point.
			sits  |= prm.useMask;

			return CreateParam(changeState, prm);
		}

		return null;
	}
}
