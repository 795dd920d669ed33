/*
 * Holds the accessory prefab info for five body parts (Head, Eye, Mouth, BodyUp, BodyDown) as
 * lists, and builds name-keyed dictionaries from them in Initialize. GetWearAccessoryInfo reads
 * only those dictionaries, so it finds entries only after Initialize has filled them. The other
 * two methods rewrite ShopType on rows of GameController's shared item list. UpdateItemLIst sets
 * one row to buyable or non-buyable. ResetItemList turns every buyable row that belongs to a
 * listed accessory back to non-buyable.
 */
using System.Collections.Generic;

public class AccessoryManager : EL_Singleton<AccessoryManager>
{
	[System.Serializable]
	public class PartPrefabs
	{
		/// <summary>
		/// Key:dictionary prefab name.
		/// </summary>
		public List<WearAccessoryInfo>			Head;
		/// <summary>
		/// Each D* dictionary mirrors the list above it, keyed by each entry's name. It starts
		/// empty and is filled only by Initialize.
		/// </summary>
		public Dictionary<string, WearAccessoryInfo>		DHead = new Dictionary<string, WearAccessoryInfo>();
		public List<WearAccessoryInfo>			Eye;
		public Dictionary<string, WearAccessoryInfo>		DEye = new Dictionary<string, WearAccessoryInfo>();
		public List<WearAccessoryInfo>			Mouth;
		public Dictionary<string, WearAccessoryInfo>		DMouth = new Dictionary<string, WearAccessoryInfo>();
		public List<WearAccessoryInfo>			BodyUp;
		public Dictionary<string, WearAccessoryInfo>		DBodyUp = new Dictionary<string, WearAccessoryInfo>();
		public List<WearAccessoryInfo>			BodyDown;
		public Dictionary<string, WearAccessoryInfo>		DBodyDown = new Dictionary<string, WearAccessoryInfo>();

		public PartPrefabs()
		{
			Head		= new List<WearAccessoryInfo>();
			Eye			= new List<WearAccessoryInfo>();
			Mouth		= new List<WearAccessoryInfo>();
			BodyUp		= new List<WearAccessoryInfo>();
			BodyDown	= new List<WearAccessoryInfo>();
		}
	}
	
