/*
 * Runs a house decoration with one shared entrance that admits up to m_MaxEnteringCount characters
 * at once. IsUsable raises the entering count and returns a RoutineParam with turn-corrected
 * entrance, threshold and stay points plus timing and stay counts, and Finish lowers the count
 * when a character leaves. The door and animation lock are reference counts, and CanExitRoom
 * spaces out departures. Each house registers itself in a static list while alive, so
 * GetRandomDecoHouse can pick one that is fixed and not full.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AppleHouse : DecopartsManager
{
	//保持パラメータ
	[SerializeField] Vector3 m_EntryPoint;			//！入り口
	[SerializeField] Vector3 m_ThresholdPoint;		//家の中へループに入る前に通過するポイント
	[SerializeField] Vector3 m_StayPoint;			//家の中で止まる場所
	[SerializeField] float m_ThresholdPointReachTime = 0.8f;//入り口から次の位置に来るまでにかかる時間
	[SerializeField] float m_StayPointReachTime = 0.8f;		//止まる場所へたどり着くまでにかかる時間
	[SerializeField] float m_StayAnimTime = 0.8f;			//止まっておくアニメーションの時間
	[SerializeField] int m_MaxEnteringCount = 2;		//最大同時入場数
	//滞在回数
	[SerializeField] int m_MinStayCount = 3;
	[SerializeField] int m_MaxStayCount = 5;
	//退出時間間隔
	[SerializeField] float m_ExitRoomInterval = 1.0f;

	//他情報管理
	[SerializeField] GameObject m_CloseDoorObject;
	[SerializeField] GameObject m_OpenDoorObject;
	[SerializeField]
	CharacterState changeState = CharacterState.Decoparts_AppleHouse;
	/// <summary>
	/// Counts OpenDoor calls not yet matched by CloseDoor; ResetDoor sets it back to zero.
	/// </summary>
	int m_OpenDoorRequestCount;
	int m_EnteringCount;
	int m_LockRequestCount;
	/// <summary>
	/// Time of the last granted exit; it starts at 0, so the first grant needs Time.time past the
	/// interval.
	/// </summary>
	float m_LastExitTime;

	//デコパーツハウス
	static List<AppleHouse> decoHouses = new List<AppleHouse>();

	//===============================================

	/// <summary>
	/// エントリーポイントを取得する
	/// </summary>
	/// <returns>エントリーポイント</returns>
	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(new[] { m_EntryPoint });
	}

	/// <summary>
	/// 使用中ならばTRUEが返る
	/// </summary>
	public override bool IsBusy()
	{
		return m_EnteringCount > 0;
	}
	/// <summary>
	/// フル入場状態ならTRUE
	/// </summary>
	public override bool IsAllBusy()
	{
		return m_EnteringCount >= m_MaxEnteringCount;
	}

	/// <summary>
	/// 指定エントリーポイントが使用中かどうかの判定
	/// </summary>
	/// <param name="i">エントリーポイントのインデックス</param>
	/// <returns>使用中ならばtrue</returns>
	public override bool IsBusyByEntryPoint(int i)
	{
		//建物側はフル入場状態かどうかで判定
		return this.IsAllBusy();
	}
	/// <summary>
	/// 使用中は生成を行わないのでTRUEが返る
	/// </summary>
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}
	/// <summary>
	/// 滞在キャラクターが家を出た。
	/// </summary>
	public void Finish()
	{
		// Not clamped, so each call must match one successful IsUsable.
		m_EnteringCount--;
	}

    protected override void Awake()
    {
        base.Awake();
        m_EnteringCount = 0;

        decoHouses.Add(this);
    }

    void OnDestroy()
    {
        decoHouses.Remove(this);
    }

    public static AppleHouse GetRandomDecoHouse()
    {
        if (decoHouses.Count == 0)
        {
            return null;
        }

        // Skips destroyed or unregistered houses, houses whose objManager is not fixed and full
        // houses, then picks one of the rest at random with equal chance.
        AppleHouse[] arr = decoHouses.Where(
            (house) =>
            {
                if (house == null || house.objManager == null)
                {
                    return false;
                }
                if (!house.objManager.IsFixed())
                {
                    return false;
                }
                return !house.IsAllBusy();
            }).ToArray();
        if (arr.Length <= 0)
        {
            return null;
        }

        return arr[Random.Range(0, arr.Length)];
    }

	/// <summary>
	/// これを使っても良いかどうかの判定
	/// </summary>
	/// <param name="chara">使おうとしているキャラクター</param>
	/// <returns>使用可能ならば、使用のためのパラメータ</returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// 同時入場人数が最大の場合、脱落
		if (IsAllBusy())
		{
			return null;
		}

		var localSrcPos = chara.transform.localPosition - transform.localPosition;

		Vector3 localDestPos = RevisionTurn(this.m_EntryPoint);

		// The body either breaks or returns on its first pass, so a single distance check of the
		// shared entrance decides the result.
		for (int i = 0; i < this.m_MaxEnteringCount; i++)
		{
			
			// あまりにも遠いと認知しない
			if ((localDestPos - localSrcPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				break;
			}

			// 入場用意開始
			m_EnteringCount++;

			var param = new RoutineParam();
			param.entryPoint = localDestPos;//入り口座標
			param.thresholdPoint = RevisionTurn(m_ThresholdPoint);//家に入ったら決められた座標で待たないといけない
			param.stayPoint = RevisionTurn(m_StayPoint);
			param.thresholdPointReachTime = m_ThresholdPointReachTime;
			param.stayPointReachTime = m_StayPointReachTime;
			param.stayAnimTime = m_StayAnimTime;
			param.minStayCount = m_MinStayCount;
			param.maxStayCount = m_MaxStayCount;
			return CreateParam(changeState, param);
		}
		return null;
	}

	public void RequestLockAnimation(bool isLock)
	{
		if (isLock)
		{
			this.m_LockRequestCount++;
		}
		else
		{
			this.m_LockRequestCount--;
		}
	}

	public void OpenDoor()
	{
		m_CloseDoorObject.SetActive(false);
		m_OpenDoorObject.SetActive(true);
		this.m_OpenDoorRequestCount++;
	}

	public void CloseDoor()
	{
		this.m_OpenDoorRequestCount--;
		// The door closes only when the count reaches exactly zero: two opens need two closes.
		if (this.m_OpenDoorRequestCount == 0)
		{
			m_CloseDoorObject.SetActive(true);
			m_OpenDoorObject.SetActive(false);
		}
	}
	public void ResetDoor()
	{
		this.m_OpenDoorRequestCount = 0;
		m_CloseDoorObject.SetActive(true);
		m_OpenDoorObject.SetActive(false);
	}

	/// <summary>
	/// 退室許可をだす。（複数同時に存在している場合にカクつき防止）
	/// </summary>
	/// <returns></returns>
	public bool CanExitRoom()
	{
		// Grants at most one exit per interval for this house: with an interval of 1.0 and the
		// last exit at 5.0, a call at 5.6 is refused and one at 6.1 is granted and recorded.
		if (Time.time - this.m_LastExitTime > this.m_ExitRoomInterval)
		{
			this.m_LastExitTime = Time.time;
			return true;
		}
		return false;
	}

	//アニメーションパネルタップ時に家のアニメーション
	public void PlayTapAnimation()
	{
		if (!this.IsAnimating() && !this.IsLockingAnimation())
		{
			if (this.GetComponent<Animation>().GetClip("DecopartsTap") != null)
			{
				// If both tap clips exist, the second Play call below replaces this one, because
				// Animation.Play by default stops other clips on the same layer.
				this.GetComponent<Animation>().Play("DecopartsTap");
			}
			if (this.GetComponent<Animation>().GetClip("DecopartsTap2") != null)
			{
				this.GetComponent<Animation>().Play("DecopartsTap2");
			}
		}
	}
	public void PlayAnimation()
	{
		if (!this.IsAnimating() && !this.IsLockingAnimation())
		{
			//何種類かある
			int random_value = Random.Range(0, this.GetComponent<Animation>().GetClipCount() - 1);
			this.GetComponent<Animation>().Play("DecoHouse" + random_value);
		}

	}
	public bool IsAnimating()
	{
		return this.GetComponent<Animation>().isPlaying;
	}

	// 一つでもロックリクエストがあるときはTrueを返す
	bool IsLockingAnimation()
	{
		return this.m_LockRequestCount > 0;
	}

	//家に入る準備で使う情報の置物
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

}
