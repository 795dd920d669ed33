using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Default table of the special presents customers give for orders: item, count and rates.
/// </summary>
public class SpecialPresentRateParam : DataClassBase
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
		[SerializeField]
		private ItemList m_ItemName = ItemList.NONE;

		[SerializeField]
		private int m_Count = 0;

		[SerializeField]
		private List<float> m_Rate = new List<float>();

		public ItemList ItemName
		{
			get { return m_ItemName; }
			set { m_ItemName = value; }
		}

		public int Count
		{
			get { return m_Count; }
			set { m_Count = value; }
		}

		public List<float> Rate
		{
			get { return m_Rate; }
			set { m_Rate = value; }
		}
	}
}
