using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fishery's harbour. A voyage takes the route's crew of cats out on the boat in use for the
/// route's time; the boat comes back with a haul of the route's fish (its size from the boat, the
/// rare fish as often as the boat's tiers say), which a tap takes in. Each voyage uses the boat
/// once; a spent boat is broken until a cat has mended it with the boat's materials. The public
/// fields are what the save data keeps.
/// </summary>
public class FisheryManager : MonoBehaviour
{
	private const long TICKS_PER_SECOND = 10000000;

	public static FisheryManager sInstance;

	public enum FisheryState
	{
		NONE,
		SAILING,
		LANDING,
		FINISH,
	}

	public FisheryState m_FisheryState = FisheryState.NONE;

	// The voyage: its start (ticks, 0 when no boat is out), its length and the time gone, in seconds.
	public long m_StartFisheryTime;
	public float m_FisheryTime;
	public float m_ElapsedTime;

	// The repair of the boat: its start (ticks, 0 when none), its length and the time gone.
	public long m_RepairStartTime;
	public float m_RepairTime;
	public float m_ElapsedRepairTime;

	/// <summary>The haul waiting to be taken in.</summary>
	public List<ItemList> m_Catches = new List<ItemList>();

	[SerializeField]
	private GameObject m_CatchMark;

	private List<Character> m_Crew = new List<Character>();
	private Character m_RepairCat;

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

	/// <summary>A voyage or a repair set from the save before Start is taken up again.</summary>
	private void Start()
	{
		FisheryController controller = FisheryController.sInstance;
		if (m_StartFisheryTime > 0 && controller != null)
		{
			FisheryRouteParam.Param route = controller.GetRouteParamByRouteName(controller.m_UsingRoute);
			m_FisheryTime = (route != null) ? route.FisheryTime : 0.0f;
			m_FisheryState = FisheryState.SAILING;
			int crew = (route != null) ? route.NeedPeople : 0;
			for (int i = 0; i < crew; i++)
			{
				Character cat = CatController.ResumeFishery(new FisheryBoat.CompleteRouteParam(i, controller.m_UsingRoute, controller.m_UsingBoat));
				if (cat != null)
				{
					m_Crew.Add(cat);
				}
			}
			FisheryBoat boat = _GetUsingBoat();
			if (boat != null)
			{
				boat.StayAtSea();
			}
		}
		else if (m_Catches.Count > 0)
		{
			m_FisheryState = FisheryState.FINISH;
		}

		if (m_RepairStartTime > 0 && controller != null)
		{
			FisheryBoatParam.Param param = controller.GetUsingBoatParamByName();
			m_RepairTime = (param != null) ? param.RepairTime : 0.0f;
			m_RepairCat = CatController.ResumeBoatRepair(this);
		}
		_UpdateCatchMark();
	}

	private void Update()
	{
		if (m_FisheryState == FisheryState.SAILING)
		{
			m_ElapsedTime = GameController.GetDiffTime(m_StartFisheryTime);
			// The clock went back: the voyage starts again from now.
			if (m_ElapsedTime < 0)
			{
				m_StartFisheryTime = GameController.GetNowTime();
				m_ElapsedTime = 0;
			}
			if (m_ElapsedTime >= m_FisheryTime)
			{
				_Land();
			}
		}

		if (m_RepairStartTime > 0)
		{
			m_ElapsedRepairTime = GameController.GetDiffTime(m_RepairStartTime);
			if (m_ElapsedRepairTime < 0)
			{
				m_RepairStartTime = GameController.GetNowTime();
				m_ElapsedRepairTime = 0;
			}
			if (m_ElapsedRepairTime >= m_RepairTime)
			{
				_FinishRepair();
			}
		}
	}

	/// <summary>The boat in use has no uses left.</summary>
	public static bool IsBrokenUsingBoat()
	{
		FisheryController controller = FisheryController.sInstance;
		return controller != null && FisheryController.GetBoatBuyStatus(controller.m_UsingBoat.ToString())
			&& FisheryController.GetUsingBoatCount() <= 0;
	}

	public static bool IsUsingBoatRepairing()
	{
		return sInstance != null && sInstance.m_RepairStartTime > 0;
	}

	private FisheryBoat _GetUsingBoat()
	{
		GameObject boat = (FisheryController.sInstance != null) ? FisheryController.sInstance.GetUsingBoatObject() : null;
		return (boat != null) ? boat.GetComponent<FisheryBoat>() : null;
	}

