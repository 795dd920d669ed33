/*
 * Lets a limited number of characters use a piano decoration through a single entry point.
 * IsUsable admits a character that is close enough while m_EnteringCount is below
 * m_MaxEnteringCount, raises the count, and fills a RoutineParam with turned points and play and
 * sit timings. Finish lowers the count and restores the sound. All busy checks read the same
 * count, so every entry point index reports the same state.
 */
using UnityEngine;

public class ToyPiano : DecopartsManager {

	[SerializeField] private Vector3 m_EntryPoint = Vector3.zero ;
	[SerializeField] private Vector3 m_StandPlayPoint = Vector3.zero ;
	[SerializeField] private Vector3 m_SitPlayPoint = Vector3.zero ;
	[SerializeField] private Vector3 m_ExitPoint = Vector3.zero ;
	[SerializeField] private float  m_SitTime ;
	[SerializeField] private float  m_SitStartTiming ;
	[SerializeField] private ObjectManager m_ObjectManager = null;

	[SerializeField] private int m_MaxEnteringCount = 1;
	[SerializeField] private float m_MinPlayTime = 30f;
	[SerializeField] private float m_MaxPlayTime = 60f;

	/// <summary>
	/// Current number of users; raised in IsUsable and lowered in Finish, never below zero.
	/// </summary>
	private int m_EnteringCount;

	[SerializeField] private CharacterState changeState 
		= CharacterState.Decoparts_ToyPiano;

	public class                    RoutineParam
	{
		public Vector3          entryPoint      ;
		public Vector3          middlePoint      ;
		public Vector3          playPoint      ;
		public Vector3          exitPoint       ;
		public ObjectManager    objectManager ;
		public float            minPlayTime     ;
		public float            maxPlayTime     ;
		public float            sitTime     ;
		public float            sitStartTimings     ;
	}

	public  override  Vector3[] GetEntryPoints() { return RevisionTurn( new Vector3[] { m_EntryPoint } ) ; }

	public  override  bool IsBusy()
	{
		return m_EnteringCount > 0 ;
	}

	public  override  bool IsAllBusy()
	{
		return m_EnteringCount >= m_MaxEnteringCount ;
	}

	public  override  bool IsBusyByEntryPoint( int i )
	{
		// With a single entry point the index is ignored, and only the full check matters.
		return IsAllBusy() ;
	}

	public  override  bool IsPlayingAnimation()
	{
		return IsAllBusy() ;
	}

	public  void Finish()
	{
		// Clamps at zero, so an extra Finish cannot make the count negative.
		m_EnteringCount = m_EnteringCount >= 1 ? m_EnteringCount - 1 : 0 ;

		// BGM復帰
		EL_Singleton<SoundManager>.GetInstance().FadeToDefaultVolumeBGM(0f, false, null);
		// Stops the sound effect held in the base member bgm, the same value GetSE returns.
		EL_Singleton<SoundManager>.GetInstance().StopSE( bgm ) ;
	}

	protected override void Awake()
	{
		base.Awake() ;
		m_EnteringCount = 0;
	}

	protected override  DecopartsManager.Param IsUsable( Character  chara )
	{
		if( IsAllBusy() )
			return  null ;

		Vector3		temp = chara.transform.localPosition - transform.localPosition;

		Vector3 entryPoint = RevisionTurn( m_EntryPoint ) ;

		if( m_EnteringCount < m_MaxEnteringCount ) {
			// A character farther than the base squared limit from the turned entry point is
			// turned away without changing the count.
			if ((entryPoint - temp).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
				return null;

			m_EnteringCount++;

			RoutineParam param = new RoutineParam();
			param.entryPoint = entryPoint;
			// The stand play point is passed as middlePoint and the sit play point as playPoint.
			param.middlePoint = RevisionTurn( m_StandPlayPoint ) ;
			param.playPoint = RevisionTurn( m_SitPlayPoint ) ;
			param.exitPoint = RevisionTurn( m_ExitPoint ) ;
			param.minPlayTime = m_MinPlayTime;
			param.maxPlayTime = m_MaxPlayTime;
			param.sitTime = m_SitTime;
			param.sitStartTimings = m_SitStartTiming;
			param.objectManager = m_ObjectManager;

			return CreateParam(changeState, param) ;
		}
		return null;
	}

	public bool IsAnimating(){
		return GetComponent<Animation>().isPlaying;
	}

	public SoundManager.SE GetSE(){
		return bgm;
	}


}
