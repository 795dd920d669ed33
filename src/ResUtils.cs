using UnityEngine;

/// <summary>
/// Loading from Resources.
/// </summary>
public static class ResUtils
{
	/// <summary>
	/// The asset at path under Resources; null when there is none.
	/// </summary>
	public static Object LoadResource(string path)
	{
		Object resource = Resources.Load(path);
		if (resource == null)
		{
			Debug.LogError("Resource not found: " + path);
		}
		return resource;
	}
}
