using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Nyanko;

/// <summary>
/// The game's requests to its server (through HTTPRequest2): the account and its rubies, the
/// player's settings, the ruby shop, presents, achievements, friends and islands, the login bonus,
/// the save data kept on the server, and the play logs. Replies that carry the player's record
/// (my) update the rubies held.
/// </summary>
public class WebRequest : MonoBehaviour
{
	public const string API_USER_CREATE = "/user/create";
	private const string API_USER_MY = "/user/my";
	private const string API_USER_PARAM = "/user/param";
	private const string API_USER_AGE = "/user/age";
	private const string API_USER_AGE_UPDATE = "/user/age/update";
	private const string API_USER_SETTING = "/user/setting";
	private const string API_USER_SETTING_CHECK_PASSWORD = "/user/setting/checkpassword";
	private const string API_RUBY_CHECK = "/ruby/check";
	private const string API_RUBY_ADD = "/ruby/add";
	private const string API_PURCHASE_LIST = "/purchase/itemlist";
	private const string API_PRESENT_LIST = "/present/list";
	private const string API_ACHIEVEMENT_DEPOSIT = "/achievement/deposit";
	private const string API_LOG = "/log/send";
	private const string API_ACTION_LOG = "/log/action";
	private const string API_FRIEND_FORCE_FOLLOW = "/friend/forcefollow";
	private const string API_FRIEND_INVITE = "/friend/invite";
	private const string API_FRIEND_INVITE_INFO = "/friend/inviteinfo";
	private const string API_FRIEND_QUICK_PERMIT = "/friend/quickpermit";
	private const string API_FRIEND_LIST = "/friend/list";
	private const string API_FRIEND_ISLAND = "/friend/island";
	private const string API_FRIEND_MY_ISLAND = "/friend/myisland";
	private const string API_FRIEND_CHANGE_NAME = "/friend/changename";
	private const string API_FRIEND_SET_ISLAND_DECO = "/friend/setislanddeco";
	private const string API_LOGIN_BONUS = "/loginbonus/start";
	private const string API_ADVANCED_STATUS = "/register/advancedstatus";
	private const string API_ROCKSTAR_PARAM = "/rockstar/param";
	private const string API_LOAD_PARTIAL = "/save/loadpartial";
	private const string API_LOAD_OLD = "/save/load";
	private const string API_EVENT_FISH_DICTIONARY = "/event/fishdictionary";

	private static WebRequest s_Instance = null;

	/// <summary>A ruby check is waiting for the server; no other is sent meanwhile.</summary>
	public static bool m_CheckingRubyFlag = false;

	/// <summary>Requests show the connecting panel (off while a screen shows its own).</summary>
	public bool m_VisibleConnectingPanel = true;

	/// <summary>This device's account exists (made here, or taken over by logging in).</summary>
	public bool m_CreateFlag = false;

	public static WebRequest sInstance
	{
		get
		{
			if (s_Instance == null)
			{
				GameObject obj = new GameObject("WebRequest");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				s_Instance = obj.AddComponent<WebRequest>();
			}
			return s_Instance;
		}
	}

