using System.Collections;
using UnityEngine;

/// <summary>
/// The snow in the snow dome: shaken (by a tap) it swirls up and falls for a while, then settles.
/// </summary>
public class SnowDomeEffect : MonoBehaviour
{
	[SerializeField]
	private ParticleEmitter[] m_Snows = new ParticleEmitter[0];

	/// <summary>The dome's shake, played as the snow swirls up.</summary>
	[SerializeField]
	private Animation m_ShakeAnimation;

	/// <summary>Seconds the snow falls after a shake.</summary>
	[SerializeField]
	private float m_EffectTime = 5f;

	private float m_Remain;
	private bool m_Running;

	private void Awake()
	{
		_SetEmit(false);
	}

	/// <summary>Shakes the dome; shaking it again while it snows makes the snow last longer.</summary>
	public void EffectStart()
	{
		m_Remain = m_EffectTime;
		if (m_ShakeAnimation != null) {
			m_ShakeAnimation.Stop();
			m_ShakeAnimation.Play();
		}
		if (!m_Running) {
			StartCoroutine(_Snow());
		}
	}

	private IEnumerator _Snow()
	{
		m_Running = true;
		_SetEmit(true);
		while (m_Remain > 0f) {
			m_Remain -= Time.deltaTime;
			yield return null;
		}
		_SetEmit(false);
		m_Running = false;
	}

	private void OnDisable()
	{
		m_Running = false;
		m_Remain = 0f;
		_SetEmit(false);
	}

	private void _SetEmit(bool emit)
	{
		foreach (var snow in m_Snows) {
			if (snow != null) {
				snow.emit = emit;
			}
		}
	}
}
