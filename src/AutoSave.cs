using UnityEngine;

/// <summary>
/// Saves the game in the frame after something asked for it (several asks make one save), and
/// puts the saved values back into the map's objects as they are made again after a load.
/// </summary>
public class AutoSave : MonoBehaviour
{
	// How long after a load the objects still to be made are waited for.
	private const float WATCH_SECONDS = 60.0f;

	private static AutoSave s_Instance = null;

	private int m_RequestedFrame = -1;
	private bool m_Flush = false;
	private float m_WatchTime = 0.0f;

	private static AutoSave Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameObject("AutoSave").AddComponent<AutoSave>();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Saves in the next frame; flush: PlayerPrefs go to disk as well.
	/// </summary>
	public static void SaveWhenNextFrame(bool flush)
	{
		AutoSave autoSave = Instance;
		if (autoSave.m_RequestedFrame < 0)
		{
			autoSave.m_RequestedFrame = Time.frameCount;
		}
		autoSave.m_Flush |= flush;
	}

	/// <summary>
	/// Starts putting the saved values back into the objects being made again.
	/// </summary>
	public static void WatchPendingObjects()
	{
		Instance.m_WatchTime = WATCH_SECONDS;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	void Update()
	{
		if (m_WatchTime > 0.0f)
		{
			m_WatchTime -= Time.deltaTime;
			if (!SaveDataManager.ApplyPendingObjects())
			{
				m_WatchTime = 0.0f;
			}
		}
	}

	void LateUpdate()
	{
		if (m_RequestedFrame < 0 || Time.frameCount <= m_RequestedFrame)
		{
			return;
		}
		m_RequestedFrame = -1;
		SaveDataManager.Save();
		if (m_Flush)
		{
			PlayerPrefs.Save();
		}
		m_Flush = false;
	}
}
