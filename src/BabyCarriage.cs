/*
 * Offers a single-occupant baby carriage whose only occupancy state is the sleep flag: IsUsable
 * sets it when a nearby character is accepted, and Finish clears it. IsUsable passes rotated
 * entry, sit and sleep points to CreateParam, while OpenBlind and CloseBlind swap which blind
 * object is active.
 */
using UnityEngine;

public class BabyCarriage : DecopartsManager {

    [SerializeField]
    CharacterState changeState = CharacterState.Decoparts_BabyCarriage;
    [SerializeField]
    public Vector3 entryPoint;
    [SerializeField]
    public Vector3 sitPoint;
    [SerializeField]
    public Vector3 sleepPoint;

    [SerializeField]
    public float sitTime = 0.8f;
    [SerializeField]
    public float sitStartTiming = 0.7f;
    [SerializeField]
    public float minSleepTime = 10;
    [SerializeField]
    public float maxSleepTime = 20;

    /// <summary>
    /// True from a successful IsUsable until Finish; every busy check reports it.
    /// </summary>
    bool sleep = false;
    [SerializeField]
    GameObject closeBlindObject;
    [SerializeField]
    GameObject openBlindObject;

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 sitPoint;
        public Vector3 sleepPoint;
    }

    public override Vector3[] GetEntryPoints() { return RevisionTurn(new Vector3[] { entryPoint }); }
    public override bool IsBusy() { return sleep; }
    public override bool IsAllBusy() { return sleep; }
    public override bool IsBusyByEntryPoint(int i) { return IsAllBusy(); }
    public override bool IsPlayingAnimation() { return IsBusy(); }

    public void Finish()
    {
        sleep = false;
    }

    protected override void Awake()
    {
        base.Awake();
        sleep = false;
    }

    /// <summary>
    /// Returns null when occupied, or when the character is beyond the entry distance from the
    /// rotated entry point. Otherwise it marks the carriage occupied before building the
    /// parameters.
    /// </summary>
    protected override Param IsUsable(Character chara)
    {

        if (sleep)
        {
            return null;
        }

        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;

        Vector3 entryPoint = RevisionTurn(this.entryPoint);

        if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
        {
            return null;
        }

        sleep = true;
        

        RoutineParam routineParam = new RoutineParam();

        routineParam.entryPoint = entryPoint;
        routineParam.sitPoint = RevisionTurn(this.sitPoint);
        routineParam.sleepPoint = RevisionTurn(this.sleepPoint);

        return CreateParam(changeState, routineParam);
    }
    /// <summary>
    /// The two blind objects are always left in opposite active states.
    /// </summary>
    public void OpenBlind()
    {
        openBlindObject.SetActive(true);
        closeBlindObject.SetActive(false);
    }
    public void CloseBlind()
    {
        closeBlindObject.SetActive(true);
        openBlindObject.SetActive(false);
    }
}
