using System;
using UnityEngine;

/// <summary>
/// The fishing levels: the experience each level needs to reach the next, and the extra fish
/// orders the shops take at that level.
/// </summary>
public class FishingLevelParam : DataClassBase
{
	public Param[] Params;

	[Serializable]
	public class Param
	{
		public int Level = 1;
		public int Exp;
		public int FishingOrderLimit;
	}

	/// <summary>The row of the level, or null past the last level.</summary>
	public Param GetParamByLevel(int level)
	{
		if (Params == null)
		{
			return null;
		}
		return Array.Find(Params, c => c.Level == level);
	}
}
