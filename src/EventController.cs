using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The campaigns and events the server announces: their flags, dates and tables, the checks built
/// on them, and the event currencies. ResetCampaignParameter turns everything off before the
/// server status is read again; SetServerParameters takes the server's values. A remaining time
/// counts down from the moment its value was set.
/// </summary>
public class EventController : MonoBehaviour
{
	public static EventController sInstance = null;

	private const string DEFAULT_END_DATE = "2000-01-01T00:00:00+09:00";
	private const string EVENT_CURRENCY_KEY = "EventCurrency";

	// Event currencies 2 and 3 are held as items, with a total that only grows.
	private const int EVENT_ID_FUNASSYI = 2;
	private const int EVENT_ID_PKIDS = 3;

	/// <summary>Accessories released up to this version have been announced (0: none).</summary>
	public static int ACCESSORY_NEW_RELEASE_VERSION = 0;

	public static bool IS_FISHING_CAMPAIGN = false;

	public static bool IS_SNOOPY_COIN_CAMPAIGN = false;
	/// <summary>A date DateTimeOffset.Parse reads; event goods leave the orders after it.</summary>
	public static string SNOOPY_COIN_CAMPAIGN_END_DATE = DEFAULT_END_DATE;
	/// <summary>The last day of the event decorations, as shown to the player.</summary>
	public static string SNOOPY_DECOPARTS_END_DATE = string.Empty;

	// Orders pay more experience (rate drawn between MIN and MAX) from a level on, for every order
	// or for the listed ones.
	public static bool IS_ORDER_REWARD_EXP_BONUS_ENABLE = false;
	public static int ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL = 0;
	public static bool IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM = false;
	public static List<int> ORDER_REWARD_EXP_BONUS_ORDER_LIST = null;
	public static float MIN_EXP_BONUS_RATE = 0f;
	public static float MAX_EXP_BONUS_RATE = 0f;

	// Orders pay more coins in the same way.
	public static bool IS_COIN_INCREASE_ENABLE = false;
	public static int COIN_INCREASE_ENABLE_LEVEL = 0;
	public static bool IS_COIN_INCREASE_ALL_ITEM = false;
	public static List<int> COIN_INCREASE_ORDER_LIST = null;
	public static float COIN_INCREASE_MIN_RATE = 0f;
	public static float COIN_INCREASE_MAX_RATE = 0f;

	public static List<OrderCountEventServerModel> ORDER_COUNT_EVENT_LIST = null;

	private static float s_OrderPresentEventRemaining = 0f;
	private static float s_OrderPresentEventTime = 0f;
	private static FunassyiPearEventModel s_FunassyiPearEvent = null;
	private static float s_FunassyiPearEventTime = 0f;
	private static PKidsCoinEventModel s_PKidsCoinEvent = null;
	private static float s_PKidsCoinEventTime = 0f;
	private static FlowerPointEventModel s_FlowerPointEvent = null;
	private static float s_FlowerPointEventTime = 0f;
	private static ExplorerPointEventModel s_ExplorerPointEvent = null;
	private static float s_ExplorerPointEventTime = 0f;

	/// <summary>The orders the order list shows, with their difficulty.</summary>
	public List<OrderListPartsModel> ORDER_LISTPARTS = null;

	/// <summary>Seconds the order present event still runs, as the server sent it.</summary>
	public static float ORDER_PRESENT_EVENT_REMAINING
	{
		get { return s_OrderPresentEventRemaining; }
		set
		{
			s_OrderPresentEventRemaining = value;
			s_OrderPresentEventTime = Time.realtimeSinceStartup;
		}
	}

	public static FunassyiPearEventModel FUNASSYI_PEAR_EVENT
	{
		get { return s_FunassyiPearEvent; }
		set
		{
			s_FunassyiPearEvent = value;
			s_FunassyiPearEventTime = Time.realtimeSinceStartup;
		}
	}

	public static PKidsCoinEventModel PKIDS_COIN_EVENT
	{
		get { return s_PKidsCoinEvent; }
		set
		{
			s_PKidsCoinEvent = value;
			s_PKidsCoinEventTime = Time.realtimeSinceStartup;
		}
	}

	public static FlowerPointEventModel FLOWER_POINT_EVENT
	{
		get { return s_FlowerPointEvent; }
		set
		{
			s_FlowerPointEvent = value;
			s_FlowerPointEventTime = Time.realtimeSinceStartup;
		}
	}

	public static ExplorerPointEventModel EXPLORER_POINT_EVENT
	{
		get { return s_ExplorerPointEvent; }
		set
		{
			s_ExplorerPointEvent = value;
			s_ExplorerPointEventTime = Time.realtimeSinceStartup;
		}
	}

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

