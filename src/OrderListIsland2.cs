/*
 * Holds order rows, each with a level range, experience and money rewards, requested items with
 * counts, buildings to unlock and preference points per customer. GetParam indexes the rows by Id
 * on its first call. A row's preference table is filled only by Init, which pairs a given customer
 * id list with the row's points by index. GetPreferencePoint reads that table afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrderListIsland2 : DataClassBase
{
	public const int ITEM_COUNT = 2;

	public const int DISLIKE = -1;

	[SerializeField]
	private InnerClass[] m_Param = null;
	private Dictionary<int, InnerClass> m_CachedOrderId = null;

	private List<ItemList> m_HasBuiltFacilityOnlyList = new List<ItemList>() { ItemList.DONUTSHOP, ItemList.SOUPSHOP, ItemList.CREPESHOP, ItemList.RAMENSHOP };

	[SerializeField]
	private List<Customer.CUSTOMER_ID> m_CustomerIdList = new List<Customer.CUSTOMER_ID>();

	public List<Customer.CUSTOMER_ID> CustomerIdList
	{
		get { return m_CustomerIdList; }
		set { m_CustomerIdList = value; }
	}

	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	/// <summary>
	/// Builds the index on the first call only, and duplicate Ids make Add throw ArgumentException.
	/// A missing orderId is logged through Debug.LogError and then still reaches the indexer, which
	/// throws KeyNotFoundException.
	/// </summary>
	public InnerClass GetParam(int orderId)
	{
		if (m_CachedOrderId == null)
		{
			m_CachedOrderId = new Dictionary<int, InnerClass>();
			foreach (var param in Param)
			{
				m_CachedOrderId.Add(param.Id, param);
			}
		}

		if (!m_CachedOrderId.ContainsKey(orderId))
		{
			Debug.LogError("Order ID not found");
		}

		return m_CachedOrderId[orderId];
	}

	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private int m_Id = 0;
		public int Id
		{
			get { return m_Id; }
			set { m_Id = value; }
		}

		[SerializeField]
		private int m_MinLevel = 0;
		public int MinLevel
		{
			get { return m_MinLevel; }
			set { m_MinLevel = value; }
		}

		[SerializeField]
		private int m_MaxLevel = 0;
		public int MaxLevel
		{
			get { return m_MaxLevel; }
			set { m_MaxLevel = value; }
		}

		[SerializeField]
		private int m_ExperiencePoint = 0;
		public int ExperiencePoint
		{
			get { return m_ExperiencePoint; }
			set { m_ExperiencePoint = value; }
		}

		[SerializeField]
		private int m_Money = 0;
		public int Money
		{
			get { return m_Money; }
			set { m_Money = value; }
		}

		[SerializeField]
		private List<ItemList> m_ItemList = new List<ItemList>();
		public List<ItemList> ItemList
		{
			get { return m_ItemList; }
			set { m_ItemList = value; }
		}

		[SerializeField]
		private List<int> m_CountList = new List<int>();
		public List<int> CountList
		{
			get { return m_CountList; }
			set { m_CountList = value; }
		}

		[SerializeField]
		private List<ItemList> m_UnlockBuildList = new List<ItemList>();
		public List<ItemList> UnlockBuildList
		{
			get { return m_UnlockBuildList; }
			set { m_UnlockBuildList = value; }
		}

		[SerializeField]
		private List<int> m_PreferencePointList = new List<int>();
		public List<int> PreferencePointList
		{
			get { return m_PreferencePointList; }
			set { m_PreferencePointList = value; }
		}

		private Dictionary<Customer.CUSTOMER_ID, int> m_CachedPreferencePoint = new Dictionary<Customer.CUSTOMER_ID, int>();

		/// <summary>
		/// Must run before GetPreferencePoint. Point i goes with customer i, so
		/// m_PreferencePointList needs at least as many entries as customerIdList. Calling Init
		/// twice with the same ids throws on the duplicate Add.
		/// </summary>
		public void Init(List<Customer.CUSTOMER_ID> customerIdList)
		{
			for (int i = 0; i < customerIdList.Count; ++i)
			{
				m_CachedPreferencePoint.Add(customerIdList[i], m_PreferencePointList[i]);
			}
		}

		/// <summary>
		/// An unknown customer falls back to the PATTERN001 entry. If that entry is also absent, as
		/// before Init, the lookup throws KeyNotFoundException.
		/// </summary>
		public int GetPreferencePoint(Customer.CUSTOMER_ID customerId)
		{
			if (!m_CachedPreferencePoint.ContainsKey(customerId))
			{
				return m_CachedPreferencePoint[Customer.CUSTOMER_ID.PATTERN001];
			}
			return m_CachedPreferencePoint[customerId];
		}
	}

	public static bool Initialize = false;
}
