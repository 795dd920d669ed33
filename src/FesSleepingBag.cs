/*
 * Lets characters use a sleeping bag decoration through several entry points, and switches its
 * open, closed and sleeping display objects. The used field is a bit mask in which bit i is set
 * while entry i is taken. IsUsable claims the first free entry near the character and hands a
 * RoutineParam to CreateParam, and Finish releases it with the same flag. With simultaneousUse
 * off, any set bit makes the whole bag busy; with it on, each entry is tracked separately. Tap and
 * action sound effects are picked at random from serialized lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// フェスコレの寝袋制御クラス
/// </summary>
public class FesSleepingBag : DecopartsManager
{
	//寝始めるオフセット
	[SerializeField] public Vector3 sleepStartOffset = Vector3.zero;

	//ルート制御クラス
	public class RoutineParam
	{
		/// <summary>
		/// IsUsable fills the positions through TransformPoint from the raw serialized arrays.
		/// useFlag is the single bit that must be passed back to Finish.
		/// </summary>
		public Vector3	entryPoint;
		public Vector3	middlePoint;
		public Vector3	actionPoint;
		public Vector3	sleepPoint;
		public Vector3  jumpOffset;
		public float	actionTime;
		public float	actionStartTiming;
		public float	minActionTime;
		public float	maxActionTime;
		public float	minPlayTime;
		public float	maxPlayTime;
		public float	poseProbability;
		public int		useFlag;
	}


	//キャラクタの移動位置
	[SerializeField]
	private Vector3[] entryPoints		= null;			//入る位置

	[SerializeField]
	private Vector3[] middlePoints		= null;			//通過座標

	[SerializeField]
	private Vector3[] sleepPoints		= null;			//寝る位置

	[SerializeField]
	private Vector3[] actionPoints		= null;			//寝袋でなんかする位置

	[SerializeField]
	private float[] sitTimes			= null;			//寝袋でなんかしている時間

	[SerializeField]
	private float[] sitStartTimings		= null;			//寝袋でなんかしているタイミング開始

	[SerializeField]
	private bool simultaneousUse		= false;		//複数使用できるか？

	[SerializeField]
	private Vector3 jumpOffset			= Vector3.zero;

	[SerializeField]
	private float diffY					= 0;

	[SerializeField]
	protected List<SoundManager.SE> tapSE			= new List<SoundManager.SE>();

	[SerializeField]
	protected List<SoundManager.SE> actionSE		= new List<SoundManager.SE>();

	[SerializeField]
	private Renderer objectRenderer		= null;

	//待機時間(保持する時間の範囲で乱数(min以上max以下))
	[SerializeField]
	public  float waitTimeOnTop = 0.5f;
	[SerializeField]
	public float minActionTime = 5;
	[SerializeField]
	public float maxActionTime = 10;

	[SerializeField]
	private float minPlayTime = 3;

	[SerializeField]
	private float maxPlayTime = 10;

	[SerializeField]
	private float poseProbability = 0.1F;

	//表示切り替え
	[SerializeField] 
	private GameObject m_OpenFesSleepingBag = null;
	[SerializeField] 
	private GameObject m_CloseFesSleepingBag = null;
	[SerializeField]
	private GameObject m_SleepingFesSleepingBag = null;

	//使用状態
	private int used = 0;

	[SerializeField]
	private CharacterState changeState	= CharacterState.Decoparts_FesSleepingBag;


	/// <summary>
	/// 入る位置を取得
	/// </summary>
	public override Vector3[] GetEntryPoints()
	{
		return this.RevisionTurn(this.entryPoints);
	}

	/// <summary>
	/// 使用しているかどうか
	/// </summary>
	public override bool IsBusy()
	{
		return used != 0;
	}
	/// <summary>
	/// 使用しているかどうか
	/// </summary>
	public override bool IsAllBusy()
	{
		// Example: with three entry points and simultaneousUse on, the bag is all busy only when
		// used equals 0b111 = 7.
		return (!this.simultaneousUse && used != 0) || ( this.simultaneousUse && used == ((1 << entryPoints.Length) - 1) );
	}
	/// <summary>
	/// アニメーションしているか
	/// </summary>
	public override bool IsPlayingAnimation()
	{
		// An exclusive bag reports animation as soon as one entry is used; a shared bag only when
		// every entry is.
		return (!this.simultaneousUse ? this.IsBusy() : this.IsAllBusy() );
	}

	/// <summary>
	/// 指定した入り口が使用中かどうか
	/// </summary>
	/// <param name="entryPointIndex"></param>
	/// <returns></returns>
	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		if (this.simultaneousUse)
		{
			// A shared bag tests the entry's own bit. An exclusive bag reports every entry busy
			// while any one is used.
			return ((1 << entryPointIndex) & this.used) != 0;
		}

		return this.used != 0;
	}

	/// <summary>
	/// 初期化します。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//使用状態
		this.used = 0;
	}

	/// <summary>
	/// 寝袋をタップ（妖術を除く）
	/// </summary>
	public override void TapAction()
	{
		if (this.tapSE.Count > 0)
		{
			int index = Random.Range (0, this.tapSE.Count);
			// Random.Range with int bounds excludes the upper one, so index covers 0 to Count - 1.
			SoundManager.GetInstance ().Play (this.tapSE[index], -1);
		}
	}

	/// <summary>
	/// 効果音を再生する
	/// </summary>
	public void PlaySE()
	{
		if (this.actionSE.Count > 0)
		{
			int index = Random.Range (0, this.actionSE.Count);
			// The sound is chosen first, but it is played only while objectRenderer is visible to
			// some camera.
			if ( objectRenderer.isVisible ) {
				SoundManager.GetInstance ().Play (this.actionSE[index], -1);
			}
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	/// <param name="useFlag">使用していた位置のフラグ</param>
	public void Finish(int useFlag)
	{
		// Clears only the bits in useFlag, so other characters keep their claims; passing 0
		// changes nothing.
		this.used &= ~useFlag;
	}

	/// <summary>
	/// 入れる状態ならキャラクタのパラメータを返す
	/// </summary>
	/// <param name="chara"></param>
	/// <returns></returns>
	protected override DecopartsManager.Param IsUsable(Character chara)
	{
		// An exclusive bag turns everyone away once any entry is taken.
		if (!this.simultaneousUse && used != 0)
		{
			return null;
		}

		//キャラクタの座標から障害物までの位置を計算
		Vector3 charaToOwner = chara.transform.localPosition - this.transform.localPosition;


		//キャラクターが近ければ入る状態です
		for (int i = 0; i < this.entryPoints.Length; i++)
		{
			// The distance test uses the turn-corrected entry relative to the bag and compares
			// squared lengths.
			Vector3 entryPoint = this.RevisionTurn(this.entryPoints[i]);
			int flag = 1 << i;
			
			if ((flag & this.used) != 0)
			{
				continue;
			}

			if ((entryPoint - charaToOwner).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
			{
				continue;
			}

			// The bit is claimed before the parameters are built. Every position and time array is
			// indexed with i, so each needs at least as many elements as entryPoints.
			this.used |= flag;
			
			RoutineParam param = new RoutineParam();
			param.entryPoint		= this.TransformPoint(this.entryPoints[i]);
			param.middlePoint		= this.TransformPoint(this.middlePoints[i]);
			param.actionPoint		= this.TransformPoint(this.actionPoints[i]);
			param.sleepPoint		= this.TransformPoint(this.sleepPoints[i]);
			param.actionTime		= this.sitTimes[i];
			param.actionStartTiming	= this.sitStartTimings[i];
			param.useFlag			= flag;

			param.minActionTime		= minActionTime;
			param.maxActionTime		= maxActionTime;
			param.minPlayTime		= minPlayTime;
			param.maxPlayTime		= maxPlayTime;
			param.poseProbability		= poseProbability;

			param.jumpOffset = this.jumpOffset;

			return this.CreateParam(this.changeState, param);
		}

		// Reached when every entry is taken or no free entry is within range of the character.
		return null;
	}

	public void ResetFesSleepingBag() {
		// Restores the idle look, in which only the closed object is active.
		m_SleepingFesSleepingBag.SetActive(false);
		m_OpenFesSleepingBag.SetActive (false);
		m_CloseFesSleepingBag.SetActive (true);
	}

	public void FesSleepingBagToggle(bool visible) {
		// Switches between the open and closed objects and leaves the sleeping object as it is.
		m_OpenFesSleepingBag.SetActive(visible);
		m_CloseFesSleepingBag.SetActive(!visible);
	}

	public void FesSleeping(bool visible) {
		// Swaps between the sleeping and open objects without touching the closed object.
		m_SleepingFesSleepingBag.SetActive (visible);
		m_OpenFesSleepingBag.SetActive (!visible);
	}
}
