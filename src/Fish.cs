/*
 * Manages one fish through its life: fading in onto a path, drawing near the float, fighting on
 * the line, fleeing, and leaping at the cat. Four movement components hold the state: FishMover2
 * follows a path, FishMover7 runs the fight, and FishMover5 handles the approach, while
 * LookToFront sets the facing. Each phase method turns these movers on or off. Fading is done with
 * iTween value tweens that call _SetImageAlpha on this object. Start registers the shadow's head
 * object through FishHead, and FishBlock triggers use that link to reach CollideBlock.
 */
using UnityEngine;
using System.Linq;

public class Fish : MonoBehaviour {
	[System.Serializable]
	public class AnchorDef
	{
		public ItemList item; // 対象のアイテム
		public Vector2 anchor = new Vector2(0.5f, 0); // 画像を表示する位置
		public float rotate = 270; // 回転角度
	}
	FishMover2 mover2;
	FishMover7 fightMover;
    FishMover5 mover5;
    LookToFront lookToFront;
	
	// 種類
	public FishListParam.InnerClass m_FishInfo;
	// サイズ
	public float m_Size;
	// かすり
	public int m_MissCount;

	// 実寸サイズ
	[SerializeField]
	private exSprite body;
	
	// 影
	[SerializeField]
	public FishShadow shadow;
	// ジャンプ
	[SerializeField]
	private FishJump jump;
	[SerializeField]
	private FishShake shake;

	// 画像の標準サイズ
	[SerializeField]
	private float defaultSize;

	// 波紋
	[SerializeField]
	GameObject ripple;
	
	// 対象のキャラクター
	public Character Cat;
	
	FishingPoint point;
    bool escape;

	// 逃げるときのアンカー定義
	[SerializeField]
	private AnchorDef[] anchorDefines;

	[SerializeField]
	private float escapeFadeTime = 1;

	[SerializeField]
	private float escapeSpeed = 5;

	[SerializeField]
	private AnchorDef defaultAnchor = new AnchorDef(){anchor = new Vector2( 0.5f, 0 ), rotate = 270};

	bool escapeAfterDestroy;

    /// <summary>
    /// Only turns off drawing and the ripple. The movers and any running tweens keep going.
    /// </summary>
    public void Hide()
    {
        body.enabled = false;
        shadow.enabled = false;
        ripple.SetActive(false);
    }

	void Awake()
	{
		mover2 = GetComponent<FishMover2>();
		fightMover = GetComponent<FishMover7>();
        mover5 = GetComponent<FishMover5>();
		lookToFront = GetComponent<LookToFront>();
    }

    void Start()
    {
        // 頭探知の登録
        FishHead.Create(this, shadow.HeadTransform.gameObject);
    }

    /// <summary>
    /// 影の位置を頭に設定する
    /// </summary>
    public void SetCenterToHead()
    {
        shadow.SetCenterToHead();
    }

	/// <summary>
	/// 動作を止める
	/// </summary>
	public void StopMove()
	{
		mover2.enabled = false;
		fightMover.enabled = false;
        mover5.enabled = false;

		// Stopping tweens cancels any running fade or escape move, so these do not keep moving the
		// fish after it has stopped.
		iTween.Stop(gameObject);
    }

