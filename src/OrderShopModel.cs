using System;
using System.Collections.Generic;

/// <summary>
/// Orders at the shops: a customer's order (island 2) and the presents an order brings.
/// </summary>
[Serializable]
public class OrderShopModel
{
	[Serializable]
	public class SpecialPresent
	{
		/// <summary>The item's id, -1 for no present.</summary>
		public int ItemId = -1;
		public int ItemCount;
		/// <summary>The item stays hidden in a present box until it is given.</summary>
		public bool HideIcon;
	}

	[Serializable]
	public class CustomerData
	{
		public Customer.CUSTOMER_ID CustomerId;
		public int OrderId;
		/// <summary>Cat coins the order pays.</summary>
		public int NyanCoin;
		public List<SpecialPresent> SpecialPresents = new List<SpecialPresent>();
		/// <summary>The customer came from a friend (online).</summary>
		public bool IsOnline;
		/// <summary>What the customer says.</summary>
		public string Serif = string.Empty;
	}
}
