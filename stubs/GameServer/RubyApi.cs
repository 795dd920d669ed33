// Stand-in for the game's server: the rubies it holds for the player and what gives or takes
// them: spending, the ruby shop (whose purchases answer unpaid: no payment reaches the stand-in),
// the present box, achievement rewards, the login bonus, star rocks and the explorer's lottery.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class RubyApi
	{
		// What rubies may be spent on (the client's UseRubyType).
		private static readonly HashSet<string> USE_TYPES = new HashSet<string>
		{
			"buy_money", "buy_animal", "buy_fishingrod", "shortage_tools", "skiptime_crops",
			"skiptime_fishingrod", "skiptime_visitor", "skiptime_explorer", "skiptime_facility",
			"add_facility_count",
		};

		public static void Register(GameHttpServer server)
		{
			server.Map("/ruby/check", Check);
			server.Map("/ruby/add", r => Add(server, r));
			server.Map("/purchase/itemlist", r => ItemList(server));
			server.Map("/purchase/receipt", Receipt);
			server.Map("/present/list", PresentList);
			server.Map("/achievement/deposit", r => Deposit(server, r));
			server.Map("/loginbonus/start", r => LoginBonus(server, r));
			server.Map("/rockstar/param", r => new JObject { { "maxStarNum", server.Data.rockstar.maxStarNum }, { "interval", server.Data.rockstar.interval } });
			server.Map("/rockstar/getitem", r => RockstarItem(server, r));
			server.Map("/explorer/rubylottery", r => Lottery(server, r));
		}

		private static JObject Check(ApiRequest request)
		{
			UserRecord user = request.User;
			int count;
			if (!USE_TYPES.Contains(request.Get("type")))
			{
				return Reply.Error(ErrorCode.ERR_RUBY_TYPE, "Rubies are not spent on " + request.Get("type") + ".");
			}
			if (!request.TryGetInt("count", out count) || count < 0)
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "No ruby count.");
			}
			if (user.gold < count)
			{
				JObject shortage = Reply.Error(ErrorCode.ERR_RUBY_SHORTAGE, "Not enough rubies.");
				shortage["my"] = Reply.My(user);
				return shortage;
			}
			user.gold -= count;
			return new JObject { { "my", Reply.My(user) }, { "useRubyCount", count } };
		}

		// A debug grant, only when the server runs with --debug.
		private static JObject Add(GameHttpServer server, ApiRequest request)
		{
			int count;
			if (!server.DebugMode)
			{
				return Reply.Error(ErrorCode.ERR_NOT_ALLOWED, "Rubies are not given away.");
			}
			if (!request.TryGetInt("count", out count) || count <= 0)
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "No ruby count.");
			}
			request.User.gold += count;
			return new JObject { { "my", Reply.My(request.User) } };
		}

		private static JObject ItemList(GameHttpServer server)
		{
			return new JObject { { "goldItems", JArray.FromObject(server.Data.goldItems) } };
		}

		// The store's report of a purchase: nothing has been paid, so no rubies are given.
		private static JObject Receipt(ApiRequest request)
		{
			JObject reply = new JObject { { "result", "unpaid" }, { "my", Reply.My(request.User) } };
			return reply;
		}

		private static JObject PresentList(ApiRequest request)
		{
			JArray list = new JArray();
			foreach (UserRecord.Present present in request.User.presents)
			{
				list.Add(Reply.Present(present));
			}
			return new JObject { { "pageNum", 1 }, { "hasNext", false }, { "list", list }, { "my", Reply.My(request.User) } };
		}

		private static JObject Deposit(GameHttpServer server, ApiRequest request)
		{
			int achievementId;
			if (!request.TryGetInt("achievementId", out achievementId) || achievementId < 0)
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "No achievement.");
			}
			if (!request.User.depositedAchievements.Add(achievementId))
			{
				JObject already = Reply.Error(ErrorCode.ERR_ACHIEVEMENT_ALREADY_DEPOSITED, "The reward was given before.");
				already["alreadyDeposit"] = true;
				already["isDeposit"] = false;
				already["addRubyNum"] = 0;
				return already;
			}
			int gold = server.Data.achievementRewardGold;
			if (gold > 0)
			{
				server.State.AddPresent(request.User, "achievement " + achievementId, "ruby", null, gold);
			}
			return new JObject { { "addRubyNum", gold }, { "isDeposit", true }, { "alreadyDeposit", false } };
		}

		// One bonus a day, the next of the cycle; debug "1" gives one again the same day.
		private static JObject LoginBonus(GameHttpServer server, ApiRequest request)
		{
			UserRecord user = request.User;
			List<ServerData.BonusItem> cycle = server.Data.loginBonus;
			JArray itemList = new JArray();
			foreach (ServerData.BonusItem item in cycle)
			{
				itemList.Add(new JObject { { "id", item.id }, { "count", item.count } });
			}
			JObject reply = new JObject { { "itemList", itemList }, { "latestNewsId", server.Data.latestNewsId }, { "isAdd", false } };
			bool due = user.lastLoginBonus.Date < DateTime.Now.Date || request.Get("debug") == "1";
			if (cycle.Count > 0 && due)
			{
				user.loginBonusMark = user.loginBonusMark % cycle.Count + 1;
				user.lastLoginBonus = DateTime.Now;
				ServerData.BonusItem item = cycle[user.loginBonusMark - 1];
				bool ruby = item.name == "ruby";
				server.State.AddPresent(user, "login bonus " + user.loginBonusMark, ruby ? "ruby" : "item", ruby ? null : item.name, item.count);
				reply["isAdd"] = true;
				reply["addItem"] = new JObject { { "id", item.id }, { "count", item.count } };
			}
			reply["mark"] = user.loginBonusMark;
			reply["my"] = Reply.My(user);
			return reply;
		}

		// Draws what a star rock held by the table's weights; rubies are kept here.
		private static JObject RockstarItem(GameHttpServer server, ApiRequest request)
		{
			List<ServerData.RockstarItem> items = server.Data.rockstar.items;
			int total = 0;
			foreach (ServerData.RockstarItem item in items)
			{
				total += Math.Max(0, item.weight);
			}
			if (total <= 0)
			{
				return new JObject { { "type", 0 }, { "count", 0 } };
			}
			int pick = server.State.Random.Next(total);
			foreach (ServerData.RockstarItem item in items)
			{
				pick -= Math.Max(0, item.weight);
				if (pick < 0)
				{
					if (item.type == 1)
					{
						request.User.gold += item.count;
					}
					return new JObject { { "type", item.type }, { "count", item.count } };
				}
			}
			return new JObject { { "type", 0 }, { "count", 0 } };
		}

		private static JObject Lottery(GameHttpServer server, ApiRequest request)
		{
			ServerData.Lottery lottery = server.Data.explorerRubyLottery;
			bool win = lottery.count > 0 && server.State.Random.NextDouble() < lottery.rate;
			if (win)
			{
				request.User.gold += lottery.count;
			}
			return new JObject { { "IS_WIN", win }, { "RUBY_COUNT", win ? lottery.count : 0 } };
		}
	}
}
