using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's fishery: the boats (bought, uses left, the one in use), the routes that the
/// fishing level has opened, and the boat and route tables. The public fields are what the save
/// data keeps; every boat of the table has an entry in the boat list, bought or not.
/// </summary>
public class FisheryController : MonoBehaviour
{
	public static FisheryController sInstance;

	[SerializeField]
	private FisheryBoatParam m_BoatParam;

	[SerializeField]
	private FisheryRouteParam m_RouteParam;

	// The boats, each named after its item.
	[SerializeField]
	private Transform m_BoatBox;

	// The broken harbour, shown until the fishery is built.
	[SerializeField]
	private GameObject m_BrokenObject;

	/// <summary>The bollard the boat in use is moored at.</summary>
	public GameObject m_Bollard;

	public bool m_HasExtended;
	public ItemList m_UsingBoat = ItemList.NONE;
	public ItemList m_UsingRoute = ItemList.NONE;
	public Dictionary<string, FisheryModel.BoatInfo> m_BoatList = new Dictionary<string, FisheryModel.BoatInfo>();
	public Dictionary<string, FisheryModel.RouteInfo> m_RouteList = new Dictionary<string, FisheryModel.RouteInfo>();

	private int m_RouteLevel = -1;

	private void Awake()
	{
		sInstance = this;
	}

	private void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	private void Start()
	{
		_ShowUsingBoat(false);
		if (m_BrokenObject != null)
		{
			m_BrokenObject.SetActive(!m_HasExtended);
		}
	}

	/// <summary>The broken harbour's repair is done (its completion message): the fishery is open.</summary>
	public void UnlockFishery()
	{
		m_HasExtended = true;
		if (m_BrokenObject != null)
		{
			m_BrokenObject.SetActive(false);
		}
	}

	private void Update()
	{
		// A new fishing level may open routes.
		if (m_RouteLevel != FishingController.GetLevel())
		{
			_UpdateRouteList();
		}
	}

	/// <summary>Every boat of the table, in the table's order.</summary>
	public Dictionary<string, FisheryModel.BoatInfo> m_BoatListIndexSorted
	{
		get
		{
			Dictionary<string, FisheryModel.BoatInfo> result = new Dictionary<string, FisheryModel.BoatInfo>();
			foreach (FisheryBoatParam.Param param in _GetBoatParams())
			{
				string name = param.Name.ToString();
				if (!m_BoatList.ContainsKey(name))
				{
					FisheryModel.BoatInfo info = new FisheryModel.BoatInfo();
					info.isBuy = false;
					info.count = 0;
					m_BoatList.Add(name, info);
				}
				if (!result.ContainsKey(name))
				{
					result.Add(name, m_BoatList[name]);
				}
			}
			return result;
		}
	}

	/// <summary>The open routes of the boat in use, in the table's order.</summary>
	public Dictionary<string, FisheryModel.RouteInfo> m_RouteListIndexSorted
	{
		get
		{
			_UpdateRouteList();
			Dictionary<string, FisheryModel.RouteInfo> result = new Dictionary<string, FisheryModel.RouteInfo>();
			if (m_RouteParam != null && m_RouteParam.Params != null)
			{
				foreach (FisheryRouteParam.Param param in m_RouteParam.Params)
				{
					string name = param.Name.ToString();
					if (param.BoatName == m_UsingBoat && m_RouteList.ContainsKey(name) && !result.ContainsKey(name))
					{
						result.Add(name, m_RouteList[name]);
					}
				}
			}
			return result;
		}
	}

	private FisheryBoatParam.Param[] _GetBoatParams()
	{
		return (m_BoatParam != null && m_BoatParam.Params != null) ? m_BoatParam.Params : new FisheryBoatParam.Param[0];
	}

	// Routes whose fishing level is reached join the list, not yet tapped (shown as new).
	private void _UpdateRouteList()
	{
		m_RouteLevel = FishingController.GetLevel();
		if (m_RouteParam == null || m_RouteParam.Params == null)
		{
			return;
		}
		foreach (FisheryRouteParam.Param param in m_RouteParam.Params)
		{
			string name = param.Name.ToString();
			if (param.UnlockFishingLevel <= m_RouteLevel && !m_RouteList.ContainsKey(name))
			{
				FisheryModel.RouteInfo info = new FisheryModel.RouteInfo();
				info.hasTapped = false;
				m_RouteList.Add(name, info);
			}
		}
	}

