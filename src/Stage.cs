/*
 * Runs a stage decoration that gathers nearby free-walking cats as performers and visitors, stages
 * a randomly drawn performance, and then sends them off. The coroutine started in Start drives
 * each cycle. It waits for the object manager to be fixed and for someone to arrive. It summons
 * performers until the next performance's start points are filled and all of them wait. It then
 * starts the show, aborts it if the crowd leaves, rolls for an encore, plays cheering and draws
 * the next performance. Character states join and leave through the Assign and Release methods,
 * which keep performer indices and visitor slots in step with the visitor layout chosen for the
 * crowd size.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Stage : DecopartsManager
{
	/// <summary>
	/// Local-space points; _ResetPoints passes them through TransformPoint into lookPointOnGame and
	/// visitorCenterOnGame, which the getters return.
	/// </summary>
	[SerializeField] private Vector3 lookPoint;
	[SerializeField] private Vector3 visitorsCenter;
	[SerializeField] public Vector3[] entryPoints;

	/// <summary>
	/// Visitor layouts walked by visitorDefineIndex: _ResizeVisitor steps to the next entry once
	/// the crowd reaches the current entry's waitPoints length, so a visitor's index must stay
	/// below the selected layout's length.
	/// </summary>
	[SerializeField] public VisitorDefine[] visitorDefines;

	/// <summary>
	/// Indexed by performer index, and in _SummonPerformer by i + performers.Count, so it needs at
	/// least as many entries as the largest startPoint array.
	/// </summary>
	[SerializeField] public Vector3[] performerWaitingPoint;
	[SerializeField] public Vector3[] perfomerInRoute;
	[SerializeField] public Vector3[] perfomerOutRoute;
	[SerializeField] public Vector3[] perfomerLastPoint;
	[SerializeField] public Vector3[] perfomerRepeatRoute;
	/// <summary>
	/// Filled in Awake from children named micstand0, micstand1 and so on, up to the inspector-set
	/// length; shown or hidden is judged from localScale.x.
	/// </summary>
	[SerializeField] public GameObject[] micstands;
	[SerializeField] public Vector3 micstandOffset;

	[SerializeField] public bool isLightingEnable;
	[SerializeField] public List<GameObject> lightObjects;
	[SerializeField] public List<Color> lightColors;


	[SerializeField] public float minVisitorActionInterval = 3f;
	[SerializeField] public float maxVisitorActionInterval = 5f;

	private Vector3 lookPointOnGame;
	private Vector3 visitorCenterOnGame;

    /// <summary>
    /// Caps visitorList in AssignVisitor and _SummonVisitor, and also stops _ResizeVisitor from
    /// stepping to larger layouts.
    /// </summary>
    [SerializeField] private int maxVisitor = 28;
	/// <summary>
	/// Seconds of accumulated frame time between extra summon attempts in the gathering loop of
	/// _Routine.
	/// </summary>
	[SerializeField] private float summonPerfoermerInterval = 1f;


    [SerializeField] public Performance[] performances;

	/// <summary>
	/// Shuffle bag of performances; selectedPerformance is the next slot, and setting it to Count
	/// in Awake forces a shuffle on the first draw.
	/// </summary>
	private List<Performance> shufflePerfomances;
	private int selectedPerformance;

	private List<Performer> performers = new List<Performer>();
	/// <summary>
	/// Free and used visitor slots; each Visitor keeps its own LinkedListNode, so the same node
	/// moves between the two lists.
	/// </summary>
	private LinkedList<Visitor> freeVisitorList = new LinkedList<Visitor>();
	private LinkedList<Visitor> visitorList = new LinkedList<Visitor>();

	/// <summary>
	/// nextPerformance is the one performers are gathered for; nowPerformance is non-null only
	/// while a show runs in _Routine, from _StartPerformance until the cycle ends.
	/// </summary>
	private Performance nextPerformance;
	private Performance nowPerformance;

	public bool EntryPerformer = false;

    public override Vector3[] GetEntryPoints() {
        return RevisionTurn(entryPoints);
    }

	public override bool IsBusy() {
		return false;
    }

	public override bool IsAllBusy() {
		return false;
	}

	public override bool IsPlayingAnimation() {
		return false;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex) {
		return false;
	}

	public override bool IsAnimationEnable() {
		// Animation is allowed only while no performers are assigned.
		return performers.Count <= 0;
	}

    protected override void Awake()
	{
		base.Awake();
		_ResetPoints();
		shufflePerfomances = new List<Performance>(performances);

		selectedPerformance = shufflePerfomances.Count;

		for (int i = 0; i < micstands.Length; ++i) {
			var children = transform.FindChild("micstand" + i);
			micstands[i] = children.gameObject;
			// Zero scale hides the micstand; SetActiveMicstand and SetInactiveMicstand treat scale
			// x above 0.01 as visible.
			children.localScale = Vector3.zero;
		}
	}

	[Serializable]
	public class VisitorDefine
	{
		public Vector3[] waitPoints;

		[NonSerialized]
		[HideInInspector]
		public Vector3[] waitPointsOnGame;
	}

	[Serializable]
	public class RoutineParam
	{
		public Visitor visitor;
	}

	protected override void OnChangePosition()
    {
		_ResetPoints();
    }

    protected override void OnChangeTurn()
    {
		_ResetPoints();
	}

	private void _ResetPoints()
	{
		foreach (var define in visitorDefines) {
			var src = define.waitPoints;

			// The cached array is reused unless it is null or shorter than the source, so a longer
			// cache keeps stale trailing entries.
			if (define.waitPointsOnGame == null || define.waitPointsOnGame.Length < src.Length) {
				define.waitPointsOnGame = new Vector3[src.Length];
			}
			var dst = define.waitPointsOnGame;
			for (int i = 0; i < src.Length; ++i) {
				var point = src[i];
				// Each wait point gets 0.3 of its y added to z before transforming, e.g. (1, 2, 0)
				// becomes (1, 2, 0.6).
				point.z += point.y * 0.3f;
				dst[i] = TransformPoint(point);
			}
		}
		lookPointOnGame = TransformPoint(lookPoint);
		visitorCenterOnGame = TransformPoint(visitorsCenter);
	}


	public Vector3 GetLookPoint() {
		return lookPointOnGame;
	}

	public int GetVisitors() {
		return visitorList.Count;
	}

	public List<Performer> GetPerformers() {
		return performers;
	}
	
	public bool ExistVisitor() {
		return visitorList.Count > 0;
	}

	public Vector3 GetVisitorCenter() {
		return visitorCenterOnGame;
	}

    public override void TapAction()
    {
        if( this.transform.name == "FUNASSYISTAGE" )
        {
            // Range with int bounds excludes 13, so one of the thirteen cases runs; only the stage
            // whose object has this exact name plays anything on tap.
            switch (UnityEngine.Random.Range(0, 13)) {
                case 0: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi01); break;
                case 1: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi02); break;
                case 2: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi03); break;
                case 3: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi04); break;
                case 4: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi05); break;
                case 5: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi06); break;
                case 6: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi07); break;
                case 7: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi08); break;
                case 8: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi09); break;
                case 9: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi10); break;
                case 10: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi11); break;
                case 11: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi12); break;
                case 12: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi13); break;
            }
        }
    }

    public void PlaySE()
    {
        if (this.transform.name == "FUNASSYISTAGE")
        {
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi01); break;
                case 1: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi11); break;
                case 2: SoundManager.GetInstance().Play(SoundManager.SE.Funassyi12); break;
            }
        }
    }

    public void SetLight(bool lighting)
    {
        if (lighting)
        {
            // One color is drawn per call and applied to every light, so all lights share it.
            int randomNum = UnityEngine.Random.Range(0, lightColors.Count);
            lightObjects.ForEach(o =>
            {
                o.transform.GetComponent<exSprite>().color = lightColors[randomNum];
                o.SetActive(true);
            });
        }
        else
        {
            lightObjects.ForEach(o =>
            {
                o.SetActive(false);
            });

        }
    }


	void Start() {
		StartCoroutine(_Routine());
	}

	/// <summary>
	/// Returns null when the performer's index is outside micstands or the current performance's
	/// micstandEnable. When the stand should show but is hidden, it is placed at the performer's
	/// start point plus micstandOffset and its show animation plays. A visible stand that should be
	/// hidden is returned untouched for SetInactiveMicstand.
	/// </summary>
	public GameObject SetActiveMicstand(Performer performer) {
		int index = performer.index;
		if (micstands.Length <= index || (nowPerformance != null && nowPerformance.micstandEnable.Length <= index)) {
			return null;
		}
		GameObject micstand = micstands[index];
		bool show = nowPerformance != null && nowPerformance.micstandEnable[index];
		bool enable = micstand.transform.localScale.x > 0.01f;
		if (enable == show) {
			return micstand;
		}
		if (show) {
			micstand.transform.localPosition = RevisionTurn(nowPerformance.startPoint[index] + micstandOffset);
			micstand.GetComponent<Animation>().Play("MicstandShow");
		}
		return micstand;
	}

	public void SetInactiveMicstand(GameObject micstand) {
		if (micstand == null) {
			return;
		}
		var animation = micstand.GetComponent<Animation>();
		var playingShow = animation.IsPlaying("MicstandShow");
		// A stand still in its show animation may have near-zero scale, so it counts as visible
		// and gets the hide animation too.
		var enable = micstand.transform.localScale.x > 0.01f || playingShow;

		if (enable) {
			animation.Play("MicstandHide");
		}
	}

	private IEnumerator _Routine() {
		// Drawn before any waiting, so AssignPerformer has a nextPerformance to fill while cats
		// arrive.
		Performance performance = _SetNextPerformance();
		while (true) {

			while (objManager == null || !objManager.IsFixed()) {
				yield return null;
			}

			// Idles until at least one visitor or performer has joined.
			while (visitorList.Count == 0 && performers.Count == 0) {
				yield return null;
			}

			bool restart = false;
			// Gathering phase: repeats until the performer count reaches the start point count and
			// every performer reports Wait.
			while (performers.Count < performance.startPoint.Length || !_IsAllWait()) {

				// If everyone has left, a fresh performance is drawn and the outer loop restarts
				// from the waits.
				if (visitorList.Count == 0 && performers.Count == 0) {
					performance = _SetNextPerformance();
					restart = true;
					break;
				}

				float summonInterval = 0f;

				// Three summon attempts two seconds apart and one visitor call, then polling every
				// frame.
				for (int i = 0; i < 3; ++i) {
					_SummonPerformer();
					yield return new WaitForSeconds(2f);
				}
				_SummonVisitor();
					
				while (performers.Count < performance.startPoint.Length || !_IsAllWait()) {
					if (visitorList.Count == 0 && performers.Count == 0) {
						performance = _SetNextPerformance();
						restart = true;
						break;
					}
					// Summons again each time accumulated time exceeds the interval; subtracting
					// keeps the remainder, e.g. interval 1 and 1.02 accumulated leaves 0.02.
					if (summonInterval > summonPerfoermerInterval) {
						_SummonPerformer();
						summonInterval -= summonPerfoermerInterval;
					}
					summonInterval += Time.deltaTime;
					yield return null;
				}
				if (restart) {
					break;
				}
				
				float wait = 8f;
				// Gives cats already heading to this decoration up to 8 seconds to arrive before
				// the gathering condition is checked again.
				while (GetGotoDecopartsChara() > 0 && wait > 0f ) {
					wait -= Time.deltaTime;
					yield return null;
				}
			}
			if (restart) {
				continue;
			}


			nextPerformance = null;
			nowPerformance = performance;
			_StartPerformance(performance);

			_SummonVisitor();

			var performanceState = CharacterState_Decoparts_StagePerfomer.AnimationState.All;
			// Captured before the show so the later quit wait still covers performers that release
			// themselves meanwhile.
			var performerStates = performers.Select(performer => performer.state).ToList();
			var existVisitor = visitorList.Count > 0;
			// Loops while every performer is in some state flagged in All; if visitors were
			// present at the start and all of them leave, the show is aborted.
			while (_IsAll(performanceState)) {
				if (existVisitor && visitorList.Count == 0) {
					_AbortPerformance();
					break;
				}
				yield return null;
			}
			// Range(0, 100) yields 0 to 99, so values 0 to 69 give a 70 percent encore chance.
			var encore = UnityEngine.Random.Range(0, 100) < 70;
			if (encore) {
				_EncorePerformer();
			}

			// Cheering and glad reactions run every frame for 6 to 8 seconds unless the show was
			// aborted or the object stops being fixed.
			if (!IsPerformerAbort() && objManager.IsFixed()) {
				float gladTime = UnityEngine.Random.Range(6f, 8f);
				for (float t = 0; t < gladTime && objManager.IsFixed(); t += Time.deltaTime) {
                    PlayCheerSE();
					ActionVisitor(VisitorAction.Glad, 0.5f);
					yield return null;
				}
			}

			// Without an encore, visitors are told to quit and the routine waits until every
			// captured performer state reports QuitState.
			if (!encore) {
				_ExitVisitor();

				while (!performerStates.All(state => state.QuitState)) {
					yield return null;
				}
			}

			// Clearing nowPerformance lets AssignPerformer accept performers again for the newly
			// drawn performance.
			nowPerformance = null;
			performance = _SetNextPerformance();
		}
	}

	private Performance _SetNextPerformance() {
		return nextPerformance = _GetRandomPerformance();
	}

    public void PlayStageBGM()
    {
        if (nowPerformance == null        ||
            nowPerformance.enabledBgm == false)
        {
            return;
        }
        bgm = nowPerformance.playBGM;
        PlayBGM();
    }

    public void StopStageBGM()
    {
        if (nowPerformance == null        ||
            nowPerformance.enabledBgm == false)
        {
            return;
        }
        StopBGM();
    }

    public void PlayCheerSE()
    {
        if (objManager.IsFixed() == false || visitorList.Count == 0) return;
        SoundManager.SE[] seList = {
            SoundManager.SE.CatVoice1,
            SoundManager.SE.CatVoice2,
            SoundManager.SE.CatVoice3,
            SoundManager.SE.CatVoice4,
            SoundManager.SE.CatVoice5,
        };
        SoundManager.SE se = seList[UnityEngine.Random.Range(0, seList.Length)];
        if (SoundManager.GetInstance().IsPlayingSE(se) == false)
        {
            SoundManager.GetInstance().Play(se);
        }
    }

	/// <summary>
	/// Each performance comes once per pass; e.g. with 3 performances, draws 1 to 3 come from one
	/// shuffle and draw 4 reshuffles and restarts at slot 0.
	/// </summary>
	private Performance _GetRandomPerformance() {
		if (shufflePerfomances.Count <= selectedPerformance) {
			ArrayUtility_.Shuffle(shufflePerfomances);
			selectedPerformance = 0;
		}
		return shufflePerfomances[selectedPerformance++];
	}

	[Serializable]
	public class Performance
	{
		public string name;
		public Vector3[] startPoint;

		public int loopCount;

		public List<PerformerAction> firstActions;
		public List<PerformerAction> loopActions;
		public List<PerformerAction> lastActions;
		public List<PerformerAction> singerFirstActions;
		public List<PerformerAction> singerLoopActions;
		public List<PerformerAction> singerLastActions;

		public bool enabledBgm;
		public SoundManager.SE playBGM;
		public bool[] singer;

		public bool[] micstandEnable;
	}

	[Serializable]
	public class PerformerAction : ICloneable
	{
		public CharaAnime anime;
		public bool left;
		public int loopCount = 1;

		/// <summary>
		/// MemberwiseClone copies fields shallowly, so reference-typed fields are shared with the
		/// copy.
		/// </summary>
		public object Clone() {
			return MemberwiseClone();
		}
	}

	public class PerformerParam
	{
		public Vector3 point;
	}

	public bool NowPerformance {
		get {
			return nowPerformance != null;
		}
	}

	public class Performer
	{
		public CharacterState_Decoparts_StagePerfomer state;
		public Character chara;

		public int index;
	}

	private void _EncorePerformer() {
		foreach (var performer in performers) {
			var state = performer.state;
			state.Encore();
		}
	}

	/// <summary>
	/// Refused while a show runs or once the next performance's start points are all taken; the
	/// index equals the list position and selects the waiting point and start point.
	/// </summary>
	public Performer AssignPerformer(Character chara, CharacterState_Decoparts_StagePerfomer state) {
		if (nowPerformance != null) {
			return null;
		}
		if (nextPerformance == null || nextPerformance.startPoint.Length <= performers.Count) {
			return null;
		}
		Performer performer = new Performer();
		performer.state = state;
		performer.chara = chara;
		performer.index = performers.Count;
		performers.Add(performer);

		return performer;
	}

	public void NotifyLeave(CharacterState_Decoparts_StagePerfomer state) {
		// Tells every other performer that this state is leaving; the leaving one is skipped.
		foreach (var performer in performers) {
			if (performer.state != state) {
				performer.state.NotifyLeave(state);
			}
		}
	}

	/// <summary>
	/// Removal shifts later performers down, so indices are renumbered to match positions, e.g.
	/// releasing index 1 of three turns the last one into index 1.
	/// </summary>
	public void ReleasePerformer(Performer performer) {
		performers.Remove(performer);

		for (int i = 0; i < performers.Count; ++i) {
			performers[i].index = i;
		}
	}

	private void _StartPerformance(Performance performance) {
		foreach (var performer in performers) {
			performer.state.StartPerformance(performance);
		}
		EntryPerformer = true;
	}


	private void _AbortPerformance() {
		foreach (var performer in performers) {
			performer.state.AbortPerformance = true;
		}
	}

	public bool IsPerformerAbort() {
		// Aborts are only reported while a show is current.
		if (nowPerformance == null) {
			return false;
		}
		return performers.Any(perfoermer => perfoermer.state.AbortPerformance);
	}

	public bool IsAllStandby() {
		return _IsAll(CharacterState_Decoparts_StagePerfomer.AnimationState.Wait | CharacterState_Decoparts_StagePerfomer.AnimationState.Walking);
	}

	private bool _IsAllWait() {
		return _IsAll(CharacterState_Decoparts_StagePerfomer.AnimationState.Wait);
	}

	private bool _Any(CharacterState_Decoparts_StagePerfomer.AnimationState state) {
		if (performers.Count == 0) {
			return false;
		}
		return performers.Any(performer => performer.state.PerformerState == state);
	}

	private bool _IsAll(CharacterState_Decoparts_StagePerfomer.AnimationState state) {
		// All would be true on an empty list, so this returns false instead; the gathering loop
		// then keeps going and the show loop ends at once.
		if (performers.Count == 0) {
			return false;
		}

		// Bitwise test, so a combined mask such as Wait or Walking passes when each performer is
		// in any of the flagged states.
		return performers.All(performer => (performer.state.PerformerState & state) != 0);
	}

	public Vector3 GetPerformerWaitPoint(Performer performer) {
		return TransformPoint(performerWaitingPoint[performer.index]);
	}

	public bool FullPerformer(Performer performer) {
		if (nextPerformance == null) {
			return false;
		}
		// True when the performer's index lies beyond the next performance's start points.
		return nextPerformance.startPoint.Length <= performer.index;
	}

	public bool IsSinger(Performer performer) {
		// A missing singer array or one shorter than the index counts as not singing.
		if (nowPerformance == null || nowPerformance.singer == null || nowPerformance.singer.Length <= performer.index) {
			return false;
		}
		return nowPerformance.singer[performer.index];
	}

	public class Visitor
	{
		public LinkedListNode<Visitor> node;

		public int index;

		public Character    chara;
		public CharacterState_Decoparts_Stage state;
	}

	public enum VisitorAction
	{
		None,
		Glad,
		AngryOrHeartBroken,
	}

	private void ActionVisitor(VisitorAction action, float period) {
		// The deadline is computed once, so every visitor gets the same time from
		// GameController.GetAfterTime.
		var after = GameController.GetAfterTime(period);
		foreach (var visitor in visitorList) {
			if (visitor.state != null) {
				visitor.state.Action(action, after);
			}
		}
	}

	private LinkedListNode<Visitor> _CreateVisitor(int index) {
		var visitor = new Visitor();
		visitor.index = index;
		visitor.node = new LinkedListNode<Visitor>(visitor);

		return visitor.node;
	}

	/// <summary>
	/// Makes used plus free slots equal the current layout's wait point count. When short, free
	/// slots with the next indices are appended. When over, used visitors are sorted by old index
	/// and renumbered from 0 in that order, and the free list is rebuilt above them, e.g. a
	/// 10-point layout with used indices 3 and 7 turns them into 0 and 1 and frees 2 to 9.
	/// </summary>
	private void _ResetVisitorIndex()
	{
		int visitorCountIndex = visitorDefines[visitorDefineIndex].waitPoints.Length;

		int totalCount = visitorList.Count + freeVisitorList.Count;
		if (totalCount == visitorCountIndex) {
			return;
		}

		if (totalCount < visitorCountIndex) {
			for (int i = totalCount; i < visitorCountIndex; ++i) {
				freeVisitorList.AddLast(_CreateVisitor(i));
			}
		} else {
			var array = new Visitor[visitorList.Count];
			int count = 0;
			foreach (var visitor in visitorList) {
				array[count++] = visitor;
			}
			Array.Sort(array, new VisitorCompare());

			for (int i = 0; i < array.Length; ++i) {
				array[i].index = i;
			}

			freeVisitorList.Clear();
			for (int i = array.Length; i < visitorCountIndex; ++i) {
				freeVisitorList.AddLast(_CreateVisitor(i));
			}
		}
	}

	private class VisitorCompare : Comparer<Visitor> {
		public override int Compare(Visitor x, Visitor y) {
			return x.index - y.index;
		}
	}

	public Visitor AssignVisitor(Character chara, CharacterState_Decoparts_Stage state) {
		// The first visitor resets to layout 0 and rebuilds the slots; later ones may step to a
		// larger layout first, then take the first free node.
		int visitors = visitorList.Count;
		if (maxVisitor <= visitors) {
			return null;
		}
		if (visitors == 0) {
			visitorDefineIndex = 0;
			_ResetVisitorIndex();
		} else {
			_ResizeVisitor();
		}

		var node = freeVisitorList.First;
		freeVisitorList.RemoveFirst();
		visitorList.AddLast(node);

		node.Value.chara = chara;
		node.Value.state = state;

		return node.Value;
	}

	public void ReleaseVisitor(Visitor visitor) {
		if (visitor != null) {
			var node = visitor.node;
			visitor.state = null;
			visitor.chara = null;
			visitorList.Remove(node);
			freeVisitorList.AddLast(node);
			_ResizeVisitor();
		}
	}

	/// <summary>
	/// Outside a show it steps down while the smaller layout still holds everyone, then steps up
	/// while the count fills the current layout and stays below maxVisitor. E.g. with layouts of 4
	/// and 10 points and 4 visitors placed, the 4-point layout is full, so a fifth arrival moves
	/// the index to 1. Slots are rebuilt only when the index changed; during a show the layout
	/// never shrinks.
	/// </summary>
	private void _ResizeVisitor()
	{
		int visitor = visitorList.Count;
		int prev = visitorDefineIndex;
		if (nowPerformance == null) {
			while (visitorDefineIndex > 0 &&
				visitor <= visitorDefines[visitorDefineIndex - 1].waitPoints.Length) {
				--visitorDefineIndex;
			}
		}
		while (visitorDefines[visitorDefineIndex].waitPoints.Length <= visitor
			&& visitor < maxVisitor) {
			++visitorDefineIndex;
		}

		if (prev != visitorDefineIndex) {
			_ResetVisitorIndex();
		}
	}

	private int visitorDefineIndex;
	public void _ExitVisitor() {
		foreach (var visitor in visitorList) {
            visitor.state.Quit();
        }
	}

	public Vector3 GetVisitorPosition(Visitor visitor) {
		// Looks up the visitor's slot index in the current layout's transformed wait points.
		return visitorDefines[visitorDefineIndex].waitPointsOnGame[visitor.index];
	}


	private void _SummonVisitor() {

		if (visitorList.Count >= maxVisitor) {
			return;
		}

		// Current visitors and performers are excluded so nobody is summoned twice.
		var exclueChara = visitorList.Select(visitor => visitor.chara).Union(performers.Select(performer => performer.chara)).ToArray();


		var chars = CatController.GetNearFreeWalkCat(transform.localPosition, 64, exclueChara, true);
		foreach (var c in chars) {
			// No target point is passed, so these cats come as ordinary arrivals and IsUsable
			// decides their role.
			c.ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(objManager));
		}
	}

	/// <summary>
	/// Requests 2 or 3 cats, since the int Range excludes 4. If none are free and slots remain,
	/// current visitors are recruited instead. The first performerCount cats go to the waiting
	/// points after those already taken, e.g. 1 performer, 3 start points and 3 cats send cats 0
	/// and 1 to waiting points 1 and 2, while cat 2 goes as a visitor if the crowd is below
	/// maxVisitor.
	/// </summary>
	private void _SummonPerformer() {

		if (IsMaxPerformer()) {
			return ;
		}

		if (objManager == null || !objManager.IsFixed()) {
			return ;
		}

		var exclueChara = visitorList.Select(visitor => visitor.chara).Union(performers.Select(performer => performer.chara)).ToArray();


		int performerLimit = UnityEngine.Random.Range(2, 4);

		var chars = CatController.GetNearFreeWalkCat(
			transform.localPosition, performerLimit, exclueChara, true);

		if (chars.Length <= 0) {
			if (performers.Count >= nextPerformance.startPoint.Length) {
				return ;
			}
			chars = visitorList.Select((visitor) => visitor.chara).ToArray();
			if (chars.Length <= 0) {
				return;
			}
		}

		int performerIndex = performers.Count;
		// Clamped at zero so an overfilled performer list summons nobody to a waiting point.
		int performerCount = Mathf.Max(
			0,
			Mathf.Min(
				chars.Length,
				nextPerformance.startPoint.Length - performerIndex
			)
		);

		for (int i = 0; i < performerCount; ++i) {
			var waitingPoint = RevisionTurn(performerWaitingPoint[i + performerIndex]);

			chars[i].ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(objManager, waitingPoint));
		}
		if (visitorList.Count < maxVisitor) {
			for (int i = performerCount; i < chars.Length; ++i) {
				chars[i].ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(objManager));
			}
		}

	}

	private bool IsMaxPerformer() {
		// With no performance drawn there is nothing to fill, so summoning is treated as full.
		if (nextPerformance == null) {
			return true;
		}
		return performers.Count >= nextPerformance.startPoint.Length;
	}

	/// <summary>
	/// Accepts a character only with no state or while heading to a decoration. Its offset from the
	/// stage goes through RevisionTurn and is checked against each performer waiting point first,
	/// then each entry point. The first within ENTRY_DISTANCE_LIMIT_SQR decides whether it becomes
	/// a performer or a visitor.
	/// </summary>
	protected override DecopartsManager.Param IsUsable(Character chara) {

		if (IsAllBusy()) {
			return null;
		}

		if (chara.CurrentState != null &&
			chara.CurrentState.State != CharacterState.GotoDecoparts) {
			return null;
		}


		var localPosition = RevisionTurn(chara.transform.localPosition - transform.localPosition);

		var lists = new[] { performerWaitingPoint, entryPoints };
		var states = new[]{ CharacterState.Decoparts_StagePerfomer, CharacterState.Decoparts_Stage};

		for (int i = 0; i < lists.Length; ++i) {
			if (lists[i] == null) {
				continue;
			}
			foreach (var point in lists[i]) {
				if ((point - localPosition).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
					continue;
				}

				var param = new RoutineParam();
				return CreateParam(states[i], param);

			}
		}

		return null;
	}
}
