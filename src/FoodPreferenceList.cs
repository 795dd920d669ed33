/*
 * Maps each item to a table of preference points per customer, read from Unity-serialized data.
 * GetParam indexes the rows by their ItemList value on its first call. Each row's
 * GetPreferencePoint builds its own table on first call by pairing the customer id list with the
 * point list. Both tables keep the data as it stood at that first lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FoodPreferenceList : DataClassBase
{
	[SerializeField]
	private InnerClass[] m_Param = null;

	private Dictionary<ItemList, InnerClass> m_CachedParam;

	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	/// <summary>
	/// Throws KeyNotFoundException for an item with no row. Building the table throws
	/// ArgumentException if two rows share an ItemList.
	/// </summary>
	public InnerClass GetParam(ItemList item)
	{
		if (m_CachedParam == null)
		{
			m_CachedParam = new Dictionary<ItemList, InnerClass>();
			foreach (var param in m_Param)
			{
				m_CachedParam.Add(param.ItemList, param);
			}
		}

		return m_CachedParam[item];
	}

	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private int m_Id = 0;

		[SerializeField]
		private ItemList m_ItemList;

		private Dictionary<Customer.CUSTOMER_ID, int> m_CachedPreferencePoint;

		[SerializeField]
		private List<Customer.CUSTOMER_ID> m_CustomerIdList = new List<Customer.CUSTOMER_ID>();

		[SerializeField]
		private List<int> m_PreferencePointList = new List<int>();

		public int Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}

		public ItemList ItemList
		{
			get { return m_ItemList; }
			set { m_ItemList = value; }
		}

		public List<Customer.CUSTOMER_ID> CustomerIdList
		{
			get { return m_CustomerIdList; }
			set { m_CustomerIdList = value; }
		}

		public List<int> PreferencePointList
		{
			get { return m_PreferencePointList; }
			set { m_PreferencePointList = value; }
		}

		/// <summary>
		/// Entry i of the customer list pairs with entry i of the point list, so the point list
		/// must be at least as long. Lists assigned through the setters after the first call are
		/// not picked up.
		/// </summary>
		public int GetPreferencePoint(Customer.CUSTOMER_ID customerId)
		{
			if (m_CachedPreferencePoint == null)
			{
				m_CachedPreferencePoint = new Dictionary<Customer.CUSTOMER_ID, int>();
				for (int i = 0; i < m_CustomerIdList.Count; ++i)
				{
					m_CachedPreferencePoint.Add(m_CustomerIdList[i], m_PreferencePointList[i]);
				}
			}
			return m_CachedPreferencePoint[customerId];
		}
	}
}
