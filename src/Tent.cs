using UnityEngine;


/// <summary>
/// テント
/// </summary>
[AddComponentMenu("RushHour/Decoparts/Tent")]
public class Tent : DecopartsManager
{
	/// <summary>
	/// キャラクターが入る位置
	/// </summary>
	[SerializeField]
	Vector3				m_EntryPoint;
	
	/// <summary>
	/// キャラクターが玄関に来るまでの位置
	/// </summary>
	[SerializeField]
	Vector3				m_ThresholdPoint;
	
	/// <summary>
	/// キャラクターが入る位置
	/// </summary>
	[SerializeField]
	Vector3				m_SlidingEndPoint;
	
	/// <summary>
	/// キャラクターが滞在する位置
	/// </summary>
	[SerializeField]
	Vector3				m_StayPoint;
		
	/// <summary>
	/// キャラクターが玄関から出る位置
	/// </summary>
	[SerializeField]
	Vector3				m_TentExitPoint;

	/// <summary>
	/// キャラクターが姿勢を低くする位置
	/// </summary>
	[SerializeField]
	Vector3				m_CrouchPoint;
	
	/// <summary>
	/// キャラクターが玄関から出る位置
	/// </summary>
	[SerializeField]
	Vector3				m_ExitPoint;

	

	/// <summary>
	/// 玄関の閉じた状態のオブジェクト
	/// </summary>
	[SerializeField]
	GameObject			m_CloseDoorObject;

	/// <summary>
	/// 玄関の開いた状態のオブジェクト
	/// </summary>
	[SerializeField]
	GameObject			m_OpenDoorObject;

	/// <summary>
	/// 次の滑るまでの秒数
	/// </summary>
	[SerializeField]
	float				m_ThresholdPointReachTime			= 0.05f;

	/// <summary>
	/// 屈むまでの所要時間
	/// </summary>
	[SerializeField]
	float				m_CrouchTime						= 0.05f;

	/// <summary>
	/// 屈み終わったあとの秒数
	/// </summary>
	[SerializeField]
	float				m_CrouchWaitTime					= 0.05f;

	/// <summary>
	/// 滞在中のアニメーション再生時間
	/// </summary>
	[SerializeField]
	float				m_StayAnimTime						= 2f;


	/// <summary>
	/// 入ったキャラカウント
	/// </summary>
	int					m_EnteringCount;
	
	/// <summary>
	/// 最大入室人数
	/// </summary>
	[SerializeField]
	int					m_MaxEnteringCount					= 1;
	
	
	[SerializeField]
	CharacterState changeState = CharacterState.Decoparts_Tent;
	
	/// <summary>
	/// 進入場所を取得します
	/// </summary>
	/// <returns>進入場所の配列</returns>
    public override Vector3[] GetEntryPoints()
	{
		// There is a single entry point, returned as a one-element array.
		return RevisionTurn (new Vector3[]{m_EntryPoint});
	}
	
	/// <summary>
	/// このデコパーツが使用中かどうか
	/// </summary>
	/// <returns>使用中</returns>
	public override bool IsBusy()
	{
		return m_EnteringCount > 0;
	}
	
	/// <summary>
	/// このデコパーツのすべての進入場所が使用中かどうか
	/// </summary>
	/// <returns>使用中</returns>
	public override bool IsAllBusy()
	{
		// Capacity is a head count rather than per-slot bits, so each entry index reports the same
		// state.
		return m_EnteringCount >= m_MaxEnteringCount;
	}
	
