using System;

/// <summary>
/// Fishing as saved: the rods the player has, and the record of every fish caught.
/// </summary>
[Serializable]
public class FishingModel
{
	[Serializable]
	public class RodInfo
	{
		public bool isBuy;
		/// <summary>Uses left before the rod breaks.</summary>
		public int count;
		/// <summary>The player has looked at the rod (it is no longer shown as new).</summary>
		public bool hasTapped;
		/// <summary>When its repair ends (GameController.GetNowTime ticks), empty when not under repair.</summary>
		public string time = string.Empty;
	}

	[Serializable]
	public class FishRecord
	{
		public int count;
		/// <summary>The biggest caught.</summary>
		public float size;
		/// <summary>The page's three feats: 0 not met, 1 met, 2 its reward taken.</summary>
		public int achieve1_state;
		public int achieve2_state;
		public int achieve3_state;
		/// <summary>Not yet looked at in the dictionary.</summary>
		public bool isNew;
	}
}
