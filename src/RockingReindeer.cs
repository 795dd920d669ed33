/*
 * Drives a rocking reindeer decoration whose rider sits on a swaying saddle. IsUsable reserves a
 * free entry point within reach, fills a sit routine with turned entry, jump, sit and exit points
 * and per-entry timings, and sets the manager's angle to zero. The rider's state then calls GetOn,
 * reads its pose through GetCatTransform, and later calls GetOff and Finish. While any bit of used
 * is set, Update advances the angle and pushes it to the child RockingReindeerManager, which picks
 * the sprite frame and rider pose. With simultaneousUse false, a single reservation blocks every
 * entry point.
 */
using UnityEngine;
using DynamicAtlas;

/// <summary>
/// トナカイ
/// </summary>
public class RockingReindeer : DecopartsManager
{
  /// <summary>
  /// 同時使用ができるのか
  /// </summary>
  [SerializeField]
  private bool simultaneousUse;

  /// <summary>
  /// 行動の種類
  /// </summary>
  public enum ActionType
  {
    Sit, // 座る
  }

  /// <summary>
  /// 行動のパラメータ
  /// </summary>
  public class RoutineParam
  {
    /// <summary>
    /// エントリポイント
    /// </summary>
    public Vector3 entryPoint;
    /// <summary>
    /// 行動する座標
    /// </summary>
    public Vector3 actionPoint;
    /// <summary>
    /// 飛び跳ねる座標
    /// </summary>
    public Vector3 jumpPoint;
    /// <summary>
    /// 終了座標
    /// </summary>
    public Vector3 exitPoint;
    /// <summary>
    /// 通常行動
    /// </summary>
    public ActionType actionType;
    /// <summary>
    /// 行動時間
    /// </summary>
    public float actionTime;
    /// <summary>
    /// ヒトを上げ下げする時間
    /// </summary>
    public float situpTime;
    /// <summary>
    /// 行動スタートタイミング
    /// </summary>
    public float actionStartTiming;
    /// <summary>
    /// 行動2スタートタイミング
    /// </summary>
    public float action2StartTiming;
    /// <summary>
    /// 使用フラグ
    /// </summary>
    public int useFlag;
    /// <summary>
    /// 最小滞在時間
    /// </summary>
    public float minSitTime;
    /// <summary>
    /// 最大滞在時間
    /// </summary>
    public float maxSitTime;
    /// <summary>
    /// エントリーポイントのインデックス
    /// </summary>
    public int index;
    /// <summary>
    /// 着陸するか
    /// </summary>
    public bool landing;
  }

  /// <summary>
  /// エントリポイント
  /// </summary>
  [SerializeField]
  public Vector3[] entryPoints;
  /// <summary>
  /// 座る座標
  /// </summary>
  [SerializeField]
  public Vector3[] sitPoints;
  /// <summary>
  /// ジャンプする座標
  /// </summary>
  [SerializeField]
  public Vector3[] jumpPoints;
  /// <summary>
  /// 終了座標
  /// </summary>
  [SerializeField]
  public Vector3[] exitPoints;

  [SerializeField]
  private GameObject head;
  [SerializeField]
  private GameObject body;

  /// <summary>
  /// 揺れる
  /// </summary>
  [SerializeField]
  private float minSitTime = 5f;
  [SerializeField]
  private float maxSitTime = 10f;
  [SerializeField]
  private float minAngle = 1f;
  [SerializeField]
  private float maxAngle = 2f;
  [SerializeField]
  private float slowSpeed = 11f;
  [SerializeField]
  private float slowDownDt = 0.5f;

  [SerializeField]
  private CharacterState changeState =
    CharacterState.Decoparts_RockingReindeer;

  /// <summary>
  /// 座りの時間
  /// </summary>
  [SerializeField]
  private float[] sitTimes;
  /// <summary>
  /// 座りの開始タイミング
  /// </summary>
  [SerializeField]
  private float[] sitStartTimings;

  /// <summary>
  /// 現在のフレーム
  /// </summary>
  private int currentFrame;

