// Stand-in for Unity's engine API: WWW, an HTTP request made on its own thread; a coroutine that
// yields it waits until the response has arrived.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string m_Url;
		HttpWebRequest m_Request;
		volatile bool m_Done;
		volatile float m_Progress;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		// Unity's extra "STATUS" entry holds the status line.
		readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		// A GET without postData, else a POST of it.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			var thread = new Thread(() => Fetch(postData, headers));
			thread.IsBackground = true;
			thread.Start();
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return m_Done; }
		}

		public float progress
		{
			get { return m_Done ? 1f : m_Progress; }
		}

		// Null while downloading and after success; the status ("404 Not Found") or the failure otherwise.
		public string error
		{
			get { return m_Done ? m_Error : null; }
		}

		// Empty until done.
		public byte[] bytes
		{
			// Before the download ends this stub quietly gives an empty array, unlike Unity's WWW,
			// which also logs an error that the stream has not finished (and, for a file URL,
			// waits for it instead).
			get { return m_Done ? m_Bytes : new byte[0]; }
		}

		// The body in the charset its Content-Type names, else UTF-8; empty until done.
		public string text
		{
			get
			{
				// Before the download ends this stub quietly gives an empty string, unlike Unity's
				// WWW, which also logs an error that the stream has not finished (and, for a file
				// URL, waits for it instead).
				if (!m_Done)
					return "";
				Encoding encoding = Encoding.UTF8;
				string contentType;
				if (m_ResponseHeaders.TryGetValue("Content-Type", out contentType))
				{
					int at = contentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
					if (at >= 0)
					{
						try
						{
							encoding = Encoding.GetEncoding(contentType.Substring(at + 8).Split(';')[0].Trim().Trim('"'));
						}
						catch (ArgumentException)
						{
						}
					}
				}
				string body = encoding.GetString(m_Bytes);
				return body.Length > 0 && body[0] == '\uFEFF' ? body.Substring(1) : body;
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return m_Done ? new Dictionary<string, string>(m_ResponseHeaders, StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>(); }
		}

		public override bool keepWaiting
		{
			get { return !m_Done; }
		}

		// Stops a download still running.
		public void Dispose()
		{
			HttpWebRequest request = m_Request;
			if (!m_Done && request != null)
				request.Abort();
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = (HttpWebRequest)System.Net.WebRequest.Create(m_Url);
				m_Request = request;
				// Straight to the host: the game's server is local.
				request.Proxy = null;
				request.Method = postData == null ? "GET" : "POST";
				if (postData != null)
					request.ContentType = "application/x-www-form-urlencoded";
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> header in headers)
						SetHeader(request, header.Key, header.Value);
				}
				if (postData != null)
				{
					request.ContentLength = postData.Length;
					using (Stream body = request.GetRequestStream())
						body.Write(postData, 0, postData.Length);
				}
				HttpWebResponse response;
				try
				{
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException e) when (e.Response is HttpWebResponse)
				{
					response = (HttpWebResponse)e.Response;
				}
				using (response)
				{
					int status = (int)response.StatusCode;
					m_ResponseHeaders["STATUS"] = "HTTP/" + response.ProtocolVersion + " " + status + " " + response.StatusDescription;
					foreach (string name in response.Headers.AllKeys)
						m_ResponseHeaders[name] = response.Headers[name];
					m_Bytes = Read(response);
					if (status >= 400)
						m_Error = status + " " + response.StatusDescription;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				m_Done = true;
			}
		}

		byte[] Read(HttpWebResponse response)
		{
			long expected = response.ContentLength;
			var buffer = new byte[8192];
			using (Stream stream = response.GetResponseStream())
			using (var received = new MemoryStream())
			{
				int count;
				while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					received.Write(buffer, 0, count);
					if (expected > 0)
						m_Progress = Math.Min(1f, (float)received.Length / expected);
				}
				return received.ToArray();
			}
		}

		// Headers that HttpWebRequest keeps as properties go there.
		static void SetHeader(HttpWebRequest request, string name, string value)
		{
			switch (name.ToLowerInvariant())
			{
			case "content-type":
				request.ContentType = value;
				break;
			case "user-agent":
				request.UserAgent = value;
				break;
			case "accept":
				request.Accept = value;
				break;
			case "referer":
				request.Referer = value;
				break;
			case "content-length":
			case "host":
			case "connection":
				break;
			default:
				request.Headers[name] = value;
				break;
			}
		}
	}
}
