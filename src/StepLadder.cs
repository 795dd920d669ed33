/*
 * Manages a step ladder that one character at a time can use, tracked by the single m_IsUsing flag
 * rather than per entry point. IsUsable picks the first entry point within range and builds a
 * RoutineParam with the first step and sit points and the look-around and sit timings, then sets
 * the flag. Finish clears the flag, and every busy query reports it.
 */
using UnityEngine;

public class StepLadder : DecopartsManager
{
    #region Public
    public override Vector3[] GetEntryPoints()
    { return RevisionTurn(m_EntryPoints); }

    public override bool IsBusy()
    { return m_IsUsing; }

    public override bool IsAllBusy()
    { return IsBusy(); }

    /// <summary>
    /// The index is ignored; every entry point reports the ladder as a whole.
    /// </summary>
    public override bool IsBusyByEntryPoint(int entryPointIndex)
    { return IsAllBusy(); }

    public override bool IsPlayingAnimation()
    { return IsAllBusy(); }
    #endregion
   

    #region Boolean
    protected override DecopartsManager.Param IsUsable( Character chara )
    {
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;

        for (int i = 0; i < m_EntryPoints.Length; ++i)
        {
            // While the flag is set every pass is skipped, so the loop ends and null is returned.
            if ( m_IsUsing == true )
            { continue; }

            Vector3 p = RevisionTurn( m_EntryPoints[i] );

            if ((p - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            { continue; }

            // Step and sit points always come from index 0, whichever entry point matched.
            var param = new RoutineParam
            {
                entryPoint         = p,
                stepPoint          = RevisionTurn( m_StepPoints[0] ),
                sitPoint           = RevisionTurn( m_SitPoints[0] ),
                lookAroundMinTime  = m_LookAroundMinTime,
                lookAroundMaxTime  = m_LookAroundMaxTime,
                sitParsent         = m_SitParsent, 
                minSitTime         = m_MinSitTime,
                maxSitTime         = m_MaxSitTime,
            };

            // Only one user at a time; Finish resets this.
            m_IsUsing = true;

            return CreateParam(CharacterState.Decoparts_StepLadder, param);
        }

        return null;
    }
    #endregion
    

    #region Start
    protected override void Awake()
    {
        base.Awake();

        m_IsUsing = false;
    }
    #endregion


    #region Update
    public void Finish()
    {
        m_IsUsing = false;
    }
    #endregion

    

    #region PublicMember
    [SerializeField]
    private float     m_LookAroundMinTime = 1.5f ;
    [SerializeField]
    private float     m_LookAroundMaxTime = 5.0f ;
    [SerializeField]
    private float     m_SitParsent        = 0.5f ;
    [SerializeField]
    private float     m_MinSitTime        = 5.0f ;
    #endregion


    #region InspectorMember
    [SerializeField]
    private Vector3[] m_EntryPoints;

    [SerializeField]
    private Vector3[] m_StepPoints;

    [SerializeField]
    private Vector3[] m_SitPoints;

    /// <summary>
    /// Has no default, so it is 0 unless set in the Inspector.
    /// </summary>
    [SerializeField]
    private float     m_MaxSitTime;
    #endregion


    #region PrivateMember
    private bool      m_IsUsing;
    #endregion


    #region Struct
    public class RoutineParam {
        public Vector3 entryPoint;
        public Vector3 stepPoint;
        public Vector3 sitPoint;

        public float   lookAroundMinTime;
        public float   lookAroundMaxTime;
        public float   sitParsent;
        public float   minSitTime;
        public float   maxSitTime;
    }
    #endregion
}
