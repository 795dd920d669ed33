/*
 * Keeps a singleton lookup from tile coordinate to IceRink: UpdateIceRink stores or replaces the
 * entry for a coordinate, UnregisterIceRink drops it, and GetIceRink returns it or null when
 * nothing is stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileDecopartsManager : Singleton<TileDecopartsManager>
{
	[SerializeField]
	Dictionary<Vector2Int, IceRink> m_IceRinks								= new Dictionary<Vector2Int, IceRink>();

	public TileDecopartsManager()
	{
	}
	
	protected override void Initialize()
	{

	}

	public void UpdateIceRink(Vector2Int coord, IceRink iceRink)
	{
		// Removing first matters because Dictionary.Add throws on an existing key, so a second
		// registration at the same coordinate replaces the first.
		if( m_IceRinks.ContainsKey(coord) )
        {
            m_IceRinks.Remove( coord );
        }

        m_IceRinks.Add(coord, iceRink);
	}
	
	public void UnregisterIceRink(Vector2Int coord, IceRink iceRink)
	{
		m_IceRinks.Remove( coord );
	}
	
	public IceRink GetIceRink(Vector2Int coord)
	{
        if ( m_IceRinks.ContainsKey( coord ) )
        {
            return m_IceRinks[ coord ];
		}

		return null;
	}
}
