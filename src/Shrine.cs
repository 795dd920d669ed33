/*
 * Room-style furniture that up to five characters can enter at once, each claiming one bit of
 * m_UseMask tied to an entry point index. IsUsable builds a RoutineParam with the routes into and
 * out of the room, a sit point and sit time bounds, and the character returns its bit through
 * Finish. Every live instance registers in a static list so GetRandomDecoHouse can pick one that
 * is fixed and has a free slot. Door animations are reference counted across OpenDoor and
 * CloseDoor, idle and tap animations are held back while a lock count is positive, and CanExitRoom
 * spaces out exits in time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

/// <summary>
/// デコハウスマネージャー.
/// </summary>
public class Shrine : DecopartsManager
{
	public class EditorInfo
	{
		public Vector3 EntryPoint;    // 入口の位置
		public Vector3[] ToStayPoints; // にゃんこが中に入れる位置
		public Vector3[] ToExitPoints; // にゃんこが表に出れる位置
		public Vector3 StayPoint;     // にゃんこが踊ってる位置
		public Vector3 ExitPoint;     // にゃんこが外に出てから消える位置
	}

	public class RoutineParam
	{
		public bool		isEnteringMode;
		public int		useMask;
		public Vector3		entryPoint;
		public Vector3[]	toStayPoints;
		public Vector3		stayPoint;
		public Vector3[]	toExitPoints;
		public Vector3		exitPoint;
		public Vector3		sitPoint;
		public Vector3[]	sitThreasholdPoint;
		public int		minSitTimeSec;
		public int		maxSitTimeSec;
		public float		soundLength;
	};


	/// <summary>
	/// Slot count; IsAllBusy needs bits 0 to 4 set, (1 &lt;&lt; 5) - 1 = 31, and IsUsable reads
	/// m_EntryPoints[0..4], so that array needs at least five entries.
	/// </summary>
	private static int MAX_NYANKO_COUNT = 5;
	
	[SerializeField]
	public Vector3[] m_EntryPoints;

	[SerializeField]
	public Vector3[] m_ToStayPoints;
	[SerializeField]
	public Vector3 m_StayPoint;

	[SerializeField]
	public Vector3[] m_ToExitPoints;
	[SerializeField]
	public Vector3 m_ExitPoint;

	[SerializeField]
	private Vector3 m_SitPoint;
	
	[SerializeField]
	private Vector3[] m_SitThreasholdPoints;

	[SerializeField]
	private float m_SoundLength = 15.0f;

	/// <summary>
	/// Bit i is set while entry point i is taken and cleared by Finish.
	/// </summary>
	private int	m_UseMask;

	[SerializeField]
	private int m_MaxStandInLineCount = 10;

	[SerializeField]
	private float m_ExitRoomInterval = 1.0f;

	[SerializeField]
	private int m_MinSitTimeSec = 10;

	[SerializeField]
	private int m_MaxSitTimeSec = 30;
	
	[SerializeField]
	private Animation m_DoorLeft = null;
	[SerializeField]
	private Animation m_DoorRight = null;

	readonly string DOOR_ANIME_NAME = "SlidingDoor";
	readonly string DOOR_LEFT		= "_Left";
	readonly string DOOR_RIGHT		= "_Right";
	readonly string DOOR_OPEN		= "_Open";
	readonly string DOOR_CLOSE		= "_Close";
	/// <summary>
	/// Clip names join these parts, e.g. SlidingDoor_Left_Open, with ___turn appended when the
	/// object manager's TurnFlag is set.
	/// </summary>
	readonly string DOOR_TURN		= "___turn";

	/// <summary>
	/// Counts open requests not yet matched by CloseDoor; the doors only play their closing clips
	/// when it returns to zero.
	/// </summary>
	private int m_OpenDoorRequestCount = 0;
	private int m_LockRequestCount = 0;
	private float m_LastExitTime = 0.0f;

	/// <summary>
	/// Shared by all instances; Awake adds and OnDestroy removes, so the list tracks live houses.
	/// </summary>
	private static List<Shrine> decoHouses = new List<Shrine>();


	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints);
	}


	public override bool IsBusy()
	{
		return m_UseMask != 0;
	}
	
	public override bool IsAllBusy()
	{
		int busyFlag = (1 << MAX_NYANKO_COUNT) - 1;
		
		return (m_UseMask & busyFlag) == busyFlag;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (m_UseMask & (1 << entryPointIndex)) != 0;
	}
	
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}
	
	public void Finish(int useMask)
	{
		m_UseMask &= ~useMask;
	}

	
	protected override void Awake()
	{
		base.Awake();

		m_UseMask = 0;
		decoHouses.Add(this);
	}

	protected override void Update()
	{
		// Music stops on any frame the object manager reports the part as not fixed, checked after
		// the base update runs.
		base.Update();

		// 揺れが消えたら演奏停止
		if(objManager != null && !objManager.IsFixed()) StopBGM();
	}

	void OnDestroy()
	{
		decoHouses.Remove(this);
	}


	/// <summary>
	/// 使えるランダム部屋を持ってくる
	/// </summary>
	/// <returns>The random deco house.</returns>
	public static Shrine GetRandomDecoHouse()
	{
		if(decoHouses.Count == 0) return null;
		Shrine[] usableHouses = decoHouses.Where(house => {
			// Skips destroyed entries and those without an object manager, keeping only houses
			// that are fixed and still have a free slot.
			return house != null && house.objManager != null ? house.objManager.IsFixed() && !house.IsAllBusy() : false;
		}).ToArray();

		if(usableHouses.Length <= 0) return null;
		return usableHouses[UnityEngine.Random.Range(0, usableHouses.Length)];
	}


	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		Vector3 cp = chara.transform.localPosition - transform.localPosition;
		
		for(int i = 0; i < MAX_NYANKO_COUNT; i++)
		{
			// もう使われていないか？
			if(IsBusyByEntryPoint(i)) continue;;
			
			// 規定の入り口はキャラに近いか？
			Vector3 ep = RevisionTurn(m_EntryPoints[i]);
			if( (ep - cp).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;;
			RoutineParam param = new RoutineParam();
			switch(i)
			{
			case 0:	// にゃんこ[01]
				// 下に行くほど、部屋の奥
			case 1:	// にゃんこ[02]
			case 2:	// にゃんこ[03]
			case 3:	// にゃんこ[04]
				// Slots 0 to 3 start the routine in entering mode and slot 4 does not.
				param.isEnteringMode = true;
				break;

			case 4:	// にゃんこ[05]
			case 5:	// にゃんこ[06]
				param.isEnteringMode = false;
				break;
			}
			param.entryPoint		= RevisionTurn(m_EntryPoints[i]);
			param.toStayPoints		= RevisionTurn(m_ToStayPoints);
			param.stayPoint			= RevisionTurn(m_StayPoint);
			param.toExitPoints		= RevisionTurn(m_ToExitPoints);
			param.exitPoint			= RevisionTurn(m_ExitPoint);
			param.soundLength		= m_SoundLength;
			param.sitPoint			= RevisionTurn(m_SitPoint);
			param.sitThreasholdPoint= RevisionTurn(m_SitThreasholdPoints);
			param.minSitTimeSec		= m_MinSitTimeSec;
			param.maxSitTimeSec		= m_MaxSitTimeSec;
			param.useMask			= (1 << i);
			// The bit is claimed before the parameter is returned, so the slot counts as busy at
			// once.
			m_UseMask |= param.useMask;
			return CreateParam(CharacterState.Decoparts_Shrine, param);
		}

		return null;
	}

	/// <summary>
	/// アニメーション処理を、外部からロックする.
	/// </summary>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	public void RequestLockAnimation(bool isLock)
	{
		// Lock and unlock calls must be paired; animations stay blocked while more locks than
		// unlocks are outstanding.
		if(isLock)
		{
			++m_LockRequestCount;
		}
		else
		{
			--m_LockRequestCount;
		}
	}
	

	public IEnumerator OpenDoor()
	{
		string leftAnimeName = DOOR_ANIME_NAME + DOOR_LEFT + DOOR_OPEN;
		string rightAnimeName = DOOR_ANIME_NAME + DOOR_RIGHT + DOOR_OPEN;
		if(objManager.TurnFlag){
			leftAnimeName += DOOR_TURN;
			rightAnimeName += DOOR_TURN;
		}
		m_DoorLeft.Play(leftAnimeName);
		m_DoorRight.Play(rightAnimeName);
		++m_OpenDoorRequestCount;
		// Polling starts a frame after Play, then the coroutine waits until neither door clip is
		// playing.
		yield return null;

		while(m_DoorLeft.IsPlaying( leftAnimeName ) || m_DoorRight.IsPlaying( rightAnimeName )) {
			yield return null;
		}
		yield return null;
	}
	
	public IEnumerator CloseDoor()
	{
		--m_OpenDoorRequestCount;
		if(m_OpenDoorRequestCount == 0) {
			string leftAnimeName = DOOR_ANIME_NAME + DOOR_LEFT + DOOR_CLOSE;
			string rightAnimeName = DOOR_ANIME_NAME + DOOR_RIGHT + DOOR_CLOSE;
			if(objManager.TurnFlag){
				leftAnimeName += DOOR_TURN;
				rightAnimeName += DOOR_TURN;
			}
			m_DoorLeft.Play(leftAnimeName);
			m_DoorRight.Play(rightAnimeName);
			yield return null;
			while(m_DoorLeft.IsPlaying( leftAnimeName ) || m_DoorRight.IsPlaying( rightAnimeName )) {
				yield return null;
			}
		}
		yield return null;
	}

	public void ResetDoor()
	{
		// Clears pending open requests and puts both door transforms back at their local origin,
		// so the next OpenDoor starts from a count of one.
		m_OpenDoorRequestCount = 0;
		m_DoorLeft.Stop();
		m_DoorLeft.transform.localPosition = Vector3.zero;
		m_DoorRight.Stop();
		m_DoorRight.transform.localPosition = Vector3.zero;
	}

	public bool CanExitRoom()
	{
		// Allows one exit per m_ExitRoomInterval seconds across all callers; a true result also
		// restarts the interval, e.g. interval 1.0 with calls at 3.0 and 3.5 gives true then
		// false.
		if(Time.time - m_LastExitTime > m_ExitRoomInterval) {
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}

	public void PlayTapAnimation()
	{
		if(!IsAnimating () && !IsLockingAnimation ()) {
			if(GetComponent<Animation>().GetClip("DecopartsTap") != null) {
				GetComponent<Animation>().Play("DecopartsTap");
			}
			if(GetComponent<Animation>().GetClip("DecopartsTap2") != null) {
				GetComponent<Animation>().Play("DecopartsTap2");
			}
		}
	}
	
	
	public void PlayAnimation()
	{
		// アニメ中・アニメロック中は再生しない
		if(!IsAnimating () && !IsLockingAnimation ()) {
			// Random.Range with ints excludes the upper bound, so index runs from 0 to clip count
			// minus 2, naming clips DecoHouse0 upward.
			int index = Random.Range(0, GetComponent<Animation>().GetClipCount() - 1);
			GetComponent<Animation>().Play("DecoHouse" + index);
		}
	}

	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}

	private bool IsLockingAnimation()
	{
		return m_LockRequestCount > 0;
	}

	public void ReqPlayBGM(){
		PlayBGM ();
	}

	public void ReqStopBGM(){
		StopBGM ();
	}
}
