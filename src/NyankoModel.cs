using System;
using System.Collections.Generic;

/// <summary>
/// An island's cats as saved: their options by cat id, the work each one is doing, how many there
/// are, and those leaving for the other island.
/// </summary>
[Serializable]
public class NyankoModel
{
	public Option[] options = new Option[0];
	/// <summary>The work (CatController's work key) and the id of the cat doing it.</summary>
	public Dictionary<string, int> workInfoTable = new Dictionary<string, int>();
	public int total;
	/// <summary>Ids of the cats leaving this island.</summary>
	public List<int> movingList = new List<int>();
	/// <summary>Cats that came from the other island.</summary>
	public int movedNum;

	/// <summary>
	/// One cat's options: the accessories it wears (item ids less AccessoryUtil.BEGIN_ITEM_ID).
	/// </summary>
	[Serializable]
	public class Option
	{
		public int[] ac = new int[0];

		public Option()
		{
		}

		public Option(int[] accessories)
		{
			ac = accessories;
		}
	}
}
