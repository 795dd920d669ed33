/*
 * Runs a building decoration with four action slots: entry points 0 and 1 start ENTERING routines
 * and entry points 2 and 3 start RIDE routines. IsUsable claims the first free slot in range by
 * setting its bit in m_UseMask and returns a RoutineParam that carries that bit. Finish(useMask)
 * releases the bit and lowers the entering count, and light and smoke are switched off only once
 * no entering character remains. A static list, filled in Awake and emptied in OnDestroy, lets
 * GetRandomDecoHouse pick any fixed house that is not full. The door and lock counters are
 * reference counts, so open/close and lock/unlock calls must come in pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * マンション
 */
public class TallHouse : DecopartsManager
{
	public enum ActionType
	{
		RIDE,       //テレビ見てる奴らに出会ったあと進む
		ENTERING,
	}	
	
	[Serializable]
	public class EnteringParams
	{
		public Vector3 m_ThresholdPoint;		//その場に止まる直前の座標
		public Vector3 m_StayPoint;				//その場に止まる座標
		public int	   m_MinStayCount = 3;		//最小滞在時間
		public int	   m_MaxStayCount = 5;      //最大滞在時間
		public float   stayAnimTime = 0.8f;		//人間とぶつかるぎりぎりを調整するために用意
	}
	
	[Serializable]
	public class RideParams
	{
		/// <summary>
		/// IsUsable indexes these lists with slot minus 2, so each list needs at least two
		/// elements.
		/// </summary>
		public List<Vector3> m_LandingPoints;	//モンスターが跳ねた着地位置
		public List<Vector3> m_SitPoints;		//ソファ等の座る位置
		public List<Vector3> m_SleepPoints;		//寝る位置
		public int 			 m_MinSleepSec = 10;		//最小睡眠時間（これより伸ばすならモーション伸ばしてよ）
		public int 			 m_MaxSleepSec = 30;    //最大睡眠時間
		public float 		 m_SitTime = 0.5f;		//座る時間を調整するためだけの時間
		public float 		 m_SitStartTiming = 0.5f;		//座り開始タイミング調整アニメーション内から取得するため用意
	}
	
	public class RoutineParam
	{
		public ActionType actionType;
		public int useMask;
		public Vector3 entryPoint;

		// IsEnteringのときしか設定しない
		public Vector3 thresholdPoint;
		public Vector3 stayPoint;
		public int 		 minStayCount;
		public int 		 maxStayCount;
		public float   stayAnimTime;

		//以下IsRideのときしか設定しない
		public Vector3 landingPoint;
		public Vector3 sleepPoint;
		public Vector3 sitPoint;
		public int 	   minSleepSec = 10;
		public int 	   maxSleepSec = 30;
		public float   sitTime = 0.5f;
		public float 		 sitStartTiming = 0.5f;
	}

	[SerializeField] float m_ExitRoomInterval = 1.0f;	//出る際に他のモンスターが来てしまったときの条件

	/// <summary>
	/// IsUsable reads slots 0 to 3 directly, so at least four points are needed, while IsAllBusy
	/// builds its mask from the list's Count.
	/// </summary>
	[SerializeField] List<Vector3> m_EntryPoints;	         //最大エントリーは4個
	[SerializeField] EnteringParams m_EnteringParams;        //ランダム移動条件
	[SerializeField] RideParams m_RideParams;				 //座ってるおっさんに遭遇したときの条件

	//ドア操作用オブジェクト
	[SerializeField] List<GameObject> m_CloseDoorObjects;		//しまってる扉のgameobject配列
	[SerializeField] List<GameObject> m_OpenDoorObjects;	    //開いてる扉のgameobject配列

	//ライト操作用オブジェクト
	[SerializeField] List<GameObject> m_LightOnObjects;			//ライトのついてる配列
	[SerializeField] List<GameObject> m_LightOffObjects;		//ライトのオフの配列

	//煙操作用オブジェクト
	[SerializeField] List<ParticleEmitter> m_SmokeParticles;		//煙操作用パーティクル配列

	/// <summary>
	/// OpenDoor increments this and CloseDoor decrements it; the door shows closed again only when
	/// it returns to 0.
	/// </summary>
	int m_OpenDoorRequestCount = 0;		//ドアを開いてくれってリクエスト投げてるキャラ数
	/// <summary>
	/// Counts characters that hold slot 0 or 1; SetLight(false) and SetSmog(false) do nothing while
	/// it is above 0.
	/// </summary>
	int m_EnteringCount = 0;			//ランダム移動中のキャラ数

	static readonly int MAX_ENTERING_COUNT = 2;
	static readonly int MAX_RIDE_COUNT = 2;

	/// <summary>
	/// Gives 4, the number of slots IsUsable scans.
	/// </summary>
	static readonly int MAX_ACTION_COUNT = MAX_ENTERING_COUNT + MAX_RIDE_COUNT;

