using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// にゃおエフェクト！
/// </summary>
public class MeowingEffect : MonoBehaviour {

	/// <summary>
	/// 「にゃお」を吹き出しに表示します！
	/// </summary>
	public exAtlas FriendAtlas;
	/// <summary>
	/// One exSprite is shared by every step object in m_Update, so color and scale steps all write
	/// to the same sprite.
	/// </summary>
	private exSprite m_Sprite;								//!< スプライト!!
	private float m_DeadTimer = 0.0f;							//!< 存在時間はタイマーで取得(´・ω・`)
	private Color m_InitColor = Color.white;				//!< スプライトの初期カラー
	private Vector3 m_Direction = Vector3.up;				//!< 方向はあまり使わないけど、用意しておく！
	private float m_DeadTime = 1.0f;						//!< 消えるまでの時間
	/// <summary>
	/// Every entry is updated each frame, so color, scale and movement effects add up; the list is
	/// replaced once when the pop-in finishes.
	/// </summary>
	private List<CUpdate>	m_Update = new List<CUpdate>();	//!< うぷでぃとぉ〜

	void Start(){
		// For any language other than Japanese the bubble swaps to the "fr_nyankoVoice_en" sprite;
		// if the atlas or sprite is missing it keeps its default image.
		if ((int)Property.LanguageIndex != (int)MessageData.LANGUAGE.JAPAN) {
			if(FriendAtlas != null){
				exSprite sprite = GetComponent<exSprite>();
				if(sprite != null){
					sprite.SetSprite(FriendAtlas,FriendAtlas.GetIndexByName("fr_nyankoVoice_en"),true);
				}
			}
		}

		// Lifetime is random in the range 2 to 4 seconds, so bubbles spawned together do not all
		// vanish at once.
		m_DeadTime = 2.0f + Random.value * 2.0f;
		m_DeadTimer = 0.0f;								//!< 初期化(´・ω・`)
		m_Sprite = GetComponent<exSprite>();			//!< スプライトコンポーネント取得(´・ω・`)
		// 足し算で呼び出される... 
		m_Update.Add( new CSpriteColorBase(m_Sprite , m_InitColor ) );
		// The pop-in lasts a tenth of the lifetime; with a lifetime of 3 seconds the height
		// reaches full size after 0.3 seconds.
		m_Update.Add( new CScaleFirst(m_Sprite , m_DeadTime ) );
		// 初期方向を決める
		InitDir();
	}
	/// <summary>
	/// 初期方向を決めるよ〜( ´Д`) 完全に上だとつまんないんで振ったっけ( ´Д`)
	/// </summary>
	private void InitDir(){
		// The tilt is random in the range -15.1 to 15.1 degrees around Z, so bubbles fan out
		// instead of all rising straight up.
		float angle = Random.Range( -15.1f , 15.1f );
		// 方向を求める(´・ω・`)
		m_Direction = Quaternion.Euler( 0.0f,0.0f,angle ) * m_Direction;
		m_Direction.Normalize();
		// そこまでとばすの面倒なんでここで向き変えちゃうよ(´＿ゝ｀)
		transform.localRotation = Quaternion.FromToRotation( Vector3.up , m_Direction );
	}

	void Update () {
		// Once the timer runs past the lifetime the object is destroyed, and no step runs on that
		// frame.
		if( CheckDestroy() )	return;
		// ステート切り替えを待つ⊂二二二（＾ω＾）二⊃
		foreach( CUpdate update in m_Update )	update.Update();
		// 状態切り替えを確認するとゆぅ(´・ω・`)
		ChangeNextState();
	}

	/// <summary>
	/// Destroy(´・ω・`)
	/// </summary>
	private bool CheckDestroy(){
		// The timer is checked before it is advanced, so destruction comes one frame after the
		// lifetime is passed.
		if( m_DeadTimer > m_DeadTime ){
			Destroy( gameObject );
			return true;
		}
		m_DeadTimer += Time.deltaTime;
		return false;
	}

	/// <summary>
	/// Changes the next state.
	/// </summary>
	private void ChangeNextState(){
		// The states switch as soon as any step reports a change; only CScaleFirst ever reports
		// one.
		if(!IsChange())	return;
		ChangeMovingState();
	}

