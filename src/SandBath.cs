/*
 * Handles a decoration where characters settle into separate spots, each spot reserved through one
 * bit of a mask. IsUsable gives a nearby character the first free spot in reach, together with its
 * turned middle and action points, the sit time range, the chance of sleeping, the bath type and
 * that spot's own Animation. The character later hands useMask back to Finish. PlayBeginAnimation
 * and PlayEndAnimation play clips named from ANIM_PREFIX on a given Animation.
 */
using UnityEngine;

public class SandBath : DecopartsManager
{
	public enum SandBathType
	{
		DEFAULT = 0
	}
	
	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 middlePoint;
		public Vector3 actionPoint;
		public int useMask;
		public float minActionTime;
		public float maxActionTime;
		public int sleepPro;
		public SandBathType bathType;
		public Animation decoAnimation;
	}
	
	[SerializeField] private CharacterState changeState = CharacterState.Decoparts_SandBath;

	[SerializeField] private Vector3[]	entryPoints;
	[SerializeField] private Vector3[]	middlePoints;
	[SerializeField] private Vector3[]	actionPoints;
	/// <summary>
	/// Bitmask of occupied spots, bit i for spot i; starts at zero in Awake.
	/// </summary>
	private int		sits;
	
	[SerializeField] private Animation[]	sandBathAnimations;
	
	[SerializeField] private SandBathType currentBathType;
	
	[SerializeField] private float	sideSitTime	 		= 0.8f;
	[SerializeField] private float	sideSitStartTiming  = 0.7f;

	[SerializeField] private float	minSitTime			 = 5.0f;
	[SerializeField] private float	maxSitTime 			 = 10.0f;
	
	[SerializeField] private int	sleepPro 			 = 50;			//眠る確率(100分率)
	[SerializeField] private string	ANIM_PREFIX			 = string.Empty;

	//------------------------------------------------------------------------------
	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	//------------------------------------------------------------------------------
	public override bool IsBusy()
	{
		//used が０でなければ Busy
		return sits != 0;
	}

	//------------------------------------------------------------------------------
	public override bool IsAllBusy()
	{
		// The full mask is taken from actionPoints while IsUsable walks entryPoints, so both
		// arrays need the same length for the mask to match the spots that can be handed out; with
		// four spots the mask is 15.
		int mask = (1 << actionPoints.Length) - 1;
		return (sits & mask) == mask;
	}

	//------------------------------------------------------------------------------
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (sits & (1 << entryPointIndex)) != 0;
	}

	//------------------------------------------------------------------------------
	//すべての経路が埋まってるかどうか
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	//------------------------------------------------------------------------------
	public void PlayBeginAnimation(Animation anim)
	{
		if (anim == null || ANIM_PREFIX == string.Empty)
			return;
		
		// Stopping first makes the clip start from its beginning even when the same Animation is
		// already playing.
		anim.Stop();
		// With a prefix such as Bath this plays the clip Bath_Begin; the End variant appends _End
		// instead.
		anim.Play(ANIM_PREFIX + "_Begin");
	}

	//------------------------------------------------------------------------------
	public void PlayEndAnimation(Animation anim)
	{
		if (anim == null || ANIM_PREFIX == string.Empty)
			return;
	
		anim.Stop();
		anim.Play(ANIM_PREFIX + "_End");
	}

	//------------------------------------------------------------------------------
	override protected void Awake()
	{
		base.Awake();

		sits = 0;
	}

	//------------------------------------------------------------------------------
	public void Finish(int useMask)
	{
		sits &= ~useMask;
	}

	//------------------------------------------------------------------------------
	override protected DecopartsManager.Param IsUsable(Character chara)
	{
		//個別のものを使えるかどうか調べる
		Vector3 err = chara.transform.localPosition - transform.localPosition;
		// There is no early all-busy check here: when every bit is set, each spot is skipped and
		// the loop falls through to null.
		for (int i = 0;i < entryPoints.Length;++i)
		{
			Vector3 entryPoint = RevisionTurn(entryPoints[i]);
			int useMask = (1 << i);

			//使用中
			if ((sits & useMask) != 0) continue;

			//使用距離ではない
			if ((entryPoint - err).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;

			//作る
			RoutineParam param = new RoutineParam();
			param.entryPoint = entryPoint;
			param.middlePoint = RevisionTurn(middlePoints[i]);
			param.actionPoint = RevisionTurn(actionPoints[i]);
			param.useMask = useMask;
			param.minActionTime = minSitTime;
			param.maxActionTime = maxSitTime;
			param.sleepPro      = sleepPro;
			param.bathType		= currentBathType;
			// sandBathAnimations is indexed per spot, so it needs an entry for every entry point.
			param.decoAnimation = sandBathAnimations[i];
			sits |= param.useMask;

			return CreateParam(changeState, param);
		}

		return null;
	}
}
