using System;
using System.Linq;

[Serializable]
public class FlowerSeedGetItemModel : BaseModel<FlowerSeedGetItemModel>
{
    public int type;
    public int itemId;
    public int count;

    /// <summary>
    /// 貰った種類がルビー/コインなのか、他のアイテムなのか確認する
    /// カタログ表示演出を行いたいかの判定に使う
    /// </summary>
    public ItemList GetItemType()
    {
        // Type 1 is ruby and type 2 is coin; anything else is looked up in the item list by
        // itemId.
        if (type == 1)
        {
            return ItemList.RUBY;
        }
        if (type == 2)
        {
            return ItemList.COIN;
        }
        // If no entry matches itemId, FirstOrDefault yields null here, and reading ObjectName
        // throws.
        return GameController.sInstance.m_ItemList.Param.FirstOrDefault(c => c.ObjectId == itemId).ObjectName;
    }
}
