/// <summary>
/// The game's functions that are released one by one; an item names the function it belongs to
/// (NONE: always there).
/// </summary>
public enum FunctionType
{
	NONE,
	EXPLORER,
	CANDYMAKER,
	PUMPKIN,
	AUTUMN_FLOWER,
	FLOWERBOOK,
	SECOND_ISLAND,
}
