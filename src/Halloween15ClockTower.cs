/*
 * Runs a clock tower decoration that characters enter. IsUsable admits a nearby character by
 * raising m_EnteringCount and returning a RoutineParam of turned points and timings, and Finish
 * lowers the count again. The door follows a count of open requests, the light follows whether
 * anyone is inside, and a lock count holds back the tap and idle animations. Every fifth frame the
 * hands are set from the system clock. On the hour a bell sequence plays while a shadow sprite
 * crosses the window through the chained coroutines _Fade, _MoveWindowTip and _MoveWindowTipEnd.
 * Live instances are kept in a static list for random selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Halloween15時計塔
/// </summary>
public class Halloween15ClockTower : DecopartsManager
{
	//##============================================================================================================
	// 型宣言

	// 入室ルーチン
	public class RoutineParam
	{
		/// <summary>
		/// Filled once per admitted character in IsUsable: the three points have already gone
		/// through RevisionTurn, and the times and stay counts are copied from the inspector
		/// fields.
		/// </summary>
		public Vector3 entryPoint;
		public Vector3 thresholdPoint;
		public Vector3 stayPoint;
		public float thresholdPointReachTime;
		public float stayPointReachTime;
		public float stayAnimTime;
		public int minStayCount;
		public int maxStayCount;
	}
	
	// 時計
	[System.Serializable]
	private class Clock
	{
		public exSprite	minuteHand;		//長針
		public exSprite	hourHand;		//短針
	}
	
	//窓に現れるひとつひとつのTIPSの設定用属性クラス
	[System.Serializable]
	public class WindowTip
	{
		public GameObject 	go;					// 本体のゲームオブジェクト
		public exSprite		sprite;				// 本体のテクスチャ
		/// <summary>
		/// Added to the start and target points to build the middle control point of each Bezier2
		/// path, and the sum is then scaled by half of moveTime.
		/// </summary>
		public Vector3 		bezierOffset;		// 影の倍賃のずれ
		public Vector3 		startPoint;				// スタート時のポイント
		public Vector3 		endPoint;				// 終了時のポイント
		public Vector3		movePoint;			// 影を出現させる際の移動先
		/// <summary>
		/// Recomputed in _WindowTipsReset as movePoint with x negated, so an inspector value does
		/// not survive; used instead of movePoint while the object is turned.
		/// </summary>
		public Vector3		flipMovePosition;	// 振り向き後の移動先
		/// <summary>
		/// Recomputed the same way from endPoint with x negated.
		/// </summary>
		public Vector3		turnEndPoint;		// 振り向き後の終了位置
		public float 		moveTime;			// 移動にかかる時間
		/// <summary>
		/// Set at the start of _Fade and cleared only by _WindowTipsReset; CloseDoor reads it so it
		/// does not start a second fade on the same tip.
		/// </summary>
		public bool 		jump;				// 処理中は他のTIPSを使わないようにするフラグ
		public Vector2		baseScale;			// オブジェクト感の倍賃
		public Vector2		maxScale;			// オブジェクト感の最大の倍賃のサイズ
	}

	//##============================================================================================================
	// 制御用メンバ変数
	[SerializeField] public	Vector3				m_EntryPoint;				// 入り口のポイント
	/// <summary>
	/// Raised in IsUsable before a route is handed out and lowered in Finish, with no lower bound;
	/// Awake and DecoPartsMove set it to zero. IsBusy, IsAllBusy and the light all read it, so each
	/// admission needs exactly one Finish call.
	/// </summary>
	[SerializeField]			int					m_EnteringCount;			// 現在の入室予定人数
	[SerializeField]			GameObject			m_CloseDoorObject;			// 閉時の扉オブジェクト
	[SerializeField]			GameObject			m_OpenDoorObject;			// 開時の扉オブジェクト
	[SerializeField]			GameObject			m_LightObject;				// 照明(点灯中はTRUEにしておく)
	[SerializeField]			GameObject			m_WindowClose;				// 閉時の窓オブジェクト
	/// <summary>
	/// _VisibleWindow sets every element of this array to the opposite state of m_WindowClose.
	/// </summary>
	[SerializeField]			GameObject[]		m_WindowOpen;				// 開時の窓オブジェクト(ランダムで一つ出す)
	[SerializeField] public 	float				m_ThresholdPointReachTime=0.8f;	// 踊り場に到達するまでの時間
	[SerializeField] public 	Vector3				m_ThresholdPoint;			// キャラクターが踊り場に立ち止まる位置
	[SerializeField] public 	float				m_StayPointReachTime=0.8f;		// キャラクターが踊り場から移動を開始するまでの時間
	[SerializeField] public 	Vector3				m_StayPoint;				// キャラクターがオブジェクトを操作する位置
	[SerializeField] public	float				m_StayAnimTime=0.8f;			// 操作時のキャラクターのアニメーション時間
	[SerializeField] public 	float				m_ExitRoomInterval=1.0f;		// 時計塔から出るまでの間隔
	/// <summary>
	/// With the default of 4, a fifth character is refused by IsAllBusy until someone calls Finish.
	/// </summary>
	[SerializeField] public 	int					m_MaxEnteringCount=4;			// キャラクターが入室出来る最大の人数
	[SerializeField] public 	int					m_MinStayCount = 3;			// キャラクターの入室したときの最小数
	[SerializeField] public 	int					m_MaxStayCount = 5;			// キャラクターの入室したときの最大数
	[SerializeField] public 	CharacterState		changeState					// 入室時のステート
		= CharacterState.Decoparts_DecoHouse;			

	//##============================================================================================================
	// 動作用メンバ変数
	int						m_OpenDoorRequestCount;		// ドアを開く操作をしているキャラクターの数
	int						m_LockRequestCount;			// ロック操作をしているキャラクターの数
	/// <summary>
	/// Starts at zero, so CanExitRoom first approves an exit once Time.time exceeds
	/// m_ExitRoomInterval.
	/// </summary>
	float		 		 	m_LastExitTime;				// 最後に退室処理で動いた時間
	[SerializeField] Clock[]	clocks;				// 時計
	/// <summary>
	/// Starts at -1 so the first clock update can never be read as a rollover from minute 59 to
	/// minute 0.
	/// </summary>
	int beforeMinute=-1;				//1分前にはなんぷんだったか
	[SerializeField] float		timeSignalInterval;	// 何秒間隔でなるか
	[SerializeField] WindowTip[]						// 窓に現れる影
		windowTips;										// 窓に現れる影
	/// <summary>
	/// Divisor in the alpha and scale ramps of both window tip phases; a smaller value fades and
	/// grows the shadow faster.
	/// </summary>
	[SerializeField] float		windowTipAliveTime;	// 窓に現れる影がどれくらい動いているかの調整用
	[SerializeField] SoundManager.SE timeSignalSE;		// 時を告げる鐘の音
	[SerializeField] bool debugPumplinAnime;		// ぷろんぷろんのアニメテスト用

	/// <summary>
	/// Fixed tilts for the clock faces, built in Start and combined with each hand angle in
	/// _CalculateHandRotate.
	/// </summary>
	Quaternion eyeRotateLeft;		// 左目の回転値
	Quaternion eyeRotateRight;		// 右目の回転値

	[SerializeField]
	private bool m_EditTipPath;					// 入力した座標で動作を行うか

	//##============================================================================================================
	// 管理用のメンバ変数
	private static List<Halloween15ClockTower> decoHouses = new List<Halloween15ClockTower>();

	//##============================================================================================================
	// 取得用メソッド

	// 返還済みのポイントを返す
	public override Vector3[] GetEntryPoints()
	{
		// Uses the same RevisionTurn conversion that IsUsable applies for its distance check.
		return RevisionTurn (new Vector3[]{
			m_EntryPoint,
		});
	}

	// このハウスは使われているか
	public override bool IsBusy() { return m_EnteringCount > 0; }

	// このハウスは入り口全てが使われているか
	public override bool IsAllBusy() { return m_EnteringCount >= m_MaxEnteringCount; }

	// 指定の入り口が使われているか（ここではひとつの入り口だけの用意だけど）
	public override bool IsBusyByEntryPoint(int i) { return this.IsAllBusy(); }

	// アニメーション中か　多数利用している場合は IsAllBusy　と同じ処理
	public override bool IsPlayingAnimation() { return this.IsAllBusy(); }

	//##============================================================================================================
	// 機能メソッド

	public void Finish()
	{
		m_EnteringCount--;
	}

	/// <summary>
	/// Clears all occupants at once; because the count is zeroed first, ToggleLightUp switches the
	/// light off.
	/// </summary>
	public void DecoPartsMove()
	{
		m_EnteringCount = 0;
		this.ResetDoor();
		this.ToggleLightUp();
		this._WindowTipsReset ();
	}

	protected override void Awake()
	{
		base.Awake();

		// 参照登録
		this.m_EnteringCount = 0;
		// Removed again in OnDestroy, so GetRandomDecoHouse only sees live instances.
		Halloween15ClockTower.decoHouses.Add(this);

		// 窓に現れるチップの処理を初期化させる
		_WindowTipsReset ();
	}

	void OnDestroy()
	{
		Halloween15ClockTower.decoHouses.Remove(this);
	}

	// ランダムでデコハウスを選択する処理、使えるデコハウスがない場合は Null
	// NOTE: 利用可能なデコハウスを登録しておいてそこから選ぶ方がコストは低い
	public static Halloween15ClockTower GetRandomDecoHouse()
	{
		if (Halloween15ClockTower.decoHouses.Count == 0) { return null; }

		// A destroyed Unity object compares equal to null, so stale entries are filtered out along
		// with houses that are not placed or are full.
		Halloween15ClockTower[] houses =
			Halloween15ClockTower
				.decoHouses	  		// 全てのデコハウスインスタンスを配列で取得
				.Where	(house => 	// 絞り込み
					house != null 	// データがあって
						&& house.objManager != null // データにはオブジェクト情報があって
						&& house.objManager.IsFixed() // 設置確定していて
						&& !house.IsAllBusy() // 使用中ではない
				).ToArray ()
				;

		if (houses.Length <= 0) 
		{
			return null;
		}

		// The integer overload of Random.Range excludes its maximum, so any index from 0 to
		// Length-1 can be picked.
		return houses[UnityEngine.Random.Range (0, houses.Length)];
	}

	// 使われているか
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// 最大人数まで入室しているかをここでチェック
		if (this.IsAllBusy ()) 
		{
			return null;
		}
		
		// この近くにいるか
		Vector3 pos = chara.transform.localPosition - this.transform.localPosition;
		Vector3 entryPoint = RevisionTurn (this.m_EntryPoint);

		// 予定最大人数まで入室覚悟を出来る
		for(int i = 0; i < this.m_MaxEnteringCount; i++)
		{
			// 大手入り口から近くなければ無視
			if((entryPoint - pos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				// Squared lengths are compared, so no square root is needed. The loop body returns
				// on its first pass either way, so one call admits at most one character.
				return null;
			}
			
			// 入室予定で事前に入室人数を加算
			m_EnteringCount ++;

			// Paramの作成
			RoutineParam	param = new RoutineParam ();

			// 入り口計算
			param.entryPoint = RevisionTurn(this.m_EntryPoint);
			// 踊り場計算
			param.thresholdPoint = RevisionTurn(this.m_ThresholdPoint);
			// 停止位置計算
			param.stayPoint = RevisionTurn(this.m_StayPoint);
			// アニメーション時間計算
			param.stayAnimTime = this.m_StayAnimTime;
			// 最小操作回数
			param.minStayCount = this.m_MinStayCount;
			// 最大操作回数
			param.maxStayCount = this.m_MaxStayCount;
			// 踊り場到達時間
			param.thresholdPointReachTime = this.m_ThresholdPointReachTime;
			// The count was already raised above, so IsAllBusy counts this character while it is
			// still walking to the tower.
			param.stayPointReachTime = this.m_StayPointReachTime;

			return CreateParam (changeState, param);
		}

		return null;
	}
	
	// 各種操作の封印解除処理をおこなう
	public void RequestLockAnimation(bool isLock)
	{
		// While this count is above zero, PlayTapAnimation and PlayAnimation do nothing, so every
		// true call needs a later false call.
		if (isLock) 
		{
			m_LockRequestCount ++;
		}
		else
		{
			m_LockRequestCount --;
		}
	}

	// 扉を開く
	public void OpenDoor()
	{
		this.m_CloseDoorObject.SetActive (false);
		this.m_OpenDoorObject.SetActive (true);
		// Counting each opener keeps a single CloseDoor from hiding the open door while others
		// still use it.
		this.m_OpenDoorRequestCount++;
	}

	// 扉を閉じる
	public void CloseDoor(bool reverse = true)
	{
		this.m_OpenDoorRequestCount--;
		if (this.m_OpenDoorRequestCount == 0) 
		{
			this.m_CloseDoorObject.SetActive (true);
			this.m_OpenDoorObject.SetActive (false);
		}
		
		// With reverse false, the open window is shown and the second shadow tip (index 1) starts
		// unless it is already running; this needs at least two windowTips.
		if( !reverse )
		{
			this._VisibleWindow( false );
			if( !this.windowTips[ 1 ].jump )StartCoroutine( this._Fade( this.windowTips[ 1 ] ) );
		}

		ToggleLightUp();
	}
	
	// 扉のリセット
	public void ResetDoor()
	{
		// Forces the count to zero instead of counting down.
		this.m_OpenDoorRequestCount = 0;
		this.m_CloseDoorObject.SetActive (true);
		this.m_OpenDoorObject.SetActive (false);
		this._VisibleWindow (true);
		_WindowTipsReset ();
	}

	public virtual void ToggleLightUp()
	{
		if (this.m_LightObject != null) 
		{
			this.m_LightObject.SetActive (this.IsBusy ());
		}
	}

	// 退室処理
	public bool CanExitRoom()
	{
		// 指定の時間以内なら扉を開く処理を行わない
		if (Time.time - m_LastExitTime > m_ExitRoomInterval) 
		{
			// With the default interval of 1.0 and a last exit at 10.0, a call at 10.5 returns
			// false, and a call at 11.2 returns true and stores 11.2.
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}
	
	// タップアニメーション再生
	public void PlayTapAnimation() 
	{
		if (!IsAnimating () && !IsLockingAnimation ()) 
		{
			if (GetComponent<Animation> ().GetClip ("DecopartsTap") != null) 
			{
				GetComponent<Animation> ().Play ("DecopartsTap");
			}
			// Animation.Play in its default mode stops other clips in the same layer, so when both
			// clips exist the second one replaces the first.
			if (GetComponent<Animation> ().GetClip ("DecopartsTap2") != null) 
			{
				GetComponent<Animation> ().Play ("DecopartsTap2");
			}
		}
	}
	
	// アニメーション再生
	public virtual void PlayAnimation() 
	{
		if (!IsAnimating () && !IsLockingAnimation ()) 
		{
			// The integer Random.Range excludes its maximum and the count is reduced by one, so
			// with 4 clips the name is DecoHouse0, DecoHouse1 or DecoHouse2.
			int	randomValue = UnityEngine.Random.Range (0, this.GetComponent<Animation> ().GetClipCount () - 1);
			
			GetComponent<Animation> ().Play("DecoHouse" + randomValue);
		}
	}

	// アニメーションする処理中かどうか、レコードのループから処理を判断するために利用する
	public bool IsAnimating() { return this.GetComponent<Animation> ().isPlaying; }
	bool IsLockingAnimation() { return this.m_LockRequestCount > 0; }
	
	// 窓の表示非表示
	void _VisibleWindow( bool visible = true )
	{
		if ( this.m_WindowClose != null && this.m_WindowOpen != null ) 
		{
			this.m_WindowClose.SetActive( visible );
			for( int i = 0; i < this.m_WindowOpen.Length; i++ )
			{
				this.m_WindowOpen[ i ].SetActive(!visible);
			}
		}
	}

	// 窓に現れるチップの処理を初期化させる
	void _WindowTipsReset()
	{
		// Resets every tip, including one still animating, and derives its mirrored targets for
		// the turned case.
		for(int i = 0; i < this.windowTips.Length; i++)
		{
			// チップの色表示をOFF
			this.windowTips[i].sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			// 振り向き位置を求める
			Vector3 temp = windowTips[ i ].endPoint;
			// Mirrors across x: an endPoint of (0.3, 0.1, 0) gives a turnEndPoint of (-0.3, 0.1,
			// 0).
			temp.x = temp.x * -1;
			this.windowTips[ i ].turnEndPoint = temp;
			// 開始位置を求める
			temp = this.windowTips[ i ].movePoint;
			temp.x = temp.x * -1;
			this.windowTips[ i ].flipMovePosition = temp;
			// 開始位置に戻る
			this.windowTips[i].go.transform.localPosition = windowTips[ i ].startPoint;
			// ゲームオジェクト非表示
			this.windowTips[i].go.SetActive( false );
			// 処理中フラグをOFF
			this.windowTips[ i ].jump = false;
			// OFF していたスケールを戻す
			this.windowTips[ i ].sprite.scale = windowTips[ i ].baseScale;
		}
	}

	// 窓に影を出現させる
	IEnumerator _Fade(WindowTip tips)
	{
		tips.jump = true;
		
		// 各種座標移動処理
		Vector2 _scale = tips.baseScale;
		if( this.IsTurned() )
		{
			_scale.x = _scale.x * -1;
		}
		tips.sprite.scale = _scale;

		// 移動処理
		var time = tips.moveTime / 2;
		// The first phase lasts half of moveTime, so with a moveTime of 2 the shadow reaches its
		// move target after about one second.
		var t = 0.0f;
		var jCurves = tips.bezierOffset;
		Vector3 toPosition = this.IsTurned()? tips.flipMovePosition : tips.movePoint ; 
		// Start (0,0,0), target (1,0,0), offset (0,1,0) and a moveTime of 2 give a control point
		// of (1,1,0).
		var bezier = new Bezier2 (
			tips.startPoint,
			(tips.startPoint + toPosition + jCurves) * (tips.moveTime / 2),
			toPosition
		);
		
		// 時間切れになるまで処理を回す
		while(t < time)
		{
			// ゲームオジェクトを有効化
			if(!tips.go.activeSelf) tips.go.SetActive(true);

			// 移動割合を計算
			var ratio = Mathf.Clamp01 (t / time);
			
			// サイズ拡縮を計算
			tips.sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f + Mathf.Clamp01 (t / windowTipAliveTime * 1.4f));
			if( !this.IsTurned() )
			{
				// Each frame adds Clamp01(t / windowTipAliveTime) / 5000 to both axes, so the
				// shadow grows by at most 0.0002 per frame. Alpha is assigned twice in this loop,
				// and the later value (1.5 minus that ratio) is the one left at the end of the
				// frame.
				tips.sprite.scale = new Vector2( 
				    Mathf.Clamp(tips.sprite.scale.x, tips.sprite.scale.x + Mathf.Clamp01 (t / windowTipAliveTime) / 5000.0f,tips.maxScale.x),
				    Mathf.Clamp(tips.sprite.scale.y, tips.sprite.scale.y + Mathf.Clamp01 (t / windowTipAliveTime) / 5000.0f,tips.maxScale.y)
				);
			}
			else
			{
				tips.sprite.scale = new Vector2( 
				    Mathf.Clamp(-tips.sprite.scale.x, -tips.sprite.scale.x + -Mathf.Clamp01 (t / windowTipAliveTime) / 5000.0f,-tips.maxScale.x),
				    Mathf.Clamp(tips.sprite.scale.y, tips.sprite.scale.y + Mathf.Clamp01 (t / windowTipAliveTime) / 5000.0f,tips.maxScale.y)
				);
			}

			// ゲームオジェクトを移動
			tips.go.transform.localPosition = bezier.GetPointAtTime (ratio);
			// 透明処理を計算
			tips.sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.5f - Mathf.Clamp01(t / windowTipAliveTime));

			// The position is pinned after the loop because t rarely lands exactly on time.
			t += Time.deltaTime;
			yield return null;
		}
		
		// 座標を固定
		tips.go.transform.localPosition = toPosition;
		
		// The coroutine waits one frame, then does not end until the second phase has finished.
		yield return null;
		// 定位置への移動処理へ
		yield return StartCoroutine (_MoveWindowTip(tips));
	}

	// ゲームオジェクトを定位置に移動させる
	IEnumerator _MoveWindowTip(WindowTip tips)
	{
		// ゲームオジェクトを有効化
		tips.go.SetActive(true);
		yield return null;
		// 各種座標移動処理
		var jCurves = tips.bezierOffset;
		// The second phase runs from the move target to the end point, using the mirrored pair
		// when turned; its control point is still built from startPoint.
		Vector3 toPosition = this.IsTurned()? tips.turnEndPoint : tips.endPoint; 
		Vector3 fromPosition = this.IsTurned()? tips.flipMovePosition : tips.movePoint;
		var bezier = new Bezier2 (
			fromPosition,
			(tips.startPoint + toPosition + jCurves) * (tips.moveTime / 2),
			toPosition
		);
		
		// 時間切れになるまで処理を回す
		var time = tips.moveTime;
		var t = 0.0f;
		// This phase lasts the full moveTime while alpha falls from 1 by t / windowTipAliveTime.
		while(t < time)
		{
			// 移動割合を計算
			var ratio = Mathf.Clamp01 (t / time);

			// ゲームオジェクトを移動
			tips.go.transform.localPosition = bezier.GetPointAtTime (ratio);
			// 透明処理を計算
			tips.sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - Mathf.Clamp01(t / windowTipAliveTime));

			t += Time.deltaTime;
			yield return null;
		}
		
		// 座標を固定
		tips.go.transform.localPosition = toPosition;
	
		// 通常の状態を表示
		this._VisibleWindow( true );
		
		yield return null;
		// チップの状態を初期化する
		yield return StartCoroutine (_MoveWindowTipEnd());
	}
	IEnumerator _MoveWindowTipEnd()
	{
		// Resets every tip, which also clears jump so CloseDoor can start tip 1 again.
		this._WindowTipsReset ();
		yield return null;
	}

	// 時計が動くためにいくつか代入しておく、初期値は回転を見てから決める
	void Start()
	{
		// 左目も右目もX軸に30度回転し、Y軸に左右それぞれ45度回転させる
		eyeRotateLeft = Quaternion.Euler(30f,0f,0f) * Quaternion.Euler(0f,-45f,0f);
		eyeRotateRight= Quaternion.Euler(30f,0f,0f) * Quaternion.Euler(0f,45f,0f);
	}
	
	Quaternion _CalculateHandRotate(float angle,bool left)
	{
		// Quaternion products apply right to left, so the hand turns about local Z first and then
		// takes the face's fixed tilt.
		return  (left?eyeRotateLeft:eyeRotateRight)*Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
	}
	
	/// 時計の回転値を調整する
	/// hAngle: 短針の角度
	/// mAngle: 長針の角度
	void _UpdateClock(float hAngle, float mAngle, Clock clock)
	{
		// A face whose holder sits at negative x uses the left tilt.
		bool left = clock.hourHand.transform.parent.localPosition.x < 0;
		// Zeroing the positions makes each hand pivot on its holder's origin.
		clock.hourHand.transform.localPosition = Vector3.zero;
		clock.minuteHand.transform.localPosition = Vector3.zero;
		clock.hourHand.transform.localRotation = _CalculateHandRotate(-hAngle,left);
		clock.minuteHand.transform.localRotation = _CalculateHandRotate(-mAngle,left);
	}
	
	IEnumerator _PlaySE(int count){
		_VisibleWindow(false);
		// Starts the first shadow tip without checking its jump flag.
		StartCoroutine( this._Fade( this.windowTips[ 0 ] ) );
		// At hour 0 or 12 the caller passes 0, which becomes twelve strikes; at 15:00 it passes 15
		// % 12 = 3.
		if (count == 0) count = 12;
		for (int i = 0; i < count; i++) {
			EL_Singleton<SoundManager>.GetInstance().Play(timeSignalSE,0.8f,Time.frameCount);
			yield return new WaitForSeconds(timeSignalInterval);
		}
	}

	/// 時計の最新の情報に更新する
	void _UpdateClock()
	{
		// 現在時刻を代入する
		DateTime dateTime = DateTime.Now;

		var time = dateTime.Hour;
		var minute = dateTime.Minute;
		var second = dateTime.Second;

		// 分が1進むごとに、短針は0.5度進む
		// 分が1進むごとに、長針は6度進み、秒が1進むごとに0.1度進む
		float vAngle = (time * 60 + minute)/2;    // 90分 * 0.5度(1分 ) = 45度
		// The hour angle uses integer division before conversion, so it moves one whole degree
		// every two minutes: 15:31 gives (900 + 31) / 2 = 465, a full turn plus 105. For 55
		// minutes 30 seconds the minute angle is 330 + 3 = 333.
		float vAngle2 = minute * 6 + (second/ 10f);			   // 55分 ×   6度(1分 ) = 330度 

		// 正時になったら鐘を鳴らす
		if (beforeMinute == 59 && minute == 0) {
			//鐘の音を鳴らす
			StartCoroutine (_PlaySE (time%12));
		}
		//前の値を保存する
		beforeMinute = minute;


		// 長針と短針の時計を更新
		foreach (var e in clocks) {
			_UpdateClock (vAngle, vAngle2, e);
		}
	}
	
	protected override void Update()
	{
		base.Update ();

		// 5フレームに一度更新する
		if (Time.frameCount % 5 == 0) 
		{
			// The hour bell fires only when one of these updates saw minute 59 and the next sees
			// minute 0.
			_UpdateClock();
		}
	}
}
