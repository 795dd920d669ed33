// Stand-in for the game's server: friends (players who follow each other), invite codes, the
// islands' summaries and visits to another player's island (its backed-up save data).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class FriendApi
	{
		public static void Register(GameHttpServer server)
		{
			server.Map("/friend/forcefollow", r => ForceFollow(server, r));
			server.Map("/friend/invite", r => Invite(server, r));
			server.Map("/friend/inviteinfo", r => InviteInfo(server, r));
			server.Map("/friend/quickpermit", r => QuickPermit(server, r));
			server.Map("/friend/list", r => List(server, r));
			server.Map("/friend/island", r => IslandOf(server, r));
			server.Map("/friend/myisland", r => new JObject { { "myIsland", Reply.Island(r.User) } });
			server.Map("/friend/changename", ChangeName);
			server.Map("/friend/setislanddeco", SetIslandDeco);
			server.Map("/friend/getislandpartial", r => IslandPartial(server, r));
		}

		private static bool AreFriends(UserRecord a, UserRecord b)
		{
			return a.following.Contains(b.userId) && b.following.Contains(a.userId);
		}

		private static void MakeFriends(UserRecord a, UserRecord b)
		{
			a.following.Add(b.userId);
			b.following.Add(a.userId);
		}

		// The player userId follows the asking player (a debug step).
		private static JObject ForceFollow(GameHttpServer server, ApiRequest request)
		{
			int userId;
			UserRecord follower = request.TryGetInt("userId", out userId) ? server.State.FindById(userId) : null;
			if (follower == null)
			{
				return Reply.Error(ErrorCode.ERR_FRIEND_NOT_FOUND, "No such player.");
			}
			if (follower == request.User)
			{
				return Reply.Error(ErrorCode.ERR_FRIEND_SELF, "A player cannot follow themselves.");
			}
			follower.following.Add(request.User.userId);
			return new JObject { { "alreadyFriend", AreFriends(follower, request.User) } };
		}

		// The inviting player's code: both become friends, and both get the invite reward.
		private static JObject Invite(GameHttpServer server, ApiRequest request)
		{
			UserRecord user = request.User;
			UserRecord inviter = server.State.FindByInviteCode(request.Get("inviteCode").Trim());
			if (inviter == null)
			{
				return Reply.Error(ErrorCode.ERR_INVITE_CODE_NOT_FOUND, "No such invite code.");
			}
			if (inviter == user)
			{
				return Reply.Error(ErrorCode.ERR_INVITE_SELF, "This is the player's own code.");
			}
			if (user.invitedBy != 0)
			{
				return Reply.Error(ErrorCode.ERR_INVITE_ALREADY_DONE, "An invite code was entered before.");
			}
			if (inviter.inviteCount >= server.Data.maxInviteCount)
			{
				return Reply.Error(ErrorCode.ERR_INVITE_LIMIT, "The code has been used up.");
			}
			user.invitedBy = inviter.userId;
			inviter.inviteCount++;
			MakeFriends(user, inviter);
			if (server.Data.inviteRewardGold > 0)
			{
				server.State.AddPresent(user, "invite", "ruby", null, server.Data.inviteRewardGold);
				server.State.AddPresent(inviter, "invite", "ruby", null, server.Data.inviteRewardGold);
			}
			return new JObject { { "FriendUserId", inviter.userId } };
		}

		private static JObject InviteInfo(GameHttpServer server, ApiRequest request)
		{
			UserRecord user = request.User;
			return new JObject
			{
				{ "inviteCode", user.inviteCode },
				{ "inviteCount", user.inviteCount },
				{ "maxInviteCount", server.Data.maxInviteCount },
				{ "alreadyInvite", user.invitedBy != 0 },
			};
		}

		// The player whose invitation link opened the app becomes a friend at once.
		private static JObject QuickPermit(GameHttpServer server, ApiRequest request)
		{
			int userId;
			UserRecord partner = request.TryGetInt("friendUserId", out userId) ? server.State.FindById(userId) : null;
			if (partner == null)
			{
				return Reply.Error(ErrorCode.ERR_FRIEND_NOT_FOUND, "No such player.");
			}
			if (partner == request.User)
			{
				return Reply.Error(ErrorCode.ERR_FRIEND_SELF, "A player cannot befriend themselves.");
			}
			MakeFriends(request.User, partner);
			return Reply.Ok();
		}

		// The players the asking one follows or is followed by, and the player's own island.
		private static JObject List(GameHttpServer server, ApiRequest request)
		{
			UserRecord user = request.User;
			List<UserRecord> friends = new List<UserRecord>();
			foreach (UserRecord other in server.State.Users)
			{
				if (other != user && (user.following.Contains(other.userId) || other.following.Contains(user.userId)))
				{
					friends.Add(other);
				}
			}
			return new JObject { { "friends", Reply.Islands(friends) }, { "myIsland", Reply.Island(user) } };
		}

		private static JObject IslandOf(GameHttpServer server, ApiRequest request)
		{
			int userId;
			UserRecord other = request.TryGetInt("userId", out userId) ? server.State.FindById(userId) : null;
			if (other == null)
			{
				return Reply.Error(ErrorCode.ERR_FRIEND_NOT_FOUND, "No such player.");
			}
			return new JObject { { "friendIsland", Reply.Island(other) } };
		}

		private static JObject ChangeName(ApiRequest request)
		{
			string name = request.Get("name").Trim();
			if (name.Length == 0)
			{
				return Reply.Error(ErrorCode.ERR_INVALID_PARAMETER, "No island name.");
			}
			request.User.islandName = name;
			return new JObject { { "myIsland", Reply.Island(request.User) } };
		}

		private static JObject SetIslandDeco(ApiRequest request)
		{
			int position = request.GetInt("position");
			request.User.islandDeco[position] = request.Get("decoId");
			return new JObject { { "my", Reply.My(request.User) }, { "myIsland", Reply.Island(request.User) } };
		}

		// Another player's island to visit: its backed-up save data, and whether the visitor
		// follows it.
		private static JObject IslandPartial(GameHttpServer server, ApiRequest request)
		{
			int userId;
			UserRecord owner = request.TryGetInt("friendUserId", out userId) ? server.State.FindById(userId) : null;
			if (owner == null)
			{
				return Reply.Error(ErrorCode.ERR_FRIEND_NOT_FOUND, "No such player.");
			}
			JObject reply = SaveApi.Partial(owner);
			reply["alreadyLike"] = false;
			reply["alreadyFriend"] = request.User.following.Contains(owner.userId);
			reply["isCatfood"] = false;
			reply["isButterfly"] = false;
			reply["isFunassyi"] = false;
			return reply;
		}
	}
}
