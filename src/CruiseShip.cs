using System;
using UnityEngine;

/// <summary>
/// The cruise ship at the second island's pier: it sails between two points and, docked, lets
/// its waves (m_Wave) lap while customers come and go.
/// </summary>
public class CruiseShip : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Wave = null;

	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Time = 0f;
	private float m_SailTime = -1f;
	private Action m_OnArrived = null;

	public void SetWave(bool act)
	{
		if (m_Wave != null)
		{
			m_Wave.SetActive(act);
		}
	}

	/// <summary>Sails from from to to in time seconds; onArrived runs when it docks.</summary>
	public void Sail(Vector3 from, Vector3 to, float time, Action onArrived)
	{
		m_From = from;
		m_To = to;
		m_Time = 0f;
		m_SailTime = Mathf.Max(time, 0.01f);
		m_OnArrived = onArrived;
		transform.localPosition = from;
		SetWave(false);
	}

	void Update()
	{
		if (m_SailTime < 0f)
		{
			return;
		}
		m_Time += Time.deltaTime;
		float t = Mathf.Clamp01(m_Time / m_SailTime);
		transform.localPosition = Vector3.Lerp(m_From, m_To, 1f - (1f - t) * (1f - t));
		if (t < 1f)
		{
			return;
		}
		m_SailTime = -1f;
		SetWave(true);
		Action onArrived = m_OnArrived;
		m_OnArrived = null;
		if (onArrived != null)
		{
			onArrived();
		}
	}
}
