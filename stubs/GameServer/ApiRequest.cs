// Stand-in for the game's server: one request as the handlers see it: its path, its parameters
// (form body and query) and the player its session cookie names.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public class ApiRequest
	{
		public string Path;
		public string Token;
		public UserRecord User;
		public readonly Dictionary<string, string> Params = new Dictionary<string, string>();

		/// <summary>
		/// Adds the pairs of a query string or URL-encoded form ("a=1&amp;b=x+y").
		/// </summary>
		public void AddEncoded(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			foreach (string pair in text.TrimStart('?').Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int at = pair.IndexOf('=');
				string name = Decode(at < 0 ? pair : pair.Substring(0, at));
				string value = at < 0 ? string.Empty : Decode(pair.Substring(at + 1));
				Params[name] = value;
			}
		}

		private static string Decode(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		public string Get(string name, string defaultValue = "")
		{
			string value;
			return Params.TryGetValue(name, out value) && value != null ? value : defaultValue;
		}

		public bool TryGetInt(string name, out int value)
		{
			return int.TryParse(Get(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		public int GetInt(string name, int defaultValue = 0)
		{
			int value;
			return TryGetInt(name, out value) ? value : defaultValue;
		}
	}
}