	/// <summary>
	/// Checks if change.
	/// </summary>
	/// <returns><c>true</c> if this instance is change; otherwise, <c>false</c>.</returns>
	private bool IsChange(){
		// 足し合わせるので!
		foreach( CUpdate update in m_Update ){
			if(update.IsChange())	return true;
		}
		return false;
	}

	/// <summary>
	/// Changes the moving state
	/// </summary>
	private void ChangeMovingState(){
		// リストクリアして新しいのいれちゃう(´・ω・`)
		m_Update.Clear();
		// These are built after CScaleFirst has set the scale to its full size, and CScaleSecond
		// reads that size as its starting point.
		m_Update.Add( new CSpriteColor(m_Sprite , m_DeadTime ) );
		m_Update.Add( new CScaleSecond(m_Sprite , m_DeadTime ) );
		// m_Direction was already normalized, so the speed alone sets how far the bubble moves
		// each second.
		m_Update.Add( new CMoving( m_Direction , this.transform ) );
	}

	/// <summary>
	/// Disabling the object also destroys it, so a bubble cannot be hidden and shown again later.
	/// </summary>
	void  OnDisable () {
		Destroy( gameObject );
	}
	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="c">C.</param>
	public void SetData( Color c ){
		// This must be called before Start, because Start applies m_InitColor to the sprite.
		m_InitColor = c;
	}
	/// <summary>
	/// C update.
	/// </summary>
	internal class CUpdate{
		public CUpdate(){}
		/// <summary>
		/// Determines whether this instance is change.
		/// </summary>
		/// <returns><c>true</c> if this instance is change; otherwise, <c>false</c>.</returns>
		public virtual bool IsChange(){	return false;}
		/// <summary>
		/// Update this instance.
		/// </summary>
		public virtual void Update(){}
	}
	/// <summary>
	/// C sprite color base.
	/// </summary>
	internal class CSpriteColorBase : CUpdate{
		/// <summary>
		/// The m_ sprite.
		/// </summary>
		protected exSprite m_Sprite;
		/// <summary>
		/// Initializes a new instance of the <see cref="MeowingEffect+CSpriteColorBase"/> class.
		/// </summary>
		/// <param name="sp">Sp.</param>
		/// <param name="initColor">Init color.</param>
		internal CSpriteColorBase( exSprite sp , Color initColor ){
			m_Sprite = sp;
			// Commit pushes the new color to the ex2D mesh; without it the change is not drawn.
			m_Sprite.color = initColor;
			m_Sprite.Commit();
		}
	}
	/// <summary>
	/// C sprite color.
	/// </summary>
	internal class CSpriteColor : CUpdate{
		/// <summary>
		/// The m_ sprite.
		/// </summary>
		protected exSprite m_Sprite;
		/// <summary>
		/// The m_ delta.
		/// </summary>
		public float m_Delta = -1.0f;

		/// <summary>
		/// Initializes a new instance of the <see cref="MeowingEffect+CSpriteColor"/> class.
		/// </summary>
		/// <param name="sp">Sp.</param>
		/// <param name="deadTime">Dead time.</param>
		internal CSpriteColor( exSprite sp , float deadTime ){
			m_Sprite = sp;
			// Alpha falls to zero over 80% of the lifetime. From alpha 1 with a 3 second lifetime,
			// that is about -0.417 per second.
			m_Delta = ( -m_Sprite.color.a ) / ( deadTime * 0.8f );
		}
		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update(){
			Color col = m_Sprite.color;
			// Nothing clamps the value, so alpha keeps falling below zero until the object is
			// destroyed.
			col.a += m_Delta * Time.deltaTime;
			m_Sprite.color = col;
			m_Sprite.Commit();
		}
	}
	/// <summary>
	/// C scale base.
	/// </summary>
	internal class CScaleBase : CUpdate{
		/// <summary>
		/// The m_ init scale.
		/// </summary>
		internal float m_InitScale = 0.0f;
		/// <summary>
		/// The m_ delta scale.
		/// </summary>
		protected float m_DeltaScale = 0.0f;
		/// <summary>
		/// The m_ sprite.
		/// </summary>
		protected exSprite m_Sprite;

