using System;
using UnityEngine;

/// <summary>
/// The tram between the islands. When something waits on the other island (a building done, a
/// new customer) the apron tram is summoned: it rides in from m_StartOffset to its stop and waits
/// there with its apron shown until it is tapped. Whether it waits is kept in the map's save data.
/// A tap takes the player over to the other island.
/// </summary>
public class TramController : MonoBehaviour
{
	[Serializable]
	public class SaveData
	{
		/// <summary>The apron tram waits at its stop.</summary>
		public bool isApron;
	}

	[SerializeField]
	private GameObject m_Apron = null;
	[SerializeField]
	private Vector3 m_StartOffset = new Vector3(-20f, -10f, 0f);
	[SerializeField]
	private float m_RideTime = 5.0f;

	private bool m_IsApron = false;
	private Vector3 m_StopPosition;
	private float m_RideElapsed = -1f;

	void Awake()
	{
		m_StopPosition = transform.localPosition;
		ShowApron();
	}

	public void Load(SaveData data)
	{
		m_IsApron = data != null && data.isApron;
		m_RideElapsed = -1f;
		ShowApron();
	}

	public SaveData GetSaveData()
	{
		SaveData data = new SaveData();
		data.isApron = m_IsApron;
		return data;
	}

	/// <summary>The apron tram comes to its stop.</summary>
	public void SummonApronTram()
	{
		if (m_IsApron)
		{
			return;
		}
		m_IsApron = true;
		m_RideElapsed = 0f;
		transform.localPosition = m_StopPosition + m_StartOffset;
		ShowApron();
	}

	void Update()
	{
		if (m_RideElapsed < 0f)
		{
			return;
		}
		m_RideElapsed += Time.deltaTime;
		float t = Mathf.Clamp01(m_RideElapsed / Mathf.Max(m_RideTime, 0.01f));
		// Slows down into the stop.
		transform.localPosition = Vector3.Lerp(m_StopPosition + m_StartOffset, m_StopPosition, 1f - (1f - t) * (1f - t));
		if (t >= 1f)
		{
			m_RideElapsed = -1f;
		}
	}

	/// <summary>A tap on the tram at its stop takes the player to the other island, saved first
	/// as for a friend's visit.</summary>
	void OnTap()
	{
		if (m_RideElapsed >= 0f || FriendIslandController.In())
		{
			return;
		}
		m_IsApron = false;
		ShowApron();
		SaveDataManager.Save();
		GameController.LoadMapNo = (int)(PlayerController.sInstance.IsFirstMap() ? MAP_TYPE.SECOND_MAP : MAP_TYPE.FIRST_MAP);
		Application.LoadLevel(Application.loadedLevelName);
	}

	private void ShowApron()
	{
		if (m_Apron != null)
		{
			m_Apron.SetActive(m_IsApron);
		}
	}
}
