// Stand-in for the game's server: its players in memory, found by id, session token, device and
// invite code. Callers hold Lock while they read or change it.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class ServerState
	{
		private const int FIRST_USER_ID = 1000;

		public readonly object Lock = new object();
		public readonly List<string> Logs = new List<string>();

		private readonly Dictionary<int, UserRecord> m_Users = new Dictionary<int, UserRecord>();
		private readonly Random m_Random = new Random();
		private int m_NextUserId = FIRST_USER_ID;
		private int m_NextPresentId = 1;
		private int m_NextAccountId = 1;

		public Random Random
		{
			get { return m_Random; }
		}

		public UserRecord CreateUser(string uniqueId)
		{
			UserRecord user = new UserRecord();
			user.userId = m_NextUserId++;
			user.token = NewToken();
			user.uniqueId = uniqueId;
			user.createdAt = DateTime.Now;
			user.inviteCode = NewInviteCode();
			m_Users.Add(user.userId, user);
			return user;
		}

		public UserRecord FindById(int userId)
		{
			UserRecord user;
			return m_Users.TryGetValue(userId, out user) ? user : null;
		}

		public UserRecord FindByToken(string token)
		{
			if (string.IsNullOrEmpty(token))
			{
				return null;
			}
			foreach (UserRecord user in m_Users.Values)
			{
				if (user.token == token)
				{
					return user;
				}
			}
			return null;
		}

		public UserRecord FindByUniqueId(string uniqueId)
		{
			foreach (UserRecord user in m_Users.Values)
			{
				if (!string.IsNullOrEmpty(uniqueId) && user.uniqueId == uniqueId)
				{
					return user;
				}
			}
			return null;
		}

		public UserRecord FindByInviteCode(string code)
		{
			foreach (UserRecord user in m_Users.Values)
			{
				if (string.Equals(user.inviteCode, code, StringComparison.OrdinalIgnoreCase))
				{
					return user;
				}
			}
			return null;
		}

		public UserRecord FindByEmail(string email)
		{
			foreach (UserRecord user in m_Users.Values)
			{
				if (user.account != null && string.Equals(user.account.email, email, StringComparison.OrdinalIgnoreCase))
				{
					return user;
				}
			}
			return null;
		}

		public IEnumerable<UserRecord> Users
		{
			get { return m_Users.Values; }
		}

		public void AddPresent(UserRecord user, string text, string type, string name, int count)
		{
			UserRecord.Present present = new UserRecord.Present();
			present.id = m_NextPresentId++;
			present.text = text;
			present.type = type;
			present.nm = name;
			present.count = count;
			present.createdAt = DateTime.Now;
			user.presents.Add(present);
		}

		public int NewAccountId()
		{
			return m_NextAccountId++;
		}

		private string NewToken()
		{
			return Guid.NewGuid().ToString("N");
		}

		// Eight letters and digits, without those easily mistaken for each other.
		private string NewInviteCode()
		{
			const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			while (true)
			{
				char[] code = new char[8];
				for (int i = 0; i < code.Length; i++)
				{
					code[i] = letters[m_Random.Next(letters.Length)];
				}
				string text = new string(code);
				if (FindByInviteCode(text) == null)
				{
					return text;
				}
			}
		}
	}
}
