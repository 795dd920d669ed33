/*
 * Holds the game parameters the server sends as plain public fields, grouped by feature: badges,
 * campaign flags and end dates, order experience and coin bonuses, count and point events, and
 * event drop tables. It has no methods, so every rule on these values, such as range checks or how
 * the flags and lists combine, lives in the code that reads them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The server's game parameters: campaigns, events and their tables, read at start and on resume
/// (ServerStatusController). A value the server leaves out keeps its default: no campaign.
/// </summary>
[Serializable]
public class ServerParameterModel : BaseModel<ServerParameterModel>
{
	/// <summary>
	/// This field and the other list- and model-typed fields have no initializer, so each stays
	/// null unless a value is filled in; readers must check for null before using it.
	/// </summary>
	public BadgeModel BADGE_PARAMS;
	public int ACCESSORY_NEW_RELEASE_VERSION;

	public bool IS_FISHING_CAMPAIGN;
	public bool IS_SNOOPY_COIN_CAMPAIGN;
	/// <summary>
	/// The end dates are kept as strings, so parsing them and handling a missing or malformed one
	/// is up to the reader.
	/// </summary>
	public string SNOOPY_COIN_CAMPAIGN_END_DATE;
	public string SNOOPY_DECOPARTS_END_DATE;

	public bool IS_ORDER_REWARD_EXP_BONUS_ENABLE;
	public int ORDER_REWARD_EXP_BONUS_ENABLE_LEVEL;
	public bool IS_ORDER_REWARD_EXP_BONUS_ALL_ITEM;
	public List<int> ORDER_REWARD_EXP_BONUS_ORDER_LIST;
	public float MIN_EXP_BONUS_RATE;
	public float MAX_EXP_BONUS_RATE;

	public bool IS_COIN_INCREASE_ENABLE;
	public int COIN_INCREASE_ENABLE_LEVEL;
	public bool IS_COIN_INCREASE_ALL_ITEM;
	public List<int> COIN_INCREASE_ORDER_LIST;
	public float COIN_INCREASE_MIN_RATE;
	public float COIN_INCREASE_MAX_RATE;

	public List<OrderCountEventServerModel> ORDER_COUNT_EVENT_LIST;
	public List<OrderListPartsModel> ORDER_LISTPARTS;
	public List<ItemGetCountEventMasterServerModel> ITEM_GET_COUNT_EVENT_LIST;
	public FlowerPointEventModel FLOWER_POINT_EVENT;
	public ExplorerPointEventModel EXPLORER_POINT_EVENT;

	/// <summary>
	/// Numeric fields default to 0 and flags to false, so a left-out rate pair reads as a range of
	/// 0 to 0.
	/// </summary>
	public float ORDER_PRESENT_EVENT_REMAINING;
	public List<OrderPresentServerModel> ORDER_PRESENT_RATE_PARAMS;

	public FunassyiPearEventModel FUNASSYI_PEAR_EVENT;
	public float PEARTREE_BEAR_PEARFUNASSYI_RATE;
	public List<DropPerItemModel> PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE;
	public float FUNASSYIMOLE_APPER_RATE;
	public int MAX_FUNASSYIMOLE_COUNT;
	public int MAX_FUNASSYIMOLE_COUNT_IN_TERM;
	public int FUNASSYIMOLE_REAPPER_TIME;
	public float FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE;
	public List<DropPerItemModel> FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
	public float FUNASSYIBIGMOLE_APPER_RATE;
	public int FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO;
	public int FUNASSYIBIGMOLE_MAX_COUNT;
	public List<DropPerItemModel> FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
	public float ORDER_PEARFUNASSYI_RATE;
	public List<DropPerItemModel> ORDER_PEARFUNASSYI_TYPE_RATE;

	public PKidsCoinEventModel PKIDS_COIN_EVENT;
	public float ORDER_PKIDSCOIN_RATE;
	public List<DropPerItemModel> ORDER_PKIDSCOIN_TYPE_RATE;
}
