/*
 * Runs an ice stage that gathers cats as performers and an audience and drives a repeating show.
 * One coroutine started in Start waits for the object to be placed. It then summons performers
 * until the next performance's start points are filled and all of them stand in Wait, starts the
 * show, watches the dance and encore states, cheers, optionally dismisses the visitors, and draws
 * another performance from a shuffle bag. Character states register through AssignPerformer and
 * AssignVisitor and leave through the Release methods, which renumber the indices that pick
 * waiting points, mic stands and seats. Visitor seats come from the smallest layout in
 * visitorDefines that fits the crowd, and their world positions are recomputed whenever the stage
 * moves or turns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

public class IceStage : DecopartsManager
{
	[System.Serializable]
	public class Route
	{
		public RoutePoint[] routes;
	}
	[System.Serializable]
	public class RoutePoint
	{
		public Vector3 routePosition;
		public bool isjumpMove;
	}

	[System.Serializable]
	public class VisitorDefine
	{
		/// <summary>
		/// Seat positions in stage-local space. _ResizeVisitor moves to the next entry whenever
		/// this one has no seat beyond the current crowd, so later entries serve larger crowds.
		/// </summary>
		public Vector3[] waitPoints;
		/// <summary>
		/// World positions of waitPoints, rebuilt by _ResetPoints on Awake, on a position change
		/// and on a turn.
		/// </summary>
		[System.NonSerialized, HideInInspector]
		public Vector3[] waitPointsOnGame;
	}
	[System.Serializable]
	public class RoutineParam
	{
		public IceStage.Visitor visitor;
	}
	[System.Serializable]
	public class Performance
	{
		public string name;
		/// <summary>
		/// Its length is the number of performers the show needs. A performer's index selects its
		/// start point and is also used to read singer and micstandEnable.
		/// </summary>
		public Vector3[] startPoint;
		
		public int loopCount;
		public List<PerformerAction> firstActions;
		public List<PerformerAction> loopActions;
		public List<PerformerAction> lastActions;
		public List<PerformerAction> singerFirstActions;
		public List<PerformerAction> singerLoopActions;
		public List<PerformerAction> singerLastActions;
		public List<PerformerAction> wipeoutFirstActions;
		public List<PerformerAction> wipeoutLoopActions;
		public List<PerformerAction> wipeoutLastActions;
		public bool enabledBgm;
		public SoundManager.SE playBGM;
		public bool isSnowing;
		public bool[] singer;
		public bool[] micstandEnable;
	}

	[SerializeField]
	public GameObject[] particles;

	[SerializeField]
	private Vector3 lookPoint;
	[SerializeField]
	private Vector3 visitorsCenter;

	[SerializeField]
	public Vector3[] entryPoints;
	[SerializeField]
	public VisitorDefine[] visitorDefines;
	
	[SerializeField]
	public Vector3[] performerWaitingPoint;
	
	[SerializeField]
	public Route[] perfomerInRoute;
	[SerializeField]
	public Route[] perfomerOutRoute;
	
	[SerializeField]
	public Vector3[] perfomerLastPoint;
	[SerializeField]
	public Vector3[] perfomerRepeatRoute;
	
	[SerializeField]
	public float minVisitorActionInterval = 3.0f;
	[SerializeField]
	public float maxVisitorActionInterval = 5.0f;
	
	[SerializeField]
	public int tumbleProb = 40;
	[SerializeField]
	public int wipeoutProb = 50;
	
	/// <summary>
	/// Caps AssignVisitor and the number of cats requested by _SummonVisitor.
	/// </summary>
	[SerializeField]
	private int maxVisitor = 28;
	/// <summary>
	/// Seconds between the extra summon attempts in the routine's paced gathering loop.
	/// </summary>
	[SerializeField]
	private float summonPerfoermerInterval = 1.0f;
	
	[SerializeField]
	public GameObject[] micstands;
	[SerializeField]
	public Vector3 micstandOffset;
	
	private Vector3 lookPointOnGame;
	private Vector3 visitorCenterOnGame;
	
	private bool effectEnd = false;

	private List<Performer> performers = new List<Performer>();

	/// <summary>
	/// Pool of unused seat slots. Each Visitor keeps its own list node, so it moves between the two
	/// lists without a search.
	/// </summary>
	private LinkedList<Visitor> freeVisitorList = new LinkedList<Visitor>();
	private LinkedList<Visitor> visitorList     = new LinkedList<Visitor>();

	[SerializeField]
	public Performance[] performances;
	/// <summary>
	/// Shuffle bag of performances; selectedPerformance is the next position to hand out.
	/// </summary>
	private List<Performance> shufflePerfomances;
	private int selectedPerformance;
	/// <summary>
	/// The performance being gathered for; it is cleared while a show runs, which makes new
	/// performers get refused.
	/// </summary>
	private Performance nextPerformance;

	/// <summary>
	/// Non-null only between _StartPerformance and the end of that show in _Routine.
	/// </summary>
	private Performance nowPerformance;
	
	public bool NowPerformance { get { return (nowPerformance != null); } }
	
	public bool EntryPerformer = false;

	public override Vector3[] GetEntryPoints() {
		return RevisionTurn( entryPoints );
	}

	/// <summary>
	/// The stage never reports itself as busy, so entry is limited only by IsUsable and the assign
	/// methods.
	/// </summary>
	public override bool IsBusy() {
		return false;
	}
	
	/// <summary>// 入口以外の全ポイント利用中か</summary>
	public override bool IsAllBusy() {
		return false;
	}

	/// <summary>// 演出中か</summary>
	public override bool IsPlayingAnimation() {
		return false;
	}

	/// <summary>// 指定した入口が使われているか</summary>
	public override bool IsBusyByEntryPoint( int entryPointIndex ) {
		return false;
	}

	/// <summary>
	/// Allowed only while no performer is registered.
	/// </summary>
	public override bool IsAnimationEnable() {
		return (performers.Count <= 0);
	}

	/// <summary>
	/// Index of the visitorDefines layout currently in use for seating.
	/// </summary>
	private int visitorDefineIndex;

	protected override void Awake() {
		base.Awake();
		_ResetPoints();
		shufflePerfomances = new List<Performance>( performances );
		// Setting the cursor to the count makes the first _GetRandomPerformance call shuffle
		// before it picks.
		selectedPerformance = shufflePerfomances.Count;

		for (int i = 0; i < micstands.Length; i ++) {
			// Each stand is found by its child name and scaled to zero. A scale x above 0.01 later
			// serves as the test for whether the stand is shown.
			var go = transform.FindChild( "micstand" + i );
			micstands[i] = go.gameObject;
			go.localScale = Vector3.zero;
		}
	}
	
	protected override void OnChangePosition() {
		_ResetPoints();
	}
	
	protected override void OnChangeTurn() {
		_ResetPoints();
	}


	private void _ResetPoints() {

		foreach (var define in visitorDefines) {
			var points = define.waitPoints;
			// The buffer is reallocated only when missing or too short, so a longer one is reused
			// and its extra tail entries are left as they were.
			if (define.waitPointsOnGame == null || define.waitPointsOnGame.Length < points.Length) {
				define.waitPointsOnGame = new Vector3[points.Length];
			}
			var pointsOnGame = define.waitPointsOnGame;
			for (int i = 0; i < points.Length; i ++) {
				var ptr = points[i];
				// Pushes each point back in z by 0.3 of its height before transforming; for
				// example, (1, 2, 0) becomes (1, 2, 0.6).
				ptr.z += ptr.y * 0.3f;
				pointsOnGame[i] = TransformPoint(ptr);
			}
		}

		lookPointOnGame    = TransformPoint( lookPoint );
		visitorCenterOnGame = TransformPoint( visitorsCenter );
	}


	public Vector3 GetLookPoint() { return lookPointOnGame; }
	
	public int GetVisitors() { return visitorList.Count; }

	public List<Performer> GetPerformers() { return performers; }


//******************************************************************************

	public bool ExistVisitor() { return visitorList.Count > 0; }

	public Vector3 GetVisitorCenter() {
		return visitorCenterOnGame;
	}
	
//******************************************************************************

	void Start()
	{
		StartCoroutine(_Routine());
	}

	/// <summary>// マイクスタンドを用意する</summary>
	public GameObject SetActiveMicstand(Performer performer) {
		int index = performer.index;
		// Returns null when the performer's index has no stand, or is beyond the current
		// performance's micstandEnable array.
		if (micstands.Length <= index || (nowPerformance != null && nowPerformance.micstandEnable.Length <= index)) { return null; }

		var go = micstands[index];
		// With no show running, the stand counts as disabled.
		bool enable = nowPerformance != null && nowPerformance.micstandEnable[index];
		bool current = go.transform.localScale.x > 0.01f;
		// The stand already shows the wanted state, so nothing is played.
		if (current == enable) {
			return go;/* all ok */
		}

		// Only showing is handled here; a stand that should be hidden is left for
		// SetInactiveMicstand.
		if (enable) {
			go.transform.localPosition = RevisionTurn(nowPerformance.startPoint[index] + micstandOffset);
			go.GetComponent<Animation>().Play("MicstandShow");
		}
		return go;
	}

	/// <summary>// マイクスタンドを片づける(今使われてない時だけ)</summary>
	public void SetInactiveMicstand(GameObject micstand) {
		if (micstand == null) { return; }
		var ani = micstand.GetComponent<Animation>();
		bool playing = ani.IsPlaying("MicstandShow");
		// A stand that is still animating in also counts as out, so it gets hidden too.
		bool current = (micstand.transform.localScale.x > 0.01f) || playing;
		if (current) {
			ani.Play("MicstandHide");
		}
	}


	private IEnumerator _Routine()
	{
		// The first performance is chosen before anything is gathered, since the summon and assign
		// checks read nextPerformance.
		var performance = _SetNextPerformance();

	L_LOOP:
		while (true)
		{
			// Nothing happens until the stage object reports that it is placed.
			while (objManager == null || !objManager.IsFixed()) {
				yield return null;
			}
		
			// Idles until at least one visitor or performer has registered.
			while (visitorList.Count == 0 && performers.Count == 0) {
				yield return null;
			}

			// Gathering phase. It repeats until the performer count reaches the start point count
			// and every performer reports Wait; _IsAllWait is false when there are no performers.
			while ( (performers.Count < performance.startPoint.Length || !_IsAllWait()) ) {
				
				// If everyone has left, the gathering is dropped and a new performance is drawn
				// before the routine restarts from the top.
				if (visitorList.Count == 0 && performers.Count == 0) {
					performance = _SetNextPerformance();
					goto L_LOOP;
				}
				
				float summonInterval = 0;

				// Three summon attempts two seconds apart, then one wave of visitors, before the
				// paced loop below.
				for (int i = 0; i < 3; i++) {
					_SummonPerformer();
					yield return new WaitForSeconds(2.0f);
				}

				_SummonVisitor();

				while ( (performers.Count < performance.startPoint.Length || !_IsAllWait()) ) {

				if (visitorList.Count == 0 && performers.Count == 0) {
					performance = _SetNextPerformance();
					goto L_LOOP;
				}

					// summonInterval accumulates frame time and gives back one interval per
					// summon, so the remainder carries over and the pace does not drift.
					if (summonInterval > summonPerfoermerInterval) {
						_SummonPerformer();
						summonInterval -= summonPerfoermerInterval;
					}
					summonInterval += Time.deltaTime;
					yield return null;
				}

				float wait = 8.0f; // MAXセット入る前に「おいでおいで」を終わらせる
				// Allows up to eight seconds for cats still heading to the stage before the
				// gathering condition is checked again.
				while (GetGotoDecopartsChara() > 0 && wait > 0) {
					wait -= Time.deltaTime;
					yield return null;
				}
			}

			// With nextPerformance null, AssignPerformer and IsMaxPerformer refuse newcomers for
			// the whole show.
			nextPerformance = null;

			nowPerformance = performance;
			_StartPerformance(performance);
			_SummonVisitor();

				// Bit flags: the show continues while every performer's state shares at least one
				// of these flags.
				var performanceState = CharacterState_Decoparts_IceStagePerfomer.AnimationState.Dance
				                     | CharacterState_Decoparts_IceStagePerfomer.AnimationState.EncoreFirstAction
                                     | CharacterState_Decoparts_IceStagePerfomer.AnimationState.EncoreLoopAction
                                     | CharacterState_Decoparts_IceStagePerfomer.AnimationState.EncoreLastAction;

				// Snapshot of the performer states. The final quit wait still covers performers
				// that were released from the list in the meantime.
				var performerStates = performers.Select( performer => performer.state ).ToList();

				// The abort applies only when visitors were present as the show began.
				bool existVisitor = visitorList.Count > 0;
				while ( _IsAll(performanceState) ) {
					
					if ( existVisitor && visitorList.Count == 0 ) {
						/* 誰もいなくなったら即おしまい */
						_AbortPerformance();
						break;
					}
					yield return null;
				}

				/* わりとレアに解散 */
				bool encore = UnityEngine.Random.Range(0, 100) < 70;
				if (encore) {
					_EncorePerformer();
				}

								
				// Cheering is skipped when a performer aborted or the stage is no longer placed.
				if (!IsPerformerAbort() && objManager.IsFixed()) {
					
					var gladTime = UnityEngine.Random.Range(6f, 8f);
					// For 6 to 8 seconds, each frame tries a cheer sound and a Glad action; it
					// stops early if the stage stops being placed.
					for (float t = 0; t < gladTime && objManager.IsFixed(); t+= Time.deltaTime) {
						PlayCheerSE();
						ActionVisitor(VisitorAction.Glad, 0.5f);
						yield return null;
					}
				}


				if (encore) {
					// アンコ
				} else {
		
					_ExitVisitor();
				
					// Waits until every snapshot state reports QuitState.
					while (performerStates.All(state => state.QuitState) == false) {
						yield return null;
					}
				}
				
				// In both branches the show ends here and gathering starts again. In the encore
				// case the visitors stay.
				nowPerformance = null;

			
			performance = _SetNextPerformance();
		}
	}

	private Performance _SetNextPerformance() {
		// Stores the pick in nextPerformance as well as returning it.
		return nextPerformance = _GetRandomPerformance();
	}

	public void PlayIceStageBGM() {
		if (nowPerformance == null || !nowPerformance.enabledBgm) { return; }
		// bgm must be set before PlayBGM, which plays from that field.
		bgm = nowPerformance.playBGM;
		PlayBGM();
		return;
	}
	
	public void StopIceStageBGM() {
		if (nowPerformance == null || !nowPerformance.enabledBgm) { return; }
		StopBGM();
		return;
	}

	public void PlayCheerSE() {
		if (!objManager.IsFixed() || visitorList.Count == 0) { return; }

		// Picks one of five cat voices at random and plays it only if that clip is not already
		// sounding, which keeps per-frame calls from stacking it.
		var cheerSE = new[] {
			SoundManager.SE.CatVoice1, SoundManager.SE.CatVoice2, SoundManager.SE.CatVoice3, SoundManager.SE.CatVoice4, SoundManager.SE.CatVoice5,
		}; var se = cheerSE[Random.Range(0, cheerSE.Length)];
		var sm = SoundManager.GetInstance();
        if ( !sm.IsPlayingSE( se ) ) {
			sm.Play( se, -1 );
		}
	}

	/* 壁パーティクルの再生（ライブ中のみにしたい animation イベント使用）
	 * 言葉遣い例
	 * 開始・・・　startEffectInterval(time) time 秒ごとに繰り返す
	 * 終了・・・　endEffectInterval() 引数はいらない
	 */
	public void startEffectInterval(float t) {
		// Each call starts a separate loop, and all the loops share the effectEnd flag.
		StartCoroutine( EnableEffectInterval(t) );
	}
	
	public void endEffectInterval() {
		// A loop sees this after its current wait and exits without emitting another burst.
		this.effectEnd = true;
	}

	private IEnumerator EnableEffectInterval(float t) {
		// The flag is cleared at each start, so a new start after an end resumes bursting.
		effectEnd = false;
		while (!effectEnd) {
			startEffect();
			yield return new WaitForSeconds( t );
		}
	}

	private void startEffect(){
		// Each burst turns emission on for three seconds, through ParticleWait.
		foreach (GameObject go in particles) {
			var p = go.GetComponent<ParticleEmitter>();
			if ( p != null ) {
				p.emit = true;
				StartCoroutine( ParticleWait(p) );
			}
		}
	}

	private IEnumerator ParticleWait(ParticleEmitter particle) {
		yield return new WaitForSeconds(3f); //3sec
		particle.emit = false;
	}

	/// <summary>// 重複しないようにシャッフル</summary>
	private Performance _GetRandomPerformance() {
		// With three performances, calls return positions 0, 1 and 2 of a shuffled order. The
		// fourth call reshuffles and restarts at 0, so each performance comes up once per round.
		if (shufflePerfomances.Count <= selectedPerformance) {
			ArrayUtility_.Shuffle(shufflePerfomances);
			selectedPerformance = 0;
		}
		return shufflePerfomances[selectedPerformance++];
	}
	
	
	private void _EncorePerformer() {
		foreach (var performer in performers) {
			performer.state.Encore();
		}
	}


	////////////////////////////////////
	// Performer ( first only ) 
	///////////////////////////////////
	public Performer AssignPerformer( Character chara, CharacterState_Decoparts_IceStagePerfomer state ) {
		// Refused while a show runs or once the next performance's start points are all taken.
		if (nowPerformance != null) { return null; }
		if (nextPerformance == null ||  nextPerformance.startPoint.Length <= performers.Count) { return null; } // もう一体もいらない

		var performer = new Performer();
		performer.state = state;
		performer.chara = chara;
		// The index equals the list position; ReleasePerformer keeps it that way.
		performer.index = performers.Count;
		performers.Add(performer);
		return performer;
	}

	public void NotifyLeave( CharacterState_Decoparts_IceStagePerfomer state ) {
		// Every performer except the one leaving is told.
		foreach (var performer in performers) {
			if (performer.state != state) {
				performer.state.NotifyLeave(state);
			}
		}
	}
	
	public void ReleasePerformer(Performer performer) {
		performers.Remove(performer);
		// Renumbers the rest to stay contiguous; for example, releasing index 1 of 0, 1, 2 leaves
		// indices 0 and 1.
		for (int i = 0; i < performers.Count; i++) {
			performers[i].index = i;
		}
	}
	
	private void _StartPerformance(Performance performance) {

		foreach (var performer in performers) {
			performer.state.StartPerformance( performance );
		}

		// Set once the show has been handed to the performers; it is not reset here.
		EntryPerformer = true;
	}

	private void _AbortPerformance() {
		foreach (var performer in performers) {
			// Read back by IsPerformerAbort and by the cheering check in _Routine.
			performer.state.AbortPerformance = true;
		}
	}

	public bool IsPerformerAbort() {
		// Outside a show this is always false.
		if (nowPerformance == null) { return false; }
		return performers.Any( perfoermer => perfoermer.state.AbortPerformance );
	}

	public bool IsAllStandby() {
		return _IsAll( CharacterState_Decoparts_IceStagePerfomer.AnimationState.WaitAction ) ;
	}

	private bool _IsAllWait() {
		return _IsAll( CharacterState_Decoparts_IceStagePerfomer.AnimationState.Wait );
	}

	private bool _Any(CharacterState_Decoparts_IceStagePerfomer.AnimationState state) {
		if (performers.Count == 0) { return false; }
		// Needs an exact state match, unlike the mask test in _IsAll.
		return performers.Any( performer => performer.state.PerformerState == state );
	}

	private bool _IsAll(CharacterState_Decoparts_IceStagePerfomer.AnimationState state) {
		if (performers.Count == 0) { return false; }
		// Every performer must share at least one flag with the mask. With no performers this is
		// false, which ends the routine's show wait.
		return performers.All( performer => (performer.state.PerformerState & state) != 0);
	}

	public Vector3 GetPerformerWaitPoint(Performer performer) {
		return TransformPoint( performerWaitingPoint[performer.index] );
	}

	public bool FullPerformer( IceStage.Performer performer ) {
		if ( nextPerformance == null) { return false; }

		// A performer whose index is at or beyond the start point count is surplus; with three
		// start points, index 3 returns true.
		return nextPerformance.startPoint.Length <= performer.index;
	}


	////////////////////////////////////
	// その他
	///////////////////////////////////
	public bool IsSinger(Performer performer) {
		// False with no show, with no singer array, or when the index is beyond it.
		if ( nowPerformance == null || nowPerformance.singer == null || nowPerformance.singer.Length <= performer.index ) { return false; }
		return nowPerformance.singer[performer.index];
	}

	private void ActionVisitor(VisitorAction action, float period) {
		// One action time is computed and given to every visitor.
		var actionTime = GameController.GetAfterTime(period);
		foreach (var visitor in visitorList) {
			if (visitor.state != null) {
				visitor.state.Action(action, actionTime);
			}
		}
	}


	////////////////////////////////////
	// Visitor
	///////////////////////////////////
	public enum VisitorAction
	{
		None,
		Glad,
		AngryOrHeartBroken,
	}

	public class Visitor
	{
		public LinkedListNode<Visitor> node;

		/// <summary>
		/// Seat number in the current layout's waitPointsOnGame; it changes whenever the layout
		/// changes.
		/// </summary>
		public int index;
		public Character           chara;
		public CharacterState_Decoparts_IceStage state;
	}
	
	private class VisitorCompare : Comparer<Visitor>
	{
		public override int Compare(Visitor x, Visitor y) {
			// Ascending seat order.
			return x.index - y.index;
		}
	}
	
	private LinkedListNode<Visitor> _CreateVisitor(int index) {
		var visitor      = new Visitor();
		visitor.index    = index;
		visitor.node     = new LinkedListNode<Visitor>(visitor);
		return visitor.node;
	}

	private void _ResetVisitorIndex() {
		// Makes the seat pool match the current layout. Used nodes keep indices 0 up to their
		// count, and free nodes cover the rest.
		var count = visitorDefines[visitorDefineIndex].waitPoints.Length;

		var actualCount = visitorList.Count + freeVisitorList.Count;
		if (actualCount == count) { return; }

		if (actualCount < count) {
			// Growing: for example, going from 6 nodes to a 10-seat layout adds free seats 6 to 9.
			for (int i = actualCount; i < count; i++) {
				freeVisitorList.AddLast( _CreateVisitor(i) );
			}
		} else {
			// Shrinking: used visitors are sorted by seat and renumbered from 0. The free list is
			// rebuilt; for example, 4 visitors in 10 seats become seats 0 to 3, with free seats 4
			// to 9.
			var visitors = new Visitor[visitorList.Count];
			int index = 0;
			foreach (var visitor in visitorList) {
				visitors[index++] = visitor;
			}
			System.Array.Sort( visitors, new VisitorCompare() );

			for (int i = 0; i < visitors.Length; ++i) {
				visitors[i].index = i;
			}

			freeVisitorList.Clear();
			for (int i = visitors.Length; i < count; ++i) {
				freeVisitorList.AddLast( _CreateVisitor(i) );
			}
		}
	}

	public Visitor AssignVisitor(Character chara, CharacterState_Decoparts_IceStage state) {
		var size = visitorList.Count;
		// The count is taken before adding, so at most maxVisitor visitors are assigned.
		if ( maxVisitor <= size ) { return null; }

		// The first visitor resets to the smallest layout and rebuilds the pool from scratch.
		if (size == 0) {
			visitorDefineIndex = 0;
			_ResetVisitorIndex();
		} else {
			// With the pre-add count, a full layout is replaced by a larger one, so a free seat
			// exists.
			_ResizeVisitor();
		}
		
		LinkedListNode<Visitor> node = freeVisitorList.First;
		freeVisitorList.RemoveFirst();
		visitorList.AddLast( node );
		node.Value.chara = chara;
		node.Value.state = state;
		
		return node.Value;
	}
	
	public void ReleaseVisitor(Visitor visitor) {

		if (visitor != null) {
			var node = visitor.node;

			// References are cleared before the node goes back to the pool for reuse.
			visitor.state = null;
			visitor.chara = null;
			
			visitorList.Remove( node );
			freeVisitorList.AddLast( node );
			
			_ResizeVisitor();
		}
	}

	private void _ResizeVisitor() {
		int size = visitorList.Count;

		var currentIndex = visitorDefineIndex;
		if (nowPerformance == null) {
			// Shrinks only when no show runs, so seats do not shift during a performance.
			while ( 0 < visitorDefineIndex && size <= visitorDefines[visitorDefineIndex - 1].waitPoints.Length) {
				visitorDefineIndex--;
			}
		}
		
		// Example with layouts of 6 and 12 seats: dropping to 5 visitors at index 1 steps down to
		// 0, and the 5 visitors are renumbered 0 to 4.
		while ( visitorDefines[visitorDefineIndex].waitPoints.Length <= size && size < maxVisitor ) {
			visitorDefineIndex++;
		}

		// Seats are renumbered only when the layout actually changed.
		if ( currentIndex != visitorDefineIndex ) {
			_ResetVisitorIndex();
		}
	}
	
	public void _ExitVisitor() {
		foreach (var visitor in visitorList) {
			// Asks every assigned visitor's state to quit; releasing is left to those states.
			visitor.state.Quit();
		}
	}

	public Vector3 GetVisitorPosition( Visitor visitor ){
		// Depends on the current layout and index, so it changes after a resize.
		return visitorDefines[visitorDefineIndex].waitPointsOnGame[visitor.index];
	}


	///////////////////////////////////////
	
	private void _SummonVisitor() {
		if (visitorList.Count >= maxVisitor) { return; }

		// Requests up to maxVisitor nearby free cats, excluding current visitors and performers,
		// and sends them to the stage.
		var chara = CatController.GetNearFreeWalkCat(
			transform.localPosition, maxVisitor,
			visitorList.Select( visitor => visitor.chara ).Union( performers.Select( performer => performer.chara ) ).ToArray(),
			true
	   	);
		foreach ( var c in chara ) {
			c.ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(objManager));
		}
	}

	private void _SummonPerformer() {
		if ( IsMaxPerformer() ) { return; }
		if ( objManager == null || !objManager.IsFixed() ) { return; }

		// Requests 2 or 3 cats, since the integer Random.Range excludes its upper bound.
		var chara = CatController.GetNearFreeWalkCat(
			transform.localPosition,
			UnityEngine.Random.Range(2, 4),
			visitorList.Select( visitor => visitor.chara ).Union( performers.Select( performer => performer.chara ) ).ToArray(),
			true
		);
		// If no free cat is near, current visitors are drafted as performer candidates.
		if ( chara.Length <= 0 ) {
			/* 集まらないので・・・・ */
			if (performers.Count >= nextPerformance.startPoint.Length) { return; }

			chara = visitorList.Select( visitor => visitor.chara ).ToArray();
			if ( chara.Length <= 0 ) { return; }
		}

		int entry = performers.Count;

		// Example: with 4 start points, 3 performers and 3 cats, count is 1. chara[0] goes to
		// waiting point 3, and the others are sent as visitors.
		int count = Mathf.Max(0, Mathf.Min(chara.Length, nextPerformance.startPoint.Length - entry));
		for (int i = 0; i < count; i ++) {
			Vector3 start = RevisionTurn( performerWaitingPoint[i + entry] );
			chara[i].ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(objManager, start));
		}
		// The surplus cats are sent without a start point, as visitors, while there is room.
		if (visitorList.Count < maxVisitor) {
			for (int i = count; i < chara.Length; i++) {
				chara[i].ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(objManager));
			}
		}
	}
	
	
	private bool IsMaxPerformer() {
		// No pending performance counts as full, so nothing is summoned while a show runs.
		if (nextPerformance == null) { return true; }
		return (performers.Count >= nextPerformance.startPoint.Length);
	}
	
	
	protected override DecopartsManager.Param IsUsable(Character chara) {
		if ( IsAllBusy() ) { return null; }

		// Only cats with no state, or on their way to decoparts, are accepted.
		if (chara.CurrentState != null && chara.CurrentState.State != CharacterState.GotoDecoparts) { return null; }

		// Position relative to the stage, turned back into the frame the points are authored in.
		Vector3 localPosition = RevisionTurn( chara.transform.localPosition - transform.localPosition );
		
		var waitPoints = new[] {this.performerWaitingPoint, this.entryPoints,};
		var possibleState = new[]
		{
			CharacterState.Decoparts_IceStagePerfomer,
			CharacterState.Decoparts_IceStage,
		};
		// Performer waiting points are checked before entry points, so a cat within range of both
		// becomes a performer.
		for (int t = 0; t < waitPoints.Length; t++)
		{
			var p = waitPoints[t];
			if (p == null) { continue; }
			foreach (var point in p)
			{
				if ((point - localPosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) { continue; }

				var param = new RoutineParam();
				return CreateParam(possibleState[t], param);
			}
		}
		return null;
	}


	#region AccessorScript

	[System.Serializable]
	public class PerformerAction : System.ICloneable
	{
		public int loopCount = 1;
		public CharaAnime anime;
		public bool left;
		public bool withJump;
		public float a;
		public float q;
		public bool withMove;
		public Vector3 moveTo;

		public object Clone()
		{
			// Shallow copy: value fields are duplicated, and any reference field is shared with
			// the original.
			return MemberwiseClone();
		}
	}

	public class Performer
	{
		public CharacterState_Decoparts_IceStagePerfomer state;
		public Character chara;
		public int index;
	}

	public class PerformerParam {
		public Vector3 point;		
	}


	#endregion
}
