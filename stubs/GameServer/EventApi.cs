// Stand-in for the game's server: the game parameters and released functions (from the server's
// data), the fish dictionary event's records, the item getting events' tallies, and the list of
// downloadable resources.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class EventApi
	{
		public static void Register(GameHttpServer server)
		{
			server.Map("/server/parameter", r => Parameters(server));
			server.Map("/function/note", r => FunctionNote(server));
			server.Map("/event/fishdictionary", r => FishDictionary(server, r));
			server.Map("/event/itemgetcount", r => ItemGetCount(server, r));
			server.Map("/resource/versiondic", r => new JObject { { "resources", JArray.FromObject(server.Data.resources) } });
		}

		private static JObject Parameters(GameHttpServer server)
		{
			JObject reply = (JObject)server.Data.parameters.DeepClone();
			JArray events = new JArray();
			foreach (ServerData.ItemGetCountEvent ev in server.Data.itemGetCountEvents)
			{
				events.Add(new JObject { { "eventId", ev.eventId }, { "targetItems", new JArray(ev.targetItems) }, { "remaining", ev.remaining } });
			}
			reply["ITEM_GET_COUNT_EVENT_LIST"] = events;
			return reply;
		}

		private static JObject FunctionNote(GameHttpServer server)
		{
			JArray elements = new JArray();
			foreach (string function in server.Data.functions)
			{
				elements.Add(new JObject { { "functionKey", function }, { "isEnable", true } });
			}
			return new JObject { { "elements", elements } };
		}

		// The running fish dictionary event (fishDictionaryEvent, none when empty) with the player's
		// records of it; records sent under its name replace the kept ones.
		private static JObject FishDictionary(GameHttpServer server, ApiRequest request)
		{
			string current = server.Data.fishDictionaryEvent ?? string.Empty;
			JArray record;
			try
			{
				record = JArray.Parse(request.Get("data", "[]"));
			}
			catch (Newtonsoft.Json.JsonException)
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "The records cannot be read.");
			}
			string kept;
			if (current.Length > 0 && request.Get("eventName") == current)
			{
				request.User.fishDictionary[current] = record.ToString(Newtonsoft.Json.Formatting.None);
			}
			else
			{
				record = request.User.fishDictionary.TryGetValue(current, out kept) ? JArray.Parse(kept) : new JArray();
			}
			return new JObject { { "EventName", current }, { "record", record } };
		}

		// Adds the tallies sent ({ "tallies": [ { "eid", "c" } ] }); an event whose goal the player
		// reaches puts its reward into the present box once.
		private static JObject ItemGetCount(GameHttpServer server, ApiRequest request)
		{
			UserRecord user = request.User;
			JObject sent;
			try
			{
				sent = JObject.Parse(request.Get("data", "{}"));
			}
			catch (Newtonsoft.Json.JsonException)
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "The tallies cannot be read.");
			}
			JArray received = new JArray();
			JArray tallies = sent["tallies"] as JArray ?? new JArray();
			foreach (JToken tally in tallies)
			{
				int eventId = (int?)tally["eid"] ?? 0;
				int count = (int?)tally["c"] ?? 0;
				ServerData.ItemGetCountEvent ev = server.Data.itemGetCountEvents.Find(e => e.eventId == eventId);
				if (ev == null || count <= 0)
				{
					continue;
				}
				int total;
				user.itemGetCounts.TryGetValue(eventId, out total);
				total += count;
				user.itemGetCounts[eventId] = total;
				int presents = 0;
				bool achieved = ev.goal > 0 && total >= ev.goal;
				if (achieved && user.itemGetCountRewarded.Add(eventId) && !string.IsNullOrEmpty(ev.rewardName) && ev.rewardCount > 0)
				{
					server.State.AddPresent(user, "event " + eventId, ev.rewardName == "ruby" ? "ruby" : "item", ev.rewardName == "ruby" ? null : ev.rewardName, ev.rewardCount);
					presents = 1;
				}
				received.Add(new JObject { { "eventId", eventId.ToString() }, { "newPresentCount", presents }, { "hasAchieved", achieved } });
			}
			return new JObject { { "recevedList", received } };
		}
	}
}
