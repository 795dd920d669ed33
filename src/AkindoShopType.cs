/// <summary>
/// How the merchant's speech offers an item; the value also indexes the buy button's position.
/// </summary>
public enum AkindoShopType
{
	/// <summary>Bought for its price, with buy and don't-buy buttons.</summary>
	Purchase = 0,
	/// <summary>Handed over as a gift, with one button.</summary>
	Present = 1,
}
