using UnityEngine;

/// <summary>
/// The sound names of a character whose sounds come in an asset bundle; each kind of character
/// lists its clip names in fields of its own.
/// </summary>
public abstract class AssetBundleSEParameter : ScriptableObject
{
	/// <summary>The character the sounds belong to.</summary>
	public abstract string CHARA_NAME { get; }
}
