/*
 * Runs a bed decoration with several entry slots, each with its own points kept in parallel lists
 * indexed by slot. IsUsable gives a nearby character the first free slot, marks it in m_isEntering
 * and raises m_EnteringCount. It then decides whether the visit is a sleep or a dive, and each
 * choice fills different fields of the RoutineParam sent to the character state through
 * CreateParam. Finish(index) frees one slot and Finish() frees all of them. Doors, dust particles
 * and a sound effect are driven through separate public calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class CinderellaBed : DecopartsManager
{
    public enum ActionType {
        Sleep,
        Dive
    }

    /// <summary>
    /// Read by slot index: every list that IsUsable touches needs at least m_MaxEnteringCount
    /// entries, and m_isEntering gets one flag per m_EntryPoint entry.
    /// </summary>
    [SerializeField] private List<Vector3> m_EntryPoint;
    [SerializeField] private List<Vector3> m_JumpPoint;
    [SerializeField] private List<Vector3> m_JumpPositionHigh;
    [SerializeField] private List<Vector3> m_SleepPoint;
    [SerializeField] private List<Vector3> diveLandingOffset;
    [SerializeField] public List<Vector3> divePoint;
    [SerializeField] private List<Vector3> m_ExitPoint;
    [SerializeField] private List<GameObject> m_CloseDoorObjects;
    [SerializeField] private List<GameObject> m_OpenDoorObjects;
    [SerializeField] private List<ParticleSystem> m_dustParticle;

    [SerializeField] private int m_MaxEnteringCount = 1;

    [SerializeField] private float m_ThresholdPointReachTime = 0.05f;
    [SerializeField] private float m_SitTime = 0.05f;

    [SerializeField] private int m_JumpCountMAX=3;
    [SerializeField] private int m_JumpCountMIN=3;
    [SerializeField] private int m_TermCountMIN=1;
    [SerializeField] private int m_TermCountMAX=4;

    /// <summary>
    /// Percent chance, from 0 to 100, that a character entering an empty bed dives rather than
    /// sleeps.
    /// </summary>
    [SerializeField] private float diveParsent;
    [SerializeField] private float diveTime;
    [SerializeField] private float diveStartTiming;
    [SerializeField] private float diveJumpHeight;
    [SerializeField] private float diveAnimeSwitchTiming;
    [SerializeField] private float diveSitupTime;

    [SerializeField] CharacterState changeState = CharacterState.Decoparts_CinderellaBed;

    [SerializeField] private float minPlayTime = 5.0f;
    [SerializeField] private float maxPlayTime = 10.0f;

    /// <summary>
    /// One flag per entry slot, filled in Awake; a flag is true while a character holds that slot.
    /// </summary>
    private List<bool> m_isEntering = new List<bool>();
    /// <summary>
    /// Set when a sleep visit starts; it blocks all new entries until a Finish call clears it.
    /// </summary>
    private bool m_isSleeping;
	private int m_EnteringCount = 0;//ベッド近くの(もしくは繋がっている)部屋から入った子供の数

    private int m_LockRequestCount = 0;
    private float m_LastExitTime = 0f;

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 jumpPoint;
        public Vector3 stayPoint;
        public Vector3 exitPoint;
        public Vector3 sleepPoint;
        public float thresholdPointReachTime;
        public float sitTime;
        public float stayPointReachTime;
        public float stayAnimTime;
        public Vector3 jumpPointHigh;
        public int jumpCountMax;
        public int jumpCountMin;
        public int termCountMin;
        public int termCountMax;


        public float actionStartTiming;
        public float action2StartTiming;
        public float diveJumpHeight;
        public Vector3 diveLandingOffset;
        public ActionType actionType;
        public float actionTime;
        public Vector3 actionPoint;
        public float situpTime;

        public float minPlayTime;
        public float maxPlayTime;

        public int index;
    }
    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(m_EntryPoint.ToArray());
    }

    public override bool IsBusy()
    {
        return m_EnteringCount > 0;
    }

    /// <summary>
    /// Besides answering, this clamps m_EnteringCount back to the maximum whenever the count is at
    /// or above it.
    /// </summary>
    public override bool IsAllBusy()
    {
        if(m_EnteringCount >= m_MaxEnteringCount)
        {
            m_EnteringCount = m_MaxEnteringCount;
            return true;
        }
        return false;
    }
    public override bool IsBusyByEntryPoint(int i)
    {
        return IsAllBusy();
    }

    public override bool IsPlayingAnimation()
    {
        return IsAllBusy();
    }

    /// <summary>
    /// Clears every slot and the sleep flag at once, whatever the count was.
    /// </summary>
    public void Finish()
    {
        m_EnteringCount = 0;
        for (int i = 0; i < m_EntryPoint.Count; i++)
        {
            m_isEntering[i] = false;
        }
        m_isSleeping = false;
    }

    /// <summary>
    /// Frees only the given slot, but clearing m_isSleeping here reopens the bed even if another
    /// slot is still held.
    /// </summary>
    public void Finish(int index)
    {
        --m_EnteringCount;
        m_isEntering[index] = false;
        m_isSleeping = false;
    }

    protected override void Awake()
    {
        base.Awake();

        m_EnteringCount = 0;
        for (int i = 0; i < m_EntryPoint.Count; i++)
        {
            m_isEntering.Add(false);
        }
        m_isSleeping = false;
    }

    /// <summary>
    /// index must lie within m_dustParticle, because the null check covers the list and its element
    /// but not the range.
    /// </summary>
    public void EmmitDustParticle(int index)
    {
        if (m_dustParticle!=null && m_dustParticle[index]!=null)
        {
            m_dustParticle[index].Play();
        }
    }

    /// <summary>
    /// Scans slots in order and works on the first free one. If that slot's entry point is beyond
    /// the distance limit, the call returns null without trying later slots.
    /// </summary>
    protected override Param IsUsable(Character chara)
    {
        if (IsAllBusy())
        {
            return null;
        }

        //寝てたり落ちてる時はダメ
        if (m_isSleeping)
        {
            return null;
        }

        Vector3 relativePosition = chara.transform.localPosition - this.transform.localPosition;

        for (int i = 0; i < m_MaxEnteringCount; i++)
        {
            if (m_isEntering[i])
            {
                continue;
            }

            Vector3 entryPoint = RevisionTurn(m_EntryPoint[i]);
            if ((entryPoint - relativePosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                return null;
            }

            bool isDive = true;

            // Only a character entering an empty bed rolls for a dive, and anyone joining an
            // occupied bed always dives, so a sleep only happens alone. With diveParsent at 30, a
            // roll below 30 out of 0 to 100 gives a dive about 30% of the time.
            if(m_EnteringCount == 0)
            {
                isDive = (Random.Range(0.0f, 100.0f) < diveParsent) ? true : false;
            }
            else
            {
                isDive = true;
            }

            m_EnteringCount++;
            m_isEntering[i] = true;
            m_isSleeping = !isDive;

            RoutineParam routineParam = new RoutineParam()
            {
                entryPoint = entryPoint,
                jumpPoint = RevisionTurn(m_JumpPoint[i]),
                exitPoint = RevisionTurn(m_ExitPoint[i]),
                minPlayTime = minPlayTime,
                maxPlayTime = maxPlayTime,
            };

            if(isDive == true)
            {
                routineParam.actionStartTiming = diveStartTiming;
                routineParam.actionTime = diveTime;
                routineParam.actionPoint = RevisionTurn(divePoint[i]);
                routineParam.situpTime = diveSitupTime;

                routineParam.action2StartTiming = diveAnimeSwitchTiming;
                routineParam.diveJumpHeight = diveJumpHeight;

                // Unlike the other points, the landing offset is passed on without RevisionTurn.
                routineParam.diveLandingOffset = diveLandingOffset[i];

                routineParam.actionType = ActionType.Dive;
            }
            else
            {
                routineParam.sleepPoint = RevisionTurn(m_SleepPoint[i]);

                routineParam.thresholdPointReachTime = m_ThresholdPointReachTime;
                routineParam.sitTime = m_SitTime;
                routineParam.jumpPointHigh = RevisionTurn(m_JumpPositionHigh[i]);
                routineParam.jumpCountMax = m_JumpCountMAX;
                routineParam.jumpCountMin = m_JumpCountMIN;
                routineParam.termCountMax = m_TermCountMAX;
                routineParam.termCountMin = m_TermCountMIN;

                routineParam.actionType = ActionType.Sleep;
            }

            // Slot index, the same value that Finish(index) and EmmitDustParticle take.
            routineParam.index = i;

            return CreateParam(changeState, routineParam);
        }

        return null;
    }

    /// <summary>
    /// Opening is unconditional, while CloseDoor only closes once nobody is counted inside.
    /// </summary>
    public void OpenDoor()
    {
        m_CloseDoorObjects.ForEach(o => o.SetActive(false));
        m_OpenDoorObjects.ForEach(o => o.SetActive(true));
    }

    public void CloseDoor()
    {
        if (!IsBusy())
        {
            m_CloseDoorObjects.ForEach(o => o.SetActive(true));
            m_OpenDoorObjects.ForEach(o => o.SetActive(false));
        }
    }

    public bool IsAnimating()
    {
        return GetComponent<Animation>().isPlaying;
    }

    //ベッドが見えてるならSEを鳴らす
    public void PlaySE()
    {
        // Visibility comes from this object's own Renderer, which Unity reports as visible to any
        // camera, including the editor's scene view.
        bool visible = this.GetComponent<Renderer>().isVisible;
        if(visible == true)
        {
            EL_Singleton<SoundManager>.GetInstance()
                      .Play(SoundManager.SE.BallPool, -1);
        }
    }

}
