using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws for the second island's customers: the cat coins an order pays, what the customer says
/// of it, and the order a customer comes with.
/// </summary>
public static class CustomerUtil
{
	private static CustomerCatSetting Setting
	{
		get { return GameController.sInstance != null ? GameController.sInstance.CustomerCatSetting : null; }
	}

	private static OrderListIsland2 Orders
	{
		get { return GameController.sInstance != null ? GameController.sInstance.OrderListIsland2 : null; }
	}

	/// <summary>The cat coins the customer pays for the order: within the customer's range, at least 1.</summary>
	public static int LotNyanCoinCount(Customer.CUSTOMER_ID customerId, int orderId)
	{
		CustomerCatSetting setting = Setting;
		CustomerCatSetting.InnerClass param = (setting != null) ? setting.GetParam(customerId) : null;
		if (param == null)
		{
			return 1;
		}
		int min = Mathf.Max(1, param.NyanCoinMin);
		int max = Mathf.Max(min, param.NyanCoinMax);
		return Random.Range(min, max + 1);
	}

	/// <summary>
	/// A line of the customer's about the order: one said of the kind of an item it asks for, else
	/// one for any order; empty when the customer has none.
	/// </summary>
	public static string GetRandomSerif(Customer.CUSTOMER_ID customerId, int orderId)
	{
		CustomerCatSetting setting = Setting;
		CustomerCatSetting.InnerClass param = (setting != null) ? setting.GetParam(customerId) : null;
		if (param == null || param.Serifs.Count == 0)
		{
			return string.Empty;
		}
		var genres = new List<Customer.SERIF_GENRE>();
		OrderListIsland2.InnerClass order = GetOrder(orderId);
		if (order != null)
		{
			foreach (ItemList item in order.ItemList)
			{
				ItemListParam.InnerClass itemParam = GameController.GetItemParam(item);
				if (itemParam != null && itemParam.ItemSerifGenre != Customer.SERIF_GENRE.NONE)
				{
					genres.Add(itemParam.ItemSerifGenre);
				}
			}
		}
		var candidates = param.Serifs.FindAll(serif => serif.Genre != Customer.SERIF_GENRE.NONE && genres.Contains(serif.Genre));
		if (candidates.Count == 0)
		{
			candidates = param.Serifs.FindAll(serif => serif.Genre == Customer.SERIF_GENRE.NONE);
		}
		if (candidates.Count == 0)
		{
			return string.Empty;
		}
		return GameString.GetString(candidates[Random.Range(0, candidates.Count)].Key, true, true);
	}

	/// <summary>
	/// An order the customer may come with at the player's level: one whose buildings stand and
	/// which the customer does not dislike, the better liked the likelier. -1 when there is none.
	/// </summary>
	public static int LotOrderId(Customer.CUSTOMER_ID customerId)
	{
		OrderListIsland2 orders = Orders;
		if (orders == null || orders.Param == null)
		{
			return -1;
		}
		int level = PlayerController.GetLevel();
		var candidates = new List<OrderListIsland2.InnerClass>();
		var weights = new List<int>();
		int total = 0;
		foreach (var order in orders.Param)
		{
			if (order == null || order.MinLevel > level || (order.MaxLevel > 0 && order.MaxLevel < level) || !IsBuilt(order.UnlockBuildList))
			{
				continue;
			}
			int preference = order.GetPreferencePoint(customerId);
			if (preference == OrderListIsland2.DISLIKE)
			{
				continue;
			}
			int weight = Mathf.Max(0, preference) + 1;
			candidates.Add(order);
			weights.Add(weight);
			total += weight;
		}
		if (candidates.Count == 0)
		{
			return -1;
		}
		int r = Random.Range(0, total);
		for (int i = 0; i < candidates.Count; i++)
		{
			r -= weights[i];
			if (r < 0)
			{
				return candidates[i].Id;
			}
		}
		return candidates[candidates.Count - 1].Id;
	}

	public static OrderListIsland2.InnerClass GetOrder(int orderId)
	{
		OrderListIsland2 orders = Orders;
		if (orders == null || orders.Param == null)
		{
			return null;
		}
		foreach (var order in orders.Param)
		{
			if (order != null && order.Id == orderId)
			{
				return order;
			}
		}
		return null;
	}

	/// <summary>True when every building listed stands on the island.</summary>
	private static bool IsBuilt(List<ItemList> buildings)
	{
		if (buildings == null)
		{
			return true;
		}
		foreach (ItemList building in buildings)
		{
			if (building == ItemList.NONE)
			{
				continue;
			}
			if (!GameController.ObjectList.Exists(obj => obj != null && obj.m_Item == building))
			{
				return false;
			}
		}
		return true;
	}
}
