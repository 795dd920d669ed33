/*
 * Simulates a two-seat seesaw with an optional centre slot. IsUsable claims a free nearby entry by
 * setting its bit in the used mask, and Finish clears it; riders register their state objects
 * through GetOn and GetOff. Each Update turns the registered riders into a force, then integrates
 * velocity and angle. The motion is slowed near the ends, clamped to plus or minus maxBoardAngle
 * and held for a short random pause at each end. The resulting angle is passed to the SeesawBoard
 * child for drawing.
 */
using UnityEngine;
using System;

public class Seesaw : DecopartsManager {
    public Vector3[] entryPoints;
    public Vector3[] sitStartPoints;
    public float sitTime;

    /// <summary>
    /// Bit mask of claimed entries, bit i for entry i; bits 0 and 1 are the seats and bit 2 the
    /// centre.
    /// </summary>
    private int used;
    /// <summary>
    /// Every entry bit set, e.g. three entry points give (1 &lt;&lt; 3) - 1 = 7.
    /// </summary>
    private int allUsedMask;
    private SeesawBoard board;
    /// <summary>
    /// Number of filled slots in charas, kept by GetOn and GetOff; Update leaves the board still
    /// while it is zero.
    /// </summary>
    private int assignCount;
    private float boardAngularVelocity;
    private float angle;
    /// <summary>
    /// Pushing direction when two ride and nobody jumps: true gives -forceRowed and false
    /// +forceRowed. Each end stop sets it so the next push runs back the other way.
    /// </summary>
    private bool rowedTurn;
    /// <summary>
    /// Seconds left in the pause at an end stop; while positive the board does not move.
    /// </summary>
    private float stopTime;
    private int usedCount;

	/// <summary>
	/// Rider slots indexed by RoutineParam.index, so only seat indices 0 and 1 may register.
	/// </summary>
	private CharacterState_Decoparts_Seesaw[] charas = new CharacterState_Decoparts_Seesaw[2];

    public float minWaitTime = 5f;
    public float maxWaitTime = 15f;
    public float minPlayTime = 10f;
    public float maxPlayTime = 15f;

    [SerializeField] private float RowInterval = .5f;
    [SerializeField] private float maxBoardAngle = 16f;
    [SerializeField] private float speedDownAngular = 11f;
    [SerializeField] private float speedDownDt = 0.5f;
    [SerializeField] private float forceOnOneSide = 5f;
    [SerializeField] private float forceRowed = 4f;
    [SerializeField] private float maxBoardAngularSpeed = 30f;
    [SerializeField] private float minStopTime = 0.3f;
    [SerializeField] private float maxStopTime = 0.5f;

    [SerializeField] public Vector3 getonOffset = new Vector3(0, 0.15f, 0);
    [SerializeField] public float getOnJumpHeight = 1f;
    
    public float minJumpSpeed = 10f;   
    public float maxJumpSpeed = 15f;   
    public float firstJumpSpeed = 4f;
    public float gravity = -5f;
    public float landingAccele = 5f;
    public float jumpEndHeight = 0.1f;

    public int centerCharaAsyncParsent = 30;
    public int jumpModeParsent = 20;

    public float minSpeedByCenterChara = 0.9f;
    public float maxSpeedByCenterChara = 1.2f;

    [Serializable]
    public class RoutineParam {
        public Vector3 entryPoint;
        public Vector3 sitStartPoint;
        public int index;
    }

    private enum CharaState {
        Wait,
        GoDown,
    }
    
    public override Vector3[] GetEntryPoints() {
        return RevisionTurn(entryPoints);
    }
    
    public override bool IsBusy() {
        return used != 0;
    }
    
    public override bool IsAllBusy() {
        return used == allUsedMask;
    }
    
    public override bool IsPlayingAnimation() {
        return IsAllBusy();
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        // Indices 0 and 1 test their own seat bit; any higher index uses the centre rule.
        if (entryPointIndex < 2)
        {
            return ((used & (1 << entryPointIndex)) != 0);
        }
        else
        {
            return _IsBusyCenter();
        }
    }
    
    public override bool IsAnimationEnable()
    {
        return !(IsBusy());
    }
    
