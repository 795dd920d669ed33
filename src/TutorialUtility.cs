using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the tutorials look up on the island and on the screen: the bakery, the banana trees, the
/// apiary and its bees, the fishing and exploring places, the open shop and popups, and the
/// placed objects of a kind.
/// </summary>
public static class TutorialUtility
{
	public static Transform GetBakery()
	{
		return GameController.GetFacilityTransform(ItemList.BAKERY.ToString());
	}

	/// <summary>The banana tree furthest grown (fruit ready, then half grown, growing, waiting); null when there is none.</summary>
	public static TreeManager GetMostGrowthBananaTree()
	{
		TreeManager best = null;
		foreach (TreeManager tree in Object.FindObjectsOfType<TreeManager>())
		{
			if (!IsNamed(tree.gameObject, ItemList.BANANATREE.ToString()))
			{
				continue;
			}
			if (best == null || GrowthRank(tree) > GrowthRank(best)
			||	(GrowthRank(tree) == GrowthRank(best) && tree.m_HarvestCount > best.m_HarvestCount))
			{
				best = tree;
			}
		}
		return best;
	}

	private static int GrowthRank(TreeManager tree)
	{
		switch (tree.m_State)
		{
		case TreeManager.TreeState.FINISH:
			return 4;
		case TreeManager.TreeState.Step3:
			return 3;
		case TreeManager.TreeState.Step2:
			return 2;
		case TreeManager.TreeState.WAIT:
			return 1;
		case TreeManager.TreeState.NONE:
			return 0;
		}
		return -1;
	}

	public static Transform GetApiary()
	{
		if (GameController.sInstance == null || GameController.sInstance.m_ApiaryBox == null)
		{
			return null;
		}
		Transform box = GameController.sInstance.m_ApiaryBox.transform;
		return (box.childCount > 0) ? box.GetChild(0) : null;
	}

	/// <summary>The bees of the apiaries (an empty array when there is none).</summary>
	public static Transform[] GetBee()
	{
		List<Transform> bees = new List<Transform>();
		if (GameController.sInstance != null && GameController.sInstance.m_ApiaryBox != null)
		{
			foreach (AnimalManager animal in GameController.sInstance.m_ApiaryBox.GetComponentsInChildren<AnimalManager>())
			{
				if (IsNamed(animal.gameObject, ItemList.BEE.ToString()))
				{
					bees.Add(animal.transform);
				}
			}
		}
		return bees.ToArray();
	}

	public static BrokenFishingObject GetBrokenFishingObject()
	{
		return Object.FindObjectOfType<BrokenFishingObject>();
	}

	public static BrokenExplorerCave GetBrokenExplorerCave()
	{
		return Object.FindObjectOfType<BrokenExplorerCave>();
	}

	public static FishingRodBox GetFishingRodBox()
	{
		return Object.FindObjectOfType<FishingRodBox>();
	}

	/// <summary>The explorer's place of digging, or null.</summary>
	public static ExplorerManager GetExplorer()
	{
		return Object.FindObjectOfType<ExplorerManager>();
	}

	/// <summary>The facility of that kind placed on the island, or null.</summary>
	public static ProcessingFacilityManager GetFacility(ItemList item)
	{
		Transform facility = GameController.GetFacilityTransform(item.ToString());
		return (facility != null) ? facility.GetComponent<ProcessingFacilityManager>() : null;
	}

	/// <summary>
	/// The shop has opened, its shelves up (it reports its open as the open finishes), and is not
	/// closing (it reports its close as the close starts).
	/// </summary>
	public static bool IsShopOpen()
	{
		return ShopDialog.sInstance != null && Singleton<DialogManager>.I.HasOpenedDialog(ShopDialog.sInstance)
			&& ShopDialog.sInstance.GetState() >= PanelState.FINISH_OPEN && ShopDialog.sInstance.GetState() < PanelState.START_CLOSE;
	}

	/// <summary>The facility whose panel is open, or null.</summary>
	public static ProcessingFacilityManager GetOpenFacility()
	{
		if (!UIController.IsOpenProcessingFacilityUI())
		{
			return null;
		}
		ProcessingFacilityUI ui = Object.FindObjectOfType<ProcessingFacilityUI>();
		return (ui != null) ? ui.m_Manager : null;
	}

