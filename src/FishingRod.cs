using UnityEngine;

/// <summary>
/// The rod at the fishing spot: the parameters of the equipped rod, the tip the line hangs from,
/// and the bend of the rod as a fish pulls.
/// </summary>
public class FishingRod : MonoBehaviour
{
	public FishingRodParam.Param param;

	[SerializeField]
	private RodAnimeSprite m_Sprite;

	[SerializeField]
	private Transform m_TopPoint;

	[SerializeField]
	private float m_MaxBend = 60.0f;

	[SerializeField]
	private float m_BendSpeed = 120.0f;

	private float m_Bend;
	private float m_TargetBend;

	/// <summary>Takes up the parameters of a rod (the equipped one).</summary>
	public void SetRod(ItemList rod)
	{
		param = FishingController.GetRodParam(rod);
	}

	/// <summary>The point at the tip where the line starts.</summary>
	public Transform GetTopPointTransform()
	{
		if (m_Sprite != null && m_Sprite.GetTopPointTransform() != null)
		{
			return m_Sprite.GetTopPointTransform();
		}
		return (m_TopPoint != null) ? m_TopPoint : transform;
	}

	/// <summary>How hard the line pulls, 0 (slack) to 1 (the rod bent fully).</summary>
	public void SetTension(float rate)
	{
		m_TargetBend = m_MaxBend * Mathf.Clamp01(rate);
	}

	private void Update()
	{
		m_Bend = Mathf.MoveTowards(m_Bend, m_TargetBend, m_BendSpeed * Time.deltaTime);
		if (m_Sprite != null)
		{
			m_Sprite.SetBend(m_Bend);
		}
	}
}
