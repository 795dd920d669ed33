/*
 * Lets one character at a time sit on a chair prop. IsUsable picks a random route slot and accepts
 * the character only if it stands within one unit of that slot's turn-corrected entry point. It
 * then marks the chair used and packs the slot's entry, middle, sit and exit points plus timings
 * into a RoutineParam for the character state. Every busy query reports that single flag until
 * Finish clears it.
 */
using UnityEngine;

public class SchoolChairBack : DecopartsManager {
    [SerializeField] private bool simultaneousUse;    //!< 同時使用が可能か
    [SerializeField] private float minSitTime = 5f;
    [SerializeField] private float maxSitTime = 10f;
    /// <summary>
    /// Entries at the same index in entryPoints, middlePoints, sitPoints and exitPoints form one
    /// route, so the other three arrays need at least as many elements as entryPoints.
    /// </summary>
    [SerializeField] public Vector3[] entryPoints;    //!< 入場地点リスト
    [SerializeField] public Vector3[] middlePoints;    //!< 経由地点リスト
    [SerializeField] public Vector3[] sitPoints;    //!< 着席地点リスト
    [SerializeField] public Vector3[] exitPoints;   //!< 退場地点リスト
    [SerializeField] private CharacterState changeState = CharacterState.Decoparts_SchoolChairBack;

    [SerializeField] public float sitStartTiming;
    [SerializeField] public float sitdownTime;
    [SerializeField] public float situpTime;
    
    public class RoutineParam {
        public Vector3 entryPoint;
        public Vector3 middlePoint;
        public Vector3 actionPoint;          //!< 着席座標
        public Vector3 exitPoint;            //!< 退場座標
        public float sitStartTiming;
        public float sitdownTime;
        public float situpTime;
        public float actionTime;             //!< 着席時間
    }

    /// <summary>
    /// Single occupancy flag, set only in IsUsable and cleared by Finish and Awake.
    /// </summary>
    private bool used;

    public override Vector3[] GetEntryPoints() {
        return RevisionTurn(entryPoints);
    }

    public override bool IsBusy() {
        return used;
    }
    
    public override bool IsAllBusy() {
        return IsBusy();
    }

    public override bool IsPlayingAnimation() {
        return IsBusy();
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return IsBusy();
    }

    protected override void Awake() {
        base.Awake();
        used = false;
    }
    
    public void Finish() {
        used = false;
    }
    
    protected override Param IsUsable(Character chara) {
        if(used) {
            return null;
        }
        
        Vector3 d = chara.transform.localPosition - transform.localPosition;
        
        // The slot is drawn before the distance check, so a character close to one entry can still
        // be turned away when another slot is drawn.
        int ep = Random.Range( 0, entryPoints.Length );
        Vector3 entryPoint    = RevisionTurn(entryPoints[ep]);
        Vector3 middlePoint    = RevisionTurn(middlePoints[ep]);
        Vector3 sitPoint   = RevisionTurn(sitPoints   [ep]);
		Vector3 exitPoint= RevisionTurn(exitPoints[ep]);

        // Squared distance against 1 means within one local unit of the entry point, measured from
        // the character's offset to the prop.
        if ((entryPoint - d).sqrMagnitude > 1f) return null;

        used = true;

        RoutineParam param = new RoutineParam();

        param.entryPoint    = RevisionTurn(entryPoints[ep]);
        param.middlePoint= RevisionTurn(middlePoints[ep]);
        param.actionPoint   = RevisionTurn(sitPoints   [ep]);
        param.exitPoint     = exitPoint;
        
        param.sitStartTiming = sitStartTiming;
        param.sitdownTime = sitdownTime;
        param.situpTime = situpTime;
        
        // The float overload of Random.Range gives a sit time between the bounds, e.g. 5 to 10
        // seconds with the defaults.
        param.actionTime    = Random.Range(minSitTime, maxSitTime);
        
        return CreateParam( changeState, param );
    }
}
