// Stand-in for Unity's engine API: PlayerPrefs, keyed values kept in
// <persistentDataPath>/PlayerPrefs.json, read on first use and written by Save.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";

		static readonly object s_Lock = new object();
		// Strings, ints and floats by key; null until read from the file.
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static PlayerPrefs()
		{
			Engine.Resetting += Forget;
		}

		public static void SetString(string key, string value)
		{
			lock (s_Lock)
				Values[key] = value ?? "";
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			lock (s_Lock)
			{
				object value;
				return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
			}
		}

		public static void SetInt(string key, int value)
		{
			lock (s_Lock)
				Values[key] = value;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			lock (s_Lock)
			{
				object value;
				return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
			}
		}

		public static bool HasKey(string key)
		{
			lock (s_Lock)
				return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
				Values.Remove(key);
		}

		public static void Save()
		{
			lock (s_Lock)
			{
				Dictionary<string, object> values = Values;
				var json = new JObject();
				foreach (KeyValuePair<string, object> pair in values)
					json[pair.Key] = new JValue(pair.Value);
				// This stub writes only its own JSON file. Unity keeps these values in a platform
				// store, such as the registry on Windows.
				File.WriteAllText(s_LoadedFrom, json.ToString(Formatting.Indented));
			}
		}

		internal static void SaveIfLoaded()
		{
			lock (s_Lock)
			{
				if (s_Values != null)
					Save();
			}
		}

		// The values of the current persistentDataPath; read again when that folder changes.
		static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, FileName);
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = Read(path);
					s_LoadedFrom = path;
				}
				return s_Values;
			}
		}

		static Dictionary<string, object> Read(string path)
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(path))
				return values;
			foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(path)))
			{
				switch (pair.Value.Type)
				{
				case JTokenType.Integer:
					values[pair.Key] = pair.Value.ToObject<int>();
					break;
				case JTokenType.Float:
					values[pair.Key] = pair.Value.ToObject<float>();
					break;
				case JTokenType.String:
					values[pair.Key] = pair.Value.ToObject<string>();
					break;
				}
			}
			return values;
		}

		// Unsaved values are dropped; the file is read again on next use.
		static void Forget()
		{
			lock (s_Lock)
				s_Values = null;
		}
	}
}
