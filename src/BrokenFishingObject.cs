/*
 * Handles a tap on a broken fishing spot with one of three outcomes. Below the unlock level, it
 * shows a caution naming that level. While area 0 is not yet extended, it shows a hint and tells
 * the fishing tutorial. Otherwise it drives the spot's ExtendBuildingObject, showing the growth
 * meter if an extension is running and the extend dialog if not.
 */
using UnityEngine;

public class BrokenFishingObject : MonoBehaviour
{
	public void OnTap()
	{

		//解放レベルに達していない
		if(PlayerController.sInstance.m_Level < FishingController.sInstance.m_TutorialParam.UnlockLevel)
		{
			TouchController.sInstance.CreateFieldCaution(this.transform,string.Format(GameString.GetString("FIELDCAUTION0", false, true),FishingController.sInstance.m_TutorialParam.UnlockLevel), Color.black, -1);
		}
		//ロックされていたら心の目のガイドを表示して終了
		else if(!MapController.sInstance.HasExtendedArea(0))
		{
			TouchController.sInstance.CreateFieldCaution(this.transform,GameString.GetString("HINT17", false, true), Color.black, -1);
			Tutorial_LetsFishing.OnTapBrokenFishPoint();
		}
		//解放可能、バグで拡張ゲージがうまく動かない場合の処置を書いておく
		else
		{
			ExtendBuildingObject extendBuildingObject = this.transform.GetComponent<ExtendBuildingObject>();
			
			if(extendBuildingObject != null)
			{
				Tutorial_LetsFishing.OnTapBrokenFishPoint();

				if(extendBuildingObject.IsExtending())
				{
					//俺のぬまちを作る際に補正が入っているので、同じことをここでしておく
					Vector3 point = GameCamera.Get().WorldToScreenPoint(this.transform.position);
					// The spot's position goes from the game camera's screen space into the UI
					// camera's world, then shifts 100 left and 20 down, with z fixed at -50.
					Vector3 wpos = UICamera.Get().ScreenToWorldPoint(point);
					Vector3 position = new Vector3(wpos.x - 100,wpos.y - 20,-50);
					UIController.GrowMeterActiveOn(extendBuildingObject,position);
				}
				else
				{
					UIController.OpenFishingExtendDialog(extendBuildingObject);
				}
			}
		}
	}
}
