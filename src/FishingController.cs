using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's fishing: fishing level and experience, the rods (bought, equipped, uses left and
/// repairs), the fish dictionary records and the fishing campaign's tally, with the rod, bait,
/// level and fight tables. The public fields that follow the tables are what the save data keeps.
/// </summary>
public class FishingController : MonoBehaviour
{
	public static FishingController sInstance;

	/// <summary>The fish on the line.</summary>
	public static Fish m_TargetFish;

	[Serializable]
	public class TutorialParam
	{
		/// <summary>The island level that opens fishing.</summary>
		public int UnlockLevel = 1;
	}

	/// <summary>The fishing campaign's tally: total length (cm) and number of fish caught.</summary>
	[Serializable]
	public class FishingEventRecord
	{
		public int length;
		public int count;

		public FishingEventRecord Clone()
		{
			return (FishingEventRecord)MemberwiseClone();
		}
	}

	public FishingPoint m_FishingPoint;

	public FishingRodParam fishRodParam;
	public FishBaitParam fishBaitParam;
	public FishingLevelParam fishLevelParam;
	public FishFightParam fishFightParam;
	public TutorialParam m_TutorialParam = new TutorialParam();

	/// <summary>Floors of a fighting fish's slowest and fastest speeds, whatever the rod.</summary>
	public float LimitMinSpeed = 1.0f;
	public float LimitMaxSpeed = 2.0f;

	// The broken fishing hut, shown until the spot is built.
	[SerializeField]
	private GameObject m_BrokenObject;

	[SerializeField]
	private TextMeshHelper m_LevelText;

	[SerializeField]
	private exSpriteBorder m_ExpBar;

