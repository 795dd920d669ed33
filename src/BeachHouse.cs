/*
 * A decoration part that gives a character a route of entry, middle, turn, break-dance and action
 * points plus a resting action: sitting, a random pose or a jump into sleep. With simultaneousUse
 * off, one character blocks the whole house; with it on, each entry point is claimed separately
 * through a bit in used. IsUsable builds a RoutineParam from the per-point arrays and the shared
 * timing settings, and Finish releases the bit carried in its useFlag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>浜辺ハウス</summary>
public class BeachHouse : DecopartsManager
{
	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 middlePoint;
		public Vector3 turnPoint;
		public Vector3 turnEndPoint;
		public Vector3 breakPoint;
		public Vector3 breakEndPoint;
		public Vector3 actionPoint;
		public ActionType actionType;
		public float actionTime;
		public float actionStartTiming;
		public int useFlag;
		public float minActionTime;
		public float maxActionTime;
		public float minPlayTime;
		public float maxPlayTime;
		public float poseProbability;
		public Vector3 jumpOffset;
		public Vector3 reverseTurnOffset;
		public float sittingTime;
	}

	public enum ActionType
	{
		SIT_AROUND	= 0,			// キャラクター
		RANDOM_POSE	= 1,			// ポーズ
		JUMP_SLEEP	= 2
	}

	[SerializeField] private bool simultaneousUse;
	[SerializeField] Vector3[] entryPoints;				// 来場位置
	[SerializeField] Vector3[] middlePoints;			// 中継地
	[SerializeField] Vector3[] turnPoints;				// 180°回転する位置
	[SerializeField] Vector3[] turnEndPoints;			// 180°回転し終わったところ
	[SerializeField] Vector3[] breakPoints;				// ブレークダンスの開始位置
	[SerializeField] Vector3[] breakEndPoints;			// ブレークダンスの終了位置
	[SerializeField] Vector3[] actionPoints;			// Actionの開始位置
	[SerializeField] ActionType[] ActionTypes;			// 休憩時のAction
	[SerializeField] float[] sitTimes;					// 腰掛け終了までの時間
	[SerializeField] float[] sitStartTimings;			// 腰掛けから着地までの時間
	[SerializeField] float[] sittingTimes;				// 座り動作中の持続時間
	[SerializeField] Vector3 jumpOffset;				// ジャンプ終了時の足す値
	[SerializeField] Vector3 reverseTurnOffset;			// 180°後のターン終了時の足す値
	[SerializeField] protected List<SoundManager.SE> tapSE;								// タップされた時に再生されるSE
	[SerializeField] protected List<SoundManager.SE> actionSE;							// Action時に再生されるSE
	[SerializeField] private Renderer objectRenderer;									// SE再生条件用
	int used;

	[SerializeField] private float minActionTime = 5.0f;				// Actionが起動するまでの最小時間
	[SerializeField] private float maxActionTime = 10.0f;				// Actionが起動するまでの最大時間
	[SerializeField] private float minPlayTime = 3.0f;					// Action中の最小持続時間
	[SerializeField] private float maxPlayTime = 10.0f;					// Action中の最大持続時間
	[SerializeField] private float poseProbability = 0.1f;				// ポーズをとる確率

	public override Vector3[] GetEntryPoints() { return RevisionTurn(entryPoints); }
	public override bool IsBusy() { return used != 0; }
	/// <summary>
	/// Exclusive mode counts as full with any bit set, while shared mode needs every entry bit set,
	/// e.g. three entry points need used == 7.
	/// </summary>
	public override bool IsAllBusy() { return ! simultaneousUse && used != 0 || simultaneousUse && used == ( 1 << entryPoints.Length ) - 1; }
	public override bool IsPlayingAnimation() { return ! simultaneousUse ? IsBusy() : IsAllBusy(); }
	/// <summary>
	/// In exclusive mode, one claimed point makes every point report busy.
	/// </summary>
	public override bool IsBusyByEntryPoint(int entryPointIndex) { return simultaneousUse ? ( ( 1 << entryPointIndex ) & used ) != 0 : used != 0; }

	// 設置時に初期化
	protected override void Awake()
	{
		base.Awake();
		used = 0;
	}

	// タップ時に再生するSE
	public override void	TapAction()
	{
		if ( tapSE.Count != 0 ) {
			// One sound is picked evenly from tapSE, and an empty list plays nothing.
			int randomIndex	 	= Random.Range( 0, tapSE.Count );
			EL_Singleton<SoundManager>.GetInstance().Play( tapSE[randomIndex] );
		}
	}

	// アクション時(発動時)に再生するSE ※アニメーションから呼び出し
	public void PlaySE()
	{
		if ( actionSE.Count != 0 ) {
			int randomIndex			= Random.Range( 0, actionSE.Count );
			// The sound is skipped while the renderer is not visible to any camera.
			if ( objectRenderer.isVisible ) {
				EL_Singleton<SoundManager>.GetInstance().Play( actionSE[randomIndex] );
			}
		}
	}

	public void Finish(int useFlag)
	{
		// useFlag holds the single bit from RoutineParam.useFlag, so other claimed points stay
		// busy.
		used &= ~useFlag;
	}

	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// Exclusive mode refuses a second character before any distance check runs.
		if ( ! simultaneousUse && used != 0 ) return null;
		Vector3 srcPos = chara.transform.localPosition - transform.localPosition;
		for ( int i = 0 ; i < entryPoints.Length ; i++ ) {
			Vector3 entryPoint = RevisionTurn(entryPoints[i]);

			int bit = 1 << i;

			// 使用中なら飛ばす
			if ((bit & used) != 0) continue;
			
			// 一定範囲内かチェック
			if ((entryPoint - srcPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;
						
			// 使用中とマーク
			used |= bit;
			// Every per-point array is read at index i, so each one needs at least as many
			// elements as entryPoints.
			RoutineParam ret = new RoutineParam();
			ret.entryPoint = TransformPoint(entryPoints[i]);
			ret.middlePoint = TransformPoint(middlePoints[i]);
			ret.turnPoint = TransformPoint(turnPoints[i]);
			ret.turnEndPoint = TransformPoint(turnEndPoints[i]);
			ret.breakPoint = TransformPoint(breakPoints[i]);
			ret.breakEndPoint = TransformPoint(breakEndPoints[i]);
			ret.actionPoint = TransformPoint(actionPoints[i]);
			ret.actionType = ActionTypes[i];
			// The action duration comes from sitTimes and its start timing from sitStartTimings,
			// matched by the same index.
			ret.actionTime = sitTimes[i];
			ret.actionStartTiming = sitStartTimings[i];
			ret.sittingTime = sittingTimes[i];
			ret.useFlag = bit;
			// The timing, pose and offset settings are shared by all points and are copied into
			// each param.
			ret.minActionTime = minActionTime;
			ret.maxActionTime = maxActionTime;
			ret.minPlayTime = minPlayTime;
			ret.maxPlayTime = maxPlayTime;
			ret.poseProbability = poseProbability;
			ret.jumpOffset = jumpOffset;
			ret.reverseTurnOffset = reverseTurnOffset;
			return CreateParam(CharacterState.Decoparts_BeachHouse, ret);
		}
		
		// 空きが無かった
		return null;
	}
}
