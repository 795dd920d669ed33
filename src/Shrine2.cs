/*
 * Two-slot furniture where each character claims one bit of m_UseMask and a route of its own to a
 * sit point and back out. IsUsable picks the first free, nearby entry point and fills a
 * RoutineParam whose characterIndex doubles as the slot in m_AssignedCharacter. The character
 * state registers itself with Assign, can look up whoever holds the other slot through GetPartner,
 * and gives its slot back with Release or Finish.
 */
using UnityEngine;


/// <summary>
/// なでこ.
/// </summary>
public class Shrine2 : DecopartsManager
{
	[System.Serializable]
	public class Route
	{
		public Vector3[] toSitPoints;
		public Vector3 sitPoint;
		public Vector3[] toExitPoints;
	}

	public class EditorInfo
	{
		public Vector3 EntryPoint;    // 入口の位置
		public Vector3[] ToStayPoints; // にゃんこが中に入れる位置
		public Vector3[] ToExitPoints; // にゃんこが表に出れる位置
		public Vector3 StayPoint;     // にゃんこが踊ってる位置
		public Vector3 ExitPoint;     // にゃんこが外に出てから消える位置
	}

	public class RoutineParam
	{
		public int useMask;
		public int characterIndex;
		public Vector3		entryPoint;
		public Vector3[]	toSitPoints;
		public Vector3		sitPoint;
		public Vector3[]	toExitPoints;
		public Vector3		exitPoint;
		public float		sitTimeSec;
		public float        maxWaitTimeSec;
		public float        waitActionInterval;
	};


	/// <summary>
	/// Two slots, so IsAllBusy needs mask 3 (binary 11), and GetPartner's 1 - index maps slot 0 to
	/// 1 and 1 to 0.
	/// </summary>
	private static int MAX_NYANKO_COUNT = 2;
	
	[SerializeField]
	public Vector3[] m_EntryPoints;


    [SerializeField]
    public Route[] m_Routes;

	[SerializeField]
	public Vector3[] m_ExitPoints;

	[SerializeField]
	private float m_SoundLengthSec = 15.0f;

    /// <summary>
    /// Sized to m_EntryPoints.Length in Awake and indexed by RoutineParam.characterIndex; a null
    /// entry means the slot is empty.
    /// </summary>
    CharacterState_Decoparts_Shrine2[] m_AssignedCharacter;

	private int	m_UseMask;

    [SerializeField]
    private float m_MaxWaitTimeSec = 15.0f;

    [SerializeField]
    private float m_WaitActionInterval = 0.5f;


	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints);
	}


	public override bool IsBusy()
	{
		return m_UseMask != 0;
	}
	
	public override bool IsAllBusy()
	{
		int busyFlag = (1 << MAX_NYANKO_COUNT) - 1;
		
		return (m_UseMask & busyFlag) == busyFlag;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (m_UseMask & (1 << entryPointIndex)) != 0;
	}
	
	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}
	
	/// <summary>
	/// Frees both the bit and the assigned character for that index, whatever character is stored
	/// there.
	/// </summary>
	public void Finish(int useMask , int index)
	{
		m_UseMask &= ~useMask;

        m_AssignedCharacter[index] = null;
	}

	
	protected override void Awake()
	{
		base.Awake();

        m_AssignedCharacter = new CharacterState_Decoparts_Shrine2[m_EntryPoints.Length];
		
		m_UseMask = 0;
	}

	protected override void Update()
	{
		base.Update();

		// 揺れが消えたら演奏停止
		if(objManager != null && !objManager.IsFixed()) StopBGM();
	}


    public void Assign(CharacterState_Decoparts_Shrine2 chara, RoutineParam param)
    {
        m_AssignedCharacter[param.characterIndex] = chara;
    }

    public void Release(CharacterState_Decoparts_Shrine2 chara, RoutineParam param)
    {
        // Only clears the slot if it still holds this character, so a late Release does not remove
        // a newer occupant.
        if(m_AssignedCharacter[param.characterIndex] == chara) m_AssignedCharacter[param.characterIndex] = null;
    }

    public CharacterState_Decoparts_Shrine2 GetPartner(RoutineParam param)
    {
        return m_AssignedCharacter[1 - param.characterIndex];
    }

    public void RequestPlayBGM()
    {
        PlayBGM();
    }

    public void RequestStopBGM()
    {
        StopBGM();
    }



	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		Vector3 cp = chara.transform.localPosition - transform.localPosition;
		
		for(int i = 0; i < MAX_NYANKO_COUNT; i++)
		{
			// もう使われていないか？
			if(IsBusyByEntryPoint(i)) continue;;
			
			// 規定の入り口はキャラに近いか？
			Vector3 ep = RevisionTurn(m_EntryPoints[i]);

			if( (ep - cp).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;;

            RoutineParam param = new RoutineParam();

            // The distance test uses RevisionTurn, but the stored positions go through
            // TransformPoint; m_Routes and m_ExitPoints need an entry for each index i.
            param.entryPoint        = TransformPoint(m_EntryPoints[i]);

            param.toSitPoints       = TransformPoint(m_Routes[i].toSitPoints);
            param.sitPoint          = TransformPoint(m_Routes[i].sitPoint);
            param.toExitPoints      = TransformPoint(m_Routes[i].toExitPoints);
            param.exitPoint	        = TransformPoint(m_ExitPoints[i]);
			param.sitTimeSec	    = m_SoundLengthSec;
            param.maxWaitTimeSec    = this.m_MaxWaitTimeSec;
            param.waitActionInterval= this.m_WaitActionInterval;

            // characterIndex equals the position of the claimed bit, so Finish, Release and
            // GetPartner address the same slot the mask marks.
            param.characterIndex = i;

			param.useMask			= (1 << i);

			m_UseMask |= param.useMask;

			return CreateParam(CharacterState.Decoparts_Shrine2, param);
		}

		return null;
	}

	public void PlayTapAnimation()
	{
		// Tap clips only start when no clip is playing; each one present in the Animation is
		// played.
		if(!IsAnimating())
        {
			if(GetComponent<Animation>().GetClip("DecopartsTap") != null)
            {
				GetComponent<Animation>().Play("DecopartsTap");
			}

			if(GetComponent<Animation>().GetClip("DecopartsTap2") != null)
            {
				GetComponent<Animation>().Play("DecopartsTap2");
			}
		}
	}

	public bool IsAnimating()
	{
		return GetComponent<Animation>().isPlaying;
	}
}