  /// <summary>
  /// トナカイ角度
  /// </summary>
  private float angle;

  /// <summary>
  /// Bitmask of reserved entry points, with bit i for entryPoints[i]. IsUsable sets a bit and
  /// Finish clears it.
  /// </summary>
  private int used;
  /// <summary>
  /// 着陸したか
  /// </summary>
  private bool landing;
  /// <summary>
  /// トナカイのマネージャー
  /// </summary>
  private RockingReindeerManager manager;
  /// <summary>
  /// 首のスプライト
  /// </summary>
  private exSprite headSprite;
  /// <summary>
  /// 身体のスプライト
  /// </summary>
  private exSprite bodySprite;
  /// <summary>
  /// アトラス
  /// </summary>
  private exAtlas atlas;

  /// <summary>
  /// Single rider slot; Update reads only charas[0] to decide whether to rock.
  /// </summary>
  private CharacterState_Decoparts_RockingReindeer[] charas
    = new CharacterState_Decoparts_RockingReindeer[1]; 
  /// <summary>
  /// [劇団員用]エントリポイントの取得
  /// </summary>
  /// <returns>エントリポイントの配列</returns>
  public override Vector3[] GetEntryPoints()
  {
    return RevisionTurn(entryPoints);
  }

  protected override void Update()
  {


    base.Update();

    // Nothing is animated while no entry is reserved; the angle keeps its last value.
    if (used <= 0)
    {
      return;
    }

    // マジックナンバー
    if (angle >= maxAngle)
    {
      // Wraps the swing back to minAngle once it reaches maxAngle, so the angle cycles within
      // [minAngle, maxAngle).
      angle = minAngle;
    }


    float dt = Time.deltaTime;

    // 通常
    if (charas[0] != null &&
        charas[0].Landing && !charas[0].Exit)
    {
      // The angle, used as degrees by the manager, grows by one per second of frame time while the
      // rider has landed and is not exiting.
      manager.SetAngle(angle);
      angle += dt;
    }else if (charas[0] != null &&
      charas[0].Landing && charas[0].Exit) {
      manager.SetAngle(angle);

      // While exiting, the step is scaled. With the defaults the angle is below maxAngle after the
      // wrap, so InverseLerp(2, 11, angle) clamps to 0 and the factor is 1 - 0.5 = 0.5; a dt of
      // 0.016 becomes 0.008.
      dt *= Mathf.InverseLerp(maxAngle, slowSpeed, angle) * slowDownDt + (1f - slowDownDt);

      angle += dt;
    }
  }

  /// <summary>
  /// キャットのTransformを取得する
  /// </summary>
  public RockingReindeerManager.CharaTransform GetCatTransform(
    RoutineParam param) {
    // Returns the manager's shared CharaTransform object for this entry index, which SetAngle
    // overwrites on each call.
    return manager.GetCharaTransform(param.index);
  }

  /// <summary>
  /// 体のトランスフォームを設定する
  /// </summary>
  public void SetBodyTransform() {
    // Records the manager's current local position as the saddle base.
    manager.SetSaddlePosition();
  }

  /// <summary>
  /// 乗る
  /// </summary>
  public void GetOn(CharacterState_Decoparts_RockingReindeer chara,
                    RoutineParam param)
  {
    // param.index must be 0 here, because charas holds a single slot.
    charas[param.index] = chara;
  }

  /// <summary>
  /// 降りる
  /// </summary>
  public void GetOff(RoutineParam param) {
    // Calling this for an already empty slot does nothing.
    if (this.charas[param.index] != null) {
      this.charas[param.index] = null;
    }
  }
  /// <summary>
  /// デフォルトのスプライトに戻す
  /// </summary>
  public void SetDefaultSprite() {
    // Restores the resting head and body sprites by name lookup in the atlas taken from the head
    // sprite in Awake.
    headSprite.SetSprite(
      atlas,
      atlas.GetIndexByName("RockingReindeerFront01"),
      true);
    bodySprite.SetSprite(
      atlas,
      atlas.GetIndexByName("RockingReindeerSit01"),
      true);
  }

