using UnityEngine;

/// <summary>
/// Base of the data tables that scene objects hold (loaded as ScriptableObject assets).
/// </summary>
public class DataClassBase : ScriptableObject
{
}
