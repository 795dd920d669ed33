using System;
using System.Collections.Generic;

/// <summary>
/// Achievement progress by achievement name.
/// </summary>
[Serializable]
public class AchievementSaveData
{
	public Dictionary<string, AchievementRecord> records = new Dictionary<string, AchievementRecord>();

	[Serializable]
	public class AchievementRecord
	{
		/// <summary>The count reached.</summary>
		public int c;
		/// <summary>Unlocked: its reward has been deposited.</summary>
		public bool u;
	}
}
