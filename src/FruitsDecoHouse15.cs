/*
 * Manages characters entering and leaving a house decoration through per-entry point sets.
 * IsUsable claims a free entry point within range, records it both in the `used` bitmask and in
 * m_EnteringCount, and returns a RoutineParam with the turned points, timings and the bit to hand
 * back to Finish. While characters move through, OpenDoor and CloseDoor reference-count each
 * door's visuals, RequestLockAnimation suppresses tap and random clips, and CanExitRoom spaces out
 * departures. A static list of live instances lets GetRandomDecoHouse pick one whose objManager
 * reports IsFixed and that is not full.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Two-door house; m_EnteringCount caps how many are inside and each entry point has its own set of
/// points and door.
/// </summary>
public class FruitsDecoHouse15 : DecopartsManager
{
	#region Animation
    [SerializeField]
    public float m_ThresholdPointReachTime = 0.8f;

    [SerializeField]
    public float m_StayPointReachTime = 0.8f;

    [SerializeField]
    public float m_StayAnimTime = 0.8f;
	#endregion

	#region Require Param
    [SerializeField]
    protected Vector3[]  m_EntryPoint;
    [SerializeField]
    protected Vector3[]  m_ThresholdPoint;
    [SerializeField]
    protected Vector3[]  m_ThresholdReversePoint;
    [SerializeField]
    protected Vector3[]  m_MiddlePointOne;
    [SerializeField]
    protected Vector3[]  m_MiddlePointTwo;
    [SerializeField]
    protected Vector3[]  m_StayPoint;
    [SerializeField]
    protected Vector3[]  m_ExitPoint;

    /// <summary>
    /// IsUsable loops over this many entries, so every point array needs at least this many
    /// elements.
    /// </summary>
    [SerializeField]
    protected int m_MaxEnteringCount = 2;
    [SerializeField]
    public int m_MinStayCount = 3;
    [SerializeField]
    public int m_MaxStayCount = 5;

    [SerializeField]
    public float m_ExitRoomInterval = 1.0f;
	#endregion

	[SerializeField]
    private bool simultaneousUse = false;

    [SerializeField]
    public CharacterState changeState = CharacterState.Decoparts_FruitsDecoHouse15;

    [SerializeField]
    protected GameObject[] m_CloseDoorObject;
    [SerializeField]
    protected GameObject[] m_OpenDoorObject;

	#region Private Members
    private int   m_EnteringCount = 0;
    /// <summary>
    /// One counter per door, so pIndex for the door methods must be 0 or 1.
    /// </summary>
    private int[] m_OpenDoorRequestCount = new int[2];
    /// <summary>
    /// While this is above zero, PlayTapAnimation and PlayAnimation do nothing.
    /// </summary>
    private int   m_LockRequestCount = 0;
    private float m_LastExitTime = 0.0f;
    /// <summary>
    /// Claimed entry points, with bit i for entry i.
    /// </summary>
    private int   used;
	#endregion

    /// <summary>
    /// The parameters are used in the Decoparts routine.
    /// </summary>
    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 thresholdPoint;
        public Vector3 thresholdReversePoint;
        public Vector3 stayPoint;
        public Vector3 middlePointOne;
        public Vector3 middlePointTwo;
        public Vector3 exitPoint;
        public float thresholdPointReachTime;
        public float stayPointReachTime;
        public float stayAnimTime;
        public int   minStayCount;
        public int   maxStayCount;
        public int   index;
        public int   useFlag;
    }

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(m_EntryPoint);
    }

    public override bool IsBusy()
	{
        return used != 0;
	}

    /// <summary>
    /// Shared by all instances; Awake adds each one and OnDestroy removes it, so the list holds
    /// only houses that have not been destroyed.
    /// </summary>
    static List<FruitsDecoHouse15> decoHouses = new List<FruitsDecoHouse15>();
    protected override void Awake()
    {
        base.Awake();
        decoHouses.Add(this);
    }

    void OnDestroy()
    {
        decoHouses.Remove(this);
    }

    public static FruitsDecoHouse15 GetRandomDecoHouse() {
        if(decoHouses.Count == 0) return null;
        // The null test also drops destroyed Unity objects, because they compare equal to null.
        var filteredDecoHouses = decoHouses.Where(house => house != null && house.objManager != null && 
                                                house.objManager.IsFixed() && !house.IsAllBusy()).ToArray();
        if(filteredDecoHouses.Length <= 0) return null;
        return filteredDecoHouses[Random.Range(0, filteredDecoHouses.Length)];
    }

    public override bool IsAllBusy()
    {
        // Counts characters rather than bits, so it follows Finish and ResetDoor, not `used`.
        return m_EnteringCount >= m_MaxEnteringCount;
    }

    public override bool IsPlayingAnimation()
    {
        // Without simultaneousUse one character counts as playing; with it, only a full house
        // does.
        return !simultaneousUse ? IsBusy() : IsAllBusy();
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        if (simultaneousUse) return ((used & (1 << entryPointIndex)) != 0);
        else return IsBusy();
    }

	/// <summary>
	/// The task is called to end the FruitsDecoHouse15.
	/// </summary>
	public void Finish(int pIndex)
	{
		// Expects the useFlag bit from RoutineParam, for example 2 for entry 1, and clears it.
		used = used & ~pIndex;
		m_EnteringCount--;
		// The clamp stops extra Finish calls, such as those after ResetDoor, from driving the
		// count negative.
		if (m_EnteringCount < 0) m_EnteringCount = 0;
    }

	/// <summary>
	/// Interface that returns the parameters of a usable.
	/// </summary>
	/// <returns>Parameters.</returns>
	/// <param name="chara">Chara.</param>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
        if (IsAllBusy())
            return null;

        Vector3 charaLocalPosition = chara.transform.localPosition - transform.localPosition;

        for (int i = 0; i < m_MaxEnteringCount; ++i)
        {
            Vector3 entryPoint = RevisionTurn(m_EntryPoint[i]);

            int bitPos = 1 << i;

            if ((bitPos & used) != 0)
                continue;

            if ((entryPoint - charaLocalPosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
                continue;

            RoutineParam param = new RoutineParam();
            param.entryPoint = RevisionTurn(m_EntryPoint[i]);
            param.thresholdPoint = RevisionTurn(m_ThresholdPoint[i]);
            param.stayPoint = RevisionTurn(m_StayPoint[i]);
            param.middlePointOne = RevisionTurn(m_MiddlePointOne[i]);
            param.middlePointTwo = RevisionTurn(m_MiddlePointTwo[i]);
            param.exitPoint = RevisionTurn(m_ExitPoint[i]);
            param.stayAnimTime = m_StayAnimTime;
            param.minStayCount = m_MinStayCount;
            param.maxStayCount = m_MaxStayCount;
            param.index = i;
            param.useFlag = bitPos;

            param.thresholdReversePoint = RevisionTurn(m_ThresholdReversePoint[i]);
            param.thresholdPointReachTime = m_ThresholdPointReachTime;
            param.stayPointReachTime = m_StayPointReachTime;

            // Both records are updated together, and Finish undoes both.
            used |= bitPos;
            m_EnteringCount++;

            return CreateParam(changeState, param);
        }
		return null;
	}


    public void RequestLockAnimation(bool isLock)
    {
        if (isLock) m_LockRequestCount++;
        else m_LockRequestCount--;
    }

    public void OpenDoor(int pIndex)
    {
        m_CloseDoorObject[pIndex].SetActive(false);
        m_OpenDoorObject[pIndex].SetActive(true);
        m_OpenDoorRequestCount[pIndex]++;
    }

    public void CloseDoor(int pIndex)
    {
        // The closed visuals return only when the last open request is withdrawn; for example, two
        // OpenDoor(0) calls need two CloseDoor(0) calls.
        m_OpenDoorRequestCount[pIndex]--;
        if (m_OpenDoorRequestCount[pIndex] == 0)
        {
            m_CloseDoorObject[pIndex].SetActive(true);
            m_OpenDoorObject[pIndex].SetActive(false);
        }
    }

    /// <summary>
    /// Shows both doors closed and zeroes the request counts and m_EnteringCount; `used` is left
    /// unchanged.
    /// </summary>
    public void ResetDoor()
    {
        m_EnteringCount = 0;
        for(int i = 0; i < m_OpenDoorRequestCount.Length; ++i)
            m_OpenDoorRequestCount[i] = 0;

        for(int i = 0; i < m_CloseDoorObject.Length; ++i)
            m_CloseDoorObject[i].SetActive(true);

        for (int i = 0; i < m_OpenDoorObject.Length; ++i)
            m_OpenDoorObject[i].SetActive(false);
    }

    public bool CanExitRoom()
    {
        // The test is strictly greater. With an interval of 1.0 and a last exit at 5.0, a call at
        // 5.6 returns false, while one at 6.1 returns true and records 6.1.
        if (Time.time - m_LastExitTime > m_ExitRoomInterval)
        {
            m_LastExitTime = Time.time;
            return true;
        }
        return false;
    }

    public void PlayTapAnimation()
    {
        // Skipped while any clip is playing or a lock request is outstanding.
        if (IsAnimating() == false && IsLockingAnimation() == false)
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
		if (IsAnimating() == false && IsLockingAnimation() == false)
		{
			// The int upper bound is exclusive, so with four clips rand is 0 to 2 and "DecoHouse0"
			// through "DecoHouse2" can play.
			int rand = Random.Range(0, GetComponent<Animation>().GetClipCount() - 1);
			GetComponent<Animation>().Play("DecoHouse" + rand);
		}
    }

    /// <summary>
    /// Does nothing here; it is virtual, so a subclass may override it.
    /// </summary>
    public virtual void ToggleLightUp()
    {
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
