/// <summary>
/// Kind of decoration, for the pieces that are placed or priced in their own way.
/// </summary>
public enum DecoType
{
	NONE,
	CATSHOP,
	CRUISESHIP,
	HOT_SPRINGS_INN,
	ROCKSTAR,
}
