// Stand-in for the game's server: the save data the game backs up (common, island_1, island_2),
// given back to restore it (to the same player, after logging into the account).
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class SaveApi
	{
		private static readonly string[] KEYS = { "common", "island_1", "island_2" };

		public static void Register(GameHttpServer server)
		{
			server.Map("/save/backup", Backup);
			server.Map("/save/loadpartial", LoadPartial);
			server.Map("/save/load", Load);
		}

		private static JObject Backup(ApiRequest request)
		{
			if (string.IsNullOrEmpty(request.Get("common")))
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "No common data.");
			}
			Dictionary<string, string> backup = new Dictionary<string, string>();
			foreach (string key in KEYS)
			{
				backup[key] = request.Get(key);
			}
			request.User.backup = backup;
			return Reply.Ok();
		}

		/// <summary>IslandPartialModel's texts of the player's backup (empty when there is none).</summary>
		public static JObject Partial(UserRecord owner)
		{
			JObject reply = new JObject();
			foreach (string key in KEYS)
			{
				string text = null;
				if (owner.backup != null)
				{
					owner.backup.TryGetValue(key, out text);
				}
				reply[key] = text ?? string.Empty;
			}
			return reply;
		}

		private static bool IsOwn(ApiRequest request)
		{
			int userId;
			return request.TryGetInt("userId", out userId) && userId == request.User.userId;
		}

		private static JObject LoadPartial(ApiRequest request)
		{
			if (!IsOwn(request))
			{
				return Reply.Error(ErrorCode.ERR_NOT_ALLOWED, "Only the player's own data is given back.");
			}
			if (request.User.backup == null)
			{
				return Reply.Error(ErrorCode.ERR_SAVE_DATA_NOT_FOUND, "No data was backed up.");
			}
			return Partial(request.User);
		}

		// The backup as one text (FriendIslandGetIslandModel.saveData).
		private static JObject Load(ApiRequest request)
		{
			if (!IsOwn(request))
			{
				return Reply.Error(ErrorCode.ERR_NOT_ALLOWED, "Only the player's own data is given back.");
			}
			if (request.User.backup == null)
			{
				return Reply.Error(ErrorCode.ERR_SAVE_DATA_NOT_FOUND, "No data was backed up.");
			}
			return new JObject { { "saveData", JsonConvert.SerializeObject(request.User.backup) } };
		}
	}
}