	int m_LockRequestCount = 0;		//他のモーションと被らせないためのロック管理用リクエスト

	float m_LastExitTime = 0.0f;
	
	public override Vector3[] GetEntryPoints(){ return RevisionTurn(m_EntryPoints.ToArray()); }
	int m_UseMask = 0;			//このビットが一個でも立っていれば使用中であるという判定
	public override bool IsBusy(){ return m_UseMask != 0; }
	public override bool IsAllBusy()
	{
		// For example, 4 entry points give (1 << 4) - 1 = 15, so all four slot bits must be set.
		int allUseMask = ((int)(1 << m_EntryPoints.Count) - 1);
		return ((m_UseMask & allUseMask) == allUseMask);
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex) { return ((m_UseMask & (1 << entryPointIndex)) != 0); }
	public override bool IsPlayingAnimation() { return IsAllBusy(); }


	public void Finish(int useMask)
	{
		m_UseMask &= ~useMask;
		// Entering slots are bits 0 and 1, mask (1 << 2) - 1 = 3; a RIDE useMask such as 4 (slot
		// 2) leaves the count unchanged.
		if ((useMask & ((1 << MAX_ENTERING_COUNT) - 1)) != 0) m_EnteringCount--;
		SetLight(false);
		SetSmog(false);
	}

	protected override void Awake ()
	{
		base.Awake();
		m_UseMask = 0;
		m_EnteringCount = 0;
		decoHouses.Add(this);
	}

	private void OnDestroy()
	{
		decoHouses.Remove(this);
	}
	
	
	/// <summary>
	/// Static list shared by every instance, so destroyed houses must be removed in OnDestroy.
	/// </summary>
	private static List<TallHouse> decoHouses = new List<TallHouse>();
	
	public static TallHouse GetRandomDecoHouse()
	{
		if (decoHouses.Count == 0) return null;
		// A destroyed house compares equal to null under Unity's == operator and is skipped along
		// with houses whose manager is not fixed or that are full.
		var senterary = decoHouses.Where(house =>
		                                 !(house == null || house.objManager == null) && house.objManager.IsFixed() && !house.IsAllBusy());
		var things = senterary.ToArray();
		if (things.Length <= 0) return null;
		// The int overload of Random.Range excludes its upper bound, so any index from 0 to Length
		// - 1 can be chosen.
		return things[UnityEngine.Random.Range(0, things.Length)];
	}

