using System;

/// <summary>
/// The saved state of the map's own objects.
/// </summary>
[Serializable]
public class MapObjectModel
{
	public TramController.SaveData tram;
}
