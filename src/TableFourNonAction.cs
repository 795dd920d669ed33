/*
 * Runs a table where characters claim one seat per entry point and sit, with no teapot or cup
 * animations. IsUsable marks the chosen seat in busyBit and returns a RoutineParam of world
 * points. Finish clears that bit again, so every successful IsUsable needs a matching Finish, or
 * the seat stays taken.
 */
using System;
using UnityEngine;

/**
 * つくえ
 */
public class TableFourNonAction : DecopartsManager
{
	[Serializable]
	public class Route
	{
		public Vector3 sitStartPoint;
		public int sitPointIndex;
	}
	
	[Serializable]
	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 sitStartPoint;
		public Vector3 sitPoint;
		public Vector3 lookPoint;
		public int index;
	}
	
	/** 待機時間 */
	[SerializeField] public float sittingTime = 0.6f;

	[SerializeField] public float minSitTime = 20f;
	[SerializeField] public float maxSitTime = 40f;

	/** 進入ポイントデータ */
	[SerializeField] public Vector3[] entryPoints;
	/** ルート情報 */
	[SerializeField] public Route[] routes;
	/** 待機位置 */
	[SerializeField] public Vector3[] sitPoints;
	/** 見る位置 */
	[SerializeField] public Vector3[] sitLookPoints;

	/** 占有ビット */
	private int busyBit;
	private int allBusy;
	
	public override Vector3[] GetEntryPoints() { return RevisionTurn(entryPoints); }
	
	public override bool IsBusy() { return busyBit != 0; }
	public override bool IsAllBusy() { return busyBit == allBusy; }
	public override bool IsPlayingAnimation() { return false; }
	
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (1 << routes[entryPointIndex].sitPointIndex & busyBit) != 0;
	}
	
	public override bool IsAnimationEnable()
	{
		return !IsBusy();
	}
	
	protected override void Awake ()
	{
		base.Awake();
		// One bit per sit point; for example, 4 seats give binary 1111 = 15, which IsAllBusy
		// compares against.
		allBusy = (1 << sitPoints.Length) - 1;
	}

	public void Finish(RoutineParam param)
	{
		
		// Only the finished seat's bit is cleared; & 31 keeps the shift within an int.
		busyBit &= ~(1 << (param.index & 31));
	}

	protected override Param IsUsable (Character chara)
	{
		// The offset goes through RevisionTurn so it matches the unturned entryPoints data.
		Vector3 charaLocalPos = RevisionTurn(chara.transform.localPosition - transform.localPosition);
		for (int i = 0; i < entryPoints.Length; ++i)
		{
			// 進入ポイントとの距離
			Vector3 entryPos = entryPoints[i];
			if ((entryPos - charaLocalPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;

			// 目標取得
			Route route = routes[i];
			int sitFlag = 1 << route.sitPointIndex;

			// 占有フラグ
			if ((busyBit & sitFlag) != 0) continue;
			// Claiming the bit here stops a later caller from getting the same seat until Finish.
			busyBit |= sitFlag;
			
			// パラメータ
			RoutineParam param = new RoutineParam();
			param.entryPoint = TransformPoint(entryPos);
			param.sitStartPoint = TransformPoint(route.sitStartPoint);
			param.sitPoint = TransformPoint(sitPoints[route.sitPointIndex]);
			param.lookPoint = TransformPoint(sitLookPoints[route.sitPointIndex]);
			param.index = route.sitPointIndex;

			// Null from the end of the loop means nothing was in range or every matching seat was
			// busy.
			return CreateParam (CharacterState.Decoparts_TableFourNonAction, param);
		}

		return null;
	}
}
