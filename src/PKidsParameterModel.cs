/*
 * Static holder for PKids coin parameters received from the server. SetServerPKidsParameters
 * copies the rate, converts the drop list into DropPerItem entries, and turns IsEnable on, or
 * turns it off for null. It always clears the PKidsSettings cache afterward.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PKidsParameterModel{

	private static bool m_IsEnable;

	public static float ORDER_PKIDSCOIN_RATE;	// PKidsコイン増加レート
	
	// PKidsコインドロップのテーブルです。
	public static List<DropPerItem> ORDER_PKIDSCOIN_TYPE_RATE;

	public static bool IsEnable {
		get {
			return m_IsEnable;
		}
		set {
			m_IsEnable = value;
		}
	}

	public static void SetServerPKidsParameters(ServerParameterModel param = null, bool boot = false){
		if (param == null) {
			IsEnable = false;
		} else {
			IsEnable = true;
			ORDER_PKIDSCOIN_RATE = param.ORDER_PKIDSCOIN_RATE;
			ORDER_PKIDSCOIN_TYPE_RATE = _SetDropPerItemList(param.ORDER_PKIDSCOIN_TYPE_RATE);
		}
		// The PKidsSettings cache is cleared on both branches so it re-reads these values.
		PKidsSettings.I.ClearCache();
	}

	// DropPerItemに変換する
	private static List<DropPerItem> _SetDropPerItemList (List<DropPerItemModel> param) {
		List<DropPerItem> paramList = new List<DropPerItem>();
		if (param != null) {
			foreach (DropPerItemModel check in param) {
				DropPerItem newDropItem = new DropPerItem();
				newDropItem.Per = check.per;
				// Numeric item ids are mapped to ItemList values by ItemUtility.GetItemListById.
				newDropItem.Item = ItemUtility.GetItemListById(check.item);
				newDropItem.Qua = check.quantity;
				paramList.Add(newDropItem);
			}
			return paramList;
		} else {
			// A null drop list turns IsEnable off and leaves ORDER_PKIDSCOIN_TYPE_RATE null.
			IsEnable = false;
			Debug.Log("Parameter Not Found");
			return null;
		}
	}
}
