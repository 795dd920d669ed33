/*
 * Runs a church decoration that characters walk into. IsUsable admits a nearby character while
 * fewer than m_MaxEnteringCount are inside, raising m_EnteringCount and handing its state a
 * RoutineParam of turned points and timings. Finish lowers the count again, and once nobody is
 * left it turns the light off and stops the bell sound. The door is swapped through a request
 * count, so every OpenDoor needs a matching CloseDoor. Each live house is kept in a static list
 * that GetRandomDecoHouse picks from.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChurchHouse : DecopartsManager
{
    /// <summary>
    /// Positions relative to the house, passed through RevisionTurn before they are compared with a
    /// character or handed to its routine.
    /// </summary>
    [SerializeField] private Vector3 m_EntryPoint;
    [SerializeField] private Vector3 m_ThresholdPoint;
    [SerializeField] private Vector3 m_StayPoint;

    [SerializeField] private GameObject m_CloseDoorObject;
    [SerializeField] private GameObject m_OpenDoorObject;
    [SerializeField] private GameObject m_LightOnObject;
    [SerializeField] private GameObject m_LightOffObject;

    [SerializeField] public ChurchBell m_BellObject;

    /// <summary>
    /// These timings and counts are only copied into each RoutineParam; the house itself never acts
    /// on them.
    /// </summary>
    [SerializeField] private float m_ThresholdPointReachTime = 0.8f;
    [SerializeField] private float m_StayPointReachTime = 0.8f;
    [SerializeField] private float m_StayAnimTime = 0.8f;

    /// <summary>
    /// Upper bound that IsAllBusy compares m_EnteringCount against; a value of 0 makes the house
    /// always report itself fully busy.
    /// </summary>
    [SerializeField] private int m_MaxEnteringCount = 2;
    [SerializeField] private int m_MinStayCount = 3;
    [SerializeField] private int m_MaxStayCount = 5;

    [SerializeField] private float m_ExitRoomInterval = 1.0f;

    [SerializeField] private CharacterState changeState = CharacterState.Decoparts_ChurchHouse;

    /// <summary>
    /// Net number of OpenDoor calls not yet matched by CloseDoor; the closed door shows again only
    /// when this falls back to 0.
    /// </summary>
    private int m_OpenDoorRequestCount = 0;
    private int m_EnteringCount = 0;//渡り廊下から入った神父の数

    /// <summary>
    /// Outstanding RequestLockAnimation(true) calls; while this is above 0, both tap and idle
    /// animations are refused.
    /// </summary>
    private int m_LockRequestCount = 0;
    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 thresholdPoint;
        public Vector3 stayPoint;

        public float thresholdPointReachTime;
        public float stayPointReachTime;
        public float stayAnimTime;

        public int minStayCount;
        public int maxStayCount;
    }

    /// <summary>
    /// Shared by all houses so GetRandomDecoHouse can choose across the scene; entries are added in
    /// Awake and removed in OnDestroy.
    /// </summary>
    static List<ChurchHouse> decoHouses = new List<ChurchHouse>();

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(new Vector3[]{
            m_EntryPoint,
        });
    }

    public override bool IsBusy()
    {
        return m_EnteringCount > 0;
    }

    public override bool IsAllBusy()
    {
        return m_EnteringCount >= m_MaxEnteringCount;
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
    /// With two characters inside, the first Finish leaves the light and bell running, because both
    /// only stop once the count reaches 0.
    /// </summary>
    public void Finish()
    {
        --m_EnteringCount;
        SetLight(false);

        if (m_EnteringCount < 1 && m_BellObject != null)
        {
            m_BellObject.StopSE();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        m_EnteringCount = 0;
        decoHouses.Add(this);
    }

    public void DingDong()
    {
        if (m_BellObject != null)
        {
            m_BellObject.StartSwinging();
        }
    }

    void OnDestroy()
    {
        decoHouses.Remove(this);
    }

    // 教会のインスタンスから、ランダムで1件選ぶ（1件も無い場合はnull）
    public static ChurchHouse GetRandomDecoHouse()
    {
        // 1件も無い場合はnullを返す
        if (decoHouses.Count == 0)
        {
            return null;
        }

        // 良さそうなやつだけに絞り込む
        var usableHouses = decoHouses.Where(house => {
            if (house == null) return false;
            if (house.objManager == null) return false;
            // 未使用の状態から使用できるようになっているかどうか
            if (house.objManager.IsFixed() == false) return false;
            // メインで登場することを考えて、ビジー状態（他のアクションをしている）ものは除外する
            if (house.IsAllBusy()) return false;
            return true;
        }).ToArray();

        // 該当する教会が無い場合はnullを返す
        if (usableHouses.Length <= 0)
        {
            return null;
        }
        // 良さそうなやつだけに絞り込んだものから、ランダムで1件返す
        return usableHouses[UnityEngine.Random.Range(0, usableHouses.Length)];
    }

    /// <summary>
    /// Returns null when the house is full or when the character is farther than the entry limit
    /// (compared as squared distance between local positions) from the turned entry point;
    /// otherwise it reserves a place before building the parameters.
    /// </summary>
    protected override Param IsUsable(Character chara)
    {
        if (IsAllBusy())
        {
            return null;
        }

        Vector3 relativePosition = chara.transform.localPosition - this.transform.localPosition;

        Vector3 entryPoint = RevisionTurn(m_EntryPoint);

        // Every path through the body returns on its first pass, so each call admits at most one
        // character.
        for (int i = 0; i < m_MaxEnteringCount; ++i)
        {
            if ((entryPoint - relativePosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                return null;
            }

            m_EnteringCount++;

            RoutineParam routineParam = new RoutineParam()
            {
                entryPoint = entryPoint,
                thresholdPoint = RevisionTurn(m_ThresholdPoint),
                stayPoint = RevisionTurn(m_StayPoint),

                thresholdPointReachTime = m_ThresholdPointReachTime,
                stayPointReachTime = m_StayPointReachTime,
                stayAnimTime = m_StayAnimTime,

                minStayCount = m_MinStayCount,
                maxStayCount = m_MaxStayCount,
            };

            return CreateParam(changeState, routineParam);
        }

        return null;
    }

    /// <summary>
    /// Calls nest: two lock requests need two unlock requests before animations may play again.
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

    public void OpenDoor()
    {
        m_CloseDoorObject.SetActive(false);
        m_OpenDoorObject.SetActive(true);
        m_OpenDoorRequestCount++;
    }

    /// <summary>
    /// For example, two OpenDoor calls give a count of 2; the first CloseDoor leaves it at 1 and
    /// the door open, and the second reaches 0 and shows the door closed.
    /// </summary>
    public void CloseDoor()
    {

        m_OpenDoorRequestCount--;
        if (m_OpenDoorRequestCount == 0)
        {
            m_CloseDoorObject.SetActive(true);
            m_OpenDoorObject.SetActive(false);
        }
    }

    /// <summary>
    /// Drops every pending open request at once and forces the closed look, whatever the count was.
    /// </summary>
    public void ResetDoor()
    {

        m_OpenDoorRequestCount = 0;
        m_CloseDoorObject.SetActive(true);
        m_OpenDoorObject.SetActive(false);

    }

    /// <summary>
    /// Turning the light on always applies, but turning it off is ignored while any character is
    /// still counted as inside.
    /// </summary>
    public void SetLight(bool flag)
    {
        if (flag)
        {
            m_LightOnObject.SetActive(true);
            m_LightOffObject.SetActive(false);
        }
        else if (!flag && m_EnteringCount == 0)
        {
            m_LightOnObject.SetActive(false);
            m_LightOffObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns true at most once per m_ExitRoomInterval seconds and records that moment. With an
    /// interval of 1.0 and a last exit at 5.2, a call at 6.0 gets false, and a call at 6.3 gets
    /// true and stores 6.3.
    /// </summary>
    public bool CanExitRoom()
    {
        //連続で出入りすると挙動が変になるので適度に時間制限
        if (Time.time - m_LastExitTime > m_ExitRoomInterval)
        {
            m_LastExitTime = Time.time;
            return true;
        }

        return false;
    }

    private float m_LastExitTime = 0f;

    /// <summary>
    /// Each tap clip is played only if the Animation component holds a clip of that name.
    /// </summary>
    public void PlayTapAnimation()
    {
        if (IsAnimating() || IsLockingAnimation())
        {
            return;
        }

        if (GetComponent<Animation>().GetClip("DecopartsTap") != null)
        {
            this.GetComponent<Animation>().Play("DecopartsTap");
        }

        if (GetComponent<Animation>().GetClip("DecopartsTap2") != null)
        {
            this.GetComponent<Animation>().Play("DecopartsTap2");
        }
    }
    public void PlayAnimation()
    {
        if (IsAnimating() || IsLockingAnimation())
        {
            return;
        }


        var animations = GetComponent<Animation>();
        // The int form of Random.Range excludes its maximum, so with 4 clips the index runs from 0
        // to 2 and the clip played is DecoHouse0 to DecoHouse2.
        var clipIndex = UnityEngine.Random.Range(0, animations.GetClipCount() - 1);

        GetComponent<Animation>().Play("DecoHouse" + clipIndex);
    }

    public bool IsAnimating()
    {
        return GetComponent<Animation>().isPlaying;
    }

    private bool IsLockingAnimation()
    {
        return m_LockRequestCount > 0;
    }

}
