/*
 * Plain parameter holders for fishing boats, fishing routes, fishing results and shop layouts.
 * Each class has a parameterless constructor, so it can be filled field by field. It also has a
 * constructor that copies every argument into the field of the same name. None of the classes
 * validates values or has any other behavior.
 */
using System.Collections.Generic;

//釣りボートパラメータ
public class FisheryBoatParamSettingsModel
{
	public string Name;
	public int UnlockFishingLevel;
	public int MaxUseCount;				//最大使用回数
	public int RepairTime;				//修理にかかる時間
	public int MinResultCount;			//結果の最低回数
	public int MaxResultCount;			//結果の最大回数
	public int Rich1;					//規定値１！大物
	public int Rich2;					//規定値２！普通
	public int Rich3;					//規定値3！小物と汚物

	public FisheryBoatParamSettingsModel() {}

	/// <summary>
	/// Assigns each argument as given with no range checks, so for example a MinResultCount above
	/// MaxResultCount is stored unchanged.
	/// </summary>
	public FisheryBoatParamSettingsModel(string Name,int UnlockFishingLevel,int MaxUseCount,int RepairTime,int MinResultCount,int MaxResultCount,int Rich1,int Rich2,int Rich3)
	{
		this.Name				= Name;
		this.UnlockFishingLevel	= UnlockFishingLevel;
		this.MaxUseCount			= MaxUseCount;
		this.RepairTime			= RepairTime;
		this.MinResultCount		= MinResultCount;
		this.MaxResultCount		= MaxResultCount;
		this.Rich1				= Rich1;
		this.Rich2				= Rich2;
		this.Rich3				= Rich3;
	}
}

//釣り船の行き先マスター
public class FisheryRouteParamSettingsModel
{
	public int Id;					//行き先マスタID
	public string Name;
	public string BoatName;				//釣りボート名
	public int NeedPeople;				//必要搭乗者
	public int FisheryTime;				//釣りにかかる時間秒

	public FisheryRouteParamSettingsModel() {}
	
	public FisheryRouteParamSettingsModel(int Id,string Name, string BoatName, int NeedPeople, int FisheryTime)
	{
		this.Id				= Id;
		this.Name				= Name;
		this.BoatName			= BoatName;
		this.NeedPeople		= NeedPeople;
		this.FisheryTime		= FisheryTime;
	}
}

//釣りの結果マスター
public class FisheryResultParamSettingsModel
{
	public int Id;
	public string Name;
	public string FishName;				//魚の名前
	/// <summary>
	/// Stored exactly as passed; nothing in this class compares or normalizes rates across results.
	/// </summary>
	public float Rate;					//決めた比率
	public int Sea;						//海域

	public FisheryResultParamSettingsModel() {}
	
	public FisheryResultParamSettingsModel(int Id,string Name, string FishName, float Rate, int Sea)
	{
		this.Id				= Id;
		this.Name				= Name;
		this.FishName			= FishName;
		this.Rate				= Rate;
		this.Sea				= Sea;
	}
}

// ビジュアル(View)設計書よりマッピング情報をデシリアライズするクラス

// ビジュアル設計書(上下のレイアウト有)を登録するデータ
public class ShopLayoutData
{
	// 子にリストを持ったデータクラス
	public List<ShopLayoutModel> ShopLayoutList;
	/// <summary>
	/// Unlike ShopLayoutList, this field is named after the constructor's second argument, and both
	/// lists are null until set.
	/// </summary>
	public List<ShopLayoutModel> secondLayout;
	
	public ShopLayoutData() { }

	/// <summary>
	/// Keeps the caller's list references rather than copying them, so later changes to those lists
	/// show up in this object.
	/// </summary>
	public ShopLayoutData(List<ShopLayoutModel> shopLayoutList, List<ShopLayoutModel> _secondLayout)
	{
		ShopLayoutList = shopLayoutList;
		secondLayout = _secondLayout;
	}
}

public class ShopLayoutModel
{
	public string Category;
	public bool IsDeploy;
	public string Name;
	public string BadgeType;
	public string LabelName;
	public string LabelType;
	public string ShelfType;
	/// <summary>
	/// Null after the parameterless constructor; the full constructor stores the caller's list
	/// reference, not a copy.
	/// </summary>
	public List<int> ObjectId;

	public ShopLayoutModel() { }

	public ShopLayoutModel(string category, bool isDeploy, string name, string badgeType, string labelName, string labelType, string shelfType, List<int> objectId)
	{
		this.Category = category;
		this.IsDeploy = isDeploy;
		this.Name = name;
		this.BadgeType = badgeType;
		this.LabelName = labelName;
		this.LabelType = labelType;
		this.ShelfType = shelfType;
		this.ObjectId = objectId;
	}
}
