/*
 * Receives callbacks from native code, each arriving as a string argument. It sends the device
 * token to the server, passes achievement JSON to AchievementController, forwards sign-in results
 * to GameService, and runs a share callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//iOSからUnityへのコールバック受け取りクラス
//名前は変えないこと
public class NativeReceiver : Singleton<NativeReceiver>
{

	/// <summary>
	/// Cleared after its first call, so it must be set again before each share.
	/// </summary>
	public Action<bool> OnScreenShotShareSNS = null;

	protected override void Initialize()
	{

	}
	
	//DeviceToken
	public void setGCMRegistrationId(string RegistrationId)
	{
		var param = new Dictionary<string, string>();
		var cookieManager = CookieManager.I;
		
		// With no MainToken, no request is sent and the token is dropped.
		if(cookieManager.MainToken == null) {		
			return;
		}
		
		string versionCode = null;
		
		versionCode = NetworkNative.getNativeVersionCode().ToString();		
		param["mainToken"] = CookieManager.I.MainToken;
		param["clientVer"] = versionCode;
		param["deviceToken"] = RegistrationId;
		// Sent as "1" or "0", according to the saved push setting.
		param["useNotify"] = PrefsAccessor.GetUsePush() ? "1" : "0";

		HTTPRequest2.I.RequestAPI<NotificationDeviceModel>("/pushnotification/device/post", param, (notification)=>{
			
			Debug.Log(string.Empty);
			Debug.Log("PUSH DEVICE Token was registered:" + RegistrationId);
		}, () => {
			//エラー
			Debug.Log(string.Empty);
			Debug.Log("PUSH SETTING EROR:" + RegistrationId);
		});
	}

	[Serializable]
	public class AchievementResult
	{
		public string		achievementId;
		public int			statusCode;
		public int			percent;
	}

	//実績達成イベントのコールバック
	public void onAchievementUpdated(string resultJson)
	{
		Debug.Log("onAchievementUpdate. " + resultJson);
		var result = Nyanko.JSONSerializer.Deserialize<AchievementResult>(resultJson);
		// If no AchievementController exists, the result is deserialized and then discarded.
		if(AchievementController.sInstance != null)
		{
			Debug.Log("Deserialized...");
			AchievementController.sInstance.OnReportAchievement(result.achievementId, result.statusCode, result.percent);
		}
	}
	
	//サインインエラーイベントのコールバック
	public void onSignInFailed(string resultJson)
	{
		Singleton<GameService>.I.OnSignInFailed();
	}
	
	//サインインイベントのコールバック
	public void onSignInSucceeded(string resultJson)
	{
		Singleton<GameService>.I.OnSignInSucceeded();
	}
	

	public void OnScreenShotShare( bool success )
	{
		Debug.Log("SNS share isSuccess:" + success );
		
		if (OnScreenShotShareSNS != null) {
			OnScreenShotShareSNS.Invoke(success);
			OnScreenShotShareSNS = null;
		}
	}

	public void ScreenShotShareSucceed (string success)
	{
		// Only the exact string "true" counts as success.
		OnScreenShotShare (success == "true");
	}

}
