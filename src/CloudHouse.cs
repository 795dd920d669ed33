/*
 * Runs a cloud-house decoration that characters either enter or ride, with separate capacities
 * tracked in m_EnteringCount and m_RidingCount. IsUsable picks the action, raises the matching
 * count and returns a RoutineParam filled from the serialized points and timings; Finish and
 * FinishRiding give the slots back. Request counters gate other behaviour: open-door requests stop
 * CloseDoor from taking effect, and lock requests block the tap and house animations. Update fades
 * invisiableSprite between its original colour and a transparent copy while the part is fixed.
 */
using UnityEngine;

public class CloudHouse : DecopartsManager {

	private const string TAP_ANIMATION = "DecopartsTap";
	private const string TAP_ANIMATION2 = "DecopartsTap2";
	private const string HOUSE_ANIMATION = "DecoTreeHouse3";

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 thresholdPoint;
		public Vector3 stayPoint;
		public Vector3 stepPoint;
		public Vector3 sitPoint;
		public float stayAnimTime;
		public float jumpSpeed;
		public float jumpHeight;
		public float lookAroundMinTime;
		public float lookAroundMaxTime;
		public float sitParsent;
		public float minSitTime;
		public float maxSitTime;
		public int minStayCount;
		public int maxStayCount;
	};

	enum ActionType
	{
		ENTER,
		RIDE,
		NONE
	}

	[SerializeField]
	Vector3 m_EntryPoint;
	[SerializeField]
	Vector3 m_ThresholdPoint;
	[SerializeField]
	Vector3 m_LandingPoint;
	[SerializeField]
	Vector3 m_JumpPoint;
	[SerializeField]
	Vector3[] m_StayPoints;
	[SerializeField]
	Vector3[] m_Stairs;
	[SerializeField]
	GameObject m_CloseDoorObject;
	[SerializeField]
	Vector3 m_StepPoint;
	[SerializeField]
	Vector3 m_SitPoint;
	[SerializeField]
	float m_StayAnimTime = 0.8f;
	[SerializeField]
	float m_JumpSpeed = 0.8f;
	[SerializeField]
	float m_JumpHeight = 0.8f;
	[SerializeField]
	int m_MaxEnteringCount = 2;
	[SerializeField]
	int m_MinStayCount = 3;
	[SerializeField]
	int m_MaxStayCount = 4;
	[SerializeField]
	float m_ExitRoomInterval = 1.0f;
	[SerializeField]
	int m_enterProbability = 50;
	[SerializeField]
	float m_LookAroundMinTime = 1.5f;
	[SerializeField]
	float m_LookAroundMaxTime = 5f;
	[SerializeField]
	float m_SitParsent = 0.5f;
	[SerializeField]
	float m_MinSitTime = 5f;
	[SerializeField]
	float m_MaxSitTime;
	[SerializeField]
	float m_param1;
	[SerializeField]
	float m_param2;
	[SerializeField]
	float m_param3;
	[SerializeField]
	float m_param4;
	[SerializeField]
	float m_param5;
	[SerializeField]
	float m_param6;
	[SerializeField]
	int m_MaxRidingCount = 1;
	[SerializeField]
	exSprite invisiableSprite;

	int m_OpenDoorRequestCount = 0;
	int m_EnteringCount;
	int m_RidingCount;
	int m_LockRequestCount;
	float m_LastExitTime;
	int used;
	public float Param1 
	{ 
		get 
		{
			return m_param1;
		}
	}

	public float Param2
	{
		get 
		{
			return m_param2;
		}
	}

	public float Param3
	{
		get 
		{
			return m_param3;
		}
	}

	public float Param4
	{
		get 
		{
			return m_param4;
		}
	}

	public float Param5
	{
		get 
		{
			return m_param5;
		}
	}

	public float Param6
	{
		get 
		{
			return m_param6;
		}
	}

    public bool Jumping;

	public Animation m_Animation
	{
		get
		{
			// Finds the Animation on this object or a child once, then caches it in the private
			// field declared near the end of the class.
			if ( animation != null ) return animation;
			animation = GetComponentInChildren<Animation>();
			return animation;
		}
	}

	public override Vector3[] GetEntryPoints ()
	{
		return RevisionTurn ( new Vector3[]{m_EntryPoint} );
	}

	public override bool IsBusy ()
	{
		return m_EnteringCount > 0 || m_RidingCount > 0;
	}

	public override bool IsAllBusy ()
	{
		// Busy only when both capacities are full; IsBusyByEntryPoint and IsPlayingAnimation
		// return the same value.
		return m_EnteringCount >= m_MaxEnteringCount && m_RidingCount >= m_MaxRidingCount;
	}

	public override bool IsBusyByEntryPoint (int entryPointIndex)
	{
		return IsAllBusy();
	}

    public override bool IsPlayingAnimation ()
    {
        return IsAllBusy ();
    }
    
    /// <summary>
    /// Decrements with no lower bound, so each call must match one ENTER handed out by IsUsable.
    /// </summary>
    public void Finish ()
    {
        m_EnteringCount--;
    }

	public void FinishRiding ()
	{
		m_RidingCount--;
	}

	/// <summary>
	/// targetColor is the sprite's own colour with alpha 0, so _SetColor fades between fully
	/// transparent and the original.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		m_EnteringCount = 0;
		m_RidingCount = 0;
		time = 0f;
		exSprite sp = invisiableSprite;
		state = VisiableState.Visiable;
		Color c = sp.color;
		defaultColor = c;
		c.a *= 0f;
		targetColor = c;
	}

	public Vector3[] getStairsPos ()
	{
		// Returns new copies converted with TransformPoint; the serialized stair points stay
		// unchanged.
		Vector3[] stairs = new Vector3[m_Stairs.Length];
		for(int i = 0 ; i < stairs.Length ; i ++){
			stairs[i] = TransformPoint( m_Stairs[i] );
		}
		return stairs;
	}

	public Vector3 getLandingPosition()
	{
		return TransformPoint( m_LandingPoint );
	}

	public Vector3 getJumpPosition()
	{
		return TransformPoint( m_JumpPoint );
	}
	
	protected override DecopartsManager.Param IsUsable (Character chara)
	{
		if (IsAllBusy ()) {
			return null;
		}

        var localPosition = chara.transform.localPosition - transform.localPosition;
		Vector3 entryPoint = RevisionTurn ( m_EntryPoint );
		// The distance test does not depend on i, so a character too far away returns null on the
		// first pass; a NONE action moves on to the next stay point.
		for ( int i = 0; i < m_MaxEnteringCount; i++ ) {
			if ( ( entryPoint - localPosition ).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR ) {
				return null;
			}

			var act = SelectActionType();
			if( act == ActionType.ENTER ){
				m_EnteringCount ++;
			}else if( act == ActionType.RIDE ){
				m_RidingCount ++;
			}else{
				continue;
			}

			var param = new RoutineParam();
			param.entryPoint = entryPoint;
			param.thresholdPoint = RevisionTurn( m_ThresholdPoint );
			param.stayPoint = RevisionTurn( m_StayPoints[i] );
			param.stayAnimTime = m_StayAnimTime;
			param.jumpSpeed = m_JumpSpeed;
			param.jumpHeight = m_JumpHeight;
			param.minStayCount = m_MinStayCount;
			param.maxStayCount = m_MaxStayCount;
			param.stepPoint = RevisionTurn( m_StepPoint );
			param.sitPoint = RevisionTurn( m_SitPoint );
			param.lookAroundMinTime = m_LookAroundMinTime;
			param.lookAroundMaxTime = m_LookAroundMaxTime;
			param.sitParsent = m_SitParsent;
			param.minSitTime = m_MinSitTime;
			param.maxSitTime = m_MaxSitTime;
			
			// ENTER maps to the enter state; any other action maps to the ride state.
			return CreateParam ( ChangeState( act ), param );
		}

		return null;
	}

	public void RequestLockAnimation( bool isLock )
	{
		if( isLock ){
			m_LockRequestCount ++;
		}else{
			m_LockRequestCount --;
		}
	}

	private enum VisiableState{
		Visiable,
		Invisiable,
	}

	VisiableState state;
	Color defaultColor;
	Color targetColor;
	public float time;

	/// <summary>
	/// Sets time to 1 and lets Update count it down, fading the sprite out over about ten frames at
	/// 0.1 or more per frame.
	/// </summary>
	public void OpenDoor()
	{
		state = VisiableState.Invisiable;
		time = 1f;
	}

	public void CloseDoor()
	{
		// Ignored while any open-door request is outstanding; otherwise time restarts at 0 and the
		// sprite fades back in.
		if ( m_OpenDoorRequestCount == 0 )
		{
			state = VisiableState.Visiable;
			time = 0f;
		}
	}

	public void RequestOpenDoor( bool open )
	{
		if ( open )
		{
			m_OpenDoorRequestCount++;
		}
		else
		{
			m_OpenDoorRequestCount--;
		}
	}

	public void ResetDoor()
	{
		m_OpenDoorRequestCount = 0;
	}

	/// <summary>
	/// Allows one exit per interval and records its time: with an interval of 1, calls at 5.0, 5.5
	/// and 6.1 seconds return true, false and true.
	/// </summary>
	public bool CanExitRoom()
	{
		if ( Time.time - m_LastExitTime > m_ExitRoomInterval )
		{
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}

	public void PlayTapAnimation()
	{
		// Skipped while the house animation runs or any lock request is held; each tap clip is
		// played only if the Animation has it.
		if ( !IsAnimating() && !IsLockingAnimation() )
		{
			if( m_Animation.GetClip( TAP_ANIMATION ) != null)
			   	m_Animation.Play( TAP_ANIMATION );
			if( m_Animation.GetClip( TAP_ANIMATION2 ) != null)
			   	m_Animation.Play( TAP_ANIMATION2 );
		}
	}

	public bool IsAnimating()
	{
		return m_Animation.isPlaying;
	}

	bool IsLockingAnimation()
	{
		return m_LockRequestCount > 0;
	}

	/// <summary>
	/// Returns NONE only when both capacities are full. Example: with one of two entering slots
	/// taken, a roll of 70 against 50 fails, so a free ride slot gives RIDE.
	/// </summary>
	ActionType SelectActionType()
	{
		ActionType act;
		float rnd = Random.Range ( 0, 100 );
		// The first character always enters; later ones enter with m_enterProbability percent while
		// room remains, otherwise ride if a ride slot is free, else enter if room remains.
		if( m_EnteringCount == 0 || ( rnd < m_enterProbability && m_EnteringCount < m_MaxEnteringCount ) ){
			act = ActionType.ENTER;
		}else if( m_RidingCount < m_MaxRidingCount ){
			act = ActionType.RIDE;
		}else if( m_EnteringCount < m_MaxEnteringCount ){
			act = ActionType.ENTER;
		}else{
			act = ActionType.NONE;
		}

		return act;
	}

	CharacterState ChangeState( ActionType type )
	{
		if( type == ActionType.ENTER ){
			return CharacterState.Decoparts_EnterCloudHouse;
		}else{
			return CharacterState.Decoparts_RideCloudHouse;
		}
	}

	void _SetDefaultColor ()
	{
		exSprite sp = invisiableSprite;
		sp.color = defaultColor;
	}

	void _SetColor( float time )
	{
		exSprite sp = invisiableSprite;
		sp.color = Color.Lerp( targetColor, defaultColor, time );
	}

	protected override void Update ()
	{
		base.Update ();
		// While the part is not fixed, the sprite is held at its original colour and the state is
		// reset to visible.
		if (!objManager.IsFixed()) {
			_SetDefaultColor ();
			state = VisiableState.Visiable;
		} else {
			float delta = Time.deltaTime;
			if (time > 1f || time < 0f) {
				return;
			} else if (state == VisiableState.Invisiable) {
				// Each frame moves time by 0.1 plus a small share of deltaTime, toward 0 when
				// invisible or toward 1 when visible; Clamp01 holds it at the end value.
				time -= 0.1f + delta / 100f;
			} else {
				time += 0.1f + delta / 100f;
			}
			time = Mathf.Clamp01 (time);

			_SetColor (time);
		}
	}

	private Animation animation;
	public void PlayAnimation() {
		// Plays only while someone is entering or riding and no other animation is playing or
		// locked.
		if ( IsBusy() && !IsAnimating () && !IsLockingAnimation()) {
			m_Animation.Play( HOUSE_ANIMATION );
		}
	}
}
