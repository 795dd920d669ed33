using System;

/// <summary>
/// One ruby pack of the shop.
/// </summary>
[Serializable]
public class PurchaseItemModel
{
	/// <summary>The store's product id: the bundle identifier, a dot and the pack's name.</summary>
	public string productId;
	public int goldCount;
	/// <summary>The price in yen, tax included.</summary>
	public int priceTaxInclude;
	/// <summary>Yen to one unit of the local currency (0: none given).</summary>
	public int exchangeRate;
}
