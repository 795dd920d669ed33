/*
 * Lets characters who come close to an entry point use the fountain, one character per point.
 * useBit holds one bit per entry point. IsUsable sets the bit of a free nearby point and passes a
 * RoutineParam with its world position and first move point to CreateParam. Finish clears that bit
 * again. allUseBit, built in Awake, is the mask with every point taken. The nested MovePoint and
 * Action data and the two ripple helpers are public for callers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Fountain2 : DecopartsManager
{
	public enum MoveMethod{
		Walk,
		Run,
		Jump
	}

	[Serializable]
	public class MovePoint{
		public MoveMethod method;
		public Vector3 point;
		public bool exit;
		public List<int> moveRatio;
		public List<int> actionRatios;
	}

	public enum ActionType{
		Touch,
		Sit,
		Glad
	}
	
	[Serializable]
	public class Action
	{
		public Character.DIRECTION direction;
		public ActionType type;
		public float floatParam1;
		public float floatParam2;
		public Vector3 vectorParam1;
	}

	[SerializeField]public Vector3[] entryPoints;
	[SerializeField]public int[] firstMovePoint;

	[SerializeField] private GameObject frolicRipple;
	[SerializeField] private Vector3 frolicRippleOffset;
	[SerializeField] private GameObject touchRipple;
	[SerializeField] private Vector3 touchRippleOffset;

	[SerializeField]public MovePoint[] movePoints;
	[SerializeField]public Action[] actions;

	/// <summary>
	/// Bit i is set while entry point i is taken.
	/// </summary>
	private int useBit;
	private int allUseBit;

	public override Vector3[] GetEntryPoints ()
	{
		return RevisionTurn (entryPoints);
	}

	public override bool IsBusy ()
	{
		return useBit != 0;
	}
	
	public override bool IsAllBusy ()
	{
		return useBit == allUseBit;
	}

	/// <summary>
	/// True only when every entry point is taken, the same test as IsAllBusy.
	/// </summary>
	public override bool IsPlayingAnimation ()
	{
		return useBit == allUseBit;
	}

	public override bool IsBusyByEntryPoint (int entryPointIndex)
	{
		return ((1 << entryPointIndex) & useBit) != 0;
	}
	
	/// <summary>
	/// Animation is allowed only while no entry point is taken.
	/// </summary>
	public override bool IsAnimationEnable ()
	{
		return useBit == 0;
	}

	public void CreateFrolicRipple(Character chara){
		GameObject ripple = GameObject.Instantiate (frolicRipple) as GameObject;
		ripple.transform.parent = transform;
		ripple.transform.position = chara.transform.position + frolicRippleOffset;
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Ripple,-1);
	}

	public void CreateTouchRipple(Character chara){
		GameObject ripple = GameObject.Instantiate (touchRipple) as GameObject;
		ripple.transform.parent = transform;
		Vector3 position = chara.transform.position;
		Vector3 pos = chara.transform.localPosition;
		var offset = touchRippleOffset;
		// Characters left of the fountain's local X get the offset as given, and all others get it
		// mirrored on X. The comparison uses local positions while the ripple is placed in world
		// space.
		if (pos.x < transform.localPosition.x) {
			position+=offset;//右
		} else {
			position+=Vector3.Scale(new Vector3(-1,1,1),offset);
		}
		ripple.transform.position = position;
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Ripple,-1);
	}

	protected override void Awake(){
		base.Awake ();
		// Example: 3 entry points give 7, binary 111.
		allUseBit = (1 << entryPoints.Length) - 1;
	}

	[Serializable]
	public class RoutineParam{
		public Vector3 entryPoint;
		public int useMask;
		public int movePointIndex;
	}

	public void Finish(RoutineParam param){
		// Clears only the bits in param.useMask, so other characters' points stay taken.
		useBit &= ~param.useMask;
	}

	protected override DecopartsManager.Param IsUsable (Character chara)
	{
		if (IsAllBusy ())
			return null;

		// Only the character's offset goes through RevisionTurn here; the entry points are
		// compared as stored.
		Vector3 charaPosition = RevisionTurn( chara.transform.localPosition - transform.localPosition);
		for (int entryPointIndex = 0; entryPointIndex < entryPoints.Length; entryPointIndex++) {
			Vector3 entryPoint = entryPoints[entryPointIndex];
			int mask = 1 << entryPointIndex;
			if((useBit & mask) != 0) continue; //入場位置の使用判定
			// Points beyond the squared limit are skipped; comparing squares avoids a square root.
			if ((entryPoint - charaPosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;

			RoutineParam param = new RoutineParam();
			param.entryPoint = TransformPoint(entryPoint);
			param.useMask = mask;
			// firstMovePoint needs an element for every entry point index.
			param.movePointIndex = firstMovePoint[entryPointIndex];
			// Claims the point before returning, so a second character cannot take it. For indices
			// below 32, & 0x1f leaves the index unchanged, so this sets the same bit as mask.
			useBit |= (1 << (entryPointIndex & 0x1f));
			return CreateParam(CharacterState.Decoparts_Fountain2,param);
		}
		return null;
	}
}
