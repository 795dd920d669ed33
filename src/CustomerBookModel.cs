using System;
using System.Collections.Generic;

/// <summary>
/// The customer book as saved: whether it is shown, and each customer's record by customer id.
/// </summary>
[Serializable]
public class CustomerBookModel
{
	public bool isUnlocked;
	public Dictionary<string, Info> achievement = new Dictionary<string, Info>();

	[Serializable]
	public class Info
	{
		/// <summary>Welcomes.</summary>
		public int wcount;
		/// <summary>Orders cleared.</summary>
		public int ocount;
		/// <summary>Friendship points.</summary>
		public int fpoint;
		/// <summary>The four titles: 0 not reached, 1 reached, 2 its reward taken.</summary>
		public int[] IsAchieveClearedList = new int[4];
		/// <summary>The customer's page has been looked at.</summary>
		public bool opened;
		/// <summary>The customer's welcome message has been shown.</summary>
		public bool hasWelcomed;
	}
}