	/// <summary>Sends the boat in use out on the route with its crew.</summary>
	public void StartFishing(ItemList routeName)
	{
		FisheryController controller = FisheryController.sInstance;
		if (controller == null || m_FisheryState != FisheryState.NONE || IsBrokenUsingBoat() || IsUsingBoatRepairing())
		{
			return;
		}
		FisheryRouteParam.Param route = controller.GetRouteParamByRouteName(routeName);
		if (route == null)
		{
			return;
		}
		if (PlayerController.GetFreeCatCount() < route.NeedPeople)
		{
			UIController.OpenCatEmptyDialog();
			return;
		}

		m_Crew.Clear();
		for (int i = 0; i < route.NeedPeople; i++)
		{
			Character cat = CatController.Fishery(new FisheryBoat.CompleteRouteParam(i, routeName, controller.m_UsingBoat));
			if (cat != null)
			{
				m_Crew.Add(cat);
			}
		}
		controller.m_UsingRoute = routeName;
		m_FisheryTime = route.FisheryTime;
		m_StartFisheryTime = GameController.GetNowTime();
		m_ElapsedTime = 0;
		m_FisheryState = FisheryState.SAILING;

		FisheryBoat boat = _GetUsingBoat();
		if (boat != null)
		{
			boat.Depart();
		}
	}

	// The time at sea is over: the haul is drawn and the boat sails home, one use spent.
	private void _Land()
	{
		m_FisheryState = FisheryState.LANDING;
		m_StartFisheryTime = 0;
		m_Catches = _LotCatches();

		FisheryController controller = FisheryController.sInstance;
		FisheryModel.BoatInfo info;
		if (controller != null && controller.m_BoatList.TryGetValue(controller.m_UsingBoat.ToString(), out info) && info.count > 0)
		{
			info.count--;
		}

		FisheryBoat boat = _GetUsingBoat();
		if (boat != null)
		{
			boat.Return(_OnLanded);
		}
		else
		{
			_OnLanded();
		}
	}

	private void _OnLanded()
	{
		m_FisheryState = FisheryState.FINISH;
		foreach (Character cat in m_Crew)
		{
			if (cat != null)
			{
				cat.ChangeState(CharacterState.Walk);
			}
		}
		m_Crew.Clear();

		FisheryBoat boat = _GetUsingBoat();
		if (boat != null)
		{
			boat.SetActiveBrokenTexture(FisheryController.GetUsingBoatCount() <= 0);
		}
		_UpdateCatchMark();
	}

	// As many fish as the boat hauls; each one's tier is drawn by the boat's tier weights, then a
	// fish of that tier on the route (any fish of the route when none is of that tier).
	private List<ItemList> _LotCatches()
	{
		List<ItemList> result = new List<ItemList>();
		FisheryController controller = FisheryController.sInstance;
		if (controller == null || GameController.sInstance == null || GameController.sInstance.m_FishList == null)
		{
			return result;
		}
		FisheryRouteParam.Param route = controller.GetRouteParamByRouteName(controller.m_UsingRoute);
		FisheryBoatParam.Param boat = controller.GetUsingBoatParamByName();
		if (route == null || boat == null || route.Fishes == null || route.Fishes.Length == 0)
		{
			return result;
		}

		int[] tierWeights = new int[] { boat.Rich1, boat.Rich2, boat.Rich3 };
		int total = boat.Rich1 + boat.Rich2 + boat.Rich3;
		int count = Random.Range(boat.MinResultCount, boat.MaxResultCount + 1);
		for (int i = 0; i < count; i++)
		{
			int tier = 1;
			if (total > 0)
			{
				int lot = Random.Range(0, total);
				tier = 0;
				while (lot >= tierWeights[tier])
				{
					lot -= tierWeights[tier];
					tier++;
				}
				tier++;
			}
			List<ItemList> fishes = new List<ItemList>();
			foreach (ItemList fish in route.Fishes)
			{
				FishListParam.InnerClass info = GameController.sInstance.m_FishList.GetParamByName(fish);
				if (info != null && info.Rarity == tier)
				{
					fishes.Add(fish);
				}
			}
			if (fishes.Count == 0)
			{
				fishes.AddRange(route.Fishes);
			}
			result.Add(fishes[Random.Range(0, fishes.Count)]);
		}
		return result;
	}

	/// <summary>A tap on the harbour or the boat: the popup, the time left, or the haul.</summary>
	public void OnTap()
	{
		FisheryController controller = FisheryController.sInstance;
		if (controller == null || !controller.m_HasExtended)
		{
			return;
		}
		if (IsUsingBoatRepairing() || m_FisheryState == FisheryState.SAILING)
		{
			_OpenGrowMeter();
		}
		else if (m_FisheryState == FisheryState.FINISH)
		{
			_TakeCatches();
		}
		else if (m_FisheryState == FisheryState.NONE && controller.m_UsingBoat != ItemList.NONE)
		{
			FisheryBoatDialog.sInstance.SetDialog();
		}
	}

