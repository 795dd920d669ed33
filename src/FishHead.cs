using UnityEngine;

/// <summary>
/// Marks a fish's head collider, so that floats and blocks that meet it find the fish.
/// </summary>
public class FishHead : MonoBehaviour
{
	public Fish fish;

	/// <summary>Registers the head object of the fish (once; a second call only updates the fish).</summary>
	public static FishHead Create(Fish fish, GameObject head)
	{
		FishHead result = head.GetComponent<FishHead>();
		if (result == null)
		{
			result = head.AddComponent<FishHead>();
		}
		result.fish = fish;
		return result;
	}
}
