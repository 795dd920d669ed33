using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 茶室
/// </summary>
[AddComponentMenu("RushHour/Decoparts/TeaRoom")]
public class TeaRoom : DecopartsManager
{
	/// <summary>
	/// アクションのタイプ
	/// </summary>
	public enum ActionType :int
	{
		RIDE,		// 乗る（未実装）
		SIT,		// 座る
		ENTERING,	// 入る
	}


	/// <summary>
	/// 進入場所
	/// </summary>
	[SerializeField]
	List<Vector3>			m_EntryPoints;


	/// <summary>
	/// 座るアクションのパラメータ
	/// </summary>
	[SerializeField]
	Sitting					m_SittingParam;


	/// <summary>
	/// 入るアクションのパラメータ
	/// </summary>
	[SerializeField]
	Entering				m_EnteringParam;
	

	/// <summary>
	/// 乗るアクションのパラメータ
	/// </summary>
	[SerializeField]
	Riding					m_RidingParam;



	/// <summary>
	/// 退室のインターバル
	/// </summary>
	[SerializeField]
	float					m_ExitRoomInterval					= 1f;

	/// <summary>
	/// 閉じたドアのオブジェクト
	/// </summary>
	[SerializeField]
	List<GameObject>		m_CloseDoorObjects					= null;

	/// <summary>
	/// 開いたドアのオブジェクト
	/// </summary>
	[SerializeField]
	List<GameObject>		m_OpenDoorObjects					= null;


	/// <summary>
	/// 電灯の点いた状態
	/// </summary>
	[SerializeField]
	List<GameObject>		m_LightOnObjects					= null;

	/// <summary>
	/// 電灯の消えた状態
	/// </summary>
	[SerializeField]
	List<GameObject>		m_LightOffObjects					= null;

	/// <summary>
	/// 香炉の煙
	/// </summary>
	[SerializeField]
	List<ParticleEmitter>	m_SmokeParticles					= null;


	/// <summary>
	/// 窓を開じた状態
	/// </summary>
	[SerializeField]
	List<GameObject>		m_CloseWindowObjects				= null;
	
	/// <summary>
	/// 窓を開けた状態
	/// </summary>
	[SerializeField]
	List<GameObject>		m_OpenWindowObjects					= null;

	/// <summary>
	/// ドア・香炉・電灯のアニメーション
	/// </summary>
	[SerializeField]
	Animation				m_DoorAnimation						= null;

	// アニメーション定義
	readonly string				DOOR_ANIME_NAME						= "_Door";
	readonly string				DOOR_OPEN							= "_Open";
	readonly string				DOOR_CLOSE							= "_Close";
	readonly string				DOOR_TURN							= "___turn";


	// パラメータの最大数
	[SerializeField]
	static int					MAX_SITTING_COUNT					= 1;
	[SerializeField]
	static int					MAX_ENTERING_COUNT					= 1;
	[SerializeField]
	static int					MAX_RIDING_COUNT					= 0;

	static int					MAX_ACTION_COUNT					= MAX_SITTING_COUNT + MAX_ENTERING_COUNT
		+ MAX_RIDING_COUNT;

	// ドア開閉のリクエスト数
	int							m_OpenDoorRequestCount;

	// 入ったキャラカウント
	int							m_EnteringCount;

	// アニメーション固定のリクエスト数
	int							m_LockRequestCount;

	// 最後に退室した時間
	float						m_LastExitTime;



	// 使用しているかどうか
	int							m_UseMask;

	/// <summary>
	/// 進入場所を取得します
	/// </summary>
	/// <returns>進入場所の配列</returns>
    public override Vector3[] GetEntryPoints()
	{
		// Entry points are stored relative to the part; RevisionTurn applies the turned
		// orientation before they are handed out.
		return RevisionTurn(m_EntryPoints.ToArray());
	}
	
	/// <summary>
	/// このデコパーツが使用中かどうか
	/// </summary>
	/// <returns>使用中</returns>
	public override bool IsBusy()
	{
		return m_UseMask != 0;
	}
	
	/// <summary>
	/// このデコパーツのすべての進入場所が使用中かどうか
	/// </summary>
	/// <returns>使用中</returns>
	public override bool IsAllBusy()
	{
		// One bit per entry point: with 2 points the mask is (1<<2)-1 = 3, so the room counts as
		// full only when bits 0 and 1 are both set.
		int checkMask = ((1 << m_EntryPoints.Count) - 1);
		return ((m_UseMask & checkMask) == checkMask);
	}
	
