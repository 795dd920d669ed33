using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An outfit that can be bought and worn: a prefab named after its ItemList entry, holding its
/// pieces (Accessory) as children.
/// </summary>
public class WearAccessoryInfo : MonoBehaviour
{
	private List<Accessory> m_AccessoryList;
	private Dictionary<string, Accessory> m_AccessoryDictionary;

	public List<Accessory> AccessoryList
	{
		get
		{
			if (m_AccessoryList == null)
			{
				m_AccessoryList = new List<Accessory>(GetComponentsInChildren<Accessory>(true));
			}
			return m_AccessoryList;
		}
	}

	/// <summary>The pieces by name.</summary>
	public Dictionary<string, Accessory> AccessoryDictionary
	{
		get
		{
			if (m_AccessoryDictionary == null)
			{
				m_AccessoryDictionary = new Dictionary<string, Accessory>();
				foreach (var accessory in AccessoryList)
				{
					if (!m_AccessoryDictionary.ContainsKey(accessory.name))
					{
						m_AccessoryDictionary.Add(accessory.name, accessory);
					}
				}
			}
			return m_AccessoryDictionary;
		}
	}

	/// <summary>Every place the pieces cover.</summary>
	public AccessoryPart Part
	{
		get
		{
			AccessoryPart part = AccessoryPart.NONE;
			foreach (var accessory in AccessoryList)
			{
				part |= accessory.part;
			}
			return part;
		}
	}

	/// <summary>The item of this outfit, or -1 when its name is no item.</summary>
	public ItemList ToItemList()
	{
		if (!string.IsNullOrEmpty(name) && Enum.IsDefined(typeof(ItemList), name))
		{
			return (ItemList)Enum.Parse(typeof(ItemList), name);
		}
		return (ItemList)(-1);
	}
}