	protected override Param IsUsable(Character chara)
	{
		//すべてのフラグが立っているならすでに誰かが使用していると判断し抜ける
		if(IsAllBusy())	
			return null;

		Vector3 charaLocalPos = chara.transform.localPosition - transform.localPosition;
		
		// Slots are scanned in order, so the lowest free slot in range wins, and the slot number
		// alone decides the action type.
		for ( int i = 0; i < MAX_ACTION_COUNT; i++)
		{
			//使っていない
			if (IsBusyByEntryPoint(i) == false )
			{
				//進入ポイントとの距離
				Vector3 entryPos = RevisionTurn(m_EntryPoints[i]);
				// Unlike Table, here the stored entry point is turned and compared with the raw
				// character offset.
				if ((entryPos - charaLocalPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
				{ 
					continue; 
				}
				RoutineParam param = new RoutineParam();
				param.entryPoint = TransformPoint(m_EntryPoints[i]);
				switch(i)
				{
					//エントリー1のものは人に話しかけられる様に止まって座る
					case 0:
					case 1:
						// Raised at claim time and lowered in Finish, which keeps the lights and
						// smoke on while this character is present.
						m_EnteringCount++;
						param.actionType	= ActionType.ENTERING;
						param.thresholdPoint = TransformPoint(m_EnteringParams.m_ThresholdPoint);
						param.stayPoint		 = TransformPoint(m_EnteringParams.m_StayPoint);
						param.stayAnimTime = m_EnteringParams.stayAnimTime;
						param.minStayCount = m_EnteringParams.m_MinStayCount;
						param.maxStayCount = m_EnteringParams.m_MaxStayCount;
						break;
					
					//エントリー2のものは人間の前まで来て、椅子に座ってるおっさん的なもの
					case 2:
					case 3:
						param.actionType   = ActionType.RIDE;
						// Slots 2 and 3 map to RideParams list elements 0 and 1.
						param.landingPoint = TransformPoint(m_RideParams.m_LandingPoints[i - MAX_ENTERING_COUNT]);
						param.sleepPoint   = TransformPoint(m_RideParams.m_SleepPoints[i - MAX_ENTERING_COUNT]);
						param.sitPoint     = TransformPoint(m_RideParams.m_SitPoints[i - MAX_ENTERING_COUNT]);
						param.minSleepSec  = m_RideParams.m_MinSleepSec;
						param.maxSleepSec  = m_RideParams.m_MaxSleepSec;
						param.sitTime      = m_RideParams.m_SitTime;
						param.sitStartTiming = m_RideParams.m_SitStartTiming;
						break;
				}

				// For example, slot 3 gives useMask 8; Finish later clears exactly this bit.
				param.useMask = 1 << i;
				m_UseMask |= param.useMask;
				return CreateParam(CharacterState.Decoparts_TallHouse,param);
			}
		}
		return null;
	}

	//マンション系はロック管理が必要
	public void RequestLockAnimation(bool isLock)
	{
		// Each true call must be matched by a false call; while the count is above 0, tap and
		// random animations are blocked.
		if (isLock) m_LockRequestCount++;
		else m_LockRequestCount--;
	}

	//明かりをつける処理用リクエスト受け付け
	public void SetLight(bool isEnable)
	{
		// Turning the light on always applies; turning it off applies only when m_EnteringCount is
		// 0.
		if (isEnable)	//明かりがついてなかったならつける
		{
			m_LightOnObjects.ForEach(o => o.SetActive(true));
			m_LightOffObjects.ForEach(o => o.SetActive(false));
		}
		else if (!isEnable && m_EnteringCount == 0)	//一応この確認必要(ソースミス防止用)
		{
			m_LightOnObjects.ForEach(o => o.SetActive(false));
			m_LightOffObjects.ForEach(o => o.SetActive(true));
		}
	}
	/// <summary>
	/// Ignores m_EnteringCount; only ResetDoor uses this.
	/// </summary>
	private void SetLightForce(bool isEnable)
	{
		m_LightOnObjects.ForEach(o => o.SetActive(isEnable));
		m_LightOffObjects.ForEach(o => o.SetActive(!isEnable));
	}

	public void SetSmog(bool isEnable)
	{
		// Smoke follows the same rule as SetLight: emission is always allowed to start but stops
		// only when no entering character remains.
		m_SmokeParticles.ForEach(smoke =>
		{
			if (isEnable)	//煙がでてないなら
			{
				smoke.emit = true;
			}
			else if (!isEnable && m_EnteringCount == 0)	//一応この確認必要(ソースミス防止用)
			{
				smoke.emit = false;
			}
		});
	}
	
	private void SetSmogForce(bool isEnable)
	{
		m_SmokeParticles.ForEach(smoke => { smoke.emit = isEnable; });
	}
	
	public bool CanExitRoom()
	{
		// Returns true at most once per interval and records the time; for example, with an
		// interval of 1.0, calls at 10.0 and 10.5 return true and then false.
		if (Time.time - m_LastExitTime > m_ExitRoomInterval)
		{
			m_LastExitTime = Time.time;
			return true;
		}

		return false;
	}


	//タップ時に反応するアニメーション
	public void PlayTapAnimation()
	{
		// Only plays when no clip is running and no lock request is active.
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

	//ランダムなアニメーションを再生
	public void PlayAnimation()
	{
		if (IsAnimating() == false && IsLockingAnimation() == false)
		{
			// With the exclusive upper bound, 3 clips give index 0 or 1, used as "DecoTallHouse0"
			// or "DecoTallHouse1".
			int animIndex = UnityEngine.Random.Range(0, GetComponent<Animation>().GetClipCount() - 1);
			GetComponent<Animation>().Play("DecoTallHouse" + animIndex);
		}
	}


	//ドアを開くリクエスト
	public void OpenDoor()
	{
		//閉じているドアを消して
		m_CloseDoorObjects.ForEach(o => o.SetActive(false));
		//あいているドアを出して
		m_OpenDoorObjects.ForEach(o => o.SetActive(true));
		m_OpenDoorRequestCount++;
	}

	//ドアが閉じるリクエスト
	public void CloseDoor()
	{
		// The decrement comes before the check, so the last of several open requests is what
		// closes the door.
		m_OpenDoorRequestCount--;
		if (m_OpenDoorRequestCount == 0)//誰もいないなら
		{
			//閉じてるドアを出して
			m_CloseDoorObjects.ForEach(o => o.SetActive(true));
			//空いているドアを消して
			m_OpenDoorObjects.ForEach(o => o.SetActive(false));
		}
	}

	public void ResetDoor()
	{
		// Clears the request count and forces the door, light and smoke off whatever the counters
		// say.
		m_OpenDoorRequestCount = 0;
		//閉じてるドアを出して
		m_CloseDoorObjects.ForEach(o => o.SetActive(true));
		//空いているドアを消して
		m_OpenDoorObjects.ForEach(o => o.SetActive(false));
		
		SetLightForce(false);
		SetSmogForce(false);
	}

	//何かのアニメーション中はモーションをロックするため
	public bool IsAnimating()
	{
		// Reports whether the building's own Animation component is playing any clip.
		return GetComponent<Animation>().isPlaying;
	}
	
	//ロックリクエストされてたらロックがかかっているとみなす
	private bool IsLockingAnimation()
	{
		return m_LockRequestCount > 0;
	}
}
