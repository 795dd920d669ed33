using System;
using System.Collections.Generic;
using UnityEngine;
using Nyanko;

/// <summary>
/// Item getting events: the server names events by their target items and remaining time; the
/// targets the player gets are tallied per event in PlayerPrefs until the server has counted them.
/// The 2015 Halloween event collects candies, the 2015 Christmas event campaign tickets.
/// </summary>
public static class ItemGetCountEventUtil
{
	public const string ITEM_GET_COUNT_EVENT_KEY = "ItemGetCountEvent";
	private const string API_ITEM_GET_COUNT = "/event/itemgetcount";

	private static ItemGetCountEventMasterServerTempModel s_EventMaster = null;
	private static float s_EventMasterTime = 0f;
	private static bool s_Sending = false;

	/// <summary>The events the server announced (null: none).</summary>
	public static void SetEventMaster(ItemGetCountEventMasterServerTempModel master)
	{
		s_EventMaster = master;
		s_EventMasterTime = Time.realtimeSinceStartup;
	}

	public static bool IsHalloween2015Item(ItemList item)
	{
		return item == ItemList.HALLOWEENCANDY;
	}

	public static bool IsHalloween2015EventEnable()
	{
		return IsEventEnable((int)ItemList.HALLOWEENCANDY);
	}

	public static bool IsXmas2015Item(int itemId)
	{
		return itemId == (int)ItemList.XMAS2015CPTICKET;
	}

	public static bool IsXmas2015EventEnable()
	{
		return IsEventEnable((int)ItemList.XMAS2015CPTICKET);
	}

	/// <summary>Tallies count of item for every running event that collects it.</summary>
	public static void AddItemGetCount(ItemList item, int count)
	{
		if (item == ItemList.NONE || count <= 0)
		{
			return;
		}
		List<ItemGetCountEventMasterServerModel> events = RunningEvents();
		if (events.Count == 0)
		{
			return;
		}
		TallyModel data = Load();
		foreach (ItemGetCountEventMasterServerModel ev in events)
		{
			if (ev.targetItems == null || !ev.targetItems.Contains((int)item))
			{
				continue;
			}
			Tally tally = data.tallies.Find(t => t.eid == ev.eventId);
			if (tally == null)
			{
				tally = new Tally();
				tally.eid = ev.eventId;
				data.tallies.Add(tally);
			}
			tally.c += count;
		}
		Save(data);
	}

	/// <summary>
	/// Sends the tallies not counted yet; those the server counted are cleared, and the present box
	/// is looked at when the server put presents in it.
	/// </summary>
	public static void SendItemGetCountDate()
	{
		if (s_Sending || FriendIslandController.In())
		{
			return;
		}
		TallyModel send = new TallyModel();
		foreach (Tally tally in Load().tallies)
		{
			if (tally.c > 0)
			{
				send.tallies.Add(tally);
			}
		}
		if (send.tallies.Count == 0)
		{
			return;
		}
		s_Sending = true;
		Singleton<HTTPRequest2>.I.RequestAPI<ItemGetCountEventRecvModel>(API_ITEM_GET_COUNT, HTTP.MakePostParams2(new string[]
		{
			"data",
			JSONSerializer.Serialize(send)
		}), new APISuccess<ItemGetCountEventRecvModel>(delegate(ItemGetCountEventRecvModel result)
		{
			s_Sending = false;
			OnCounted(result, send);
		}), delegate
		{
			s_Sending = false;
		}, null, false);
	}

	private static void OnCounted(ItemGetCountEventRecvModel result, TallyModel sent)
	{
		if (result == null || result.recevedList == null)
		{
			return;
		}
		TallyModel data = Load();
		bool present = false;
		foreach (ItemGetCountEventRecvModel.RecvDetailModel recv in result.recevedList)
		{
			int eventId;
			if (recv == null || !int.TryParse(recv.eventId, out eventId))
			{
				continue;
			}
			Tally counted = sent.tallies.Find(t => t.eid == eventId);
			Tally tally = data.tallies.Find(t => t.eid == eventId);
			// Only what was sent is taken off; what was got meanwhile stays for the next time.
			if (counted != null && tally != null)
			{
				tally.c = Mathf.Max(0, tally.c - counted.c);
			}
			present |= recv.newPresentCount > 0;
		}
		// Tallies of events the server no longer runs are dropped.
		if (s_EventMaster != null && s_EventMaster.EVENT_LISTPARTS != null)
		{
			data.tallies.RemoveAll(t => !s_EventMaster.EVENT_LISTPARTS.Exists(ev => ev != null && ev.eventId == t.eid));
		}
		Save(data);
		if (present && GameController.sInstance != null)
		{
			GameController.sInstance.CheckPresentBox();
		}
	}

	private static bool IsEventEnable(int itemId)
	{
		foreach (ItemGetCountEventMasterServerModel ev in RunningEvents())
		{
			if (ev.targetItems != null && ev.targetItems.Contains(itemId))
			{
				return true;
			}
		}
		return false;
	}

	private static List<ItemGetCountEventMasterServerModel> RunningEvents()
	{
		List<ItemGetCountEventMasterServerModel> running = new List<ItemGetCountEventMasterServerModel>();
		if (s_EventMaster == null || s_EventMaster.EVENT_LISTPARTS == null)
		{
			return running;
		}
		float elapsed = Time.realtimeSinceStartup - s_EventMasterTime;
		foreach (ItemGetCountEventMasterServerModel ev in s_EventMaster.EVENT_LISTPARTS)
		{
			if (ev != null && ev.remaining - elapsed > 0f)
			{
				running.Add(ev);
			}
		}
		return running;
	}

	private static TallyModel Load()
	{
		string cache = PlayerPrefs.GetString(ITEM_GET_COUNT_EVENT_KEY, string.Empty);
		TallyModel data = string.IsNullOrEmpty(cache) ? null : JSONSerializer.Deserialize<TallyModel>(cache);
		if (data == null)
		{
			data = new TallyModel();
		}
		if (data.tallies == null)
		{
			data.tallies = new List<Tally>();
		}
		return data;
	}

	private static void Save(TallyModel data)
	{
		PlayerPrefs.SetString(ITEM_GET_COUNT_EVENT_KEY, JSONSerializer.Serialize(data));
	}

	/// <summary>eid: the event, c: items got and not yet counted by the server.</summary>
	[Serializable]
	public class Tally
	{
		public int eid;
		public int c;
	}

	[Serializable]
	public class TallyModel
	{
		public List<Tally> tallies = new List<Tally>();
	}
}
