/*
 * Keeps the badge version sent by the server next to the last badge version the player has seen,
 * and decides from the two whether a NEW badge shows. SetParam copies the server value in,
 * OnLoadComplete turns the shop badge on after a successful load, IsNewBadge reports the same
 * comparison, and UpdateBadgeVersion moves the seen version forward so the badge stops counting as
 * new.
 */
using UnityEngine;
using Ionic.Zlib;

public class ServerParamManager : EL_Singleton<ServerParamManager>
{

	//==========================================================
	// 変数
	//==========================================================
    private static ServerParamManager sInstance;
    private ServerParamSaveData m_saveData = new ServerParamSaveData();


    // パラメータ用データ
    private BadgeModel      m_badgeParam        = new BadgeModel();                // バッジ


	//==========================================================
	// プロパティ
	//==========================================================
    public static ServerParamManager I
    {
        get
        {   // Initialize()で初期化されています
            // Null until Initialize has stored this instance.
            return sInstance;
        }
    }

    //==========================================================
    // メソッド
    //==========================================================

    // 初期化
    protected override void Initialize()
    {
        sInstance = this;
	}

	// セーブデータの取得
	public ServerParamSaveData GetSaveData()
	{
		return m_saveData;
	}

    // パラメータ取得
    public BadgeModel GetBadgeParam()
    {
        return m_badgeParam;
    }

    // 全パラを無効にする
    public void SetDefault()
    {
        // With the seen version at its starting 0 or higher, IsNewBadge returns false until new
        // server data arrives.
        m_badgeParam.badgeVersion = 0;
    }

    // データをセットする
    public void SetParam(ServerParameterModel _param)
    {
        // バッジパラメータセット
        SetBadgeParam(_param);
    }

	// サーバーパラメータのロード完了時の処理
	public void OnLoadComplete(bool _isSuccess)
	{
		// バッジのDLバージョンアップ
		BadgeOnLoadAction(_isSuccess);
	}

    //========================================
    // 各パラメータセット
    //========================================
    private void SetBadgeParam(ServerParameterModel _param)
    {
        // A missing BADGE_PARAMS block keeps the earlier server version rather than resetting it.
        if (_param.BADGE_PARAMS != null)
        {
            m_badgeParam.badgeVersion = _param.BADGE_PARAMS.badgeVersion;
        }
    }

	//========================================
	// バッジ関連
	//========================================
	private void BadgeOnLoadAction(bool isSuccess)
	{
		// A failed load shows nothing, even if an earlier load stored a newer version.
		if (isSuccess == true)
		{
            BadgeModel param = GetBadgeParam();

			// バッジのバージョンアップ表示
			if (param.badgeVersion > m_saveData.m_lastBadgeVersion)
			{
				// Players below level 10 get no badge here, although IsNewBadge still reports the
				// version as new for them.
				if (PlayerController.GetLevel() >= 10)
				{
					UIController.ShopBadgeOn(0, UIController.BadgeType.NEW);
				}
			}
		}
	}

    // バッジの表示管理
	public bool IsNewBadge()
	{
		BadgeModel param = GetBadgeParam();

		return param.badgeVersion > m_saveData.m_lastBadgeVersion;
	}

	// バッジのバージョンを更新
	public void UpdateBadgeVersion()
	{
		BadgeModel param = GetBadgeParam();

		if (param.badgeVersion > m_saveData.m_lastBadgeVersion)
		{
			// The seen version only moves upward: if the server sends 3 after 5 was seen, 5 stays
			// saved and nothing counts as new.
			m_saveData.m_lastBadgeVersion = param.badgeVersion;
		}
	}



    //==========================================================
    /// <summary>
    /// 　セーブデータ
    /// </summary>
    //==========================================================
    public class ServerParamSaveData
    {
		/// <summary>
		/// Starts at 0, so any server badgeVersion of 1 or more counts as new until
		/// UpdateBadgeVersion runs.
		/// </summary>
		public int m_lastBadgeVersion = 0;                  // 最終バッジバージョン
    }

}     // ServerParamManagerクラス
