using System;
using UnityEngine;

/// <summary>
/// The bait table: the fishing level from which each bait can be made and used.
/// </summary>
public class FishBaitParam : DataClassBase
{
	public Param[] Params;

	[Serializable]
	public class Param
	{
		public ItemList Name = ItemList.NONE;
		public int UnlockLevel;
	}

	/// <summary>The bait's row, or null.</summary>
	public Param GetParamByName(string name)
	{
		if (Params == null)
		{
			return null;
		}
		return Array.Find(Params, c => c.Name.ToString() == name);
	}
}