    /// <summary>
    /// 設定
    /// </summary>
    public void Setup( FishingPoint point, FishListParam.InnerClass info, Transform parent, FishPath path )
	{
		this.point = point;
		m_FishInfo = info;

		// 親を設定する
		if(parent != null)
		{
			transform.parent = parent;
		}
		shadow.Setup();

		// This passes the centre and the half-range of the species' size range. For example,
		// MinSize 10 and MaxSize 30 give def 20 and rnd 10.
		m_Size = GetFishSize( (m_FishInfo.MaxSize + m_FishInfo.MinSize) / 2.0f, (m_FishInfo.MaxSize - m_FishInfo.MinSize) / 2.0f );

        FishMover2 mover2 = GetComponent<FishMover2>();
        mover2.Setup( path, m_FishInfo );
		lookToFront.enabled = false;

        mover5.SetParam(info);

        // ステージアニメーションさせる
        SetAnime(FishShadow.AnimeType.stay);
        // The alpha starts at 0, and the tween raises it to 1 over one second.
        _SetImageAlpha(0);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f, "to", 1f, "onupdatetarget",
            gameObject, "onupdate",
            "_SetImageAlpha", "time", 1f
            ));

        TextMeshHelper namePlate = transform.FindChild("NamePlate").GetComponent<TextMeshHelper>();
        namePlate.SetText(GameString.GetString(m_FishInfo.Name.ToString(), false, true));
        if(DebugMenu.IsFishNamePlateEnabled)
        {
            namePlate.gameObject.SetActive(true);
        }
        else
        {
            namePlate.gameObject.SetActive(false);
        }
    }

	// 影のアニメーションを設定する
	public void SetAnime( FishShadow.AnimeType type )
	{
		shadow.SetAnime( type );
	}

    public bool IsEscaping
    {
        get { return escape; }
    }

	/// <summary>
	/// 逃げる
	/// </summary>
	public void Escape(Vector3 escapePoint, bool afterDestroy=false)
	{
        // Running tweens are stopped first so they do not compete with the escape move and fade.
        iTween.Stop(gameObject);
		
		escape = true;
		lookToFront.limitRotate = false;
		lookToFront.enabled = true;
		
		escapeAfterDestroy = afterDestroy;
		
		Vector3 beginPosition = transform.position;
		// The target lies escapeSpeed units away from escapePoint within the XY plane, and the
		// fish travels there in escapeFadeTime seconds. If the fish sits exactly on escapePoint,
		// the direction is zero and the fish fades out where it is.
		Vector3 d = beginPosition - escapePoint;
		d.z = 0;
		d.Normalize();
		d *= escapeSpeed;
		d = d + beginPosition;
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", d,
			"time", escapeFadeTime
		));
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", shadow.color.a, "to", 0f,
			"onupdatetarget",
			gameObject, "onupdate",
			"_SetImageAlpha", "oncomplete", "_OnCompleteEscape", "time", escapeFadeTime
		));
	}
	
	void _OnCompleteEscape()
	{
		// Destroy takes effect at the end of the frame, so deactivating the object afterwards
		// still runs.
		if( escapeAfterDestroy ) { Destroy(gameObject); }
		gameObject.SetActive(false);
	}
	
	public void ResumeEscape()
	{
		if(!escape) { return; }
		
		gameObject.SetActive(true);
		iTween.Stop(gameObject);
		escape = false;
		mover2.enabled = true;
		fightMover.enabled = false;
		mover5.enabled = false;
		lookToFront.limitRotate = true;
		
		// The fade-in starts from the current shadow alpha, so a fish caught halfway through an
		// escape fades back in smoothly.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", shadow.color.a, "to", 1f,
			"onupdatetarget",
			gameObject, "onupdate",
			"_SetImageAlpha", "time", escapeFadeTime
		));
	}

	/// <summary>
	/// 本体のアルファを設定する
	/// </summary>
	/// <param name="a">The alpha.</param>
	void _SetImageAlpha(float a)
	{
		// The alpha goes to the shadow's colour, and its colour channels are always reset to
		// white.
		shadow.color = new Color(1, 1, 1, a);
	}

	/// <summary>
	/// Bodyの設定
	/// </summary>
	void _SetBody()
	{
		SpriteUtility.SetItemSprite(body, m_FishInfo.Name, ItemMaterialType.Default);

		// アンカーの設定
		AnchorDef anchorDef = defaultAnchor;
		foreach (AnchorDef ad in anchorDefines)
		{
			if( ad.item == m_FishInfo.Name ){
				anchorDef = ad;
				break;
			}
		}
		// The offset is the scaled sprite size times the anchor fraction. For example, width 100,
		// height 40, scale 1 and anchor (0.5, 0) give an offset of (50, 0).
		body.offset = Vector2.Scale(Vector2.Scale(body.scale, new Vector2( body.width, body.height )), anchorDef.anchor);

		body.anchor = exPlane.Anchor.MidCenter;
		body.transform.localRotation = Quaternion.Euler(0, 0, anchorDef.rotate);
		// An ImageScale of 20 gives a local scale of 1.
		body.transform.localScale = Vector3.one * (m_FishInfo.ImageScale / 20.0f);
		body.gameObject.SetActive(true);
	}

    /// <summary>
    /// 猫に向かってジャンプする
    /// </summary>
    public void JumpToCat(Vector3 targetPosition, System.Action onFinishJump)
    {
        // 影を消し、波紋をとめる
        shadow.gameObject.SetActive(false);
        ripple.SetActive(false);

		// The body sprite is only set up here, just before the jump, because until then only the
		// shadow is shown.
		_SetBody();

        // 動作を止める
        mover2.enabled = false;
        fightMover.enabled = false;
        mover5.enabled = false;
		lookToFront.enabled = true;
		lookToFront.limitRotate = false;
		
		jump.Setup(targetPosition, onFinishJump);
    }

	public Transform GetFishImageTransform()
	{
		return body.transform;
	}

	public float GetJumpTime()
	{
		return jump.jumpTime;
	}

	public float GetJumpProgress()
	{
		return jump.JumpProgress;
	}

    /// <summary>
    /// 本体のゆれ動きをはじめる
    /// </summary>
    public void StartShake()
    {
        shake.enabled = true;
    }

    /// <summary>
    /// 浮きに魚を近づける
    /// </summary>
    /// <param name="enter">falseの時は、マーク状態に戻して回転開始する</param>
    public void ApproachFloat(bool enter, Float fishingFloat = null, FishingPoint fishingPoint = null)
    {
        mover5.ApproachFloat(enter, fishingFloat, fishingPoint);
    }

    /// <summary>
    /// 魚を動かす
    /// </summary>
    public void Behave(FishingCircleController circle, FishingRod rod)
    {
        ripple.gameObject.SetActive(true);

        // From here the fight mover alone moves the fish. It needs the fishing point given to
        // Setup, so Setup must be called before this.
        fightMover.Setup( point, circle, m_FishInfo.FightTypes, Cat, rod);
        mover2.enabled = false;
        fightMover.enabled = true;
        mover5.enabled = false;
    }

	/// <summary>
	/// 頭の位置を取得する
	/// </summary>
	public Transform GetHeadTransform()
	{
		return shadow.HeadTransform;
	}
	
	// 釣糸の結び目を取得する
	public Transform GetFishingLinePoint()
	{
		return shadow.FishingLinePoint;
	}
	
	/// <summary>
	/// Listから自分の情報を取得する
	/// </summary>
	/// <returns>The item list.</returns>
	public ItemList GetItemList()
	{
		ItemList itemList = m_FishInfo.Name;
		
		ItemListParam.InnerClass item = GameController.sInstance.m_ItemList.Param.FirstOrDefault(c => c.ObjectName == itemList);
		
		// If an entry is found, its ObjectName equals m_FishInfo.Name, since the lookup matched on
		// that value.
		return item.ObjectName;
	}

	/// <summary>
	/// ブロックに衝突
	/// </summary>
	public void CollideBlock()
	{
        // Block collisions only matter during the fight. In other phases they are ignored.
        if( fightMover.enabled )
        {
            fightMover.CollideBlock();
        }
	}

    public int GetFishSize(float def, float rnd)
    {
        var u = Random.value;
        var v = Random.value;
        // This is the Box–Muller transform, which turns two uniform random values into one
        // standard-normal value. Dividing by 3 puts three standard deviations at rnd. For example,
        // def 20, rnd 10 and X 1.5 give 25.
        var X = Mathf.Sqrt(-2f * Mathf.Log(u)) * Mathf.Sin(2f * Mathf.PI * v);
        int result = (int)(def + (rnd * X / 3));

        // Clamping holds the result to def ± rnd, which is the species' minimum to maximum size.
        // The int cast truncates toward zero.
        if( result > def + rnd ) { return (int)(def + rnd); }
        if( result < def - rnd ) { return (int)(def - rnd); }

		return result;
	}
}
