/*
 * A single-seat decoration part in which the sleep flag marks the chair as taken, and every busy
 * query reports that flag. IsUsable claims the seat when the character is near the entry point,
 * then passes the entry, sit and sleep points to CreateParam with changeState; Finish frees the
 * seat.
 */
using UnityEngine;

public class BeachChair : DecopartsManager {

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 sitPoint;
		public Vector3 sleepPoint;
	}
	[SerializeField] public Vector3 entryPoint;
	[SerializeField] public Vector3 sitPoint;
	[SerializeField] public Vector3 sleepPoint;

	private bool sleep;
	[SerializeField] private CharacterState changeState = CharacterState.Decoparts_BeachChair;
	[SerializeField] public float sitTime = 0.8f;				// 腰掛け終了までの時間
	[SerializeField] public float sitStartTiming = 0.7f;		// 腰掛けから着地までの時間
	[SerializeField] public float minSleepTime = 10.0f;
	[SerializeField] public float maxSleepTime = 20.0f;
	[SerializeField] public float maxSwingSpeed = 30.0f;
	[SerializeField] public float swingAccele = 10.0f;
	[SerializeField] public float swingCofficient = 1.2f;
	[SerializeField] public float firstSwingSpeed = 10.0f;
	[SerializeField] public float maxSwingAngle = 60.0f;
	[SerializeField] public float swingOffset = 1.2f;
	
	public override Vector3[] GetEntryPoints() { return RevisionTurn(new []{entryPoint}); }
	public override bool IsBusy() { return sleep; }
	public override bool IsAllBusy() { return sleep; }
	public override bool IsBusyByEntryPoint(int i) { return IsAllBusy(); }
	public override bool IsPlayingAnimation() { return IsBusy(); }

	public void Finish() { sleep = false; }

	protected override void Awake()
	{
		base.Awake();
		sleep = false;
	}

	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if ( sleep ) return null;

		Vector3 srcPos = chara.transform.localPosition - transform.localPosition;

		// 一定範囲内かチェック
		Vector3 _entryPoint = RevisionTurn(entryPoint);
		// The distance is compared squared against ENTRY_DISTANCE_LIMIT_SQR, which avoids a square
		// root.
		if ((_entryPoint - srcPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) return null;
		
		// 使用中とマーク
		sleep = true;
		RoutineParam ret = new RoutineParam();
		ret.entryPoint = _entryPoint;
		// Only RevisionTurn is applied to these points; there is no TransformPoint call here,
		// unlike in the other decoration parts.
		ret.sitPoint = RevisionTurn(sitPoint);
		ret.sleepPoint = RevisionTurn(sleepPoint);
		return CreateParam(changeState, ret);
	}
}
