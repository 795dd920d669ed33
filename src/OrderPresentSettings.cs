/*
 * Serves the present rate table through one lazily created instance and caches a copy. When
 * EventController.IsOrderPresentEvent() is true, the copy comes from OrderPresentSettingsModel;
 * otherwise it comes from OrderPresentSettingsBase. The source is chosen only when the cache is
 * filled, so ClearCache has to run whenever the event state or the parameters change.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrderPresentSettings {
	private static OrderPresentSettings m_Instance = null;
	private List<SpecialPresentRateParam.InnerClass> m_CacheOrderPresentRateParams = null;

	private OrderPresentSettings() {}

	public static OrderPresentSettings I{
		get{ return GetInstance(); }
	}
	
	private static OrderPresentSettings GetInstance(){
		if(m_Instance == null){
			m_Instance = new OrderPresentSettings();
		}
		return m_Instance;
	}

	//利用頻度が高いので、生成したリストはキャッシュしておく
	public List<SpecialPresentRateParam.InnerClass> SPECIAL_PRESENT_RATE_PARAMS {
		get {
			if (m_CacheOrderPresentRateParams == null) {
				List<SpecialPresentRateParam.InnerClass> newList = new List<SpecialPresentRateParam.InnerClass>();
				List<SpecialPresentRateParam.InnerClass> model;
				// The event check is made only on a cache fill, not on every read.
				if(EventController.IsOrderPresentEvent()){
					model = OrderPresentSettingsModel.ORDER_PRESENT_RATE_PARAMS;
				}
				else{
					model = OrderPresentSettingsBase.SPECIAL_PRESENT_RATE_PARAMS;
				}

				foreach (SpecialPresentRateParam.InnerClass temp in model) {
					// Entries are copied field by field into new objects, so the cached list holds
					// its own entries.
					SpecialPresentRateParam.InnerClass tempData = new SpecialPresentRateParam.InnerClass();
					tempData.ItemName = temp.ItemName;
					tempData.Count = temp.Count;
					tempData.Rate = temp.Rate;
					newList.Add(tempData);
				}
				m_CacheOrderPresentRateParams = newList;
			}
			return m_CacheOrderPresentRateParams;
		}
	}

	/// <summary>
	/// Setting the cache to null forces the next read to rebuild the list from the current source.
	/// </summary>
	public void ClearCache(){
		m_CacheOrderPresentRateParams = null;
	}

}
