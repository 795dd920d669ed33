using System;
using UnityEngine;
using Nyanko;

/// <summary>
/// The player's standing in the explorer point event: points the player gathers by exploring. The save data belongs to one event (its key) and is
/// kept in PlayerPrefs; Initialize starts it afresh for an event.
/// </summary>
public class ExplorerPointEventController
{
	private const string SAVE_KEY = "ExplorerPointEvent";

	private static ExplorerPointEventController m_Instance = null;

	public SaveData m_SaveData = new SaveData();

	private ExplorerPointEventController()
	{
	}

	public static ExplorerPointEventController I
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new ExplorerPointEventController();
				m_Instance.Load();
			}
			return m_Instance;
		}
	}

	/// <summary>No points yet in the event of this key.</summary>
	public void Initialize(string key)
	{
		m_SaveData = new SaveData();
		m_SaveData.key = key ?? string.Empty;
		PlayerPrefs.SetString(SAVE_KEY, JSONSerializer.Serialize(m_SaveData));
	}

	private void Load()
	{
		string cache = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
		SaveData data = string.IsNullOrEmpty(cache) ? null : JSONSerializer.Deserialize<SaveData>(cache);
		if (data != null)
		{
			m_SaveData = data;
		}
	}

	/// <summary>key: the event, point: the points, count: how many times points were added.</summary>
	[Serializable]
	public class SaveData
	{
		public string key = string.Empty;
		public int point;
		public int count;
	}
}