	/// <summary>
	/// Every campaign off and every event table empty, until the server's values come again.
	/// </summary>
	public void ResetCampaignParameter()
	{
		ACCESSORY_NEW_RELEASE_VERSION = 0;
		IS_FISHING_CAMPAIGN = false;
		IS_SNOOPY_COIN_CAMPAIGN = false;
		SNOOPY_COIN_CAMPAIGN_END_DATE = DEFAULT_END_DATE;
		SNOOPY_DECOPARTS_END_DATE = string.Empty;

		IS_ORDER_REWARD_EXP_BONUS_ENABLE = false;
		ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL = 0;
		IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM = false;
		ORDER_REWARD_EXP_BONUS_ORDER_LIST = null;
		MIN_EXP_BONUS_RATE = 0f;
		MAX_EXP_BONUS_RATE = 0f;

		IS_COIN_INCREASE_ENABLE = false;
		COIN_INCREASE_ENABLE_LEVEL = 0;
		IS_COIN_INCREASE_ALL_ITEM = false;
		COIN_INCREASE_ORDER_LIST = null;
		COIN_INCREASE_MIN_RATE = 0f;
		COIN_INCREASE_MAX_RATE = 0f;

		ORDER_COUNT_EVENT_LIST = null;
		ORDER_PRESENT_EVENT_REMAINING = 0f;
		FUNASSYI_PEAR_EVENT = null;
		PKIDS_COIN_EVENT = null;
		FLOWER_POINT_EVENT = null;
		EXPLORER_POINT_EVENT = null;
		ORDER_LISTPARTS = null;
		ItemGetCountEventUtil.SetEventMaster(null);

		OrderPresentSettings.I.ClearCache();
	}

	/// <summary>
	/// Takes the campaign values of the server's parameters.
	/// </summary>
	public void SetServerParameters(ServerParameterModel param)
	{
		if (param == null)
		{
			return;
		}
		ACCESSORY_NEW_RELEASE_VERSION = param.ACCESSORY_NEW_RELEASE_VERSION;
		IS_FISHING_CAMPAIGN = param.IS_FISHING_CAMPAIGN;
		IS_SNOOPY_COIN_CAMPAIGN = param.IS_SNOOPY_COIN_CAMPAIGN;
		if (!string.IsNullOrEmpty(param.SNOOPY_COIN_CAMPAIGN_END_DATE))
		{
			SNOOPY_COIN_CAMPAIGN_END_DATE = param.SNOOPY_COIN_CAMPAIGN_END_DATE;
		}
		SNOOPY_DECOPARTS_END_DATE = param.SNOOPY_DECOPARTS_END_DATE ?? string.Empty;

		IS_ORDER_REWARD_EXP_BONUS_ENABLE = param.IS_ORDER_REWARD_EXP_BONUS_ENABLE;
		ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL = param.ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL;
		IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM = param.IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM;
		ORDER_REWARD_EXP_BONUS_ORDER_LIST = param.ORDER_REWARD_EXP_BONUS_ORDER_LIST;
		MIN_EXP_BONUS_RATE = param.MIN_EXP_BONUS_RATE;
		MAX_EXP_BONUS_RATE = param.MAX_EXP_BONUS_RATE;

		IS_COIN_INCREASE_ENABLE = param.IS_COIN_INCREASE_ENABLE;
		COIN_INCREASE_ENABLE_LEVEL = param.COIN_INCREASE_ENABLE_LEVEL;
		IS_COIN_INCREASE_ALL_ITEM = param.IS_COIN_INCREASE_ALL_ITEM;
		COIN_INCREASE_ORDER_LIST = param.COIN_INCREASE_ORDER_LIST;
		COIN_INCREASE_MIN_RATE = param.COIN_INCREASE_MIN_RATE;
		COIN_INCREASE_MAX_RATE = param.COIN_INCREASE_MAX_RATE;

		ORDER_COUNT_EVENT_LIST = param.ORDER_COUNT_EVENT_LIST;
		FLOWER_POINT_EVENT = param.FLOWER_POINT_EVENT;
		EXPLORER_POINT_EVENT = param.EXPLORER_POINT_EVENT;

		OrderListCSVModel orderList = new OrderListCSVModel();
		orderList.SetServerParameters(param);
		ORDER_LISTPARTS = orderList.ORDER_LISTPARTS;

		ItemGetCountEventMasterServerTempModel itemGetCount = new ItemGetCountEventMasterServerTempModel();
		itemGetCount.SetServerParameters(param);
		ItemGetCountEventUtil.SetEventMaster(itemGetCount);

		FunassyiServerParameterModel funassyi = new FunassyiServerParameterModel();
		funassyi.SetServerFunassyiParameters(param);
		funassyi.SetFunassyiParameters();

		PKidsServerParameterModel pkids = new PKidsServerParameterModel();
		pkids.SetServerPKidsParameters(param);
		pkids.SetPKidsParameters();

		OrderPresentServerParameterModel orderPresent = new OrderPresentServerParameterModel();
		orderPresent.SetServerOrderPresentParameters(param);
		orderPresent.SetOrderPresentParameters();
	}

