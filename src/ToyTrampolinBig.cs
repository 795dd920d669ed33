/*
 * Runs a big trampoline with per-slot entry points, which several characters can use at once when
 * simultaneous use is on. IsUsable claims a free, nearby slot in the used bit mask and returns a
 * deep copy of that slot's serialized RoutineParam, with its points turned and its route points
 * passed through TransformPoint. SetCurrentLastRoute adds params to the shared routeParam list,
 * and GetStateCount, GetStateJumpStart and _AllStateEnd read the registered params. Finish frees a
 * slot and drops the list once every param is in END; KillPlay resets everything at once. While
 * Playing is set, no new user is admitted.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToyTrampolinBig : DecopartsManager
{
    public  enum            ActionType
    {
        NONE            ,
        GLAD            ,
        TURN            , // ターン
    }

    public  enum            ActionState
    {
        READY           , //開始
        JUMPSTART       ,
        JUMPSTOP        ,
        END             , //終了
    }

    /// <summary>
    /// One serialized route step. Clone is a shallow MemberwiseClone, so the copy shares
    /// groundTarget but has its own point value.
    /// </summary>
    [System.Serializable]
    public  class           ActionRoute : System.ICloneable
    {
        public GameObject   groundTarget;
        public Vector3      point       ;
        public Vector3      jumpOffset      ;
        public ActionType   type        ;
        public float        animeTime   ;
        public bool         end         ;

        public object       Clone() { return MemberwiseClone() ; }
    }

    [System.Serializable]
    public  class           RoutineParam : System.ICloneable
    {
        public ActionState      cState      ;

        public ActionRoute[]    route       ;
        public Vector3          entryPoint  ;
        public Vector3          actionPoint ;
        public Vector3          middlePoint ;
        public Vector3          turnPoint   ;
        public Vector3          jumpPoint   ;

        public int              index           ; 
        public int              useFlag         ; 
        
        public bool             action          ;
        public bool             jumping         ;

        /// <summary>
        /// Clones each step, so the copy's route array and its elements are separate from the
        /// template's.
        /// </summary>
        private static ActionRoute[]    RoutesClone( ActionRoute[] routes ) {
            ActionRoute[]   clone = new ActionRoute[ routes.Length ] ;
            for( int i = 0 ; i < clone.Length ; ++ i )
                clone[ i ] = (ActionRoute)routes[ i ].Clone() ;
            return clone ;
        }

        public object           Clone() {
            // MemberwiseClone alone would share the route array, and _NormalizeRoutes would then
            // transform the serialized template's points again on every use.
            RoutineParam        param = (RoutineParam) MemberwiseClone() ;
            param.route = RoutesClone(route) ;
            return  param ;
        }
    }

	public float m_StayAnimTime = 0.8f ;

	[SerializeField] protected Vector3[] m_EntryPoints   = null ;
	[SerializeField] protected Vector3[] m_MiddlePoints   = null ;
	[SerializeField] protected Vector3[] m_ActionPoints  = null ;
	[SerializeField] protected Vector3[] m_TurnPoints    = null ;
	[SerializeField] protected Vector3[] m_JumpPosition    = null ;
	
	[SerializeField] private bool      simultaneousUse ;   // 複数人利用を許可する
	/// <summary>
	/// Bit mask of taken slots; bit i stands for entry point i.
	/// </summary>
	private int       used            = 0 ;
    /// <summary>
    /// Seconds accumulated by _GetLimitTimer; reset by GetStateCount, Finish and KillPlay.
    /// </summary>
    private  float limitTime  = 0 ; 
    [SerializeField] public GameObject[] m_TrampolinObjects;
    [SerializeField] public float       param1;
    [SerializeField] public float       param2;
    [SerializeField] public float       param3;
    [SerializeField] public float       param4;
    [SerializeField] public float       param5;
    [SerializeField] public float       param6;
	[SerializeField] public float       totalWaitTime = 7;

    /// <summary>
    /// Per-slot templates, cloned by IsUsable for the slot with the same index.
    /// </summary>
    [SerializeField] private RoutineParam[] m_Param       = null;
    /// <summary>
    /// Params added through SetCurrentLastRoute; cleared by Finish once all are in END, and by
    /// KillPlay.
    /// </summary>
    [SerializeField] private List<RoutineParam> routeParam = null;


	[SerializeField] public CharacterState changeState 
		= CharacterState.Decoparts_ToyTrampolinBig;
	[SerializeField] private float m_MinTime = 10 ;
	[SerializeField] private float m_MaxTime = 30 ;
	[SerializeField] private float jumpSpeed = 7.2f;
	[SerializeField] private List<SoundManager.SE> m_ActionSE
		= new List<SoundManager.SE>();


	[SerializeField] private bool enableBaseRoute;
    [SerializeField] private bool enableActionRoute;

    public float JumpSpeed { get { return jumpSpeed; } }

    public bool GetStateCount()
    {
        // While the number of registered params differs from the number of entry points, the
        // answer comes from the wait timer. Once the counts match, the timer resets and the result
        // is true if any param has action set, and false at a null entry.
        if (routeParam.Count != m_EntryPoints.Length)
        {
            return _GetLimitTimer();
        }
        else
        {
            limitTime = 0;
            for (int i = 0; i < routeParam.Count; i++)
            {
                if (routeParam[i] == null)
                    return false;

                if (routeParam[i].action)
                    return true;
            }
            return false;
        }
    }

    private bool _GetLimitTimer()
    {
        // The loop body returns on its first pass, so each call adds one frame's deltaTime and
        // reports false until totalWaitTime is reached. With totalWaitTime 7 at 60 frames per
        // second, that takes about 420 calls.
        while (limitTime < totalWaitTime)
        {
            limitTime += Time.deltaTime;
            return false;
        }
        return true;
    }

	public float GetTotalTime()
	{
		// Float Random.Range, so any time between m_MinTime and m_MaxTime can come back.
		return Random.Range (m_MinTime, m_MaxTime);
	}

    public bool Playing { get; set; }

    public  override  Vector3[] GetEntryPoints() { return RevisionTurn( m_EntryPoints ) ; }

    public  override  bool IsBusy() { return used != 0; }

    /// <summary>
    /// Shared mode is full when all entry bits are set; for example, 2 entry points need used == 3.
    /// Otherwise a single user fills it.
    /// </summary>
    public  override  bool IsAllBusy() { return !simultaneousUse && used != 0 || simultaneousUse && used == (1 << m_EntryPoints.Length) - 1; }

    public  override  bool IsPlayingAnimation() { return !simultaneousUse ? IsBusy() : IsAllBusy(); }

    public  override  bool IsBusyByEntryPoint(int entryPointIndex)
    {
		if( simultaneousUse )
			return (1 << entryPointIndex & used) != 0 ;
		else
			return used != 0 ;
    }

    /// <summary>
    /// Frees the point of pIndex; the shared route list is dropped only once all pets are in END.
    /// </summary>
    public  void Finish(int pIndex)
    {
        // The list is cleared only when it is non-empty and every param is in END; the slot bit is
        // freed in any case.
        if (routeParam.Count > 0 && _AllStateEnd())
        {
            routeParam.Clear();
            Playing = false;
        }
        limitTime = 0;
        
        // Here pIndex is the slot index, shifted into its bit.
        used &= ~(1 << pIndex);
    }

    public  void KillPlay()
    {
        routeParam.Clear();
        used = 0;
        limitTime = 0;
        Playing = false;
        // Puts every trampoline object back to unit scale.
        ResetScale();
    }

    protected override void Awake()
    {
        base.Awake() ;
       
        routeParam = new List<RoutineParam>();
        used = 0;
        limitTime = 0;
    }

    public void ResetScale()
    {
	    for (int i = 0; i < m_TrampolinObjects.Length; i++)
	    {
            m_TrampolinObjects[i].transform.localScale = Vector3.one;
	    }
    }

    /// <summary>
    /// 全員が「ジャンプ開始」状態になったかどうか
    /// </summary>
    public bool GetStateJumpStart()
    {
        int count = 0;
        for (int i = 0; i < routeParam.Count; i++)
        {
            if (routeParam[i].cState == ActionState.JUMPSTART)
                count++;
        }
        // An empty list also counts as all in JUMPSTART, since 0 == 0.
        return count == routeParam.Count;
    }

    /// <summary>
    /// 全員が「終了」状態になったかどうか
    /// </summary>
    private bool _AllStateEnd()
    {
        int count = 0;
        for (int i = 0; i < routeParam.Count; i++)
        {
            if (routeParam[i].cState == ActionState.END)
                count++;
        }
        return count == routeParam.Count;
    }

    protected override  DecopartsManager.Param IsUsable( Character  chara )
    {
        // No new user is admitted while Playing is set, even if slots are free.
        if (IsAllBusy() || Playing)
            return null;

        Vector3 characterOffset = chara.transform.localPosition - transform.localPosition;

        for (int i = 0; i < m_EntryPoints.Length; ++i)
        {
            Vector3     entryPoint = RevisionTurn( m_EntryPoints[ i ] ) ;
            int         useFlag    = 1 << i ;

            if ((useFlag & used) != 0)
                continue;

            if ((entryPoint - characterOffset).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
                continue;

            used |= useFlag;

            // Cloning gives each user its own route copy before _NormalizeRoutes rewrites its
            // points.
            RoutineParam param = (RoutineParam)m_Param[i].Clone();
            param.entryPoint = RevisionTurn(m_EntryPoints[i]);
            param.turnPoint = RevisionTurn(m_TurnPoints[i]);
            param.middlePoint = RevisionTurn(m_MiddlePoints[i]);
            param.actionPoint = RevisionTurn(m_ActionPoints[i]);
            param.jumpPoint = RevisionTurn(m_JumpPosition[i]);
            param.index = i;
            param.useFlag = useFlag;
            // Each route point on this copy is passed through the base TransformPoint in place.
            _NormalizeRoutes(param.route);

            return CreateParam(changeState, param);
        }
        return null;
    }

    private void _NormalizeRoutes(ActionRoute[] routes) {
        for( int  i = 0 ; i < routes.Length ; ++ i )
        {
            routes[ i ].point = TransformPoint( routes[ i ].point ) ;
        }
    }

    public void SetCurrentLastRoute(RoutineParam route, int index)
    {
        routeParam.Add(route);
    }

    public void PlayTrampolinAnimation(int  pIndex)
    {
    }

    public  void            PlayActionSound()
    {
        // Skipped when the list is empty; otherwise any entry can be picked, since the integer
        // upper bound is exclusive.
        if (0 < m_ActionSE.Count)
            EL_Singleton<SoundManager>.GetInstance().Play(m_ActionSE[UnityEngine.Random.Range(0, m_ActionSE.Count)], -1);
    }
}
