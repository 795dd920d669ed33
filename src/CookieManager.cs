using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The session the server gave this device: its token is kept in PlayerPrefs and sent as a cookie
/// with every request.
/// </summary>
public class CookieManager : Singleton<CookieManager>
{
	private const string PREFS_KEY_MAIN_TOKEN = "MainToken";
	private const string COOKIE_NAME = "token";

	// Sent instead of the token while set (a broken cookie, to see the server refuse it).
	private string m_CookieOverride = null;

	protected override void Initialize()
	{
		Object.DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The token of this device's account; null until the server has given one.
	/// </summary>
	public string MainToken
	{
		get
		{
			string token = PlayerPrefs.GetString(PREFS_KEY_MAIN_TOKEN, string.Empty);
			return string.IsNullOrEmpty(token) ? null : token;
		}
		set
		{
			m_CookieOverride = null;
			if (string.IsNullOrEmpty(value))
			{
				PlayerPrefs.DeleteKey(PREFS_KEY_MAIN_TOKEN);
			}
			else
			{
				PlayerPrefs.SetString(PREFS_KEY_MAIN_TOKEN, value);
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The cookie the requests carry: "token=..." (empty without a token).
	/// </summary>
	public static string GetCookie()
	{
		CookieManager manager = I;
		if (manager.m_CookieOverride != null)
		{
			return manager.m_CookieOverride;
		}
		string token = manager.MainToken;
		return string.IsNullOrEmpty(token) ? string.Empty : COOKIE_NAME + "=" + token;
	}

	/// <summary>
	/// Sends a cookie the server does not know until a token is set again.
	/// </summary>
	public void BreakCookie()
	{
		m_CookieOverride = COOKIE_NAME + "=" + System.Guid.NewGuid().ToString("N");
	}

	/// <summary>
	/// The headers a request sends.
	/// </summary>
	public Dictionary<string, string> GetHeaders()
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		string cookie = GetCookie();
		if (!string.IsNullOrEmpty(cookie))
		{
			headers["Cookie"] = cookie;
		}
		return headers;
	}
}
