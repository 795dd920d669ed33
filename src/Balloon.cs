/*
 * A decoration part that seats characters at entry points tracked in the bit mask used, with one
 * bit per m_EntryPoints index. IsUsable claims the first free point near the character and passes
 * a RoutineParam to CreateParam with changeState. A character state can register with Assign, find
 * the other rider with GetPartner and free its point with Finish. LidSetDefault returns the
 * balloon model, the shadow and the sprite offset to their starting values.
 */
using UnityEngine;

public class Balloon : DecopartsManager {
	
	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 jumpPoint;
		public Vector3 ridePoint;
		public float charaOffset;
		public int characterIndex;
		public Animation balloonAnimation;
		public Transform balloonObjects;
	}

	[SerializeField] Vector3[] m_EntryPoints;
	[SerializeField] Vector3[] m_JumpPoints;
	[SerializeField] Vector3[] m_RidePoints;
	CharacterState_Decoparts_Balloon[] charas;

	int used;
	
	[SerializeField] private Animation m_BalloonAnimation;		// 風船が収まっているモデルデータ
	[SerializeField] private Transform m_BalloonObjects;		// BalloonAnimationの親データ
	[SerializeField] private exSprite m_Shadow;					// 自分の影

	[SerializeField] public float maxWaitTime = 10.0f;				// 待機最大時間
	[SerializeField] public float waitActionInterval = 0.5f;			// 待機アニメーション間隔
	
	[SerializeField] public float charaOffset = 2.0f;					// キャラクターがどれだけY方向に浮かぶか？
	[SerializeField] private CharacterState changeState = CharacterState.Decoparts_Balloon;		// 遷移先

	Vector3  	BalloonDefaultLocalPosition = new Vector3( 0.0f, 0.0f, 0.0f);
	Vector2 	ShadowDefaultScale 			= new Vector2( 0.03f, 0.03f );

	public override Vector3[] GetEntryPoints() { return RevisionTurn(m_EntryPoints); }
	public override bool IsBusy() { return used != 0; }
	/// <summary>
	/// Entry point i maps to bit 1 &lt;&lt; i, e.g. index 2 tests bit 4.
	/// </summary>
	public override bool IsBusyByEntryPoint(int entryPointIndex) { return ( ( 1 << entryPointIndex ) & used ) != 0; }
	public override bool IsPlayingAnimation() { return IsAllBusy(); }

	public void Finish(RoutineParam param)
	{
		int charaIndex = param.characterIndex;
		// Finish clears both the bit and the slot, while Release clears only the slot, so the
		// entry point stays claimed until Finish runs.
		used &= ~( 1 << charaIndex );
		charas[charaIndex] = null;
	}

	protected override void Awake()
	{
		base.Awake();
		charas = new CharacterState_Decoparts_Balloon[m_EntryPoints.Length];
		used = 0;
	}

	// 使用開始
	public void Assign( CharacterState_Decoparts_Balloon chara, RoutineParam param )
	{
		charas[param.characterIndex] = chara;
	}
	
	// 使用終了
	public void Release( CharacterState_Decoparts_Balloon chara, RoutineParam param )
	{
		Debug.Log("index:" + param.characterIndex);
		int charaIndex = param.characterIndex;
		if( chara == charas[charaIndex] )
		{
			charas[charaIndex] = null;
		}
	}

	public CharacterState_Decoparts_Balloon GetPartner( RoutineParam param )
	{
		int charaIndex = param.characterIndex;
		// Slots 0 and 1 are each other's partner.
		return charas[1 - charaIndex];
	}

	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// The character's offset is passed through RevisionTurn and compared with the stored
		// points unchanged; m_JumpPoints and m_RidePoints share the entry point's index and need
		// at least as many elements.
		Vector3 srcPos = RevisionTurn(chara.transform.localPosition - transform.localPosition);
		for ( int i = 0 ; i < m_EntryPoints.Length ; i++ ) {
			int bit = 1 << i;
			
			// 使用中なら飛ばす
			if ((bit & used) != 0) continue;
			
			// 一定範囲内かチェック
			if ((m_EntryPoints[i] - srcPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) continue;
			
			// 使用中とマーク
			used |= bit;
			RoutineParam ret = new RoutineParam();
			ret.entryPoint = TransformPoint(m_EntryPoints[i]);
			ret.jumpPoint = TransformPoint(m_JumpPoints[i]);
			ret.ridePoint = TransformPoint(m_RidePoints[i]);
			ret.balloonAnimation = m_BalloonAnimation;
			ret.balloonObjects = m_BalloonObjects;
			ret.characterIndex = i;
			ret.charaOffset = charaOffset;
			return CreateParam(changeState, ret);
		}
		
		// 空きが無かった
		return null;
	}

	public bool IsAnimating()
	{
		// Reads the Animation on this GameObject, not m_BalloonAnimation.
		return GetComponent<Animation>().isPlaying;
	}

	// 風船初期位置に変更
	public void LidSetDefault()
	{
		m_BalloonAnimation.Stop();
		m_BalloonObjects.localPosition= BalloonDefaultLocalPosition;
		m_Shadow.scale = ShadowDefaultScale;
		exSprite mainUVVal = GetComponent<exSprite>();

		if ( mainUVVal != null ) {
			mainUVVal.offset = new Vector2( 0f, 1f );
		}

	}
}
