/*
 * Static holder for the order-present rates received from the server. SetServerParameters converts
 * the server list into SpecialPresentRateParam entries and turns IsEnable on, or turns it off for
 * null. Either way it clears the OrderPresentSettings cache so the next read uses the new state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class OrderPresentSettingsModel{

	private static bool m_IsEnable;

	public static List<SpecialPresentRateParam.InnerClass> ORDER_PRESENT_RATE_PARAMS;

	public static bool IsEnable {
		get {
			return m_IsEnable;
		}
		set {
			m_IsEnable = value;
		}
	}

	public static void SetServerParameters(ServerParameterModel param = null){
		if (param == null) {
			IsEnable = false;
		} else {
			IsEnable = true;
			ORDER_PRESENT_RATE_PARAMS = _ToParamInnerClass(param.ORDER_PRESENT_RATE_PARAMS);
		}
		// The cache is cleared on both branches, including when the parameters are disabled.
		OrderPresentSettings.I.ClearCache();
	}

	private static List<SpecialPresentRateParam.InnerClass> _ToParamInnerClass (List<OrderPresentServerModel> param) {
		List<SpecialPresentRateParam.InnerClass> paramList = new List<SpecialPresentRateParam.InnerClass>();
		if (param != null) {
			foreach (OrderPresentServerModel model in param) {
				SpecialPresentRateParam.InnerClass newModel = new SpecialPresentRateParam.InnerClass();
				// The literal "NONE" becomes ItemList.NONE; other names go through
				// GameController.GetItemNameByName.
				if(model.ItemName.Equals("NONE")){
					newModel.ItemName = ItemList.NONE;
				}
				else{
					newModel.ItemName = GameController.GetItemNameByName(model.ItemName); 
				}
				newModel.Count = model.Count;
				newModel.Rate = model.Rate;
				paramList.Add(newModel);
			}	
			return paramList;
		} else {
			// A null server list disables the parameters and leaves ORDER_PRESENT_RATE_PARAMS
			// null.
			IsEnable = false;
			Debug.Log("Parameter Not Found");
			return null;
		}
	}
}
