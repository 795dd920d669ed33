using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fish table: each row is one kind of fish (its item, size range, senses, fight, where and
/// when it appears, and the three feats of its dictionary page).
/// </summary>
public class FishListParam : DataClassBase
{
	[SerializeField]
	private InnerClass[] m_Param = null;

	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	[Serializable]
	public class InnerClass
	{
		public ItemList Name = ItemList.NONE;

		// Size in cm; a caught fish is drawn around the middle of the range.
		public float MinSize;
		public float MaxSize;

		// Picture scale; 20 is the ordinary size.
		public float ImageScale = 20.0f;

		// How far (a factor on the mover's radius) and how wide (degrees) it sees a float.
		public float Vision = 1.0f;
		public float VisionDegree = 60.0f;

		// Swimming speeds while it fights on the line.
		public float MinSpeed = 2.0f;
		public float MaxSpeed = 6.0f;

		// Names of its fight patterns in the fight table; the first one is used.
		public string[] FightTypes = new string[0];

		// Stars that fill the catch gauge, and the fight's time limit in seconds.
		public int NeedStar = 10;
		public float FightTime = 20.0f;

		// Appears from this fishing level, with this weight; its favourite bait weighs more.
		public int UnlockFishingLevel = 1;
		public int Weight = 1;
		public ItemList Bait = ItemList.NONE;

		// 1 (common) to 3 (rare): the fishery's catch tiers.
		public int Rarity = 1;

		// Fishing experience for a catch.
		public int Exp = 1;

		// Feats: caught this many times; caught one of at least this size; caught without a miss
		// (with this rod, or any rod when NONE).
		public int AchieveCount = 10;
		public float AchieveSize;
		public ItemList AchieveRod = ItemList.NONE;
	}

	private Dictionary<ItemList, InnerClass> paramTable;

	private void OnEnable()
	{
		paramTable = null;
	}

	/// <summary>The row of the fish, or null.</summary>
	public InnerClass GetParamByName(ItemList name)
	{
		if (paramTable == null)
		{
			paramTable = new Dictionary<ItemList, InnerClass>();
			if (m_Param != null)
			{
				foreach (InnerClass param in m_Param)
				{
					paramTable[param.Name] = param;
				}
			}
		}
		InnerClass result;
		return paramTable.TryGetValue(name, out result) ? result : null;
	}
}
