/*
 * Runs a tutorial scene in which a hand drags a decoration part across a grid and can make it
 * shake in place. Awake records where the part starts, and ResetAnimation puts it back there and
 * shows the helper arrows and buttons without animating them. While DragStart is active and until
 * DragStop is called, Update moves the part by the hand's offset, snapped to a diagonal lattice.
 * Update also tints the part red whenever its x and y match the rock's. ActiveLift and
 * DeactiveLift start and stop a squash-and-rattle loop that Update drives every frame.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 目玉の装飾要素を張る
/// </summary>
public class TutorialAnime_AddDecoParts
:
	TutorialAnimeBase
{
	// POP_FIELD_CAUTIONの演出が呼ばれたときにPrehabとして生成して表示させるオブジェクト
	[SerializeField]
	private GameObject cautionTextPrefab = null;
	
	// 購入エフェクトプレハブ
	[SerializeField]
	private GameObject purchaseParticlePrefab = null;

	// 台紙ボタン
	[SerializeField]
	private Transform assistButtons	= null;

	// 矢印
	[SerializeField]
	private Transform	assistArrows	= null;

	// 装飾物
	[SerializeField]
	private Transform		decoparts		= null;

	// 装飾物スプライト
	[SerializeField]
	private exSprite		decopartsSprite	= null;

	// 手
	[SerializeField]
	private Transform	hand			= null;

	// 岩
	[SerializeField]
	private Transform	rock			= null;

	// ドラッグ中か？
	private bool		dragging		= false;

	// ドラッグの開始位置
	private	Vector3		handStartPosition		= Vector3.zero;
	// 装飾物の開始位置
	private	Vector3		decopartsStartLocalPosition	= Vector3.zero;
	// 装飾物の開始時位置
	private	Vector3		decopartsLocalPosition	= Vector3.zero;



	public void CreateFieldCaution() {
		GameObject obj = GameObject.Instantiate(cautionTextPrefab) as GameObject;
		
		obj.layer = LayerMask.NameToLayer("Nyanko UI");
		
		obj.transform.parent		= assistButtons;
		// The local offset is applied after parenting, so it is relative to assistButtons.
		obj.transform.localPosition	= new Vector3(0f,0f,-1f);
		obj.transform.localScale	= new Vector3(45.0f,45.0f,1f);
		
		// The transform's world position is read only after the parent, offset and scale are set,
		// so the text gets its final on-screen position.
		obj.GetComponent<FieldText>().SetParam(
			GameString.GetString("FIELDCAUTION4"),
			Color.black,
			-1,
			obj.transform.position
		);
	}
	
	public void CreatePurchaseParticle() {
	}
	
	protected override void Awake()
	{
		base.Awake();

		// Captured once, so every reset returns the part to this spot, whatever drags or lifts
		// have happened since.
		decopartsStartLocalPosition		= decoparts.localPosition;
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		decoparts.localPosition = decopartsStartLocalPosition;

		// Restarting the lift timer makes the next ActiveLift begin unsquashed and at the start of
		// the rattle cycle.
		m_LiftingDeltaTime = 0f;

		ActiveAssistUINoPlayAnime();
	}



	public void DragStart()
	{
		Tap();

		// Both starting points are snapshotted so Update can apply the hand's movement as an
		// offset from the drag start.
		handStartPosition		= hand.localPosition;
		decopartsLocalPosition	= decoparts.localPosition;
		dragging				= true;
	}

	/// <summary>
	/// Rewinds the "OpenPopUp" clip of both arrows and buttons to time 0 and samples it, then
	/// toggles both objects, and plays the clip only when activating with playAnime set. Each of
	/// the two transforms needs an Animation holding that clip, because a missing clip leaves s
	/// null.
	/// </summary>
	private void _SetActiveAssistUI(bool active,bool playAnime=true) {
		// 最終フレームを強制指定して横向き化する
		Animation[] Anims = new Animation[]{assistArrows.GetComponent<Animation>(),assistButtons.GetComponent<Animation>()};

		string ClipName = "OpenPopUp";
		foreach(Animation A in Anims) {
			AnimationState s = A[ClipName];
			s.time = 0.0f;
			s.enabled = true;

			// Sample applies the rewound pose immediately, so an activation starts from the clip's
			// first frame.
			A.Sample();
		}

		assistArrows.gameObject.SetActive(active);
		assistButtons.gameObject.SetActive(active);

		// Deactivation still rewinds both clips but never plays them.
		if(active) {
			if(playAnime) {
				foreach(Animation A in Anims) {
					A.Play();
				}
			}
		}
	}
	public void ActiveAssistUINoPlayAnime() {
		_SetActiveAssistUI(true,false);
	}
	public void ActiveAssistUI()
	{
		_SetActiveAssistUI(true,true);
	}
	public void DeactiveAssistUI()
	{
		_SetActiveAssistUI(false,true);
	}

	public void TapAndSE()
	{
		Tap();

		EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.CommonTap, -1 );
	}

	void Update()
	{
		if(dragging)
		{
			// Example: a hand offset of (10,5) gives a snapped x step of 0 and a y step of 5, so x
			// becomes 2·(5−0)=10 and y becomes 0+5=5, which is (10,5). An offset of (20,0) gives
			// steps of −5 and 5, so the result is (20,0). Only offsets on this lattice survive
			// unchanged, and the z offset passes through untouched.
			Vector3	moveDistance		= hand.localPosition-handStartPosition;

		  	Vector2	TimesVectorX		= new Vector2(-0.8f,1.6f);
		  	Vector2	TimesVectorY		= new Vector2( 0.8f,1.6f);

			float	FieldUnitsPerPixels	= 0.3125f;

			// Vector2.Dot drops z. FloorToInt(v+0.5) rounds to the nearest step, with halves
			// rounding up.
			int	moveDistancePXX	= Mathf.FloorToInt(Vector2.Dot(moveDistance,TimesVectorX)*FieldUnitsPerPixels+0.5f);
			int	moveDistancePXY	= Mathf.FloorToInt(Vector2.Dot(moveDistance,TimesVectorY)*FieldUnitsPerPixels+0.5f);

			moveDistance.x	= -moveDistancePXX-moveDistancePXX+moveDistancePXY+moveDistancePXY;
			moveDistance.y	=  moveDistancePXX+moveDistancePXY;

			decoparts.localPosition		= decopartsLocalPosition+moveDistance;
		}

		Vector3		DecopartsPosition	= decoparts.transform.localPosition;
		Vector3		rockPosition		= rock.localPosition;
		// z is zeroed on both copies so the overlap test compares x and y only. Unity's Vector3 ==
		// also tolerates tiny float differences.
		DecopartsPosition.z = rockPosition.z	= 0;

		if(DecopartsPosition == rockPosition)
		{
			decopartsSprite.color = Color.red;
		}
		else
		{
			decopartsSprite.color = Color.white;
		}

		// The lift loop runs every frame whether or not a drag is in progress.
		if( liftAnime ) 
		{
			LiftAnimation();
		}
	}

	public void DragStop()
	{
		UnTap();

		dragging	= false;
	}

	#region 浮遊アニメーション
	// デフォルト位置
	private Vector3 		m_DefaultPosition 		= Vector3.zero;
	// アニメ中か？
	private bool 			liftAnime 				= false;
	// アニメ用Deltatime
	private float 			m_LiftingDeltaTime 		= 0;

	/// <summary>
	/// The position at activation becomes the rattle centre that DeactiveLift restores. If
	/// DeactiveLift is called without a prior ActiveLift, the part jumps to Vector3.zero.
	/// </summary>
	public void	ActiveLift() 
	{
		m_DefaultPosition = decoparts.localPosition;
		
		liftAnime = true;
	}
	public void	DeactiveLift()
	{
		decoparts.localPosition = m_DefaultPosition;

		decoparts.localScale = Vector3.one;
		
		liftAnime = false;	// フラグOFF
	}
	
	public void LiftAnimation()
	{
		// The timer advances a fixed 0.01 per frame, not by elapsed time, so the pace follows the
		// frame rate. The squash Lerp reaches full (0.9,0.8,1) after 50 frames. t·50 grows 0.5 per
		// frame, so the rattle holds each side for about two frames (+0.05, −0.05, −0.05, +0.05,
		// …).
		m_LiftingDeltaTime += 0.01f;
		
		// 縦に圧縮
		decoparts.localScale = Vector3.Lerp( Vector3.one, new Vector3(0.9f, 0.8f, 1), m_LiftingDeltaTime * 2);
		
		// 左右にガタガタ
		float rattleOffset 		= ((m_LiftingDeltaTime * 50) % 2) < 1 ? 0.05f : -0.05f;
		
		decoparts.localPosition = new Vector3( m_DefaultPosition.x + rattleOffset, m_DefaultPosition.y, m_DefaultPosition.z );
	}
	#endregion
}
