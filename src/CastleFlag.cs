/*
 * Swings a flag back and forth about its local Y axis, one cycle at a time. Each cycle draws a
 * random length, a peak moment as a fraction of that length, and a peak angle. The flag turns from
 * 0 to the peak, back to 0 by the end of the cycle, then snaps to 0 and starts a new cycle.
 */
using UnityEngine;

public class CastleFlag : MonoBehaviour
{
	[SerializeField] float m_Min_Y_Rotation = 10.0f;
	[SerializeField] float m_Max_Y_Rotation = 40.0f;
	[SerializeField] float m_Fast_Leach_Rotation_Time = 0.4f;
	[SerializeField] float m_Slow_Leach_Rotation_Time = 0.6f;
	[SerializeField] float m_Min_Interval_Time = 1.0f;
	[SerializeField] float m_Max_Interval_Time = 2.0f;

	float m_TotalTime;
	float m_LimitTime;
	float m_CenterTime;
	float m_ToYRotation;

	void Update()
	{
		// A zero total time marks the start of a cycle, so the random values are drawn once per
		// cycle.
		if(m_TotalTime == 0)
		{
			m_LimitTime = Random.Range(m_Min_Interval_Time,m_Max_Interval_Time);
			// Example: a limit of 1.5 s and a fraction of 0.5 put the peak at 0.75 s.
			m_CenterTime = m_LimitTime * Random.Range(m_Fast_Leach_Rotation_Time,m_Slow_Leach_Rotation_Time);
			m_ToYRotation = Random.Range(m_Min_Y_Rotation,m_Max_Y_Rotation);
		}

		m_TotalTime += Time.deltaTime;

		if(m_LimitTime < m_TotalTime)
		{
			m_TotalTime = 0;

			transform.localRotation = Quaternion.Euler(0,0,0);
		}
		else if(m_CenterTime < m_TotalTime)
		{
			transform.localRotation = Quaternion.Euler(0,Mathf.Lerp(m_ToYRotation,0,(m_TotalTime - m_CenterTime)/(m_LimitTime - m_CenterTime)),0);
		}
		else
		{
			transform.localRotation = Quaternion.Euler(0,Mathf.Lerp(0,m_ToYRotation,m_TotalTime/m_CenterTime),0);
		}
	}
}
