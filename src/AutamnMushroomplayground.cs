/*
 * Runs a mushroom playground decoration that several characters can use at once, each through its
 * own entry slot. Each instance joins a static list on Awake and leaves it on OnDestroy, so
 * GetRandomDecoHouse can pick a placed one that still has room. IsUsable claims a free slot near
 * the character by setting that slot's bit in used and raising m_EnteringCount. It then passes a
 * filled clone of that slot's RoutineParam to CreateParam, and Finish must later receive that
 * slot's flag to release it. Tap and random animations are held back while a clip plays or any
 * lock request is outstanding.
 */
using UnityEngine;
using System.Linq;

public class AutamnMushroomPlayground : DecopartsManager
{

    /// <summary>
    /// Shared by every instance of this class; filled on Awake and emptied on OnDestroy.
    /// </summary>
    private static System.Collections.Generic.List<AutamnMushroomPlayground> decoHouses = new System.Collections.Generic.List<AutamnMushroomPlayground>();

    /// <summary>
    /// Per-slot points indexed by slot i. IsUsable reads element i of each array, so each must hold
    /// at least m_MaxEnteringCount entries.
    /// </summary>
    [SerializeField] protected Vector3[] m_EntryPoint;
    [SerializeField] protected Vector3[] m_ThresholdPoint;
    [SerializeField] protected Vector3[] m_ThresholdReversePoint;
    [SerializeField] protected Vector3[] m_MiddlePoint;
    [SerializeField] protected Vector3[] m_StayPoint;

    [SerializeField] public float m_StayAnimTime = 0.8f;
    [SerializeField] public int m_MinStayCount = 3;
    [SerializeField] public int m_MaxStayCount = 5;

    /// <summary>
    /// Reach times are indexed per slot like the point arrays and are copied into that slot's
    /// RoutineParam.
    /// </summary>
    [SerializeField]
    public float[] m_ThresholdPointReachTime;
    [SerializeField]
    public float[] m_StayPointReachTime;
    /// <summary>
    /// When true, busy state is judged per slot; when false, a single user makes the whole object
    /// count as busy.
    /// </summary>
    [SerializeField] private bool simultaneousUse;
    [SerializeField] public float m_ExitRoomInterval = 1f;

    [SerializeField] public CharacterState changeState = CharacterState.Decoparts_AutamnMushroomPlayground;

    /// <summary>
    /// Number of slots IsUsable scans, and the occupancy limit used by IsAllBusy.
    /// </summary>
    [SerializeField] protected int m_MaxEnteringCount = 1;
    [SerializeField] public float jumpHeight = 2f;

    /// <summary>
    /// Count of claimed slots: raised in IsUsable, lowered in Finish and clamped at zero.
    /// </summary>
    private int m_EnteringCount = 0;
    private int m_LockRequestCount = 0;
    private int m_OpenDoorRequestCount = 0;
    private float m_LastExitTime;
    /// <summary>
    /// Bit mask of claimed slots: bit i is set while slot i is in use, so slots 0 and 2 taken gives
    /// 5.
    /// </summary>
    private int used;

    [System.Serializable]
    public class RoutineParam : System.ICloneable
    {
        public AutamnMushroomPlayground.ActionRoute[] route;
        public Vector3 entryPoint;
        public Vector3 thresholdPoint;
        public Vector3 thresholdReversePoint;
        public Vector3 stayPoint;
        public Vector3 middlePoint;
        public float thresholdPointReachTime;
        public float stayPointReachTime;
        public float stayAnimTime;
        public int minStayCount;
        public int maxStayCount;
        public int index;
        public int useFlag;

