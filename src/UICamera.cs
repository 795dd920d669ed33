using UnityEngine;

/// <summary>
/// The camera that draws the screen's buttons and dialogs.
/// </summary>
public class UICamera : MonoBehaviour
{
	private static UICamera sInstance = null;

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

	/// <summary>The camera, or null when none is in the scene.</summary>
	public static Camera Get()
	{
		if (sInstance != null)
		{
			return sInstance.GetComponent<Camera>();
		}
		return (UIController.sInstance != null) ? UIController.sInstance.m_UICamera : null;
	}
}
