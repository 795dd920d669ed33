/*
 * Piano that admits up to m_MaxEnteringCount characters, counted in m_EnteringCount. IsUsable
 * checks the single entry point's distance, increments the count, and returns a RoutineParam
 * holding the rotated entry, play and exit points, the play time range, the sit timings and
 * m_ObjectManager. PianoPlaySE and PianoStopSE choose the sound by SType, and they lower or
 * restore the BGM volume. Finish lowers the count and stops the sound.
 */
using UnityEngine;

public class WeddingPiano : DecopartsManager
{
    public enum SoundType
    {
        WEDDING,
        XMAS2015
    }
	public class RoutineParam
	{
		public Vector3 entryPoint;

		public Vector3 playPoint;

		public Vector3 exitPoint;

		public ObjectManager objectManager;

		public float minPlayTime;

		public float maxPlayTime;

		public float sitTime;

		public float sitStartTimings;
    }

	[SerializeField]
	private Vector3 m_EntryPoint;

	[SerializeField]
	private Vector3 m_PlayPoint;

	[SerializeField]
	private Vector3 m_ExitPoint;

	[SerializeField]
	private float m_SitTime;

	[SerializeField]
	private float m_SitStartTiming;

	[SerializeField]
	private ObjectManager m_ObjectManager;

    [SerializeField]
    public SoundType SType;

    [SerializeField]
    private CharacterState changeState = CharacterState.Decoparts_WeddingPiano;

    private int m_EnteringCount;

	[SerializeField]
	private int m_MaxEnteringCount = 1;

	[SerializeField]
	private float m_MinPlayTime = 30f;

	[SerializeField]
	private float m_MaxPlayTime = 60f;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(new Vector3[1] { m_EntryPoint });
	}

	public override bool IsBusy()
	{
		return m_EnteringCount > 0;
	}

	public override bool IsAllBusy()
	{
		return m_EnteringCount >= m_MaxEnteringCount;
	}

	/// <summary>
	/// There is one entry point, so every index reports the piano's overall fullness.
	/// </summary>
	public override bool IsBusyByEntryPoint(int i)
	{
		return IsAllBusy();
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	public void Finish()
	{
		// Clamped at zero, so an extra Finish call leaves the count at 0.
		m_EnteringCount = ((m_EnteringCount >= 1) ? (m_EnteringCount - 1) : 0);
        PianoStopSE();
	}

    public void PianoStopSE()
    {
        EL_Singleton<SoundManager>.GetInstance().FadeToDefaultVolumeBGM(0f);
        if (SType == SoundType.WEDDING)
        {
            EL_Singleton<SoundManager>.GetInstance().StopSE(SoundManager.SE.WEDDINGPIANO);
        }
        else if (SType == SoundType.XMAS2015)
        {
            // XMAS2015 stops the sound held in bgm rather than a fixed SE value.
            EL_Singleton<SoundManager>.GetInstance().StopSE(bgm);
        }
    }

    public void PianoPlaySE()
    {
        if (SType == SoundType.WEDDING)
        {
            EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.WEDDINGPIANO);
        }
        else if (SType == SoundType.XMAS2015)
        {
            EL_Singleton<SoundManager>.GetInstance().Play(bgm);
        }

        // The BGM is lowered after the piano sound starts, and PianoStopSE restores it.
        EL_Singleton<SoundManager>.GetInstance().FadeToLowVolumeBGM(1f);
    }
	protected override void Awake()
	{
		base.Awake();
		m_EnteringCount = 0;
	}

	protected override Param IsUsable(Character chara)
	{
		if (IsAllBusy())
		{
			return null;
		}
		Vector3 vector = chara.transform.localPosition - base.transform.localPosition;
		Vector3 vector2 = RevisionTurn(m_EntryPoint);
		if (m_EnteringCount < m_MaxEnteringCount)
		{
			if ((vector2 - vector).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				return null;
			}
			// The count rises before returning, so each successful call needs a matching Finish to
			// free the piano again.
			m_EnteringCount++;
            RoutineParam routineParam = new RoutineParam();
			routineParam.entryPoint = vector2;
			routineParam.playPoint = RevisionTurn(m_PlayPoint);
			routineParam.exitPoint = RevisionTurn(m_ExitPoint);
			routineParam.minPlayTime = m_MinPlayTime;
			routineParam.maxPlayTime = m_MaxPlayTime;
			routineParam.sitTime = m_SitTime;
			routineParam.sitStartTimings = m_SitStartTiming;
			routineParam.objectManager = m_ObjectManager;
			return CreateParam(changeState, routineParam);
		}
		return null;
	}

	public bool IsAnimating()
	{
		// Reads the Animation component on the piano's own GameObject.
		return GetComponent<Animation>().isPlaying;
	}
}
