// Stand-in for the game's server: starts it on 127.0.0.1 and serves until stopped (Ctrl+C, or the
// process is ended).
//   GameServer.exe [--port 8080] [--data Data/ServerData.json] [--resources DIR] [--debug]
// --debug allows the debug ruby grant. The game reaches it through Property.ServerURL
// ("http://127.0.0.1:8080" unless set otherwise).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			string baseDir = AppDomain.CurrentDomain.BaseDirectory;
			string dataPath = Path.Combine(baseDir, Path.Combine("Data", "ServerData.json"));
			string resources = FindResources(baseDir);
			bool debug = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--port":
					port = int.Parse(args[++i]);
					break;
				case "--data":
					dataPath = args[++i];
					break;
				case "--resources":
					resources = args[++i];
					break;
				case "--debug":
					debug = true;
					break;
				default:
					Console.Error.WriteLine("usage: GameServer [--port N] [--data FILE] [--resources DIR] [--debug]");
					return 2;
				}
			}

			GameHttpServer server = new GameHttpServer(port, ServerData.Load(dataPath), resources, debug);
			server.Start();
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/");

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stop.Set();
			};
			stop.WaitOne();
			server.Stop();
			return 0;
		}

		// The project's Assets/Resources above the program's folder, if there is one.
		private static string FindResources(string from)
		{
			for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, Path.Combine("Assets", "Resources"));
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}
			return null;
		}
	}
}
