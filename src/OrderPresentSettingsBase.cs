/*
 * Builds a static copy of the default present rate table on first read, from
 * GameController.sInstance.m_SpecialPresentRateList.Param, and keeps it for the rest of the run.
 * Nothing clears it, so later changes to that source are not seen.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrderPresentSettingsBase {

	private static List<SpecialPresentRateParam.InnerClass> m_SpecialPresentRateParams = null;

	public OrderPresentSettingsBase () {}

	public static List<SpecialPresentRateParam.InnerClass> SPECIAL_PRESENT_RATE_PARAMS {
		get {
			if (m_SpecialPresentRateParams == null) {
				// GameController.sInstance has to exist at the first read, because that is when
				// the table is copied.
				SpecialPresentRateParam.InnerClass[] temp = GameController.sInstance.m_SpecialPresentRateList.Param;
				int paramLength = temp.Length;
				m_SpecialPresentRateParams = new List<SpecialPresentRateParam.InnerClass>();
				for(int i = 0; i < paramLength; i++){
					SpecialPresentRateParam.InnerClass newModel = new SpecialPresentRateParam.InnerClass();
					newModel.ItemName = temp[i].ItemName;
					newModel.Count = temp[i].Count;
					newModel.Rate = temp[i].Rate;
					m_SpecialPresentRateParams.Add(newModel);
				}
			}
			return m_SpecialPresentRateParams;
		}
	}

}
