/*
 * Lazily created singleton for the PKids event. It identifies the event's decoration items and
 * draws order coin rewards from server parameters when they are enabled, or from base defaults
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class PKidsSettings {
    public static string EVENT_NAME = "PKIDS";
    public static int ENABLE_LEVEL = 10;

    private static readonly HashSet<ItemList> PKidsDecoparts = new HashSet<ItemList> {
            ItemList.PKIDSSTAGE,
            ItemList.PKIDSSWING,
            ItemList.PKIDSFOUNTAIN,
            ItemList.PKIDSMUKKUCAR,
        };

    private static PKidsSettings m_Instance = null;
    public static PKidsSettings I {
        get {
            return GetInstance();
        }
    }

    private static PKidsSettings GetInstance() {
        if (m_Instance == null) {
            m_Instance = new PKidsSettings();
        }
        return m_Instance;
    }

    private PKidsSettings() { }

    /// <summary>
    /// A linear scan that gives the same answer as PKidsDecoparts.Contains(item).
    /// </summary>
    public bool IsPKidsDecoparts(ItemList item) {
        foreach (ItemList evDeco in PKidsDecoparts) {
            if (evDeco == item) {
                return true;
            }
        }

        return false;
    }

   
    public static float ORDER_PKIDSCOIN_RATE {
        get {
            // Falls back to a rate of 1 when server parameters are disabled.
            return (PKidsParameterModel.IsEnable) ? PKidsParameterModel.ORDER_PKIDSCOIN_RATE : 1f;
        }
    }
    public static List<DropPerItem> ORDER_PKIDSCOIN_TYPE_RATE {
        get {
            return (PKidsParameterModel.IsEnable) ? PKidsParameterModel.ORDER_PKIDSCOIN_TYPE_RATE : PKidsParameterBase.ORDER_PKIDSCOIN_TYPE_RATE;
        }
    }

     

    private Dictionary<int, Pair<ItemList, int>> m_CacheOrderPKidsCoinLot;
    /// <summary>
    /// Builds a table with one slot per unit of Per and picks a slot uniformly. Entries with Per 3
    /// and 1 give four slots, so the first wins 75% of the time. An empty list makes Range(0, 0)
    /// return 0, and the lookup of key 0 throws.
    /// </summary>
    public Pair<ItemList, int> LotOrderPKidsCoin() {
        if (this.m_CacheOrderPKidsCoinLot == null) {
            this.m_CacheOrderPKidsCoinLot = new Dictionary<int, Pair<ItemList, int>>();

            int index = 0;
            foreach (DropPerItem item in ORDER_PKIDSCOIN_TYPE_RATE) {
                for (int i = 0; i < item.Per; i++) {
                    this.m_CacheOrderPKidsCoinLot.Add(index, new Pair<ItemList, int>(item.Item, item.Qua));
                    index++;
                }
            }
        }

        int num = UnityEngine.Random.Range(0, this.m_CacheOrderPKidsCoinLot.Count);
        return this.m_CacheOrderPKidsCoinLot[num];
    }

    /// <summary>
    /// Needed whenever the source list changes, because the table is otherwise built once and
    /// reused.
    /// </summary>
    public void ClearCache() {
        this.m_CacheOrderPKidsCoinLot = null;
    }
}
