using UnityEngine;

/// <summary>
/// A harvested crop over its field: it sends the crop's icon flying from there to the screen's
/// item icon.
/// </summary>
public class CropsAnimationManager : MonoBehaviour
{
	public GameObject m_UICropObj;

	public void SetUICrops(ItemList item)
	{
		if (m_UICropObj == null || UIController.sInstance == null)
		{
			return;
		}
		GameObject obj = Instantiate(m_UICropObj) as GameObject;
		obj.transform.parent = UIController.sInstance.m_ShutterIcon;
		// From the crop's place on screen into the UI camera's space.
		Vector3 screenPos = GameController.sInstance.m_MainCamera.WorldToScreenPoint(transform.position);
		obj.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 1.0f);
		obj.GetComponent<UICropAnimation>().SetCropItemSprite(item);
	}
}
