using System;
using UnityEngine;

/// <summary>
/// The second island's cruise ship: it holds the ship of the current level (the item of
/// GameController.GetCruiseShipData), docked at m_EndPosition, brings it in from m_StartPosition
/// the first time, and raises the level in the save data when the ship is extended.
/// </summary>
public class CruiseShipManager : MonoBehaviour
{
	public static CruiseShipManager sInstance = null;

	[SerializeField]
	private Vector3 m_StartPosition = new Vector3(-60f, -20f, 0f);
	[SerializeField]
	private Vector3 m_EndPosition = new Vector3(-30f, -12f, 0f);

	private CruiseShip m_CruiseShip = null;

	void Awake()
	{
		sInstance = this;
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	void Start()
	{
		if (m_CruiseShip == null && MapController.GetCruiseShipLevel() != CruiseShipInfo.KIND.NONE)
		{
			CreateCruiseShip();
		}
	}

	public CruiseShip CurrentCruiseShip()
	{
		return m_CruiseShip;
	}

	/// <summary>Where the ship docks.</summary>
	public Vector2 GetCruiseEndPosition()
	{
		return transform.TransformPoint(m_EndPosition);
	}

	/// <summary>The ship of the current level takes the place of the one docked, at the dock (the
	/// old one may stand moved for the extension's show).</summary>
	public void CreateCruiseShip()
	{
		Vector3 position = m_EndPosition;
		if (m_CruiseShip != null)
		{
			Destroy(m_CruiseShip.gameObject);
			m_CruiseShip = null;
		}
		CruiseShipInfo.KIND level = MapController.GetCruiseShipLevel();
		ItemListParam.InnerClass data = GameController.GetCruiseShipData(level);
		GameObject prefab = (data != null) ? GameController.sInstance.GetItemPrefab(data.ObjectName.ToString()) : null;
		GameObject ship = (prefab != null) ? (GameObject)Instantiate(prefab) : new GameObject("CruiseShip");
		ship.name = ship.name.Replace("(Clone)", string.Empty);
		ship.transform.parent = transform;
		ship.transform.localPosition = position;
		m_CruiseShip = ship.GetComponent<CruiseShip>();
		if (m_CruiseShip == null)
		{
			m_CruiseShip = ship.AddComponent<CruiseShip>();
		}
		m_CruiseShip.SetWave(true);
	}

	/// <summary>The ship's first arrival: it sails in over time seconds.</summary>
	public void FirstCruiseShipMove(Action onArrived, float time)
	{
		if (m_CruiseShip == null)
		{
			CreateCruiseShip();
		}
		m_CruiseShip.Sail(m_StartPosition, m_EndPosition, time, onArrived);
	}

	public void SetWaveAct(bool act)
	{
		if (m_CruiseShip != null)
		{
			m_CruiseShip.SetWave(act);
		}
	}

	/// <summary>The ship is extended to the next level (kept in the save data).</summary>
	public void AddCruiseLevel()
	{
		SaveDataModel_2 model = SaveDataManager.GetSaveData();
		if (model == null || model.m_secondIslandData == null)
		{
			return;
		}
		if (model.m_secondIslandData.cruiseShipInfo == null)
		{
			model.m_secondIslandData.cruiseShipInfo = new CruiseShipInfo();
		}
		CruiseShipInfo info = model.m_secondIslandData.cruiseShipInfo;
		if (info.cruiseShipLevel < CruiseShipInfo.KIND.SS)
		{
			info.cruiseShipLevel++;
		}
	}
}
