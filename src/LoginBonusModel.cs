/*
 * Login bonus response: item list, added item, grant flag, player state and latest news id;
 * ItemModel is an id and count pair.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LoginBonusModel : BaseModel<LoginBonusModel>
{
	public List<ItemModel> itemList;
	public ItemModel addItem;
	public int mark;
	public bool isAdd;	// 今回、ログインボーナスを付与したかどうか
	public MyModel my;
	public int latestNewsId;	//ニュースの最新Id
}

[Serializable]
public class ItemModel
{
	public int id;
	public int count;
}
