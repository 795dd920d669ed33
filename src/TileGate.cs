using UnityEngine;
using System.Collections;


/// <summary>
/// 玄関
/// </summary>
[AddComponentMenu("RushHour/Decoparts/TileGate")]
public class TileGate : DecopartsManager
{
	/// <summary>
	/// 使用中かどうか（サクラのチーム固有）
	/// </summary>
	bool						used;

	/// <summary>
	/// ドアのゲームオブジェクト
	/// </summary>
	[SerializeField]
	GameObject					m_DoorObject;

	/// <summary>
	/// ドアのアニメーション
	/// </summary>
	[SerializeField]
	Animation					m_DoorAnimation;

	/// <summary>
	/// Local door position used when ResetDoor puts the door back; RevisionTurn is applied first.
	/// </summary>
	[SerializeField]
	Vector3						m_DoorDefaultPosition				= new Vector3(0.5f, 1.25f, 0);

	/// <summary>
	/// 進入場所
	/// </summary>
	[SerializeField]
	Vector3[]					m_EntryPoints;
	
	/// <summary>
	/// 玄関の前で待つ位置
	/// </summary>
	[SerializeField]
	Vector3[]					m_WaitPoint;
	
	/// <summary>
	/// キャラクターが玄関から出る位置
	/// </summary>
	[SerializeField]
	Vector3[]					m_ExitPoints;
	
	// アニメーション定義
	readonly string				DOOR_ANIME_NAME						= "_Door";
	readonly string				DOOR_OPEN							= "_Open";
	readonly string				DOOR_CLOSE							= "_Close";
	readonly string				DOOR_TURN							= "___turn";
	

    /// <summary>
    /// 進入場所を取得します
    /// </summary>
    /// <returns>進入場所の配列</returns>
    public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints);
	}
	
	/// <summary>
	/// このデコパーツが使用中かどうか
	/// </summary>
	/// <returns>使用中</returns>
	public override bool IsBusy()
	{
		return used;
	}
	
	/// <summary>
	/// このデコパーツのすべての進入場所が使用中かどうか
	/// </summary>
	/// <returns>使用中</returns>
	public override bool IsAllBusy()
	{
		// One flag covers the whole gate, so a single user blocks every entry point.
		return used;
	}
	
	/// <summary>
	/// 指定の進入場所のインデックスが使用中かどうか
	/// </summary>
	/// <param name="entryPointIndex">進入場所のインデックス</param>
	/// <returns>使用中</returns>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return IsAllBusy();
	}
	
	/// <summary>
	/// このデコパーツがアニメーション中かどうか
	/// </summary>
	/// <returns>アニメーション中</returns>
	public override bool IsPlayingAnimation()
	{
		return m_DoorAnimation.isPlaying;
	}
	
	/// <summary>
	/// デコパーツの終了処理を行います
	/// </summary>
	public void Finish()
	{
		used = false;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		used = false;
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

		// ローカル座標化
		Vector3 charaPosition = chara.transform.localPosition - this.transform.localPosition;

		// 進入場所の数だけループ
		for(int i = 0;i < m_EntryPoints.Length;i++)
		{
			// 使用中かどうかの判定
			if(IsBusyByEntryPoint(i))
			{
				continue;
			}

			// 進入場所
			Vector3 point = RevisionTurn(m_EntryPoints[i]);

			// 引数のキャラと進入場所との距離
			Vector3 difference	= point - charaPosition;
			if( difference.sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR )
			{
				continue;
			}
			
			// 使用中に設定
			used = true;
			
			// パラメータ生成
			RoutineParam param	= new RoutineParam();
			param.entryPoint				= point;
			// m_WaitPoint and m_ExitPoints are indexed in parallel with m_EntryPoints, so all
			// three need the same length.
			param.waitPoint					= RevisionTurn(m_WaitPoint[i]);
			param.exitPoint					= RevisionTurn(m_ExitPoints[i]);

			return CreateParam( CharacterState.Decoparts_TileGate, param );
		}

		return null;
	}


	/// <summary>
	/// 扉を開けていた場合、閉じた状態にします
	/// </summary>
	public void ResetDoor()
	{
		m_DoorAnimation.Stop();
		// The door's rest position changes with the turn, which is why RevisionTurn is applied
		// here.
		m_DoorAnimation.transform.localPosition = RevisionTurn(m_DoorDefaultPosition);
	}

	/// <summary>
	/// プレハブを使用した扉を開けるアニメーション処理
	/// </summary>
	public IEnumerator PlayOpenDoorAnimation()
	{
    	// The clip name is object name + "_Door" + "_Open", with "___turn" appended when the part
    	// is turned.
    	string doorAnimationName = transform.name + DOOR_ANIME_NAME + DOOR_OPEN;
		if(objManager.TurnFlag)
		{
			doorAnimationName += DOOR_TURN;
		}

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
	public IEnumerator PlayCloseDoorAnimation()
	{
		string doorAnimationName = transform.name + DOOR_ANIME_NAME + DOOR_CLOSE;
		if(objManager.TurnFlag)
		{
			doorAnimationName += DOOR_TURN;
		}
		
		// When another clip is still playing, the close clip is skipped rather than queued.
		if(!m_DoorAnimation.isPlaying)
		{
			m_DoorAnimation.Play(doorAnimationName);
			yield return null;
		}

		yield return null;
		
	}

	public class RoutineParam
	{
		/// <summary>
		/// 進入場所
		/// </summary>
		public Vector3 entryPoint;
		
		/// <summary>
		/// ドア前で待つ位置
		/// </summary>
		public Vector3 waitPoint;
		
		/// <summary>
		/// ドアから出る位置
		/// </summary>
		public Vector3 exitPoint;
	}	
}
