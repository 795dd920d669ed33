using System;
using UnityEngine;

/// <summary>
/// The platform's game service (sign-in and achievements) through the device's helper: sign-in
/// answers come back through NativeReceiver. Each start signs in by itself until a sign-in has
/// failed (the player declined it).
/// </summary>
public class GameService : Singleton<GameService>
{
	private const string PREFS_KEY_AUTO_LOGIN = "GameServiceAutoLogin";

	private bool m_IsAuthenticated = false;

	protected override void Initialize()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public bool IsAutoLoginEnable()
	{
		return PlayerPrefs.GetInt(PREFS_KEY_AUTO_LOGIN, 1) != 0;
	}

	public bool IsUserAuthenticated()
	{
		return m_IsAuthenticated;
	}

	/// <summary>
	/// Signs in unless the player has declined it.
	/// </summary>
	public void AutoLogInGameService()
	{
		if (FriendIslandController.In() || !IsAutoLoginEnable() || m_IsAuthenticated)
		{
			return;
		}
		Native.googlePlusConnect();
	}

	public void OnSignInSucceeded()
	{
		m_IsAuthenticated = true;
		PlayerPrefs.SetInt(PREFS_KEY_AUTO_LOGIN, 1);
		PlayerPrefs.Save();
	}

	public void OnSignInFailed()
	{
		m_IsAuthenticated = false;
		PlayerPrefs.SetInt(PREFS_KEY_AUTO_LOGIN, 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reports the achievement's progress; the device answers NativeReceiver.onAchievementUpdated.
	/// onReported is told whether the report could be made.
	/// </summary>
	public void ReportAchievement(string achievementId, int percent, Action<bool> onReported)
	{
		bool reported = m_IsAuthenticated && Property.release && !string.IsNullOrEmpty(achievementId);
		if (reported)
		{
			AndroidJavaClass plugin = new AndroidJavaClass(Property.BundleIdentifier + ".AppHelper");
			plugin.CallStatic("googlePlayGamesPluginReportAchievement", achievementId, percent);
		}
		if (onReported != null)
		{
			onReported(reported);
		}
	}
}
