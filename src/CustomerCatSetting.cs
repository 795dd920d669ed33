using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kinds of customer of the second island: how each looks, when it starts to come and how
/// often, what it pays in cat coins and what it says about orders.
/// </summary>
public class CustomerCatSetting : DataClassBase
{
	[SerializeField]
	private InnerClass[] m_Param = new InnerClass[0];

	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	/// <summary>The setting of a kind of customer, or null.</summary>
	public InnerClass GetParam(Customer.CUSTOMER_ID customerId)
	{
		foreach (var param in m_Param)
		{
			if (param != null && param.CustomerId == customerId)
			{
				return param;
			}
		}
		return null;
	}

	[Serializable]
	public class Serif
	{
		/// <summary>The kind of item the line is said of; NONE for any order.</summary>
		public Customer.SERIF_GENRE Genre = Customer.SERIF_GENRE.NONE;
		/// <summary>Key of the line in the game's strings.</summary>
		public string Key = string.Empty;
	}

	[Serializable]
	public class InnerClass
	{
		[SerializeField] private Customer.CUSTOMER_ID m_CustomerId = Customer.CUSTOMER_ID.NONE;
		/// <summary>The customer's cat; the common customer cat when none.</summary>
		[SerializeField] private Customer m_Prefab;
		/// <summary>Outfits worn (WearAccessoryInfo names).</summary>
		[SerializeField] private List<string> m_Accessories = new List<string>();
		/// <summary>Orders cleared on the island before this customer starts to come.</summary>
		[SerializeField] private int m_UnlockOrderCount = 0;
		/// <summary>Only comes once unlocked by hand (events, celebrities).</summary>
		[SerializeField] private bool m_IsSpecial = false;
		/// <summary>How often it comes, against the other unlocked customers.</summary>
		[SerializeField] private int m_Rate = 10;
		[SerializeField] private int m_NyanCoinMin = 1;
		[SerializeField] private int m_NyanCoinMax = 1;
		[SerializeField] private List<Serif> m_Serifs = new List<Serif>();

		public Customer.CUSTOMER_ID CustomerId { get { return m_CustomerId; } set { m_CustomerId = value; } }
		public Customer Prefab { get { return m_Prefab; } set { m_Prefab = value; } }
		public List<string> Accessories { get { return m_Accessories; } set { m_Accessories = value; } }
		public int UnlockOrderCount { get { return m_UnlockOrderCount; } set { m_UnlockOrderCount = value; } }
		public bool IsSpecial { get { return m_IsSpecial; } set { m_IsSpecial = value; } }
		public int Rate { get { return m_Rate; } set { m_Rate = value; } }
		public int NyanCoinMin { get { return m_NyanCoinMin; } set { m_NyanCoinMin = value; } }
		public int NyanCoinMax { get { return m_NyanCoinMax; } set { m_NyanCoinMax = value; } }
		public List<Serif> Serifs { get { return m_Serifs; } set { m_Serifs = value; } }
	}
}
