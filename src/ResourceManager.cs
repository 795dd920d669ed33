using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Nyanko;

/// <summary>
/// The resources the game downloads (the second island's map and its textures): the server's
/// version list names them; each one newer than the one kept is downloaded into
/// persistentDataPath/Download and its version kept in PlayerPrefs. GetResource gives the loaded
/// resource by name.
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
	private const string API_VERSION_DIC = "/resource/versiondic";
	private const string API_DOWNLOAD = "/resource/download";
	private const string PREFS_KEY_VERSIONS = "ResourceVersions";
	private const string DOWNLOAD_FOLDER = "Download";

	[Serializable]
	public class VersionDicModel : BaseModel<VersionDicModel>
	{
		public List<VersionEntry> resources = new List<VersionEntry>();
	}

	[Serializable]
	public class VersionEntry
	{
		public string name;
		public int version;
	}

	/// <summary>A resource and the name it goes by.</summary>
	public class ResourceData
	{
		public string Name;
		public UnityEngine.Object Resource;
	}

	private VersionDicModel m_VersionDic = null;
	private bool m_IsDownloading = false;
	private Dictionary<string, ResourceData> m_Loaded = new Dictionary<string, ResourceData>();

	protected override void Initialize()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// True when every resource of the server's list is kept at its version; isDownloading tells
	/// whether a download is under way.
	/// </summary>
	public bool CheckDownLoadList(out bool isDownloading)
	{
		isDownloading = m_IsDownloading;
		if (m_VersionDic == null)
		{
			return false;
		}
		Dictionary<string, int> kept = KeptVersions();
		foreach (VersionEntry entry in m_VersionDic.resources)
		{
			int version;
			if (!kept.TryGetValue(entry.name, out version) || version < entry.version)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Reads the server's version list and downloads what is missing or old.
	/// </summary>
	public void DownloadVersionDicStart()
	{
		if (m_IsDownloading)
		{
			return;
		}
		m_IsDownloading = true;
		Singleton<HTTPRequest2>.I.RequestAPI<VersionDicModel>(API_VERSION_DIC, delegate(VersionDicModel result)
		{
			m_VersionDic = result;
			if (m_VersionDic.resources == null)
			{
				m_VersionDic.resources = new List<VersionEntry>();
			}
			StartCoroutine(Download());
		}, delegate
		{
			m_IsDownloading = false;
		}, null, false);
	}

	public ResourceData GetResource(string name)
	{
		ResourceData data;
		if (!m_Loaded.TryGetValue(name, out data) || data.Resource == null)
		{
			data = new ResourceData();
			data.Name = name;
			data.Resource = Resources.Load(name);
			if (data.Resource == null)
			{
				Debug.LogWarning("ResourceManager: no resource " + name);
			}
			m_Loaded[name] = data;
		}
		return data;
	}

	private IEnumerator Download()
	{
		Dictionary<string, int> kept = KeptVersions();
		string folder = Path.Combine(Application.persistentDataPath, DOWNLOAD_FOLDER);
		Directory.CreateDirectory(folder);
		foreach (VersionEntry entry in m_VersionDic.resources)
		{
			int version;
			if (string.IsNullOrEmpty(entry.name) || (kept.TryGetValue(entry.name, out version) && version >= entry.version))
			{
				continue;
			}
			string url = Property.ServerURL.TrimEnd('/') + API_DOWNLOAD + "?name=" + Uri.EscapeDataString(entry.name) + "&version=" + entry.version;
			WWW www = new WWW(url, null, CookieManager.I.GetHeaders());
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("ResourceManager: " + entry.name + " not downloaded: " + www.error);
				continue;
			}
			File.WriteAllBytes(Path.Combine(folder, entry.name), www.bytes);
			kept[entry.name] = entry.version;
			m_Loaded.Remove(entry.name);
			PlayerPrefs.SetString(PREFS_KEY_VERSIONS, JSONSerializer.Serialize(kept));
			PlayerPrefs.Save();
		}
		m_IsDownloading = false;
	}

	private static Dictionary<string, int> KeptVersions()
	{
		string text = PlayerPrefs.GetString(PREFS_KEY_VERSIONS, string.Empty);
		Dictionary<string, int> kept = string.IsNullOrEmpty(text) ? null : JSONSerializer.Deserialize<Dictionary<string, int>>(text);
		return kept ?? new Dictionary<string, int>();
	}
}
