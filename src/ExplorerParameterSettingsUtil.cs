using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The digging settings of the explorer site by tool (ExplorerParameterBase): how long a dig
/// takes, how many finds it yields and which mineral each find is.
/// </summary>
public class ExplorerParameterSettingsUtil
{
	private static ExplorerParameterSettingsUtil m_Instance = null;

	private ExplorerParameterSettingsUtil()
	{
	}

	public static ExplorerParameterSettingsUtil I
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new ExplorerParameterSettingsUtil();
			}
			return m_Instance;
		}
	}

	/// <summary>Seconds a dig with the tool takes.</summary>
	public int SetExploringTime(ItemList tool)
	{
		return _Get(ExplorerParameterBase.EXPLORING_TIME, tool);
	}

	public int SetExploringMinDeliverablesAtOneTime(ItemList tool)
	{
		return _Get(ExplorerParameterBase.EXPLORING_MIN_DELIVERABLES_AT_ONE_TIME, tool);
	}

	public int SetExploringMaxDeliverablesAtOneTime(ItemList tool)
	{
		return _Get(ExplorerParameterBase.EXPLORING_MAX_DELIVERABLES_AT_ONE_TIME, tool);
	}

	/// <summary>One find of a dig with the tool, drawn by the tool's mineral weights.</summary>
	public ItemList LotMineral(ItemList tool)
	{
		Dictionary<ItemList, int> rates;
		if (!ExplorerParameterBase.MINERAL_POP_RATE.TryGetValue(tool, out rates))
		{
			Debug.LogError("No mineral rate for " + tool);
			return ItemList.NONE;
		}
		int total = 0;
		foreach (int weight in rates.Values)
		{
			total += weight;
		}
		int lot = Random.Range(0, total);
		foreach (KeyValuePair<ItemList, int> pair in rates)
		{
			if (lot < pair.Value)
			{
				return pair.Key;
			}
			lot -= pair.Value;
		}
		return ItemList.NONE;
	}

	private static int _Get(Dictionary<ItemList, int> table, ItemList tool)
	{
		int value;
		if (!table.TryGetValue(tool, out value))
		{
			Debug.LogError("No explorer setting for " + tool);
			return 0;
		}
		return value;
	}
}
