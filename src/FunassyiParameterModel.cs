/*
 * Keeps the live event tuning values as static fields that FunassyiSettings reads whenever
 * IsEnable is true. The field initializers read FunassyiSettings's properties while m_IsEnable,
 * which is declared first, is still false, so the starting values are that class's fallbacks.
 * SetServerFunassyiParameters then overwrites them from a ServerParameterModel and converts each
 * drop table through _SetDropPerItemList. It ends by clearing the FunassyiSettings caches so the
 * next lottery rebuilds its tables from the new lists.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FunassyiParameterModel {

    /// <summary>
    /// Gates FunassyiSettings: while this is false, its properties return built-in fallbacks
    /// instead of the fields below, though the fields keep whatever values they last held.
    /// </summary>
    private static bool m_IsEnable = false;
    public static bool IsEnable {
        get {
            return m_IsEnable;
        }
        set {
            m_IsEnable = value;
        }
    }

    public static FunassyiPearEventModel FUNASSYI_PEAR_EVENT = new FunassyiPearEventModel ();
    public static float PEARTREE_BEAR_PEARFUNASSYI_RATE = FunassyiSettings.PEARTREE_BEAR_PEARFUNASSYI_RATE;
    public static List<DropPerItem> PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE = FunassyiSettings.PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE;

    public static float FUNASSYIMOLE_APPER_RATE = FunassyiSettings.FUNASSYIMOLE_APPER_RATE;
    public static int MAX_FUNASSYIMOLE_COUNT = FunassyiSettings.MAX_FUNASSYIMOLE_COUNT;
    public static int MAX_FUNASSYIMOLE_COUNT_IN_TERM = FunassyiSettings.MAX_FUNASSYIMOLE_COUNT_IN_TERM;
    public static int FUNASSYIMOLE_REAPPER_TIME = FunassyiSettings.FUNASSYIMOLE_REAPPER_TIME;

    public static float FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE = FunassyiSettings.FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE;
    public static List<DropPerItem> FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE = FunassyiSettings.FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE;

    public static float FUNASSYIBIGMOLE_APPER_RATE = FunassyiSettings.FUNASSYIBIGMOLE_APPER_RATE;
    public static int FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO = FunassyiSettings.FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO;
    public static int FUNASSYIBIGMOLE_MAX_COUNT = FunassyiSettings.FUNASSYIBIGMOLE_MAX_COUNT;
    public static List<DropPerItem> FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE = FunassyiSettings.FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE;

    public static float ORDER_PEARFUNASSYI_RATE = FunassyiSettings.ORDER_PEARFUNASSYI_RATE;
    public static List<DropPerItem> ORDER_PEARFUNASSYI_TYPE_RATE = FunassyiSettings.ORDER_PEARFUNASSYI_TYPE_RATE;

    /// <summary>
    /// A null param only disables; the fields keep their previous values. IsEnable is set to true
    /// before the list conversions because _SetDropPerItemList clears it when a source list is
    /// null, so one missing list disables every parameter even though the other fields still take
    /// the new values.
    /// </summary>
    public static void SetServerFunassyiParameters (ServerParameterModel param = null) {
        if( param == null ) {
            Debug.LogError( "SetFunassyiParameters FAILURE" );
            IsEnable = false;
        }
        else {
            IsEnable = true;
            FUNASSYI_PEAR_EVENT = param.FUNASSYI_PEAR_EVENT;
            PEARTREE_BEAR_PEARFUNASSYI_RATE = param.PEARTREE_BEAR_PEARFUNASSYI_RATE;
            PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE = _SetDropPerItemList (param.PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE);
            FUNASSYIMOLE_APPER_RATE = param.FUNASSYIMOLE_APPER_RATE;
            MAX_FUNASSYIMOLE_COUNT = param.MAX_FUNASSYIMOLE_COUNT;
            MAX_FUNASSYIMOLE_COUNT_IN_TERM = param.MAX_FUNASSYIMOLE_COUNT_IN_TERM;
            FUNASSYIMOLE_REAPPER_TIME = param.FUNASSYIMOLE_REAPPER_TIME;
            FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE = param.FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE;
            FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE = _SetDropPerItemList (param.FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE);
            FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO = param.FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO;
            FUNASSYIBIGMOLE_MAX_COUNT = param.FUNASSYIBIGMOLE_MAX_COUNT;
            FUNASSYIBIGMOLE_APPER_RATE = param.FUNASSYIBIGMOLE_APPER_RATE;
            FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE = _SetDropPerItemList (param.FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE);
            ORDER_PEARFUNASSYI_RATE = param.ORDER_PEARFUNASSYI_RATE;
            ORDER_PEARFUNASSYI_TYPE_RATE = _SetDropPerItemList (param.ORDER_PEARFUNASSYI_TYPE_RATE);
        }
        // Runs on both paths so cached lot tables never outlive a change of parameters or of
        // IsEnable.
        FunassyiSettings.I.ClearCache ();
    }
    
    /// <summary>
    /// Builds one DropPerItem per model, copying per and quantity and resolving the item id through
    /// ItemUtility.GetItemListById. An empty list yields an empty list and leaves IsEnable alone; a
    /// null list yields null and clears IsEnable.
    /// </summary>
    public static List<DropPerItem> _SetDropPerItemList( List<DropPerItemModel> param ) {
        List<DropPerItem> list = new List<DropPerItem>();
        if (param != null) {
            foreach (DropPerItemModel model in param) {
                DropPerItem item = new DropPerItem ();
                item.Per = model.per;
                item.Item = ItemUtility.GetItemListById( model.item );
                item.Qua = model.quantity;
                list.Add( item );
            }
            return list;
        }
        else {
            IsEnable = false;
            return null;
        }
    }
}