	// The haul goes to the items and the dictionary (each fish of a size in its range).
	private void _TakeCatches()
	{
		int beforeLevel = FishingController.GetLevel();
		foreach (ItemList fish in m_Catches)
		{
			PlayerController.AddItemCount(fish, 1);
			FishListParam.InnerClass info = GameController.sInstance.m_FishList.GetParamByName(fish);
			if (info != null && FishingController.sInstance != null)
			{
				float size = Random.Range(info.MinSize, info.MaxSize);
				FishingController.sInstance.AddFisheryFishRecord(info, size);
				FishingController.sInstance.AddExpWithUpdateUI(info.Exp);
			}
		}
		if (m_Catches.Count > 0)
		{
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CoinEnter, -1);
		}
		if (FishingController.GetLevel() > beforeLevel)
		{
			UIController.OpenFishingLevelUpDialog(null);
		}
		m_Catches.Clear();
		m_FisheryState = FisheryState.NONE;
		m_ElapsedTime = 0;
		_UpdateCatchMark();
	}

	private void _UpdateCatchMark()
	{
		if (m_CatchMark != null)
		{
			m_CatchMark.SetActive(m_FisheryState == FisheryState.FINISH);
		}
	}

	private void _OpenGrowMeter()
	{
		GrowMeter meter = GrowMeter.sInstance;
		if (meter == null)
		{
			return;
		}
		meter.ResetManager();
		meter.m_Fishery = this;
		GameObject boat = FisheryController.sInstance.GetUsingBoatObject();
		meter.transform.position = (boat != null) ? boat.transform.position : transform.position;
		meter.Apply(FisheryController.sInstance.m_UsingBoat, 1.0f);
		meter.CountFlag = true;
		meter.gameObject.SetActive(true);
	}

	/// <summary>A cat starts mending the broken boat in use, using up the boat's materials.</summary>
	public static void StartRepairBoat()
	{
		FisheryManager manager = sInstance;
		FisheryController controller = FisheryController.sInstance;
		if (manager == null || controller == null || !IsBrokenUsingBoat() || IsUsingBoatRepairing())
		{
			return;
		}
		FisheryBoatParam.Param param = controller.GetUsingBoatParamByName();
		ItemListParam.InnerClass item = GameController.GetItemParam(controller.m_UsingBoat);
		if (param == null || item == null)
		{
			return;
		}

		ItemList[] materials = new ItemList[] { item.Material_0, item.Material_1, item.Material_2 };
		int[] counts = new int[] { item.MaterialCount_0, item.MaterialCount_1, item.MaterialCount_2 };
		for (int i = 0; i < materials.Length; i++)
		{
			if (materials[i] != ItemList.NONE && PlayerController.GetItemCount(materials[i]) < counts[i])
			{
				// Short of a material: its name and the number missing.
				string text = GameString.GetString(materials[i].ToString(), false, true) + " x" + (counts[i] - PlayerController.GetItemCount(materials[i]));
				TouchController.sInstance.CreateFieldCaution(manager.transform, text, Color.black);
				return;
			}
		}
		if (PlayerController.GetFreeCatCount() <= 0)
		{
			UIController.OpenCatEmptyDialog();
			return;
		}

		for (int i = 0; i < materials.Length; i++)
		{
			if (materials[i] != ItemList.NONE)
			{
				PlayerController.AddItemCount(materials[i], -counts[i]);
			}
		}
		manager.m_RepairCat = CatController.BoatRepair(manager);
		manager.m_RepairStartTime = GameController.GetNowTime();
		manager.m_RepairTime = param.RepairTime;
		manager.m_ElapsedRepairTime = 0;
	}

	// The boat has all its uses again; the mending cat goes back to its walk.
	private void _FinishRepair()
	{
		FisheryController controller = FisheryController.sInstance;
		FisheryModel.BoatInfo info;
		if (controller != null && controller.m_BoatList.TryGetValue(controller.m_UsingBoat.ToString(), out info))
		{
			FisheryBoatParam.Param param = controller.GetUsingBoatParamByName();
			info.count = (param != null) ? param.MaxUseCount : info.count;
		}
		m_RepairStartTime = 0;
		m_ElapsedRepairTime = 0;
		if (m_RepairCat != null)
		{
			m_RepairCat.ChangeState(CharacterState.Walk);
			m_RepairCat = null;
		}
		FisheryBoat boat = _GetUsingBoat();
		if (boat != null)
		{
			boat.SetActiveBrokenTexture(false);
		}
	}

	/// <summary>Ends the repair, or the time at sea, at once (time bought with rubies).</summary>
	public void SkipTime()
	{
		if (IsUsingBoatRepairing())
		{
			m_RepairStartTime = GameController.GetNowTime() - (long)m_RepairTime * TICKS_PER_SECOND;
		}
		else if (m_FisheryState == FisheryState.SAILING)
		{
			m_StartFisheryTime = GameController.GetNowTime() - (long)m_FisheryTime * TICKS_PER_SECOND;
		}
	}
}
