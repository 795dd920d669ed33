/*
 * Lets characters sit at, or sleep across, a festival table with several seats, each with its own
 * entry, path, seat, sleep and exit point. Two records are kept in step: the used bit mask, with
 * bit i for seat i, and the routes array, whose entries carry each seat's ActionType and sleep
 * flag. IsUsable picks the first idle, free seat near the character, may turn it into a two-seat
 * sleep, stores the chosen RoutineParam back into routes and passes it to CreateParam. Finish must
 * be called with the same useFlag and index to release the seat and its sleeping partner. Awake
 * rebuilds routes, replacing any serialized values.
 */
using UnityEngine;

/// <summary>
/// フェスコレのテーブル制御クラス
/// </summary>
public class FesTable : DecopartsManager
{
	//ルート制御クラス
	public class RoutineParam
	{
		public Vector3	entryPoint;
		public Vector3	actionPoint;
		public Vector3  sleepPoint;
		public Vector3	middlePoint;
		public Vector3	middlePointTwo;
		public Vector3	exitPoint;
		public float	actionTime;
		public float	actionStartTiming;
		public int		useFlag;
		public int 		index;
		public ActionType type;
		public Flipping flipping;
		public bool		sleep;
	}

	public enum ActionType
	{
		NONE,
		SIT,
		SLEEP
	}

	public enum Flipping
	{
		LEFT,
		RIGHT
	}

	//キャラクタの移動位置
	[SerializeField]
	public Vector3 baseOffset			= Vector3.zero;

	[SerializeField]
	public Vector3[] entryPoints		= null;			//入る位置

	[SerializeField]
	public Vector3[] middlePoints		= null;			//通過座標

	[SerializeField]
	public Vector3[] middlePointsTwo	= null;			//通過座標	

	[SerializeField]
	public Vector3[] sitPoints			= null;			//イスに座る位置

	[SerializeField]
	public Vector3[] sleepPoints		= null;			//寝る席

	[SerializeField]
	public Vector3[] exitPoints			= null;			//出る位置

	/// <summary>
	/// Holds one entry per entry point after _CreateInstance; IsUsable replaces entries with the
	/// parameters it hands out.
	/// </summary>
	[SerializeField]
	private RoutineParam[] routes		= null;

	[SerializeField]
	private float[] sitTimes			= null;			//イスに座っている時間

	[SerializeField]
	private float[] sitStartTimings		= null;			//イスに座っているタイミング開始

	[SerializeField]
	private float sleepPercent			= 50;			//寝る席になる確率(一人のみ)

	[SerializeField]
	private Flipping[] sitFlipping		= null;			//座っているときの向き

	[SerializeField]
	private CharacterState currentState	= CharacterState.Decoparts_FesTable;

	[SerializeField]
	public float waitTimeOnTop = 0.5f;

	[SerializeField]
	public float minActionTime = 5;

	[SerializeField]
	public float maxActionTime = 10;

	//使用状態
	[SerializeField]
	private int used = 0;

	/// <summary>
	/// ルートを再生成
	/// </summary>
	public void ResetRoutes()
	{
		// Resets every seat's type and sleep flag but leaves the used mask untouched.
		this._CreateInstance();
	}

	/// <summary>
	/// 入る位置を取得
	/// </summary>
	public override Vector3[] GetEntryPoints()
	{
		return this.RevisionTurn(this.entryPoints);
	}

	/// <summary>
	/// 使用しているかどうか
	/// </summary>
	public override bool IsBusy()
	{
		return this.used != 0;
	}
	/// <summary>
	/// 使用しているかどうか
	/// </summary>
	public override bool IsAllBusy()
	{
		// Example: four entry points give a flag of 0b1111 = 15. Higher bits, such as those set by
		// a useFlag of -1, are ignored by this test.
		int flag = (1 << this.entryPoints.Length) - 1;
		return ((this.used & flag) == flag);
	}
	/// <summary>
	/// アニメーションしているか
	/// </summary>
	public override bool IsPlayingAnimation()
	{
		return this.IsAllBusy();
	}

