using UnityEngine;

/// <summary>
/// Block that fish collide with.
/// </summary>
public class FishBlock : MonoBehaviour 
{
	private void OnTriggerEnter(Collider collider)
	{
		// Only colliders carrying a FishHead count; anything else hitting the block is ignored.
		FishHead head = collider.gameObject.GetComponent<FishHead>();
        if (head == null)
        {
            return;
        }
        head.fish.CollideBlock();
	}
}
