using UnityEngine;

/// <summary>
/// The counter on the screen that shows how much of the running event's currency the player has.
/// </summary>
public class EventCurrencyCounterManager : MonoBehaviour
{
	public static EventCurrencyCounterManager sInstance = null;

	[SerializeField]
	private TextMeshHelper m_CountText = null;

	void Awake()
	{
		sInstance = this;
		if (m_CountText == null)
		{
			m_CountText = GetComponentInChildren<TextMeshHelper>(true);
		}
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	public void SetEventCurrencyText(string text)
	{
		if (m_CountText != null)
		{
			m_CountText.SetText(text);
		}
	}
}
