using UnityEngine;

/// <summary>
/// A broken building being repaired over time (the fishing hut, the explorer cave): its dialog
/// pays and starts the repair (StartExtend); when the time is up it counts as extended and tells
/// m_CompleteReceiver (m_CompleteMessage). The save data reads and gives back its start time and
/// whether it is done.
/// </summary>
public class ExtendBuildingObject : MonoBehaviour
{
	private const long TICKS_PER_SECOND = 10000000;

	/// <summary>Seconds the repair takes.</summary>
	[SerializeField]
	private int m_ExtendTime = 3600;
	[SerializeField]
	private GameObject m_CompleteReceiver = null;
	[SerializeField]
	private string m_CompleteMessage = "UnlockExploring";

	private long m_ExtendStartTime = 0;
	private bool m_HasExtended = false;

	public void SetSaveData(long startTime, bool hasExtended)
	{
		m_ExtendStartTime = hasExtended ? 0 : startTime;
		m_HasExtended = hasExtended;
	}

	/// <summary>When the repair started (GameController.GetNowTime), 0 when none is under way.</summary>
	public long GetExtendStartTime()
	{
		return m_ExtendStartTime;
	}

	public bool HasExtended()
	{
		return m_HasExtended;
	}

	public bool IsExtending()
	{
		return !m_HasExtended && m_ExtendStartTime != 0;
	}

	public void StartExtend()
	{
		if (m_HasExtended || IsExtending())
		{
			return;
		}
		m_ExtendStartTime = GameController.GetNowTime();
	}

	/// <summary>Ends the repair at once (time bought with rubies).</summary>
	public void SkipTime()
	{
		if (IsExtending())
		{
			m_ExtendStartTime = GameController.GetNowTime() - (long)m_ExtendTime * TICKS_PER_SECOND;
			Complete();
		}
	}

	public int GetExtendTime()
	{
		return m_ExtendTime;
	}

	/// <summary>Seconds left of the repair.</summary>
	public int GetExtendLimit()
	{
		if (!IsExtending())
		{
			return 0;
		}
		return Mathf.Max(0, m_ExtendTime - (int)GameController.GetDiffTime(m_ExtendStartTime));
	}

	void Update()
	{
		if (IsExtending() && GetExtendLimit() <= 0)
		{
			Complete();
		}
	}

	private void Complete()
	{
		m_HasExtended = true;
		m_ExtendStartTime = 0;
		if (m_CompleteReceiver != null && !string.IsNullOrEmpty(m_CompleteMessage))
		{
			m_CompleteReceiver.SendMessage(m_CompleteMessage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