	public bool m_HasExtended;
	public int m_FishingLevel = 1;
	public int m_FishingExp;
	public ItemList m_UsingRod = ItemList.NONE;
	public Dictionary<string, FishingModel.RodInfo> m_RodList = new Dictionary<string, FishingModel.RodInfo>();
	public Dictionary<string, FishingModel.FishRecord> m_FishRecordList = new Dictionary<string, FishingModel.FishRecord>();
	public FishingEventRecord m_FishingEvent = new FishingEventRecord();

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
		_UpdateUI();
		if (m_BrokenObject != null)
		{
			m_BrokenObject.SetActive(!m_HasExtended);
		}
	}

	private void Update()
	{
		// A repair ends once its finish time has come.
		foreach (KeyValuePair<string, FishingModel.RodInfo> pair in m_RodList.ToList())
		{
			if (IsRodRepairing(pair.Key) && GameController.GetDiffTime(long.Parse(pair.Value.time)) >= 0)
			{
				_FinishRepair(pair.Key);
			}
		}
	}

	/// <summary>The owned rods in the order of the rod table.</summary>
	public Dictionary<string, FishingModel.RodInfo> m_RodListIndexSorted
	{
		get
		{
			Dictionary<string, FishingModel.RodInfo> result = new Dictionary<string, FishingModel.RodInfo>();
			if (fishRodParam != null && fishRodParam.Params != null)
			{
				foreach (FishingRodParam.Param param in fishRodParam.Params)
				{
					string name = param.Name.ToString();
					if (m_RodList.ContainsKey(name) && !result.ContainsKey(name))
					{
						result.Add(name, m_RodList[name]);
					}
				}
			}
			foreach (KeyValuePair<string, FishingModel.RodInfo> pair in m_RodList)
			{
				if (!result.ContainsKey(pair.Key))
				{
					result.Add(pair.Key, pair.Value);
				}
			}
			return result;
		}
	}

	#region Level

	public static int GetLevel()
	{
		return (sInstance != null) ? sInstance.m_FishingLevel : 0;
	}

	/// <summary>Experience gathered toward the next level.</summary>
	public static int GetExp()
	{
		return (sInstance != null) ? sInstance.m_FishingExp : 0;
	}

	/// <summary>The row of the level (its Exp is what it takes to the next level); null past the top.</summary>
	public static FishingLevelParam.Param GetFishingLevelParam(int level)
	{
		if (sInstance == null || sInstance.fishLevelParam == null)
		{
			return null;
		}
		return sInstance.fishLevelParam.GetParamByLevel(level);
	}

	/// <summary>The fish orders the shops take on top of the others at this fishing level.</summary>
	public static int GetFishingOrderLimit()
	{
		FishingLevelParam.Param param = GetFishingLevelParam(GetLevel());
		return (param != null) ? param.FishingOrderLimit : 0;
	}

	/// <summary>Adds fishing experience, going up as many levels as it fills, and shows it.</summary>
	public void AddExpWithUpdateUI(int exp)
	{
		int beforeLevel = m_FishingLevel;
		m_FishingExp = Mathf.Max(0, m_FishingExp + exp);
		while (true)
		{
			FishingLevelParam.Param param = GetFishingLevelParam(m_FishingLevel);
			if (param == null || param.Exp <= 0 || m_FishingExp < param.Exp)
			{
				break;
			}
			m_FishingExp -= param.Exp;
			m_FishingLevel++;
		}

		if (m_FishingLevel != beforeLevel && PlayerController.sInstance != null)
		{
			// Items a fishing level opens come into the shops, marked new.
			PlayerController.sInstance.AddRequiredFishingLvAndPlayerLvItems(true);
		}
		_UpdateUI();
	}

	private void _UpdateUI()
	{
		if (m_LevelText != null)
		{
			m_LevelText.SetText(m_FishingLevel.ToString());
		}
		if (m_ExpBar != null)
		{
			FishingLevelParam.Param param = GetFishingLevelParam(m_FishingLevel);
			float rate = (param != null && param.Exp > 0) ? Mathf.Clamp01((float)m_FishingExp / param.Exp) : 1.0f;
			m_ExpBar.scale = new Vector2(rate, 1.0f);
		}
	}

	#endregion

	#region Rod

	public static FishingRodParam.Param GetRodParam(ItemList rod)
	{
		if (sInstance == null || sInstance.fishRodParam == null)
		{
			return null;
		}
		return sInstance.fishRodParam.GetParamByName(rod);
	}

	public static ItemList GetEquipRod()
	{
		return (sInstance != null) ? sInstance.m_UsingRod : ItemList.NONE;
	}

	/// <summary>Equips a rod the player owns.</summary>
	public static void EquipRod(ItemList rod)
	{
		if (sInstance == null || !GetRodBuyStatus(rod.ToString()))
		{
			return;
		}
		sInstance.m_UsingRod = rod;
		sInstance.m_RodList[rod.ToString()].hasTapped = true;
	}

	/// <summary>A rod is bought with all its uses; the first rod is equipped at once.</summary>
	public static void BuyRod(string rodName)
	{
		if (sInstance == null)
		{
			return;
		}
		ItemList rod = GameController.GetItemNameByName(rodName);
		FishingRodParam.Param param = GetRodParam(rod);
		FishingModel.RodInfo info = new FishingModel.RodInfo();
		info.isBuy = true;
		info.count = (param != null) ? param.MaxCount : 0;
		info.hasTapped = false;
		info.time = string.Empty;
		sInstance.m_RodList[rodName] = info;

		if (sInstance.m_UsingRod == ItemList.NONE)
		{
			EquipRod(rod);
		}
	}

	public static bool GetRodBuyStatus(string rodName)
	{
		if (sInstance == null)
		{
			return false;
		}
		FishingModel.RodInfo info;
		return sInstance.m_RodList.TryGetValue(rodName, out info) && info.isBuy;
	}

	/// <summary>Uses left before the rod breaks.</summary>
	public static int GetRodCount(string rodName)
	{
		if (sInstance == null)
		{
			return 0;
		}
		FishingModel.RodInfo info;
		return sInstance.m_RodList.TryGetValue(rodName, out info) ? info.count : 0;
	}

	public static bool IsRodBroken(string rodName)
	{
		return GetRodCount(rodName) <= 0;
	}

	/// <summary>One use of the rod (one fight); at no uses left it is broken.</summary>
	public static void UseFishingRod(string rodName)
	{
		if (sInstance == null)
		{
			return;
		}
		FishingModel.RodInfo info;
		if (sInstance.m_RodList.TryGetValue(rodName, out info) && info.count > 0)
		{
			info.count--;
		}
	}

	/// <summary>A repair is under way while the rod keeps its finish time.</summary>
	public static bool IsRodRepairing(string rodName)
	{
		if (sInstance == null)
		{
			return false;
		}
		FishingModel.RodInfo info;
		long finish;
		return sInstance.m_RodList.TryGetValue(rodName, out info) && long.TryParse(info.time, out finish) && finish > 0;
	}

	public static bool IsRepairingRodExist()
	{
		return GetRepairingRod() != ItemList.NONE;
	}

	public static ItemList GetRepairingRod()
	{
		if (sInstance == null)
		{
			return ItemList.NONE;
		}
		foreach (string rodName in sInstance.m_RodList.Keys)
		{
			if (IsRodRepairing(rodName))
			{
				return GameController.GetItemNameByName(rodName);
			}
		}
		return ItemList.NONE;
	}

	/// <summary>Starts mending the rod; it takes the rod's wait time (the rod box's cat works meanwhile).</summary>
	public static void StartRepairRod(ItemList rod)
	{
		if (sInstance == null || !GetRodBuyStatus(rod.ToString()))
		{
			return;
		}
		ItemListParam.InnerClass itemParam = GameController.GetItemParam(rod);
		float waitTime = (itemParam != null) ? itemParam.WaitTime : 0.0f;
		sInstance.m_RodList[rod.ToString()].time = GameController.GetAfterTime(waitTime).ToString();
	}

	/// <summary>Ends the rod's repair at once (time bought with rubies).</summary>
	public static void SkipRepairTime(ItemList rod)
	{
		if (sInstance != null && IsRodRepairing(rod.ToString()))
		{
			sInstance._FinishRepair(rod.ToString());
		}
	}

	private void _FinishRepair(string rodName)
	{
		FishingModel.RodInfo info = m_RodList[rodName];
		FishingRodParam.Param param = GetRodParam(GameController.GetItemNameByName(rodName));
		info.count = (param != null) ? param.MaxCount : info.count;
		info.time = string.Empty;

		FishingRodBox box = (FishingRodBox)FindObjectOfType(typeof(FishingRodBox));
		if (box != null)
		{
			box.QuitRepair();
		}
	}

	public static bool IsUnlockRod(ItemList rod)
	{
		FishingRodParam.Param param = GetRodParam(rod);
		return param == null || param.UnlockFishingLevel <= GetLevel();
	}

	#endregion

	#region Bait

	public static FishBaitParam.Param GetBaitParam(string baitName)
	{
		if (sInstance == null || sInstance.fishBaitParam == null)
		{
			return null;
		}
		return sInstance.fishBaitParam.GetParamByName(baitName);
	}

	/// <summary>False only for a bait whose fishing level is not reached (anything else is not held back).</summary>
	public static bool IsUnlockBait(ItemList item)
	{
		FishBaitParam.Param param = GetBaitParam(item.ToString());
		return param == null || param.UnlockLevel <= GetLevel();
	}

	/// <summary>The bait factory beside the fishing spot.</summary>
	public static Transform GetBaitFactory()
	{
		GameObject game = GameObject.Find("Game");
		return (game != null) ? game.transform.Find("FishingPointLocater/FishingPoint/FISHBAITFACTORY") : null;
	}

	#endregion

	#region Fishing

	/// <summary>The fishing spot has been built (its extension is done).</summary>
	public bool HasExtended()
	{
		return m_HasExtended;
	}

	/// <summary>The broken hut's repair is done (its completion message): the spot is open.</summary>
	public void UnlockFishing()
	{
		m_HasExtended = true;
		if (m_BrokenObject != null)
		{
			m_BrokenObject.SetActive(false);
		}
	}

	/// <summary>Customers order fish once there is a fishing spot.</summary>
	public bool IsUnlockFishOrder()
	{
		return m_HasExtended;
	}

	/// <summary>True while a cat fishes at the spot.</summary>
	public static bool IsModeFishing()
	{
		return FishingPoint.IsActive;
	}

	/// <summary>Calls the fishing off (another screen is opened).</summary>
	public static void AbortFishing()
	{
		if (sInstance != null && sInstance.m_FishingPoint != null)
		{
			sInstance.m_FishingPoint.EndFishing();
		}
	}

	/// <summary>A copy of the fight pattern (the fight changes it); an unknown name gives the first pattern.</summary>
	public static FishFightParam.Param GetFishFightParam(string type)
	{
		FishFightParam table = (sInstance != null) ? sInstance.fishFightParam : null;
		FishFightParam.Param param = (table != null) ? table.GetParamByName(type) : null;
		if (param == null && table != null && table.Params != null && table.Params.Length > 0)
		{
			Debug.LogError("FishFightParam not found " + type);
			param = table.Params[0];
		}
		if (param == null)
		{
			// Without a table every ring of the circle is as likely as the centre.
			param = new FishFightParam.Param();
			param.Ratio = new int[] { 1, 1, 1, 1 };
		}
		return param.Clone();
	}

	/// <summary>Books a caught fish: its dictionary record and feats, the campaign tally and the event dictionary.</summary>
	public void AddFishRecord(FishListParam.InnerClass fishInfo, float size, int missCount)
	{
		string fishName = fishInfo.Name.ToString();
		FishingModel.FishRecord record = _GetRecord(fishName);
		record.count += 1;
		if (size > record.size)
		{
			record.size = size;
		}
		m_FishRecordList[fishName] = FishingAchievement.CheckAchievement(record, fishInfo, m_UsingRod, missCount);

		if (EventController.IS_FISHING_CAMPAIGN)
		{
			m_FishingEvent.length += Mathf.RoundToInt(size);
			m_FishingEvent.count += 1;
		}

		EventFishDictionaryController.I.SetFishRecord(fishInfo, size, missCount);
	}

	/// <summary>Books a fish of the fishery's haul: its dictionary record and the feats a haul can meet.</summary>
	public void AddFisheryFishRecord(FishListParam.InnerClass fishInfo, float size)
	{
		FishingModel.FishRecord record = _GetRecord(fishInfo.Name.ToString());
		record.count += 1;
		if (size > record.size)
		{
			record.size = size;
		}
		m_FishRecordList[fishInfo.Name.ToString()] = FishingAchievement.CheckFisheryAchievement(record, fishInfo);
		EventFishDictionaryController.I.SetFisheryFishRecord(fishInfo, size);
	}

	// The fish's record, a new one (marked new) for a first catch.
	private FishingModel.FishRecord _GetRecord(string fishName)
	{
		FishingModel.FishRecord record;
		if (!m_FishRecordList.TryGetValue(fishName, out record))
		{
			record = new FishingModel.FishRecord();
			record.isNew = true;
			m_FishRecordList[fishName] = record;
		}
		return record;
	}

	public static FishingEventRecord GetFishingEventModel()
	{
		return (sInstance != null) ? sInstance.m_FishingEvent.Clone() : new FishingEventRecord();
	}

	public static void SetFishingEventModel(FishingEventRecord model)
	{
		if (sInstance != null && model != null)
		{
			sInstance.m_FishingEvent = model.Clone();
		}
	}

	#endregion
}
