using UnityEngine;

/// <summary>
/// A building that stands on the island before it opens (the second island's dressmaker): its
/// sign reads "coming soon" until its area is opened, then names what it will be.
/// </summary>
public class UnreleasedObjectManager : MonoBehaviour
{
	[SerializeField]
	private TextMeshHelper m_Text = null;
	[SerializeField]
	private string m_ReleasedTextKey = "UNRELEASED_OBJECT_OPEN";

	/// <summary>The area around it is opened: the sign changes.</summary>
	public void ChangeText()
	{
		if (m_Text != null)
		{
			m_Text.SetText(GameString.GetString(m_ReleasedTextKey));
		}
	}
}
