// Stand-in for Unity's engine API: Application, the running program: its folders, the loaded scene's
// name, the network, quitting and opening links.
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
	public static class Application
	{
		static string s_PersistentDataPath;

		// The folder that holds Resources/, as in the editor.
		public static string dataPath
		{
			get { return Engine.AssetsRoot; }
		}

		// Where saved files and PlayerPrefs live (settable by the player and the tests); it is created
		// when asked for.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityPlayer");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		// No scene files exist; the player names the scene it builds (settable, empty until set).
		public static string loadedLevelName { get; set; } = "";

		// The level is loaded at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static int targetFrameRate { get; set; } = -1;

		// Reachable while the machine has a network interface that is not down (the loopback one
		// counts: the game server may run on it).
		public static NetworkReachability internetReachability
		{
			get
			{
				try
				{
					foreach (NetworkInterface network in NetworkInterface.GetAllNetworkInterfaces())
						if (network.OperationalStatus != OperationalStatus.Down)
							return NetworkReachability.ReachableViaLocalAreaNetwork;
				}
				catch (NetworkInformationException)
				{
				}
				return NetworkReachability.NotReachable;
			}
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		// OnApplicationQuit goes out, then PlayerPrefs are written, as when Unity quits.
		public static void Quit()
		{
			Engine.Quit();
			PlayerPrefs.SaveIfLoaded();
		}
	}
}
