/*
 * Lets characters either enter a house or take a slide route, and tracks how many are inside with
 * one counter. IsUsable hands out the slot whose index equals the current count. It builds a
 * RoutineParam from that slot's turn-corrected points, and the extra slots beyond
 * m_MaxEnteringCount get the Sliding state. Door and light objects follow request counters, so the
 * door shows closed again only when every open request has been closed. A static list of live
 * houses lets callers pick a random fixed house that still has room.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SnowBrickHouse : DecopartsManager
{
	/// <summary>
	/// Entry, threshold and stay points are parallel arrays indexed by slot, and IsUsable reads
	/// them up to m_MaxEnteringCount + m_AdditionalPlayableNyanko.
	/// </summary>
	[SerializeField] Vector3[] m_EntryPoints;
	[SerializeField] Vector3[] m_ThresholdPoints;
	[SerializeField] Vector3[] m_StayPoints;
	[SerializeField] GameObject m_CloseDoorObject;
	[SerializeField] GameObject m_OpenDoorObject;
	[SerializeField] GameObject m_LightOnObject;
	[SerializeField] GameObject m_LightOffObject;
	[SerializeField] float      m_ThresholdPointReachTime = 0.8f;
	[SerializeField] float      m_StayPointReachTime = 0.8f;
	[SerializeField] float      m_StayAnimTime = 0.8f;

	//屋根の上
	[SerializeField] public Vector3 m_RoofPoint;
	/// <summary>
	/// Local points, converted one by one through TransformPoint in GetRouteForBehindTheHouse.
	/// </summary>
	[SerializeField] Vector3[] m_RouteToGoBehindTheHouse;

	//屋根の上の待機地点
	[SerializeField] public Vector3 m_WaitPoint;
	//滑り経路
	[SerializeField] Vector3[] m_SliderRoute;
	//経路間の移動時間
	[SerializeField] float[] m_SlideTime;

	//出口
	[SerializeField] Vector3 m_ExitPoint;

	/// <summary>
	/// Slots below this count enter the house; the m_AdditionalPlayableNyanko slots above it slide
	/// instead.
	/// </summary>
	[SerializeField] int m_MaxEnteringCount = 2;
	/// <summary>
	/// Number of OpenDoor calls not yet matched by CloseDoor.
	/// </summary>
	int m_OpenDoorRequestCount;
	/// <summary>
	/// Occupied slots; because the next slot handed out equals this value, slots fill strictly in
	/// order.
	/// </summary>
	int m_EnteringCount;
	/// <summary>
	/// Animations are suppressed while this is above zero.
	/// </summary>
	int m_LockRequestCount;

	[SerializeField]
	int      m_MinStayCount = 3;
	[SerializeField]
	int      m_MaxStayCount = 5;

	[SerializeField]
	float    m_ExitRoomInterval = 1.0f;
	/// <summary>
	/// Time.time of the last exit that CanExitRoom allowed.
	/// </summary>
	float    m_LastExitTime;

	[SerializeField]
	int      m_AdditionalPlayableNyanko = 1;
   
    /// <summary>
    /// Held by SemaphoreForSlide so only one character slides at a time.
    /// </summary>
    bool     WaitForOtherSlideEnd;

	public enum AnimeState
	{
		EnteringHouse = 0,
		Sliding,
	}

    [SerializeField] CharacterState changeState = CharacterState.Decoparts_SnowBrickHouse;

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 thresholdPoint;
		public Vector3 stayPoint;
		public float thresholdPointReachTime;
		public float stayPointReachTime;
		public float stayAnimTime;
		public int   minStayCount;
		public int   maxStayCount;
		public SnowBrickHouse.AnimeState state;
	};

	/// <summary>
	/// Shared by all instances: filled in Awake and emptied in OnDestroy.
	/// </summary>
	static List<SnowBrickHouse> decoHouses = new List<SnowBrickHouse>();

	public override Vector3[] GetEntryPoints() { return RevisionTurn(m_EntryPoints); }

	public override bool IsBusy() 
    { 
        return m_EnteringCount > 0; 
    }
	
    public override bool IsAllBusy() 
    { 
        // With the defaults 2 + 1, the house is full at three occupants.
        return m_EnteringCount >= m_MaxEnteringCount + m_AdditionalPlayableNyanko; 
    }

	public override bool IsBusyByEntryPoint(int i) 
	{
		// Entry points are not tracked one by one, so any index reports busy only when the whole
		// house is full.
		return IsAllBusy();
	}
	
    public override bool IsPlayingAnimation() 
    { 
        return IsAllBusy();
    }
    
    /// <summary>
    /// Frees one slot; the light goes off only once the count reaches zero, because SetLight(false)
    /// checks it.
    /// </summary>
    public void Finish() 
	{ 
		m_EnteringCount--;
		SetLight(false, false);
	}

	protected override void Awake() 
	{
		base.Awake();
		m_EnteringCount = 0;
        WaitForOtherSlideEnd = false;
        decoHouses.Add( this );
	}

	void OnDestroy() { decoHouses.Remove( this ); }


	public static SnowBrickHouse GetRandomDecoHouse()
	{
		if( decoHouses.Count == 0 )
			return null;

		SnowBrickHouse[] sh = decoHouses.Where(house => {
			// Drops destroyed entries and entries without a manager, then keeps houses that are
			// fixed and not full.
			if(house == null || house.objManager == null)
				return false;
			return (house.objManager.IsFixed() && !house.IsAllBusy());
		}).ToArray();
		if( sh.Length <= 0 )
			return null;
		
		// The integer Range excludes its maximum, so every candidate is equally likely.
		return sh[UnityEngine.Random.Range(0, sh.Length)];
	}
	
    protected override Param IsUsable(Character chara)
	{
        if (IsAllBusy())
			return null;
		
		Vector3 charaRoomPos = chara.transform.localPosition - transform.localPosition;
		for( int i = 0; i < m_MaxEnteringCount + m_AdditionalPlayableNyanko; i ++ )
		{
			// Occupied slots are skipped, so the first slot examined is always the one at
			// m_EnteringCount.
			if( i < m_EnteringCount )
				continue;

			Vector3 entryPoint = RevisionTurn(m_EntryPoints[i]);
			// A character too far from that slot's entry point is refused outright; later slots
			// are not tried.
			if( (entryPoint - charaRoomPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR )
				return null;

			// The slot is reserved before the param is built, and Finish must be called later to
			// release it.
			m_EnteringCount ++;
			RoutineParam prm = new RoutineParam();
			prm.entryPoint           = entryPoint;
			prm.thresholdPoint       = RevisionTurn(m_ThresholdPoints[i]);
			prm.stayPoint            = RevisionTurn(m_StayPoints[i]);
			prm.thresholdPointReachTime = m_ThresholdPointReachTime;
			prm.stayPointReachTime      = m_StayPointReachTime;
			prm.stayAnimTime            = m_StayAnimTime;
			
			prm.minStayCount                = m_MinStayCount;
			prm.maxStayCount                = m_MaxStayCount;

			// With the defaults, slots 0 and 1 enter the house and slot 2 slides.
			if(i < m_MaxEnteringCount)
				prm.state = AnimeState.EnteringHouse;
			else
				prm.state = AnimeState.Sliding;

			return CreateParam(changeState, prm);
		}

		return null;
	}

	/// <summary>
	/// Lock and unlock requests are counted, so each lock needs its own unlock.
	/// </summary>
	public void RequestLockAnimation(bool isLock)
	{
		if(isLock)
			m_LockRequestCount++;
		else
			m_LockRequestCount--;
	}

	public void OpenDoor()
	{
		m_CloseDoorObject.SetActive(false);
		m_OpenDoorObject.SetActive(true);
		// Each OpenDoor must be paired with a CloseDoor for the door to show closed again.
		m_OpenDoorRequestCount ++;
	}

	public void CloseDoor()
	{
		m_OpenDoorRequestCount --;
		// The closed door is shown only when the count is exactly zero; a surplus CloseDoor leaves
		// it below zero until ResetDoor.
		if( m_OpenDoorRequestCount == 0 )
		{
			m_CloseDoorObject.SetActive( true );
			m_OpenDoorObject.SetActive( false );
		}
	}

	public void ResetDoor()
	{
		// Discards any outstanding open requests.
		m_OpenDoorRequestCount = 0;
		m_CloseDoorObject.SetActive( true );
		m_OpenDoorObject.SetActive( false );
	}

	/// <summary>
	/// True turns the light on; false turns it off only when nobody is inside; ForceToTurnOff also
	/// zeroes the occupancy count and turns it off regardless.
	/// </summary>
	public void SetLight(bool flag, bool ForceToTurnOff = false)
	{
		if( flag )
		{
			m_LightOnObject.SetActive( true );
			m_LightOffObject.SetActive( false );
		}
		else if( !flag && m_EnteringCount == 0 )
		{
			m_LightOnObject.SetActive( false );
			m_LightOffObject.SetActive( true );
		}

		if( ForceToTurnOff )
		{
			m_EnteringCount = 0;
			m_LightOnObject.SetActive( false );
			m_LightOffObject.SetActive( true );
		}
	}
	
	public bool CanExitRoom()
	{
		// With an interval of 1.0 and the last exit at 10.0, a call at 10.5 returns false, while a
		// call at 11.2 returns true and records 11.2.
		if( Time.time - m_LastExitTime > m_ExitRoomInterval )
		{
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}

	public void PlayTapAnimation() {
		// When both tap clips exist, both are played in turn.
		if (!IsAnimating () && !IsLockingAnimation ()) {
			if(GetComponent<Animation>().GetClip("DecopartsTap") != null)
				GetComponent<Animation>().Play("DecopartsTap");
			
			if(GetComponent<Animation>().GetClip("DecopartsTap2") != null)
				GetComponent<Animation>().Play("DecopartsTap2");
		}
	}
	public void PlayAnimation()
	{
		if (!IsAnimating () && !IsLockingAnimation ()) {
			// The maximum is exclusive and one is subtracted first: with 4 clips the index is 0 to
			// 2, giving DecoHouse0 to DecoHouse2.
			int index = UnityEngine.Random.Range(0, GetComponent<Animation>().GetClipCount() - 1);
			GetComponent<Animation>().Play("DecoHouse" + index.ToString());
		}
	}

	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}
	bool IsLockingAnimation()
	{
		return m_LockRequestCount > 0;
	}

	public Vector3[] GetRouteForBehindTheHouse()
	{
		Vector3[] points = new Vector3[m_RouteToGoBehindTheHouse.Length];
		for(int i = 0; i < points.Length; i++)
		{
			points[i] = TransformPoint(m_RouteToGoBehindTheHouse[i]);
		}

		return points;
	}

	public Vector3 GetRoofPoint()
	{
		return TransformPoint( m_RoofPoint );
	}


	public Vector3 GetWaitPoint()
	{
		return TransformPoint( m_WaitPoint );
	}

    /// <summary>
    /// True acquires the flag and returns false if it is already held; false always releases it.
    /// </summary>
    public bool SemaphoreForSlide(bool flag)
    {
        if( flag == false )
        {
            WaitForOtherSlideEnd = false;
            return true;
        }

        if( WaitForOtherSlideEnd == true )
            return false;

        WaitForOtherSlideEnd = true;
        return true;
    }

    public Vector3[] GetSLideRoute()
	{
		Vector3[] points = new Vector3[m_SliderRoute.Length];
		for(int i = 0; i < points.Length; i++)
		{
			points[i] = TransformPoint(m_SliderRoute[i]);
		}

		return points;
	}

	public float[] GetSlideTime()
	{
		// There must be one time per segment: 4 route points need 3 times, otherwise an error is
		// logged and null is returned.
		if(m_SlideTime.Length != m_SliderRoute.Length - 1)
		{
			Debug.LogError(" Array Length is not matched");
			return null;
		}

		return m_SlideTime;
	}


	public Vector3 GetExitPoint()
	{
		return TransformPoint( m_ExitPoint );
	}
}
