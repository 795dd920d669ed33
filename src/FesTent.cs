/*
 * Runs a festival tent that characters walk into and stay in for a while, along with its door
 * display and its tap and idle animations. Each FesTent registers itself in a static list from
 * Awake until OnDestroy, and GetRandomDecoHouse samples that list. IsUsable claims an entry bit in
 * used and raises m_EnteringCount; Finish lowers both with the same flag. The tent counts as full
 * once the count reaches m_MaxEnteringCount. Door and animation-lock requests are counters, so
 * each open or lock should be matched by a close or unlock.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// フェスコレのテント制御クラス
/// </summary>
public class FesTent : DecopartsManager
{
	/// <summary>
	/// 終了処理
	/// </summary>
	/// <param name="pIndex">使用していた位置のフラグ</param>
	public void Finish(int pIndex)
	{
		// Only the given bits are cleared, but the count drops by one per call whatever the flag,
		// so each claim needs exactly one Finish. The clamp keeps extra calls from driving the
		// count negative.
		this.used &= ~pIndex;

		m_EnteringCount--;

		if ( m_EnteringCount < 0 ) {
			m_EnteringCount = 0;
		}
	}

	public class RoutineParam
	{
		public Vector3	entryPoint;
		public Vector3	thresholdPoint;
		public Vector3  stayPoint;
		public Vector3	middlePoint;
		public float 	thresholdPointReachTime;
		public float 	stayPointReachTime;
		public float 	stayAnimTime;
		public int 		minStayCount;
		public int 		maxStayCount;		
		public int 		index;
		public int		useFlag;
	}



	[SerializeField]
	protected Vector3[] m_EntryPoint		= null;			//入る位置

	[SerializeField]
	protected Vector3[] m_ThresholdPoint		= null;		//しきい値になる位置

	[SerializeField]
	protected Vector3[] m_MiddlePoint		= null;			//途中になる位置

	[SerializeField]
	protected Vector3[] m_StayPoint			= null;			//滞在位置

	[SerializeField]
	protected GameObject 	 m_CloseDoorObject = null;		//閉じているテント

	[SerializeField]
	protected GameObject[]   m_OpenDoorObject	= null;		//開いているテント

	[SerializeField]
	public 	 float[]   		 m_ThresholdPointReachTime 	= null; //しきい値の座標に入った後指定秒数まってから滞在位置に向かう

	[SerializeField]
	public 	 float[]		 m_StayPointReachTime 	= null; //滞在位置に着いたあと待つ時間

	[SerializeField]
	public float m_StayAnimTime = 0.8f;  			//滞在してるアニメーションを再生する時間
	[SerializeField]
	public int   m_MinStayCount = 3;				//滞在アニメーション最低再生回数
	[SerializeField]
	public int   m_MaxStayCount = 5;				//滞在アニメーション最大再生回数

	[SerializeField]
	public float m_ExitRoomInterval = 1; //往復アニメーションが終わって、次のアニメーションが再生されるまでの時間

	/// <summary>
	/// Number of characters currently claimed through IsUsable; IsAllBusy compares it with
	/// m_MaxEnteringCount.
	/// </summary>
	private int m_EnteringCount = 0; //入ってる人数
	[SerializeField]
	protected int m_MaxEnteringCount = 3; //最大入ってる人数
	[SerializeField]
	private bool simultaneousUse = false;		//複数使用できるか？
	[SerializeField]
	public CharacterState changeState	= CharacterState.Decoparts_FesTent;

	/// <summary>
	/// Shared by every tent instance, so GetRandomDecoHouse can choose among all live tents.
	/// </summary>
	private static List<FesTent> decoHouses = new List<FesTent>();

	private int m_LockRequestCount = 0;
	private int m_OpenDoorRequestCount = 0;

	/// <summary>
	/// The Time.time of the last exit granted by CanExitRoom.
	/// </summary>
	private float m_LastExitTime = 0;

	//使用状態
	private int used = 0;
	
	/// <summary>
	/// 入る位置を取得
	/// </summary>
	public override Vector3[] GetEntryPoints()
	{
		return this.RevisionTurn(this.m_EntryPoint);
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
		// Fullness depends on the head count, not on the bit mask.
		return m_EnteringCount >= m_MaxEnteringCount;
	}
	/// <summary>
	/// アニメーションしているか
	/// </summary>
	public override bool IsPlayingAnimation()
	{
		// A shared tent reports animation only when full; an exclusive tent reports it as soon as
		// anyone is inside.
		return (simultaneousUse ? this.IsAllBusy() : this.IsBusy() );
	}

	/// <summary>
	/// 指定した入り口が使用中かどうか
	/// </summary>
	/// <param name="entryPointIndex"></param>
	/// <returns></returns>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if (simultaneousUse)
		{
			return ((1 << entryPointIndex) & this.used) != 0;
		}

		return this.used != 0;
	}

	/// <summary>
	/// 初期化します。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		FesTent.decoHouses.Add(this);
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		FesTent.decoHouses.Remove(this);
	}

	// publicメソッド.

	/// <summary>
	/// ランダムな配置済みのテントを取得
	/// <para>配置済みかつ空きがあるテントが存在しない場合は null を返す</para>
	/// </summary>
	/// <returns>ランダムなテント</returns>
	public static FesTent GetRandomDecoHouse()
	{
		if (FesTent.decoHouses.Count == 0)
		{
			return null;
		}

		FesTent[] decos = FesTent.decoHouses.Where(
			delegate(FesTent house)
			{
				// A tent qualifies only if its objManager exists and reports IsFixed, and the tent
				// is not full.
				return house != null && house.objManager != null && house.objManager.IsFixed() && !house.IsAllBusy();
			}
		).ToArray();

		if (decos.Length <= 0)
		{
			return null;
		}

		// Random.Range with ints excludes the upper bound, so every qualifying tent can be chosen.
		return decos[UnityEngine.Random.Range(0, decos.Length)];
	}

	/// <summary>
	/// 入れる状態ならキャラクタのパラメータを返す
	/// </summary>
	/// <param name="chara"></param>
	/// <returns></returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// Checked before the loop whatever simultaneousUse is set to.
		if (this.IsAllBusy())
		{
			return null;
		}
		
		//キャラクタの座標から障害物までの位置を計算
		Vector3 charaToOwner = chara.transform.localPosition - this.transform.localPosition;

		//キャラクターが近ければ入る状態です
		for (int j = 0; j < m_MaxEnteringCount ; j++) 
		{
			// Entries are scanned up to m_MaxEnteringCount, so m_EntryPoint, m_ThresholdPoint,
			// m_StayPoint, m_MiddlePoint and both reach-time arrays need at least that many
			// elements.
			Vector3 entryPoint = this.RevisionTurn(this.m_EntryPoint[j]);
			int flag = 1 << j;

			if ((flag & this.used) != 0)
			{
				continue;
			}

			if ((entryPoint - charaToOwner).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}
			
			FesTent.RoutineParam param = new FesTent.RoutineParam();
			param.entryPoint = this.RevisionTurn(this.m_EntryPoint[j]);
			param.thresholdPoint = this.RevisionTurn( this.m_ThresholdPoint[j] );
			param.stayPoint = this.RevisionTurn( this.m_StayPoint[j] );
			param.middlePoint = this.RevisionTurn(this.m_MiddlePoint[j]);
			param.stayAnimTime = m_StayAnimTime;
			param.minStayCount = m_MinStayCount;
			param.maxStayCount = m_MaxStayCount;
			param.index = j;
			param.useFlag = flag;
			param.thresholdPointReachTime = m_ThresholdPointReachTime[j];
			param.stayPointReachTime = m_StayPointReachTime[j];
			// The bit and the head count are raised together here and undone together in Finish.
			this.used |= flag;
			m_EnteringCount++;

			return this.CreateParam(this.changeState, param);
			
		}

		return null;
	}

	public void RequestLockAnimation( bool isLock ) {
		if ( isLock ) {
			// IsLockingAnimation stays true while more locks than unlocks have been requested.
			m_LockRequestCount++;
		}else {
			m_LockRequestCount--;
		}

		return;
	}

	/// <summary>
	/// テントのドアを開く
	/// </summary>
	public void OpenDoor() {
		m_CloseDoorObject.SetActive(false);
		_TentDoorEvent( true );
		// Each call adds one request; the closed tent stays hidden until the same number of
		// CloseDoor calls.
		m_OpenDoorRequestCount++;
	}
	
	/// <summary>
	/// テントのドアを閉じる
	/// </summary>
	public void CloseDoor() {
		m_OpenDoorRequestCount--;
		// Acts only at exactly zero. Example: two OpenDoor calls followed by one CloseDoor leave
		// the tent open, and the second CloseDoor closes it.
		if ( m_OpenDoorRequestCount == 0 ) {
			m_CloseDoorObject.SetActive(true);
			_TentDoorEvent( false );
		}
	}
	
	/// <summary>
	/// テントのドアをリセット
	/// </summary>
	public void ResetDoor() {
		// Forces the closed look and zeroes the entering and door counts, but leaves the used mask
		// as it is.
		m_EnteringCount = 0;
		m_CloseDoorObject.SetActive(true);
		m_OpenDoorRequestCount = 0;
		_TentDoorEvent( false );
	}
	
	/// <summary>
	/// 開いているテントの表示を切り替える
	/// </summary>
	/// <param name="visible"></param>
	private void _TentDoorEvent( bool visible ) {
		for( int i = 0; i < m_OpenDoorObject.Length ; i++ ) {
			m_OpenDoorObject[i].SetActive(visible);
		}
	}

	/// <summary>
	/// 現在広場から退場してよいか
	/// </summary>
	/// <returns></returns>
	public bool CanExitRoom() {
		// Grants at most one exit per interval. Example: with an interval of 1 and the last exit
		// at 10.0, a call at 10.5 returns false, while a call at 11.2 returns true and moves the
		// mark to 11.2.
		if ( m_ExitRoomInterval < Time.time - m_LastExitTime ) {
			m_LastExitTime = Time.time;
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// テントをタップ（妖術を除く）
	/// </summary>
	public void PlayTapAnimation()
	{
		// Skipped while any animation is playing or a lock request is open. When both tap clips
		// exist, both Play calls are made in order.
		if (!this.IsAnimating() && !this.IsLockingAnimation())
		{
			// 通常のタップアニメーション
			if( this.GetComponent<Animation>().GetClip( "DecopartsTap" ) != null ) {
				this.GetComponent<Animation>().Play("DecopartsTap");
			}

			// 角度によって異なるタップアニメーション
			if( this.GetComponent<Animation>().GetClip( "DecopartsTap2" ) != null ) {
				this.GetComponent<Animation>().Play("DecopartsTap2");
			}
		}
	}

	public virtual void PlayAnimation() {
		if (!this.IsAnimating() && !this.IsLockingAnimation())
		{
			// int Random.Range excludes its upper bound, so with 4 clips index runs from 0 to 2,
			// playing DecoHouse0 to DecoHouse2.
			int index = Random.Range(0, this.GetComponent<Animation>().GetClipCount() - 1);
			this.GetComponent<Animation>().Play("DecoHouse" + index );
		}
	}

	/// <summary>
	/// Does nothing here; derived classes can override it.
	/// </summary>
	public virtual void ToggleLightUp() {
	}

	public bool IsAnimating()
	{
		return this.GetComponent<Animation>().isPlaying;
	}
	
	private bool IsLockingAnimation()
	{
		return m_LockRequestCount > 0;
	}
}
