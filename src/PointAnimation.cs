using System;
using UnityEngine;

/// <summary>
/// The points of a hit fishing circle. Init makes a copy of this object at a point of the screen;
/// the copy flies to the target (the fish icon of the gauge), then calls back and goes away. The
/// points leave one after another by their index.
/// </summary>
public class PointAnimation : MonoBehaviour
{
	private const float FLY_TIME = 0.5f;
	private const float INTERVAL = 0.1f;

	private Transform m_Target = null;
	private Vector3 m_From;
	private float m_Delay = 0.0f;
	private float m_Time = 0.0f;
	private Action m_Callback = null;
	private bool m_Flying = false;

	public void Init(Transform target, Vector3 from, int index, Action callback)
	{
		GameObject copy = (GameObject)Instantiate(gameObject);
		copy.transform.parent = transform.parent;
		copy.transform.position = from;
		copy.SetActive(true);
		PointAnimation point = copy.GetComponent<PointAnimation>();
		point.m_Target = target;
		point.m_From = from;
		point.m_Delay = index * INTERVAL;
		point.m_Time = 0.0f;
		point.m_Callback = callback;
		point.m_Flying = true;
	}

	void Update()
	{
		if (!m_Flying)
		{
			return;
		}
		m_Time += Time.deltaTime;
		if (m_Time < m_Delay)
		{
			return;
		}
		if (m_Target == null)
		{
			Destroy(gameObject);
			return;
		}
		float rate = Mathf.Clamp01((m_Time - m_Delay) / FLY_TIME);
		Vector3 to = new Vector3(m_Target.position.x, m_Target.position.y, m_From.z);
		transform.position = Vector3.Lerp(m_From, to, rate * rate);
		if (rate >= 1.0f)
		{
			m_Flying = false;
			if (m_Callback != null)
			{
				m_Callback();
			}
			Destroy(gameObject);
		}
	}
}
