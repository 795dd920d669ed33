// Stand-in for Unity's engine API: Resources, loading by path from <Engine.AssetsRoot>/Resources.
// <path>.json holds a prefab (a template outside the scene that Instantiate copies) or a data
// object; text files load as TextAsset; art and sound load as blank objects where a file exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string file = Path.Combine(Path.Combine(Engine.AssetsRoot, "Resources"), path);
			if (type == typeof(TextAsset))
				return LoadText(path, file);

			Object loaded = LoadJson(path, file + ".json");
			if ((object)loaded != null)
			{
				if (type.IsInstanceOfType(loaded))
					return loaded;
				if (loaded is GameObject prefab && typeof(Component).IsAssignableFrom(type))
					return prefab.GetComponent(type);
			}
			if (type == typeof(Object))
				return LoadText(path, file);
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
				&& (File.Exists(file + ".json") || AnyFile(file)))
				return Blank(path, type);
			return null;
		}

		// Nothing is held that could be let go.
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void ClearCache()
		{
			s_Cache.Clear();
		}

		static string NameOf(string path)
		{
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		static Object Cached(string key)
		{
			Object cached;
			return s_Cache.TryGetValue(key, out cached) && Object.IsAlive(cached) ? cached : null;
		}

		static Object LoadJson(string path, string file)
		{
			string key = "json:" + path;
			Object cached = Cached(key);
			if ((object)cached != null || !File.Exists(file))
				return cached;
			return PrefabLoader.Load(file, NameOf(path), loaded => s_Cache[key] = loaded);
		}

		static TextAsset LoadText(string path, string file)
		{
			string key = "text:" + path;
			Object cached = Cached(key);
			if ((object)cached != null)
				return (TextAsset)cached;
			foreach (string extension in s_TextExtensions)
			{
				if (File.Exists(file + extension))
				{
					var asset = new TextAsset(File.ReadAllBytes(file + extension));
					asset.m_Name = NameOf(path);
					s_Cache[key] = asset;
					return asset;
				}
			}
			return null;
		}

		static bool AnyFile(string file)
		{
			string folder = Path.GetDirectoryName(file);
			string prefix = Path.GetFileName(file) + ".";
			return Directory.Exists(folder) && Directory.EnumerateFiles(folder).Any(found => Path.GetFileName(found).StartsWith(prefix));
		}

		// A placeholder for art or sound: an empty object of the asked type named after the file.
		static Object Blank(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object cached = Cached(key);
			if ((object)cached != null)
				return cached;
			var blank = (Object)SerializedFields.Create(type);
			blank.m_Name = NameOf(path);
			s_Cache[key] = blank;
			return blank;
		}
	}
}
