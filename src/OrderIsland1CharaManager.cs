using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A customer of the first island's shop: the order it holds, the presents it brings for it, and
/// the figure that walks the line (on the first island).
/// </summary>
public class OrderIsland1CharaManager : MonoBehaviour
{
	/// <summary>Set for one cleared order: the two special items are given whatever the customer brought.</summary>
	public static bool m_CertainlyGetSpecialItem = false;

	public OrderIsland1Character m_Character;
	/// <summary>Index of the order in the order table.</summary>
	public int m_OrderId = -1;
	/// <summary>Seeds the bonus draws of this customer, so they come out the same each time.</summary>
	public int m_RndSeed;
	/// <summary>The presents the customer gives with a cleared order (ItemId -1: none in that slot).</summary>
	public List<OrderShopModel.SpecialPresent> m_SpecialItemList = new List<OrderShopModel.SpecialPresent>();
	/// <summary>True when the order came from another player over the network.</summary>
	public bool m_IsOnline;

	/// <summary>Takes an order: the presents given, or else drawn from the present rates of each slot.</summary>
	protected void SetOrder(int orderId, List<OrderShopModel.SpecialPresent> specialPresents, bool isOnline)
	{
		m_OrderId = orderId;
		m_RndSeed = Random.Range(0, int.MaxValue);
		m_IsOnline = isOnline;
		m_SpecialItemList = (specialPresents != null) ? new List<OrderShopModel.SpecialPresent>(specialPresents) : LotSpecialPresents();
	}

	/// <summary>
	/// One present for each slot of the rate table: entry e is drawn for slot i with Rate[i]
	/// percent; what the rates leave over is no present.
	/// </summary>
	public static List<OrderShopModel.SpecialPresent> LotSpecialPresents()
	{
		var result = new List<OrderShopModel.SpecialPresent>();
		List<SpecialPresentRateParam.InnerClass> rates = null;
		if (GameController.sInstance != null && GameController.sInstance.m_SpecialPresentRateList != null)
		{
			rates = OrderPresentSettings.I.SPECIAL_PRESENT_RATE_PARAMS;
		}
		int slots = 0;
		if (rates != null)
		{
			foreach (var rate in rates)
			{
				slots = Mathf.Max(slots, rate.Rate.Count);
			}
		}
		for (int slot = 0; slot < slots; slot++)
		{
			var present = new OrderShopModel.SpecialPresent();
			present.ItemId = -1;
			float r = Random.Range(0f, 100f);
			foreach (var rate in rates)
			{
				if (slot >= rate.Rate.Count)
				{
					continue;
				}
				r -= rate.Rate[slot];
				if (r < 0f)
				{
					present.ItemId = (int)rate.ItemName;
					present.ItemCount = rate.Count;
					break;
				}
			}
			result.Add(present);
		}
		return result;
	}
}
