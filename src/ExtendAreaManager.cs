using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The second island's areas that open as the island grows (made from the "ExtendAreaManager"
/// prefab): each has an id and a rectangle of cells. m_ExtendedAreaIds, which the save data reads
/// and fills, holds the ids opened; they are laid on the map when the manager starts.
/// </summary>
public class ExtendAreaManager : EL_Singleton<ExtendAreaManager>
{
	[Serializable]
	public class Area
	{
		public int id;
		/// <summary>The lower corner and the size of the rectangle, in cells.</summary>
		public Vector2Int position;
		public Vector2Int size;
	}

	public static HashSet<int> m_ExtendedAreaIds = new HashSet<int>();

	[SerializeField]
	private List<Area> m_Areas = new List<Area>();

	void Start()
	{
		foreach (Area area in m_Areas)
		{
			if (IsExtended(area.id))
			{
				Open(area);
			}
		}
		if (MapController.sInstance != null)
		{
			MapController.sInstance.SetEmptyCoord();
		}
	}

	public bool IsExtended(int id)
	{
		return m_ExtendedAreaIds.Contains(id);
	}

	/// <summary>Opens the area id.</summary>
	public void Extend(int id)
	{
		if (!m_ExtendedAreaIds.Add(id))
		{
			return;
		}
		foreach (Area area in m_Areas)
		{
			if (area.id == id)
			{
				Open(area);
			}
		}
		if (MapController.sInstance != null)
		{
			MapController.sInstance.SetEmptyCoord();
		}
	}

	private static void Open(Area area)
	{
		if (MapController.sInstance != null)
		{
			MapController.sInstance.ExtendMap(area.position, area.size);
		}
	}
}
