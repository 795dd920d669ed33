/*
 * Handles taps on a cat-shop decoration on the second island. It reads the item of the
 * ObjectManager on the same GameObject and reacts only when that item's DecoType is CATSHOP. With
 * a current customer it opens the shop order dialog; without one it shows a caution six units
 * above the button.
 */
using UnityEngine;

public class ShopOrderIsland2Manager : MonoBehaviour {

	public static ShopOrderIsland2Manager sInstance = null;

	void Awake()
	{
		sInstance = this;
	}

	public void ButtonReleased(ButtonManager iButton)
	{
		ObjectManager mng = GetComponent<ObjectManager>();
		if(mng != null)
		{
			ItemListParam.InnerClass itemParam = GameController.GetItemParam(mng.m_Item);
			if(itemParam != null && itemParam.DecoType == DecoType.CATSHOP)
			{
				OrderShopModel.CustomerData cs = CustomerManager.sInstance.CurrentCustomerData();
				if(cs != null)
				{
					Customer no = CustomerManager.sInstance.GetCustomerID(cs.CustomerId);
					// If no Customer matches the ID, the dialog still opens. Only a Customer that
					// is found and whose CheckOrder is false gets the caution.
					if(no != null)
					{
						//コーナー受け取り可否
						if(no.CheckOrder())
						{
							// shopdialogを開く
							UIController.OpenShopOrderDialog(cs);
							EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap, -1);
						}
						else
						{
							// NOアニメ
							TouchController.sInstance.CreateFieldCaution(iButton.transform, GameString.GetString("CAUTION4", false, true), Color.black, -1, iButton.transform.position + new Vector3(0,6,0));
						}
					}
					else
					{
						// shopdialogを開く
						UIController.OpenShopOrderDialog(cs);
						EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap, -1);
					}
				}
				else
				{
					// NOアニメ
					TouchController.sInstance.CreateFieldCaution(iButton.transform, GameString.GetString("CAUTION4", false, true), Color.black, -1, iButton.transform.position + new Vector3(0,6,0));
				}
			}
		}
	}
}