		/// <summary>
		/// Initializes a new instance of the <see cref="MeowingEffect+CScaleBase"/> class.
		/// </summary>
		/// <param name="sp">Sp.</param>
		internal CScaleBase( exSprite sp ){ m_Sprite = sp; }
	}
	/// <summary>
	/// C scale first.
	/// </summary>
	internal class CScaleFirst : CScaleBase{
		/// <summary>
		/// Initializes a new instance of the <see cref="MeowingEffect+CScaleFirst"/> class.
		/// </summary>
		/// <param name="sp">Sp.</param>
		/// <param name="deadTime">Dead time.</param>
		internal CScaleFirst( exSprite sp , float deadTime ) : base(sp){
			// Full size is random in the range 0.9 to 1.4, and the height starts at zero so the
			// bubble unfolds upward.
			m_InitScale = 0.9f + Random.value * 0.5f;
			m_Sprite.scale = new Vector2( m_InitScale, 0.0f );
			m_DeltaScale = m_InitScale / ( deadTime * 0.1f );
		}
		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update(){
			Vector2 scale = m_Sprite.scale;
			scale.y += m_DeltaScale * Time.deltaTime;
			// The height is clamped to full size here, so any overshoot on the last frame never
			// shows.
			if(scale.y >= m_InitScale)	{
				m_Sprite.scale = new Vector2( m_InitScale , m_InitScale );
				m_Sprite.Commit();
				return;
			}
			m_Sprite.scale = scale;
			m_Sprite.Commit();
		}
		/// <summary>
		/// Determines whether this instance is change.
		/// </summary>
		/// <returns><c>true</c> if this instance is change; otherwise, <c>false</c>.</returns>
		public override bool IsChange(){
			Vector2 scale = m_Sprite.scale;
			// This predicts next frame's height from the current scale and does not change the
			// sprite.
			scale.y += m_DeltaScale * Time.deltaTime;
			return scale.y >= m_InitScale;
		}
	}
	/// <summary>
	/// C scale second.
	/// </summary>
	internal class CScaleSecond : CScaleBase{
		/// <summary>
		/// The m_ goal scale.
		/// </summary>
		private float m_GoalScale = 0.0f;
		/// <summary>
		/// Initializes a new instance of the <see cref="MeowingEffect+CScaleSecond"/> class.
		/// </summary>
		/// <param name="sp">Sp.</param>
		/// <param name="deadTime">Dead time.</param>
		internal CScaleSecond( exSprite sp , float deadTime ) : base(sp){
			m_InitScale = m_Sprite.scale.x;
			m_GoalScale = m_Sprite.scale.x * 2.0f;
			// The scale doubles over 80% of the lifetime. From 1.2 with a 3 second lifetime, that
			// is 0.5 per second.
			m_DeltaScale = ( m_GoalScale - m_InitScale ) / ( deadTime * 0.8f );
		}
		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update(){
			Vector2 scale = m_Sprite.scale;
			scale.x += m_DeltaScale * Time.deltaTime;
			scale.y += m_DeltaScale * Time.deltaTime;
			m_Sprite.scale = scale;
			m_Sprite.Commit();
		}
	}
	/// <summary>
	/// C moving.
	/// </summary>
	internal class CMoving : CUpdate{
		/// <summary>
		/// The m_ direction.
		/// </summary>
		private Vector3 m_Direction;
		/// <summary>
		/// The m_ delta position.
		/// </summary>
		private Vector3 m_DeltaPos = new Vector3();
		/// <summary>
		/// The m_ move object.
		/// </summary>
		private Transform m_MoveObj;

		/// <summary>
		/// The m_ speed.
		/// </summary>
		private float m_Speed = 300.0f;

		/// <summary>
		/// Initializes a new instance of the <see cref="MeowingEffect+CMoving"/> class.
		/// </summary>
		/// <param name="dir">Dir.</param>
		/// <param name="movingObj">Moving object.</param>
		internal CMoving( Vector3 dir , Transform movingObj ){
			m_MoveObj = movingObj;
			m_Direction = dir;
			// Speed is 300 plus a random value in the range -30 to 10, which gives 270 to 310
			// local units per second.
			m_DeltaPos = m_Direction * ( m_Speed + Random.Range( -30.0f , 10.0f) );
		}
		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update(){
			Vector3 pos = m_MoveObj.localPosition;
			pos += m_DeltaPos * Time.deltaTime;
			m_MoveObj.localPosition = pos;
		}
	}
}
