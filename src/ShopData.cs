/*
 * Builds the shelf-by-shelf contents of the shop from layout settings, player progress and save
 * data. GetShopItemData and GetShopCategoryData walk the layout list for the current map, turn
 * each object id into a ShopItem.Data through CreateShopItemDataById, and pack the results into
 * ShopShelf.Data shelves of up to four items, unlocked items first and then the nearest tier of
 * locked ones. SetShelfIndex numbers the shelves last. Each item's display state comes from
 * CheckShopItemDisplayType, which runs hidden, cat shop, in-box, sold-out and locked tests in
 * turn. The sold-out tests compare allowances summed from the level table against what the player
 * already owns on both islands. The class holds only readonly settings and reads everything else
 * from the game's singletons at call time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopData
{
    /// <summary>
    /// Capacity of one shelf: a shelf is closed and a new one started when it reaches this count.
    /// For layouts whose IsDeploy is false, filling stops at one below it, so such a layout yields
    /// a single shelf of at most three items.
    /// </summary>
    private readonly int SHOP_ITEM_MAX_NUM_IN_SHELF = 4;

    /// <summary>
    /// Player level from which locked items are added to the shelves at all; below it only items
    /// that pass the unlocked path appear.
    /// </summary>
    private readonly int SHOW_LOCKED_ITEM_LEVEL = 10;

    /// <summary>
    /// No setup is needed, because every method reads its inputs from the game's singletons when
    /// called.
    /// </summary>
    public ShopData()
    {
    }

    /// <summary>
    /// Returns the shelves for every non-box layout of the current map, concatenated in layout
    /// order and indexed from 0. Returns an empty list when ShopLayoutSettings has no layout data.
    /// </summary>
    public List<ShopShelf.Data> GetShopItemData()
    {
        List<ShopShelf.Data> list = new List<ShopShelf.Data>();
        List<ShopLayoutModel> list2 = null;
        // The second island has its own layout list; any other map type uses the default list.
        if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
        {
            list2 = ShopLayoutSettings.I.ShopLayoutData?.secondLayout;
        }
        else
        {
            list2 = ShopLayoutSettings.I.ShopLayoutData?.ShopLayoutList;
        }

        // Both branches above yield null when the layout data is missing, so this check also keeps
        // the foreach off a null list.
        if (ShopLayoutSettings.I.ShopLayoutData != null)
        {
            foreach (ShopLayoutModel item in list2)
            {
                // Box layouts are left out here; their contents come from the player's box and are
                // built only by GetShopCategoryData.
                ShopLayoutModel shopLayoutModel = ((!(item.Category == BOX_ITEM_CATEGORY_NAME)) ? item : null);
                if (shopLayoutModel != null)
                {
                    // list3 collects the finished shelves of this layout. list4, list5 and list6
                    // hold locked items, split by which level gates them, so they can be placed
                    // after the unlocked ones.
                    List<ShopShelf.Data> list3 = new List<ShopShelf.Data>();
                    List<ShopItem.Data> list4 = new List<ShopItem.Data>();
                    List<ShopItem.Data> list5 = new List<ShopItem.Data>();
                    List<ShopItem.Data> list6 = new List<ShopItem.Data>();
                    // The first shelf is made up front from the layout; shelves opened later in
                    // the loops get a blank badge and label and label type NONE.
                    var data = new ShopShelf.Data(shopLayoutModel);
                    foreach (int objectId in shopLayoutModel.ObjectId)
                    {
                        // The object id is mapped to the item's ItemList value through its
                        // parameter row, and that value serves as the item id from here on.
                        int num = (int)GameController.GetItemParamByObjectId(objectId).ObjectName;
                        var item1 = GameController.GetItemParam((ItemList)num);
                        var data2 = CreateShopItemDataById(num);
                        // Hidden items, items without a parameter row and items whose feature is
                        // still locked are dropped without being placed or bucketed.
                        if (
                            data2 == null ||
                            data2.m_displayType == ShopItem.DisplayType.NONE ||
                            item1 == null ||
                            !FunctionController.I.IsFunctionUnlocked(item1.FunctionType)
                        )
                        {
                        }
                        else if (data2.m_displayType == ShopItem.DisplayType.SHOP_LOCKED)
                        {
                            // Locked items are bucketed: those gated by both player and fishing
                            // level go to list6, those gated by player level only go to list4, and
                            // the rest go to list5. The rest includes items gated only by fishing
                            // level and items whose unlock level came back as 0.
                            if (GetUnlockLevel((ItemList)num) > 0 && GetUnlockFishingLevel((ItemList)num) > 0)
                            {
                                list6.Add(data2);
                            }
                            else if (GetUnlockLevel((ItemList)num) > 0)
                            {
                                list4.Add(data2);
                            }
                            else
                            {
                                list5.Add(data2);
                            }
                        }
                        else
                        {
                            // A layout that is not deployed stops taking unlocked items once its
                            // shelf holds three. The loop still continues, so locked items keep
                            // being bucketed. Because the shelf never reaches four on this path,
                            // data never becomes null here.
                            if (
                                !shopLayoutModel.IsDeploy &&
                                data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF - 1
                            )
                            {
                                continue;
                            }

                            // data is null only after a full shelf was closed below, which happens
                            // only for deployed layouts.
                            if (data == null)
                            {
                                data = new ShopShelf.Data(shopLayoutModel);
                                data.m_badgeName = string.Empty;
                                data.m_labelType = "NONE";
                                data.m_labelName = string.Empty;
                            }

                            // Only items whose own IsUnlocked is true are placed, so a sold-out or
                            // in-box item failing that test is dropped.
                            if (item1.IsUnlocked())
                            {
                                data.m_itemDataList.Add(data2);
                                // Example: the fourth item closes the shelf into list3, and the
                                // next placed item opens a fresh one.
                                if (data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF)
                                {
                                    list3.Add(data);
                                    data = null;
                                }
                            }
                        }
                    }

                    // Locked items are shown only from SHOW_LOCKED_ITEM_LEVEL on, and only the
                    // nearest tier of each bucket.
                    if (PlayerController.GetLevel() >= SHOW_LOCKED_ITEM_LEVEL)
                    {
                        // List.Sort is not stable, so items with equal levels may come out in any
                        // order.
                        list4.Sort(CompareByUnlockLevel);
                        list5.Sort(CompareByUnlockFishingLevel);
                        ShopItem.Data data3 = null;
                        ShopItem.Data data4;
                        // Takes items from the lowest player unlock level only. Example: sorted
                        // levels 12, 12, 15 place the two level-12 items and stop before 15.
                        foreach (var data5 in list4)
                        {
                            data4 = data5;
                            // The same three-item cap for non-deployed layouts applies as in the
                            // unlocked loop.
                            if (!shopLayoutModel.IsDeploy &&
                                data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF - 1)
                            {
                                break;
                            }

                            // data3 holds the last placed item, and a change in unlock level ends
                            // the tier.
                            if (data3 != null && data3.m_unlockLevel != data4.m_unlockLevel)
                            {
                                break;
                            }

                            if (data == null)
                            {
                                data = new ShopShelf.Data(shopLayoutModel);
                                data.m_badgeName = string.Empty;
                                data.m_labelType = "NONE";
                                data.m_labelName = string.Empty;
                            }

                            if (data4 != null)
                            {
                                data.m_itemDataList.Add(data4);
                                data3 = data4;
                            }

                            if (data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF)
                            {
                                list3.Add(data);
                                data = null;
                            }
                        }

                        // Items gated by fishing level are only offered once the fishing feature
                        // reports it has been extended.
                        if (FishingController.sInstance.HasExtended())
                        {
                            // The reset makes the fishing tier start fresh instead of comparing
                            // against the last player-level item.
                            data3 = null;
                            foreach (var data2 in list5)
                            {
                                if (!shopLayoutModel.IsDeploy &&
                                    data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF - 1)
                                {
                                    break;
                                }

                                // Example: sorted fishing levels 3, 3, 5 place the two level-3
                                // items.
                                if (data3 != null && data3.m_unlockFishingLevel != data2.m_unlockFishingLevel)
                                {
                                    break;
                                }

                                if (data == null)
                                {
                                    data = new ShopShelf.Data(shopLayoutModel);
                                    data.m_badgeName = string.Empty;
                                    data.m_labelType = "NONE";
                                    data.m_labelName = string.Empty;
                                }

                                if (data2 != null)
                                {
                                    data.m_itemDataList.Add(data2);
                                    data3 = data2;
                                }

                                if (data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF)
                                {
                                    list3.Add(data);
                                    data = null;
                                }
                            }

                            // Items gated by both levels are all appended with no sorting and no
                            // tier cut; only the shelf cap stops them.
                            foreach (var data2 in list6)
                            {
                                if (!shopLayoutModel.IsDeploy &&
                                    data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF - 1)
                                {
                                    break;
                                }

                                if (data == null)
                                {
                                    data = new ShopShelf.Data(shopLayoutModel);
                                    data.m_badgeName = string.Empty;
                                    data.m_labelType = "NONE";
                                    data.m_labelName = string.Empty;
                                }

                                if (data2 != null)
                                {
                                    data.m_itemDataList.Add(data2);
                                    data3 = data2;
                                }

                                if (data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF)
                                {
                                    list3.Add(data);
                                    data = null;
                                }
                            }
                        }
                    }

                    // A partly filled last shelf is kept. An empty one, as when every item was
                    // dropped, is discarded so no blank shelf is shown.
                    if (data != null && data.m_itemDataList.Count > 0)
                    {
                        list3.Add(data);
                        data = null;
                    }

                    // Shelves of this layout follow those of earlier layouts.
                    foreach (var ocb in list3)
                    {
                        list.Add(ocb);
                    }
                }
            }
        }

        // Indices run across all layouts, not per layout.
        return SetShelfIndex(list);
    }

    /// <summary>
    /// Returns the shelves of the first layout on the current map whose category equals category,
    /// with every shelf marked deployed. Unlike GetShopItemData, it includes the box category and
    /// never applies the three-item cap. Returns an empty list when no layout matches or the layout
    /// data is missing.
    /// </summary>
    public List<ShopShelf.Data> GetShopCategoryData(string category)
    {
        List<ShopShelf.Data> list = new List<ShopShelf.Data>();
        List<ShopLayoutModel> list2 = null;
        if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
        {
            list2 = ShopLayoutSettings.I.ShopLayoutData?.secondLayout;
        }
        else
        {
            list2 = ShopLayoutSettings.I.ShopLayoutData?.ShopLayoutList;
        }

        if (ShopLayoutSettings.I.ShopLayoutData != null)
        {
            foreach (ShopLayoutModel item in list2)
            {
                // For the box category, the layout's object ids are rewritten from the player's
                // box. A null result means the box held nothing usable, and the layout is skipped.
                ShopLayoutModel shopLayoutModel = ((!(item.Category == BOX_ITEM_CATEGORY_NAME))
                    ? item
                    : CreateStoreItemData(item));
                if (shopLayoutModel == null)
                {
                    continue;
                }

                // string.Equals here is an ordinal, case-sensitive match.
                if (!shopLayoutModel.Category.Equals(category))
                {
                    continue;
                }

                List<ShopShelf.Data> list3 = new List<ShopShelf.Data>();
                List<ShopItem.Data> list4 = new List<ShopItem.Data>();
                List<ShopItem.Data> list5 = new List<ShopItem.Data>();
                List<ShopItem.Data> list6 = new List<ShopItem.Data>();
                // item and shopLayoutModel are the same object here, since CreateStoreItemData
                // returns the layout it was given.
                var data = new ShopShelf.Data(item);
                foreach (int objectId in item.ObjectId)
                {
                    int num = (int)GameController.GetItemParamByObjectId(objectId).ObjectName;
                    var item1 = GameController.GetItemParam((ItemList)num);
                    var data2 = CreateShopItemDataById(num);
                    // Filtering and bucketing follow the same rules as in GetShopItemData.
                    if (
                        data2 == null ||
                        data2.m_displayType == ShopItem.DisplayType.NONE ||
                        item1 == null ||
                        !FunctionController.I.IsFunctionUnlocked(item1.FunctionType)
                    )
                    {
                    }
                    else if (data2.m_displayType == ShopItem.DisplayType.SHOP_LOCKED)
                    {
                        if (GetUnlockLevel((ItemList)num) > 0 && GetUnlockFishingLevel((ItemList)num) > 0)
                        {
                            list6.Add(data2);
                        }
                        else if (GetUnlockLevel((ItemList)num) > 0)
                        {
                            list4.Add(data2);
                        }
                        else
                        {
                            list5.Add(data2);
                        }
                    }
                    else
                    {
                        // A fresh shelf is opened after a full one was closed.
                        if (data == null)
                        {
                            data = new ShopShelf.Data(item);
                            data.m_badgeName = string.Empty;
                            data.m_labelType = "NONE";
                            data.m_labelName = string.Empty;
                        }

                        if (item1.IsUnlocked())
                        {
                            data.m_itemDataList.Add(data2);
                            if (data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF)
                            {
                                list3.Add(data);
                                data = null;
                            }
                        }
                    }
                }

                // Locked tiers are added as in GetShopItemData, but without the three-item cap.
                if (PlayerController.GetLevel() >= SHOW_LOCKED_ITEM_LEVEL)
                {
                    list4.Sort(CompareByUnlockLevel);
                    list5.Sort(CompareByUnlockFishingLevel);
                    ShopItem.Data data3 = null;
                    foreach (var data4 in list4)
                    {
                        // Tier cut: only items sharing the lowest player unlock level are placed.
                        if (data3 != null && data3.m_unlockLevel != data4.m_unlockLevel)
                        {
                            break;
                        }

                        if (data == null)
                        {
                            data = new ShopShelf.Data(item);
                            data.m_badgeName = string.Empty;
                            data.m_labelType = "NONE";
                            data.m_labelName = string.Empty;
                        }

                        if (data4 != null)
                        {
                            data.m_itemDataList.Add(data4);
                            data3 = data4;
                        }

                        if (data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF)
                        {
                            list3.Add(data);
                            data = null;
                        }
                    }

                    if (FishingController.sInstance.HasExtended())
                    {
                        data3 = null;
                        foreach (var data2 in list5)
                        {
                            // Tier cut: only items sharing the lowest fishing unlock level are
                            // placed.
                            if (data3 != null && data3.m_unlockFishingLevel != data2.m_unlockFishingLevel)
                            {
                                break;
                            }

                            if (data == null)
                            {
                                data = new ShopShelf.Data(item);
                                data.m_badgeName = string.Empty;
                                data.m_labelType = "NONE";
                                data.m_labelName = string.Empty;
                            }

                            if (data2 != null)
                            {
                                data.m_itemDataList.Add(data2);
                                data3 = data2;
                            }

                            if (data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF)
                            {
                                list3.Add(data);
                                data = null;
                            }
                        }

                        // All items gated by both levels follow, unsorted and with no tier cut.
                        foreach (var data2 in list6)
                        {
                            if (data == null)
                            {
                                data = new ShopShelf.Data(item);
                                data.m_badgeName = string.Empty;
                                data.m_labelType = "NONE";
                                data.m_labelName = string.Empty;
                            }

                            if (data2 != null)
                            {
                                data.m_itemDataList.Add(data2);
                                data3 = data2;
                            }

                            if (data.m_itemDataList.Count == SHOP_ITEM_MAX_NUM_IN_SHELF)
                            {
                                list3.Add(data);
                                data = null;
                            }
                        }
                    }
                }

                if (data != null && data.m_itemDataList.Count > 0)
                {
                    list3.Add(data);
                    data = null;
                }

                foreach (var ocb in list3)
                {
                    // Shelves from this method are flagged deployed, whatever the layout's own
                    // IsDeploy says.
                    ocb.m_isDeploy = true;
                    list.Add(ocb);
                }

                // Only the first matching layout is used; later layouts with the same category are
                // ignored.
                break;
            }
        }

        return SetShelfIndex(list);
    }

    /// <summary>
    /// Replaces layout.ObjectId with the object ids of the items in the player's box and returns
    /// the same layout, or null when no entry other than NONE is there. The layout passed in is
    /// changed in place, so its earlier ids are lost.
    /// </summary>
    public ShopLayoutModel CreateStoreItemData(ShopLayoutModel layout)
    {
        Dictionary<ItemList, int> box = PlayerController.GetBox();

        // Sorting by the ItemList key and then inserting each id at the front leaves the list in
        // descending enum order. Example: keys A then B give [A], then [B, A].
        var sortedDictionary = new SortedDictionary<ItemList, int>(box);
        layout.ObjectId.Clear();
        foreach (KeyValuePair<ItemList, int> keyValuePair in sortedDictionary)
        {
            // NONE entries are skipped. Only the keys of the box are read, not the counts.
            if (keyValuePair.Key == ItemList.NONE)
            {
                continue;
            }

            layout.ObjectId.Insert(0, GameController.GetItemParam(keyValuePair.Key).ObjectId);
        }

        if (layout.ObjectId.Count > 0)
        {
            return layout;
        }

        return null;
    }

    /// <summary>
    /// Writes each shelf's position into m_index, starting at 0, and returns the same list
    /// instance. Example: three shelves get 0, 1 and 2.
    /// </summary>
    private List<ShopShelf.Data> SetShelfIndex(List<ShopShelf.Data> dataList)
    {
        int num = 0;
        foreach (var data in dataList)
        {
            data.m_index = num;
            num++;
        }

        return dataList;
    }

    /// <summary>
    /// Builds the display record for one item: price and currency, unlock levels, display type and
    /// sold-out flag. m_itemId keeps the id passed in, even when the later lookups use another id.
    /// </summary>
    private ShopItem.Data CreateShopItemDataById(int itemId)
    {
        ShopItem.Data data = new ShopItem.Data();
        ItemListParam.InnerClass itemParam = GameController.GetItemParam((ItemList)itemId);
        data.m_itemId = itemId;
        // The second cruise ship entry reads its prices and states from the ship item that matches
        // the current cruise ship level. If no such data is found, the original id is kept.
        if (itemId == (int)ItemList.CRUISESHIP_02)
        {
            ItemListParam.InnerClass cruiseShipData
                = GameController.GetCruiseShipData(MapController.GetCruiseShipLevel(1));
            if (cruiseShipData != null)
            {
                itemId = (int)cruiseShipData.ObjectName;
            }
        }

        data.m_purchaseType = ShopPurchaseType.NONE;
        int coinPrice = GameController.GetCoinPrice((ItemList)itemId);
        int rubyPrice = GameController.GetRubyPrice((ItemList)itemId);
        int catCoinPrice = GameController.GetCatCoinPrice((ItemList)itemId);
        // A single currency is set only when exactly one of the coin and ruby prices is positive.
        // Example: coin 500 with ruby 0 gives COIN at 500, while coin 500 with ruby 10 leaves NONE
        // and m_price unset.
        if (coinPrice > 0 && rubyPrice <= 0)
        {
            data.m_purchaseType = ShopPurchaseType.COIN;
            data.m_price = coinPrice;
        }
        else if (coinPrice <= 0 && rubyPrice > 0)
        {
            data.m_purchaseType = ShopPurchaseType.RUBY;
            data.m_price = rubyPrice;
        }

        // The cat coin price is OR-ed in on top of any coin or ruby type. Example: coin 0, ruby 0
        // and cat coin 20 give NONE with CATCOIN set and m_catCoinPrice 20.
        if (catCoinPrice > 0)
        {
            data.m_purchaseType |= ShopPurchaseType.CATCOIN;
            data.m_catCoinPrice = catCoinPrice;
        }

        data.m_unlockLevel = GetUnlockLevel((ItemList)itemId);
        data.m_unlockFishingLevel = GetUnlockFishingLevel((ItemList)itemId);
        // CheckShopItemDisplayType and the line after it each call IsSoldOut, so the sold-out
        // checks run twice per item.
        data.m_displayType = CheckShopItemDisplayType(itemId);
        data.m_isSoldOut = IsSoldOut((ItemList)itemId);
        return data;
    }

    /// <summary>
    /// Picks one display state, checking in priority order so the first match wins. Cat shop items
    /// skip the box, sold-out and lock tests: the color in use shows as SOLD_OUT and every other
    /// color as SHOP_UNLOCKED. An item that is both in the box and sold out shows as SHOP_IN_BOX.
    /// </summary>
    private ShopItem.DisplayType CheckShopItemDisplayType(int itemId)
    {
        ShopItem.DisplayType displayType = ShopItem.DisplayType.NONE;
        ItemList itemList = (ItemList)itemId;
        if (IsDisplayNone(itemList))
        {
            displayType = ShopItem.DisplayType.NONE;
        }
        else if (IsCatShop(itemList))
        {
            if (IsCatShopUsingColor(itemList))
            {
                displayType = ShopItem.DisplayType.SOLD_OUT;
            }
            else
            {
                displayType = ShopItem.DisplayType.SHOP_UNLOCKED;
            }
        }
        else if (IsInBox(itemList))
        {
            displayType = ShopItem.DisplayType.SHOP_IN_BOX;
        }
        else if (IsSoldOut(itemList))
        {
            displayType = ShopItem.DisplayType.SOLD_OUT;
        }
        else if (IsLocked(itemList))
        {
            displayType = ShopItem.DisplayType.SHOP_LOCKED;
        }
        else
        {
            displayType = ShopItem.DisplayType.SHOP_UNLOCKED;
        }

        return displayType;
    }

    /// <summary>
    /// Decides whether an item can no longer be bought. Bought rods and boats are sold out first. A
    /// set of items then return from the item switch with their own rule, and every other item
    /// falls through to the animal and facility checks.
    /// </summary>
    private bool IsSoldOut(ItemList item)
    {
        ItemListParam.InnerClass itemParam = GameController.GetItemParam(item);
        switch (itemParam.ShopType)
        {
            case ShopType.FISHINGROD:
                // Purchase status is looked up by the enum name string. A rod or boat not yet
                // bought goes on to the checks below.
                if (FishingController.GetRodBuyStatus(item.ToString()))
                {
                    return true;
                }

                break;
            case ShopType.FISHERYBOAT:
                if (FisheryController.GetBoatBuyStatus(item.ToString()))
                {
                    return true;
                }

                break;
        }

        switch (item)
        {
            case ItemList.EXTENDSHOP:
                // The shop extension is sold out once the shop level is 4.
                return ShopLevelController.GetShopLevel() == 4;
            case ItemList.CRUISESHIP_EXTEND:
                return MapController.GetCruiseShipLevel()
                       >= CruiseShipInfo.KIND.SS;
            case ItemList.NYANKO:
                // Sold out once the player owns as many cats as the level table allows.
                return GetBuyableNyankoCount() <= PlayerController.GetTotalCatCount();
            // Fields are counted across both islands: the current island's placed fields come from
            // the scene, the other island's from save data, plus those in the box. Example: an
            // allowance of 4 plus 6 from the level table is 10, and 2 in the box, 5 here and 3 on
            // the other island make 10, so fields are sold out.
            case ItemList.FIELD:
            {
                int countInBox = PlayerController.GetCountInBox(item);
                int num = 0;
                int num2 = 0;
                if (PlayerController.I.GetMapType() == MAP_TYPE.FIRST_MAP)
                {
                    num = GameController.sInstance.m_FieldBox.transform.childCount;
                    // With no second island save, the other island contributes 0.
                    if (SaveDataManager.GetSaveData().m_secondIslandData != null)
                    {
                        num2 = SaveDataManager.GetSaveData().m_secondIslandData.field.coords.Count;
                    }
                }
                else
                {
                    num = SaveDataManager.GetSaveData().m_firstIslandData.field.coords.Count;
                    num2 = GameController.sInstance.m_FieldBox.transform.childCount;
                }

                return GetBuyableLevelUnlockItemCount(item, 4) <= countInBox + num + num2;
            }

            case ItemList.FLOWERBED:
                // Flower beds count both placed beds and those in the box against an allowance
                // starting at 0.
                return GetBuyableLevelUnlockItemCount(item) <=
                    GameController.sInstance.m_FlowerBedBox.transform.childCount + PlayerController.GetCountInBox(item);
            case ItemList.CHICKENCOOP:
                // Chicken coops start with an allowance of 1 and count only placed coops.
                return GetBuyableLevelUnlockItemCount(item, 1) <=
                    GameController.sInstance.m_ChickenCoopBox.transform.childCount;
            case ItemList.APIARY:
                return GetBuyableLevelUnlockItemCount(item) <=
                    GameController.sInstance.m_ApiaryBox.transform.childCount;
            case ItemList.COWPASTURE:
                // On the second island, one pasture is the limit regardless of the level table.
                if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
                {
                    return GameController.sInstance.m_CowPastureBox.transform.childCount >= 1;
                }

                return GetBuyableLevelUnlockItemCount(item) <=
                    GameController.sInstance.m_CowPastureBox.transform.childCount;
            case ItemList.PIGPEN:
                // The same one-per-island rule applies to pig pens on the second island.
                if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
                {
                    return GameController.sInstance.m_PigPenBox.transform.childCount >= 1;
                }

                return GetBuyableLevelUnlockItemCount(item) <=
                    GameController.sInstance.m_PigPenBox.transform.childCount;
        }

        // Reached only by items not handled in the switch above.
        if (IsSoldOutAnimal(item))
        {
            return true;
        }

        // Facility checks run last, so a name match can mark an item sold out even when the animal
        // test did not.
        if (IsSoldOutFacility(item))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when an item is hidden from the shop entirely. Items tied to the second island stay
    /// hidden on other maps. On it, they appear once the matching tutorial has ended or the running
    /// tutorial has unlocked their shelf.
    /// </summary>
    private bool IsDisplayNone(ItemList item)
    {
        switch (item)
        {
            // Cat shop colors are hidden off the second island and, on it, until the makeover shop
            // tutorial unlocks them.
            case ItemList.CATSHOP2_RED:
            case ItemList.CATSHOP2_BLUE:
            case ItemList.CATSHOP2_GREEN:
            case ItemList.CATSHOP2_PINK:
                if (PlayerController.sInstance.IsSecondMap())
                {
                    if (TutorialController.IsTutorialEnd("Island2_MakeoverShop"))
                    {
                        return false;
                    }

                    if (Tutorial_Island2_MakeoverShop.sInstance != null &&
                        Tutorial_Island2_MakeoverShop.sInstance.IsUnlockedMakeoverShopShelf())
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }

                return true;
            // This ticket is never shown.
            case ItemList.XMAS2015CPTICKET:
                return true;
            case ItemList.CRUISESHIP_EXTEND:
            // Cruise ship items follow the same rule as the cat shop colors, keyed on the cruise
            // ship tutorial.
            case ItemList.CRUISESHIP_01:
            case ItemList.CRUISESHIP_02:
            case ItemList.CRUISESHIP_03:
            case ItemList.CRUISESHIP_04:
            case ItemList.CRUISESHIP_05:
                if (PlayerController.sInstance.IsSecondMap())
                {
                    if (TutorialController.IsTutorialEnd("Island2_CruiseShip"))
                    {
                        return false;
                    }

                    if (Tutorial_Island2_CruiseShip.sInstance != null &&
                        Tutorial_Island2_CruiseShip.sInstance.IsUnlockedCruiseShipShelf())
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }

                return true;
            // All four food shops share one rule. On the first map they appear once a DONUTSHOP
            // exists, on the second after the opening tutorial unlocks the build shelf, and on any
            // other map they stay hidden.
            case ItemList.DONUTSHOP:
            case ItemList.SOUPSHOP:
            case ItemList.CREPESHOP:
            case ItemList.RAMENSHOP:
                if (PlayerController.sInstance.IsFirstMap())
                {
                    if (FacilityBuildController.sInstance.IsExist(ItemList.DONUTSHOP))
                    {
                        return false;
                    }
                }
                else if (PlayerController.sInstance.IsSecondMap())
                {
                    if (TutorialController.IsTutorialEnd("Island2_Opening5"))
                    {
                        return false;
                    }

                    if (Tutorial_Island2_Opening5.sInstance != null &&
                        Tutorial_Island2_Opening5.sInstance.IsUnlockedBuildShelf())
                    {
                        return false;
                    }
                }

                return true;
            case ItemList.AX:
            case ItemList.PICKAX:
                // Example: at player level 5 the ax is hidden, and at level 6 it appears.
                return PlayerController.GetLevel() < 6;
            case ItemList.EXTENDSHOP:
                // Hidden while the shop level is -1 or the player is below level 8.
                return ShopLevelController.GetShopLevel() == -1 || PlayerController.GetLevel() < 8;
            case ItemList.CHICKENCOOP:
            case ItemList.CHICKEN:
                return PlayerController.GetLevel() < 4;
            // Items not listed are shown, except fishery boats. Boats are hidden until the fishery
            // is extended; after that, only boats already bought plus the next boat on sale are
            // shown.
            default:
            {
                ItemListParam.InnerClass itemParam = GameController.GetItemParam(item);
                var shopType = itemParam.ShopType;
                if (shopType != ShopType.FISHERYBOAT)
                {
                    return false;
                }

                if (!FisheryController.sInstance.m_HasExtended)
                {
                    return true;
                }

                Dictionary<string, FisheryModel.BoatInfo> boatListIndexSorted =
                    FisheryController.sInstance.m_BoatListIndexSorted;
                // Each boat's ObjectName string must be a key in m_BoatListIndexSorted; the
                // indexer throws KeyNotFoundException otherwise.
                return !boatListIndexSorted[itemParam.ObjectName.ToString()].isBuy &&
                    FisheryController.sInstance.GetNextBoatInShop() != item;
            }
        }
    }

    /// <summary>
    /// An item counts as in the box when the player holds at least one.
    /// </summary>
    private bool IsInBox(ItemList item)
    {
        return PlayerController.GetCountInBox(item) > 0;
    }

    /// <summary>
    /// Locked when either gate is not met. GetUnlockLevel returns 0 for rods, boats and table
    /// values over 999, so for a non-negative player level only the fishing test can lock those.
    /// </summary>
    private bool IsLocked(ItemList item)
    {
        return PlayerController.GetLevel() < GetUnlockLevel(item)
            || FishingController.GetLevel() < GetUnlockFishingLevel(item);
    }

    /// <summary>
    /// True for any item whose decoration type is the cat shop; false when the item has no
    /// parameter row.
    /// </summary>
    private bool IsCatShop(ItemList item)
    {
        ItemListParam.InnerClass itemParam = GameController.GetItemParam(item);
        SaveDataModel_2 saveData = SaveDataManager.GetSaveData();
        return itemParam != null && itemParam.DecoType == DecoType.CATSHOP;
    }

    /// <summary>
    /// True only for the cat shop color currently set on the second island. Without second island
    /// save data, every color reports false.
    /// </summary>
    private bool IsCatShopUsingColor(ItemList item)
    {
        ItemListParam.InnerClass itemParam = GameController.GetItemParam(item);
        SaveDataModel_2 saveData = SaveDataManager.GetSaveData();
        if (itemParam != null && itemParam.DecoType == DecoType.CATSHOP && saveData != null
                              && saveData.m_secondIslandData != null)
        {
            if (
                item == ItemList.CATSHOP2_RED &&
                saveData.m_secondIslandData.catShopInfo.catShopColor == CatShopInfo.KIND.RED
                || item == ItemList.CATSHOP2_GREEN &&
                saveData.m_secondIslandData.catShopInfo.catShopColor == CatShopInfo.KIND.GREEN
                || item == ItemList.CATSHOP2_BLUE &&
                saveData.m_secondIslandData.catShopInfo.catShopColor == CatShopInfo.KIND.BLUE
                || item == ItemList.CATSHOP2_PINK &&
                saveData.m_secondIslandData.catShopInfo.catShopColor == CatShopInfo.KIND.PINK
            )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts how many cats the player may own: a base of 3 plus every NYANKO grant in level table
    /// rows 0 through the current level inclusive. A slot naming NYANKO with a count of 0 or less
    /// still grants one. Rows from 100 on count only when the SECOND_ISLAND feature is unlocked.
    /// Example: at level 5, a NYANKO slot of count 0 in row 2 and one of count 2 in row 4 give 3 +
    /// 1 + 2 = 6.
    /// </summary>
    public int GetBuyableNyankoCount()
    {
        int num = 3;
        int level = PlayerController.GetLevel();
        LevelController mLevelController = GameController.sInstance.m_LevelController;
        // The level table needs at least level + 1 rows, or Param[i] runs past its end.
        for (int i = 0; i < level + 1; i++)
        {
            if (i >= 100 && !FunctionController.I.IsFunctionUnlocked(FunctionType.SECOND_ISLAND))
            {
                continue;
            }

            if (mLevelController.Param[i].LevelUnLockItem_0 == ItemList.NYANKO)
            {
                if (mLevelController.Param[i].LevelUnLockItemCount_0 <= 0)
                {
                    num++;
                }
                else
                {
                    num += mLevelController.Param[i].LevelUnLockItemCount_0;
                }
            }

            if (mLevelController.Param[i].LevelUnLockItem_1 == ItemList.NYANKO)
            {
                if (mLevelController.Param[i].LevelUnLockItemCount_1 <= 0)
                {
                    num++;
                }
                else
                {
                    num += mLevelController.Param[i].LevelUnLockItemCount_1;
                }
            }

            if (mLevelController.Param[i].LevelUnLockItem_2 == ItemList.NYANKO)
            {
                if (mLevelController.Param[i].LevelUnLockItemCount_2 <= 0)
                {
                    num++;
                }
                else
                {
                    num += mLevelController.Param[i].LevelUnLockItemCount_2;
                }
            }

            if (mLevelController.Param[i].LevelUnLockItem_3 == ItemList.NYANKO)
            {
                if (mLevelController.Param[i].LevelUnLockItemCount_3 <= 0)
                {
                    num++;
                }
                else
                {
                    num += mLevelController.Param[i].LevelUnLockItemCount_3;
                }
            }

            if (mLevelController.Param[i].LevelUnLockItem_4 == ItemList.NYANKO)
            {
                if (mLevelController.Param[i].LevelUnLockItemCount_4 <= 0)
                {
                    num++;
                }
                else
                {
                    num += mLevelController.Param[i].LevelUnLockItemCount_4;
                }
            }

            if (mLevelController.Param[i].LevelUnLockItem_5 == ItemList.NYANKO)
            {
                if (mLevelController.Param[i].LevelUnLockItemCount_5 <= 0)
                {
                    num++;
                }
                else
                {
                    num += mLevelController.Param[i].LevelUnLockItemCount_5;
                }
            }
        }

        return num;
    }

    /// <summary>
    /// Field allowance: a base of 4 plus every FIELD count in level table rows 0 through the
    /// current level. Unlike the cat count, a slot count of 0 adds nothing and no feature gate
    /// applies.
    /// </summary>
    private int GetBuyableFieldCount()
    {
        int num = 4;
        int level = PlayerController.GetLevel();
        LevelController mLevelController = GameController.sInstance.m_LevelController;
        for (int i = 0; i < level + 1; i++)
        {
            if (mLevelController.Param[i].LevelUnLockItem_0 == ItemList.FIELD)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_0;
            }

            if (mLevelController.Param[i].LevelUnLockItem_1 == ItemList.FIELD)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_1;
            }

            if (mLevelController.Param[i].LevelUnLockItem_2 == ItemList.FIELD)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_2;
            }

            if (mLevelController.Param[i].LevelUnLockItem_3 == ItemList.FIELD)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_3;
            }

            if (mLevelController.Param[i].LevelUnLockItem_4 == ItemList.FIELD)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_4;
            }

            if (mLevelController.Param[i].LevelUnLockItem_5 == ItemList.FIELD)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_5;
            }
        }

        return num;
    }

    /// <summary>
    /// Flower bed allowance, summed the same way as the field allowance but from a base of 0.
    /// </summary>
    private int GetBuyableFlowerBedCount()
    {
        int num = 0;
        int level = PlayerController.GetLevel();
        LevelController mLevelController = GameController.sInstance.m_LevelController;
        for (int i = 0; i < level + 1; i++)
        {
            if (mLevelController.Param[i].LevelUnLockItem_0 == ItemList.FLOWERBED)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_0;
            }

            if (mLevelController.Param[i].LevelUnLockItem_1 == ItemList.FLOWERBED)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_1;
            }

            if (mLevelController.Param[i].LevelUnLockItem_2 == ItemList.FLOWERBED)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_2;
            }

            if (mLevelController.Param[i].LevelUnLockItem_3 == ItemList.FLOWERBED)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_3;
            }

            if (mLevelController.Param[i].LevelUnLockItem_4 == ItemList.FLOWERBED)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_4;
            }

            if (mLevelController.Param[i].LevelUnLockItem_5 == ItemList.FLOWERBED)
            {
                num += mLevelController.Param[i].LevelUnLockItemCount_5;
            }
        }

        return num;
    }

    /// <summary>
    /// Allowance for any item: initVal plus the counts GenerateUnlockItem reports for each level
    /// row from 0 through the current level. Example: with initVal 1 and grants of 1 in rows 3 and
    /// 7, a level-8 player gets 3 and a level-5 player gets 2.
    /// </summary>
    private int GetBuyableLevelUnlockItemCount(ItemList item, int initVal = 0)
    {
        int num = initVal;
        int level = PlayerController.GetLevel();
        for (int i = 0; i < level + 1; i++)
        {
            // A new dictionary is built per row, so rows granting nothing simply add nothing.
            Dictionary<ItemList, int> dictionary = GenerateUnlockItem(i);
            if (dictionary.ContainsKey(item))
            {
                num += dictionary[item];
            }
        }

        return num;
    }

    /// <summary>
    /// Maps the items granted in one level row to their counts, reading the six slots in order.
    /// Slots set to NONE and items whose feature is locked are left out.
    /// </summary>
    private Dictionary<ItemList, int> GenerateUnlockItem(int level)
    {
        Dictionary<ItemList, int> dictionary = new Dictionary<ItemList, int>();
        LevelController mLevelController = GameController.sInstance.m_LevelController;
        var mItemList = GameController.sInstance.m_ItemList;
        // The item's row in m_ItemList.Param is found by using the ItemList value as an index, so
        // that value must fall inside the table.
        if (
            mLevelController.Param[level].LevelUnLockItem_0 != ItemList.NONE &&
            FunctionController.I.IsFunctionUnlocked(mItemList.Param[(int)mLevelController.Param[level].LevelUnLockItem_0]
                .FunctionType))
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so a row must not name
            // the same item in two slots.
            dictionary.Add(mLevelController.Param[level].LevelUnLockItem_0,
                mLevelController.Param[level].LevelUnLockItemCount_0);
        }

        if (
            mLevelController.Param[level].LevelUnLockItem_1 != ItemList.NONE &&
            FunctionController.I.IsFunctionUnlocked(mItemList.Param[(int)mLevelController.Param[level].LevelUnLockItem_1]
                .FunctionType))
        {
            dictionary.Add(mLevelController.Param[level].LevelUnLockItem_1,
                mLevelController.Param[level].LevelUnLockItemCount_1);
        }

        if (
            mLevelController.Param[level].LevelUnLockItem_2 != ItemList.NONE &&
            FunctionController.I.IsFunctionUnlocked(mItemList.Param[(int)mLevelController.Param[level].LevelUnLockItem_2]
                .FunctionType))
        {
            dictionary.Add(mLevelController.Param[level].LevelUnLockItem_2,
                mLevelController.Param[level].LevelUnLockItemCount_2);
        }

        if (
            mLevelController.Param[level].LevelUnLockItem_3 != ItemList.NONE &&
            FunctionController.I.IsFunctionUnlocked(mItemList.Param[(int)mLevelController.Param[level].LevelUnLockItem_3]
                .FunctionType))
        {
            dictionary.Add(mLevelController.Param[level].LevelUnLockItem_3,
                mLevelController.Param[level].LevelUnLockItemCount_3);
        }

        if (
            mLevelController.Param[level].LevelUnLockItem_4 != ItemList.NONE &&
            FunctionController.I.IsFunctionUnlocked(mItemList.Param[(int)mLevelController.Param[level].LevelUnLockItem_4]
                .FunctionType))
        {
            dictionary.Add(mLevelController.Param[level].LevelUnLockItem_4,
                mLevelController.Param[level].LevelUnLockItemCount_4);
        }

        if (
            mLevelController.Param[level].LevelUnLockItem_5 != ItemList.NONE &&
            FunctionController.I.IsFunctionUnlocked(mItemList.Param[(int)mLevelController.Param[level].LevelUnLockItem_5]
                .FunctionType))
        {
            dictionary.Add(mLevelController.Param[level].LevelUnLockItem_5,
                mLevelController.Param[level].LevelUnLockItemCount_5);
        }

        return dictionary;
    }

    /// <summary>
    /// Reports whether no more of an animal can be bought because every building for it is full.
    /// With no building the animal is not sold out, any building with room left makes it buyable,
    /// and any other item returns false.
    /// </summary>
    private bool IsSoldOutAnimal(ItemList animal)
    {
        bool flag = true;
        switch (animal.ToString())
        {
            case "CHICKEN":
                if (GameController.sInstance.m_ChickenCoopBox.transform.childCount == 0)
                {
                    flag = false;
                    break;
                }

                foreach (UnityEngine.Transform item in GameController.sInstance.m_ChickenCoopBox.transform)
                {
                    DomesticAnimalManager component = item.GetComponent<DomesticAnimalManager>();
                    // Free room is the maximum for the building's animal type minus its active
                    // animals. Example: two coops of capacity 5 holding 5 and 3 leave 2 free in
                    // the second, so chickens stay buyable.
                    if (component != null && component.m_AnimalMax[(int)component.m_AnimalType] -
                        component.GetActiveAnimalCount() > 0)
                    {
                        flag = false;
                    }
                }

                break;
            case "BEE":
                if (GameController.sInstance.m_ApiaryBox.transform.childCount == 0)
                {
                    flag = false;
                    break;
                }

                foreach (UnityEngine.Transform item2 in GameController.sInstance.m_ApiaryBox.transform)
                {
                    DomesticAnimalManager component2 = item2.GetComponent<DomesticAnimalManager>();
                    if (component2 != null && component2.m_AnimalMax[(int)component2.m_AnimalType] -
                        component2.GetActiveAnimalCount() > 0)
                    {
                        flag = false;
                    }
                }

                break;
            case "COW":
                if (GameController.sInstance.m_CowPastureBox.transform.childCount == 0)
                {
                    flag = false;
                    break;
                }

                foreach (UnityEngine.Transform item3 in GameController.sInstance.m_CowPastureBox.transform)
                {
                    DomesticAnimalManager component3 = item3.GetComponent<DomesticAnimalManager>();
                    // Cows use the manager's own fullness check, and the loop ends at the first
                    // pasture with room.
                    if (component3 != null && !component3.IsActiveAnimalFull())
                    {
                        flag = false;
                        break;
                    }
                }

                break;
            case "PIG":
                if (GameController.sInstance.m_PigPenBox.transform.childCount == 0)
                {
                    flag = false;
                    break;
                }

                foreach (UnityEngine.Transform item4 in GameController.sInstance.m_PigPenBox.transform)
                {
                    DomesticAnimalManager component4 = item4.GetComponent<DomesticAnimalManager>();
                    if (component4 != null && component4.m_AnimalMax[(int)component4.m_AnimalType] -
                        component4.GetActiveAnimalCount() > 0)
                    {
                        flag = false;
                    }
                }

                break;
            default:
                flag = false;
                break;
        }

        return flag;
    }

    /// <summary>
    /// Reports whether a one-of-a-kind facility is already owned, on either island. Listed
    /// production facilities count if a scene object on this island carries the item's cached name,
    /// or if the other island's saved object list holds the item. The accessory shop and flower
    /// book check only their own scene groups, and every other item returns false.
    /// </summary>
    private bool IsSoldOutFacility(ItemList facility)
    {
        string facilityName = ItemNameCache.ToStringCache(facility);
        switch (facility)
        {
            case ItemList.FEEDMILL:
            case ItemList.BAKERY:
            case ItemList.DAIRY:
            case ItemList.FRYER:
            case ItemList.SMOKING:
            case ItemList.GRILL:
            case ItemList.BLENDER:
            case ItemList.POT:
            case ItemList.ICECREAMMAKER:
            case ItemList.KITCHEN:
            case ItemList.CAKEOVEN:
            case ItemList.TOFUFACTORY:
            case ItemList.STEAMER:
            case ItemList.HAMBURGERSHOP:
            case ItemList.PANCAKESHOP:
            case ItemList.SMOOTHIE:
            case ItemList.BREADFACTORY:
            case ItemList.BBQGRILL:
            case ItemList.SUSHISHOP:
            case ItemList.SANDWICHFACTORY:
            case ItemList.ODENSTAND:
            case ItemList.CHOCOLATEFACTORY:
            case ItemList.FLORIST:
            case ItemList.SCOOPFACTORY:
            case ItemList.JEWELRYSTUDIO:
            case ItemList.RYOTEI:
            case ItemList.FLOURSHOP:
            case ItemList.CANDYMAKER:
            case ItemList.DONUTSHOP:
            case ItemList.SOUPSHOP:
            case ItemList.CREPESHOP:
            case ItemList.RAMENSHOP:
            {
                // A scene object named like the facility counts as already built on this island.
                foreach (UnityEngine.Transform transform in GameController.GetFacilityTransforms())
                {
                    if (transform.name == facilityName)
                    {
                        return true;
                    }
                }

                Dictionary<Vector2Int, int> dictionary = null;
                // Each map reads the saved objects of the other island, since the current island
                // is covered by the scene search above. Other map types skip this step.
                switch (PlayerController.I.GetMapType())
                {
                    case MAP_TYPE.FIRST_MAP:
                        dictionary = SaveDataManager.GetObjectList(MAP_TYPE.SECOND_MAP);
                        break;
                    case MAP_TYPE.SECOND_MAP:
                        dictionary = SaveDataManager.GetObjectList(MAP_TYPE.FIRST_MAP);
                        break;
                }

                if (dictionary != null)
                {
                    foreach (KeyValuePair<Vector2Int, int> keyValuePair in dictionary)
                    {
                        // Saved objects store the item as an int, which is compared here after
                        // casting it back to ItemList.
                        if (facility == (ItemList)keyValuePair.Value)
                        {
                            return true;
                        }
                    }
                }

                break;
            }

            case ItemList.ACCESSORYSHOP:
                foreach (UnityEngine.Transform transform in GameController.GetAmuseTransforms())
                {
                    if (transform.name == facilityName)
                    {
                        return true;
                    }
                }

                break;
            case ItemList.FLORISTFLOWERBOOK:
                foreach (UnityEngine.Transform transform in GameController.GetFlowerBookTransforms())
                {
                    if (transform.name == facilityName)
                    {
                        return true;
                    }
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Returns the player level that gates an item, where 0 means no player-level gate. Cow and pig
    /// items get a fixed level once sold out off the second island, and 0 on it. Rods and boats are
    /// never gated by player level. Any other item uses its table value, with values above 999
    /// treated as 0. Example: a table value of 1000 returns 0, and a value of 20 returns 20.
    /// </summary>
    private int GetUnlockLevel(ItemList item)
    {
        ItemListParam.InnerClass itemParam = GameController.GetItemParam(item);
        int result = 0;
        if (item == ItemList.COWPASTURE || item == ItemList.COW)
        {
            // This calls IsSoldOut, so the unlock level of these items depends on what the player
            // already owns.
            if (IsSoldOut(item))
            {
                if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
                {
                    result = 0;
                }
                else
                {
                    result = 35;
                }
            }
            else
            {
                result = itemParam.UnLockLevel;
            }
        }
        else if (item == ItemList.PIGPEN || item == ItemList.PIG)
        {
            if (IsSoldOut(item))
            {
                if (PlayerController.I.GetMapType() == MAP_TYPE.SECOND_MAP)
                {
                    result = 0;
                }
                else
                {
                    result = 42;
                }
            }
            else
            {
                result = itemParam.UnLockLevel;
            }
        }
        else if (itemParam.ShopType == ShopType.FISHERYBOAT ||
            itemParam.ShopType == ShopType.FISHINGROD)
        {
            result = 0;
        }
        else
        {
            result = itemParam.UnLockLevel;
            if (result > 999)
            {
                result = 0;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the fishing level that gates an item. Rods read their rod parameters, boats read the
    /// fishery boat parameters, and other items use the table value. A rod without parameters logs
    /// an error and yields 0.
    /// </summary>
    private int GetUnlockFishingLevel(ItemList item)
    {
        ItemListParam.InnerClass itemParam = GameController.GetItemParam(item);
        int result = 0;
        if (itemParam.ShopType == ShopType.FISHINGROD)
        {
            FishingRodParam.Param rodParam = FishingController.GetRodParam(item);
            if (rodParam != null)
            {
                result = rodParam.UnlockFishingLevel;
            }
            else
            {
                Debug.LogError("FishingRodParam.Param not found " + item);
            }
        }
        else if (itemParam.ShopType == ShopType.FISHERYBOAT)
        {
            // Boats are read by item from the fishery's own parameters rather than the item table.
            result = FisheryController.sInstance.GetBoatParamByName(item).UnlockFishingLevel;
        }
        else
        {
            result = itemParam.UnLockFishingLevel;
        }

        return result;
    }

    /// <summary>
    /// Returns the item table's shop type for an id; the NONE start value is replaced by the table
    /// value.
    /// </summary>
    private ShopType GetShopType(int itemId)
    {
        ShopType result = ShopType.NONE;
        ItemListParam.InnerClass itemParam = GameController.GetItemParam((ItemList)itemId);
        result = itemParam.ShopType;
        return result;
    }

    /// <summary>
    /// Comparer for List.Sort that orders by player unlock level, lowest first. Null entries sort
    /// after every non-null one. Example: levels 15, 12 and null sort to 12, 15, null.
    /// </summary>
    private static int CompareByUnlockLevel(ShopItem.Data a, ShopItem.Data b)
    {
        if (a == null)
        {
            if (b == null)
            {
                return 0;
            }

            return 1;
        }

        if (b == null)
        {
            return -1;
        }

        return a.m_unlockLevel.CompareTo(b.m_unlockLevel);
    }

    /// <summary>
    /// Orders by fishing unlock level in the same way, with nulls last.
    /// </summary>
    private static int CompareByUnlockFishingLevel(ShopItem.Data a, ShopItem.Data b)
    {
        if (a == null)
        {
            if (b == null)
            {
                return 0;
            }

            return 1;
        }

        if (b == null)
        {
            return -1;
        }

        return a.m_unlockFishingLevel.CompareTo(b.m_unlockFishingLevel);
    }

    /// <summary>
    /// Layout category that marks the box layout: GetShopItemData skips it, and GetShopCategoryData
    /// fills it from the player's box.
    /// </summary>
    private readonly string BOX_ITEM_CATEGORY_NAME = "BOXITEM";

    private readonly string CATEGORY_NAME_FISHINGROD = "FISHINGROD";

    private readonly string CATEGORY_NAME_FISHERY = "FISHERY";
}
