using UnityEngine;

/// <summary>
/// One cell of the island map: the object and floor tile on it, whether the land is opened, and
/// its points in the world.
/// </summary>
public class MapGridController
{
	public Vector2Int m_Coord;
	/// <summary>The item id of the object on the cell (negated on the cells an object covers
	/// besides its anchor), -1 when empty, or one of the map's own marks (MAP_ID).</summary>
	public int m_ObjectType = -1;
	/// <summary>The floor tile's item id, -1 when a tile may be laid, -1100 when none may.</summary>
	public int m_TileType = -1;
	/// <summary>Shared by every cell one placed object covers.</summary>
	public int m_ObjectId = MapController.CLEAR_OBJ_ID;
	public bool m_IsExtended = false;
	/// <summary>The cell's centre.</summary>
	public Vector3 m_MapPoint;
	/// <summary>Where a character stands on the cell.</summary>
	public Vector3 m_CharaWalkPoint;
}
