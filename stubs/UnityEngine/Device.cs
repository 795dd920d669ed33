// Stand-in for the device behind AndroidJavaClass (the Java side of the game's plug-ins): the game
// service signs in and takes achievement reports, answering through the object named
// NativeReceiver as UnitySendMessage does; the local notification plug-in keeps what is scheduled.
// Every other call does nothing (the billing helper thus reports nothing paid).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Device
	{
		private const string RECEIVER = "NativeReceiver";

		/// <summary>The scheduled local notifications by id: their title, body and seconds to wait.</summary>
		public static readonly Dictionary<int, object[]> Notifications = new Dictionary<int, object[]>();

		static Device()
		{
			Engine.Resetting += Notifications.Clear;
		}

		internal static void CallStatic(string method, object[] args)
		{
			switch (method)
			{
			case "Register":
				Notifications[(int)args[0]] = new object[] { args[1], args[2], args[3] };
				break;
			case "CancelAll":
				Notifications.Clear();
				break;
			case "googlePlayGamesPluginSignin":
			case "googlePlayGamesPluginConnect":
				Answer("onSignInSucceeded", "{}");
				break;
			case "googlePlayGamesPluginReportAchievement":
				Answer("onAchievementUpdated", "{\"achievementId\":\"" + args[0] + "\",\"statusCode\":0,\"percent\":" + args[1] + "}");
				break;
			}
		}

		// Lost, as on a device, when no object of that name is there.
		private static void Answer(string method, string message)
		{
			GameObject receiver = GameObject.Find(RECEIVER);
			if (receiver != null)
			{
				receiver.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
