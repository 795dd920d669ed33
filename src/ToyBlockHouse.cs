/*
 * Runs a decoration house that characters can walk into. IsUsable gives a nearby character a free
 * entry slot, marks it in the used bit mask and packs that slot's points and timings into a
 * RoutineParam for the character's state; Finish clears the bit again. The door and light methods
 * follow that occupancy. OpenDoor and CloseDoor keep a request count so the closed-door object
 * returns only after the last close, and ShowLight, HideRight and Finish start fade coroutines on
 * sprite lists according to IsBusy. A static list of live houses lets GetRandomDecoHouse pick one
 * that is placed and has a free slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ToyBlockHouse : DecopartsManager
{
	/// <summary>
	/// Per-slot arrays: index i of m_EntryPoint, m_ThresholdPoint, m_MiddlePoint, m_StayPoint,
	/// m_ActionType and both reach-time arrays describes one slot. IsUsable reads all of them at
	/// the same index, so each must be at least as long as m_EntryPoint.
	/// </summary>
	[SerializeField] protected Vector3[] m_EntryPoint = null ;
	[SerializeField] protected Vector3[] m_ThresholdPoint = null ;
	[SerializeField] protected Vector3[] m_MiddlePoint = null ;
	[SerializeField] protected Vector3[] m_StayPoint = null ;
	[SerializeField] protected GameObject m_CloseDoorObject = null;
	[SerializeField] protected GameObject[] m_OpenDoorObject = null;
	[SerializeField] protected ActionType[] m_ActionType = null ;
	[SerializeField] public float reverseOffset;
	[SerializeField] public float[] m_ThresholdPointReachTime = null;
	[SerializeField] public float[] m_StayPointReachTime = null;

	/// <summary>
	/// These values are copied unchanged into every RoutineParam, so all slots share the same stay
	/// animation time and stay-count range.
	/// </summary>
	public float m_StayAnimTime = 0.8f ;
	public int m_MinStayCount = 3 ;
	public int m_MaxStayCount = 5 ;
	public float m_ExitRoomInterval = 1f ; // 出る時間
	[SerializeField] public CharacterState changeState
		= CharacterState.Decoparts_ToyBlockHouse ;

	/// <summary>
	/// Chosen per slot through m_ActionType and passed on as RoutineParam.actionType.
	/// </summary>
	public enum              ActionType
	{
		SIT          , // 静かに座る
		SITHALF      , // 静かにしゃがみ込む
		SLEEP        , // 寝る
		CIRCUS_SIT_HALF , // テントで◎
		CRAWL          , // テントで○
	}

	/// <summary>
	/// Per-character data built by IsUsable. Its points are already turned by RevisionTurn, and
	/// useFlag holds the bit 1 &lt;&lt; index that the caller hands back to Finish.
	/// </summary>
	public class                    RoutineParam
	{
		public Vector3  entryPoint      ;
		public Vector3  thresholdPoint  ; // 外
		public Vector3  stayPoint       ; // 中
		public Vector3  middlePoint      ; // 入る時に経由する場所
		public ActionType actionType    ;
		public float thresholdPointReachTime ; // thresholdPoint 到達時間
		public float stayPointReachTime ; // stayPoint 到達時間
		public float stayAnimTime       ;
		public int  minStayCount        ; // 最小滞在回数
		public int  maxStayCount        ; // 最大滞在回数
		public int  index               ; 
		public int  useFlag             ; // 使用中mask
	}

	/// <summary>
	/// Registry of every awake house, filled in Awake, emptied in OnDestroy and read by
	/// GetRandomDecoHouse.
	/// </summary>
	private static  List<ToyBlockHouse>
                                    decoHouses = new List<ToyBlockHouse>() ;

	public  override  Vector3[] GetEntryPoints() { return RevisionTurn( m_EntryPoint ) ; }

	public  override  bool IsBusy()
	{
		return used != 0 ;
	}

	public  override  bool IsAllBusy()
	{
		// With simultaneous use off, a single user makes the house full. With it on, full means
		// every entry bit is set; for example, 3 entry points need used == (1 << 3) - 1 == 7.
		return !simultaneousUse && used != 0 ||
		        simultaneousUse && used == (1 << m_EntryPoint.Length)-1 ;
	}

	public  override  bool IsPlayingAnimation()
	{
		return !simultaneousUse ? IsBusy() : IsAllBusy() ;
	}

	public  override  bool IsBusyByEntryPoint( int  entryPointIndex )
	{
		// In shared mode only this slot's bit is checked; otherwise any occupant blocks every
		// entry point.
		if( simultaneousUse )
			return (1 << entryPointIndex & used) != 0 ;
		else
			return used != 0 ;
	}

	/// <summary>
	/// Raised and lowered by RequestLockAnimation; while it is above zero, PlayTapAnimation and
	/// PlayAnimation do nothing.
	/// </summary>
	private         int m_LockRequestCount = 0 ;
	/// <summary>
	/// Counts OpenDoor calls that found door objects. CloseDoor restores the closed door only when
	/// this returns to zero, and _ShowLight leaves the light children alone while it is non-zero.
	/// </summary>
	private         int m_OpenDoorRequestCount = 0 ;

	/// <summary>
	/// Time.time of the last granted exit, read and updated by CanExitRoom.
	/// </summary>
	private float m_LastExitTime = 0f;

	[SerializeField]
	private         bool simultaneousUse ;   // 複数人利用を許可する

	/// <summary>
	/// Bit mask of occupied slots: bit i set means entry point i is taken.
	/// </summary>
	private         int used ;


	/// <summary>
	/// Set by ShowLight when the light sprites fade in for occupants, so that fade starts once per
	/// occupancy; cleared by Finish once the house is empty and by ResetDoor.
	/// </summary>
	private	bool illuminateLightFirst	= false;

	[SerializeField]
	private         GameObject m_LightList = null ;

	[SerializeField]
	private         exSprite[] m_IlluminateLightLists = null ;

	[SerializeField]
	private         exSprite[] m_IlluminateDoorLists = null ;

	[SerializeField]
	private         Animation[] m_IlluminateAnimationLists = null ;

	[SerializeField]
	private         float illuminateFadeTime = 2f ;

	[SerializeField]
	private			SoundManager.SE	m_BellSE ;

	public  void Finish( int  pIndex )
	{
		// pIndex is cleared as a mask, so callers pass RoutineParam.useFlag, not the index; for
		// example, useFlag 4 clears slot 2 only.
		used &= ~pIndex ;

		//消灯
		if( !IsBusy() ){
			// 照明 
			if( m_IlluminateLightLists != null 
			    && m_IlluminateLightLists.Length > 0 )
			{
				// Runs only when nobody remains, so IsBusy() is false here and the coroutine makes
				// the light sprites transparent and disables them.
				StartCoroutine( _IlluminateLightsUp( IsBusy(), illuminateFadeTime ) );
				// 綺麗になる奴使用後の一度目だけ
				if( illuminateLightFirst ){
					illuminateLightFirst = false;
				}
			}
		}

		// 中で使っているかどうか
		if( !IsBusy() ){
			if( m_IlluminateDoorLists != null 
			    && m_IlluminateDoorLists.Length > 0 )
			{
				// The door sprites are hidden the same way once the last occupant has left.
				StartCoroutine( _IlluminateDoorLightsUp( IsBusy(), illuminateFadeTime ) );
			}
		}
	}

	protected override void Awake()
	{
		base.Awake() ;

		// Registers the house for GetRandomDecoHouse; OnDestroy removes it again.
		decoHouses.Add( this ) ;

		used = 0 ;
	}

	void OnDestroy()
	{
		decoHouses.Remove( this ) ;
	}

	static public ToyBlockHouse GetRandomDecoHouse()
	{
		if( decoHouses.Count == 0 )
			return null ;
		// Keeps only houses that still exist, have an objManager reporting IsFixed, and still have
		// a free slot.
		ToyBlockHouse[] activeDecoHouses = decoHouses.Where( house
		                                                     => { return house != null
		                                                                 && house.objManager != null 
		                                                                 && house.objManager.IsFixed()
		                                                                 && !house.IsAllBusy() ; }
		                                                   )
		                                            .ToArray() ;
		if( activeDecoHouses.Length <= 0 )
			return  null ;

		// Integer Random.Range excludes its upper bound, so each filtered house has an equal
		// chance of being picked.
		return activeDecoHouses[ UnityEngine.Random.Range( 0, activeDecoHouses.Length ) ] ;
	}

	protected override  DecopartsManager.Param IsUsable( Character chara )
	{
		if( IsAllBusy() )
			return  null ;

		// The character's offset from the house is compared with each turned entry point, and a
		// slot qualifies only within the base ENTRY_DISTANCE_LIMIT_SQR squared distance.
		Vector3     localOff = chara.transform.localPosition - transform.localPosition ;
		for( int i = 0 ; i < m_EntryPoint.Length ; ++ i )
		{
			Vector3     entryPoint = RevisionTurn( m_EntryPoint[ i ] ) ;
			int         useFlag    = 1 << i ;

			if( (useFlag & used) != 0 )
				continue ;

			if( (entryPoint - localOff ).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR )
				continue ;

			// The slot is claimed before the param is built, so the first free in-range entry
			// point wins and later callers see it as taken.
			used |= useFlag ;

			ToyBlockHouse.RoutineParam
			            param = new ToyBlockHouse.RoutineParam() ;

			param.entryPoint      = RevisionTurn( m_EntryPoint[ i ] ) ;
			param.thresholdPoint  = RevisionTurn( m_ThresholdPoint[ i ] ) ;
			param.stayPoint       = RevisionTurn( m_StayPoint[ i ] ) ;
			param.middlePoint     = RevisionTurn( m_MiddlePoint[ i ] ) ;
			param.actionType      = m_ActionType[ i ] ;
			param.stayAnimTime    = m_StayAnimTime ;
			param.minStayCount    = m_MinStayCount ;
			param.maxStayCount    = m_MaxStayCount ;
			param.index           = i ;
			param.useFlag         = useFlag ;
			param.thresholdPointReachTime = m_ThresholdPointReachTime[ i ] ;
			param.stayPointReachTime = m_StayPointReachTime[ i ] ;
			return CreateParam( changeState, param ) ;
		}
		
		// Reached when every free slot is too far from the character.
		return null ;
	}

	public override void TapAction()
	{
		base.TapAction();

		// 対応する照明用アニメーション
		if( m_IlluminateAnimationLists != null 
		    && m_IlluminateAnimationLists.Length > 0 )
		{
			// Only Animations that are not already playing are started, so repeated taps do not
			// restart one mid-play.
			for( int i = 0; i < m_IlluminateAnimationLists.Length; ++i ){
				if( !m_IlluminateAnimationLists[i].isPlaying ){
					if( IsTurned() ){
						// When the house is turned, the clip named after the default clip plus
						// "__turn" is played instead.
						string animationName = m_IlluminateAnimationLists[i].clip.name +"__turn";
						m_IlluminateAnimationLists[i].Play( animationName ) ;
						// The bell handling runs once for each animation started.
						_TapSeAction();
					}else {
						m_IlluminateAnimationLists[i].Play() ;
						_TapSeAction();
					}
				}
			}
		}
	}

	private void _TapSeAction()
	{
		if( m_BellSE != SoundManager.SE.NONE 
		    && gameObject.name.ToString() == "XMAS2015CHURCH" )
		{
			// 2015クリスマスハウス演出連打対処
			EL_Singleton<SoundManager>.GetInstance().StopSE( m_BellSE );
			// The bell is stopped just before it is played, so each tap starts it afresh.
			EL_Singleton<SoundManager>.GetInstance().Play( m_BellSE, -1 );
		}
	}

	/// <summary>
	/// 外部操作での演出ロックのリクエスト
	/// </summary>
	/// <param name="isLock">演出ロック要請("true") or 演出ロック解除要請("false")</param>
	public void RequestLockAnimation( bool isLock )
	{
		// The count has no floor: an unlock without an earlier lock takes it below zero, and the
		// next lock then still leaves animations unlocked.
		if( isLock ){
			++m_LockRequestCount ;
		}else{
			--m_LockRequestCount ;
		}
	}

	//テントのドアを開く
	public void OpenDoor() {
		// The count rises only when door objects exist, but CloseDoor always lowers it.
		if( m_CloseDoorObject != null
		    && m_OpenDoorObject.Length > 0 ){
			m_CloseDoorObject.SetActive( false ) ;
			_TentDoorEvent( true ) ;
			m_OpenDoorRequestCount++;
		}

		// Opening switches off the light children and door sprites, and also the light sprites
		// when nobody is inside.
		HideRight();
	}

	//ドアを閉める
	public void CloseDoor() {
		m_OpenDoorRequestCount--;
		// Only the close that brings the count to zero shows the closed door and hides the
		// open-door objects; for example, two opens followed by one close leave the door open.
		if (m_OpenDoorRequestCount == 0 
		    && m_CloseDoorObject != null
		    && m_OpenDoorObject.Length > 0) {
			m_CloseDoorObject.SetActive( true ) ;
			_TentDoorEvent( false ) ;
		}

		// ShowLight runs on every close, even while other open requests are still outstanding.
		ShowLight();
	}

	//ドアのリセット
	public void ResetDoor() {
		if ( m_CloseDoorObject != null
		     && m_OpenDoorObject.Length > 0) {
			m_CloseDoorObject.SetActive( true ) ;
			// Unlike CloseDoor, this forces the count back to zero.
			m_OpenDoorRequestCount = 0;
			_TentDoorEvent( false ) ;
		}

		// 照明プレハブあり
		if( m_LightList != null ) {
			System.Collections.IEnumerator lightupCoroutine = _ShowLight();
			StopCoroutine( lightupCoroutine );
			// The light children are switched off directly here.
			HideRight();
		}

		// Clearing the flag lets the next ShowLight fade the light sprites in again. Both sprite
		// lists are then faded out.
		illuminateLightFirst	= false;
		if(m_IlluminateLightLists != null && m_IlluminateLightLists.Length > 0)
		{
			StartCoroutine( _IlluminateLightsUp( false, illuminateFadeTime ) );
		}
		// 照明差分あり(窓)
		if(m_IlluminateDoorLists != null && m_IlluminateDoorLists.Length > 0)
		{
			StartCoroutine( _IlluminateDoorLightsUp( false, illuminateFadeTime ) );
		}
	}

	public void ShowLight(){
		if( m_LightList != null ) {
			// _ShowLight loops only while IsBusy is true, so starting it with no occupant just
			// switches the children off.
			StartCoroutine( _ShowLight() );
		}
		// The fade-in starts once per occupancy; IsBusy() is true inside this block, so the
		// sprites brighten.
		if(IsBusy() && !illuminateLightFirst){
			// 照明 綺麗になる奴使用す(使用しているかどうか(他人も含む))
			illuminateLightFirst	= true;
			if(m_IlluminateLightLists != null && m_IlluminateLightLists.Length > 0)
			{
				StartCoroutine( _IlluminateLightsUp( IsBusy(), illuminateFadeTime ) );
			}
		}

		if(m_IlluminateDoorLists != null && m_IlluminateDoorLists.Length > 0)
		{
			// Door sprites fade in when the house is occupied and are hidden otherwise.
			StartCoroutine( _IlluminateDoorLightsUp( IsBusy(), illuminateFadeTime ) );
		}
	}

	public void HideRight(){
		if( m_LightList != null) {
			// Each light child is deactivated at once.
			for (int i = 0; i < m_LightList.transform.childCount; i++) {
				m_LightList.transform.GetChild(i).gameObject.SetActive( false );
			}
		}

		// 照明 綺麗になる奴戻す
		if(!IsBusy() && m_IlluminateLightLists != null && m_IlluminateLightLists.Length > 0)
		{
			StartCoroutine( _IlluminateLightsUp( false, illuminateFadeTime ) );
		}

		// 中で使っているかどうか
		if(m_IlluminateDoorLists != null && m_IlluminateDoorLists.Length > 0)
		{
			StartCoroutine( _IlluminateDoorLightsUp( false, illuminateFadeTime ) );
		}
	}

	/// <summary>
	/// 光ビームをつける
	/// </summary>
	private IEnumerator _IlluminateLightsUp( bool lightUp, float time ){
		// Alpha rises with elapsed time: with time 2, after 1 second the colour is white at 0.5
		// alpha. The loop ends once elapsed time reaches time, so the last frame sets alpha just
		// under 1. When lightUp is false, every frame writes a transparent colour and disables the
		// sprites.
		float t = time;
		float _t = 0;
		while (_t < t) {
			for( int i = 0; i < m_IlluminateLightLists.Length; ++i ){
				// 光トグル
				if( lightUp ){
					m_IlluminateLightLists[i].color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, _t / t);
					m_IlluminateLightLists[i].enabled = lightUp;
				}else{
					// 透明
					m_IlluminateLightLists[i].color = new Color(1f, 1f, 1f, 0f);
					m_IlluminateLightLists[i].enabled = lightUp;
				}
			}

			// Waiting a frame before adding Time.deltaTime keeps the first frame at alpha 0.
			yield return null;

			_t += Time.deltaTime;
		}
		yield return null;
	}

	/// <summary>
	/// Applies the same fade as _IlluminateLightsUp to the door sprite list.
	/// </summary>
	private IEnumerator _IlluminateDoorLightsUp( bool lightUp, float time ){
		float t = time;
		float _t = 0;
		while (_t < t) {
			for ( int i = 0; i < m_IlluminateDoorLists.Length; ++i ) {
				// 光トグル
				if (lightUp) {
					m_IlluminateDoorLists[i].color = Color.Lerp (new Color (1f, 1f, 1f, 0f), Color.white, _t / t);
					m_IlluminateDoorLists[i].enabled = lightUp;
				} else {
					// 透明
					m_IlluminateDoorLists[i].color = new Color (1f, 1f, 1f, 0f);
					m_IlluminateDoorLists[i].enabled = lightUp;
				}
			}

			yield return null;
			_t += Time.deltaTime;
		}
		yield return null;
	}

	private IEnumerator _ShowLight() {
		// The flicker interval is drawn once per run, between 1 and 5 seconds.
		float seconds = Random.Range( 1f, 5f ) ;

		while ( IsBusy() ) {
			// Random.Range(0, 100) yields 0 to 99, so values 51 to 99 (49 of 100) make the
			// children visible. All children share one result per step.
			bool visible = IsBusy() && Random.Range(0, 100) > 50;
			for (int i = 0; i < m_LightList.transform.childCount; i++) {
				// While any door open request is active, the children keep their current state.
				if (m_OpenDoorRequestCount == 0) {
					m_LightList.transform.GetChild(i).gameObject.SetActive( visible );
				}
			}

			yield return new WaitForSeconds(seconds);
		}

		// After the last occupant leaves, the children are switched off one per frame.
		for (int i = 0; i < m_LightList.transform.childCount; i++) {
			m_LightList.transform.GetChild(i).gameObject.SetActive( false );
			yield return null;
		}

		yield return null;
	}

	//tentのドアイベントの実行
	private void _TentDoorEvent(bool visible) {

		for (int i = 0; i < m_OpenDoorObject.Length; i++ ) {
			m_OpenDoorObject[i].SetActive( visible );
		}
	}
    
    /// <summary>
    /// 現在ドアを出れる状態か
    /// </summary>
    public bool CanExitRoom()
    {
        // Grants an exit at most once per m_ExitRoomInterval and restarts the wait on success. For
        // example, with interval 1 and the last exit at 10.0, a call at 10.5 returns false and one
        // at 11.2 returns true.
        if (Time.time - m_LastExitTime > m_ExitRoomInterval)
	    {
            m_LastExitTime = Time.time;
            return true;
	    }

        return false;
    }

	/// <summary>
	/// タップ時のアニメーションを再生.
	/// </summary>
	public void PlayTapAnimation()
	{
		if(IsAnimating() == false && IsLockingAnimation() == false){
			// Animation.Play stops other clips on the same layer by default, so when both tap
			// clips exist, DecopartsTap2 is the one left playing.
			if(GetComponent<Animation>().GetClip("DecopartsTap") != null)
				GetComponent<Animation>().Play("DecopartsTap");
			
			if(GetComponent<Animation>().GetClip("DecopartsTap2") != null)
				GetComponent<Animation>().Play("DecopartsTap2");
		}
	}

	/// <summary>
	/// アニメーション再生.
	/// </summary>
	public virtual void PlayAnimation(){
		if(IsAnimating() == false && IsLockingAnimation() == false){
			// Integer Random.Range excludes its upper bound, so with 4 clips nmid is 0, 1 or 2 and
			// one of DecoHouse0 to DecoHouse2 is played.
			int nmid = UnityEngine.Random.Range(0, GetComponent<Animation>().GetClipCount() - 1);
			GetComponent<Animation>().Play("DecoHouse" + nmid);
		}
	}

	public virtual void ToggleLightUp(){

	}

	/// <summary>
	/// アニメーション中かどうか.
	/// </summary>
	public bool IsAnimating(){
		return GetComponent<Animation>().isPlaying;
	}

	/// <summary>
	/// アニメーションロックを行っているかどうか
	/// </summary>
	private bool IsLockingAnimation(){
		// Locked while more lock requests than unlock requests have been made.
		return m_LockRequestCount > 0;
	}
}
