// Stand-in for the game's server: the account (made per device, or an advanced account with mail
// and password that another device can log into), the player's age and settings, the standing
// friends see, push registration and the play logs.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class AccountApi
	{
		public static void Register(GameHttpServer server)
		{
			server.Map("/user/create", r => Create(server, r), false);
			server.Map("/user/my", r => new JObject { { "my", Reply.My(r.User) } });
			server.Map("/user/myext", r => new JObject { { "my", Reply.My(r.User) }, { "myIsland", Reply.Island(r.User) } });
			server.Map("/user/param", SetParam);
			server.Map("/user/age", r => Age(server, r));
			server.Map("/user/age/update", r => UpdateAge(server, r));
			server.Map("/user/setting", Setting);
			server.Map("/user/setting/checkpassword", r => new JObject { { "status", r.Get("password") == r.User.safetyPassword ? "ok" : "ng" } });
			server.Map("/register/advancedstatus", AdvancedStatus);
			server.Map("/register/createnyankoaccount", r => CreateAccount(server, r));
			server.Map("/register/authnyanko", r => Auth(server, r));
			server.Map("/pushnotification/device/post", Device);
			server.Map("/log/send", r => Log(server, r, "log " + r.Get("data")), false);
			server.Map("/log/action", r => Log(server, r, "action " + ActionText(r)), false);
			server.Map("/save/errorbackuplog", r => Log(server, r, "errorbackup " + r.Get("msg") + " " + r.Get("data")), false);
		}

		// A device that has an account gets its session again; a new one gets a new account.
		private static JObject Create(GameHttpServer server, ApiRequest request)
		{
			string uniqueId = request.Get("uniqueId");
			if (string.IsNullOrEmpty(uniqueId))
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "No device id.");
			}
			UserRecord user = server.State.FindByUniqueId(uniqueId) ?? server.State.CreateUser(uniqueId);
			return new JObject
			{
				{ "result", "ok" },
				{ "userId", user.userId },
				{ "isRecommendedAdvancedUser", user.account == null },
				{ "uhkey", user.token },
			};
		}

		private static JObject SetParam(ApiRequest request)
		{
			UserRecord user = request.User;
			user.lv = request.GetInt("lv", user.lv);
			user.shopLv = request.GetInt("shopLv", user.shopLv);
			user.extendFieldLv = request.GetInt("extendFieldLv", user.extendFieldLv);
			return Reply.Ok();
		}

		private static JObject Age(GameHttpServer server, ApiRequest request)
		{
			UserRecord user = request.User;
			JObject reply = AgeModel(server, user);
			reply["noPayment"] = false;
			reply["thisMonthYen"] = user.thisMonthYen;
			reply["unlockLimit"] = false;
			reply["unlockLimitYen"] = server.Data.unlockLimitYen;
			return reply;
		}

		private static JObject UpdateAge(GameHttpServer server, ApiRequest request)
		{
			int year;
			int month;
			if (!request.TryGetInt("year", out year) || !request.TryGetInt("month", out month) || month < 1 || month > 12
				|| year < 1900 || new DateTime(year, month, 1) > DateTime.Now)
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "No such birth month.");
			}
			request.User.birthYear = year;
			request.User.birthMonth = month;
			return AgeModel(server, request.User);
		}

		// userAge and ageLimit: the bracket of the player's age, "notset" without a birth month.
		private static JObject AgeModel(GameHttpServer server, UserRecord user)
		{
			JObject userAge = new JObject { { "agreement", user.birthYear != 0 ? 1 : 0 } };
			JObject ageLimit = new JObject { { "name", "notset" }, { "fromAge", 0 }, { "toAge", 0 }, { "community", false }, { "charge", false }, { "chargeLimit", 0 } };
			if (user.birthYear != 0)
			{
				DateTime now = DateTime.Now;
				int age = now.Year - user.birthYear - ((now.Month < user.birthMonth) ? 1 : 0);
				userAge["birthday"] = new JObject
				{
					{ "date", new DateTime(user.birthYear, user.birthMonth, 1).ToString("yyyy-MM-dd HH:mm:ss") },
					{ "timezone_type", 3 },
					{ "timezone", TimeZoneInfo.Local.Id },
				};
				foreach (ServerData.AgeLimit limit in server.Data.ageLimits)
				{
					if (limit.fromAge <= age && age <= limit.toAge)
					{
						ageLimit = JObject.FromObject(limit);
						break;
					}
				}
			}
			return new JObject { { "userAge", userAge }, { "ageLimit", ageLimit } };
		}

		private static JObject Setting(ApiRequest request)
		{
			return new JObject
			{
				{ "setting", new JObject { { "stopper", request.User.stopper }, { "safety", request.User.safety } } },
				{ "password", false },
				{ "result", "ok" },
			};
		}

		private static JObject AdvancedStatus(ApiRequest request)
		{
			UserRecord user = request.User;
			JObject reply = new JObject
			{
				{ "guestUser", new JObject
					{
						{ "id", user.userId }, { "guestId", user.userId }, { "guestToken", string.Empty }, { "userId", user.userId },
						{ "userType", user.account != null ? 1 : 0 },
						{ "createdAt", user.createdAt.ToString("yyyy-MM-dd HH:mm:ss") }, { "updatedAt", user.createdAt.ToString("yyyy-MM-dd HH:mm:ss") },
					}
				},
				{ "isNotOpen", false },
				{ "result", "ok" },
			};
			if (user.account != null)
			{
				reply["account"] = new JObject
				{
					{ "id", user.account.id }, { "email", user.account.email }, { "userId", user.userId }, { "guestId", user.userId },
					{ "createdAt", user.account.createdAt.ToString("yyyy-MM-dd HH:mm:ss") }, { "secretQuestionType", user.account.secretQuestionType },
				};
			}
			return reply;
		}

		private static JObject CreateAccount(GameHttpServer server, ApiRequest request)
		{
			string email = request.Get("email").Trim();
			string password = request.Get("password");
			if (email.Length == 0 || !email.Contains("@") || password.Length == 0)
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "A mail address and a password are needed.");
			}
			if (password != request.Get("confirmPassword"))
			{
				return Reply.Error(ErrorCode.ERR_ACCOUNT_PASSWORD_MISMATCH, "The passwords differ.");
			}
			UserRecord owner = server.State.FindByEmail(email);
			if (owner != null && owner != request.User)
			{
				return Reply.Error(ErrorCode.ERR_ACCOUNT_EXISTS, "The mail address is in use.");
			}
			UserRecord.Account account = new UserRecord.Account();
			account.id = (request.User.account != null) ? request.User.account.id : server.State.NewAccountId();
			account.email = email;
			account.password = password;
			account.secretQuestionType = request.GetInt("secretQuestionType");
			account.secretQuestionAnswer = request.Get("secretQuestionAnswer");
			account.createdAt = DateTime.Now;
			request.User.account = account;
			return new JObject { { "result", "ok" }, { "userId", request.User.userId }, { "isRecommendedAdvancedUser", false } };
		}

		// The device takes over the account: its session becomes the account's.
		private static JObject Auth(GameHttpServer server, ApiRequest request)
		{
			UserRecord owner = server.State.FindByEmail(request.Get("email").Trim());
			if (owner == null || owner.account.password != request.Get("password"))
			{
				return Reply.Error(ErrorCode.ERR_ACCOUNT_AUTH, "The mail address or the password is wrong.");
			}
			string uniqueId = request.Get("uniqueId");
			if (!string.IsNullOrEmpty(uniqueId))
			{
				UserRecord other = server.State.FindByUniqueId(uniqueId);
				if (other != null && other != owner)
				{
					other.uniqueId = null;
				}
				owner.uniqueId = uniqueId;
			}
			return new JObject { { "result", "ok" }, { "userId", owner.userId }, { "isRecommendedAdvancedUser", false }, { "uhkey", owner.token } };
		}

		private static JObject Device(ApiRequest request)
		{
			request.User.deviceToken = request.Get("deviceToken");
			request.User.useNotify = request.Get("useNotify") == "1";
			return Reply.Ok();
		}

		private static JObject Log(GameHttpServer server, ApiRequest request, string text)
		{
			server.Log(request.User, text);
			return Reply.Ok();
		}

		private static string ActionText(ApiRequest request)
		{
			JObject values = new JObject();
			foreach (var pair in request.Params)
			{
				values[pair.Key] = pair.Value;
			}
			return values.ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
