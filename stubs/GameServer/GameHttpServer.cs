// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 (HttpListener). Each path the
// game calls has a handler; the session cookie ("token=...") names the player, and a reply is the
// JSON of the model the game reads, with the server's date (sd) and the maintenance state added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public delegate JObject ApiHandler(ApiRequest request);

	public class GameHttpServer
	{
		private const string COOKIE_NAME = "token";

		private class Route
		{
			public ApiHandler handler;
			public bool needsUser;
		}

		private readonly HttpListener m_Listener = new HttpListener();
		private readonly Dictionary<string, Route> m_Routes = new Dictionary<string, Route>(StringComparer.OrdinalIgnoreCase);
		private Thread m_Thread;

		public readonly ServerState State = new ServerState();
		public readonly ServerData Data;
		/// <summary>Debug grants (rubies) are allowed.</summary>
		public readonly bool DebugMode;
		/// <summary>Where the downloadable resources' files are looked for.</summary>
		public readonly string ResourceFolder;
		public readonly int Port;

		public GameHttpServer(int port, ServerData data, string resourceFolder, bool debugMode)
		{
			Port = port;
			Data = data;
			ResourceFolder = resourceFolder;
			DebugMode = debugMode;
			m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			AccountApi.Register(this);
			RubyApi.Register(this);
			FriendApi.Register(this);
			SaveApi.Register(this);
			EventApi.Register(this);
		}

		/// <summary>path answers with handler; needsUser: only to a known session.</summary>
		public void Map(string path, ApiHandler handler, bool needsUser = true)
		{
			m_Routes[path] = new Route { handler = handler, needsUser = needsUser };
		}

		public void Start()
		{
			m_Listener.Start();
			m_Thread = new Thread(Listen);
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		public void Stop()
		{
			m_Listener.Stop();
			m_Listener.Close();
		}

		private void Listen()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_Listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			try
			{
				ApiRequest request = Read(context.Request);
				if (request.Path == ResourceApi.DOWNLOAD_PATH)
				{
					ResourceApi.Download(this, request, context.Response);
					return;
				}
				Route route;
				if (!m_Routes.TryGetValue(request.Path, out route))
				{
					Write(context.Response, 404, Reply.Error(ErrorCode.ERR_UNKNOWN, "No such path: " + request.Path));
					return;
				}
				JObject reply;
				lock (State.Lock)
				{
					request.User = State.FindByToken(request.Token);
					if (Data.maintenance != null && Data.maintenance.status)
					{
						reply = Reply.Ok();
					}
					else if (route.needsUser && request.User == null)
					{
						reply = Reply.Error(ErrorCode.ERR_SESSION, "The session is not known.");
					}
					else
					{
						reply = route.handler(request);
					}
				}
				reply["sd"] = Reply.ServerDate();
				if (Data.maintenance != null && Data.maintenance.status)
				{
					reply["maintenance"] = new JObject { { "status", true }, { "message", Data.maintenance.message ?? string.Empty } };
				}
				Write(context.Response, 200, reply);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				try
				{
					Write(context.Response, 500, Reply.Error(ErrorCode.ERR_UNKNOWN, e.Message));
				}
				catch (Exception)
				{
				}
			}
		}

		private static ApiRequest Read(HttpListenerRequest http)
		{
			ApiRequest request = new ApiRequest();
			request.Path = http.Url.AbsolutePath.TrimEnd('/');
			if (request.Path.Length == 0)
			{
				request.Path = "/";
			}
			request.AddEncoded(http.Url.Query);
			if (http.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8))
				{
					request.AddEncoded(reader.ReadToEnd());
				}
			}
			string cookie = http.Headers["Cookie"] ?? string.Empty;
			foreach (string part in cookie.Split(';'))
			{
				string[] pair = part.Trim().Split(new char[] { '=' }, 2);
				if (pair.Length == 2 && pair[0] == COOKIE_NAME)
				{
					request.Token = pair[1];
				}
			}
			return request;
		}

		private static void Write(HttpListenerResponse response, int status, JObject reply)
		{
			byte[] body = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
			response.StatusCode = status;
			response.ContentType = "application/json; charset=utf-8";
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.OutputStream.Close();
		}

		/// <summary>Keeps a log line the game sent.</summary>
		public void Log(UserRecord user, string text)
		{
			State.Logs.Add(DateTime.Now.ToString("s") + " " + ((user != null) ? user.userId.ToString() : "-") + " " + text);
		}
	}
}
