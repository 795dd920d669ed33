using UnityEngine;

/// <summary>
/// The fishing pier: its FishBox child holds the fish. It marks the fish a cat goes for and makes
/// the splash when one is hooked.
/// </summary>
public class Pier : MonoBehaviour
{
	/// <summary>Shown over the fish that is aimed at.</summary>
	[SerializeField]
	private GameObject m_TargetMarker;

	[SerializeField]
	private Vector3 m_MarkerOffset = new Vector3(0f, 0f, -1f);

	/// <summary>Made where a fish is hooked (it goes by itself).</summary>
	[SerializeField]
	private GameObject m_HitEffect;

	private GameObject m_TargetFish;

	public void SetTargetFish(GameObject fish)
	{
		m_TargetFish = fish;
		_UpdateMarker();
	}

	public void HitTargetFish(GameObject fish)
	{
		if (fish != null && m_HitEffect != null) {
			var effect = (GameObject)Instantiate(m_HitEffect);
			effect.transform.parent = transform;
			effect.transform.position = fish.transform.position + m_MarkerOffset;
			effect.SetActive(true);
		}
		if (fish == m_TargetFish) {
			m_TargetFish = null;
		}
		_UpdateMarker();
	}

	private void Update()
	{
		_UpdateMarker();
	}

	private void _UpdateMarker()
	{
		if (m_TargetMarker == null) {
			return;
		}
		bool show = m_TargetFish != null;
		if (m_TargetMarker.activeSelf != show) {
			m_TargetMarker.SetActive(show);
		}
		if (show) {
			m_TargetMarker.transform.position = m_TargetFish.transform.position + m_MarkerOffset;
		}
	}
}
