// Stand-in for the game's server: the JSON replies, in the shapes of the client's models (the base
// fields error, maintenance, uhkey and sd, and each model's own).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Reply
	{
		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static JObject Ok()
		{
			return new JObject();
		}

		/// <summary>An error: its code first, then its message.</summary>
		public static JObject Error(ErrorCode code, string message)
		{
			JObject reply = new JObject();
			reply["error"] = new JArray(((int)code).ToString(), message);
			return reply;
		}

		public static int ServerDate()
		{
			return (int)(DateTime.UtcNow - EPOCH).TotalSeconds;
		}

		/// <summary>MyModel: the player's id and rubies.</summary>
		public static JObject My(UserRecord user)
		{
			return new JObject { { "userId", user.userId }, { "gold", user.gold } };
		}

		/// <summary>FriendListInfoModel: an island's summary as friends see it.</summary>
		public static JObject Island(UserRecord user)
		{
			JObject detail = new JObject
			{
				{ "userId", user.userId },
				{ "name", user.islandName },
				{ "likeCount", user.likeCount },
				{ "lv", user.lv },
				{ "shopLv", user.shopLv },
				{ "extendFieldLv", user.extendFieldLv },
				{ "address", string.Empty },
			};
			return new JObject
			{
				{ "friendDetail", detail },
				{ "fireworks", new JObject { { "typeId", 0 }, { "on", false }, { "limit", 0 } } },
			};
		}

		public static JArray Islands(IEnumerable<UserRecord> users)
		{
			JArray list = new JArray();
			foreach (UserRecord user in users)
			{
				list.Add(Island(user));
			}
			return list;
		}

		/// <summary>PresentDetailModel.</summary>
		public static JObject Present(UserRecord.Present present)
		{
			return new JObject
			{
				{ "id", present.id },
				{ "text", present.text },
				{ "type", present.type },
				{ "nm", present.nm },
				{ "count", present.count.ToString() },
				{ "createdAt", present.createdAt.ToString("yyyy-MM-dd HH:mm:ss") },
			};
		}
	}
}