        /// <summary>
        /// Clones each element so the copy shares no ActionRoute objects with the source; a null
        /// array or element throws.
        /// </summary>
        static AutamnMushroomPlayground.ActionRoute[] RoutesClone(AutamnMushroomPlayground.ActionRoute[] routes)
        {
            AutamnMushroomPlayground.ActionRoute[] clone = new AutamnMushroomPlayground.ActionRoute[routes.Length];
            for (int i = 0; i < clone.Length; i++)
                clone[i] = (AutamnMushroomPlayground.ActionRoute)routes[i].Clone();
            return clone;
        }
        /// <summary>
        /// MemberwiseClone copies the Vector3 and number fields by value but would share the route
        /// array, so that array is replaced with a deep copy. Without it, _NormalizeRoutes would
        /// rewrite the serialized m_param data.
        /// </summary>
        public object Clone()
        {
            RoutineParam clone = (RoutineParam)MemberwiseClone();
            clone.route = RoutesClone(route);
            return clone;
        }
    }
    [System.Serializable]
    public class ActionRoute : System.ICloneable
    {
        public Vector3 point;
        public float minTime;
        public float maxTime;
        public bool front;
        public bool action;
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Template routines, one per slot; IsUsable clones an entry before changing it.
    /// </summary>
    [SerializeField] private AutamnMushroomPlayground.RoutineParam[] m_param;

    [SerializeField] private bool enableBaseRoute;
    [SerializeField] private bool enableActionRoute;

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(m_EntryPoint);
    }

