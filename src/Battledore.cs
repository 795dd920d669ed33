/*
 * A decoration part for a two-sided ball game, with one slot per paramList template tracked as a
 * bit in used. IsUsable clones the first free template whose entry point is near the character,
 * converts its points with TransformPoint, and passes it to CreateParam. The other methods let a
 * character register with Assign, find its opponent with GetEnemy, pick throw and target spots,
 * spawn balls into the success or failed pool and free its slot with Finish. Each use works on a
 * clone, so the templates themselves stay unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Battledore : DecopartsManager
{
	private const int			LAYER_ID	= 8;
    [SerializeField]
    private GameObject          _Ball;
    [SerializeField]
    private GameObject          _SuccessBallPool;
    [SerializeField]
    private GameObject          _FailedBallPool;
	private int used;
	private int useCount;
	private CharacterState_Decoparts_Battledore[] charas;

	[System.Serializable]
	public class RoutineParam : System.ICloneable
	{
		public Vector3 entryPoint;				// 来場位置
		public List<Vector3> throwPoints;		// 投球位置
		public List<Vector3> targetPoints;		// ターゲットが外で移動する範囲
		public List<Vector3> turnPoints;		// 方向転換位置
		public Vector3 exitPoint;				// 退場位置
		public bool isFront;					// 前から来るか後ろから来るか
		public bool isFirst;					// 先行か後追いか
		public int index;						// 負荷分散用
		public int useMask;						// 使用フラグ

		private static Vector3 PosClone( Vector3 pos )
		{
			return new Vector3( pos.x, pos.y, pos.z );
		}

		/// <summary>
		/// MemberwiseClone alone would share the three point lists with the template, so copying
		/// them keeps work on the clone's lists away from paramList.
		/// </summary>
		public object Clone()
		{
			RoutineParam param = (RoutineParam)MemberwiseClone();
			param.entryPoint = PosClone(this.entryPoint);
			param.throwPoints = new List<Vector3>(this.throwPoints);
			param.targetPoints = new List<Vector3>(this.targetPoints);
			param.turnPoints = new List<Vector3>(this.turnPoints);
			param.exitPoint = PosClone(this.exitPoint);
			return param;
		}
	}

	public float ballSpeed;
	public Vector3 handOffset;
	public Vector3 ballOffset;
	public Vector3 maxBallHeight;
	public Vector3 minBallHeight;
	public Transform m_BallTarget;
	[SerializeField] List<RoutineParam> paramList;
	static System.Func<RoutineParam, Vector3> cbm = (x) => { return x.entryPoint; };
    [SerializeField] public float playingTime = 20.0f;
	[SerializeField] public float waitTimeLimit = 10.0f;
	[SerializeField] public float waitActionInterval = 0.5f;
	[SerializeField] public float succeedThrowRate = 0.4f;		// 成功時に相手にボールを投げる確率
	[SerializeField] public float succeedGladRate = 0.5f;		// 成功時に喜ぶ確率
	[SerializeField] public float failedAngryRate = 0.5f;		// 失敗時に怒る確率
	[SerializeField] public float timeScale = 1.0f;
	private bool Busy { get; set; }

	public enum BattledoreState
	{
		NONE = 0,
		NOT_EXIST_ENEMY,
		WAIT,
		PLAYING,
		FINISH,
		ABORT,
	}
	
	/***** Battledore *****/
	public override Vector3[] GetEntryPoints() { return RevisionTurn(paramList.Select(cbm).ToArray()); }
	public override bool IsBusy() { return used != 0; }
	/// <summary>
	/// The mask has one bit per template, e.g. two templates give 3, and all slots count as busy
	/// only when every one of those bits is set in used.
	/// </summary>
	public override bool IsAllBusy() { int b = ((1 << paramList.Count) - 1); return ( used & b ) == b; }
	public override bool IsBusyByEntryPoint(int entryPointIndex) { return ( ( 1 << entryPointIndex ) & used ) != 0; }
	public override bool IsPlayingAnimation() { return IsBusy(); }

	protected override void Awake()
	{
		base.Awake();
		charas = new CharacterState_Decoparts_Battledore[paramList.Count];
		used = 0;
		useCount = 0;
		Busy = false;
	}

	public void Finish(RoutineParam param)
	{
		// Clears only the bit recorded in useMask when the slot was claimed, then empties the slot
		// and resets Busy.
		used &= ~param.useMask;
		charas[param.index] = null;
		--useCount;
		Busy = false;
	}

	// 使用開始
	public void Assign( CharacterState_Decoparts_Battledore chara, RoutineParam param )
	{
		charas[param.index] = chara;
	}
	
	// 使用終了
	public void Release( CharacterState_Decoparts_Battledore chara, RoutineParam param )
	{
		int i = param.index;
		if ( chara == charas[i] )
		{
			charas[i] = null;
		}
	}
	public CharacterState_Decoparts_Battledore GetEnemy( RoutineParam param )
	{
		int i = param.index;
		// Slots 0 and 1 are each other's opponent.
		return charas[1 - i];
	}

    public GameObject GenerateSuccessBall()
    {
        GameObject ballPrefab = GameObject.Instantiate(this._Ball) as GameObject;
		ballPrefab.gameObject.layer = LAYER_ID;
		// Instantiate appends "(Clone)" to the name, and removing it lets the ball keep the
		// prefab's name.
		ballPrefab.transform.name = ballPrefab.transform.name.Replace("(Clone)", string.Empty);
        // Parenting under the pool and resetting the local position and scale puts the ball at the
        // pool's origin; each call adds one child to the pool.
        ballPrefab.transform.parent = this._SuccessBallPool.transform;
        ballPrefab.transform.localPosition = Vector3.zero;
		ballPrefab.transform.localScale = Vector3.one;
        return ballPrefab;
    }

    public GameObject GenerateFailedBall()
    {
        GameObject ballPrefab = GameObject.Instantiate(this._Ball) as GameObject;
		ballPrefab.gameObject.layer = LAYER_ID;
		ballPrefab.transform.name = ballPrefab.transform.name.Replace("(Clone)", string.Empty);
        ballPrefab.transform.parent = this._FailedBallPool.transform;
        ballPrefab.transform.localPosition = Vector3.zero;
		ballPrefab.transform.localScale = Vector3.one;
        return ballPrefab;
    }

	public Vector3 GetThrowPosition( RoutineParam param )
	{
		// Random.Range with ints excludes the upper bound, so every index can be picked and the
		// list must not be empty.
		return param.throwPoints[Random.Range(0,param.throwPoints.Count)];
	}

	public Vector3 GetTargetPosition( RoutineParam param )
	{
		// Target points are not converted when a slot is claimed; RevisionTurn is applied here at
		// each pick instead.
		return RevisionTurn(param.targetPoints[Random.Range(0,param.targetPoints.Count)]);
	}

	/***** BattledoreManager *****/
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		Vector3 srcPos = chara.transform.localPosition - transform.localPosition;
		for ( int i = 0 ; i < paramList.Count ; i++ ) {
			int bit = 1 << i;
			
			// 使用中なら飛ばす
			if ((bit & used) != 0) continue;
			
			// 一定範囲内かチェック
			Vector3 entryPoint = RevisionTurn(paramList[i].entryPoint);
			// The stored entry point goes through RevisionTurn before the distance test against
			// the character's offset from this object.
			if ((entryPoint - srcPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;
			
			// 使用中とマーク
			RoutineParam ret = (RoutineParam)paramList[i].Clone();
			ret.entryPoint = TransformPoint(ret.entryPoint);
			ret.throwPoints = TransformPointList(ret.throwPoints);
			ret.turnPoints = TransformPointList(ret.turnPoints);
			ret.exitPoint = TransformPoint(ret.exitPoint);
			// useMask records the claimed bit so that Finish can release exactly this slot.
			ret.useMask = bit;
			used |= bit;
			return CreateParam(CharacterState.Decoparts_Battledore, ret);
		}
		
		// 空きが無かった
		return null;
	}
}