	/// <summary>The popup of that kind is open (for the object of that name; any when null).</summary>
	public static bool IsPopUpOpen(Tutorial.PopupType type, string name)
	{
		switch (type)
		{
		case Tutorial.PopupType.FACILITY:
			ProcessingFacilityManager facility = GetOpenFacility();
			return facility != null && (name == null || IsNamed(facility.gameObject, name));
		case Tutorial.PopupType.TREE:
			GrowMeter meter = GrowMeter.sInstance;
			return meter != null && meter.gameObject.activeInHierarchy && meter.Tree != null
				&& (name == null || IsNamed(meter.Tree.gameObject, name));
		}
		return false;
	}

	public static Transform GetPopUpRoot(Tutorial.PopupType type)
	{
		switch (type)
		{
		case Tutorial.PopupType.FACILITY:
			ProcessingFacilityUI ui = UIController.IsOpenProcessingFacilityUI() ? Object.FindObjectOfType<ProcessingFacilityUI>() : null;
			return (ui != null) ? ui.transform : null;
		case Tutorial.PopupType.TREE:
			GrowMeter meter = GrowMeter.sInstance;
			return (meter != null && meter.gameObject.activeInHierarchy) ? meter.transform : null;
		}
		return null;
	}

	/// <summary>The item of the open popup of that name, searched through the popup; null when none.</summary>
	public static Transform GetPopUpItem(Tutorial.PopupType type, string itemName)
	{
		Transform root = GetPopUpRoot(type);
		return (root != null) ? FindDeep(root, itemName) : null;
	}

	public static Transform FindDeep(Transform root, string name)
	{
		if (root.name == name)
		{
			return root;
		}
		foreach (Transform child in root)
		{
			Transform found = FindDeep(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>The placed (fixed) objects of that kind on the island.</summary>
	public static int CountPlacedObjects(string itemName)
	{
		int count = 0;
		foreach (ObjectManager obj in Object.FindObjectsOfType<ObjectManager>())
		{
			if (IsNamed(obj, itemName) && obj.IsFixed() && obj != ObjectManager.m_MovingObject)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>The object is of that kind: its item, or its name without "(Clone)".</summary>
	public static bool IsNamed(ObjectManager obj, string itemName)
	{
		return obj != null && (obj.m_Item.ToString() == itemName || IsNamed(obj.gameObject, itemName));
	}

	public static bool IsNamed(GameObject obj, string name)
	{
		return obj != null && name != null && obj.name.Replace("(Clone)", string.Empty) == name;
	}

	/// <summary>The object of the island standing on the cell, or null.</summary>
	public static ObjectManager GetObjectOnCoord(Vector2Int coord)
	{
		foreach (ObjectManager obj in Object.FindObjectsOfType<ObjectManager>())
		{
			if (obj.m_Coord == coord && obj != ObjectManager.m_MovingObject)
			{
				return obj;
			}
		}
		return null;
	}

	/// <summary>The baits the player has, of all kinds.</summary>
	public static int GetBaitCount()
	{
		int count = 0;
		foreach (ItemListParam.InnerClass param in GameController.sInstance.m_ItemList.Param)
		{
			if (param.ShopType == ShopType.FISHINGBAIT)
			{
				count += PlayerController.GetItemCount(param.ObjectName);
			}
		}
		return count;
	}

	/// <summary>A broken rod of the player's that is not being repaired, or NONE.</summary>
	public static ItemList GetBrokenRod()
	{
		if (FishingController.sInstance == null)
		{
			return ItemList.NONE;
		}
		foreach (string rod in FishingController.sInstance.m_RodList.Keys)
		{
			if (FishingController.IsRodBroken(rod) && !FishingController.IsRodRepairing(rod))
			{
				return GameController.GetItemNameByName(rod);
			}
		}
		return ItemList.NONE;
	}

	/// <summary>A rod the shop sells that the player has not bought yet (besides except), or NONE.</summary>
	public static ItemList GetRodToBuy(ItemList except)
	{
		foreach (ItemListParam.InnerClass param in GameController.sInstance.m_ItemList.Param)
		{
			if (param.ShopType == ShopType.FISHINGROD && param.ObjectName != except && param.IsUnlocked()
			&&	!FishingController.GetRodBuyStatus(param.ObjectName.ToString()))
			{
				return param.ObjectName;
			}
		}
		return ItemList.NONE;
	}

	public static bool IsFishingRodDialogOpen()
	{
		return FishingRodDialog._sInstance != null && FishingRodDialog._sInstance.gameObject.activeInHierarchy;
	}
}
