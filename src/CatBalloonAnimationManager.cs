using UnityEngine;

/// <summary>
/// The balloon that brings a bought cat: it comes down from the sky onto the cell given, leaves the
/// new cat there and goes.
/// </summary>
public class CatBalloonAnimationManager : MonoBehaviour
{
	[SerializeField] private Vector3 m_StartOffset = new Vector3(6f, 14f, 0f);
	[SerializeField] private float m_FlyTime = 4.0f;

	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Time = -1f;

	/// <summary>Starts the flight to the walk position of the cell.</summary>
	public void Initialize(Vector2Int landing)
	{
		m_To = MapController.sInstance.GetCharaWalkPositionByCoord(landing);
		m_From = m_To + m_StartOffset;
		m_Time = 0f;
		transform.localPosition = m_From;
	}

	private void Update()
	{
		if (m_Time < 0f)
		{
			return;
		}
		m_Time += Time.deltaTime;
		float t = Mathf.Clamp01(m_Time / Mathf.Max(m_FlyTime, 0.01f));
		// Slows down as it nears the ground.
		transform.localPosition = Vector3.Lerp(m_From, m_To, 1f - (1f - t) * (1f - t));
		if (t < 1f)
		{
			return;
		}
		m_Time = -1f;
		var cat = CatController.PurchaseNewCat();
		cat.transform.localPosition = m_To;
		Destroy(gameObject);
	}
}
