using UnityEngine;

/// <summary>
/// A fruit hanging on a fruit tree (a child of its TreeManager): tapping it taps the tree.
/// </summary>
public class FruitManager : MonoBehaviour
{
	void OnTap()
	{
		if (transform.parent != null)
		{
			transform.parent.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
		}
	}
}
