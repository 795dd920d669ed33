using UnityEngine;

/// <summary>
/// The camera of the title screen; dialogs opened there read touches through it.
/// </summary>
public class TitleCamera : MonoBehaviour
{
	private static TitleCamera sInstance = null;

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
		return (sInstance != null) ? sInstance.GetComponent<Camera>() : null;
	}
}
