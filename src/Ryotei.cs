/*
 * Manages a two-seat stand attached to a processing facility. IsUsable seats characters front
 * first: the back seat is offered only while someone already sits, and each seat gets its own sit
 * and threshold points plus the facility reference. The stand counts as closed when the facility
 * reports completion, or has neither a cooking start nor waiting items. IsPlayingAnimation reports
 * busy when both seats are taken or the stand is closed. Characters release their seat by passing
 * the routine's useMask to Finish.
 */
using UnityEngine;

/// <summary>
/// りょうてい
/// </summary>
public class Ryotei : DecopartsManager
{
  /// <summary>
  /// 前のイス
  /// </summary>
  private const int FRONT_NUMBER = 0;

  /// <summary>
  /// 後のイス
  /// </summary>
  private const int BACK_NUMBER = 1;

  /// <summary>
  /// エントリポイントの数は固定です
  /// </summary>
  [SerializeField]
  private Vector3[] entryPoints;

  /// <summary>
  /// 閾値のワープポイント配列（表）
  /// </summary>
  [SerializeField]
  private Vector3[] threshouldPointsFront;

  /// <summary>
  /// 閾値のワープポイント配列（裏）
  /// </summary>
  [SerializeField]
  private Vector3[] threshouldPointsBack;

  /// <summary>
  /// 座るポイント（表）
  /// </summary>
  [SerializeField]
  private Vector3 sitPointFront;

  /// <summary>
  /// 座るポイント（裏）
  /// </summary>
  [SerializeField]
  private Vector3 sitPointBack;

  [SerializeField]
  private CharacterState changeState = CharacterState.Decoparts_Ryotei;

  /// <summary>
  /// 閉店しているか
  /// </summary>
  [SerializeField]
  private bool closeRyouteiStand = false;

  /// <summary>
  /// 座っているか
  /// </summary>
  private int sits;

  /// <summary>
  /// 座る時間
  /// </summary>
  [SerializeField]
  private float sitTime = 0.8f;

  /// <summary>
  /// 横に座る時間
  /// </summary>
  [SerializeField]
  private float sideSitTime = 0.8f;

  /// <summary>
  /// 横から座るスタートタイミング
  /// </summary>
  [SerializeField]
  private float sideSitStartTiming = 0.7f;

  /// <summary>
  /// 最小の滞在時間
  /// </summary>
  [SerializeField]
  private float minSitTime = 5f;

  /// <summary>
  /// 最大の滞在時間
  /// </summary>
  [SerializeField]
  private float maxSitTime = 10f;

  /// <summary>
  /// 閉店しているか
  /// </summary>
  public bool CloseRyouteiStand
  {
    get
    {
      return closeRyouteiStand;
    }
  }

  /// <summary>
  /// ミニゲームの入り口の閉店フラグを切り替える
  /// </summary>
  public void ChangeRyouteiStandFlag() {
    bool input = true;
    // XOR with true flips the flag on each call.
    closeRyouteiStand ^= input;
  }
  private ProcessingFacilityManager m_processingFacilityManager;

  protected ProcessingFacilityManager CachedProccessingManager
  {
    get
    {
      if (m_processingFacilityManager == null)
      {
        // Looked up lazily. While no ProcessingFacilityManager is attached, the lookup repeats on
        // each access and the result stays null.
        m_processingFacilityManager = GetComponent<ProcessingFacilityManager>();
      }
      return m_processingFacilityManager;
    }
  }

  /// <summary>
  /// [劇団員用]エントリポイントの取得
  /// </summary>
  /// <returns>エントリポイントの配列</returns>
  public override Vector3[] GetEntryPoints()
  {
    return RevisionTurn(entryPoints);
  }


  /// <summary>
  /// 使用中か
  /// </summary>
  public override bool IsBusy()
  {
    return sits != 0;
  }

  /// <summary>
  /// 全てが使用中か
  /// </summary>
  public override bool IsAllBusy()
  {
    int mask = (1 << entryPoints.Length) - 1;
    // Only the bits for existing entry points count. With two points the mask is 3, so sits 1 is
    // not full and 3 is.
    return (sits & mask) == mask;
  }

