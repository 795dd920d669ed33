/*
 * Offers a single-occupant baby cradle that works like the carriage. IsUsable accepts a character
 * near the rotated entry point, sets the sleep flag read by every busy check, and hands entry, sit
 * and sleep points to CreateParam; Finish clears the flag. SetCradleRotate tilts the cradle object
 * about its local z axis.
 */
using UnityEngine;

public class BabyCradle : DecopartsManager {

    [SerializeField]
    CharacterState changeState = CharacterState.Decoparts_BabyCradle;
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

    [SerializeField]
    public float maxSwingSpeed = 30.0f;
    [SerializeField]
    public float swingAccele = 10;

    [SerializeField]
    public float swingCofficient = 1.2f;
    [SerializeField]
    public float firstSwingSpeed = 10.0f;
    [SerializeField]
    public float maxSwingAngle = 60;
    [SerializeField]
    public float swingOffset = 1.2f;

    /// <summary>
    /// Occupancy flag: set by IsUsable, cleared by Finish and on Awake.
    /// </summary>
    bool sleep = false;
    
    [SerializeField]
    GameObject cradle;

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
    /// Distance is compared squared against ENTRY_DISTANCE_LIMIT_SQR. A second caller gets null
    /// until Finish runs.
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
    /// Replaces the whole local rotation, so x and y become zero; angle is in degrees, so 30 tilts
    /// the cradle 30 degrees.
    /// </summary>
    public void SetCradleRotate(float angle)
    {
        cradle.transform.localEulerAngles = new Vector3(0, 0, angle);
    }

}