	/// <summary>
	/// 指定の進入場所のインデックスが使用中かどうか
	/// </summary>
	/// <param name="entryPointIndex">進入場所のインデックス</param>
	/// <returns>使用中</returns>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		// Bit i of m_UseMask marks entry point i as booked; IsUsable sets it and Finish clears it.
		return (m_UseMask & (1 << entryPointIndex)) != 0;
	}
	
	/// <summary>
	/// このデコパーツがアニメーション中かどうか
	/// </summary>
	/// <returns>アニメーション中</returns>
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}
	
	/// <summary>
	/// デコパーツの終了処理を行います
	/// </summary>
	/// <param name="useMask">使用領域のマスク</param>
	public void Finish(int useMask)
	{
		// Clears only the bits this user booked, so another character's booking stays intact.
		m_UseMask &= ~useMask;
		// Only the entering slot (0) counts; SetLight and SetSmog switch off once the count is zero.
		if ((useMask & 1) != 0) m_EnteringCount--;
		SetLight(false);
		SetSmog(false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_UseMask = 0;
		m_EnteringCount = 0;

		// Every TeaRoom registers itself here so GetRandomDecoHouse can choose among them;
		// OnDestroy removes it again.
		decoHouses.Add(this);
	}


	private void OnDestroy()
	{
		decoHouses.Remove(this);
	}

	private static List<TeaRoom> decoHouses = new List<TeaRoom>();

	public static TeaRoom GetRandomDecoHouse()
	{
		if (decoHouses.Count == 0)
		{
			return null;
		}

		// Only rooms whose objManager reports IsFixed and that still have a free entry point are
		// candidates.
		var objManagers = decoHouses
			.Where(house => house != null
				&& house.objManager != null
				&& house.objManager.IsFixed()
				&& !house.IsAllBusy()
		)
			.ToArray();

		if (objManagers.Length == 0)
		{
			return null;
		}

		// The int overload of Random.Range excludes the upper bound, so any index from 0 to
		// Length-1 can be chosen.
		return objManagers[UnityEngine.Random.Range(0, objManagers.Length)];
	}

	/// <summary>
	/// 使用できるかどうかを判定して、使用可能な情報を返します
	/// </summary>
	/// <param name="chara">使用するキャラクターの情報</param>
	/// <returns>パラメータ</returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if (IsAllBusy())
		{
			return null;
		}

		// ローカル座標化
		Vector3 charaPosition = chara.transform.localPosition - this.transform.localPosition;

		// 進入場所の数だけループ
		for (int i=0;i < m_EntryPoints.Count;++i)
		{
			// 使用中かどうか
			if (IsBusyByEntryPoint(i))
			{
				continue;
			}

			// 進入場所
			Vector3 point = RevisionTurn(m_EntryPoints[i]);

			// 引数のキャラと進入場所との距離
			Vector3 difference	= point - charaPosition;
			// Squared distances are compared, which avoids a square root.
			if(difference.sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}

			// パラメータ生成
					RoutineParam	param			= new RoutineParam();
					// Returned to Finish later so exactly this slot is released.
					param.useMask	= (int)(1 << i);
			param.entryPoint					= TransformPoint(m_EntryPoints[i]);
			// The slot index fixes the action: slot 0 enters the room, slot 1 sits.
			switch(i)
			{
			case 0:
				param.actionType					= ActionType.ENTERING;
				m_EnteringCount++;
				// A clone is made so that converting points with TransformPoint leaves the
				// serialized template unchanged; MemberwiseClone is enough because the fields are
				// value types.
				param.enteringParams				= (Entering)m_EnteringParam.Clone();
				param.enteringParams.thresholdPoint	= TransformPoint(param.enteringParams.thresholdPoint);
				param.enteringParams.stayPoint		= TransformPoint(param.enteringParams.stayPoint);
				param.enteringParams.teaPoint		= TransformPoint(param.enteringParams.teaPoint);
				break;
			
			case 1:
				param.actionType					= ActionType.SIT;
				param.sittingParams					= (Sitting)m_SittingParam.Clone();
				param.sittingParams.thresholdPoint	= TransformPoint(param.sittingParams.thresholdPoint);
				param.sittingParams.sitPoint		= TransformPoint(param.sittingParams.sitPoint);
				break;
			}

			// The slot is booked before the parameter is returned, so a second character checking
			// in the same frame sees it as busy.
			m_UseMask |= param.useMask;
			return CreateParam( CharacterState.Decoparts_TeaRoom, param );
		}

		return null;
	}
	
	/// <summary>
	/// このデコパーツのアニメーションが可能かどうか
	/// </summary>
	/// <returns>アニメーション可能</returns>
	public override bool IsAnimationEnable()
	{
		return !IsBusy();
	}
	
	/// <summary>
	/// アニメーションを固定するリクエストを行います
	/// </summary>
	/// <param name="isLock">アニメーションを固定するかどうか</param>
	public void RequestLockAnimation(bool isLock)
	{
		if(isLock)
		{
			m_LockRequestCount++;
		}
		else
		{
			m_LockRequestCount--;
		}
	}

	/// <summary>
	/// プレハブを使用した扉を開けるアニメーション処理
	/// </summary>
	public IEnumerator OpenDoor()
	{
    	// The clip name is built as object name + "_Door" + "_Open", with "___turn" appended when
    	// the part is turned; clips must follow this naming.
    	string doorAnimationName = transform.name + DOOR_ANIME_NAME + DOOR_OPEN;
		if(objManager.TurnFlag)
		{
			doorAnimationName += DOOR_TURN;
		}

		// If another door clip is already playing, nothing is started, but the open request is
		// still counted and the loop below still waits on the clip.
		m_OpenDoorRequestCount++;
		if(!m_DoorAnimation.isPlaying)
		{
			m_DoorAnimation.Play(doorAnimationName);
			yield return null;
		}
	    while(m_DoorAnimation.IsPlaying (doorAnimationName))
		{
			yield return null;
	  	}

		yield return null;
	}
	
	/// <summary>
	/// プレハブを使用した扉を閉じるアニメーション処理
	/// </summary>
	public IEnumerator CloseDoor()
	{
		// Open requests are reference-counted; the door only closes when the last user leaves.
		m_OpenDoorRequestCount--;
		if(m_OpenDoorRequestCount == 0)
		{
			string doorAnimationName = transform.name + DOOR_ANIME_NAME + DOOR_CLOSE;
			if(objManager.TurnFlag)
			{
				doorAnimationName += DOOR_TURN;
			}
			
			if(!m_DoorAnimation.isPlaying)
			{
				m_DoorAnimation.Play(doorAnimationName);
				yield return null;
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// 扉を開けていた場合、閉じた状態にします
	/// </summary>
	public void ResetDoor( )
	{
		// Clears the request count and puts the door back at the origin, bypassing the counted
		// close.
		m_OpenDoorRequestCount = 0;
		m_DoorAnimation.Stop();
		m_DoorAnimation.transform.localPosition = Vector3.zero;
		SetLightForce(false);
		SetSmogForce(false);
	}
	

	/// <summary>
	/// 窓を開ける
	/// </summary>
	public void OpenWindow()
	{
		m_CloseWindowObjects.ForEach(o => o.SetActive(false));
		m_OpenWindowObjects.ForEach(o => o.SetActive(true));
	}

	/// <summary>
	/// 窓を閉じる
	/// </summary>
	public void CloseWindow()
	{
		m_CloseWindowObjects.ForEach(o => o.SetActive(true));
		m_OpenWindowObjects.ForEach(o => o.SetActive(false));
	}

	/// <summary>
	/// 電灯のオンオフ
	/// </summary>
	public void SetLight(bool isEnable)
	{
		if(isEnable)
		{
			m_LightOnObjects.ForEach(o => o.SetActive(true));
			m_LightOffObjects.ForEach(o => o.SetActive(false));
		}
		else
		if(!isEnable&&m_EnteringCount == 0)
		{
			m_LightOnObjects.ForEach(o => o.SetActive(false));
			m_LightOffObjects.ForEach(o => o.SetActive(true));
		}
	}
	/// <summary>
	/// 電灯のオンオフ
	/// </summary>
	private void SetLightForce(bool isEnable)
	{
		m_LightOnObjects.ForEach(o => o.SetActive(isEnable));
		m_LightOffObjects.ForEach(o => o.SetActive(!isEnable));
	}
	
	/// <summary>
	/// 煙のオンオフ
	/// </summary>
	public void SetSmog(bool isEnable)
	{
		m_SmokeParticles.ForEach(smoke => {
			if(isEnable)
			{
				smoke.emit = true;
			}
			else
			if(!isEnable&&m_EnteringCount == 0)
			{
				smoke.emit = false;
			}
		});
	}
	/// <summary>
	/// 煙のオンオフ
	/// </summary>
	private void SetSmogForce(bool isEnable)
	{
		m_SmokeParticles.ForEach(smoke => { smoke.emit = isEnable; });
	}

	// 退室できるかどうか
	public bool CanExitRoom()
	{
		// Lets at most one character leave per m_ExitRoomInterval seconds; a true result restarts
		// the interval.
		if(	Time.time - m_LastExitTime > m_ExitRoomInterval)
		{
			m_LastExitTime = Time.time;
			return true;
		}
		return false;
	} 

	/// <summary>
	/// 乗りたかったアニメーション（サクラ専用）
	/// </summary>
	public void PlayTapAnimation()
	{
		if(!IsAnimating() && !IsLockingAnimation())
		{
			if(GetComponent<Animation>().GetClip("DecopartsTap") != null)
			{
				GetComponent<Animation>().Play( "DecopartsTap" );
			}
			if(GetComponent<Animation>().GetClip("DecopartsTap2") != null)
			{
				GetComponent<Animation>().Play( "DecopartsTap2" );
			}
		}
	}


	/// <summary>
	/// ランダムにアニメーションを再生します
	/// </summary>
	public void PlayAnimation()
	{
		if(!IsAnimating() && !IsLockingAnimation())
		{
			// With 3 clips this draws 0 or 1: the int Random.Range excludes its upper bound and
			// the -1 lowers it again.
			int index = Random.Range(0, GetComponent<Animation>().GetClipCount()-1);
			GetComponent<Animation>().Play( "DecoHouse" + index );
		}
	}
	
	/// <summary>
	/// アニメーション中かどうか
	/// </summary>
	/// <returns>アニメーション中</returns>
	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}

	/// <summary>
	/// アニメーション固定中かどうか
	/// </summary>
	/// <returns>アニメーション固定中</returns>
	private bool IsLockingAnimation()
	{
		return m_LockRequestCount > 0;
	}

	/// <summary>
	/// 座るアクションのパラメータ
	/// </summary>
	[System.Serializable]
	public class Sitting :System.ICloneable {

		/// <summary>
		/// 座るまでのスレッショルド
		/// </summary>
		public Vector3 thresholdPoint;

		/// <summary>
		/// 座る（茶碗がある）位置
		/// </summary>
		public Vector3 sitPoint;


		/// <summary>
		/// 窓か空舞ダイヤを見る位置
		/// </summary>
		public Vector3 windowFromPoint;
		
		/// <summary>
		/// 窓を見に行くまでのスレッショルド
		/// </summary>
		public Vector3 windowThresholdPoint;
		
		/// <summary>
		/// 窓を見に立つ位置
		/// </summary>
		public Vector3 windowToPoint;


		/// <summary>
		/// 窓を見続ける最短秒数
		/// </summary>
		public int minViewSec = 10;

		/// <summary>
		/// 窓を見続ける最長秒数
		/// </summary>
		public int maxViewSec = 30;


		/// <summary>
		/// ディープコピー
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}

	/// <summary>
	/// 入るアクションのパラメータ
	/// </summary>
	[System.Serializable]
	public class Entering :System.ICloneable {
		
		/// <summary>
		/// 入るまでのスレッショルド
		/// </summary>
		public Vector3 thresholdPoint;
		
		/// <summary>
		/// 立つ（座る前に立つ）位置
		/// </summary>
		public Vector3 stayPoint;
		
		/// <summary>
		/// 要求座る（お茶を飲みに行く）位置
		/// </summary>
		public Vector3 teaPoint;

		/// <summary>
		/// 滞在する最短秒数
		/// </summary>
		public int minStaySec = 3;

		/// <summary>
		/// 滞在する最長秒数
		/// </summary>
		public int maxStaySec = 5;

		/// <summary>
		/// 座るまでに必要な秒数
		/// </summary>
		public float sitTime = 0.1f;


		/// <summary>
		/// ディープコピー
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}

	/// <summary>
	/// 乗るアクションのパラメータ
	/// </summary>
	[System.Serializable]
	public class Riding :System.ICloneable {
		
		/// <summary>
		/// 乗るまでのスレッショルド
		/// </summary>
		public Vector3 thresholdPoint;
		
		/// <summary>
		/// 乗り始まる位置
		/// </summary>
		public Vector3 stayPoint;
		
		/// <summary>
		/// 最終的に乗る位置
		/// </summary>
		public Vector3 teaPoint;
		
		/// <summary>
		/// 眠る最短秒数
		/// </summary>
		public int minSleepSec = 10;
		
		/// <summary>
		/// 眠る最長秒数
		/// </summary>
		public int maxSleepSec = 30;

		/// <summary>
		/// 乗るまでに必要な秒数
		/// </summary>
		public float sitTime = 0.1f;
		
		
		/// <summary>
		/// ディープコピー
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
	
	/// <summary>
	/// アクションのパラメータ
	/// </summary>
	public class RoutineParam 
	{
		/// <summary>
		/// 使用領域のインデックス
		/// </summary>
		public int index;

		/// <summary>
		/// 使用領域のマスク
		/// </summary>
		public int useMask;

		/// <summary>
		/// 進入場所
		/// </summary>
		public Vector3 entryPoint;
		
		/// <summary>
		/// アクションのタイプ
		/// </summary>
		public ActionType actionType;
		
		/// <summary>
		/// 座るアクションのパラメータ
		/// </summary>
		public Sitting sittingParams;
		
		/// <summary>
		/// 入るアクションのパラメータ
		/// </summary>
		public Entering enteringParams;
		
		/// <summary>
		/// 乗るアクションのパラメータ
		/// </summary>
		public Riding ridingParams;
	}
}
