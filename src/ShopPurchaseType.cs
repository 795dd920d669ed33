using System;

/// <summary>
/// The currencies a shop item is priced in, as a bit set: coin or ruby, plus cat coins beside either.
/// </summary>
[Flags]
public enum ShopPurchaseType
{
	NONE = 0,
	COIN = 1,
	RUBY = 2,
	CATCOIN = 4,
}
