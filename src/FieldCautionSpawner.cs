using UnityEngine;

/// <summary>
/// A place of the island that answers a tap with a rising notice (its message key in the game's
/// texts) instead of being focused.
/// </summary>
public class FieldCautionSpawner : MonoBehaviour
{
	[SerializeField]
	private string m_MessageKey = "FIELDCAUTION4";
	[SerializeField]
	private Color m_Color = Color.red;

	void OnTap()
	{
		if (TouchController.sInstance != null)
		{
			TouchController.sInstance.CreateFieldCaution(transform, GameString.GetString(m_MessageKey), m_Color);
		}
	}
}
