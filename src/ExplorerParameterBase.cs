/*
 * Static defaults for the explorer: unlock level, scoop drop tables for orders, dig duration per
 * scoop, how many deliverables one dig yields, and mineral weights per scoop.
 */
using System.Collections.Generic;

/// <summary>
/// In ORDER_SCOOP_TYPE_RATE, the entries for each trailing quantity have first values 759, 184 and
/// 57, which sum to 1000. Min and max deliverables are equal for every scoop, so the count per dig
/// is fixed, such as 6 for EXPLORERSCOOP. Each scoop's mineral weights sum to 100.
/// </summary>
public static class ExplorerParameterBase {
    /// <summary>
    /// BrokenExplorerCave's tap check reads its unlock level from the item list rather than from
    /// this constant.
    /// </summary>
    public const int EXPLORER_UNLOCK_LV = 35;

    /// <summary>
    /// 探索、これはスコップ投入時に実施するがその前段階
    /// </summary>
    public const int DROP_TIMBER_COUNT = 1;

    /// <summary>
    /// 注文でスコップを出現する確率
    /// </summary>
    public const float ORDER_SCOOP_RATE = 0f;

    /// <summary>
    /// スコップを注文で出現する比率
    /// </summary>
    public static List<DropPerItem> ORDER_SCOOP_TYPE_RATE = new List<DropPerItem> {
            new DropPerItem(759,  ItemList.EXPLORERSCOOP,  1),
            new DropPerItem(184,  ItemList.EXPLORERSCOOPGOOD,  1),
            new DropPerItem(57,   ItemList.EXPLORERSCOOPBEST,  1),
            new DropPerItem(759,  ItemList.EXPLORERSCOOP,  2),
            new DropPerItem(184,  ItemList.EXPLORERSCOOPGOOD,  2),
            new DropPerItem(57,   ItemList.EXPLORERSCOOPBEST,  2),
            new DropPerItem(759,  ItemList.EXPLORERSCOOP,  3),
            new DropPerItem(184,  ItemList.EXPLORERSCOOPGOOD,  3),
            new DropPerItem(57,   ItemList.EXPLORERSCOOPBEST,  3),
        };

    /// <summary>
    /// スコップの時間
    /// </summary>
    public static Dictionary<ItemList, int> EXPLORING_TIME = new Dictionary<ItemList, int>() { 
        { ItemList.EXPLORERSCOOP, 3600 },
        { ItemList.EXPLORERSCOOPGOOD, 7200 },
        { ItemList.EXPLORERSCOOPBEST, 10800 },
    };

    /// <summary>
    /// スコップが回収できるドロップアイテムの数
    /// </summary>
    public static Dictionary<ItemList, int> EXPLORING_MIN_DELIVERABLES_AT_ONE_TIME = new Dictionary<ItemList, int>() {
        { ItemList.EXPLORERSCOOP, 6 },
        { ItemList.EXPLORERSCOOPGOOD, 7 },
        { ItemList.EXPLORERSCOOPBEST, 8 },
    };

    /// <summary>
    /// スコップが回収できるドロップアイテムの数
    /// </summary>
    public static Dictionary<ItemList, int> EXPLORING_MAX_DELIVERABLES_AT_ONE_TIME = new Dictionary<ItemList, int>(){
        { ItemList.EXPLORERSCOOP, 6 },
        { ItemList.EXPLORERSCOOPGOOD, 7 },
        { ItemList.EXPLORERSCOOPBEST, 8 },
    };

    /// <summary>
    /// 鉱物ポップレート
    /// </summary>
    public static Dictionary<ItemList, Dictionary<ItemList, int>> MINERAL_POP_RATE = new Dictionary<ItemList, Dictionary<ItemList, int>>(){
        {
            ItemList.EXPLORERSCOOP,
            new Dictionary<ItemList, int>(){
					{ItemList.EXPLORERSILVER, 90},
					{ItemList.EXPLORERGOLD, 9}, 
					{ItemList.EXPLORERDIAMOND, 1}, 
			}
        },

        {
            ItemList.EXPLORERSCOOPGOOD,
            new Dictionary<ItemList, int>(){
					{ItemList.EXPLORERSILVER, 57},
					{ItemList.EXPLORERGOLD, 40},
					{ItemList.EXPLORERDIAMOND, 3},
			}
        },

        {
            ItemList.EXPLORERSCOOPBEST,
            new Dictionary<ItemList, int>(){
					{ItemList.EXPLORERSILVER, 40},
					{ItemList.EXPLORERGOLD, 48},
					{ItemList.EXPLORERDIAMOND, 12}, 
			}
        }
    };
}