	private static bool IsRemaining(float remaining, float setTime)
	{
		return remaining - (Time.realtimeSinceStartup - setTime) > 0f;
	}

	public static bool IsOrderPresentEvent()
	{
		return IsRemaining(s_OrderPresentEventRemaining, s_OrderPresentEventTime);
	}

	public static bool IsFunassyiPearEventEnable()
	{
		return s_FunassyiPearEvent != null && s_FunassyiPearEvent.eventId > 0
			&& IsRemaining(s_FunassyiPearEvent.e_remaining, s_FunassyiPearEventTime);
	}

	/// <summary>The coins of the PKids event can be traded (its trade time has not run out).</summary>
	public static bool IsPKidsCoinTradeEnable()
	{
		return s_PKidsCoinEvent != null && s_PKidsCoinEvent.eventId > 0
			&& IsRemaining(s_PKidsCoinEvent.t_remaining, s_PKidsCoinEventTime);
	}

	public static bool IsFlowerPointEventEnable()
	{
		return s_FlowerPointEvent != null && !string.IsNullOrEmpty(s_FlowerPointEvent.key)
			&& IsRemaining(s_FlowerPointEvent.e_remaining, s_FlowerPointEventTime);
	}

	public static bool IsExplorerPointEventEnable()
	{
		return s_ExplorerPointEvent != null && !string.IsNullOrEmpty(s_ExplorerPointEvent.key)
			&& IsRemaining(s_ExplorerPointEvent.e_remaining, s_ExplorerPointEventTime);
	}

	/// <summary>The order pays the experience bonus for this player now.</summary>
	public static bool IsOrderRewardExpBonusEvent(int orderId)
	{
		if (!IS_ORDER_REWARD_EXP_BONUS_ENABLE || PlayerController.GetLevel() < ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL)
		{
			return false;
		}
		return IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM
			|| (ORDER_REWARD_EXP_BONUS_ORDER_LIST != null && ORDER_REWARD_EXP_BONUS_ORDER_LIST.Contains(orderId));
	}

	/// <summary>The order pays the coin bonus for this player now.</summary>
	public static bool IsCoinEventEnable(int orderId)
	{
		if (!IS_COIN_INCREASE_ENABLE || PlayerController.GetLevel() < COIN_INCREASE_ENABLE_LEVEL)
		{
			return false;
		}
		return IS_COIN_INCREASE_ALL_ITEM
			|| (COIN_INCREASE_ORDER_LIST != null && COIN_INCREASE_ORDER_LIST.Contains(orderId));
	}

	public static int GetEventCurrency(int eventId)
	{
		switch (eventId)
		{
		case EVENT_ID_FUNASSYI:
			return PlayerController.GetItemCount(ItemList.PEARFUNASSYI);
		case EVENT_ID_PKIDS:
			return PlayerController.GetItemCount(ItemList.PKIDSCOIN);
		}
		return PlayerPrefs.GetInt(EVENT_CURRENCY_KEY + eventId, 0);
	}

	/// <summary>
	/// Adds to (or with a negative count takes from) an event currency; it never goes below 0.
	/// What is earned also counts into the event's total.
	/// </summary>
	public static void AddEventCurrency(int eventId, int count)
	{
		int current = GetEventCurrency(eventId);
		if (current + count < 0)
		{
			count = -current;
		}
		switch (eventId)
		{
		case EVENT_ID_FUNASSYI:
			PlayerController.AddItemCount(ItemList.PEARFUNASSYI, count);
			if (count > 0)
			{
				PlayerController.AddItemCount(ItemList.PEARFUNASSYITOTAL, count);
			}
			break;
		case EVENT_ID_PKIDS:
			PlayerController.AddItemCount(ItemList.PKIDSCOIN, count);
			if (count > 0)
			{
				PlayerController.AddItemCount(ItemList.PKIDSCOINTOTAL, count);
			}
			break;
		default:
			PlayerPrefs.SetInt(EVENT_CURRENCY_KEY + eventId, current + count);
			break;
		}
		if (EventCurrencyCounterManager.sInstance != null)
		{
			EventCurrencyCounterManager.sInstance.SetEventCurrencyText(GetEventCurrency(eventId).ToString());
		}
	}
}
