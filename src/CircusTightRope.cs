/*
 * Runs a circus tightrope decoration that several characters can use at once. IsUsable claims a
 * free entry point near the character by setting its bit in used, clones that slot's RoutineParam
 * template with its points converted into this part's space, and returns it with the tightrope
 * character state. Params passed to AddHasRoute are kept in m_HasRoute, which CanReadyCycleRoute,
 * GetStateCycleStart and GetAllEndedRoute poll to keep the group in step. Finish releases one slot
 * and resets the rope, bar and cycle animation; slot index 0, like KillPlay, also ends the whole
 * play and clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircusTightRope : DecopartsManager
{
	public enum CharacterType{
		ACTOR = 0,
		WAITVISITOR = 1,
		END
	}
	
	public enum ActionState{
		ROUTE = 0,
		CYCLESTART,
		CYCLEMOVE,
		CYCLESTOP,
		CYCLEEND,
		VISITOR,
	}
	
	public enum ActionType{
		RUN = 0,
		JUMP,
		CYCLE,
		ACTION,
	}

	public CharacterState changeState = CharacterState.Decoparts_CircusTightRope;
	public Vector3 BaseOffset = new Vector3(0,0,0.012f);
	public Vector3 SitdownOffset;
	public Vector3 CycleOffset;
	public RoutineParam[] m_param;
    public float jumpSpeed = 7.2f;
    public float waitTimeOnTop = 0.5f;
    public float minPlayTime = 10.0f;
	public float maxPlayTime = 20.0f;
	public float tumblePercent = 20.0f;
	public string AnimeName = "CIRCUSTIGHTROPE_CYCLE";
	public Vector3[] cycleRoute = new Vector3[]{
		new Vector3(-0.85f,3.6f,-0.02f),
		new Vector3(-0.85f,3.6f,-0.02f),
		new Vector3(-0.85f,3.6f,-0.02f),
		new Vector3(-0.85f,3.6f,-0.02f),
		new Vector3(-0.85f,3.6f,-0.02f),
	};

	[SerializeField]
	public Vector3 CycleInitPosition = new Vector3(-1.2f, 4.8f, -0.04f);
	[SerializeField]
	Vector3[] m_EntryPoints;
	[SerializeField]
	Vector3[] m_TumblePoints;
	[SerializeField]
	Vector3[] m_VisitPoints;
	[SerializeField]
	CharacterType[] m_Ctype;
	[SerializeField]
	float minTumbleTime = 2f;
	[SerializeField]
	float maxTumbleTime = 8f;
	[SerializeField]
	float waitTime = 10f;
	[SerializeField]
	exSpriteAnimation m_Anime;
	[SerializeField]
	exSprite[] m_CycleList;
	[SerializeField]
	GameObject[] m_RopeList;
	[SerializeField]
	GameObject m_Bar;
	[SerializeField]
	float m_PlayingTime;
	[SerializeField]
	int maxCharacterCount = 3;
	[SerializeField]
	bool simultaneousUse;
	public Animation GetAnimeComponent;

	/// <summary>
	/// Seconds built up by _GetLimitTimer while fewer than maxCharacterCount routes are registered;
	/// set back to 0 once the group is full, and in Finish and KillPlay.
	/// </summary>
	float limitTime;
	/// <summary>
	/// Bitmask of claimed entry points: bit i is set when IsUsable hands out entry point i and
	/// cleared by Finish.
	/// </summary>
	int used;
	[SerializeField]
    List<RoutineParam> m_HasRoute;
    public bool Playing { get; set; }
    public Character ActorChara { get; set; }
	public float PlayingTime{ get { return m_PlayingTime; } }
	public List<RoutineParam> HasRoute{ get{ return m_HasRoute; } }

	[SerializeField]
	bool enableBaseRoute;
	[SerializeField]
	bool enableRouteEdit;
	[SerializeField]
	bool enableCycleEdit;
	[SerializeField]
	bool enableSlideEdit;

	Color transparent = new Color(1,1,1,0);

	[System.Serializable]
	public class Route : System.ICloneable {
		public ActionType type;
		public Vector3 point;
		public float cycleSpeed = 2.0f;
		public float runningSpeed = 1.0f;
		public bool IsSetFront;
		public bool end;
		public bool canTihgtRope;
		public bool canTumble;
		public bool cycleTurn;
		public bool barHidden;
		public bool ropeReset;

		#region ICloneable implementation
		public object Clone ()
		{
			return MemberwiseClone();
		}
		#endregion
	}

	[System.Serializable]
	public class RoutineParam : System.ICloneable {
		public CharacterType Ctype;
		public ActionState State;
		public Route[] routes;
		public Route[] slides;
		public Vector3[] cyclePoints;
		public Vector3 entryPoint;
		public Vector3 tumblePoint;
		public Vector3 visitPoint;
		public int index;
		public int useFlag;
		public bool ready;

		static Route[] RoutesClone(Route[] routes){
			Route[] ret = new Route[routes.Length];
			for (int i = 0; i < ret.Length; i++)
				ret [i] = (Route)routes [i].Clone ();
			return ret;
		}

		#region ICloneable implementation
		/// <summary>
		/// Copies every Route in routes and slides, so _NormalizeRoutes can rewrite points without
		/// touching the m_param templates; cyclePoints and the other arrays stay shared.
		/// RoutesClone reads Length, so both route arrays must be non-null.
		/// </summary>
		public object Clone ()
		{
			var ret = (RoutineParam)MemberwiseClone ();
			ret.routes = RoutesClone (routes);
			ret.slides = RoutesClone (slides);
			return ret;
		}
		#endregion
	}

	public Transform CycleTransform
	{
		get{ return m_CycleList[0].transform; }
	}

	public int MaxCharacterCount{
		get{ return maxCharacterCount; }
	}

	public exSprite[] CycleList{
		get{ return m_CycleList; }
	}

	public void AddHasRoute(RoutineParam pRoute){
		m_HasRoute.Add (pRoute);
	}

	/// <summary>
	/// While the group is short of maxCharacterCount, it returns true only after waitTime seconds
	/// of calls. Once the group is full, it returns true at the first ready entry, and false if a
	/// null entry comes before any ready one or if none is ready.
	/// </summary>
	public bool CanReadyCycleRoute(){
		if (m_HasRoute.Count != maxCharacterCount) {
			return _GetLimitTimer ();
		} else {
			limitTime = 0;
			for(int i = 0; i < m_HasRoute.Count; i++){
				if (m_HasRoute [i] == null) {
					return false;
				}
				if (m_HasRoute [i].ready) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The while body returns on its first pass, so each call adds one frame's deltaTime and
	/// returns false until limitTime reaches waitTime; with waitTime 10 at 60 fps that takes about
	/// 600 calls.
	/// </summary>
	bool _GetLimitTimer(){
		while (limitTime < waitTime) {
			limitTime += Time.deltaTime;
			return false;
		}
		return true;
	}

	/// <summary>
	/// True when every registered route is in CYCLEEND or VISITOR; an empty list also gives true,
	/// since 0 equals 0.
	/// </summary>
	public bool GetAllEndedRoute(){
		int endCount = 0;

		for(int i = 0; i < m_HasRoute.Count; i++){
			if (m_HasRoute [i].State == ActionState.CYCLEEND || m_HasRoute[i].State == ActionState.VISITOR) {
				endCount ++;
			}
		}
		return endCount == m_HasRoute.Count;
	}

	/// <summary>
	/// Counts the same way as GetAllEndedRoute but for CYCLEMOVE or VISITOR, so visitors never hold
	/// the group back.
	/// </summary>
	public bool GetStateCycleStart(){
		int cycleCount = 0;
		for(int i = 0; i < m_HasRoute.Count; i++){
			if (m_HasRoute [i].State == ActionState.CYCLEMOVE || m_HasRoute[i].State == ActionState.VISITOR) {
				cycleCount ++;
			}
		}
		return cycleCount == m_HasRoute.Count;
	}

	public void SetNull(){
		ActorChara = null;
	}

	public void VisibleBar(bool visible){
		m_Bar.SetActive (visible);
	}

	public void PlayCycleAnime(){
		if (GetAnimeComponent != null) {
			
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		used = 0;
		Playing = false;
		limitTime = 0;
		VisibleBar (Playing);
		// Replaces any serialized list, so each play starts with no registered routes.
		m_HasRoute = new List<RoutineParam> ();
	}

	public override Vector3[] GetEntryPoints ()
	{
		return RevisionTurn (m_EntryPoints);
	}

	public override bool IsBusy ()
	{
		return used != 0;
	}

	public override bool IsAllBusy ()
	{
		// With simultaneousUse every entry bit must be set, so three entry points need mask (1 <<
		// 3) - 1 = 7. Without it, one claimed slot makes the whole part busy.
		return Playing || ( !simultaneousUse && used != 0 )
			|| ( simultaneousUse && ( used == ( ( 1 << m_EntryPoints.Length ) - 1 ) ) );
	}

	public override bool IsPlayingAnimation ()
	{
		return simultaneousUse ? IsAllBusy () : IsBusy ();
	}

	public override bool IsBusyByEntryPoint (int entryPointIndex)
	{
		if ( simultaneousUse ) return ( ( 1 << entryPointIndex ) & used ) != 0;
		return used != 0;
	}

	/// <summary>
	/// pFlag is the useFlag bit of the slot to release; only the param with index 0 ends the play
	/// and clears m_HasRoute.
	/// </summary>
	public void Finish (int pFlag, int pIndex){
		used &= ~pFlag;
		_InitRope ();
		limitTime = 0f;
		CycleAnime (false);
		VisibleBar (false);
		if (pIndex == 0) {
			Playing = false;
			m_HasRoute.Clear ();
		}
	}

	public void KillPlay(){
		CycleAnime (false);
		_InitRope ();
		_InitCycleList ();
		Playing = false;
		limitTime = 0f;
		m_HasRoute.Clear ();
	}

	void _InitRope(){
		for (int i = 0; i < m_RopeList.Length; i++) {
			m_RopeList [i].SetActive (i == 0 ? true : false);
		}
	}

	void _InitCycleList(){
		foreach( var cycle in CycleList ){
			cycle.color = transparent;
			cycle.enabled = false;
		}
		// Puts the cycle back at its start position, passed through RevisionTurn as the entry
		// points are.
		CycleTransform.localPosition = RevisionTurn (CycleInitPosition);
	}

	public void CycleAnime(bool playing){
		m_Anime.enabled = playing;
		m_Anime.playAutomatically = playing;
		if (playing) {
			// Plays the clip whose name matches this GameObject's name.
			m_Anime.Play (this.gameObject.name.ToString());
		} else {
			m_Anime.Stop ();
		}
	}

	/// <summary>
	/// Without reset, it shows rope pIndex and hides the one before it, so ropes advance one step
	/// at a time; with reset, only rope 0 is shown, as in _InitRope.
	/// </summary>
	public void SetRope(int pIndex, bool reset = false){
		if (!reset) {
			if (pIndex < m_RopeList.Length) {
				m_RopeList [pIndex - 1].SetActive (false);
				m_RopeList [pIndex].SetActive (true);
			}
		} else {
			for (int i = 0; i < m_RopeList.Length; i++) {
				m_RopeList [i].SetActive ((i == 0) ? true : false);
			}
		}
	}

	public bool CanTumble(){
		// The integer Random.Range returns 0 to 99, so tumblePercent 20 gives a 20 percent chance.
		return Random.Range (0, 100) < tumblePercent;
	}

	public void VisibleAnimeCycle(bool visible = false){
		for (int i = 0; i < m_CycleList.Length; i++) {
			m_CycleList [i].color = (visible == false) ? transparent : Color.white;
			m_CycleList [i].enabled = (visible == false) ? false : true;
		}

	}

	protected override DecopartsManager.Param IsUsable (Character chara)
	{
		if (IsAllBusy () || Playing) {
			return null;
		}

		// The character's offset from this part, compared with the entry points in the same local
		// frame.
		var localPosition = chara.transform.localPosition - transform.localPosition;
		for ( int i = 0; i < m_EntryPoints.Length; i++ ) {
			Vector3 entryPoint = RevisionTurn ( m_EntryPoints[i] );

			int flag = 1 << i;
			if ( ( used & flag ) != 0 ) {
				continue;
			}
			if ( ( entryPoint - localPosition ).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR ) {
				continue;
			}

			used |= flag;
			// Rerolled from the tumble time range on each successful claim.
			m_PlayingTime = Random.Range(minTumbleTime, maxTumbleTime);

			var param = (RoutineParam)m_param [i].Clone ();
			param.entryPoint = RevisionTurn (m_EntryPoints [i]);
			param.tumblePoint = RevisionTurn ( m_TumblePoints [i] );
            param.visitPoint = RevisionTurn( m_VisitPoints[i] );
			param.Ctype = m_Ctype [i];
            param.useFlag = flag;
            param.index = i;

			// Only the actor is given the cycle route and becomes ActorChara; it is assigned this
			// component's own cycleRoute array.
			if(param.Ctype == CharacterType.ACTOR){
				param.cyclePoints = cycleRoute;
				ActorChara = chara;
			}

			param.State = ActionState.ROUTE;

			// Rewritten in place on the copies made by Clone, leaving m_param unchanged.
			_NormalizeRoutes (param.routes);
			_NormalizeRoutes (param.slides);

			return CreateParam ( changeState, param );
		}

		return null;
	}

	/// <summary>
	/// Replaces each route point with its TransformPoint result.
	/// </summary>
	void _NormalizeRoutes (Route[] routes)
	{
		for( int i = 0; i < routes.Length; i++) {
			routes [i].point = TransformPoint (routes [i].point);
		}
	}
}
