/*
 * Maps a deposit's type code to an item kind. Type 1 gives RUBY and type 2 gives COIN. Any other
 * type looks up itemId in the shared item list.
 */
using System;
using System.Linq;

[Serializable]
public class TwitterDepositModel : BaseModel<TwitterDepositModel>
{
	public int type;
	public int itemId;
	public int count;
	
	public ItemList GetItemType()
	{
		if(type == 1)
		{
			return ItemList.RUBY;
		}
		
		if(type == 2)
		{
			return ItemList.COIN;
		}
		
		ItemListParam.InnerClass ic = GameController.sInstance.m_ItemList.Param.FirstOrDefault(c => c.ObjectId == itemId);
		return ic.ObjectName;
	}
}
