/*
 * Holds PKids coin parameters copied from a ServerParameterModel, then pushes them into the static
 * PKidsParameterModel and EventController, converting drop models into DropPerItem.
 * SetServerPKidsParameters must run first; SetPKidsParameters does nothing unless that call
 * received a non-null param.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ServerParameterModelで持ったアウトプットのままではSet伴って変換がめんどうなため
/// C#で扱えるデータ構造を作り変換するクラス
/// </summary>
[Serializable]
public class PKidsServerParameterModel {
    private bool m_IsEnable = false;
    public bool IsEnable {
        get {
            return this.m_IsEnable;
        }
        set {
            this.m_IsEnable = value;
        }
    }

    public PKidsCoinEventModel PKIDS_COIN_EVENT;
    public float ORDER_PKIDSCOIN_RATE;
    public List<DropPerItemModel> ORDER_PKIDSCOIN_TYPE_RATE;

    public PKidsServerParameterModel() {
    }

    public void SetServerPKidsParameters(ServerParameterModel param = null, bool boot = false) {
        // A null or omitted param disables the model, so SetPKidsParameters leaves the static
        // values alone.
        if (param == null) {
            this.IsEnable = false;
            return;
        }

        this.IsEnable = true;

        this.PKIDS_COIN_EVENT = param.PKIDS_COIN_EVENT;
        this.ORDER_PKIDSCOIN_RATE = param.ORDER_PKIDSCOIN_RATE;
        this.ORDER_PKIDSCOIN_TYPE_RATE = param.ORDER_PKIDSCOIN_TYPE_RATE;
    }

    /// <summary>
    /// パラメータをセット
    /// </summary>
    public void SetPKidsParameters() {
        if (this.IsEnable) {
            PKidsParameterModel.IsEnable = true;
            EventController.PKIDS_COIN_EVENT = this.PKIDS_COIN_EVENT;
            PKidsParameterModel.ORDER_PKIDSCOIN_RATE = this.ORDER_PKIDSCOIN_RATE;
            PKidsParameterModel.ORDER_PKIDSCOIN_TYPE_RATE = this._SetDropPerItemList(this.ORDER_PKIDSCOIN_TYPE_RATE);
            // Clearing the cache makes the next LotOrderPKidsCoin rebuild its table from the new
            // list.
            PKidsSettings.I.ClearCache();
        }
    }

    /// <summary>
    /// Converts each model's per, item id and quantity into a DropPerItem. A null list returns null
    /// and disables this model.
    /// </summary>
    public List<DropPerItem> _SetDropPerItemList(List<DropPerItemModel> param) {
        List<DropPerItem> orderDropList = new List<DropPerItem>();

        if (param != null) {
            foreach (DropPerItemModel model in param) {
                DropPerItem set = new DropPerItem();
                set.Per = model.per;
                set.Item = ItemUtility.GetItemListById(model.item);
                set.Qua = model.quantity;
                orderDropList.Add(set);
            }

            return orderDropList;
        }

        IsEnable = false;
        Debug.Log("Parameter Not Found");
        return null;
    }
}
