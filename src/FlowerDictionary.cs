using UnityEngine;

/// <summary>
/// The flower book building: placed on the island, it opens the flower dictionary when tapped.
/// sInstance is the placed one (null while none stands).
/// </summary>
public class FlowerDictionary : MonoBehaviour
{
	public const string DIALOG_NAME = "DialogFlowerDictionary";

	public static FlowerDictionary sInstance = null;

	void Awake()
	{
		sInstance = this;
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	void OnTap()
	{
		ObjectManager objManager = GetComponent<ObjectManager>();
		if (objManager != null && !objManager.IsFixed())
		{
			return;
		}
		UIController.OpenDialog(DIALOG_NAME);
	}
}
