/*
 * Base component for a placed decoration part, such as a shop or playground piece. Awake builds
 * entry grids on the border of the part's square footprint. Update then registers those cells into
 * a static map keyed by map coordinate while the object is fixed, and re-registers them when it
 * moves. The static lookups collect the parts registered near a character or matching an item
 * type. They filter each part for customer-only use, the wearing blacklist and readiness, then ask
 * the virtual IsUsable or IsWaitLine, which subclasses override to return a Param built by
 * CreateParam. The class also runs a tap cooldown, an automatic cat-attract timer and a part BGM
 * that a static flag limits to one instance at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ex2D;

/// <summary>
/// ショップ・アスレチックなどの基底クラス
/// </summary>
public class DecopartsManager : MonoBehaviour {
	/// <summary>
	/// One border cell of the part. Awake creates its node once and reuses it for every
	/// registration. A LinkedListNode can sit in only one list, so _UnregisterMap must remove it
	/// before _AddLast adds it again.
	/// </summary>
	[Serializable]
	public class EntryGrid {
		/// <summary>循環リンクドリスト用のノード。利用向け</summary>
		[NonSerialized]
		public LinkedListNode<EntryGrid> node;
		/// <summary>このグリッドを管理しているクラス。利用&制御対象向け</summary>
		[NonSerialized]
		public DecopartsManager manager;
		/// <summary>循環リンクドリストないの何番目か</summary>
		[NonSerialized]
		public int index;
		/// <summary>魔法陣中心からのオフセット</summary>
		public Vector2Int offset;
	}

	/// <summary>
	/// 次の目的地を知らせるための情報
	/// </summary>
	public class Param {
		/// <summary>
		/// Result handed back from IsUsable or IsWaitLine: the part that accepted the character, a
		/// subclass-defined payload and the state the character should take.
		/// </summary>
		public readonly DecopartsManager manager;
		public readonly object param;
		public readonly CharacterState state;
		public Param(DecopartsManager manager_, object param_, CharacterState state_) {
			manager = manager_;
			param = param_;
			state = state_;
		}
	}

	/// <summary>
	/// 客が使う際は、インスペクタから指定する。
	/// 一部のパーツで挙動が変わる。（ショップなど）
	/// </summary>
	[SerializeField]
	public bool customerUseFlag = false;

	/// <summary>一度に誘導する最大猫数</summary>
	[SerializeField]
	public int attracts = 1;

	[SerializeField]
	public int attractsWhenCall = 1;

	/// <summary>自動誘導の場合 true</summary>
	[SerializeField]
	public bool enableAutoAttact = false;

	/// <summary>
	/// Seconds between automatic attracts, drawn as a float in Awake and again after each attract.
	/// </summary>
	[SerializeField]
	public float minAutoAttractInterval = 60;
	[SerializeField]
	public float maxAutoAttractInterval = 120;
	/// <summary>
	/// Cats per automatic attract. Update adds 1 to the exclusive integer bound, so 1 and 5 give 1
	/// to 5 inclusive.
	/// </summary>
	[SerializeField]
	public int minAutoAttracts = 1;
	[SerializeField]
	public int maxAutoAttracts = 5;
	/// <summary>
	/// Seconds left until the next automatic attract. It holds -1 only until Awake draws the first
	/// value.
	/// </summary>
	private float autoAttractInterval = -1;

	[NonSerialized]
	[HideInInspector]
	public bool Working = false;

	/// <summary>
	/// タップ間隔
	/// </summary>
	[SerializeField]
	public int extraUseInterval;

	/// <summary>
	/// タップ用間隔設定
	/// </summary>
	[HideInInspector]
	public float m_WaitTapTimeSec = 0.0f;

	/// <summary>
	/// タップ時発生SE
	/// </summary>
	[SerializeField]
	private List<SoundManager.SE> m_tapSEList;

	public const float ENTRY_DISTANCE_LIMIT_SQR = 0.2f;

	/// <summary>
	/// Cooldown that ResetTapInterval puts in m_WaitTapTimeSec. Update counts it down.
	/// </summary>
	public const float TAP_INTERVAL_TIME_SEC = 1.0f;

	/// <summary>
	/// Static and shared across all instances and scenes until ResetStaticValues clears it. Each
	/// list holds the border cells of every part covering that map coordinate.
	/// </summary>
	private static Dictionary<Vector2Int, LinkedList<EntryGrid>> decopartsMap = new Dictionary<Vector2Int, LinkedList<EntryGrid>>();

	/// <summary>
	/// Together with register, this forces registration on the first fixed Update.
	/// </summary>
	private Vector2Int beforeCoord = Vector2Int.minValue;

	protected ObjectManager objManager = null;

	protected int edgeLength;

	private bool register = false;

	/// <summary>
	/// Stays null until the first registered Update, so the initial turn state does not raise
	/// OnChangeTurn.
	/// </summary>
	private System.Nullable<bool> beforeTurnFlag = null;

	protected List<EntryGrid> entryGrids = null;

	/// <summary>
	/// 次に行く候補地を含んだパーツの中心地点からのオフセット値
	/// </summary>
	public Vector3 TransformPoint(Vector3 p) {
		// Mirrors x when turned, then shifts by the part's local position. For example, p=(1,2,0)
		// turned with localPosition (5,5,0) gives (4,7,0).
		p = RevisionTurn(p);
		p += transform.localPosition;
		return p;
	}
	public Vector3[] TransformPoint(List<Vector3> p) { return TransformPoint(p.ToArray()); }
	public List<Vector3> TransformPointList(List<Vector3> p) { return new List<Vector3>(TransformPoint(p.ToArray())); }
	public Vector3[] TransformPoint(Vector3[] p) { return Array.ConvertAll(p, TransformPoint); }

	/// <summary>
	/// マップ上のポイントからの逆変換
	/// 拡張が必要なら(p)式→(x,y,z)式に直します
	/// </summary>
	public Vector3 InverseTransformPoint(Vector3 p) {
		// Reverses TransformPoint in the opposite order. Negating x undoes itself, so a round trip
		// returns the original point.
		p -= transform.localPosition;
		p = RevisionTurn(p);
		return p;
	}
	/// <summary>
	/// どのキャラがwaitLineに向かえるかチェック
	/// </summary>
	/// <param name="chara">誰が入ろうとしているか</param>
	/// <returns>作業に向かってよければCreateParamで作ったParamを</returns>
	protected virtual Param IsWaitLine(Character chara) { return (null); }
	/// <summary>
	/// どのキャラがusableになれるかチェック
	/// </summary>
	/// <param name="chara">誰が入ろうとしているか</param>
	/// <returns>作業に向かってよければCreateParamで作ったParamを</returns>
	protected virtual Param IsUsable(Character chara) { return (null); }


	protected virtual void OnChangePosition() { }

	protected virtual void OnChangeTurn() { }


	/// <summary>
	/// 回転しているか
	/// </summary>
	/// <returns>true:回転している, false:回転していない</returns>
	public bool IsTurned() {
		return objManager != null && objManager.TurnFlag;
	}
	/// <summary>
	/// 準備整っているか判定
	/// </summary>
	/// <returns></returns>
	public bool IsReady() {
		if (objManager != null && objManager.IsReady()) {
			return (true);
		}
		return (false);
	}

	public virtual bool UsedQueueSystem() {
		return (false);
	}

	/// <summary>
	/// ひっくり返ったものは元に戻す
	/// </summary>
	public Vector3 RevisionTurn(Vector3 p) {
		var turn = false;
		// Either clause holds exactly when IsTurned() is true, so x is negated whenever the owning
		// object is turned.
		if ( customerUseFlag && IsTurned() || 
			!customerUseFlag && IsTurned()) {
			turn = true;
		}

		if ( !turn ) return p;

		p.x = -p.x;
		return p;
	}

	public Vector3[] RevisionTurn(Vector3[] p) {
		return Array.ConvertAll(p, v => RevisionTurn(v));
	}

	public List<Vector3> RevisionTurn(List<Vector3> p) {
		List<Vector3> result = new List<Vector3>();
		foreach ( var v in p ) result.Add(RevisionTurn(v));
		return result;
	}

	/// <summary>
	/// タップ判定が有効かどうか
	/// </summary>
	/// <returns>有効かどうか</returns>
	public bool IsTapEnable() {
		// Becomes true again about one second after ResetTapInterval, once Update has counted the
		// wait down to zero or below.
		return (m_WaitTapTimeSec <= 0.0f);
	}

	/// <summary>
	/// タップ間隔の作り直し
	/// </summary>
	public void ResetTapInterval() {
		m_WaitTapTimeSec = DecopartsManager.TAP_INTERVAL_TIME_SEC;
	}

	/// <summary>
	/// アニメーション実行中でないかを取得する
	/// </summary>
	/// <returns>実行中ならTRUE</returns>
	public virtual bool IsPlayingAnimation() {
		return (false);
	}

	/// <summary>
	/// アニメーション間隔待ち状態を取得
	/// </summary>
	/// <returns>待ち状態ならFALSE</returns>
	public virtual bool IsAnimationEnable() {
		return (true);
	}


	/// <summary>フレームごとのチェックは避けてください。
	/// 処理中かどうか、入口、個別判定できるデコパーツは個別に判定してください。</summary>
	public virtual bool IsBusy() {
		return (false);
	}
	/// <summary>フレームごとのチェックは避けてください。
	/// 処理中かどうか、入口、個別判定できるデコパーツは個別に判定してください。</summary>
	public virtual bool IsAllBusy() {
		return (false);
	}
	/// <summary>フレームごとのチェックや、leaveから呼ばれるのは避けてください。</summary>
	public virtual bool IsBusyByEntryPoint(int entryPointIndex) {
		return false;
	}

	public bool IsWearingEnable() {
		// Compares the GameObject's name, not the item type, against the blacklist.
		if ( DecopartsBlackList.WearingBlackList.Contains(transform.name) ) return false;
		return true;
	}

	public virtual Vector3[] GetEntryPoints() { return (null); }
	/// <summary>
	/// タップイベント発生
	/// </summary>
	public virtual void TapAction() {
		//SEの存在チェック
		if ( m_tapSEList != null && 0 < m_tapSEList.Count ) {
			//再生SEの摘出
			int seIndex = UnityEngine.Random.Range(0, m_tapSEList.Count);
			//SE再生
			EL_Singleton<SoundManager>.GetInstance().Play(m_tapSEList[seIndex], -1);
		}
	}

	public bool CanUsing() {
		// The base GetEntryPoints returns null, so this is false unless a subclass supplies
		// points.
		var entryPoints = this.GetEntryPoints();
		return entryPoints != null && entryPoints.Length > 0;
	}

	/// <summary>
	/// Collects each distinct part registered at the cells MapController reports around the
	/// character. It shuffles them so no part is always tried first, and returns the first Param
	/// that IsUsableDecoparts accepts.
	/// </summary>
	public static Param GetUsableDecoparts(Character chara) {
		Vector3 charaLocalPos = chara.transform.localPosition;
		var coords = MapController.sInstance.GetAdjustCoord(charaLocalPos);
		if ( coords.Length == 0 ) return null;

		var registerParts = new List<DecopartsManager>();
		foreach ( var c in coords ) {
			if (!c.HasValue) continue;
			LinkedList<EntryGrid> eachGrids;
			if ( !decopartsMap.TryGetValue(c.Value, out eachGrids) ) continue;

			foreach ( var g in eachGrids ) {
				// A part registers several border cells, so the same manager can appear under more
				// than one coordinate.
				if ( registerParts.IndexOf(g.manager) != -1 ) continue;
				registerParts.Add(g.manager);
			}
		}
		if ( registerParts.Count == 0 ) return null;

		registerParts.Shuffle();

		foreach ( var manager in registerParts ) {
			var param = IsUsableDecoparts(chara, manager);
			if ( param != null ) return param;
		}
		return null;
	}
	/// <summary>
	/// Scans the whole map rather than the character's surroundings and matches by item type. A
	/// part is checked once per registered cell, and the first accepted Param wins.
	/// </summary>
	public static Param GetWaitLineDecoparts(Character chara, ItemList item, bool isWearing) {
		foreach (var past in decopartsMap) {
			foreach (var grid in past.Value) {
				if(grid==null) continue;
				if ( grid.manager == null ) continue;
				if ( grid.manager.objManager.m_Item == item ) {
					var paramWaitLine = IsWaitLineDecoparts(chara, grid.manager, isWearing);
					if ( paramWaitLine != null ) 
						return paramWaitLine;
				}
			}
		}
		return null;
	}
	public static Param IsWaitLineDecoparts(Character chara, DecopartsManager parts, bool isWearing = true) {
		if(parts == null || chara == null) return null;
		// Refuses a blacklisted part only when the wearing check is requested and the character's
		// accessory can be unset.
		if ( isWearing && !parts.IsWearingEnable() && chara.m_AccessoryManager.CanUnset() ) return null;
		if(!parts.IsReady()) return null;
		return parts.IsWaitLine(chara);
	}
	public static Param GetUsableDecoparts(Character chara, ItemList item, bool isWearing) {
		foreach(var past in decopartsMap) {
			foreach(var grid in past.Value) {
				if(grid==null) continue;
				if(grid.manager==null) continue;
				if(grid.manager.objManager.m_Item==item) {
					var paramUsable = IsUsableDecoparts(chara, grid.manager, isWearing);
					if(paramUsable!=null)
						return paramUsable;
				}
			}
		}
		return (null);
	}
	public static Param IsUsableDecoparts(Character chara, DecopartsManager parts, bool isWearing = true) {
		if (parts == null || chara == null) return null;
		if (parts.customerUseFlag) {
			// customerUseFlag OFFは、ボスも使える
			var customer = chara.GetComponent<Customer>();
			if (customer == null) return null;
		}
		if ( isWearing && !parts.IsWearingEnable() && chara.m_AccessoryManager.CanUnset() ) return null;
		if (!parts.IsReady()) return null;
		return parts.IsUsable(chara);
	}

	/// <summary>
	/// Subclasses return this from IsUsable or IsWaitLine so the Param carries this manager.
	/// </summary>
	protected Param CreateParam(CharacterState state, object param) {
		return new Param(this, param, state);
	}

	/// <summary>
	/// Keeps only the border cells of the edgeLength-by-edgeLength square, with x stored negated.
	/// For edgeLength 3, eight offsets result: x in 0, -1, -2 and y in 0 to 2, all except (-1,1). A
	/// value of 1 yields just (0,0), and 0 yields none.
	/// </summary>
	protected virtual void SetEntryGrid() {
		if(entryGrids==null) entryGrids = new List<EntryGrid>();
		for ( int i = 0; i < edgeLength * edgeLength; ++i ) {
			int x = i % edgeLength;
			int y = i / edgeLength;
			if(x == 0 || x == edgeLength - 1 || y == 0 || y == edgeLength - 1) {
				var grid = new EntryGrid();
				grid.offset = new Vector2Int(-x, y);
				entryGrids.Add(grid);
			}
		}
	}
	public virtual bool AcceptableFromQueue() { return false; }
	protected virtual void Awake() {
		// Requires an ObjectManager on the same GameObject. edgeLength must be read before
		// SetEntryGrid uses it.
		objManager = GetComponent<ObjectManager>();
		edgeLength = objManager.EdgeLength();
		SetEntryGrid();
		for(int i = 0; i < entryGrids.Count; ++i) {
			var g = entryGrids[i];
			g.manager = this;
			// index is the cell's position in entryGrids.
			g.index = i;
			g.node = new LinkedListNode<EntryGrid>(g);
		}
		autoAttractInterval = UnityEngine.Random.Range(minAutoAttractInterval, maxAutoAttractInterval);
	}
	protected virtual void Update() {
		// 廃棄中は処理しない
		if(!objManager.IsFixed()) {
			_UnregisterMap();
			return;
		}

		Vector2Int currentCoord = objManager.m_Coord;
		// Re-registers on the first fixed frame and after every coordinate change.
		if(currentCoord != beforeCoord || !register) {
			// 引き継ぎ処理はめんどいのでいったん消してから追加
			_UnregisterMap();
			_RegisterMap();
			beforeCoord = currentCoord;
		}

		// 一応、登録されているかどうか
		if ( register ) {
			bool isTurn = objManager.TurnFlag;

			if (beforeTurnFlag != null) {
				if ( isTurn != beforeTurnFlag || beforeTurnFlag == null ) {
					OnChangeTurn();
				}
			}
			beforeTurnFlag = isTurn;
		}

		if ( this.enableAutoAttact ) {
			float dt = Time.deltaTime;
			autoAttractInterval -= dt;
			if ( autoAttractInterval < 0 ) {
				// The integer Random.Range excludes its upper bound, hence the +1.
				var attractCount = UnityEngine.Random.Range(minAutoAttracts, maxAutoAttracts+1);
				CatController.GotoFreeCatToDecoparts(objManager, false, attractCount);
				autoAttractInterval = UnityEngine.Random.Range(minAutoAttractInterval, maxAutoAttractInterval);
			}
		} 

		//待機時間処理
		if (this.m_WaitTapTimeSec  > 0.0f) {
			float dt = Time.deltaTime;
			this.m_WaitTapTimeSec -= dt;
		}

	}

	private void _RegisterMap() {
		// The guard keeps nodes from being added twice. LinkedList.AddLast throws if a node
		// already belongs to a list.
		if ( register ) return;
		register = true;
		var p = objManager.m_Coord;

		foreach (var grid in entryGrids ) {
			var targetCoord = p + grid.offset;
			// Cells off the map are skipped, so their nodes stay in no list.
			if ( !MapController.sInstance.Inside(targetCoord) ) continue;
			_AddLast(targetCoord, grid);
		}

		// Subclasses learn of a new position only after all cells are in the map.
		OnChangePosition();
	}

	private void _AddLast(Vector2Int p, EntryGrid grid) {
		LinkedList<EntryGrid> cycle;
		if (!decopartsMap.TryGetValue(p, out cycle)) {
			cycle = new LinkedList<EntryGrid>();
			decopartsMap[p] = cycle;
		}
		cycle.AddLast(grid.node);
	}

	public Vector3 GetCenter() {
		// Lowers z by the edge length relative to ObjectManager's center.
		return (objManager.GetCenter() + new Vector3(0, 0, -objManager.EdgeLength()));
	}

	private void _UnregisterMap() {
		if (!register) return;
		register = false;
		foreach ( var grid in entryGrids ) {
			// List is null for nodes that were skipped as off-map. Emptied lists stay in the map.
			var cycle = grid.node.List;
			if ( cycle != null ) {
				cycle.Remove(grid.node);
			}
		}
	}


	public static void ResetStaticValues() {
		// The map is static, so it must be cleared explicitly or it keeps parts from the previous
		// run.
		DecopartsManager.decopartsMap.Clear(); // リスタート時はリセット
	}

	protected Vector3 NormalizePositionOnMap(Vector3 p) {
		// DepthCameraのレンダリングレンジ内部ならどこでもいい。0.04ほどの余裕を持つため-0.01。(#11603)
		// DepthCameraのnearは0.05f, farは0.1かつ, ZクリアのYで丸め誤差が生じる可能性があるため。(#11663)
		p.z = p.y - GetComponent<ObjectManager>().EdgeLength() + -0.01f;
		return p;
	}
	protected List<Vector3> NormalizePositionOnMap(List<Vector3> ps) {
		var result = new List<Vector3>();
		foreach (var p in ps) {
			// DepthCameraのレンダリングレンジ内部ならどこでもいい。0.04ほどの余裕を持つため-0.01。(#11603)
			// DepthCameraのnearは0.05f, farは0.1かつ, ZクリアのYで丸め誤差が生じる可能性があるため。(#11663)
			result.Add(new Vector3(p.x, p.y, p.y - GetComponent<ObjectManager>().EdgeLength() + -0.01f));
		}
		return result;
	}

	/// <summary>
	/// 次に行く予定の顧客のカウント数
	/// 10人+、100人+以上はOverなどの文字にして対応すればよい
	/// </summary>
	private int gotoCount = 0;
	public void AquireGotoDecoparts() { gotoCount++; }
	public void ReleaseGotoDecoparts() { gotoCount--; }
	public int GetGotoDecopartsChara() { return gotoCount; }

	[SerializeField]
	protected SoundManager.SE bgm;
	[SerializeField]
	private bool bgmLoop = false;
	private bool playingBgm;
	/// <summary>
	/// Static, so while one part's BGM plays no other part starts its own.
	/// </summary>
	private static bool isPlayingBGMGlobal = false;

	//! 無効化されたときに問答無用で消す場合はここに呼び出しを行う。行わないならOnDisableを消してもよい。
	private void OnDisable() {
		this.StopBGM();
	}

	protected void PlayBGM() {
		SoundManager sm = EL_Singleton<SoundManager>.GetInstance();
		// Starts only if this sound isn't already playing, no other part holds the global flag,
		// and the player has BGM enabled. It then fades out the main game BGM when one of the two
		// named clips is current.
		if ( !sm.IsPlayingSE(this.bgm) && !isPlayingBGMGlobal && PrefsAccessor.GetUseBGM() ) {
			if ( this.bgmLoop ) {
				sm.PlayLoop(this.bgm, -1);
			} else {
				sm.Play(this.bgm, -1);
			}
			this.playingBgm = true;
			isPlayingBGMGlobal = true;

			// BGM無効処理
			GameObject currentBGM = sm.getCurrentBGM();
			if ((currentBGM != null) && (currentBGM.GetComponent<AudioSource>().clip != null)) {
				if (currentBGM.GetComponent<AudioSource>().clip.name == "BGM_Game" || currentBGM.GetComponent<AudioSource>().clip.name == "BGM_Game_Island2_2")
				{
					sm.FadeoutBGM(0.1f, null);
				}
			}
		}
	}

	protected void StopBGM() {
		// Only the instance that started the BGM clears the global flag. The main BGM fades back
		// in only when no BGM object is current.
		if( !this.playingBgm ) return;
		this.playingBgm = false;
		isPlayingBGMGlobal = false;

		SoundManager sm = EL_Singleton<SoundManager>.GetInstance();
		GameObject currentBGM = sm.getCurrentBGM();

		// (#4989)このデコパーツのBMGが終了してもうひとつのデコパーツのBGMが再生されていないならフェードインする
		if ( currentBGM == null ) {
			sm.FadeinBGM(1.0f, SoundManager.GetMainBGM(), null);
		}

		if( sm.IsPlayingSE(this.bgm) ) {
			sm.StopSE(this.bgm);
		}
	}
}