	public static bool GetBoatBuyStatus(string boatName)
	{
		if (sInstance == null)
		{
			return false;
		}
		FisheryModel.BoatInfo info;
		return sInstance.m_BoatList.TryGetValue(boatName, out info) && info.isBuy;
	}

	/// <summary>A boat is bought with all its uses; the first boat is put in use at once.</summary>
	public static void BuyBoat(string boatName)
	{
		if (sInstance == null)
		{
			return;
		}
		ItemList boat = GameController.GetItemNameByName(boatName);
		FisheryBoatParam.Param param = sInstance.GetBoatParamByName(boat);
		FisheryModel.BoatInfo info;
		if (!sInstance.m_BoatList.TryGetValue(boatName, out info))
		{
			info = new FisheryModel.BoatInfo();
			sInstance.m_BoatList.Add(boatName, info);
		}
		info.isBuy = true;
		info.count = (param != null) ? param.MaxUseCount : 0;

		if (sInstance.m_UsingBoat == ItemList.NONE)
		{
			sInstance.m_UsingBoat = boat;
			sInstance._ShowUsingBoat(false);
		}
	}

	/// <summary>Uses left of the boat in use.</summary>
	public static int GetUsingBoatCount()
	{
		if (sInstance == null)
		{
			return 0;
		}
		FisheryModel.BoatInfo info;
		return sInstance.m_BoatList.TryGetValue(sInstance.m_UsingBoat.ToString(), out info) ? info.count : 0;
	}

	public GameObject GetUsingBoatObject()
	{
		if (m_BoatBox == null || m_UsingBoat == ItemList.NONE)
		{
			return null;
		}
		Transform boat = m_BoatBox.Find(m_UsingBoat.ToString());
		return (boat != null) ? boat.gameObject : null;
	}

	/// <summary>The boat's row, or null.</summary>
	public FisheryBoatParam.Param GetBoatParamByName(ItemList boat)
	{
		return (m_BoatParam != null) ? m_BoatParam.GetParamByName(boat) : null;
	}

	public FisheryBoatParam.Param GetUsingBoatParamByName()
	{
		return GetBoatParamByName(m_UsingBoat);
	}

	/// <summary>The route's row, or null.</summary>
	public FisheryRouteParam.Param GetRouteParamByRouteName(ItemList route)
	{
		return (m_RouteParam != null) ? m_RouteParam.GetParamByName(route) : null;
	}

	public bool IsFisheryBoatItem(ItemList item)
	{
		return GetBoatParamByName(item) != null;
	}

	/// <summary>The boat is sold from its fishing level.</summary>
	public bool IsUnlockBoat(ItemList boat)
	{
		FisheryBoatParam.Param param = GetBoatParamByName(boat);
		return param != null && param.UnlockFishingLevel <= FishingController.GetLevel();
	}

	/// <summary>The first boat of the table not bought yet (NONE when all are).</summary>
	public ItemList GetNextBoatInShop()
	{
		foreach (FisheryBoatParam.Param param in _GetBoatParams())
		{
			if (!GetBoatBuyStatus(param.Name.ToString()))
			{
				return param.Name;
			}
		}
		return ItemList.NONE;
	}

	/// <summary>
	/// The last bought boat of the table (the newest) goes into use and alone is shown; a boat
	/// just bought (not isLoad) shows its new mark.
	/// </summary>
	public void ChangeUsingBoat(bool isLoad)
	{
		foreach (FisheryBoatParam.Param param in _GetBoatParams())
		{
			if (GetBoatBuyStatus(param.Name.ToString()))
			{
				m_UsingBoat = param.Name;
			}
		}
		_ShowUsingBoat(!isLoad);
	}

	private void _ShowUsingBoat(bool newMark)
	{
		if (m_BoatBox == null)
		{
			return;
		}
		foreach (Transform boat in m_BoatBox)
		{
			bool use = boat.name == m_UsingBoat.ToString();
			boat.gameObject.SetActive(use);
			FisheryBoat script = boat.GetComponent<FisheryBoat>();
			if (use && script != null)
			{
				script.SetActiveBrokenTexture(GetUsingBoatCount() <= 0);
				script.SetActiveNewMark(newMark);
			}
		}
	}
}