	/// <summary>
	/// 指定の進入場所のインデックスが使用中かどうか
	/// </summary>
	/// <param name="i">進入場所のインデックス</param>
	/// <returns>使用中</returns>
	public override bool IsBusyByEntryPoint(int i)
	{
		return IsAllBusy();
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
	public void Finish()
	{
		// Balances the m_EnteringCount++ made in IsUsable; each granted entry needs exactly one
		// Finish.
		m_EnteringCount--;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		m_EnteringCount = 0;
	}
	
	/// <summary>
	/// 使用できるかどうかを判定して、使用可能な情報を返します
	/// </summary>
	/// <param name="chara">使用するキャラクターの情報</param>
	/// <returns>パラメータ</returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		if(IsAllBusy())
		{
			return null;
		}
		
		Vector3 charaPosition = chara.transform.localPosition - this.transform.localPosition;
		// Every occupant uses the same entry point.
		Vector3 point = RevisionTurn(m_EntryPoint);


		// The loop body returns on its first pass, so at most one place is booked per call.
		for(int count = 0;count < m_MaxEnteringCount;count++)
		{
			
			// 引数のキャラと進入場所との距離
			Vector3 difference	= point - charaPosition;
			if(difference.sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				return null;
			}
			
			// The count rises before the parameter is built; the caller must call Finish later to
			// release it.
			m_EnteringCount++;
			
			// パラメータ生成
			RoutineParam param = new RoutineParam();
			
			param.entryPoint			= point;
			// Each route point is turned on its own so the whole path follows the tent's
			// orientation.
			param.thresholdPoint		= RevisionTurn(m_ThresholdPoint);
			param.slidingEndPoint		= RevisionTurn(m_SlidingEndPoint);
			param.stayPoint				= RevisionTurn(m_StayPoint);
			param.exitPoint				= RevisionTurn(m_ExitPoint);
			param.tentExitPoint			= RevisionTurn(m_TentExitPoint);
			param.crouchPoint			= RevisionTurn(m_CrouchPoint);

			param.thresholdPointReachTime	= m_ThresholdPointReachTime;
			param.stayAnimTime				= m_StayAnimTime;
			param.crouchTime				= m_CrouchTime;
			param.crouchWaitTime			= m_CrouchWaitTime;
			
			
			return CreateParam( changeState, param );
		}

		return null;
	}
	
	/// <summary>
	/// プレハブを使用した扉を開けるアニメーション処理
	/// </summary>
	public void OpenDoor()
	{
		m_CloseDoorObject.SetActive(false);
		m_OpenDoorObject.SetActive(true);
	}
	
	/// <summary>
	/// プレハブを使用した扉を閉じるアニメーション処理
	/// </summary>
	public void CloseDoor()
	{
		m_CloseDoorObject.SetActive(true);
		m_OpenDoorObject.SetActive(false);
	}
	
	/// <summary>
	/// 扉を開けていた場合、閉じた状態にします
	/// </summary>
	public void ResetDoor( )
	{
		m_CloseDoorObject.SetActive(true);
		m_OpenDoorObject.SetActive(false);
	}
	
	/// <summary>
	/// アニメーション中かどうか
	/// </summary>
	/// <returns>アニメーション中</returns>
	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}

	public class RoutineParam
	{
		/// <summary>
		/// 進入場所
		/// </summary>
		public Vector3 entryPoint;
		
		/// <summary>
		/// 玄関に入るまでのスレッショルド
		/// </summary>
		public Vector3 thresholdPoint;
		
		/// <summary>
		/// スレッショルド位置から入る位置まで移動するまでの座標
		/// </summary>
		public Vector3 slidingEndPoint;
		
		/// <summary>
		/// 玄関で立つ位置
		/// </summary>
		public Vector3 stayPoint;
		
		/// <summary>
		/// テントを出る位置
		/// </summary>
		public Vector3 tentExitPoint;

		/// <summary>
		/// 玄関を出る位置
		/// </summary>
		public Vector3 exitPoint;

		/// <summary>
		/// 屈む位置
		/// </summary>
		public Vector3 crouchPoint;

		/// <summary>
		/// スレッショルド位置まで移動するまでの時間
		/// </summary>
		public float thresholdPointReachTime;

		/// <summary>
		/// スレッショルド位置まで到着するまでの時間
		/// </summary>
		public float stayPointReachTime;

		/// <summary>
		/// 入ってから歩き出すまでのアニメーション時間
		/// </summary>
		public float stayAnimTime;

		/// <summary>
		/// 屈むまでの時間
		/// </summary>
		public float crouchTime;

		/// <summary>
		/// 屈み終わったあとの時間
		/// </summary>
		public float crouchWaitTime;
	}
}