    /// <summary>
    /// Busy as soon as any bit in used is set.
    /// </summary>
    public override bool IsBusy() { return used != 0; }
    public override bool IsAllBusy() { return m_EnteringCount >= m_MaxEnteringCount; }
    /// <summary>
    /// With simultaneous use, the object counts as animating only when every slot is full;
    /// otherwise one user is enough.
    /// </summary>
    public override bool IsPlayingAnimation()
    {
        if (simultaneousUse)
        {
            return IsAllBusy();
        }
        else
        {
            return IsBusy();
        }
    }
    /// <summary>
    /// Example with simultaneousUse on: used = 2 means slot 1 is taken, so index 1 returns true and
    /// index 0 returns false.
    /// </summary>
    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        if (simultaneousUse)
        {
            return ((1 << entryPointIndex) & used) != 0;
        }
        else
        {
            return used != 0;
        }
    }

    /// <summary>
    /// pIndex is applied as a bit mask, not a slot number, so pass the RoutineParam's useFlag, such
    /// as 4 for slot 2. The count is clamped so an extra call cannot push it below zero.
    /// </summary>
    public void Finish(int pIndex)
    {
        used &= ~pIndex;
        m_EnteringCount--;
        if (m_EnteringCount < 0)
            m_EnteringCount = 0;
    }

    protected override void Awake()
    {
        base.Awake();
        decoHouses.Add(this);
    }

    private void OnDestroy()
    {
        decoHouses.Remove(this);
    }

    /// <summary>
    /// Keeps only houses whose object manager reports fixed and that still have a free slot, then
    /// picks one uniformly. Returns null when the list or the filtered result is empty.
    /// </summary>
    public static AutamnMushroomPlayground GetRandomDecoHouse()
    {
        if (decoHouses.Count == 0) return null;

        AutamnMushroomPlayground[] houses = decoHouses.Where(house =>
        {
            return (house != null && house.objManager != null
            && house.objManager.IsFixed()
            && house.IsAllBusy() == false);
        }).ToArray();
        if (houses.Length <= 0) return null;

        return houses[UnityEngine.Random.Range(0, houses.Length)];
    }




    /// <summary>
    /// Returns null when full, or when no free slot's entry point lies within the squared entry
    /// distance. Otherwise it claims the first such slot and returns its parameters.
    /// </summary>
    protected override Param IsUsable(Character chara)
    {

        if (IsAllBusy()) {
            return null;
        }

        // Character position relative to this object, in the same local frame as the rotated entry
        // points.
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;

        // 部屋に入る
        for (int i = 0; i < m_MaxEnteringCount; i++)
        {

            Vector3 entryPoint = RevisionTurn(m_EntryPoint[i]);

            // 誰か使っているよー
            int flag = (1 << i);
            // Skip slots whose bit is already set.
            if ((flag & used) != 0) continue;

            // 部屋に入るためには入り口に近づく必要があるよー

            // 部屋に入るポイントとキャラクタの距離
            if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;
            
           // Cloned so the route normalization below changes only a copy; otherwise each use would
           // transform the stored points again.
           RoutineParam routineParam = (RoutineParam)m_param[i].Clone();
            routineParam.entryPoint = RevisionTurn(m_EntryPoint[i]);
            routineParam.thresholdPoint = RevisionTurn(m_ThresholdPoint[i]);
            routineParam.stayPoint = RevisionTurn(m_StayPoint[i]);
            routineParam.middlePoint = RevisionTurn(m_MiddlePoint[i]);
            routineParam.stayAnimTime = m_StayAnimTime;
            routineParam.minStayCount = m_MinStayCount;
            routineParam.maxStayCount = m_MaxStayCount;
            // index records how many users were inside before this one, not the slot number; the
            // slot travels in useFlag.
            routineParam.index = m_EnteringCount;
            routineParam.useFlag = flag;
            routineParam.thresholdReversePoint = RevisionTurn(m_ThresholdReversePoint[i]);
            routineParam.thresholdPointReachTime = m_ThresholdPointReachTime[i];
            routineParam.stayPointReachTime = m_StayPointReachTime[i];
            _NormalizeRoutes(routineParam.route);
            // The slot is claimed only after every parameter is copied, so a failing array lookup
            // above leaves the counters unchanged.
            m_EnteringCount++;
            used |= flag;


            return CreateParam(changeState, routineParam);
        }

        return null;
    }
    

    /// <summary>
    /// Converts each route point in place with TransformPoint, so the array passed in must be a
    /// private copy.
    /// </summary>
    void _NormalizeRoutes(ActionRoute[] routes)
    {
        for (int i = 0; i < routes.Length; ++i)
        {
            routes[i].point = this.TransformPoint(routes[i].point);
        }
    }

    /// <summary>
    /// A counter, not a flag: each lock call needs a matching unlock, and any positive count blocks
    /// PlayTapAnimation and PlayAnimation.
    /// </summary>
    public void RequestLockAnimation(bool isLock)
    {
        if (isLock)
        {
            ++m_LockRequestCount;
        }
        else
        {
            --m_LockRequestCount;
        }
    }

    /// <summary>
    /// Rate limit with a side effect: a true result records the time. With interval 1 and the last
    /// exit at 5.0, a call at 5.6 returns false, while a call at 6.1 returns true and moves the
    /// mark to 6.1.
    /// </summary>
    public bool CanExitRoom()
    {
        if (Time.time - m_LastExitTime > m_ExitRoomInterval)
        {
            m_LastExitTime = Time.time;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Plays each tap clip that exists; if both exist, DecopartsTap2 is started last.
    /// </summary>
    public void PlayTapAnimation()
    {
        if (!IsAnimating() && !IsLockingAnimation())
        {
            if (GetComponent<Animation>().GetClip("DecopartsTap") != null)
            {
                GetComponent<Animation>().Play("DecopartsTap");
            }
            if (GetComponent<Animation>().GetClip("DecopartsTap2") != null)
            {
                GetComponent<Animation>().Play("DecopartsTap2");
            }
        }
    }
    public virtual void PlayAnimation()
    {
        if (!IsAnimating() && !IsLockingAnimation())
        {
            // Integer Random.Range excludes its upper bound, so with 3 clips the index is 0 or 1
            // and the clip played is DecoHouse0 or DecoHouse1.
            int clipIndex = UnityEngine.Random.Range(0, GetComponent<Animation>().GetClipCount() - 1);
            GetComponent<Animation>().Play("DecoHouse" + clipIndex);
        }
    }
    public virtual void ToggleLightUp()
    {

    }
    /// <summary>
    /// Fetches the Animation component on each call and reports whether any clip is playing.
    /// </summary>
    public bool IsAnimating()
    {
        return GetComponent<Animation>().isPlaying;
    }
    bool IsLockingAnimation()
    {
        return (m_LockRequestCount > 0);
    }
}
