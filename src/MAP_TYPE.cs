/// <summary>
/// The player's islands.
/// </summary>
public enum MAP_TYPE
{
	FIRST_MAP,
	SECOND_MAP,
}