	public PartPrefabs m_PartPrefabs = new PartPrefabs();
	
	
	/// <summary>
	/// Initialize.
	/// </summary>
	protected override void Initialize()
	{
		// The dictionary is recreated before filling, so calling Initialize again does not add
		// duplicates. Two entries with the same name in one list make Add throw.
		m_PartPrefabs.DHead	= new Dictionary<string, WearAccessoryInfo>();
		m_PartPrefabs.Head.ForEach((wear) => m_PartPrefabs.DHead.Add(wear.name, wear));

		m_PartPrefabs.DEye	= new Dictionary<string, WearAccessoryInfo>();
		m_PartPrefabs.Eye.ForEach((wear) => m_PartPrefabs.DEye.Add(wear.name, wear));

		m_PartPrefabs.DMouth	= new Dictionary<string, WearAccessoryInfo>();
		m_PartPrefabs.Mouth.ForEach((wear) => m_PartPrefabs.DMouth.Add(wear.name, wear));

		m_PartPrefabs.DBodyUp	= new Dictionary<string, WearAccessoryInfo>();
		m_PartPrefabs.BodyUp.ForEach((wear) => m_PartPrefabs.DBodyUp.Add(wear.name, wear));

		m_PartPrefabs.DBodyDown	= new Dictionary<string, WearAccessoryInfo>();
		m_PartPrefabs.BodyDown.ForEach((wear) => m_PartPrefabs.DBodyDown.Add(wear.name, wear));
	}
	
	
	/// <summary>
	/// Get WearAccessoryInfo.
	/// </summary>
	/// <returns name="WearAccessoryInfo">null if itemList isn't found.</returns>
	public WearAccessoryInfo GetWearAccessoryInfo(ItemList itemList)
	{
		// The lookup key is the enum value's ToString text. Parts are checked in the order Head,
		// Eye, Mouth, BodyUp, BodyDown, so a name present in two parts resolves to the earlier
		// one.
		if(m_PartPrefabs.DHead.ContainsKey(itemList.ToString()))
			return m_PartPrefabs.DHead[itemList.ToString()];

		if(m_PartPrefabs.DEye.ContainsKey(itemList.ToString()))
			return m_PartPrefabs.DEye[itemList.ToString()];
		
		if(m_PartPrefabs.DMouth.ContainsKey(itemList.ToString()))
			return m_PartPrefabs.DMouth[itemList.ToString()];

		if(m_PartPrefabs.DBodyUp.ContainsKey(itemList.ToString()))
			return m_PartPrefabs.DBodyUp[itemList.ToString()];
		
		if(m_PartPrefabs.DBodyDown.ContainsKey(itemList.ToString()))
			return m_PartPrefabs.DBodyDown[itemList.ToString()];

		return null;
	}
	
	
	/// <summary>
	/// Update Itemlist with inventory info.
	/// </summary>
	public void UpdateItemLIst(int itemId, bool isBuyable, float rem)
	{
		// itemId is used directly as an index into Param. Ids at or past the end return without
		// change, and the id must not be negative.
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		
		if(itemId >= itemList.Param.Length)
			return;
		
		ItemListParam.InnerClass param = itemList.Param[itemId];
		// Only rows already marked as accessories are touched; rows with any other shop type keep
		// it.
		if(param != null && (param.ShopType == ShopType.ACCESSORIES_BUYABLE || param.ShopType == ShopType.ACCESSORIES_NONBUYABLE))
		{
			// Either condition makes the row non-buyable. For example, isBuyable true with rem 0
			// gives NONBUYABLE, and isBuyable true with rem 0.5 gives BUYABLE.
			if(!isBuyable || rem <= 0)
				itemList.Param[itemId].ShopType = ShopType.ACCESSORIES_NONBUYABLE;
			else
				itemList.Param[itemId].ShopType = ShopType.ACCESSORIES_BUYABLE;
		}
	}
	
	
	/// <summary>
	/// Reset Itemlist info. BUYABLE -> NONBUYABLE.
	/// </summary>
	public void ResetItemList()
	{
		// The same check runs over all five part lists. BUYABLE rows become NONBUYABLE, and rows
		// already NONBUYABLE are left as they are.
		ItemListParam itemList = GameController.sInstance.m_ItemList;
		
		foreach(WearAccessoryInfo wear in m_PartPrefabs.Head)
		{
			// An id of -1 is skipped; any other id must be a valid index into Param.
			int id = (int)wear.ToItemList();
			
			if(id != -1 && itemList.Param[id] != null && itemList.Param[id].ShopType == ShopType.ACCESSORIES_BUYABLE)
				itemList.Param[id].ShopType = ShopType.ACCESSORIES_NONBUYABLE;
		}
		
		foreach(WearAccessoryInfo wear in m_PartPrefabs.Eye)
		{
			int id = (int)wear.ToItemList();
			
			if(id != -1 && itemList.Param[id] != null && itemList.Param[id].ShopType == ShopType.ACCESSORIES_BUYABLE)
				itemList.Param[id].ShopType = ShopType.ACCESSORIES_NONBUYABLE;
		}
			
		foreach(WearAccessoryInfo wear in m_PartPrefabs.Mouth)
		{
			int id = (int)wear.ToItemList();
			
			if(id != -1 && itemList.Param[id] != null && itemList.Param[id].ShopType == ShopType.ACCESSORIES_BUYABLE)
				itemList.Param[id].ShopType = ShopType.ACCESSORIES_NONBUYABLE;
		}
				
		foreach(WearAccessoryInfo wear in m_PartPrefabs.BodyUp)
		{
			int id = (int)wear.ToItemList();
			
			if(id != -1 && itemList.Param[id] != null && itemList.Param[id].ShopType == ShopType.ACCESSORIES_BUYABLE)
				itemList.Param[id].ShopType = ShopType.ACCESSORIES_NONBUYABLE;
		}
		
		foreach(WearAccessoryInfo wear in m_PartPrefabs.BodyDown)
		{
			int id = (int)wear.ToItemList();
			
			if(id != -1 && itemList.Param[id] != null && itemList.Param[id].ShopType == ShopType.ACCESSORIES_BUYABLE)
				itemList.Param[id].ShopType = ShopType.ACCESSORIES_NONBUYABLE;
		}
	}
}
