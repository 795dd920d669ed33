using UnityEngine;

/// <summary>
/// The fishing line from the rod tip to the float or the hooked fish: slack it sags under its own
/// weight, taut it runs straight.
/// </summary>
public class FishingLine : MonoBehaviour
{
	[SerializeField]
	private int m_Division = 8;

	[SerializeField]
	private float m_Dangle = 0.2f;

	[SerializeField]
	private float m_Width = 0.03f;

	private Transform m_Begin;
	private Transform m_End;
	private float m_Tension;
	private LineRenderer m_LineRenderer;

	/// <summary>Hangs the line between the two points and shows it.</summary>
	public void SetPoints(Transform begin, Transform end)
	{
		m_Begin = begin;
		m_End = end;
		gameObject.SetActive(true);
		_Sync();
	}

	/// <summary>0 is slack, 1 is taut.</summary>
	public void SetTension(float tension)
	{
		m_Tension = Mathf.Clamp01(tension);
	}

	private void LateUpdate()
	{
		_Sync();
	}

	private void _Sync()
	{
		if (m_Begin == null || m_End == null)
		{
			return;
		}
		if (m_LineRenderer == null)
		{
			m_LineRenderer = GetComponent<LineRenderer>();
			if (m_LineRenderer == null)
			{
				return;
			}
		}

		Vector3 begin = m_Begin.position;
		Vector3 end = m_End.position;
		float sag = (end - begin).magnitude * m_Dangle * (1.0f - m_Tension);
		int count = Mathf.Max(m_Division, 1) + 1;

		m_LineRenderer.useWorldSpace = true;
		m_LineRenderer.SetVertexCount(count);
		for (int i = 0; i < count; i++)
		{
			float t = (float)i / (count - 1);
			// A parabola under the straight line, lowest half way.
			Vector3 point = Vector3.Lerp(begin, end, t);
			point.y -= sag * 4.0f * t * (1.0f - t);
			m_LineRenderer.SetPosition(i, point);
		}
		m_LineRenderer.SetWidth(m_Width, m_Width);
	}
}
