using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of the first island that opens land for money and time: a signboard (Kanban_0 to
/// Kanban_5 under the bush box, one strip of land per phase), the broken bridge, the broken
/// staircase or the sandy beach. A tap pays the next phase and starts it; when its time is up the
/// land opens, and after its last phase the piece goes away. What has been opened is kept in
/// m_ExtendedFieldIds (the save data reads and fills it, with m_ExtendingStartTimes) and laid on
/// the map again by ResetExtendField.
/// </summary>
public class ExtendFieldManager : MonoBehaviour
{
	public enum FieldType
	{
		SEASIDE_LEFT,		// Kanban_0
		SEASIDE_RIGHT,		// Kanban_1
		RIVERSIDE_LEFT,		// Kanban_2
		RIVERSIDE_RIGHT,	// Kanban_3
		CLIFFTOP_LEFT,		// Kanban_4
		CLIFFTOP_RIGHT,		// Kanban_5
		BRIDGE,
		STAIRCASE,
		SANDY_BEACH,
	}

	private const long TICKS_PER_SECOND = 10000000;
	private const string BRIDGE_NAME = "BrokenBridgeBase";
	private const string STAIRCASE_NAME = "BrokenStaircaseBase";

	/// <summary>Every phase opened, as "name_phase" (phases count from 1).</summary>
	public static HashSet<string> m_ExtendedFieldIds = new HashSet<string>();
	/// <summary>Pieces whose next phase is under way, with its start (GameController.GetNowTime).</summary>
	public static Dictionary<string, long> m_ExtendingStartTimes = new Dictionary<string, long>();

	public FieldType m_FieldType = FieldType.SEASIDE_LEFT;
	/// <summary>Coins and seconds of each phase (the last entry serves the phases past it).</summary>
	public int[] m_ExtendCost = { 1000, 5000, 20000, 50000, 100000 };
	public int[] m_ExtendTime = { 60, 600, 1800, 3600, 7200 };

	public bool m_IsExtending = false;

	private long m_ExtendStartTime = 0;

	void Awake()
	{
		string baseName = name.Replace("(Clone)", string.Empty);
		if (baseName.StartsWith("Kanban_"))
		{
			int index;
			if (int.TryParse(baseName.Substring("Kanban_".Length), out index) && index <= (int)FieldType.CLIFFTOP_RIGHT)
			{
				m_FieldType = (FieldType)index;
			}
		}
		else if (baseName == BRIDGE_NAME)
		{
			m_FieldType = FieldType.BRIDGE;
		}
		else if (baseName == STAIRCASE_NAME)
		{
			m_FieldType = FieldType.STAIRCASE;
		}
	}

	/// <summary>A left strip opens two columns a phase from column 9 down to 0, a right strip from
	/// 21 up to 28; the other pieces open all at once.</summary>
	private int PhaseCount
	{
		get
		{
			switch (m_FieldType)
			{
			case FieldType.SEASIDE_LEFT:
			case FieldType.RIVERSIDE_LEFT:
			case FieldType.CLIFFTOP_LEFT:
				return 5;
			case FieldType.SEASIDE_RIGHT:
			case FieldType.RIVERSIDE_RIGHT:
			case FieldType.CLIFFTOP_RIGHT:
				return 4;
			}
			return 1;
		}
	}

	/// <summary>Phases opened so far.</summary>
	private int Phase
	{
		get
		{
			int phase = 0;
			while (phase < PhaseCount && m_ExtendedFieldIds.Contains(FieldId(phase + 1)))
			{
				phase++;
			}
			return phase;
		}
	}

	private string FieldId(int phase)
	{
		return name + "_" + phase;
	}

	public bool HasAllExtended()
	{
		return Phase >= PhaseCount;
	}

	public bool HasOpenedBridge()
	{
		return m_ExtendedFieldIds.Contains(BRIDGE_NAME + "_1");
	}

	public bool HasOpenedStaircase()
	{
		return m_ExtendedFieldIds.Contains(STAIRCASE_NAME + "_1");
	}

	/// <summary>Phases opened on the cliff top.</summary>
	public static int GetExtendedCliffTop()
	{
		int count = 0;
		foreach (string id in m_ExtendedFieldIds)
		{
			if (id.StartsWith("Kanban_4_") || id.StartsWith("Kanban_5_") || id.StartsWith(STAIRCASE_NAME + "_"))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>Lays the phases opened on the map again, and picks up a phase under way.</summary>
	public void ResetExtendField()
	{
		int phase = Phase;
		for (int i = 1; i <= phase; i++)
		{
			OpenField(i);
		}
		long start;
		m_IsExtending = m_ExtendingStartTimes.TryGetValue(name, out start) && phase < PhaseCount;
		m_ExtendStartTime = m_IsExtending ? start : 0;
		gameObject.SetActive(phase < PhaseCount);
	}

	void OnTap()
	{
		if (m_IsExtending)
		{
			OpenGrowMeter();
		}
		else
		{
			RequestStartExtend();
		}
	}

	/// <summary>Pays the next phase and starts it; with too few coins the shortage is shown.</summary>
	public void RequestStartExtend()
	{
		int phase = Phase;
		if (m_IsExtending || phase >= PhaseCount)
		{
			return;
		}
		int cost = m_ExtendCost[Mathf.Min(phase, m_ExtendCost.Length - 1)];
		if (!PlayerController.AddMoney(-cost, true))
		{
			Dictionary<string, int> param = new Dictionary<string, int>();
			param.Add("LostMoney", cost - PlayerController.GetMoney());
			UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, param);
			return;
		}
		m_IsExtending = true;
		m_ExtendStartTime = GameController.GetNowTime();
		m_ExtendingStartTimes[name] = m_ExtendStartTime;
	}

	/// <summary>Ends the phase under way at once (time bought with rubies).</summary>
	public void SkipTime()
	{
		if (m_IsExtending)
		{
			m_ExtendStartTime = GameController.GetNowTime() - (long)GetExtendTime() * TICKS_PER_SECOND;
			CompleteExtend();
		}
	}

	/// <summary>Seconds the phase under way (or the next) takes.</summary>
	public int GetExtendTime()
	{
		int phase = Mathf.Min(Phase, m_ExtendTime.Length - 1);
		return (phase >= 0) ? m_ExtendTime[phase] : 0;
	}

	/// <summary>Seconds left of the phase under way.</summary>
	public int GetExtendLimit()
	{
		if (!m_IsExtending)
		{
			return 0;
		}
		return Mathf.Max(0, GetExtendTime() - (int)GameController.GetDiffTime(m_ExtendStartTime));
	}

	void Update()
	{
		if (m_IsExtending && GetExtendLimit() <= 0)
		{
			CompleteExtend();
		}
	}

	private void CompleteExtend()
	{
		int phase = Phase + 1;
		m_IsExtending = false;
		m_ExtendStartTime = 0;
		m_ExtendingStartTimes.Remove(name);
		m_ExtendedFieldIds.Add(FieldId(phase));
		OpenField(phase);
		if (MapController.sInstance != null)
		{
			MapController.sInstance.SetEmptyCoord();
		}
		if (phase >= PhaseCount)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>Opens on the map the land of one phase.</summary>
	private void OpenField(int phase)
	{
		MapController map = MapController.sInstance;
		if (map == null)
		{
			return;
		}
		switch (m_FieldType)
		{
		case FieldType.SEASIDE_LEFT:
			map.OpenArea0(phase);
			break;
		case FieldType.SEASIDE_RIGHT:
			map.OpenArea1(phase);
			break;
		case FieldType.RIVERSIDE_LEFT:
			map.OpenArea2(phase);
			break;
		case FieldType.RIVERSIDE_RIGHT:
			map.OpenArea3(phase);
			break;
		case FieldType.CLIFFTOP_LEFT:
			map.OpenArea9(phase);
			break;
		case FieldType.CLIFFTOP_RIGHT:
			map.OpenArea10(phase);
			break;
		case FieldType.BRIDGE:
			map.OpenArea4();
			if (map.GetFirstMapManager() != null)
			{
				map.GetFirstMapManager().ShowBridge();
			}
			break;
		case FieldType.STAIRCASE:
			map.OpenArea5();
			break;
		case FieldType.SANDY_BEACH:
			map.OpenSeasideArea();
			break;
		}
	}

	private void OpenGrowMeter()
	{
		GrowMeter meter = GrowMeter.sInstance;
		if (meter == null)
		{
			return;
		}
		meter.ResetManager();
		meter.Extend = this;
		meter.transform.position = transform.position;
		meter.CountFlag = true;
		meter.gameObject.SetActive(true);
	}
}
