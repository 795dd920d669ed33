using UnityEngine;

/// <summary>
/// A shelf of whole outfits (head and body) in the accessory shop; the first shows the shelf
/// row's label.
/// </summary>
public class CoordinateShelf : MonoBehaviour
{
	[SerializeField] private GameObject m_Label;

	public void ShowLabel()
	{
		SetLabel(true);
	}

	public void HideLabel()
	{
		SetLabel(false);
	}

	private void SetLabel(bool active)
	{
		if (m_Label == null)
		{
			Transform label = transform.FindChild("Label");
			m_Label = (label != null) ? label.gameObject : null;
		}
		if (m_Label != null)
		{
			m_Label.SetActive(active);
		}
	}
}
