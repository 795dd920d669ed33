/*
 * Stages order-present parameters taken from a ServerParameterModel.
 * SetServerOrderPresentParameters stores the remaining value and the raw rate list and turns
 * IsEnable on, or turns it off when given null. SetOrderPresentParameters acts only when enabled:
 * it publishes the remaining value to EventController, converts the rate list into
 * OrderPresentSettingsModel, and clears the cache in OrderPresentSettings so its next read
 * rebuilds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class OrderPresentServerParameterModel {
	private bool m_IsEnable;
	public float ORDER_PRESENT_EVENT_REMAINING;
	public List<OrderPresentServerModel> ORDER_PRESENT_RATE_PARAMS;

	public bool IsEnable {
		get {
			return m_IsEnable;
		}
		set {
			m_IsEnable = value;
		}
	}

	public void SetServerOrderPresentParameters(ServerParameterModel param = null, bool boot = false){
		if (param == null) {
			IsEnable = false;
		} else {
			IsEnable = true;
			ORDER_PRESENT_EVENT_REMAINING = param.ORDER_PRESENT_EVENT_REMAINING;
			ORDER_PRESENT_RATE_PARAMS = param.ORDER_PRESENT_RATE_PARAMS;
		}
	}

	public void SetOrderPresentParameters(){
		if (IsEnable) {
			EventController.ORDER_PRESENT_EVENT_REMAINING = ORDER_PRESENT_EVENT_REMAINING;
			OrderPresentSettingsModel.ORDER_PRESENT_RATE_PARAMS = _ToParamInnerClass(ORDER_PRESENT_RATE_PARAMS);
			// Clearing the cache makes the next SPECIAL_PRESENT_RATE_PARAMS read pick up the new
			// list.
			OrderPresentSettings.I.ClearCache();
		}
	}

	public List<SpecialPresentRateParam.InnerClass> _ToParamInnerClass (List<OrderPresentServerModel> param) {
		List<SpecialPresentRateParam.InnerClass> paramList = new List<SpecialPresentRateParam.InnerClass>();
		if (param != null) {
			foreach (OrderPresentServerModel model in param) {
				SpecialPresentRateParam.InnerClass newModel = new SpecialPresentRateParam.InnerClass();
				// The literal "NONE" maps to ItemList.NONE; any other name is resolved by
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
			// A null list turns IsEnable off and returns null instead of a list.
			IsEnable = false;
			Debug.Log("Parameter Not Found");
			return null;
		}
	}
}
