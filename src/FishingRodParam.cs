using System;
using UnityEngine;

/// <summary>
/// The rod table: uses before a rod breaks, the level it is sold from, how it changes a fish's
/// fight, its float pictures and the stats shown for it.
/// </summary>
public class FishingRodParam : DataClassBase
{
	public Param[] Params;

	[Serializable]
	public class Param
	{
		public ItemList Name = ItemList.NONE;
		public int MaxCount = 10;
		public int UnlockFishingLevel;

		// Added to the fish's fight: weights of the target rings, centre dodging, speed shifts.
		public int[] Ratio = new int[0];
		public float DodgeCenter;
		public float MinSpeedOffset;
		public float MoveRadiusScale = 1.0f;
		public float MinSpeed;
		public float MaxSpeed;

		public string FloatImageKey;
		public string WaterImageKey;
		public string BreakImageKey;

		// Shown as bars out of 100.
		public int TextAttack;
		public int TextDeffence;
		public int TextSpeed;
	}

	/// <summary>The rod's row, or null.</summary>
	public Param GetParamByName(ItemList name)
	{
		if (Params == null)
		{
			return null;
		}
		return Array.Find(Params, c => c.Name == name);
	}
}
