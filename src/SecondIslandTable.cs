using System;
using UnityEngine;

/// <summary>
/// The second island's obstacles (trees and rocks, big ones too) by cell: a data table loaded
/// once from Resources "SecondIslandTable". A cell it does not list has none.
/// </summary>
public class SecondIslandTable : DataClassBase
{
	private const string RESOURCE_PATH = "SecondIslandTable";

	[Serializable]
	public class Obstacle
	{
		public int column;
		public int row;
		public ItemList item = ItemList.NONE;
	}

	[SerializeField]
	private Obstacle[] m_Obstacles = new Obstacle[0];

	private static SecondIslandTable s_Table = null;
	private static bool s_Loaded = false;

	private static SecondIslandTable Table
	{
		get
		{
			if (!s_Loaded)
			{
				s_Loaded = true;
				s_Table = Resources.Load<SecondIslandTable>(RESOURCE_PATH);
				if (s_Table == null)
				{
					Debug.LogWarning("SecondIslandTable: no table at " + RESOURCE_PATH);
				}
			}
			return s_Table;
		}
	}

	public static ItemList GetObstacle(Vector2Int coord)
	{
		return GetObstacle(coord.x, coord.y);
	}

	public static ItemList GetObstacle(int column, int row)
	{
		SecondIslandTable table = Table;
		if (table == null)
		{
			return ItemList.NONE;
		}
		foreach (Obstacle obstacle in table.m_Obstacles)
		{
			if (obstacle.column == column && obstacle.row == row)
			{
				return obstacle.item;
			}
		}
		return ItemList.NONE;
	}
}
