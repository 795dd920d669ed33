using UnityEngine;

/// <summary>
/// The fishing boat's popup: it opens over the boat (a point of the island, shown on the screen)
/// growing from nothing, and closes by shrinking to nothing.
/// </summary>
public class FisheryBoatCountPopUp : MonoBehaviour
{
	private const float OPEN_TIME = 0.2f;

	private bool m_Open = false;
	private float m_Time = 0.0f;

	/// <summary>Opens over a point of the island.</summary>
	public void Open(Vector3 worldPosition)
	{
		Camera gameCamera = GameCamera.Get();
		Camera uiCamera = UICamera.Get();
		if (gameCamera != null && uiCamera != null)
		{
			Vector3 screen = gameCamera.WorldToScreenPoint(worldPosition);
			Vector3 ui = uiCamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0.0f));
			transform.position = new Vector3(ui.x, ui.y, transform.position.z);
		}
		gameObject.SetActive(true);
		m_Open = true;
		m_Time = 0.0f;
		transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
	}

	public void Close()
	{
		m_Open = false;
		transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
	}

	void Update()
	{
		if (!m_Open || m_Time >= OPEN_TIME)
		{
			return;
		}
		m_Time += Time.deltaTime;
		float rate = Mathf.Clamp01(m_Time / OPEN_TIME);
		transform.localScale = new Vector3(rate, rate, 1.0f);
	}
}
