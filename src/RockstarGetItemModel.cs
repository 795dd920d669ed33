/*
 * Received item with type and count; GetItemType maps type 1 to RUBY, 2 to COIN and any other type
 * to NONE, with no item list lookup.
 */
using System;

[Serializable]
public class RockstarGetItemModel : BaseModel<RockstarGetItemModel>
{
    public int type;
    public int count;

    /// <summary>
    /// 貰った種類がルビー/コインなのか、他のアイテムなのか確認する
    /// カタログ表示演出を行いたいかの判定に使う
    /// </summary>
    public ItemList GetItemType()
    {
        if (type == 1)
        {
            return ItemList.RUBY;
        }
        if (type == 2)
        {
            return ItemList.COIN;
        }
        return ItemList.NONE;
    }
}
