// Stand-in for the game's server: its settings and tables, read from a JSON file
// (Data/ServerData.json unless --data names another): the ruby packs, the age brackets of the
// spending limits, rewards, the login bonus cycle, the star rock table, the released functions,
// the downloadable resources, the item getting events and the game parameters.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class ServerData
	{
		public class GoldItem
		{
			public string productId;
			public int goldCount;
			public int priceTaxInclude;
			public int exchangeRate;
		}

		public class AgeLimit
		{
			public string name;
			public int fromAge;
			public int toAge;
			public bool community;
			public bool charge;
			public int chargeLimit;
		}

		/// <summary>One day of the login bonus: an item (its id and name) or rubies (name "ruby").</summary>
		public class BonusItem
		{
			public int id;
			public string name;
			public int count;
		}

		public class RockstarItem
		{
			/// <summary>1 rubies, 2 coins.</summary>
			public int type;
			public int count;
			public int weight;
		}

		public class Rockstar
		{
			public int maxStarNum;
			public int interval;
			public List<RockstarItem> items = new List<RockstarItem>();
		}

		public class Lottery
		{
			public double rate;
			public int count;
		}

		public class Resource
		{
			public string name;
			public int version;
		}

		/// <summary>An item getting event: its target items, how long it runs, and the tally that
		/// gives its reward (an item, by name, into the present box).</summary>
		public class ItemGetCountEvent
		{
			public int eventId;
			public List<int> targetItems = new List<int>();
			public float remaining;
			public int goal;
			public string rewardName;
			public int rewardCount;
		}

		public class Maintenance
		{
			public bool status;
			public string message;
		}

		public List<GoldItem> goldItems = new List<GoldItem>();
		public List<AgeLimit> ageLimits = new List<AgeLimit>();
		public int unlockLimitYen;
		public int maxInviteCount;
		public int inviteRewardGold;
		public int achievementRewardGold;
		public List<BonusItem> loginBonus = new List<BonusItem>();
		public int latestNewsId;
		public Rockstar rockstar = new Rockstar();
		public Lottery explorerRubyLottery = new Lottery();
		public List<string> functions = new List<string>();
		public List<Resource> resources = new List<Resource>();
		public List<ItemGetCountEvent> itemGetCountEvents = new List<ItemGetCountEvent>();
		/// <summary>The running fish dictionary event's name; none when empty.</summary>
		public string fishDictionaryEvent = string.Empty;
		/// <summary>The game parameters as the client reads them (ServerParameterModel's fields).</summary>
		public JObject parameters = new JObject();
		/// <summary>While its status is on, every reply says the server is under maintenance.</summary>
		public Maintenance maintenance;

		public static ServerData Load(string path)
		{
			ServerData data = JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(path));
			return data ?? new ServerData();
		}
	}
}
