/*
 * Holds one server response's event parameters as instance fields, keeping drop tables in their
 * raw DropPerItemModel form. Publishing takes two calls in order. SetServerFunassyiParameters
 * copies the values from a ServerParameterModel and sets the instance IsEnable.
 * SetFunassyiParameters then converts the tables, writes everything into FunassyiParameterModel's
 * statics, sends the pear event to EventController and clears the FunassyiSettings caches. Until
 * the first call succeeds, IsEnable is false and publishing does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FunassyiServerParameterModel {
    /// <summary>
    /// Instance flag, distinct from FunassyiParameterModel.IsEnable. SetServerFunassyiParameters
    /// sets it and _SetDropPerItemList clears it on a null table, after which SetFunassyiParameters
    /// skips all work until the next successful server copy.
    /// </summary>
    private bool m_IsEnable;
    public bool IsEnable
    {
        get { return m_IsEnable; }
        set { m_IsEnable = value; }
    }

    public FunassyiPearEventModel FUNASSYI_PEAR_EVENT;
    public float PEARTREE_BEAR_PEARFUNASSYI_RATE;
    public List<DropPerItemModel> PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE;
    public float FUNASSYIMOLE_APPER_RATE;
    public int MAX_FUNASSYIMOLE_COUNT;
    public int MAX_FUNASSYIMOLE_COUNT_IN_TERM;
    public int FUNASSYIMOLE_REAPPER_TIME;
    public float FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE;
    public List<DropPerItemModel> FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
    public float FUNASSYIBIGMOLE_APPER_RATE;
    public int FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO;
    public int FUNASSYIBIGMOLE_MAX_COUNT;
    public List<DropPerItemModel> FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
    public float ORDER_PEARFUNASSYI_RATE;
    public List<DropPerItemModel> ORDER_PEARFUNASSYI_TYPE_RATE;

    /// <summary>
    /// Copies values and list references as they are, with no conversion or null check on the
    /// lists; a null param returns early and leaves the previously copied fields in place.
    /// </summary>
    public void SetServerFunassyiParameters (ServerParameterModel param = null) {
        if( param == null ) {
            Debug.LogError( "SetServerFunassyiParameters FAILURE" );
            IsEnable = false;
            return;
        }

        Debug.Log( "SetServerFunassyiParameters SUCCESS" );
        IsEnable = true;
        FUNASSYI_PEAR_EVENT = param.FUNASSYI_PEAR_EVENT;
        PEARTREE_BEAR_PEARFUNASSYI_RATE = param.PEARTREE_BEAR_PEARFUNASSYI_RATE;
        PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE = param.PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE;
        FUNASSYIMOLE_APPER_RATE = param.FUNASSYIMOLE_APPER_RATE;
        MAX_FUNASSYIMOLE_COUNT = param.MAX_FUNASSYIMOLE_COUNT;
        MAX_FUNASSYIMOLE_COUNT_IN_TERM = param.MAX_FUNASSYIMOLE_COUNT_IN_TERM;
        FUNASSYIMOLE_REAPPER_TIME = param.FUNASSYIMOLE_REAPPER_TIME;
        FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE = param.FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE;
        FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE = param.FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
        FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO = param.FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO;
        FUNASSYIBIGMOLE_MAX_COUNT = param.FUNASSYIBIGMOLE_MAX_COUNT;
        FUNASSYIBIGMOLE_APPER_RATE = param.FUNASSYIBIGMOLE_APPER_RATE;
        FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE = param.FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE;
        ORDER_PEARFUNASSYI_RATE = param.ORDER_PEARFUNASSYI_RATE;
        ORDER_PEARFUNASSYI_TYPE_RATE = param.ORDER_PEARFUNASSYI_TYPE_RATE;
    }
    
    /// <summary>
    /// Converts raw rows into DropPerItem entries, resolving each item id through
    /// ItemUtility.GetItemListById. A null table returns null, logs, and clears this instance's
    /// IsEnable rather than the static one; an empty table returns an empty list.
    /// </summary>
    public List<DropPerItem> _SetDropPerItemList( List<DropPerItemModel> param ) {
        List<DropPerItem> list = new List<DropPerItem>();
        if( param != null ) {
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
            Debug.Log( "Parameter Not Found" );
            return null;
        }
    }
    
    /// <summary>
    /// The pear event goes to EventController, not to FunassyiParameterModel.FUNASSYI_PEAR_EVENT,
    /// which this method leaves unchanged.
    /// </summary>
    public void SetFunassyiParameters () {
        if( IsEnable ) {
            // Set before the list conversions; a null list here stores null into that list field
            // and the static IsEnable is cleared again after the conversions.
            FunassyiParameterModel.IsEnable = true;
            EventController.FUNASSYI_PEAR_EVENT = FUNASSYI_PEAR_EVENT;
            FunassyiParameterModel.PEARTREE_BEAR_PEARFUNASSYI_RATE = PEARTREE_BEAR_PEARFUNASSYI_RATE;
            FunassyiParameterModel.PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE = _SetDropPerItemList (PEARTREE_BEAR_PEARFUNASSYI_TYPE_RATE);
            FunassyiParameterModel.FUNASSYIMOLE_APPER_RATE = FUNASSYIMOLE_APPER_RATE;
            FunassyiParameterModel.MAX_FUNASSYIMOLE_COUNT = MAX_FUNASSYIMOLE_COUNT;
            FunassyiParameterModel.MAX_FUNASSYIMOLE_COUNT_IN_TERM = MAX_FUNASSYIMOLE_COUNT_IN_TERM;
            FunassyiParameterModel.FUNASSYIMOLE_REAPPER_TIME = FUNASSYIMOLE_REAPPER_TIME;
            FunassyiParameterModel.FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE = FUNASSYIMOLE_DROP_PEARFUNASSYI_RATE;
            FunassyiParameterModel.FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE = _SetDropPerItemList (FUNASSYIMOLE_DROP_PEARFUNASSYI_TYPE_RATE);
            FunassyiParameterModel.FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO = FUNASSYIBIGMOLE_PEARFUNASSYI_RATIO;
            FunassyiParameterModel.FUNASSYIBIGMOLE_MAX_COUNT = FUNASSYIBIGMOLE_MAX_COUNT;
            FunassyiParameterModel.FUNASSYIBIGMOLE_APPER_RATE = FUNASSYIBIGMOLE_APPER_RATE;
            FunassyiParameterModel.FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE = _SetDropPerItemList (FUNASSYIBIGMOLE_DROP_PEARFUNASSYI_TYPE_RATE);
            FunassyiParameterModel.ORDER_PEARFUNASSYI_RATE = ORDER_PEARFUNASSYI_RATE;
            FunassyiParameterModel.ORDER_PEARFUNASSYI_TYPE_RATE = _SetDropPerItemList (ORDER_PEARFUNASSYI_TYPE_RATE);
            // Any failed conversion also cleared the instance flag, so the statics end disabled
            // and later calls on this instance return at the check above.
            FunassyiParameterModel.IsEnable = IsEnable;
            // Drops lot tables built from the previous lists. It runs only when values were
            // published, so a disabled instance leaves the caches intact.
            FunassyiSettings.I.ClearCache ();
        }
    }
}
