/*
 * Memoizes ItemList names in a static dictionary, so each enum value's ToString runs once and
 * later calls return the stored string.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class ItemNameCache
{
    static Dictionary<ItemList, string> m_cache = new Dictionary<ItemList, string>();

    public static string ToStringCache( this ItemList _item )
    {
        if ( m_cache.ContainsKey( _item ) )
            return m_cache[_item];

        var result = _item.ToString();
        m_cache.Add( _item, result );
        return result;
    }
}
