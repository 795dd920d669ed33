using UnityEngine;

/// <summary>
/// One piece of an outfit (a child of a WearAccessoryInfo prefab): its sprites are shown on the
/// cat, attached to the sprite named by parentName.
/// </summary>
public class Accessory : MonoBehaviour
{
	/// <summary>A hand the piece is held in; the body clip decides which hand sprite carries it.</summary>
	public enum SpecificPartType
	{
		None,
		RightHand,
		LeftHand,
	}

	public AccessoryPart part = AccessoryPart.NONE;

	public SpecificPartType specificPartType = SpecificPartType.None;

	/// <summary>The cat's sprite the piece is put on; empty puts it on the cat itself.</summary>
	public string parentName = string.Empty;
}
