/// <summary>
/// Object types that the map itself gives its cells: locked land (-1000), road (-1001), admin
/// road (-1002), suspension bridge (-1003), border (-1005) and park (-1006).
/// </summary>
public static class MAP_ID
{
	private const int SYSTEM_GRID_FIRST = -1000;
	private const int SYSTEM_GRID_LAST = -1010;

	public static bool IsSystemGrid(int objectType)
	{
		return objectType <= SYSTEM_GRID_FIRST && objectType >= SYSTEM_GRID_LAST;
	}
}
