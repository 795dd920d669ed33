using UnityEngine;

/// <summary>
/// A star of a fishing hit effect: it spins and twinkles (its size pulses) while it is shown.
/// </summary>
public class FishingStarAnimation : MonoBehaviour
{
	[SerializeField]
	private float m_RotateSpeed = 180.0f;

	[SerializeField]
	private float m_PulseScale = 0.1f;

	[SerializeField]
	private float m_PulseSpeed = 3.0f;

	private Vector3 m_BaseScale;
	private float m_Timer;

	private void OnEnable()
	{
		m_BaseScale = transform.localScale;
		m_Timer = 0.0f;
	}

	private void OnDisable()
	{
		transform.localScale = m_BaseScale;
	}

	private void Update()
	{
		m_Timer += Time.deltaTime;
		transform.Rotate(new Vector3(0.0f, 0.0f, m_RotateSpeed * Time.deltaTime));
		float pulse = 1.0f + m_PulseScale * Mathf.Sin(m_Timer * m_PulseSpeed * 2.0f * Mathf.PI);
		transform.localScale = m_BaseScale * pulse;
	}
}