  /// <summary>
  /// 特定のエントリポイントが使用中か
  /// </summary>
  public override bool IsBusyByEntryPoint(int entryPointIndex)
  {
    return (sits & (1 << entryPointIndex)) != 0;
  }

  /// <summary>
  /// [劇団員用]使用中かを取得する
  /// </summary>
  /// <returns>true:使用中</returns>
  public override bool IsPlayingAnimation()
  {
    // A closed stand reports busy even while seats are free.
    if (IsAllBusy() || IsRyouteiStandClose())
    {
      return true;
    }
    return false;
  }

  protected override void Awake()
  {
    base.Awake();
    sits = 0;
  }

  /// <summary>
  /// おわった
  /// </summary>
  public void Finish(int useMask)
  {
    // useMask is the bit IsUsable stored in the routine; clearing it frees that seat.
    sits &= ~useMask;
  }

  public int GetSits()
  {
    // Raw seat bitmask: bit 0 is the front seat and bit 1 the back.
    return sits;
  }

  protected override DecopartsManager.Param IsUsable(
    Character chara)
  {
    var relativePoint = chara.transform.localPosition - transform.localPosition;
    for (int i = 0; i < entryPoints.Length; ++i)
    {
      var entryPoint = RevisionTurn(entryPoints[i]);
      var ent = 1 << i;
      if ((sits & ent) != 0) continue; // 使用中
      if ((entryPoint - relativePoint).sqrMagnitude >
          ENTRY_DISTANCE_LIMIT_SQR) continue; // 届かない距離

      // 裏から始まらない
      if (i == BACK_NUMBER && sits == 0) continue;

			if (CachedProccessingManager != null) {
				// Same condition as IsRyouteiStandClose. Here it latches closeRyouteiStand to true
				// but does not stop the seat from being granted.
				if (CachedProccessingManager.GetBuildingCompletionFlag() ||
				    (CachedProccessingManager.m_CookingStartTime == 0 &&
				    CachedProccessingManager.GetWaitItemList().Count == 0)) {
					closeRyouteiStand = true;
				}
			}

      bool front = i == FRONT_NUMBER;
      RoutineParam routineParam = new RoutineParam();
      routineParam.entryPoint = entryPoint;
      routineParam.sitTime = this.sitTime;
      routineParam.sitPoint = RevisionTurn(
        front ?
        sitPointFront : sitPointBack);
      // The whole threshold array for the chosen side is turned.
      routineParam.threthouldPoints = RevisionTurn(
        front ?
        threshouldPointsFront : threshouldPointsBack);
      routineParam.useMask = ent;
      routineParam.minActionTime = this.minSitTime;
      routineParam.maxActionTime = this.maxSitTime;
      // May be null when no facility component is attached.
      routineParam.facility = this.CachedProccessingManager;
      routineParam.index = i;
      // The seat bit is set only after all checks pass, just before the routine is returned.
      sits |= routineParam.useMask;
      return CreateParam(changeState, routineParam);
    }
    return null;
  }

  /// <summary>
  /// 工場の閉店状態を確認する
  /// </summary>
  public bool IsRyouteiStandClose()
  {
    // なにも作んないメニューでも作ったことになる
    if (CachedProccessingManager != null) {
      // A completed building, or no cooking start time with an empty wait list, counts as closed;
      // without a facility the stand is never closed.
      if (CachedProccessingManager.GetBuildingCompletionFlag() ||
        (CachedProccessingManager.m_CookingStartTime == 0 &&
        CachedProccessingManager.GetWaitItemList().Count == 0)) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// パラメータ
  /// </summary>
  public class RoutineParam
  {
    public Vector3 entryPoint;
    public Vector3[] threthouldPoints;
    public Vector3 sitPoint;
    public float sitTime;
    public int useMask;
    public float minActionTime;
    public float maxActionTime;
    public ProcessingFacilityManager facility;
    public int index;
  }
}
