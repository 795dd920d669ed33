/*
 * Lets characters sit on a paint-tube sofa and plays the cap, paint and particle effects that go
 * with it. IsUsable matches a character to a free entry point within reach, sets that entry's bit
 * in used and returns a RoutineParam wrapped by CreateParam; the busy queries read the same
 * bitmask. PlayOpenCapAnimation swaps the closed cap for the open one and starts both animations,
 * and PlayPaintsParticle spawns a spray. Finish releases the bit and resets the cap, the paint and
 * the particle offset to the values captured in Awake, so Awake must run before any of these
 * methods.
 */
using UnityEngine;
using System.Collections;

public class PaintsSofa : DecopartsManager {
	/// <summary>
	/// Per-use data handed to the character routine; useFlag is the single bit that must be passed
	/// back to Finish to free the entry.
	/// </summary>
	public class RoutineParam {
		public Vector3     entryPoint;
		public Vector3     actionPoint;
		public ActionType  actionType;
		public float       actionTime;
		public float       situpTime;
		public float       actionStartTiming;
		public int         useFlag;
		public float       minSitTime;
		public float       maxSitTime;
	}

	public  enum  ActionType {
		Sit,
	}

	/// <summary>
	/// Hides the base field with new, so the busy checks here read this serialized value; when
	/// false the whole sofa counts as busy once any entry is taken.
	/// </summary>
	[SerializeField]
	private new bool simultaneousUse = false;

	[SerializeField]
	public  Vector3[]   entryPoints;

	[SerializeField]
	public  Vector3[]   sitPoints;

	[SerializeField]
	private float[]     sitTimes;

	[SerializeField]
	private float[]     sitStartTimings;

	[SerializeField]
	private float	minSitTime = 5.0f;

	[SerializeField]
	private float	maxSitTime = 10.0f;

	[SerializeField]
	private GameObject closeCapParent;

	[SerializeField]
	private GameObject openCapParent;

	[SerializeField]
	private GameObject paintsSofaCap;

	[SerializeField]
	private GameObject paintsSofaPaint;

	[SerializeField]
	private GameObject paintsParticle;

	[SerializeField]
	private Vector3 particlePosition;

	[SerializeField]
	private CharacterState  changeState = CharacterState.Decoparts_PaintsSofa;

	/// <summary>
	/// Bitmask of occupied entry points: bit i is set while entryPoints[i] is in use.
	/// </summary>
	private int     used;

	private Vector3	m_PaintsSofaCapDefaultPosition;
	private	Vector3	m_PaintsSofaPaintDefaultPosition;
	private Vector3	m_ParticleOffsetPosition;

	private string	PAINTS_CAP_ANIMATION = "PaintsSofa_Cap";
	private string	PAINTS_PAINT_ANIMATION = "PaintsSofa_Paints";

	private	Animation m_PaintsSofaCapAnimation;
	private Animation m_PaintsSofaPaintAnimation;

	/// <summary>
	/// Clip names of the paint Animation in enumeration order, filled in Awake; index 0 is played
	/// normally and index 1 when turned.
	/// </summary>
	private	ArrayList	m_PaintAnimationNameList = new ArrayList();

	// コンストラクタ設定したデコパーツの入口を返す
	public override Vector3[]	GetEntryPoints() { return RevisionTurn(entryPoints); }

	/**
	 * 使用中かどうかを返す
	 */
	public override bool IsBusy() {
		return (used != 0);
	}
	/**
	 * すでに全ての入口が使用中かどうかを返す
	 */
	public override bool IsAllBusy() {
		if (simultaneousUse == false) {
			return (used != 0);
		}
		// All entries are busy when every low bit is set, e.g. 3 entry points give (1 << 3) - 1 =
		// 7, binary 111.
		return (used == ((1 << entryPoints.Length) - 1));
	}

	public override bool IsPlayingAnimation() {
		// With simultaneous use the sofa counts as playing only when every entry is occupied;
		// otherwise a single occupant is enough.
		return simultaneousUse ? IsAllBusy() : IsBusy();
	}

	/**
	 * 入口が使用中かどうかを返す
	 *  entryPointIndex インデックス
	 */
	public override bool IsBusyByEntryPoint(int entryPointIndex) {
		if (simultaneousUse == true) {
			return (((1 << entryPointIndex) & used) != 0);
		}
		return (used != 0);
	}

	protected override void	Awake() {
		base.Awake();
		used = 0;
		m_PaintsSofaCapDefaultPosition   = paintsSofaCap.transform.localPosition;
		m_PaintsSofaPaintDefaultPosition = paintsSofaPaint.transform.localPosition;
		// Finish restores these captured values; particlePosition itself is later negated in place
		// by PlayPaintsParticle.
		m_ParticleOffsetPosition         = particlePosition;

		m_PaintsSofaCapAnimation   = paintsSofaCap.GetComponent<Animation> ();
		m_PaintsSofaPaintAnimation = paintsSofaPaint.GetComponent<Animation> ();

		foreach( AnimationState state in m_PaintsSofaPaintAnimation )
		{
			m_PaintAnimationNameList.Add(state.name);
		}
	}

