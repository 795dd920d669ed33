using System;
using UnityEngine;

/// <summary>
/// The customer book's table: for each customer shown in the book, the friendship points of its
/// four titles, the titles' names and comments, and the reward each title gives.
/// </summary>
public class CustomerCatBookSetting : DataClassBase
{
	/// <summary>Titles a customer can earn.</summary>
	public const int TITLE_COUNT = 4;

	/// <summary>
	/// How far a customer is: LOCK before its first cleared order, then RANK1 to RANK4 for the
	/// title worked towards (the value is the title's slot), RANK5 with every title.
	/// </summary>
	public enum RANK
	{
		LOCK = -1,
		RANK1 = 0,
		RANK2 = 1,
		RANK3 = 2,
		RANK4 = 3,
		RANK5 = 4,
	}

	[SerializeField]
	private InnerClass[] m_Param = new InnerClass[0];

	public InnerClass[] Param
	{
		get { return m_Param; }
	}

	/// <summary>The book entry of the customer, or null.</summary>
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
	public class InnerClass
	{
		[SerializeField] private Customer.CUSTOMER_ID m_CustomerId = Customer.CUSTOMER_ID.NONE;
		/// <summary>Shown in the book.</summary>
		[SerializeField] private bool m_IsShowEnable = true;
		/// <summary>Key of the customer's name in the game's strings.</summary>
		[SerializeField] private string m_NameKey = string.Empty;
		/// <summary>The customer's picture.</summary>
		[SerializeField] private string m_PhotoName = string.Empty;
		/// <summary>Friendship points of each title.</summary>
		[SerializeField] private int[] m_Counts = new int[TITLE_COUNT];
		/// <summary>Keys of the titles' names.</summary>
		[SerializeField] private string[] m_TitleKeys = new string[TITLE_COUNT];
		/// <summary>Keys of what the customer says at each rank, RANK1 to RANK5.</summary>
		[SerializeField] private string[] m_CommentKeys = new string[TITLE_COUNT + 1];
		/// <summary>The reward of each title.</summary>
		[SerializeField] private ItemList[] m_RewardItems = new ItemList[TITLE_COUNT];
		[SerializeField] private int[] m_RewardCounts = new int[TITLE_COUNT];

		public Customer.CUSTOMER_ID CustomerId { get { return m_CustomerId; } set { m_CustomerId = value; } }
		public bool IsShowEnable { get { return m_IsShowEnable; } set { m_IsShowEnable = value; } }
		public string NameKey { get { return m_NameKey; } set { m_NameKey = value; } }
		public string PhotoName { get { return m_PhotoName; } set { m_PhotoName = value; } }
		public int[] Counts { get { return m_Counts; } set { m_Counts = value; } }
		public string[] TitleKeys { get { return m_TitleKeys; } set { m_TitleKeys = value; } }
		public string[] CommentKeys { get { return m_CommentKeys; } set { m_CommentKeys = value; } }
		public ItemList[] RewardItems { get { return m_RewardItems; } set { m_RewardItems = value; } }
		public int[] RewardCounts { get { return m_RewardCounts; } set { m_RewardCounts = value; } }

		/// <summary>The reward of the title of that rank (RANK1 to RANK4), NONE when it has none.</summary>
		public ItemList GetRewardItem(RANK rank)
		{
			int slot = (int)rank;
			return (slot >= 0 && slot < m_RewardItems.Length) ? m_RewardItems[slot] : ItemList.NONE;
		}

		public int GetRewardCount(RANK rank)
		{
			int slot = (int)rank;
			return (slot >= 0 && slot < m_RewardCounts.Length) ? m_RewardCounts[slot] : 0;
		}
	}
}