  /// <summary>
  /// 使用中か
  /// </summary>
  public override bool IsBusy()
  {
    return used != 0;
  }

  /// <summary>
  /// 全てが使用中か
  /// </summary>
  public override bool IsAllBusy()
  {
    // Without simultaneous use, any reservation means all are busy. With it, every bit must be
    // set; for example, two entry points need used == 3.
    return !simultaneousUse && used != 0 ||
           simultaneousUse && used == (1 << entryPoints.Length) - 1;
  }

  public override bool IsPlayingAnimation() {
    // Shared sessions report playing only when full; single-use ones report it as soon as anyone
    // is in.
    return simultaneousUse ? IsAllBusy() : IsBusy();
  }

  /// <summary>
  /// 特定のエントリポイントが使用中か
  /// </summary>
  public override bool IsBusyByEntryPoint(int entryPointIndex)
  {
    if (simultaneousUse)
    {
      return (1 << entryPointIndex & used) != 0;
    }
    // In single-use mode, any reservation blocks every entry point.
    return used != 0;
  }
  protected override void Awake()
  {
    base.Awake();
    used = 0;
    // head and body must carry exSprite components, and the atlas for SetDefaultSprite comes from
    // the head sprite.
    headSprite = head.GetComponent<exSprite>();
    bodySprite = body.GetComponent<exSprite>();
    atlas = headSprite.atlas;
    // The manager is looked up among the children. Update, IsUsable and the transform accessors
    // depend on it being present.
    manager = GetComponentInChildren<RockingReindeerManager>();
  }

  public void Finish(RoutineParam param)
  {
    // Clears this entry's bit and resets the angle so the next rider starts from 0.
    used &= ~(1 << (param.index & 31));
    angle = 0;
  }

  protected override DecopartsManager.Param IsUsable(
    Character chara)
  {
    // Single-use mode refuses a second character outright.
    if (!simultaneousUse && used != 0)
    {
      return null;
    }
    var relativePoint = chara.transform.localPosition - transform.localPosition;
    for (int i = 0; i < entryPoints.Length; ++i)
    {
      // Points are turned one by one to match the character offset, which is measured in untouched
      // local space.
      var entryPoint = RevisionTurn(entryPoints[i]);
      var jump = RevisionTurn(jumpPoints[i]);
      var exit = RevisionTurn(exitPoints[i]);
      var ent = 1 << i;
      if ((ent & used) != 0) continue; // 使用中
      if ((entryPoint - relativePoint).sqrMagnitude >
          ENTRY_DISTANCE_LIMIT_SQR) continue; // 届かない距離
      used |= ent;
      RoutineParam routineParam = new RoutineParam();
      bool sitFlag = true, sitPointFlag;

      // sitPoints may be shorter than entryPoints. The bound check keeps the index valid, and a
      // zero vector counts as no sit point.
      sitPointFlag =
        i < sitPoints.Length && // 配列が超えない
        sitPoints[i] != Vector3.zero;

      if (sitPointFlag)
      {
        sitFlag = sitPointFlag;
      }
      // sitFlag starts true, so the sit fields are filled for every accepted entry.
      // sitStartTimings and sitTimes therefore need an element per entry point.
      if (sitFlag)
      {
        routineParam.actionStartTiming = sitStartTimings[i];
        routineParam.actionTime = sitTimes[i];
        routineParam.situpTime = sitTimes[i];
        routineParam.actionPoint = RevisionTurn(sitPoints[i]);
        routineParam.entryPoint = entryPoint;
        routineParam.jumpPoint = jump;
        routineParam.exitPoint = exit;
        routineParam.actionType = ActionType.Sit;
      }
      routineParam.useFlag = ent;
      routineParam.minSitTime = this.minSitTime;
      routineParam.maxSitTime = this.maxSitTime;
      routineParam.index = i;

      routineParam.landing = landing;

      // Puts the manager's pose back to angle 0; the angle field itself is reset by Finish.
      manager.SetAngle(0); // 角度を0に
      return CreateParam(changeState, routineParam);
    }
    return null;
  }
}
