using UnityEngine;

/// <summary>
/// Marks a decoration laid as a floor tile: on the map it takes a cell's tile, not its object,
/// and it sits under the tile box.
/// </summary>
public class DecoPartTile : MonoBehaviour
{
}
