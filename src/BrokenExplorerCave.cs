/*
 * Handles a tap on the broken explorer cave. It tells the tutorial, then shows a field caution if
 * the player is below the ZOO_LORITUSU unlock level or is on the first map before its bridge
 * opens. Otherwise, if an ExtendBuildingObject is attached, it shows the grow meter while
 * extending or opens the extend dialog.
 */
using UnityEngine;

public class BrokenExplorerCave : MonoBehaviour {

	public void OnTap() {
		Tutorial_LetsExplorer.OnTapBrokenExplorerCave();
		// The level check runs first, so a low-level player gets the unlock-level hint even on
		// the first island before its bridge is open.
		if (PlayerController.sInstance.m_Level < GameController.sInstance.m_ItemList.Param[(int)ItemList.ZOO_LORITUSU].UnLockLevel) {
			TouchController.sInstance.CreateFieldCaution(transform, string.Format(GameString.GetString("FIELDCAUTION0"), GameController.sInstance.m_ItemList.Param[(int)ItemList.ZOO_LORITUSU].UnLockLevel), Color.black);
		} else if (PlayerController.sInstance.GetMapType() == MAP_TYPE.FIRST_MAP && !MapController.sInstance.GetFirstMapManager().GetBrokenBridge().HasOpenedBridge()) {
			TouchController.sInstance.CreateFieldCaution(transform, GameString.GetString("HINT17"), Color.black);
        } else {
			ExtendBuildingObject extend = transform.GetComponent<ExtendBuildingObject>();
			if (extend != null) {
				if (extend.IsExtending()) {
                    // Converts the cave's world position to screen space with the game camera and
                    // back with the UI camera, so the meter sits over the cave in UI space.
                    Vector3 screenPos1 = GameCamera.Get().WorldToScreenPoint(transform.position);
                    Vector3 worldPos = UICamera.Get().ScreenToWorldPoint(screenPos1);
					// The meter is placed 100 units left of and 20 below that point, at a fixed z
					// of -50.
					Vector3 pos = new Vector3 (worldPos.x - 100.0f, worldPos.y - 20.0f, -50.0f);
					UIController.GrowMeterActiveOn(extend, pos);
				} else {
					UIController.OpenExplorerExtendDialog(extend);
				}
			}
		}
	}
}