    protected override void Awake() {
        base.Awake();
        
        used = 0;
        allUsedMask = ( 1 << entryPoints.Length ) - 1;
        board = GetComponentInChildren<SeesawBoard>();
    }
    
    private void Start()
    {
        // Starts fully tipped to the positive end so the field and the drawn board agree before
        // the first Update.
        board.SetAngle(angle = maxBoardAngle);
    }
    
    public void Finish( RoutineParam param ) {
        used &= ~( 1 << ( param.index & 0x1f ) );
    }
    
    public Vector3 GetBoardCenter() {
        return TransformPoint(board.transform.localPosition);
    }

    public Vector3? GetJumpCharaPosition() {
        foreach (var chara in charas)
        {
            if (chara != null)
            {
                if (chara.Jumping)
                {
                    return chara.GetCharaPosition();
                }
            }
        }
        return null;
    }
    
    public bool IsJumpeMode() {
        foreach( var chara in charas )
        {
            if ( chara != null)
            {
                if ( chara.Jumped || chara.Jumping || chara.GetMode() ==  CharacterState_Decoparts_Seesaw.PlayMode.WaitJump )
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    public bool IsEdgeAngular()
    {
        // Anything beyond 95% of the limit counts as an end, e.g. 15.2 degrees with the default
        // 16.
        float r = maxBoardAngle * 0.95f;
        return (angle < -r || r < angle);
    }

    public bool OnTop(RoutineParam param)
    {
        float r = maxBoardAngle * 0.95f;
        // Seat 0 is on top at the positive end and seat 1 at the negative end; OnBottom is the
        // mirror.
        return ((param.index == 0 && angle > r) || (param.index == 1 && angle < -r));
    }

    public bool OnBottom(RoutineParam param)
    {
        float r = maxBoardAngle * 0.95f;
        return ((param.index == 1 && angle > r) || (param.index == 0 && angle < -r));
    }

    public Vector3 GetCenterCharaPosition(float a) {
        return board.GetCenterCharaPosition(a);
    }

    public void GetOn( CharacterState_Decoparts_Seesaw chara, RoutineParam param ) {
        charas[param.index] = chara;
        // The count matches the filled seats only while each GetOn for a seat is paired with one
        // GetOff.
        ++ assignCount;
    }

    public void GetOff( RoutineParam param ) {
        if ( charas[param.index] != null ) {
            charas[param.index] = null;
            -- assignCount;
        }
    }

    public bool ExistPartner( RoutineParam param ) {
        return ( charas[1 - param.index] != null );
    }

	public int GetPartnerJumpCount( RoutineParam param ) {
		var chara = charas[1 - param.index];
		return ( chara != null ? chara.GetJumpCount() : 0 );
	}

    public CharacterState_Decoparts_Seesaw.PlayMode GetPartnerMode( RoutineParam param ) {
        var chara = charas[1 - param.index];
        if(chara == null) {
            return CharacterState_Decoparts_Seesaw.PlayMode.None;
        }
        return chara.GetMode();
    }

    public bool IsRowed() {
        return ( charas[0] != null && charas[1] != null );
    }

    public SeesawBoard.CharaTransform GetCatTransform( RoutineParam param ) {
        return board.GetCharaTransform(param.index);
    }

    public bool IsStoped() {
        return true;
    }
    
    public bool IsPlaying( RoutineParam param ) {
        return true;
    }
    
    protected override void Update() {
        base.Update();

        // When objManager.IsFixed() is false the board is redrawn before the rider check, so it
        // updates even with no riders.
        if ( ! objManager.IsFixed() ) {
            board.SetAngle(angle);
        }

        if ( assignCount <= 0 ) {
            return;
        }

        float f = 0;
        bool bJumpEnd = false;
        // With one rider the force makes the occupied seat sink: negative for seat 0, positive for
        // seat 1.
        if(assignCount == 1) {
            if(charas[0] != null) {
                f = -forceOnOneSide;
                rowedTurn = true;
            }else {
                f = forceOnOneSide;
                rowedTurn = false;
            }
        }else {
            // With two riders, a jumping rider's seat is pushed up; this branch reads both slots,
            // so it needs both filled when assignCount is 2.
            if(charas[0].Jumping || charas[1].Jumping) {
                f = charas[0].Jumping != true ? -forceOnOneSide : forceOnOneSide;
            }else {
                f = rowedTurn != true ? forceRowed : -forceRowed;
            }

            // After a landing, rowedTurn follows who landed and any pause is cancelled, so the
            // board moves this frame with t multiplied by landingAccele.
            if(charas[0].Jumped || charas[1].Jumped) {
                bJumpEnd = true;
                rowedTurn = charas[0].Jumped == true;
                stopTime = 0;
            }
        }

        float t = Time.deltaTime;
        if(stopTime <= 0f) {
            if(angle > speedDownAngular && f > 0) {
                // Near the positive end while still pushed outward, the step shrinks linearly from
                // full at speedDownAngular to 1 - speedDownDt at maxBoardAngle. With defaults 11,
                // 16 and 0.5 and angle 13.5, InverseLerp gives 0.5, so t is scaled by 0.75.
                t *= Mathf.InverseLerp(maxBoardAngle, speedDownAngular, angle) * speedDownDt + (1f - speedDownDt);
            }else if(angle < -speedDownAngular && f < 0) {
                t *= Mathf.InverseLerp(-maxBoardAngle, -speedDownAngular, angle) * speedDownDt + (1f - speedDownDt);
            }

            if(bJumpEnd) {
                t *= landingAccele;
            }

            boardAngularVelocity += f * t;
            boardAngularVelocity = Mathf.Clamp(boardAngularVelocity, -maxBoardAngularSpeed, maxBoardAngularSpeed);

            angle += boardAngularVelocity * t;

            // Reaching an end zeroes the velocity, points rowedTurn back the other way and starts
            // a pause of minStopTime to maxStopTime seconds.
            if(angle > maxBoardAngle) {
                angle = maxBoardAngle;
                boardAngularVelocity = 0;
                rowedTurn = true;

                stopTime = UnityEngine.Random.Range( minStopTime, maxStopTime );
            }else if(angle < -maxBoardAngle) {
                angle = -maxBoardAngle;
                boardAngularVelocity = 0;
                rowedTurn = false;

                stopTime = UnityEngine.Random.Range( minStopTime, maxStopTime );
            }
        }else {
            // The pause counts down with the unscaled frame time.
            stopTime -= t;
        }
        
        board.SetAngle(angle);
    }

    protected override void OnChangePosition()
    {
        board.SetAngle(angle);
    }

    protected override void OnChangeTurn()
    {
        board.SetAngle(angle);
    }

    public Vector3 GetStandOffset(RoutineParam param) {
        return RevisionTurn(board.standOffset[param.index]);
    }

    public Vector3 GetSitOffset(RoutineParam param) {
        return RevisionTurn(board.sitOffset[param.index]);
    }

    private bool _IsBusyCenter() {
        // The centre is busy unless both seats are claimed and the centre bit is clear, so a
        // centre entry is offered only while both seats are taken.
        if ((used & 0x03) != 0x03)
        {
            return true;
        }
        else if ((used & 0x04) != 0)
        {
            return true;
        }

        return false;
    }
    
    protected override Param IsUsable( Character chara ) {
        Vector3 charaPos = chara.transform.localPosition;

        // Entries are tried in index order, and the first free one within ENTRY_DISTANCE_LIMIT_SQR
        // of the character is claimed.
        for( int i = 0 ; i < entryPoints.Length ; ++ i ) {
            if ( ( used & ( 1 << i ) ) != 0 ) {
                continue;
            }
            
            if (i == 2 && _IsBusyCenter() )
            {
                continue;
            }

            Vector3 entryPoint = TransformPoint(entryPoints[i]);

            var sqrMag = (entryPoint - charaPos).sqrMagnitude;
            if (sqrMag > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            RoutineParam param = new RoutineParam();
            param.entryPoint = entryPoint;
            param.sitStartPoint = TransformPoint(sitStartPoints[i]);
            param.index = i;

            used |= ( 1 << ( i & 0x1f ) );
            return CreateParam(CharacterState.Decoparts_Seesaw, param);
            
        }

        return null;
    }

    /// <summary>
    /// This counter is separate from the used mask and is changed only by these two calls.
    /// </summary>
    public void BeginUsed() {
        ++ usedCount;
    }

    public void EndUsed() {
        -- usedCount;
    }

    public int GetUsedCount() {
        return usedCount;
    }

}
