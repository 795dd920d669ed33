// Stand-in for the game's server: what it keeps of one player (in memory).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class UserRecord
	{
		public class Present
		{
			public int id;
			public string text;
			/// <summary>"ruby" or "item".</summary>
			public string type;
			/// <summary>The item's name; null for rubies.</summary>
			public string nm;
			public int count;
			public DateTime createdAt;
		}

		public class Account
		{
			public int id;
			public string email;
			public string password;
			public int secretQuestionType;
			public string secretQuestionAnswer;
			public DateTime createdAt;
		}

		public int userId;
		public string token;
		public string uniqueId;
		public DateTime createdAt;

		/// <summary>Rubies held.</summary>
		public int gold;
		/// <summary>Yen paid this month (nothing is paid through the stand-in).</summary>
		public int thisMonthYen;

		public int birthYear;
		public int birthMonth;
		public string stopper = "off";
		public string safety = "off";
		/// <summary>The password that purchases need while safety is "on" (set on the web).</summary>
		public string safetyPassword = string.Empty;

		// What friends see of the island.
		public string islandName = string.Empty;
		public int lv = 1;
		public int shopLv;
		public int extendFieldLv;
		public int likeCount;
		public Dictionary<int, string> islandDeco = new Dictionary<int, string>();

		public string inviteCode;
		public int invitedBy;
		public int inviteCount;
		/// <summary>The players this one follows; both following is being friends.</summary>
		public HashSet<int> following = new HashSet<int>();

		public List<Present> presents = new List<Present>();
		public HashSet<int> depositedAchievements = new HashSet<int>();

		public DateTime lastLoginBonus = DateTime.MinValue;
		public int loginBonusMark;

		public Account account;

		/// <summary>The save data the game backed up: common, island_1, island_2.</summary>
		public Dictionary<string, string> backup;

		public Dictionary<string, string> fishDictionary = new Dictionary<string, string>();
		public Dictionary<int, int> itemGetCounts = new Dictionary<int, int>();
		public HashSet<int> itemGetCountRewarded = new HashSet<int>();
		public string deviceToken;
		public bool useNotify;
	}
}
