/*
 * Wraps an ItemList enum value in a serializable class that also stores the value's name as a
 * string, and converts implicitly to and from the enum and to int.
 */
using System;
using UnityEngine;



[Serializable]
public class ItemListProperty
{
    [SerializeField]
    string enumValueString;

    [SerializeField]
    ItemList enumValue;


    public ItemListProperty( ItemList value )
    {
        enumValue = value;
        enumValueString = value.ToString();
    }

    public override string ToString()
    {
        return enumValue.ToString();
    }

    /// <summary>
    /// Hashing and equality use only the enum value, so the stored name string never affects
    /// comparisons.
    /// </summary>
    public override int GetHashCode()
    {
        return enumValue.GetHashCode();
    }

    public override bool Equals( object obj )
    {
        var other = obj as ItemListProperty;
        return other != null && enumValue == other.enumValue;
    }


    public static implicit operator ItemList( ItemListProperty property ) { return property.enumValue; }
    public static implicit operator ItemListProperty( ItemList value ) { return new ItemListProperty( value ); }
    public static implicit operator int( ItemListProperty property ) { return (int)property.enumValue; }
}
