using UnityEngine;

/// <summary>
/// Copies another cat's outfit ("DialogAccessoryCopy"), opened from the accessory shop or closet,
/// which hides itself meanwhile: the player taps a cat on the island, whose outfits are tried on
/// that dialog's figure as it comes back; the close button brings it back as it was.
/// </summary>
public class AccessoryCopyDialog : DialogBase
{
	private const float PICK_RADIUS = 1.0f;

	private AccessoryDialogBase m_From = null;

	public override void SetParameter(params object[] args)
	{
		m_From = args[0] as AccessoryDialogBase;
	}

	protected override void Opened()
	{
		CheckTouch();
		// A tap on the dialog's own button is no pick.
		RaycastHit hit;
		if (Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Ended || Physics.Raycast(m_UICamera.ScreenPointToRay(Input.GetTouch(0).position), out hit))
		{
			return;
		}
		Character cat = NearestCat(GameController.sInstance.m_MainCamera.ScreenToWorldPoint(Input.GetTouch(0).position));
		if (cat != null && cat.m_AccessoryManager != null)
		{
			AccessoryDialogBase from = m_From;
			UIController.CloseDialog(name, () => from.CopyOutfit(cat.m_AccessoryManager.GetWearAccessoryInfos()));
		}
	}

	// The cat drawn at the tapped point of the island (within PICK_RADIUS), or null.
	private static Character NearestCat(Vector3 point)
	{
		Character nearest = null;
		float best = PICK_RADIUS;
		foreach (Character cat in FindObjectsOfType<Character>())
		{
			float distance = Vector2.Distance(cat.transform.position, point);
			if (distance <= best)
			{
				best = distance;
				nearest = cat;
			}
		}
		return nearest;
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		if (iButton.name == "CloseButton")
		{
			AccessoryDialogBase from = m_From;
			UIController.CloseDialog(name, () => from.gameObject.SetActive(true));
		}
	}
}
