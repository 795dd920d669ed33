// Stand-in for the Unity player: starts the game outside Unity and steps its frames, feeding the
// player's taps, keys, button clicks and typing from standard input.
//   Player.exe [--data DIR] [--assets DIR] [--server URL] [--scene NAME] [--frames N] [--debug]
// --data: the device's storage (Application.persistentDataPath; default ./PlayerData).
// --server: the game server's address; without it the game server stand-in is started on a free
// port of 127.0.0.1 and the game is pointed at it.
// --debug: a debug build (Property.debugMenu): the debug menu and info are on the screen, and the
// server started here takes the debug calls.
// Standard input, a command a line: "step N", "tap X Y", "key NAME", "click LABEL [N]" (the Nth
// button of that label), "type TEXT", "cancel", "quit". At its end the player runs --frames frames
// (default 300).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Path.GetFullPath("PlayerData");
			string server = null;
			string scene = "Main";
			int frames = 300;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--data": data = Path.GetFullPath(args[++i]); break;
				case "--assets": Engine.AssetsRoot = Path.GetFullPath(args[++i]); break;
				case "--server": server = args[++i]; break;
				case "--scene": scene = args[++i]; break;
				case "--frames": frames = int.Parse(args[++i]); break;
				case "--debug": Property.debugMenu = true; break;
				default:
					Console.Error.WriteLine("usage: Player [--data DIR] [--assets DIR] [--server URL] [--scene NAME] [--frames N] [--debug]");
					return 2;
				}
			}
			Directory.CreateDirectory(data);
			Application.persistentDataPath = data;

			GameServer.GameHttpServer local = null;
			if (server == null)
			{
				local = StartLocalServer();
				server = "http://127.0.0.1:" + local.Port;
			}
			Property.ServerURL = server;

			Scene.Start(scene);
			Engine.Step();
			string line;
			while ((line = Console.ReadLine()) != null && Command(line.Trim()))
			{
			}
			Run(frames);
			Engine.Quit();
			// The requests sent on quitting are let finish: Mono may abort at exit on one under way.
			System.Threading.Thread.Sleep(500);
			if (local != null)
				local.Stop();
			return 0;
		}

		// The game server stand-in, in this process, on a free port; a debug build's takes the debug
		// calls.
		public static GameServer.GameHttpServer StartLocalServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("Data", "ServerData.json"));
			var local = new GameServer.GameHttpServer(port, GameServer.ServerData.Load(dataFile),
				Path.Combine(Engine.AssetsRoot, "Resources"), Property.debugMenu);
			local.Start();
			return local;
		}

		// Frames at the pace of the device: each takes Engine.FrameStep of real time, so that the
		// server's answers arrive within the frames as they do on a device.
		static void Run(int frames)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 1; i <= frames; i++)
			{
				Engine.Step();
				int wait = (int)(i * Engine.FrameStep * 1000f - clock.ElapsedMilliseconds);
				if (wait > 0)
					System.Threading.Thread.Sleep(wait);
			}
		}

		// One command; false ends the input.
		static bool Command(string line)
		{
			string[] words = line.Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
			case "step":
				Run(rest == "" ? 1 : int.Parse(rest));
				break;
			case "tap":
				string[] xy = rest.Split(' ');
				var at = new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
				Input.SimulateTouch(at, TouchPhase.Began);
				Input.SimulateTouch(at, TouchPhase.Ended);
				Run(2);
				break;
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
				Input.SimulateKey(key, true);
				Input.SimulateKey(key, false);
				Run(2);
				break;
			case "click":
				int space = rest.LastIndexOf(' ');
				int nth;
				if (space > 0 && int.TryParse(rest.Substring(space + 1), out nth))
					GUI.Click(rest.Substring(0, space), nth);
				else
					GUI.Click(rest);
				Run(1);
				break;
			case "type":
				TouchScreenKeyboard.Submit(rest);
				Run(1);
				break;
			case "cancel":
				TouchScreenKeyboard.Cancel();
				Run(1);
				break;
			case "quit":
				return false;
			case "":
				break;
			default:
				Console.Error.WriteLine("Player: unknown command " + line);
				break;
			}
			return true;
		}
	}
}
