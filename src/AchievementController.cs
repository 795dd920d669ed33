/*
 * Keeps per-achievement progress in a static save object, turns it into a completion percentage
 * against the serialized achievement table, and reports that percentage to the game service. Awake
 * fills the name-keyed table from m_AchievementList, and SetSaveData then adds an empty record for
 * each table name the loaded data lacks, so it needs Awake to have run first. CountUp and
 * Overwrite raise progress and report it until the record's u is set. The report callbacks map a
 * completed achievement ID back to its table row and enqueue a reward request, which Update sends
 * one at a time through WebRequest. Nothing is counted or reported on a friend island.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class AchievementController : MonoBehaviour
{
    public static AchievementController sInstance;


    [SerializeField]
	private	AchievementList		m_AchievementList;
    /// <summary>
    /// Set before a request starts and cleared on every exit from DequeueWebRequest and in both web
    /// callbacks, so Update starts at most one deposit at a time.
    /// </summary>
    private bool m_IsWebRequesting;
    /// <summary>
    /// Pending deposits as (table name, table ID) pairs, filled by the two report callbacks; the
    /// same pair can be queued twice, and the second copy is dropped by the u check in
    /// DequeueWebRequest.
    /// </summary>
    private Queue<KeyValuePair<string, int>> m_WebRequestQueue = new Queue<KeyValuePair<string, int>>();
    #region SaveData
    private static AchievementSaveData m_SaveData = new AchievementSaveData();

	/// <summary>
	/// Static and only ever added to: Awake keeps the first row for a duplicated AchievementName,
	/// and a later Awake merges its rows in.
	/// </summary>
	private static Dictionary<string, AchievementList.InnerClass> m_CSVDataList	= new Dictionary<string, AchievementList.InnerClass>();
	public	Dictionary<string, AchievementList.InnerClass>			CSVDataList { get { return m_CSVDataList; } }

	//============================================================
	void	Awake()
	{
		sInstance = this;

		foreach ( AchievementList.InnerClass csvDatum in m_AchievementList.Param )
		{
			if ( m_CSVDataList.ContainsKey( csvDatum.AchievementName ) == false )
			{
				m_CSVDataList.Add( csvDatum.AchievementName, csvDatum );
			}
		}
	}

    void Update()
    {
        if (this.m_WebRequestQueue != null && this.m_WebRequestQueue.Count != 0 && !this.m_IsWebRequesting)
        {
            this.DequeueWebRequest();
        }
    }

    //セーブロード
    public static AchievementSaveData GetSaveData()
	{
		return m_SaveData;
	}
	
	/// <summary>
	/// Replaces the save object, then gives it a zeroed record for every table name it lacks; names
	/// present only in the save data are kept.
	/// </summary>
	public static void SetSaveData( AchievementSaveData model )
	{
		m_SaveData = model;

		foreach ( string achievementName in  m_CSVDataList.Keys )
		{
			if ( m_SaveData.records.ContainsKey( achievementName ) == false )
			{
				AddNewRecord( achievementName );
			}
		}
	}
    #endregion

    /// <summary>
    /// 起動時に自動でログインするが、ログインが失敗した可能性もあった場合や、ネットワークがなかった場合に実行して、未達成の実績を提出する。
    /// </summary>
    public void ResentUnlockAchievements()
    {
        if(FriendIslandController.In() == true)
        {   //フレンド島では行わない
            return;
        }

        if (Singleton<GameService>.I.IsAutoLoginEnable() == true)
        {
            StartCoroutine(_ResentUnlockAchievements());
        }
    }

    /// <summary>
    /// 起動時に自動でログインするが、ログインが失敗した可能性もあった場合や、ネットワークがなかった場合に実行して、未達成の実績を提出する。
    /// </summary>
    private IEnumerator _ResentUnlockAchievements()
    {
        yield return new WaitForSeconds(1.0f);//認証が終わってからの方が良いので1秒待つ

        // Polls every 10 seconds with no limit, so the coroutine lives until authentication
        // succeeds or the controller stops.
        while (Singleton<GameService>.I.IsUserAuthenticated() == false)
        {
            Debug.Log("Wait authenticate...");
            yield return new WaitForSeconds(10);
        }

        Debug.Log("Request unlock...");
        UnlockPermanentAchievements();//旧アチーブメント達成率調整

    }

	/// <summary>
	/// 新アチーブメント達成データに対して、過去のセーブデータから旧アチーブメント達成率を調整する。
	/// </summary>
	private void UnlockPermanentAchievements()
	{
		if(FriendIslandController.In() == true)
		{//フレンド島では行わない
			return;
		}
		
		// Each call can only raise a record to the live game value, then reports the percentage.
		Overwrite("TOTAL_WORK_NYANKO", PlayerController.GetAllCatCount());
		Overwrite("EXTEND_SHOP_HOUSE", ShopLevelController.GetShopLevel());
		Overwrite("EXTEND_ISLAND_GROUND", ExtendFieldManager.m_ExtendedFieldIds.Count);
		Overwrite("EXTEND_CLIFF_TOP", ExtendFieldManager.GetExtendedCliffTop());
	}
	
	//============================================================
	// public
	//============================================================
	public void CountUpFacility( string facilityName, int count )
	{
		CountUp( facilityName, count );
	}

	/// <summary>
	/// Grouped items count twice, under the group and under the enum name: CORN with count 3 adds 3
	/// to FARM and 3 to CORN. Other items count only under their own name.
	/// </summary>
	public void CountUpItem( ItemList itemKind, int count )
	{
		switch( itemKind )
		{
        //----------------
        // FARM
        //----------------
        case ItemList.WHEAT:
		case ItemList.CORN:
		case ItemList.ASTRAGALUS:
		case ItemList.CARROT:
		case ItemList.POTATO:
		case ItemList.TOMATO:
		case ItemList.STRAWBERRY:
		case ItemList.CABBAGE:
		case ItemList.RICE:
		case ItemList.ADZUKI:
		case ItemList.ONION:
		case ItemList.SOYBEAN:
		case ItemList.PUMPKINCROP:
			CountUp("FARM",			count);
			break;

		//----------------
		// FRUIT
		//----------------
		case ItemList.BANANA:
		case ItemList.APPLE:
		case ItemList.CACAO:
		case ItemList.ALMOND:
		case ItemList.COCONUT:
		case ItemList.PEAR:
			CountUp("FRUIT",		count);
			break;

		//----------------
		// ANIMAL
		//----------------
		case ItemList.EGG:
		case ItemList.HONEY:
		case ItemList.MILK:
		case ItemList.PORK:
			CountUp("ANIMAL",		count);
			break;
		}

		CountUp( itemKind.ToString(),	count);
	}

	public void CountUp( string achievementName, int count = 1 )
	{
		if(FriendIslandController.In() == true)
		{//フレンド島では行わない
			return;
		}

		// Any name gets a zeroed record on first use, even one with no table row; such names are
		// counted but never reported.
		if ( m_SaveData.records.ContainsKey( achievementName ) == false )
		{
			AddNewRecord( achievementName );
		}

		m_SaveData.records[ achievementName ].c += count;

		// Reports on every count-up until u is true, and in this class only a successful deposit
		// sets u, so reaching 100% alone does not stop the reports.
		if (IsSupporsUnlock(achievementName))
		{
			if (HasUnlocked(achievementName) == true)
				Debug.Log("CountUp. " + achievementName + " has already unlocked.");
			else
			{
				ReportAchievement(achievementName, CalculateParcent(achievementName));
			}
		}
	}

	/// <summary>
	/// Treats count as an absolute value that can only raise the record: with c at 7, a count of 5
	/// keeps 7 and a count of 9 sets 9.
	/// </summary>
	public void Overwrite( string achievementName, int count )
	{
        Debug.Log("Achievement::Overwrite " + achievementName + " +" + count);
		if(FriendIslandController.In() == true)
		{//フレンド島では行わない
			return;
		}

        if (m_SaveData.records.ContainsKey( achievementName ) == false )
		{
			AddNewRecord( achievementName );
		}

		if ( count > m_SaveData.records[ achievementName ].c )
		{
			m_SaveData.records[ achievementName ].c = count;
		}

		if (IsSupporsUnlock(achievementName))
		{
			if (HasUnlocked(achievementName) == true)
				Debug.Log("Overwrite. " + achievementName + " has already unlocked.");
			else
			{
				ReportAchievement(achievementName, CalculateParcent(achievementName));
			}
		}
	}

    private void DequeueWebRequest()
    {
        this.m_IsWebRequesting = true;
        KeyValuePair<string, int> pair = this.m_WebRequestQueue.Dequeue();
        string achievementName = pair.Key;
        int achievementListID = pair.Value;
        Debug.Log("Dequeue " + achievementListID + " " + achievementName + " fCount:" + Time.frameCount);
        // Pairs already flagged are dropped without a request, which absorbs duplicates from
        // repeated 100% reports.
        if (m_SaveData.records[achievementName].u)
        {
            Debug.Log("Already sended request.");
            this.m_IsWebRequesting = false;
            return;
        }
        // With no network the pair is discarded, not requeued; it comes back only if a later
        // callback enqueues it.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("InternetReachability : " + Application.internetReachability);
            this.m_IsWebRequesting = false;
        }
        else
        {
            WebRequest.sInstance.DepositAchievemntReward(achievementListID, delegate(DepositAchievementModel depositAchievementModel)
            {
                Debug.Log("WebRequest DepositAchievementReward. Success");
                m_SaveData.records[achievementName].u = true;
                GameController.sInstance.CheckPresentBox();
                m_IsWebRequesting = false;
            }, delegate()
            {
                Debug.Log("WebRequest DepositAchievementReward. False");
                // On failure u stays false, so the next 100% report queues the deposit again.
                m_IsWebRequesting = false;
            });
        }
    }

    /// <summary>
    /// iOS callback: anything below 100% is ignored; otherwise the table row whose AchievementID
    /// matches is found by linear search and queued, and the network is checked later in
    /// DequeueWebRequest.
    /// </summary>
    public void OnReportAchievementIOS(string achievementID, float percent)
    {
        Debug.Log("AC::OnReportAchievementIOS(" + percent + "). Success. " + achievementID + " fCount:" + Time.frameCount);
        if (percent < 100.0f)
            return;
        int achievementListID = -1;
        string achievementName = string.Empty;
        foreach (string key in m_CSVDataList.Keys)
        {
            if (m_CSVDataList[key].AchievementID == achievementID)
            {
                achievementListID = m_CSVDataList[key].ID;
                achievementName = key;
                break;
            }
        }
        if (achievementListID == -1)
        {
            Debug.Log("Not Found Index.");
        }
        else
        {
            m_WebRequestQueue.Enqueue(new KeyValuePair<string, int>(achievementName, achievementListID));
        }
    }

    /// <summary>
    /// native側からのコールバック
    /// String achievementID:実績ID
    /// Int statusCode:0成功、それ以外は失敗。エラーコードの可能性あり
    /// Int percent:GooglePlayに送る成否
    /// </summary>
    public void OnReportAchievement(string achievementID, int statusCode, int percent)
    {
        Debug.Log("AC::OnReportAchievement(" + percent + "). Success. " + achievementID + " fCount:" + Time.frameCount);
        if (statusCode != 0 || percent < 100.0f)
            return;

        if (Application.internetReachability == NetworkReachability.NotReachable) 
        {
            Debug.Log("InternetReachability : " + Application.internetReachability);
            return;
        }

        int achievementListID = -1;
        string achievementName = string.Empty;
        foreach (string csvName in AchievementController.m_CSVDataList.Keys) {
            if (AchievementController.m_CSVDataList[csvName].AchievementID == achievementID) {
                achievementListID = AchievementController.m_CSVDataList[csvName].ID;
                achievementName = csvName;
                break;
            }
        }
        
        if (achievementListID == -1)
            return;

        m_WebRequestQueue.Enqueue(new KeyValuePair<string, int>(achievementName, achievementListID));
    }

	bool	IsSupporsUnlock( string achievementName )
	{
		if ( m_CSVDataList.ContainsKey( achievementName ) == false )
			return	false;

		if ( m_CSVDataList[ achievementName ].IsSupportsUnlock == false )
			return	false;

		return	true;
	}

	bool	HasUnlocked( string achievementName )
	{
		if ( m_SaveData.records.ContainsKey( achievementName ) == false )
		{
			AddNewRecord( achievementName );
		}
		
		return	m_SaveData.records[ achievementName ].u;
	}
	
	static void AddNewRecord( string achievementName )
	{
		AchievementSaveData.AchievementRecord newRecord = new AchievementSaveData.AchievementRecord();
		newRecord.c = 0;
		newRecord.u = false;
		m_SaveData.records.Add( achievementName, newRecord );
	}

    /// <summary>
    /// The percentage is floored, so 99.9 is sent as 99, and the value sent reaches 100 only when c
    /// is at least the table Count.
    /// </summary>
    void ReportAchievement(string achievementName, float percent)
    {
        Singleton<GameService>.I.ReportAchievement(m_CSVDataList[achievementName].AchievementID, Mathf.FloorToInt(percent), null);
        //実行後にGooglePlayGamesたちがOnReportAchievementを呼ぶ
    }

	/// <summary>
	/// Returns c as a percentage of the table Count, clamped to 0..100: c 3 of Count 8 gives 37.5,
	/// and c 12 gives 100. Callers reach it only after IsSupporsUnlock, so the row exists; a c of 0
	/// returns 0 early.
	/// </summary>
	float	CalculateParcent( string achievementName )
	{
		if ( m_SaveData.records[ achievementName ].c == 0 )
		{
			return	0;
		}

		AchievementList.InnerClass		csv	= m_CSVDataList[ achievementName ];
		StringBuilder					sb	= new StringBuilder();
		sb.Append( achievementName );
		sb.Append( " " + m_SaveData.records[ achievementName ].c );

		sb.Append( "/" + csv.Count );
		sb.Append( "(" + (float)m_SaveData.records[ achievementName ].c / (float)csv.Count * 100.0f + "%)" );
		return Mathf.Clamp( (float)m_SaveData.records[ achievementName ].c / (float)csv.Count * 100.0f, 0.0f, 100.0f);
	}
}
