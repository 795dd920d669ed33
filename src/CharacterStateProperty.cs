/*
 * Wraps a CharacterState in a Unity-serializable object that stores both the value and its name.
 * It compares and hashes by the value alone, and converts implicitly to and from the enum and to
 * its integer value.
 */
using UnityEngine;

[System.Serializable]
public class CharacterStateProperty
{
    [SerializeField]
    private string enumValueString;
    
    [SerializeField]
    private CharacterState enumValue;

    public CharacterStateProperty(CharacterState value)
    {
        enumValue = value;
        // The name is captured once here, so it reflects the value given at construction.
        enumValueString = value.ToString();
    }
    
    public override string ToString()
    {
        return enumValue.ToString();
    }
    
    public override int GetHashCode()
    {
        return enumValue.GetHashCode();
    }
    
    public override bool Equals(object obj)
    {
        var other = obj as CharacterStateProperty;
        // Equality ignores the stored name. A null or any object that is not a
        // CharacterStateProperty gives false.
        return other != null && enumValue == other.enumValue;
    }
    
    public static implicit operator CharacterState(CharacterStateProperty property)
    {
        // A null property throws NullReferenceException here.
        return property.enumValue;
    }
    
    public static implicit operator CharacterStateProperty(CharacterState value)
    {
        return new CharacterStateProperty(value);
    }
    
    public static implicit operator int(CharacterStateProperty property)
    {
        // Gives the enum's underlying number. A null property throws NullReferenceException.
        return (int)property.enumValue;
    }
}
