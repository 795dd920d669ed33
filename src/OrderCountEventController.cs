/*
 * Keeps a local tally of ordered items that match server-defined order-count events, stored as
 * JSON in PlayerPrefs under ORDER_COUNT_EVENT_KEY. AddOrderItemCount filters orders against
 * EventController.ORDER_COUNT_EVENT_LIST, and AddCount adds to the saved entry for that event id.
 * getSendCountData returns the positive entries and records each amount in m_SentCounts.
 * ResetCount takes the server reply, subtracts those recorded amounts so orders made in between
 * survive, and drops entries whose event is no longer listed. getSendCountData has to run before
 * ResetCount; otherwise a confirmed entry is zeroed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Nyanko;

public class OrderCountEventController
{
	public const string ORDER_COUNT_EVENT_KEY		= "OrderCountEvent";

	private static OrderCountEventController m_Instance			= null;
	private OrderCountEventModel m_SaveData						= new OrderCountEventModel();
	/// <summary>
	/// This maps an event id to the amount last handed out by getSendCountData; ResetCount consumes
	/// the entry.
	/// </summary>
	private Dictionary<int, int> m_SentCounts					= new Dictionary<int, int>();

	private OrderCountEventController(){}

	public static OrderCountEventController I{
		get{ return GetInstance(); }
	}
	
	private static OrderCountEventController GetInstance(){
		if(m_Instance == null){
			m_Instance = new OrderCountEventController();
		}
		return m_Instance;
	}

	/// <summary>
	/// イベント対象のアイテムを集計する
	/// </summary>
	/// <param name="orderItem"></param>
	/// <param name="count"></param>
	public void AddOrderItemCount(ItemList orderItem, int count){
		// A NONE item or a non-positive count adds nothing.
		if (orderItem == ItemList.NONE || count <= 0) {
			return;
		}

		if (EventController.ORDER_COUNT_EVENT_LIST == null || EventController.ORDER_COUNT_EVENT_LIST.Count == 0) {
			return;
		}

		foreach (OrderCountEventServerModel oderevent in EventController.ORDER_COUNT_EVENT_LIST) {
			// Events without an item list, or with no remaining value above zero, are skipped.
			if (oderevent.orderItemIdList == null || oderevent.remaining <= 0) {
				continue;
			}
			
			foreach (int itemId in oderevent.orderItemIdList) {
				// The break means an id listed twice in one event counts once, but a single order
				// can still add to several events.
				if (itemId == (int) orderItem) {
					AddCount(oderevent.id, count);
					break;
				}
			}
		}
	}

	/// <summary>
	/// 対象イベントのアイテム数を増やす
	/// </summary>
	/// <param name="eventId"></param>
	/// <param name="count"></param>
	private void AddCount(int eventId, int count){
		// Each call reloads, updates and rewrites the whole saved document.
		string cache = PlayerPrefs.GetString(ORDER_COUNT_EVENT_KEY);
		OrderCountEventModel data = new OrderCountEventModel();
		bool add = false;

		// An empty cache starts a fresh model with an empty list.
		if(!cache.Equals(string.Empty)){
			data = JSONSerializer.Deserialize<OrderCountEventModel>(cache);			
			foreach(OrderCountEventModel.OrderCountEvent orderevent in data.OrderCountEventList){
				if(orderevent.eid == eventId){
					orderevent.c += count;
					add = true;
					break;
				}
			}
		}

		// The first count for an event creates its entry.
		if(!add){
			OrderCountEventModel.OrderCountEvent data_orderevent = new OrderCountEventModel.OrderCountEvent();
			data_orderevent.eid = eventId;
			data_orderevent.c = count;					
			data.OrderCountEventList.Add(data_orderevent);
		}

		string saveData = JSONSerializer.Serialize(data);
		PlayerPrefs.SetString(ORDER_COUNT_EVENT_KEY, saveData);
	}

	/// <summary>
	/// サーバーに投げた分をリセットする
	/// </summary>
	public void ResetCount(OrderCountEventRecvModel result){
		string cache = PlayerPrefs.GetString(ORDER_COUNT_EVENT_KEY);
		// Without a confirmed list or saved data there is nothing to subtract.
		if(result.countedEventList == null || cache.Equals(string.Empty)){
			return;
		}

		OrderCountEventModel data = new OrderCountEventModel();
		data = JSONSerializer.Deserialize<OrderCountEventModel>(cache);

		foreach(OrderCountEventRecvModel.CountedEventRecvModel recv in result.countedEventList){
			// int.Parse throws if the eid string is not numeric.
			int eventId = int.Parse(recv.eid);

			foreach(OrderCountEventModel.OrderCountEvent orderevent in data.OrderCountEventList){
				if(orderevent.eid == eventId){
					// Confirmed entries lose the amount that was sent, not removed; entries are only
					// dropped when their event leaves the server list.
					int sent;
					if(m_SentCounts.TryGetValue(eventId, out sent)){
						// For example, if 5 were sent and 2 more orders came in, the stored 7
						// becomes 2; Math.Max keeps the value from going below 0.
						orderevent.c = Math.Max(0, orderevent.c - sent);
						m_SentCounts.Remove(eventId);
					}else{
						// With no recorded send for this id, the entry is cleared entirely.
						orderevent.c = 0;
					}
					break;
				}
			}
		}
		
		// The filter keeps only entries whose event id is still on the server list.
		string saveData = JSONSerializer.Serialize(CheckEventModelData(data));
		PlayerPrefs.SetString(ORDER_COUNT_EVENT_KEY, saveData);
	}

	/// <summary>
	/// サーバーに送る用のデータを作る
	/// </summary>
	/// <returns></returns>
	public OrderCountEventModel getSendCountData(){
		string cache = PlayerPrefs.GetString(ORDER_COUNT_EVENT_KEY);
		OrderCountEventModel data = new OrderCountEventModel();

		if(cache.Equals(string.Empty)){
			return data;
		}

		// 集計分を取得
		OrderCountEventModel cacheModel = new OrderCountEventModel();
		cacheModel = JSONSerializer.Deserialize<OrderCountEventModel>(cache);			
		foreach(OrderCountEventModel.OrderCountEvent orderevent in cacheModel.OrderCountEventList){
			// Entries at zero are left out of the send data and get no snapshot.
			if(orderevent.c > 0){
				// A later call overwrites the snapshot for the same id, so ResetCount subtracts
				// the latest amount that was sent.
				m_SentCounts[orderevent.eid] = orderevent.c;
				data.OrderCountEventList.Add(orderevent);
			}
		}

		return data;
	}

	/// <summary>
	/// チェック＆修正
	/// </summary>
	/// <param name="data"></param>
	private OrderCountEventModel CheckEventModelData(OrderCountEventModel data){
		OrderCountEventModel result = new OrderCountEventModel();
		// Without a server list, the data is kept unfiltered.
		if(data.OrderCountEventList == null || EventController.ORDER_COUNT_EVENT_LIST == null || EventController.ORDER_COUNT_EVENT_LIST.Count == 0){
			return data;
		}

		foreach(OrderCountEventModel.OrderCountEvent orderevent in data.OrderCountEventList){
			foreach(OrderCountEventServerModel server in EventController.ORDER_COUNT_EVENT_LIST){
				if(orderevent.eid == server.id){
					result.OrderCountEventList.Add(orderevent);
					break;
				}
			}
		}

		return result;
	}
}