	public void Finish(int useFlag) {
		// Clears only the caller's bit, so other occupants keep their entries.
		used &= ~useFlag;

		// キャップアニメーションを初期化するぜ
		if( m_PaintsSofaCapAnimation.isPlaying ){
			m_PaintsSofaCapAnimation.Stop ();
		}
		paintsSofaCap.transform.localPosition = m_PaintsSofaCapDefaultPosition;

		// ぺいんとあにめーしょんを初期化するぜ
		if( m_PaintsSofaPaintAnimation.isPlaying ){
			m_PaintsSofaPaintAnimation.Stop ();
		}
		paintsSofaPaint.transform.localPosition = m_PaintsSofaPaintDefaultPosition;

		// 蓋を閉めるぜ～
		openCapParent.SetActive ( false );
		closeCapParent.SetActive( true );
		// Restores the offset captured in Awake, undoing any x flip made by PlayPaintsParticle.
		particlePosition = m_ParticleOffsetPosition;
	}

	// ソファの開との当たり判定 あたり判定と必要な情報を返す
	protected override DecopartsManager.Param  IsUsable(Character chara) {
		if ( (simultaneousUse == false) && (used != 0)) {
			return null;
		}

		// Character offset from this part, in the same space as the entry points it is compared
		// with.
		Vector3  charaLocalPos = chara.transform.localPosition - transform.localPosition;

		for (int entryPointIndex = 0; entryPointIndex < entryPoints.Length ; entryPointIndex ++ ) {
			Vector3  entryPoint;
			entryPoint = RevisionTurn(entryPoints[entryPointIndex]);
			int useEntryPointFlag = (1 << entryPointIndex);
			
			if ((useEntryPointFlag & used) != 0) {
				// 既に使われているので次の入口チェック
				continue;
			}
			
			// Comparing squared distances avoids a square root; an entry is reachable when it is
			// within the limit.
			if ((entryPoint - charaLocalPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				// 範囲外なので次のチェック
				continue;
			}
			// The bit is claimed before the params are built, so a later call skips this entry;
			// the first free entry in range wins.
			used |= useEntryPointFlag;
			
			PaintsSofa.RoutineParam  routineParam = new PaintsSofa.RoutineParam();
			bool sit=true;

			// Sit 座り込み --------
			bool suitable = (entryPointIndex < sitPoints.Length) && (sitPoints[entryPointIndex] != Vector3.zero);
			if (suitable == true) {
				sit = suitable;
			}
			
			if (sit == true) {
				// 座り込みだぜ
				routineParam.actionStartTiming	= sitStartTimings[entryPointIndex];
				routineParam.actionTime			= sitTimes[entryPointIndex];
				routineParam.situpTime          = sitTimes[entryPointIndex];
				routineParam.actionPoint		= RevisionTurn(sitPoints[entryPointIndex]);
				routineParam.entryPoint			= entryPoint;
				routineParam.actionType			= ActionType.Sit;
			}

			// 共通
			routineParam.useFlag				= useEntryPointFlag;
			routineParam.minSitTime = minSitTime;
			routineParam.maxSitTime = maxSitTime;

			return CreateParam(changeState, routineParam);
		}
		return null;
	}

	public void _PlayCapAnimation(){
		if( m_PaintsSofaCapAnimation.isPlaying == false ){
			if(objManager.TurnFlag){
				// In the turned case the clip is looked up by appending a suffix to the base clip
				// name.
				m_PaintsSofaCapAnimation.Play(PAINTS_CAP_ANIMATION + "___turn");
			}else{
				m_PaintsSofaCapAnimation.Play(PAINTS_CAP_ANIMATION);
			}
		}
	}

	public void _PlayPaintAnimation(){
		if( m_PaintsSofaPaintAnimation.isPlaying == false ){
			if(objManager.TurnFlag){
				// The paint Animation needs at least two clips, since the turned case takes the
				// second collected name.
				m_PaintsSofaPaintAnimation.Play(m_PaintAnimationNameList[1] as string );
			}else{
				m_PaintsSofaPaintAnimation.Play(m_PaintAnimationNameList[0] as string );
			}
		}
	}

	public void PlayOpenCapAnimation(){
		// 蓋を開けるぜ～
		closeCapParent.SetActive( false );
		// The open and closed cap objects are swapped before the animations start; Finish swaps
		// them back.
		openCapParent.SetActive ( true );

		_PlayCapAnimation ();
		_PlayPaintAnimation ();
	}

	public void PlayPaintsParticle(){
		GameObject particle = Instantiate (paintsParticle) as GameObject;

		if(objManager.TurnFlag){
			particle.GetComponent<ParticleEmitter>().localVelocity = new Vector3( -1.0f, 0.5f, 0.0f );
			particle.GetComponent<ParticleEmitter>().rndVelocity   = new Vector3( -1.0f, 0.5f, 0.0f );
			// Mirrors the spawn offset to the other side, to match the velocities that now point
			// toward negative x.
			particlePosition.x = -particlePosition.x;
		}
		particle.SetParent (transform);
		particle.transform.localPosition = particlePosition;
		OneShot oneShot = particle.GetComponent<OneShot> ();
		if (oneShot != null) {
			oneShot.SetOneShot (0.5f);
		}
	}

}
