using UnityEngine;

/// <summary>
/// The slope up the first island's cliff. Enabled once its area is opened: it can then be tapped
/// and shows the way up (m_OpenObject).
/// </summary>
public class Slope : MonoBehaviour
{
	[SerializeField]
	private GameObject m_OpenObject = null;

	void OnEnable()
	{
		SetOpen(true);
	}

	void OnDisable()
	{
		SetOpen(false);
	}

	private void SetOpen(bool open)
	{
		MeshCollider collider = GetComponent<MeshCollider>();
		if (collider != null)
		{
			collider.enabled = open;
		}
		if (m_OpenObject != null)
		{
			m_OpenObject.SetActive(open);
		}
	}
}
