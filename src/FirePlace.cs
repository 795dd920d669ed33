/*
 * Seats characters around a campfire, one per entry point. The sits bit mask has bit i set while
 * seat i is taken. IsUsable claims the first free seat whose entry is near the character, and
 * packs the turn-corrected entry and sit points, the sit-time range and sleepPro into a
 * RoutineParam for CreateParam. Finish clears the mask handed out as useMask.
 */
using UnityEngine;

/// <summary>
/// たき火制御クラス
/// </summary>
public class FirePlace : DecopartsManager
{
	//ルート制御クラス
	public class RoutineParam
	{
		public Vector3	entryPoint;
		public Vector3	sitPoint;
		public int		useMask;
		public float  	minActionTime;
		public float   	maxActionTime;
		public int   	sleepPro;
	}


	//キャラクタの移動位置
	[SerializeField]
	private Vector3[] entryPoints		= null;			//入る位置

	[SerializeField]
	private Vector3[] sitPoints			= null;			//座る位置

	[SerializeField]
	private CharacterState changeState	= CharacterState.Decoparts_FirePlace;

	//座っている位置のフラグ
	private int sits = 0;

	//横になるアニメーションの時間
	[SerializeField]
	private float sideSitTime = 0.8F;

	//横になるアニメーション開始タイミング
	[SerializeField]
	private float sideSitStartTiming = 0.7F;

	//たき火待機時間(保持する時間の範囲で乱数(min以上max以下))
	[SerializeField]
	private float minSitTime = 5;
	[SerializeField]
	private float maxSitTime = 10;

	[SerializeField]
	private int sleepPro = 50;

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
		return this.sits != 0;
	}

	/// <summary>
	/// 使用しているかどうか
	/// </summary>
	public override bool IsAllBusy()
	{
		// Full once every bit for the sit points is set; for example, three seats need the low
		// three bits of sits to equal 7. IsUsable walks entryPoints, so the two arrays are
		// expected to match in length.
		int flag = (1 << this.sitPoints.Length) - 1;
		return ((this.sits & flag) == flag);
	}

	/// <summary>
	/// 指定した入り口が使用中かどうか
	/// </summary>
	/// <param name="entryPointIndex"></param>
	/// <returns></returns>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		// Tests only the given seat's bit; other seats do not affect the answer.
		return ( (this.sits & (1 << entryPointIndex) ) != 0);
	}

	/// <summary>
	/// アニメーションしているか
	/// </summary>
	public override bool IsPlayingAnimation()
	{
		return this.IsAllBusy();
	}

	/// <summary>
	/// 初期化します。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//座っている人はいない
		this.sits = 0;
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	/// <param name="useMask">座っていた位置のFLAG</param>
	public void Finish(int useMask)
	{
		// Clears only the given bits, so other seated characters keep their seats.
		this.sits &= ~useMask;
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

		//キャラクターが近ければ入る状態です
		for (int i = 0; i < this.entryPoints.Length; i++)
		{
			Vector3 entryPoint = this.RevisionTurn(this.entryPoints[i]);
			int flag = 1 << i;

			if ((flag & this.sits) != 0)
			{
				continue;
			}

			// Squared distances are compared with ENTRY_DISTANCE_LIMIT_SQR, so no square root is
			// needed.
			if ((entryPoint - charaToOwner).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}
			
			RoutineParam param = new RoutineParam();
			param.entryPoint	= entryPoint;
			param.sitPoint		= this.RevisionTurn(this.sitPoints[i]);
			param.useMask		= flag;
			param.minActionTime = minSitTime;
			param.maxActionTime = maxSitTime;
			param.sleepPro      = sleepPro;

			// The seat is claimed before returning. The null below means every seat is taken or
			// none is in range.
			this.sits |= param.useMask;

			return this.CreateParam(this.changeState, param);
		}

		return null;
	}
}
