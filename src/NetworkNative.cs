using System;
using UnityEngine;

/// <summary>
/// The device's network helper (a Java class named after the bundle identifier): it is told the
/// server and the session for the store's purchase reports, and gives the device's id and the
/// app's version code. Outside a release build the device is not called.
/// </summary>
public static class NetworkNative
{
	private const string PREFS_KEY_UNIQUE_ID = "UniqueDeviceId";

	private static AndroidJavaClass Helper()
	{
		return new AndroidJavaClass(Property.BundleIdentifier + ".NetworkHelper");
	}

	public static void setHost()
	{
		if (!Property.release)
		{
			return;
		}
		Helper().CallStatic("setHost", Property.ServerURL);
	}

	public static void setSidToken(string token)
	{
		if (!Property.release)
		{
			return;
		}
		Helper().CallStatic("setSidToken", token ?? string.Empty);
	}

	/// <summary>
	/// The device's id; where the device gives none, one made for this install (kept in
	/// PlayerPrefs).
	/// </summary>
	public static string getUniqueDeviceId()
	{
		string id = Property.release ? Helper().CallStatic<string>("getUniqueDeviceId") : null;
		if (!string.IsNullOrEmpty(id))
		{
			return id;
		}
		id = PlayerPrefs.GetString(PREFS_KEY_UNIQUE_ID, string.Empty);
		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(PREFS_KEY_UNIQUE_ID, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	public static int getNativeVersionCode()
	{
		if (!Property.release)
		{
			return 0;
		}
		return Helper().CallStatic<int>("getVersionCode");
	}
}
