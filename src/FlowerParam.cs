using System;
using UnityEngine;

/// <summary>
/// The flower dictionary's table (GameController.m_FlowerParam): every flower it lists, and the
/// two counts of that flower grown at which its entry's rewards are reached.
/// </summary>
public class FlowerParam : DataClassBase
{
	[SerializeField]
	private Param[] m_Params = new Param[0];

	public Param[] Params
	{
		get { return m_Params; }
	}

	[Serializable]
	public class Param
	{
		[SerializeField]
		private ItemList m_Name = ItemList.NONE;
		[SerializeField]
		private int m_Achieve1 = 0;
		[SerializeField]
		private int m_Achieve2 = 0;

		public ItemList Name
		{
			get { return m_Name; }
		}

		/// <summary>Counts to reach, in rank order.</summary>
		public int[] AchieveCounts
		{
			get { return new int[] { m_Achieve1, m_Achieve2 }; }
		}
	}
}
