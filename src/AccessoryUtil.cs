/*
 * Static helpers for the accessory shop. OpenAccessoryShopDialog picks a cat in an allowed state,
 * opens the shop for it, and sends it to the building. IsShopReady checks that the shop building
 * is placed and not under construction. The class also converts accessory names, and it finds the
 * WearAccessoryInfo that holds an accessory by searching AccessoryManager's part lists. The shop
 * building's components are looked up once and kept in static fields.
 */
using System.Collections.Generic;
using UnityEngine;


public static class AccessoryUtil
{
	public static int			BEGIN_ITEM_ID = 1434;
	
	private static AmuseBuildingManager	m_TargetAmuse;
	private static ObjectManager		m_TargetAmuseObjectManager;
	
	public static void OpenAccessoryShopDialog(GameObject amuse)
	{
		// The first cat in the returned sequence whose state passes IsAccessoryShopEnableState is
		// chosen. If no cat qualifies, the empty dialog opens instead.
		var cats = CatController.GetNearFreeCat(amuse.transform.localPosition, int.MaxValue);
		Character character = null;
		
		foreach(var cat in cats)
		{
			if(IsAccessoryShopEnableState(cat.State) == true)
			{
				character = cat;
				break;
			}
		}
		
		if(character == null)
		{
			UIController.OpenCatEmptyDialog();
		}
		else
		{
			Tutorial_BuyAccessoryShop.HasTappedAmuse = true;

			// Release進捗管理
			if(EventController.ACCESSORY_NEW_RELEASE_VERSION != 0 &&
				PrefsAccessor.GetAccessoryVersion() < EventController.ACCESSORY_NEW_RELEASE_VERSION)
			{
				PrefsAccessor.SetAccessoryVersion(EventController.ACCESSORY_NEW_RELEASE_VERSION);
			}
			
			// The order of calls is fixed: the dialog opens, then the cat is sent to the building,
			// then all pop-ups close.
			UIController.OpenDialogAccessoryShop(character);
			CatController.Amuse(amuse, character);
			UIController.AllPopUpClose();
		}
	}
	
	/// <summary>
	/// List<WearAccessory> -> normal list. (e.g. Replace CL_XX_XX -> XX_XX)
	/// </summary>
	public static List<string> ToGearNames(WearAccessoryInfo accessoriesList)
	{
		var ret = new List<string>();
		
		foreach(var a in accessoriesList.AccessoryList)
		{
			// Every "CL" in the name is removed, wherever it appears. For example, "CL_01_02"
			// becomes "_01_02".
			ret.Add(a.name.ToString().Replace("CL", string.Empty));
		}
		
		return ret;
	}
	
	/// <summary>
	/// Check shopping can.
	/// </summary>
	public static bool IsShopReady()
	{
		// The lookup repeats on each call until the building is found. It also repeats if a cached
		// component is later destroyed, because Unity then compares it equal to null.
		if(m_TargetAmuse == null)
		{
			var obj = GameController.sInstance.AmuseBox.transform.FindChild(ItemList.ACCESSORYSHOP.ToString());
			
			if(obj != null)
			{
				m_TargetAmuse = obj.GetComponent<AmuseBuildingManager>();
				m_TargetAmuseObjectManager = obj.GetComponent<ObjectManager>();
			}
		}

		// The shop is ready only when both components exist and the object is fixed. It must also
		// be neither building nor waiting for building completion.
		if(m_TargetAmuse != null &&
			m_TargetAmuseObjectManager != null &&
			m_TargetAmuseObjectManager.IsFixed() &&
			m_TargetAmuse.IsBuilding == false && m_TargetAmuse.HasBuildingCompletion == false)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Check namePlate of cat can be enable.
	/// </summary>
	public static bool IsNamePlateEnableState(CharacterState state)
	{
		return IsShopReady() && IsAccessoryShopEnableState(state);
	}
	
	/// <summary>
	/// Check the state can use the accessory shop.
	/// </summary>
	public static bool IsAccessoryShopEnableState(CharacterState state)
	{
		// Only Walk, Glad, Sleep and Focus allow the shop; every other state returns false.
		switch(state)
		{
			case CharacterState.Walk:
			case CharacterState.Glad:
			case CharacterState.Sleep:
			case CharacterState.Focus:
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Get Quotation Accessory.
	/// </summary>
	/// <returns name="WearAccessoryInfo">System.Null if Quotation Is not found</returns>
	public static WearAccessoryInfo GetWearAccessoryInfo(Accessory accessory)
	{
		var list = new List<WearAccessoryInfo>();
		
		// One accessory part can match several body parts, so the matching lists are joined in the
		// order Head to BodyDown. The first wear whose AccessoryDictionary holds the name wins.
		if(AccessoryPartUtil.IsHeadContain(accessory.part))
		{
			list.AddRange(AccessoryManager.GetInstance().m_PartPrefabs.Head);
		}
		
		if(AccessoryPartUtil.IsEyeContain(accessory.part))
		{
			list.AddRange(AccessoryManager.GetInstance().m_PartPrefabs.Eye);
		}
		
		if(AccessoryPartUtil.IsMouthContain(accessory.part))
		{
			list.AddRange(AccessoryManager.GetInstance().m_PartPrefabs.Mouth);
		}
		
		if(AccessoryPartUtil.IsBodyUpContain(accessory.part))
		{
			list.AddRange(AccessoryManager.GetInstance().m_PartPrefabs.BodyUp);
		}
		
		if(AccessoryPartUtil.IsBodyDownContain(accessory.part))
		{
			list.AddRange(AccessoryManager.GetInstance().m_PartPrefabs.BodyDown);
		}
		
		foreach(var wear in list)
		{
			if(wear.AccessoryDictionary.ContainsKey(accessory.name))
			{
				return wear;
			}
		}
		
		Debug.LogError("Accessory not found " + accessory.name);
		return null;
	}
}
