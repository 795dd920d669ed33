using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which customers come to the second island: every kind whose count of cleared orders is
/// reached, and the special ones unlocked by hand; the next one is drawn by their rates.
/// </summary>
public class CustomerLotController
{
	public static CustomerLotController sInstance;

	private int m_TotalOrder;
	private List<Customer.CUSTOMER_ID> m_Unlocked = new List<Customer.CUSTOMER_ID>();

	public CustomerLotController()
	{
		sInstance = this;
	}

	/// <summary>Orders cleared on the second island.</summary>
	public int TotalOrder
	{
		get { return m_TotalOrder; }
		set { m_TotalOrder = Mathf.Max(0, value); }
	}

	/// <summary>The customers unlocked by hand.</summary>
	public List<Customer.CUSTOMER_ID> Unlocked
	{
		get { return m_Unlocked; }
		set { m_Unlocked = (value != null) ? value : new List<Customer.CUSTOMER_ID>(); }
	}

	public void AddOrderCount()
	{
		m_TotalOrder++;
	}

	public void Unlock(Customer.CUSTOMER_ID customerId)
	{
		if (!m_Unlocked.Contains(customerId))
		{
			m_Unlocked.Add(customerId);
		}
	}

	public void DebugUnlockAllCustomer()
	{
		CustomerCatSetting setting = GameController.sInstance != null ? GameController.sInstance.CustomerCatSetting : null;
		if (setting == null)
		{
			return;
		}
		foreach (var param in setting.Param)
		{
			if (param != null)
			{
				Unlock(param.CustomerId);
			}
		}
	}

	public bool IsUnlocked(CustomerCatSetting.InnerClass param)
	{
		if (m_Unlocked.Contains(param.CustomerId))
		{
			return true;
		}
		return !param.IsSpecial && param.UnlockOrderCount <= m_TotalOrder;
	}

	/// <summary>
	/// The next customer to come, by rate among the unlocked ones not in the excluded list
	/// (those on the island), else among all unlocked; NONE when none is unlocked.
	/// </summary>
	public Customer.CUSTOMER_ID LotCustomerId(ICollection<Customer.CUSTOMER_ID> exclude)
	{
		CustomerCatSetting setting = GameController.sInstance != null ? GameController.sInstance.CustomerCatSetting : null;
		if (setting == null)
		{
			return Customer.CUSTOMER_ID.NONE;
		}
		var unlocked = new List<CustomerCatSetting.InnerClass>();
		foreach (var param in setting.Param)
		{
			if (param != null && param.Rate > 0 && IsUnlocked(param))
			{
				unlocked.Add(param);
			}
		}
		var candidates = unlocked.FindAll(param => exclude == null || !exclude.Contains(param.CustomerId));
		if (candidates.Count == 0)
		{
			candidates = unlocked;
		}
		int total = 0;
		foreach (var param in candidates)
		{
			total += param.Rate;
		}
		if (total <= 0)
		{
			return Customer.CUSTOMER_ID.NONE;
		}
		int r = Random.Range(0, total);
		foreach (var param in candidates)
		{
			r -= param.Rate;
			if (r < 0)
			{
				return param.CustomerId;
			}
		}
		return candidates[candidates.Count - 1].CustomerId;
	}
}
