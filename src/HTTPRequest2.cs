using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Nyanko;

/// <summary>
/// Requests to the game server (Property.ServerURL): the parameters go as a form POST with the
/// session cookie, the reply is the JSON of the model T. A failed connection or an unreadable reply
/// calls onFailure; a reply with an error the caller does not handle itself (APIModelErrorDefinition)
/// goes to onError, or opens the network error dialog and calls onFailure.
/// </summary>
public class HTTPRequest2 : Singleton<HTTPRequest2>
{
	// The scheme the invitation links open the app with; the encrypted user id follows.
	private const string URL_SCHEME_PATH = "://open?k=lt&v=";

	private int m_ConnectingCount = 0;

	// The account of a new device is being made; the requests sent meanwhile wait for its session.
	private bool m_MakingAccount = false;

	protected override void Initialize()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public static string GetURLScheme()
	{
		return Property.BundleIdentifier + URL_SCHEME_PATH;
	}

	public void RequestAPI<T>(string api, APISuccess<T> onSuccess, Action onFailure = null, Action<T> onError = null, bool visibleConnecting = true) where T : BaseModel<T>, new()
	{
		RequestAPI<T>(api, new Dictionary<string, string>(), onSuccess, onFailure, onError, visibleConnecting);
	}

	public void RequestAPI<T>(string api, Dictionary<string, string> postParams, APISuccess<T> onSuccess, Action onFailure = null, Action<T> onError = null, bool visibleConnecting = true) where T : BaseModel<T>, new()
	{
		StartCoroutine(Request<T>(api, postParams ?? new Dictionary<string, string>(), onSuccess, onFailure, onError, visibleConnecting));
	}

	/// <summary>
	/// A GET of api, for the cached models (LocalCache).
	/// </summary>
	public void RequestAPI_New<T>(string api, APISuccess<T> onSuccess) where T : BaseModel<T>, new()
	{
		StartCoroutine(Request<T>(api, null, onSuccess, null, null, false));
	}

	private IEnumerator Request<T>(string api, Dictionary<string, string> postParams, APISuccess<T> onSuccess, Action onFailure, Action<T> onError, bool visibleConnecting) where T : BaseModel<T>, new()
	{
		bool showPanel = visibleConnecting && WebRequest.sInstance.m_VisibleConnectingPanel;
		if (showPanel)
		{
			BeginConnecting();
		}

		// At a new device's first start the requests sent in the frame that makes its account wait
		// for that account's session (WebRequestStart makes it), instead of being refused.
		bool makesAccount = api == WebRequest.API_USER_CREATE;
		m_MakingAccount |= makesAccount;
		if (!makesAccount && string.IsNullOrEmpty(CookieManager.I.MainToken))
		{
			yield return null;
			while (m_MakingAccount)
			{
				yield return null;
			}
		}

		string url = Property.ServerURL.TrimEnd('/') + api;
		Dictionary<string, string> headers = CookieManager.I.GetHeaders();
		WWW www;
		if (postParams == null)
		{
			www = new WWW(url, null, headers);
		}
		else
		{
			WWWForm form = new WWWForm();
			foreach (KeyValuePair<string, string> param in postParams)
			{
				form.AddField(param.Key, param.Value ?? string.Empty);
			}
			foreach (KeyValuePair<string, string> header in form.headers)
			{
				headers[header.Key] = header.Value;
			}
			www = new WWW(url, form.data, headers);
		}
		yield return www;
		m_MakingAccount &= !makesAccount;

		if (showPanel)
		{
			EndConnecting();
		}

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("HTTPRequest2: " + api + " failed: " + www.error);
			Fail(onFailure);
			yield break;
		}

		T result = null;
		try
		{
			result = JSONSerializer.Deserialize<T>(www.text);
		}
		catch (Exception e)
		{
			Debug.LogWarning("HTTPRequest2: " + api + " answered no " + typeof(T).Name + ": " + e.Message);
		}
		if (result == null)
		{
			Fail(onFailure);
			yield break;
		}

		if (result.maintenance != null && result.maintenance.status)
		{
			UIController.OpenOkDialogStartCoroutine(null, result.maintenance.message, null, null, false);
			Fail(onFailure);
			yield break;
		}

		if (result.IsError() && !result.IsErrorHarmless() && !APIModelErrorDefinition.IsKnownError(typeof(T), SafeErrorCode(result)))
		{
			Debug.LogWarning("HTTPRequest2: " + api + " error " + result.GetErrorNumber());
			if (onError != null)
			{
				onError(result);
			}
			else
			{
				UIController.OpenNetworkErrorDialog(result.error, null);
				Fail(onFailure);
			}
			yield break;
		}

		// The server hands a session over in uhkey (a new account, or one logged into).
		if (!string.IsNullOrEmpty(result.uhkey))
		{
			CookieManager.I.MainToken = result.uhkey;
		}
		result.UpdateCache();
		if (result.clearCache != null)
		{
			foreach (string cacheName in result.clearCache)
			{
				LocalCacheManager.I.ClearCache(cacheName);
			}
		}
		if (onSuccess != null)
		{
			onSuccess(result);
		}
	}

	// An error number that is no ErrorCode counts as ERR_UNKNOWN.
	private static ErrorCode SafeErrorCode<T>(BaseModel<T> result) where T : BaseModel<T>
	{
		int number;
		if (int.TryParse(result.GetErrorNumber(), out number) && Enum.IsDefined(typeof(ErrorCode), number))
		{
			return (ErrorCode)number;
		}
		return ErrorCode.ERR_UNKNOWN;
	}

	private static void Fail(Action onFailure)
	{
		if (onFailure != null)
		{
			onFailure();
		}
	}

	private void BeginConnecting()
	{
		if (m_ConnectingCount++ == 0)
		{
			Native.ShowIndicator();
		}
	}

	private void EndConnecting()
	{
		if (m_ConnectingCount > 0 && --m_ConnectingCount == 0)
		{
			Native.HideIndicator();
		}
	}
}
