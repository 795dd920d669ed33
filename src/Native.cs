/*
 * Wraps calls from Unity into Android Java helper classes, each looked up by name as
 * Property.BundleIdentifier plus a suffix such as .AppHelper or .InAppBillingHelper and invoked
 * through AndroidJavaClass.CallStatic. Most methods first check Property.release and, when it is
 * false, return a fixed default without touching Java; for example, getScreenLockMode and
 * IsAdsRemoved give true, while checkInstallPackage gives false. Java ints used as yes/no answers
 * count as yes only when they equal 1. PostLine and PostWhatsApp call checkInstallPackage before
 * opening anything, so outside release builds they do nothing. The only state kept between calls
 * is versionName, which getVersion refreshes.
 */
using System;
using UnityEngine;

public static class Native
{
	/// <summary>
	/// Result of ShareTwitter: SUCCESS once the request has been handed to Java, CANT_USE in
	/// non-release builds, and NOT_INSTALL when the package check fails.
	/// </summary>
	public enum ErrorCode
	{		
		SUCCESS	=	1,		
		CANT_USE			= -1,
		NOT_INSTALL			= -10000,
	};
	
	public static int GetNativeUsedMemorySize ()
	{
		if( !Property.release ) {
			return 0;
		}
		
		
		return 0;
		
	}
	
	
	//ロード表示の表示
	public static void ShowIndicator ()
	{
		if( !Property.release ) {
			return;
		}
	}
	
	//ロード表示の非表示化
	public static void HideIndicator ()
	{
		if( !Property.release ) {
			return;
		}
	}
	