	/// <summary>
	/// 指定した入り口が使用中かどうか
	/// </summary>
	/// <param name="entryPointIndex"></param>
	/// <returns></returns>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return ( (this.used & (1 << entryPointIndex) ) != 0);
	}

	/// <summary>
	/// 初期化します。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//使用状態
		this.used = 0;

		this._CreateInstance();
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public void Finish(int useFlag, int index)
	{
		this.used &= ~useFlag;
		this.routes[index].type = ActionType.NONE;

		// Seats pair up as 0 with 1, 2 with 3 and so on: an even index partners the next seat and
		// an odd index the previous one, so a sleep spanning both seats is released together.
		if ( this.routes[index].sleep ) {
			//寝てる場所は二つある
			if ((index % 2 == 0 || index == 0) ) {
				this.routes[index + 1].sleep = false;
				this.routes[index + 1].type = ActionType.NONE;
			}else {
				this.routes[index - 1].sleep = false;
				this.routes[index - 1].type = ActionType.NONE;
			}
		}

		// The sleep flag is cleared last so that the partner check above can still see it.
		this.routes[index].sleep = false;
	}

	/// <summary>
	/// ルートを再生成
	/// </summary>
	private void _CreateInstance()
	{
		this.routes = new RoutineParam[this.entryPoints.Length];
		for (int i = 0; i < this.routes.Length; i++) {
			this.routes[i] = new RoutineParam();
			this.routes[i].index	= i;
			this.routes[i].sleep	= false;
			this.routes[i].type		= ActionType.NONE;
		}
	}

	/// <summary>
	/// 寝られる？
	/// </summary>
	private bool _CanSleep()
	{
		// Random.Range(0, 100) on ints yields 0 to 99, so a sleepPercent of 50 gives a 50 in 100
		// chance. The roll is made on every call, and sleeping also needs every route to be idle.
		return Random.Range (0, 100) < this.sleepPercent && this._GetSittingCount() == 0;
	}

	/// <summary>
	/// 入れる状態ならキャラクタのパラメータを返す
	/// </summary>
	/// <param name="chara"></param>
	/// <returns></returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		//キャラクタの座標から障害物までの位置を計算
		Vector3 charaToOwner = chara.transform.localPosition - this.transform.localPosition;

		// Only routes whose type is NONE are considered, so a partner seat marked SLEEP is
		// skipped.
		for (int i = 0; i < this.routes.Length; i++)
		{
			//キャラクターが近ければ入る状態です
			if ( this.routes[i] != null && this.routes[i].type == ActionType.NONE ) {
				Vector3 entryPoint = this.RevisionTurn(this.entryPoints[i]);
				int flag = 1 << i;
				
				if ((flag & this.used) != 0)
				{
					continue;
				}
				
				if ((entryPoint - charaToOwner).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
				{
					continue;
				}

				RoutineParam param = new RoutineParam();

				// flag is 1 << i, so flag % 2 == 0 fails only for i = 0; seat 0 joins a sleep only
				// as the partner of seat 1. A sleep also needs an empty table.
				if ( this._CanSleep() && this.used == 0 && flag % 2 == 0) {
					param.type = ActionType.SLEEP;
					param.sleep = true;

					//反対側も占有状態にする
					if ((i % 2== 0 || i== 0) ) {
						this.routes[i + 1].sleep = true;
						this.routes[i + 1].type = ActionType.SLEEP;
					}else {
						this.routes[i - 1].sleep = true;
						this.routes[i - 1].type = ActionType.SLEEP;
					}

				} else {
					param.type  = ActionType.SIT;
					param.sleep = false;
				}


				//最後の一人は占有できない設定(二人以上で使用する場合には対応してません)
				param.useFlag = (this._GetSittingCount() < this.routes.Length - 1 ? flag : -1);

				param.entryPoint = entryPoint;
				param.exitPoint	= this.RevisionTurn(this.exitPoints[i]);
				param.middlePoint = this.RevisionTurn(this.middlePoints[i]);
				param.middlePointTwo = this.RevisionTurn(this.middlePointsTwo[i]);
				param.actionPoint = this.RevisionTurn(this.sitPoints[i]);
				param.sleepPoint = this.RevisionTurn(this.sleepPoints[i]);
				param.actionStartTiming = this.sitStartTimings[i];
				param.actionTime = this.sitTimes[i];
				param.flipping = this.sitFlipping[i];
				param.index = i;



				this.used |= param.useFlag;

				// Storing param records the seat's type for _GetSittingCount and for later
				// IsUsable calls.
				this.routes[i] = param;
				return this.CreateParam(this.currentState, param);
			}
		}

		return null;
	}

	/// <summary>
	/// 座っている数
	/// </summary>
	private int _GetSittingCount()
	{
		int count = 0;
		for (int i = 0; i < this.routes.Length; i++) {
			// && binds tighter than ||, so a route counts if it is sleeping or has any type other
			// than NONE.
			if ( this.routes[i] != null && this.routes[i].sleep || this.routes[i].type != ActionType.NONE ) {
				count++;
			}
		}

		return count;
	}
}
