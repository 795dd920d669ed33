/*
 * Holds the serialized boat parameter rows. OnEnable indexes them by Name so that GetParamByName
 * returns the matching row, or null when there is none.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FisheryBoatParam : DataClassBase {
	

	public Param[] Params;
	private Dictionary<ItemList, Param> paramTable;
	
	
	[System.Serializable]
	public class Param : System.ICloneable
	{

		public ItemList Name;
		public int UnlockFishingLevel;
		public int MaxUseCount;
		public int RepairTime;
		public int MinResultCount;
		public int MaxResultCount;
		public int Rich1;
		public int Rich2;
		public int Rich3;
		
		public object Clone()
		{
			// A shallow copy is enough because every field is a value type.
			return base.MemberwiseClone ();
		}
		public void Copy( Param _param )
		{
			Name = _param.Name;
			UnlockFishingLevel = _param.UnlockFishingLevel;
			MaxUseCount = _param.MaxUseCount;
			RepairTime = _param.RepairTime;
			MinResultCount = _param.MinResultCount;
			MaxResultCount = _param.MaxResultCount;

			Rich1 = _param.Rich1;
			Rich2 = _param.Rich2;
			Rich3 = _param.Rich3;
		}
	}

	
	
	private void _CreateTable()
	{
		paramTable = new Dictionary<ItemList,Param>();
		if( Params != null)
		{
			// テーブルに入れていく
			foreach( Param param in Params )
			{
				// Dictionary.Add throws on a repeated Name, which stops table creation at that
				// row.
				paramTable.Add( param.Name, param);
			}
		}
	}	
	
	
	// Use this for initialization
	void OnEnable () {
		_CreateTable();
	}
	
	public Param GetParamByName(ItemList name)
	{
		// paramTable is built in OnEnable, so lookups need that to have run first.
		if( paramTable.ContainsKey(name) == false)
		{
			return null;
		}
		return paramTable[name];
	}	
}