	//購入処理
	public static bool RequestPurchase (string productName, string productId, 
	                                    string currentUrl)
	{
		if( !Property.release ) {
			return false;
		}
		
		// The Java class is looked up by name on every call, so its package must match
		// Property.BundleIdentifier. A return of true only means the request was handed to Java,
		// not that the purchase went through.
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".InAppBillingHelper");
		plugin.CallStatic ("requestMarket", productName, productId, currentUrl);
		return true;
	}
	
	//メッセージ
	public static void ShowMessage (string title, string message, 
	                                string positiveButtonCaption)
	{
		if( !Property.release ) {
			return ;
		}
	}	
	
	//GoogleAnalyticsSDK ページアクセス
	public static void TrackPageView (string page)
	{
		
		// Also skipped whenever Property.analytics is off, even in release builds.
		if (!Property.release || !Property.analytics)
			return;

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AnalyticsHelper");
		plugin.CallStatic ("trackPageView", page);			
	}


	/// <summary>
	/// android 側 保持モードの確認
	/// </summary>
	public static bool getScreenLockMode ()
	{
		// Non-release builds report true, the same value used as the starting result in release
		// builds.
		if( !Property.release ) {
			return true;
		}

		bool ret = true;
		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			string flag = plugin.CallStatic<String> ("getScreenLockMode");
			
			// Only the exact string "true" counts, so any other text, such as "True" or "1",
			// yields false.
			ret = flag.Equals ("true");
		}

		return ret;		
	}
	
	/// <summary>
	/// android 側の保持モードの設定
	/// 
	/// true :スリープモードを禁止
	/// false:初期化
	/// </summary>
	public static void setScreenLockMode (bool flag)
	{
		if( !Property.release ) {
			return;
		}
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			// The bool is sent as the text "true" or "false", which is the form getScreenLockMode
			// compares against when reading it back.
			plugin.CallStatic ("setScreenLockMode", (flag == false) ? "false" : "true");
		}
	}
	
	/// <summary>
	/// Passes the Java int through unchanged; non-release builds get 0.
	/// </summary>
	public static int getSoundResume ()
	{
		
		if( !Property.release ) {
			return 0;
		}

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			int flag = plugin.CallStatic<int> ("getSoundResume");
			return flag;
		}
		return 0;
	}
	
	
	public static bool IsAdsRemoved()
	{
		if( !Property.release ) {
			// Non-release builds behave as if ads were removed.
			return true;
		}
		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			int count = plugin.CallStatic<int> ("isAdsRemoved");
			// Only a result of exactly 1 means removed; 0, 2 or any other value gives false.
			return count == 1;
		}
		return false;		
	}

	/// <summary>
	/// ショップボタンをメニューに追加するかどうか
	/// </summary>
	public static void SetShopMenuButton(bool flag)
	{
		if( !Property.release ) {
			return;
		}

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		// Unlike setScreenLockMode, the flag is passed to Java as a bool, not as text.
		plugin.CallStatic ("setShopMode", (flag));		
	}
	
	//アプリケーション終了
	public static void applicationQuit ()
	{
		if( !Property.release ) {
			// Non-release builds only log here; nothing is saved and the app keeps running.
			Debug.Log("quit");
			return;
		}
		
		// Saves only once SaveDataManager reports that loading has finished; otherwise the app
		// quits without writing anything.
		if( SaveDataManager.GetLoadFinishFlag() ) {
			GameController.SaveAll();
		}

		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		plugin.CallStatic ("quit");
	}

	//日齢100日判定
	public static void agecheck ()
	{
		if( !Property.release ) {
			return;
		}
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		plugin.CallStatic ("agecheck");
	}

	// Process Kill
	public static void ProcessKillCommit ()
	{
		// Not gated by Property.release and does not save: it quits through Unity rather than
		// through the Java helper used by applicationQuit.
		UnityEngine.Application.Quit ();
	}
	

	public static bool CheckReferrerSendToAppBrowser ()
	{
		if( !Property.release ) {
			return false;
		}
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		return plugin.CallStatic<bool> ("CheckReferrerSendToAppBrowser");
	}
	
	// intent for other browser;
	public static void BootBrowser (string url)
	{
		if( !Property.release ) {
			return;
		}
		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		plugin.CallStatic ("BootBrowserIntent", url);
	}

	public static void RestorePurchasedItem(bool showErrorDialog)
	{
		if( !Property.release ) {
			return;
		}
		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".InAppBillingHelper");
		plugin.CallStatic ("restorePurchasedItem", showErrorDialog);
	}
	
	public static void OpenURL (string url)
	{
		if( !Property.release ) {
			return;
		}
		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("OpenURL", url);		
		}
	}	

	public static bool checkInstallPackage (string pacakg_name, bool chkSystem = true)
	{
		if( !Property.release ) {
			return false;
		}
		
		// Stays 0 unless Java returns a value, so only a Java result of 1 reports the package as
		// installed. Non-release builds always get false, which also makes PostLine and
		// PostWhatsApp do nothing.
		int flag = 0;

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			flag = plugin.CallStatic<int> ("checkInstallPackage", pacakg_name, chkSystem);		
		}
		return flag == 1;
	}	
	
	
	/// <summary>
	/// Bit flags: several may be set at once, with three in the top bits and four in the bottom
	/// bits. For example, 0x80000001 reads as MASK_ROOTED together with MASK_HAS_SUPERUSER.
	/// </summary>
	[Flags]
	public enum InjusticeKind : uint
	{
		MASK_NONE = 0x00000000,
		MASK_ROOTED = 0x80000000,
		MASK_JAILBROKEN = 0x40000000,
		MASK_ON_BLUESTACKS = 0x20000000,
		MASK_HAS_SUPERUSER = 0x00000001,
		MASK_HAS_DEVICEFAKER = 0x00000002,
		MASK_HAS_MEMSPECTOR = 0x00000004,
		MASK_HAS_GAMECIH = 0x00000008,	
	}
	
	public static InjusticeKind checkRootedDevice ()
	{
		if( !Property.release ) {
			return InjusticeKind.MASK_NONE;
		}
		
		InjusticeKind flag = InjusticeKind.MASK_NONE;

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".CheatAppsChecker");
		if (plugin != null) {
			// The explicit cast keeps the int's bit pattern, so a negative Java int, whose top bit
			// is set, includes MASK_ROOTED.
			flag = (InjusticeKind)plugin.CallStatic<int>("checkRooted");			
		}
		
		return flag;
	}

	public static void CancelAllNotification ()
	{	
		if( !Property.release ) {
			return;
		}

		// Unlike the other calls, this Java class name is fixed rather than built from
		// Property.BundleIdentifier; RegisterNotification uses the same class.
		var plugin = new UnityEngine.AndroidJavaClass ("jp.brarovik.unity.LocalNotificationPlugin");
		if (plugin != null) {
			plugin.CallStatic ("CancelAll");
		} else {
			Debug.Log("not to be found:jp.brarovik.unity.LocalNotificationPlugin");
		}
	}
	
	
	public static void RegisterNotification (int id, string title, string body, int afterSeconds)
	{	
		if( !Property.release ) {
			return;
		}

		var plugin = new UnityEngine.AndroidJavaClass ("jp.brarovik.unity.LocalNotificationPlugin");
		if (plugin != null) {
			// id, title, body and afterSeconds are forwarded to Java unchanged.
			plugin.CallStatic ("Register", id, title, body, afterSeconds);
		} else {
			Debug.Log("not to be found:jp.brarovik.unity.LocalNotificationPlugin");
		}
	}

	public static void goReview ()
	{
		if( !Property.release ) {
			return;
		}

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("goReview");
		}
	}
	
	public static UserFromAttributeData GetInstallReferrer ()
	{
		// In non-release builds, all three fields are empty strings; in release builds, any key
		// missing from the referrer leaves its field at the UserFromAttributeData default.
		if( !Property.release ) {
			var ret = new UserFromAttributeData ();
			ret.fromAffiliate = string.Empty;
			ret.fromCode = string.Empty;
			ret.fromParam = string.Empty;
			return ret;
		}

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		var data = new UserFromAttributeData ();
		string referrerURL = plugin.CallStatic<string> ("GetInstallReferrerAtInstall");
		Debug.Log ("Selected Referrer:" + referrerURL);

		// Parsed only when the referrer is not null or empty; a lone pair such as "a=12" is parsed too.
		if (!string.IsNullOrEmpty (referrerURL)) {

			// Each '&'-separated row is handled only if it splits into exactly two parts. For
			// example, "a=12&p=x&c=9" sets fromAffiliate "12", fromParam "x" and fromCode "9". A
			// row such as "a=1=2" is skipped, unknown keys are ignored, a repeated key keeps its
			// last value, and values are not URL-decoded.
			string[] rows = referrerURL.Split ('&');
			foreach (string row in rows) {
				if (row.Contains ("=")) {
					Debug.LogError (row);
					string[] pair = row.Split ('=');
					if (pair.Length == 2) {
						if (pair [0] == "a") {
							data.fromAffiliate = pair [1];
						}
						if (pair [0] == "p") {
							data.fromParam = pair [1];	
						}
						if (pair [0] == "c") {
							data.fromCode = pair [1];
						}	
					}
				}
			}
		}
		
		return data;
	}
	
	public static void CopyText (string text)
	{	
		if( !Property.release ) {
			return;
		}
		
		// Logs the text before handing it to Java.
		Debug.Log ("COPY:" + text);
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("copyToClipboard", text);
		} else {
			Debug.Log("not to be found:AppHelper");
		}
	}
	
	public static string PasteText ()
	{	
		if( !Property.release ) {
			return string.Empty;
		}

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		string text = string.Empty;
		if (plugin != null) {
			// In release builds, whatever Java returns is passed through unchanged.
			text = plugin.CallStatic<string> ("pasteFromClipboard");
		} else {
			Debug.Log("not to be found:AppHelper");
			text = string.Empty;
		}
		return text;
	}	
	
	public static bool PublishInstallToFacebook ()
	{
		bool result = false;
		if( !Property.release ) {
			return false;
		}
		return result;
	}
	
	public static void PostLine (string message, Action action = null)
	{
		string packageName = "jp.naver.line.android";
		// Opens the link only when the package is installed; otherwise nothing happens and the
		// caller is not told. The message is percent-escaped, so "a b" becomes "a%20b".
		if (checkInstallPackage (packageName)) {
			string format = "line://msg/text/{0}";
			string url = string.Format (format, Uri.EscapeDataString (message));
			OpenURL (url);
		}
	}
	
	public static void PostWhatsApp (string message, Action action = null)
	{
		string packageName = "com.whatsapp";
		if (checkInstallPackage (packageName)) {
			// Unlike PostLine, the message is passed on raw, without escaping.
			string url = message;
			OpenWhatsAppURL (url);
		}
	}
		
	private static void OpenWhatsAppURL (string url)
	{	
		if( !Property.release ) {
			return;
		}

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("OpenWhatsAppURL", url);		
		}
	}
	
	
	public static void OpenMail (string Title, string ShowText, string Address)
	{
		if( !Property.release ) {
			return;
		}
		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("OpenMail", Title, ShowText, Address);
		} else {
			Debug.Log("not to be found:AppHelper");
		}
	}

	public static void PostTwitter (string message, Action action = null)
	{
		// Not gated by Property.release, and it opens the link through Unity's Application.OpenURL
		// rather than the Java helper. For example, "hi & bye" is escaped to "hi%20%26%20bye".
		string format = "https://twitter.com/intent/tweet?text={0}";
		string url = string.Format (format, Uri.EscapeDataString (message));
		Application.OpenURL (url);
	}

	public static void openLocationSettings ()
	{
		if( !Property.release ) {
			return;
		}

		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("openLocationSettings");		
		}
	}

	/// <summary>
	/// Initial value returned by getVersion until a Java call succeeds; after that, the last value
	/// read is kept.
	/// </summary>
	private static string versionName = "1.0.0";

	public static void googlePlusLogin ()
	{
		// This method and the two below it are not gated by Property.release.
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("googlePlayGamesPluginSignin");		
		}
	}

	public static void googlePlusConnect ()
	{
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("googlePlayGamesPluginConnect");		
		}
	}

	public static void googlePlusShowAchievement ()
	{
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("googlePlayGamesPluginShowAchievementsList");				
		}
	}

	public static void postFacebook (string link_url, string name, string description, string caption, string picture_url)
	{
		if( !Property.release ) {
			return;
		}
		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("postFacebookWall", link_url, name, description, caption, picture_url);	
		}
	}

	public static void SetImage (byte[] bytedata)
	{
		// Not gated by Property.release; the byte array is passed to Java as is.
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("SetImage", bytedata);	
		}
	}
	
	//版本情報
	public static string getVersion ()
	{
		// Any exception is swallowed and versionName is left unchanged, so the previous value, or
		// "1.0.0", is returned.
		try {
			var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".NetworkHelper");
			if (plugin != null) {
				versionName = plugin.CallStatic<string> ("getVersionName");
			}
		} catch (System.Exception) {
		}

		return versionName;
	}	
	

	/// <summary>
	/// 端末が低スペックかどうかを判定
	/// </summary>
	public static bool IsLowDevice()
	{
		// The int is read as a NativeUtils.NativeDeviceType, and only the listed models count as
		// low-spec. Every other value, including None (0) and Empty (-1), gives false.
		switch ((NativeUtils.NativeDeviceType)getDeviceType())  {

		case NativeUtils.NativeDeviceType.iPhone:
		case NativeUtils.NativeDeviceType.iPhone3G:
		case NativeUtils.NativeDeviceType.iPhone3GS:
		case NativeUtils.NativeDeviceType.iPhone4:
		case NativeUtils.NativeDeviceType.iPhone4S:
		case NativeUtils.NativeDeviceType.iPad:
		case NativeUtils.NativeDeviceType.iPad2:
		case NativeUtils.NativeDeviceType.iPadMini:
		case NativeUtils.NativeDeviceType.iPod1:
		case NativeUtils.NativeDeviceType.iPod2:
		case NativeUtils.NativeDeviceType.iPod3:
		case NativeUtils.NativeDeviceType.iPod4:
		case NativeUtils.NativeDeviceType.iPod5:
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// 端末のデバイス情報をNativeUtilsのNativeDeviceTypeにマップして返却
	/// </summary>
	public static int getDeviceType()
	{
		int type = 0;		

		try {
		} catch(System.Exception) {			
		}
		
		return type;
	}

	public static bool FileExists(string path)
	{
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			// Only the file-name part of path is checked: "a/b/c.png" is looked up as "c.png", so
			// files with the same name in different folders cannot be told apart. Not gated by
			// Property.release.
			return plugin.CallStatic<bool> ("AssetsFileExists", System.IO.Path.GetFileName (path));
		}
		return false;
	}

		
	public static bool CheckTwitterEnable()
	{
		bool result = true;
		return result;
	}

	public static ErrorCode ShareTwitter(string msg,  byte[] img)
	{
		if( !Property.release ) {
			return ErrorCode.CANT_USE;
		}
		// Passes chkSystem as false, and runs only after the release check; the image is not
		// encoded unless the package is found.
		if (checkInstallPackage ("com.twitter.android", false) == false) {
			return ErrorCode.NOT_INSTALL;
		}
		
		// img must not be null, since Convert.ToBase64String throws on null. The bytes are sent as
		// Base64 text, so {1, 2, 3} becomes "AQID".
		string encodedstring = System.Convert.ToBase64String(img);
		
		
		var plugin = new UnityEngine.AndroidJavaClass (Property.BundleIdentifier + ".AppHelper");
		if (plugin != null) {
			plugin.CallStatic ("shareTwitter", msg, encodedstring);	
		}

		// SUCCESS means the request was handed to Java, not that the post was made.
		return ErrorCode.SUCCESS;
	}
	

}
