/*
 * Drives the player shop on the first island. A tap on the CATHOUSE button opens the order dialog
 * for the first visiting cat, but only while that cat is in WAITSHOP. OpenShop records the
 * tutorial and shop-level state, then starts a coroutine that plays the camera, particle, sound
 * and effect sequence. Touch input stays locked for about seven seconds (5 s plus 2 s) while the
 * coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopOrderManager : MonoBehaviour {

	public static ShopOrderManager sInstance = null;

	void Awake()
	{
		sInstance = this;
	}

	public void ButtonReleased(ButtonManager iButton)
	{
		// 猫
		List<OrderIsland1CatManager> cats = ShopLineManager.sInstance.m_VisitCats;
		// Only a button named CATHOUSE is handled; any other name does nothing.
		switch(iButton.name)
		{
			case "CATHOUSE":
				if(0 < cats.Count && cats[0].m_Character.m_CharaState == OrderIsland1Character.State.WAITSHOP)
				{
					// shopdialogを開く
					UIController.OpenShopOrderDialog(cats[0]);
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap, -1);
				}
				else
				{
					// NOアニメ
					TouchController.sInstance.CreateFieldCaution(iButton.transform, GameString.GetString("CAUTION4", false, true), Color.black, -1, iButton.transform.position + new Vector3(0,6,0));
				}
				break;
		}
	}

	public void OpenShop()
	{
		TutorialSaveManager.SetShopOpenData();
		
		ShopLevelController.Open();
		TutorialController.OnPreOpenPlayerShop();
		StartCoroutine(_OpenShop());
	}

	IEnumerator _OpenShop()
	{
		TouchController.m_TouchableFlag = false;
		TutorialController.sInstance.SetMoveCamera(transform.position+new Vector3(0,3.5f,0), 8f);
		UIController.sInstance.ShowClackerParticle(null);
		// The shop is pushed 300 back on local z here and restored after the first wait, so the
		// two offsets must stay equal or the shop ends up displaced.
		transform.localPosition += new Vector3(0,0,-300);

		GameObject effect = Instantiate(GameController.sInstance.m_OpenEffectsPrefab) as GameObject;
		effect.transform.parent = transform;
		effect.transform.position = transform.position + new Vector3(0, 3, 3);

		// SE
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.DRUMROLL, -1);

		OrderShopPositionManager.sInstance.GladShopCat();

		yield return new WaitForSeconds(5f);

		OrderShopPositionManager.sInstance.SetShop(false);
		TutorialController.OnOpenPlayerShop();

		transform.localPosition += new Vector3(0,0,300);
		UIController.InstantiateParticle(UIController.sInstance.m_ColorfulStarParticle, transform, new Vector3(0,0,5), 1.5f);
		
		yield return new WaitForSeconds(2f);

		UIController.sInstance.HideClackerParticle();
		ShopDialog.m_BuyExtendShop = false;
		TouchController.m_TouchableFlag = true;
		Destroy(effect);
	}
}
