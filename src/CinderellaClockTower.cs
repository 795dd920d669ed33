/*
 * Runs a clock tower decoration with two jobs. Characters use it through IsUsable, which claims a
 * free entry point by setting its bit in the used mask and passes that bit in the RoutineParam so
 * that Finish can clear it. simultaneousUse decides whether several entry points may be held at
 * once. Every fifth frame the hands of all clocks are set from local system time, and when the
 * minute rolls from 59 to 0 a coroutine chimes once per hour.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CinderellaClockTower : DecopartsManager
{
    [Serializable]
    private class Clock
    {
        public exSprite minuteHand;
        public exSprite hourHand;
    }

    [Serializable]
    private class CharacterRoutes
    {
        public Vector3[] route;
    }

    [SerializeField] private SoundManager.SE    timeSignalSE;
    [SerializeField] private float              timeSignalInterval;
    [SerializeField] private Clock[]            clocks;

    [SerializeField] private GameObject door_close;
    [SerializeField] private GameObject door_open;

    [SerializeField] bool simultaneousUse;

    [SerializeField] Vector3[] entryPoint;
    [SerializeField] private CharacterRoutes[] routePoints;
    [SerializeField] private Vector3[] actionPoint;
    [SerializeField] Vector3[] landingPoint;
    [SerializeField] private Vector3[] exitPoint;

    [SerializeField] float minActionTime;
    [SerializeField] float maxActionTime;
    [SerializeField] CharacterState changeState = CharacterState.Decoparts_CinderellaClockTower;

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3[] routes;
        public Vector3 actionPoint;
        public Vector3 landingPoint = new Vector3();
        public Vector3 exitPoint;
        public float minActionTime;
        public float maxActionTime;
        public int useFlag;
        public bool isTop;

        public GameObject doorClose;
        public GameObject doorOpen;
    }

    /// <summary>
    /// Bitmask of held entry points: bit i is set while entry point i is in use.
    /// </summary>
    private int used;
    private List<bool> entry = new List<bool>();

    Quaternion eyeRotateLeft;
    Quaternion eyeRotateRight;
    private int beforeMinute = -1;

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoint);
    }

    public override bool IsBusy()
    {
        return used != 0;
    }

    public override bool IsAllBusy()
    {
        // With simultaneousUse and 3 entry points, the full mask is (1<<3)-1 = 7, so all three
        // must be held before it counts as all busy; without it, any set bit counts.
        return ((!simultaneousUse && used != 0) || (simultaneousUse && used == (1 << entryPoint.Length) - 1));
    }
    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        if (simultaneousUse)
        {
            return (((1 << entryPointIndex) & used) != 0);
        }
        else
        {
            return used != 0;
        }
    }

    public override bool IsPlayingAnimation()
    {
        return IsAllBusy();
    }

    /// <summary>
    /// Clears only the bits in useFlag, which IsUsable hands out as a single bit per visit.
    /// </summary>
    public void Finish(int useFlag)
    {
        used &= ~useFlag;
    }

    protected override void Awake()
    {
        base.Awake();
        used = 0;
    }

    /// <summary>
    /// An entry point out of range is skipped and the next one is tried, so the first free entry
    /// point that is close enough wins.
    /// </summary>
    protected override Param IsUsable(Character chara)
    {
        if (!simultaneousUse && used != 0)
        {
            return null;
        }

        Vector3 relativePosition = chara.transform.localPosition - this.transform.localPosition;

        for (int i = 0; i < entryPoint.Length; ++i)
        {
            Vector3 entryPoint = GetEntryPoints()[i];
            Vector3 actionPoint = RevisionTurn(this.actionPoint[i]);
            Vector3 landingPoint = RevisionTurn(this.landingPoint[i]);
            Vector3 exitPoint = RevisionTurn(this.exitPoint[i]);

            int useFlag = 1 << i;
            if ((useFlag & used) != 0)
            {
                continue;
            }

            if ((entryPoint - relativePosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }
            used |= useFlag;

            // isTop marks entry point 0, and routes gets a fresh array filled through RevisionTurn
            // below.
            RoutineParam routineParam = new RoutineParam()
            {
                entryPoint = entryPoint,
                routes = new Vector3[routePoints[i].route.Length],
                actionPoint = actionPoint,
                landingPoint = landingPoint,
                exitPoint = exitPoint,
                minActionTime = minActionTime,
                maxActionTime = maxActionTime,
                useFlag = useFlag,
                isTop = (i == 0),

                doorClose = door_close,
                doorOpen = door_open,
            };

            for (int j = 0; j < routePoints[i].route.Length; j++)
            {
                routineParam.routes[j] = RevisionTurn(routePoints[i].route[j]);
            }

            return CreateParam(changeState, routineParam);
        }

        return null;

    }

    public bool IsAnimating()
    {
        return GetComponent<Animation>().isPlaying;
    }

    void Start()
    {
        // Base orientations for the left and right faces: a turn of 45 degrees about y with
        // opposite signs, then a 30 degree tilt about x.
        eyeRotateLeft = Quaternion.Euler(30.0f, 0.0f, 0.0f) * Quaternion.Euler(0.0f, -45.0f, 0.0f);
        eyeRotateRight = Quaternion.Euler(30.0f, 0.0f, 0.0f) * Quaternion.Euler(0.0f, 45.0f, 0.0f);
    }

    Quaternion _CalculateHandRotate(float angle, bool left)
    {
        // A hand's rotation is its face's base orientation combined with a spin of angle degrees
        // about the local z axis.
        return (left ? eyeRotateLeft : eyeRotateRight) * Quaternion.AngleAxis(angle, new Vector3(0.0f, 0.0f, 1.0f));
    }

    void _UpdateClock(float hAngle, float mAngle, Clock clock)
    {
        // A clock counts as the left face when the parent of its hour hand sits at a negative
        // local x.
        bool isLeft = clock.hourHand.transform.parent.localPosition.x < 0.0f;


        clock.hourHand.transform.localPosition = Vector3.zero;
        clock.hourHand.transform.localRotation = _CalculateHandRotate(-hAngle, isLeft);

        clock.minuteHand.transform.localPosition = Vector3.zero;
        clock.minuteHand.transform.localRotation = _CalculateHandRotate(-mAngle, isLeft);
    }

    IEnumerator _PlaySE(int count)
    {
        // 0時は12時
        if (count == 0)
        {
            count = 12;
        }
        for ( int i = 0; i < count; ++i)
        {
            EL_Singleton<SoundManager>.GetInstance().Play(timeSignalSE, 0.8f, Time.frameCount);
            // Chimes are spaced timeSignalInterval seconds apart.
            yield return new WaitForSeconds(timeSignalInterval);
        }
    }

    void _UpdateClock()
    {
        DateTimeOffset dt = DateTime.Now;
        int h = dt.Hour;
        int m = dt.Minute;
        int s = dt.Second;
        // The hour hand moves 0.5 degrees per minute. The division is done on integers before the
        // result becomes a float, so 14:35 gives (840+35)/2 = 437, dropping the half degree, which
        // is 77 degrees past a full turn.
        float hourAngle = (h * 60 + m ) / 2;
        // The minute hand moves 6 degrees per minute plus 0.1 per second, so 35 minutes and 20
        // seconds gives 210 + 2 = 212.
        float minuteAngle = m * 6 + s / 10.0f;

        // 60分 -> 時間を進めた時
        if ( beforeMinute == 59 && m == 0)
        {
            // h % 12 makes 15:00 give 3 chimes, while both 0:00 and 12:00 give 0, which _PlaySE
            // raises to 12.
            StartCoroutine(_PlaySE(h % 12));
        }
        // Because checks run only every fifth frame, the step from 59 to 0 is caught only if one
        // check lands in minute 59 and the next in minute 0.
        beforeMinute = m;

        foreach (Clock clock in clocks)
        {
            _UpdateClock(hourAngle, minuteAngle, clock);
        }
    }

    protected override void Update()
    {
        base.Update();

        if ( Time.frameCount % 5 == 0)
        {
            _UpdateClock();
        }
    }
}
