/// <summary>
/// The device's local notifications (Native's notification plug-in).
/// </summary>
public static class LocalNotificationPlugin
{
	public static void CancelAll()
	{
		Native.CancelAllNotification();
	}

	/// <summary>
	/// Notifies title and body after afterSeconds; a later one with the same id replaces it.
	/// </summary>
	public static void Register(int id, string title, string body, int afterSeconds)
	{
		Native.RegisterNotification(id, title, body, afterSeconds);
	}
}
