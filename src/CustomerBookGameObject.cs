using UnityEngine;

/// <summary>
/// The customer book lying on the second island: it shows a mark while the book has something
/// new (a title reached, a friend's page not read).
/// </summary>
public class CustomerBookGameObject : MonoBehaviour
{
	public static CustomerBookGameObject sInstance;

	[SerializeField] private GameObject m_EventMark;

	private void Awake()
	{
		sInstance = this;
	}

	private void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	private void Start()
	{
		Check();
	}

	/// <summary>Shows the mark when the book has news.</summary>
	public void Check()
	{
		bool hasEvent = CustomerBookManager.sInstance != null && CustomerBookManager.sInstance.HasAnyEvent();
		if (m_EventMark != null)
		{
			m_EventMark.SetActive(hasEvent);
		}
	}
}