	void Awake()
	{
		if (s_Instance == null)
		{
			s_Instance = this;
		}
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	private static void Request<T>(string api, Dictionary<string, string> param, Action<T> onSuccess, Action onFailure, bool visible = true) where T : BaseModel<T>, new()
	{
		Singleton<HTTPRequest2>.I.RequestAPI<T>(api, param ?? new Dictionary<string, string>(), delegate(T result)
		{
			if (onSuccess != null)
			{
				onSuccess(result);
			}
		}, onFailure, null, visible);
	}

	private static Dictionary<string, string> Params(params string[] namesAndValues)
	{
		return HTTP.MakePostParams2(namesAndValues);
	}

	/// <summary>The rubies the server holds become the player's.</summary>
	private static void ApplyMy(MyModel my)
	{
		if (my == null || PlayerController.sInstance == null)
		{
			return;
		}
		if (my.userId != 0)
		{
			PlayerController.sInstance.m_UserId = my.userId;
		}
		PlayerController.sInstance.m_Ruby = my.gold;
	}

	#region Account

	/// <summary>
	/// At start: makes this device's account on the first play, then reads the player's record.
	/// </summary>
	public void WebRequestStart()
	{
		if (!string.IsNullOrEmpty(CookieManager.I.MainToken))
		{
			m_CreateFlag = true;
		}
		if (m_CreateFlag)
		{
			GetUserData(null, null, false);
			return;
		}
		Request<RegisterModel>(API_USER_CREATE, Params("uniqueId", NetworkNative.getUniqueDeviceId()), delegate(RegisterModel result)
		{
			m_CreateFlag = true;
			if (PlayerController.sInstance != null && result.userId != 0)
			{
				PlayerController.sInstance.m_UserId = result.userId;
			}
			GetUserData(null, null, false);
		}, null, false);
	}

	public void GetUserData(Action<UserMyModel> onSuccess = null, Action onFailure = null, bool visible = true)
	{
		Request<UserMyModel>(API_USER_MY, null, delegate(UserMyModel result)
		{
			LocalCacheManager.I.My.Update(result);
			ApplyMy(result.my);
			if (onSuccess != null)
			{
				onSuccess(result);
			}
		}, onFailure, visible);
	}

	/// <summary>
	/// Sends the player's standing that friends see (level, shop, opened land).
	/// </summary>
	public void SaveUserParamater()
	{
		if (FriendIslandController.In() || PlayerController.sInstance == null)
		{
			return;
		}
		int extendFieldLv = (MapController.sInstance != null) ? MapController.sInstance.GetLvOfExtendedField() : 0;
		Request<EmptyModel>(API_USER_PARAM, Params(
			"lv", PlayerController.GetLevel().ToString(),
			"shopLv", ShopLevelController.GetShopLevel().ToString(),
			"extendFieldLv", extendFieldLv.ToString()), null, null, false);
	}

	public void GetUserAge(Action<UserAgeMyModel> onSuccess, Action onFailure)
	{
		Request<UserAgeMyModel>(API_USER_AGE, null, onSuccess, onFailure);
	}

	public void UpdateUserAge(int year, int month, Action<UserAgeUpdateBirthdayModel> onSuccess, Action onFailure)
	{
		Request<UserAgeUpdateBirthdayModel>(API_USER_AGE_UPDATE, Params("year", year.ToString(), "month", month.ToString()), onSuccess, onFailure);
	}

	public void GetUserSetting(Action<UserSettingModel> onSuccess, Action onFailure)
	{
		Request<UserSettingModel>(API_USER_SETTING, null, onSuccess, onFailure);
	}

	/// <summary>The server checks the purchase password of the player's safety setting.</summary>
	public void CheckSettingPassword(string password, Action<UserSettingCheckPasswordModel> onSuccess, Action onFailure)
	{
		Request<UserSettingCheckPasswordModel>(API_USER_SETTING_CHECK_PASSWORD, Params("password", password), onSuccess, onFailure);
	}

	public void GetAdvancedStatus(Action<AdvancedModel> onSuccess, bool visible)
	{
		Request<AdvancedModel>(API_ADVANCED_STATUS, null, onSuccess, null, visible);
	}

	/// <summary>
	/// The next request carries a cookie the server does not know.
	/// </summary>
	public void ErrorCookie()
	{
		CookieManager.I.BreakCookie();
	}

	#endregion

	#region Rubies and presents

	/// <summary>
	/// Spends rubyCount rubies on type (UseRubyType, for item): the server takes them, then the
	/// shop gets the item bought or the ruby dialog its skip or tools. Too few rubies open the ruby
	/// shop.
	/// </summary>
	public void CheckRuby(string type, string rubyCount, ItemList item, bool visibleConnecting = true)
	{
		if (m_CheckingRubyFlag)
		{
			return;
		}
		m_CheckingRubyFlag = true;
		Request<CheckRubyModel>(API_RUBY_CHECK, Params("type", type, "count", rubyCount, "item", ((int)item).ToString()), delegate(CheckRubyModel result)
		{
			m_CheckingRubyFlag = false;
			ApplyMy(result.my);
			UseRubyDialog useRubyDialog = UIController.GetDialog<UseRubyDialog>(UseRubyDialog.DIALOG_NAME);
			if (result.IsError())
			{
				if (useRubyDialog != null)
				{
					useRubyDialog.UseRubyFailed();
				}
				UIController.OpenDialog("DialogAddRuby");
				return;
			}
			if (item != ItemList.NONE && type.StartsWith("buy_"))
			{
				ShopDialog shop = UIController.GetDialog<ShopDialog>("DialogSHOP");
				if (shop != null)
				{
					shop.UseRubyResult(item);
				}
			}
			else if (useRubyDialog != null)
			{
				useRubyDialog.UseRubyResult(result.useRubyCount);
			}
		}, delegate
		{
			m_CheckingRubyFlag = false;
			UseRubyDialog useRubyDialog = UIController.GetDialog<UseRubyDialog>(UseRubyDialog.DIALOG_NAME);
			if (useRubyDialog != null)
			{
				useRubyDialog.UseRubyFailed();
			}
		}, visibleConnecting);
	}

	/// <summary>
	/// Asks the server to give rubies (a debug grant, which the server may refuse).
	/// </summary>
	public void AddRuby(string count)
	{
		Request<UserMyModel>(API_RUBY_ADD, Params("count", count), delegate(UserMyModel result)
		{
			ApplyMy(result.my);
		}, null);
	}

	public void GetPurchaseItemList(Action<PurchaseItemListModel> onSuccess, Action onFailure)
	{
		Request<PurchaseItemListModel>(API_PURCHASE_LIST, null, onSuccess, onFailure);
	}

	/// <summary>
	/// Reads the present box; without a callback the present icon shows whether it holds any.
	/// </summary>
	public void GetPresentList(Action<PresentListModel> onSuccess = null, Action onFailure = null)
	{
		if (FriendIslandController.In())
		{
			return;
		}
		Request<PresentListModel>(API_PRESENT_LIST, null, delegate(PresentListModel result)
		{
			ApplyMy(result.my);
			if (onSuccess != null)
			{
				onSuccess(result);
			}
			else
			{
				UIController.SetPresentIconVisibility(result.list != null && result.list.Count > 0);
			}
		}, onFailure, false);
	}

	/// <summary>
	/// The reward of a reached achievement (its list id) goes into the present box.
	/// </summary>
	public void DepositAchievemntReward(int achievementListId, Action<DepositAchievementModel> onSuccess, Action onFailure)
	{
		Request<DepositAchievementModel>(API_ACHIEVEMENT_DEPOSIT, Params("achievementId", achievementListId.ToString()), onSuccess, onFailure, false);
	}

	/// <summary>
	/// Asks for the day's login bonus ("1": the debug bonus, given again); a bonus given opens its
	/// dialog and shows the present box.
	/// </summary>
	public void StartLoginBonus(string debug, bool isResume)
	{
		if (FriendIslandController.In())
		{
			return;
		}
		Request<LoginBonusModel>(API_LOGIN_BONUS, Params("debug", debug, "resume", isResume ? "1" : "0"), delegate(LoginBonusModel result)
		{
			ApplyMy(result.my);
			if (!result.isAdd)
			{
				return;
			}
			UIController.OpenDialog("DialogLoginBonus", result);
			if (GameController.sInstance != null)
			{
				GameController.sInstance.CheckPresentBox();
			}
		}, null, false);
	}

	public void GetRockstarParam(Action<RockstarMasterModel> onSuccess, Action onFailure = null)
	{
		Request<RockstarMasterModel>(API_ROCKSTAR_PARAM, null, onSuccess, onFailure, false);
	}

	#endregion

	#region Friends and islands

	public void FriendForceFollow(int userId, Action<FriendFollowModel> onSuccess, Action<FriendFollowModel> onError)
	{
		Singleton<HTTPRequest2>.I.RequestAPI<FriendFollowModel>(API_FRIEND_FORCE_FOLLOW, Params("userId", userId.ToString()), delegate(FriendFollowModel result)
		{
			if (onSuccess != null)
			{
				onSuccess(result);
			}
		}, delegate
		{
			if (onError != null)
			{
				onError(null);
			}
		}, onError, true);
	}

	/// <summary>
	/// Enters a friend's invite code; a code that cannot be used shows the server's reason.
	/// </summary>
	public void FriendInvite(string inviteCode, Action onSuccess, Action onFailure)
	{
		Request<FriendInviteModel>(API_FRIEND_INVITE, Params("inviteCode", inviteCode ?? string.Empty), delegate(FriendInviteModel result)
		{
			if (result.IsError())
			{
				UIController.OpenNetworkErrorDialog(result.error, null);
				if (onFailure != null)
				{
					onFailure();
				}
				return;
			}
			if (onSuccess != null)
			{
				onSuccess();
			}
		}, onFailure);
	}

	public void GetFriendInviteInfo(Action<FriendInviteInfoModel> onSuccess, Action onFailure = null)
	{
		Request<FriendInviteInfoModel>(API_FRIEND_INVITE_INFO, null, onSuccess, onFailure);
	}

	/// <summary>
	/// Becomes friends at once with the player whose invitation (partner, the encrypted user id of
	/// the link) opened the app.
	/// </summary>
	public void FriendQuickPermit(string partner, Action<FriendQuickPermitModel> onSuccess, Action onFailure)
	{
		string partnerUserId;
		try
		{
			partnerUserId = Encryption.DecryptRJ256(partner);
		}
		catch (Exception e)
		{
			Debug.LogWarning("WebRequest: the invitation cannot be read: " + e.Message);
			if (onFailure != null)
			{
				onFailure();
			}
			return;
		}
		Request<FriendQuickPermitModel>(API_FRIEND_QUICK_PERMIT, Params("friendUserId", partnerUserId), onSuccess, onFailure);
	}

	public void GetFriendList(Action<FriendListModel> onSuccess, Action onFailure)
	{
		Request<FriendListModel>(API_FRIEND_LIST, null, onSuccess, onFailure);
	}

	/// <summary>The summary of any player's island (not only a friend's).</summary>
	public void GetFriendIslandData(int userId, Action<FriendIslandFromUserIdModel> onSuccess, Action onFailure)
	{
		Request<FriendIslandFromUserIdModel>(API_FRIEND_ISLAND, Params("userId", userId.ToString()), onSuccess, onFailure);
	}

	public void GetMyIsland(Action<FriendMyIslandModel> onSuccess, Action onFailure, bool visible)
	{
		Request<FriendMyIslandModel>(API_FRIEND_MY_ISLAND, null, onSuccess, onFailure, visible);
	}

	public void ChangeIslandName(string name)
	{
		Request<FriendChangeNameModel>(API_FRIEND_CHANGE_NAME, Params("name", name ?? string.Empty), null, null);
	}

	/// <summary>
	/// Puts a decoration (decoId) on the island's summary at position.
	/// </summary>
	public void SetIslandDeco(int islandNo, string decoId, int position)
	{
		Request<FriendSetIslandDecoModel>(API_FRIEND_SET_ISLAND_DECO, Params("islandNo", islandNo.ToString(), "decoId", decoId ?? string.Empty, "position", position.ToString()), delegate(FriendSetIslandDecoModel result)
		{
			ApplyMy(result.my);
		}, null);
	}

	#endregion

	#region Save data on the server

	/// <summary>
	/// The save data the server keeps for userId, split into the common data and the islands.
	/// </summary>
	public void LoadIslandDataPartial(string userId, Action<IslandPartialModel> onSuccess, Action onFailure)
	{
		Request<IslandPartialModel>(API_LOAD_PARTIAL, Params("userId", userId ?? string.Empty), onSuccess, onFailure);
	}

	/// <summary>
	/// The save data the server keeps for userId as one text; it replaces the stored save data,
	/// and the next start loads it.
	/// </summary>
	public void LoadIslandDataOld(string userId, Action onSuccess, Action<List<string>> onFailure)
	{
		Request<FriendIslandGetIslandModel>(API_LOAD_OLD, Params("userId", userId ?? string.Empty), delegate(FriendIslandGetIslandModel result)
		{
			Dictionary<string, string> texts = null;
			if (!result.IsError() && !string.IsNullOrEmpty(result.saveData))
			{
				try
				{
					texts = JSONSerializer.Deserialize<Dictionary<string, string>>(result.saveData);
				}
				catch (Exception e)
				{
					Debug.LogWarning("WebRequest: the saved data cannot be read: " + e.Message);
				}
			}
			string common = null;
			if (texts == null || !texts.TryGetValue(SaveDataManager.KEY_COMMON, out common) || string.IsNullOrEmpty(common))
			{
				if (onFailure != null)
				{
					onFailure(result.error);
				}
				return;
			}
			string island1;
			string island2;
			texts.TryGetValue(SaveDataManager.KEY_ISLAND_1, out island1);
			texts.TryGetValue(SaveDataManager.KEY_ISLAND_2, out island2);
			SaveDataManager.WriteStringData(common, new List<string> { island1, island2 });
			PrefsAccessor.SetFirstActive(true);
			PlayerPrefs.Save();
			if (onSuccess != null)
			{
				onSuccess();
			}
		}, delegate
		{
			if (onFailure != null)
			{
				onFailure(null);
			}
		});
	}

	/// <summary>
	/// The player's catches of the fish dictionary event (eventName) go to the server.
	/// </summary>
	public void setEventFishDictionaryData(string eventName, string recordJson, Action<EventFishDictionaryServerModel> onSuccess, Action onFailure)
	{
		Request<EventFishDictionaryServerModel>(API_EVENT_FISH_DICTIONARY, Params("eventName", eventName ?? string.Empty, "data", recordJson ?? "[]"), onSuccess, onFailure, false);
	}

	#endregion

	#region Logs

	/// <summary>
	/// Sends log entries (a JSON array of LogController.GenerateLogDataJson entries).
	/// </summary>
	public void sendLogData(string logJsonArray)
	{
		Request<LogModel>(API_LOG, Params("data", logJsonArray ?? "[]"), null, null, false);
	}

	private void SendActionLog(string action, params string[] namesAndValues)
	{
		string[] param = new string[namesAndValues.Length + 2];
		param[0] = "action";
		param[1] = action;
		Array.Copy(namesAndValues, 0, param, 2, namesAndValues.Length);
		Request<LogModel>(API_ACTION_LOG, Params(param), null, null, false);
	}

	/// <summary>A wait ended with rubies: what kind (UseRubyType), of what, where, how many, for how many rubies.</summary>
	public void sendSkiptimeActionLog(string type, string target, string place, int count, string useRuby)
	{
		SendActionLog("skiptime", "type", type, "target", target ?? string.Empty, "place", place ?? string.Empty, "count", count.ToString(), "ruby", useRuby ?? string.Empty);
	}

	public void sendAddFacillityCountActionLog(string facility, int facilityCount, string useRuby)
	{
		SendActionLog("addfacilitycount", "facility", facility ?? string.Empty, "count", facilityCount.ToString(), "ruby", useRuby ?? string.Empty);
	}

	public void sendUseMoneyActionLog(int money, string item)
	{
		SendActionLog("usemoney", "money", money.ToString(), "item", item ?? string.Empty);
	}

	public void sendGetMoneyActionLog(int money, string reason, string eventName)
	{
		SendActionLog("getmoney", "money", money.ToString(), "reason", reason ?? string.Empty, "event", eventName ?? string.Empty);
	}

	public void sendGetItemByOrderActionLog(List<Pair<ItemList, int>> items)
	{
		StringBuilder text = new StringBuilder();
		foreach (Pair<ItemList, int> item in items)
		{
			if (text.Length > 0)
			{
				text.Append(',');
			}
			text.Append(item.Key).Append(':').Append(item.Value);
		}
		SendActionLog("getitembyorder", "items", text.ToString());
	}

	/// <summary>The app went to the background after seconds in front.</summary>
	public void sendGoBackgroundActionLog(int seconds)
	{
		SendActionLog("gobackground", "seconds", seconds.ToString());
	}

	public void sendLoadIslandActionLog(int islandNo)
	{
		SendActionLog("loadisland", "island", islandNo.ToString());
	}

	#endregion
}
