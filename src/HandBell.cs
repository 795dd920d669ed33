/*
 * Coordinates a group hand-bell performance. Characters claim entry points through a bitmask, and
 * each receives a route holding its own BellData; these routes are collected in m_HasRoute.
 * CanPlayBell decides when to start: either once the group is full and a route is ready, or after
 * a wait timer runs out. A static list of enabled HandBell instances lets the shared BGM start
 * only when no instance is already playing and stop only when none is playing any more. Finish
 * releases a point, and the caller with index 0 also clears the collected routes.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class HandBell : DecopartsManager {

    public enum ActionState
    {
        START,
        WAIT,
        PLAYING,
        END
    }
    
    /// <summary>
    /// One set of selectable bells; _SetBells caches their start positions and an x-mirrored copy
    /// for turned placement.
    /// </summary>
    [System.Serializable]
    public class BellData
    {
        public Transform CurrentBell;
        public Transform[] BellLists;
        public Vector3[] InitPosition;
        public Vector3[] InitFlipPosition;
        public Vector3[] PickOffset;

        public string AnimationName = "XMAS2015HANDBELL_MiniBell";

        private int m_Index = 0;
        public int Index
        {
            get
            {
                return m_Index;
            }
            set
            {
                m_Index = value;
            }
        }
        /// <summary>
        /// Cycles through BellLists: with 3 bells the index goes 0, 1, 2, 0.
        /// </summary>
        public int NextIndex()
        {
            if (m_Index == (BellLists.Length - 1))
            {
                m_Index = 0;
            }
            else
            {
                m_Index += 1;
            }
            return m_Index;
        }
        /// <summary>
        /// True once a bell has been assigned to CurrentBell.
        /// </summary>
        public bool Pick
        {
            get
            {
                return CurrentBell != null;
            }
        }
        public void BellMove()
        {
            if (CurrentBell != null)
            {
                CurrentBell.gameObject.GetComponent<Animation>().Play(AnimationName);
            }
        }
        public void BellMoveEnd()
        {
            if (CurrentBell != null)
            {
                CurrentBell.gameObject.GetComponent<Animation>().Stop();
                // After the swing animation stops, the bell's world rotation is set back to
                // identity.
                CurrentBell.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
        }
    }

    [System.Serializable]
	public class RoutineParam {
        public BellData Bell;
        public ActionState State = ActionState.START;
		public Vector3 entryPoint;
        public Vector3 middlePoint;
        public Vector3 actionPoint;
        public Vector3 endPoint;
        public int index;

		public int useFlag;
        /// <summary>
        /// CanPlayBell reads this once the group is full.
        /// </summary>
        public bool ready;
	}
		
    public Vector3 SitdownOffset;
    public Vector3 BaseOffset = new Vector3(0f, 0f, 0.012f);
    public float waitTimeOnTop = 0.5f;
    public float bgmPlayTime = 36f;
    public float SitTime = 0.4f;

    public CharacterState changeState = CharacterState.Decoparts_HandBells;
    
    public bool Playing { get; set; }
    

    /// <summary>
    /// Routes collected through AddHasRoute. How its count compares with maxCharacterCount decides
    /// how CanPlayBell waits. Awake creates the list afresh.
    /// </summary>
    [SerializeField]
    private List<RoutineParam> m_HasRoute;
    [SerializeField]
    private Vector3[] m_EntryPoints;
    [SerializeField]
    private Vector3[] m_MiddlePoints;
    [SerializeField]
    private Vector3[] m_ActionPoints;
    [SerializeField]
    private Vector3[] m_EndPoints;
    [SerializeField]
    private BellData[] m_Bells;
    [SerializeField]
    private float m_WaitTime = 6.0f;
    [SerializeField]
    private float m_PlayingTime = 0.0f;
    /// <summary>
    /// Wait time accumulated against m_WaitTime; Finish, KillPlay and a full group reset it.
    /// </summary>
    [SerializeField]
    private float m_limitTime = 0.0f;

	[SerializeField]
	private bool simultaneousUse;
	private int used;
    
    [SerializeField]
    private int maxCharacterCount = 6;
	[SerializeField]
	private bool enableBaseRoute;
	[SerializeField]
	private bool enableBellPoint;

    /// <summary>
    /// The character and the BellData are not consulted beyond indexing; pIndex must be within
    /// BellLists.
    /// </summary>
    public Transform GetBell(Character pCharacter,BellData pBell, int pIndex)
    {
        return pBell.BellLists[pIndex];
    }
    public int MaxCharacterCount
    {
        get
        {
            return maxCharacterCount;
        }
    }

    public float WaitTime
    {
        get
        {
            return m_WaitTime;
        }
    }

    public float LimitTime
    {
        get
        {
            return m_limitTime;
        }
        set
        {
            m_limitTime = value;
        }
    }

    public float PlayingTime
    {
        get
        {
            return bgmPlayTime;
        }
    }

    public List<RoutineParam> HasRoute
    {
        get
        {
            return this.m_HasRoute;
        }
    }
    public void AddHasRoute(RoutineParam pRoute)
    {
        m_HasRoute.Add(pRoute);
    }

    public bool CanPlayBell()
    {
        // Until the group is full, playing starts only after m_WaitTime seconds' worth of calls.
        // At 60 fps with the default of 6 seconds that is about 360 calls.
        if (m_HasRoute.Count != maxCharacterCount)
        {
            return _GetLimitTimer();
        }
        else
        {
            // A full group skips the timer and resets it.
            m_limitTime = 0f;

            // Scans the routes in order: a null entry stops the scan with false, the first ready
            // route gives true, and no ready route gives false.
            for (int i = 0; i < m_HasRoute.Count; i++)
            {
                if (m_HasRoute[i] == null)
                {
                    return false;
                }

                if (m_HasRoute[i].ready)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private bool _GetLimitTimer()
    {
        // The loop body returns on its first pass, so each call adds at most one frame's
        // deltaTime. The result is true once the total reaches m_WaitTime.
        while (m_limitTime < m_WaitTime)
        {
            m_limitTime += Time.deltaTime;
            return false;
        }
        return true;
    }

	public override Vector3[] GetEntryPoints() {
		return RevisionTurn(m_EntryPoints);
	}
	
	public override bool IsBusy() {
		return used != 0;
	}
	
	public override bool IsAllBusy() {
		// Same bitmask rule as the other decoparts; with 6 entry points, full means used == 63.
		return !simultaneousUse && used != 0 || simultaneousUse && used == (1 << m_EntryPoints.Length) - 1;
	}

	public override bool IsPlayingAnimation() {
		return !simultaneousUse ? this.IsBusy() : this.IsAllBusy();
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex) {
		if(simultaneousUse) {
			return ((1 << entryPointIndex) & this.used) != 0;
		}
		return used != 0;
	}
  
    public void Finish(int pFlag, int pIndex)
    {
        // Releases only this caller's bit.
        used &= ~pFlag;
        m_limitTime = 0f;
        // Only the character at index 0 clears the collected routes.
        if (pIndex == 0)
        {
            m_HasRoute.Clear();
        }
        // Passes true only when no point is still claimed, so the BGM stops with the last
        // character.
        StopBGM(!IsBusy());
    }

    /// <summary>
    /// Every enabled HandBell, shared by all instances. OnEnable adds to it, while OnDisable and
    /// OnDestroy remove, so each instance can see the others' Playing state.
    /// </summary>
    private static List<HandBell> HandBells = new List<HandBell>();

    void OnDestroy()
    {
        HandBells.Remove(this);
    }

    void OnDisable()
    {
        HandBells.Remove(this);
    }

    void OnEnable()
    {
        HandBells.Add(this);
    }

    protected override void Awake() {
        base.Awake();
        used = 0;
        Playing = false;
        m_limitTime = 0.0f;
        m_HasRoute = new List<RoutineParam>();
        // Positions are cached here in Awake, so the bells must be in their rest pose at that
        // moment.
        _SetBells();
    }

    public void KillPlay()
    {
        Playing = false;
        m_limitTime = 0.0f;
        m_HasRoute.Clear();
        _ResetBells();
        StopBGM(true);
    }
    
    public void PlayBGM()
    {
        if (!Playing)
        {
            // The loop starts and other BGM is lowered only if no enabled instance is playing yet.
            // Playing is set afterwards, so a second instance joins without restarting the sound.
            if (CanStopBgm())
            {
                SoundManager.GetInstance().PlayLoop(bgm, SoundManager.ObjectManagerToSubIndex(this.GetComponent<ObjectManager>()));
                SoundManager.GetInstance().FadeToLowVolumeBGM(1f, null);
            }
            Playing = true;
        }
    }

    private bool CanStopBgm()
    {
        // True when no enabled HandBell has Playing set.
        return HandBells.Where(arg => arg.Playing).Count() == 0;
    }

    public void StopBGM(bool busy)
    {
        if (busy)
        {
            // Playing is cleared before the check so this instance does not count itself.
            Playing = false;
            if (CanStopBgm())
            {
                SoundManager.GetInstance().FadeToDefaultVolumeBGM(0f, false, null);
                SoundManager.GetInstance().StopSE(bgm);
            }
        }
    }

    private void _ResetBells()
    {
        
         for (int i = 0; i < m_Bells.Length; i++)
        {
            for(int j = 0; j < m_Bells[i].BellLists.Length;++j)
            {
                if (m_Bells[i].BellLists[j] != null)
                {
                    // Turned placement uses the x-mirrored positions cached by _SetBells.
                    if (!IsTurned())
                    {
                        m_Bells[i].BellLists[j].localPosition = m_Bells[i].InitPosition[j];
                    }
                    else
                    {
                        m_Bells[i].BellLists[j].localPosition = m_Bells[i].InitFlipPosition[j];
                    }
                    m_Bells[i].BellLists[j].rotation = Quaternion.Euler(0f, 0f, 0f);
                    var anim = m_Bells[i].BellLists[j].gameObject.GetComponent<Animation>();
                    if (anim != null)
                    {
                        anim.Stop();
                    }
                }
            }
        }
    }

    private void _SetBells()
    {
        for (int i = 0; i < m_Bells.Length; i++)
        {
            m_Bells[i].InitPosition = new Vector3[m_Bells[i].BellLists.Length];
            m_Bells[i].InitFlipPosition = new Vector3[m_Bells[i].BellLists.Length];


            for (int j = 0; j < m_Bells[i].BellLists.Length; ++j)
            {
                if (m_Bells[i].BellLists[j] != null)
                {
                    m_Bells[i].InitPosition[j] =  m_Bells[i].BellLists[j].localPosition;
                    Vector3 temppos = m_Bells[i].InitPosition[j];
                    // Mirrors across x: (0.2, 0.1, 0) is stored as (-0.2, 0.1, 0).
                    temppos.x = temppos.x * (-1.0f);
                    m_Bells[i].InitFlipPosition[j] = temppos;
                }
            }
        }
    }
	protected override DecopartsManager.Param IsUsable(Character chara) {
		if(IsAllBusy()) {
			return null;
		}
		
		var charaPos = chara.transform.localPosition - transform.localPosition;
		
		for (int i = 0; i < m_EntryPoints.Length; i++) {
			var ent = RevisionTurn(m_EntryPoints[i]);
			var pointFlag = 1 << i;
			
			if ((pointFlag & used) != 0) {
				continue;
			}
			if ((ent - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			
			used |= pointFlag;
			var param = new RoutineParam();
            param.entryPoint = RevisionTurn(m_EntryPoints[i]);
            // The middle, action and end arrays and m_Bells are read at index i, so each must be
            // at least as long as m_EntryPoints.
            param.middlePoint = RevisionTurn(m_MiddlePoints[i]);
            param.actionPoint = RevisionTurn(m_ActionPoints[i]);
            param.endPoint    = RevisionTurn(m_EndPoints[i]);
            param.State       = ActionState.START;
            // Bell refers to the same BellData instance as m_Bells[i], so changes made through the
            // route stay on this component.
            param.Bell        = m_Bells[i];

			param.useFlag = pointFlag;
            param.index = i;
			
			return CreateParam(changeState, param);
		}
		
		return null;
	}
}
