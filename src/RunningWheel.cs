/*
 * Runs a running-wheel decoration from per-entry routine templates in m_Param. IsUsable reserves a
 * free entry point within reach and returns a deep copy of that entry's template with its points
 * turned or transformed, so the template keeps its local coordinates. Callers can start the wheel
 * animation and dust through the public methods. They hand the routine's useFlag to Finish, which
 * stops the wheel once no entry is reserved.
 */
using UnityEngine;

/// <summary>
/// ランニングホイール
/// </summary>
public class RunningWheel : DecopartsManager
{
  public enum ActionType
  {
    Run, // 走る
    Tumble, // 一回転
  }
  
  [System.Serializable]
  public class Route : System.ICloneable
  {
    public Vector3 p;
    public bool turn;
    public bool front;
    public bool end; // 最後のポイント／ランダムで戻る曲芸の場合はポイント一つのみ

    public object Clone()
    {
      // A shallow copy is enough because Route holds only value fields.
      return this.MemberwiseClone();
    }
  }

  /// <summary>
  /// 同時使用ができるのか
  /// </summary>
  [SerializeField]
  private bool simultaneousUse;

  /// <summary>
  /// パラメータ定義
  /// </summary>
  [System.Serializable]
  public class RoutineParam : System.ICloneable
  {
    public Vector3 entryPoint;
    public Vector3 exitPoint;
    public Route[] landingPoints;
    public Vector3 actionPoint;
    public Vector3 sleepPoint;
    public ActionType actionType;
    public float actionTime;
    public float situpTime;
    public float actionStartTiming;
    public float action2StartTiming;
    public float diveJumpHeight;
    public Vector3 diveLandingOffset;
    public int useFlag;
    public float minSitTime;
    public float maxSitTime;

    /// <summary>
    /// routes must be non-null. Each element is cloned, so the copies share no Route objects with
    /// the template.
    /// </summary>
    private static Route[] RoutesClone(Route[] routes)
    {
      Route[] result;
      result = new Route[routes.Length];
      for (int i = 0; i < result.Length; ++i)
      {
        result[i] = (Route)routes[i].Clone();
      }
      return result;
    }

    public object Clone()
    {
      // MemberwiseClone alone would share the landingPoints array, and _NormalizeRoutes would then
      // overwrite the template's points on each use.
      var result = (RoutineParam)this.MemberwiseClone();
      result.landingPoints = RoutesClone(this.landingPoints);
      return result;
    }
  }

  public Vector3[] entryPoints;
  public Vector3[] exitPoints;
  public Vector3[] sitPoints;
  public Vector3[] divePoints;
  public Vector3[] sleepPoints;

  private float[] sitTimes;
  private float[] sitStartTimings;

  private float diveParsent;
  private float[] diveTimes;
  private float[] diveStartTimings;

  private float[] diveJumpHeight;
  private float[] diveAnimeSwitchTimings;
  private float[] diveSitupTimes;
  private Vector3[] diveLandingOffset;

  /// <summary>
  /// One template per entry point, indexed like entryPoints; its entry, exit and action points are
  /// in local space.
  /// </summary>
  public RoutineParam[] m_Param;

  /// <summary>
  /// Bit i is set while entry i is reserved.
  /// </summary>
  private int used;

  [SerializeField]
  private ParticleSystem dustParticle;

  /// <summary>
  /// ホイールアニメでレフトライト
  /// </summary>
  [SerializeField]
  private exSpriteAnimation wheelAnimation;
  [SerializeField]
  private string wheelAnimName;
  private float minSitTime = 5f;
  private float maxSitTime = 10f;

  [SerializeField]
  private CharacterState changeState =
    CharacterState.Decoparts_RunningWheel;

  /// <summary>
  /// ダスト発生
  /// </summary>
  public void EmmitDustParticle()
  {
    if (this.dustParticle != null)
    {
      this.dustParticle.Play();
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
  /// もしかしたら他キャラ使用中か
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
    // With two entry points, simultaneous mode is full at used == 3; single-use mode is full at
    // any non-zero mask.
    return !simultaneousUse && used != 0
           || simultaneousUse && used == (1 << entryPoints.Length) - 1;
  }
  public override bool IsPlayingAnimation() {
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
    return used != 0;
  }

  protected override void Awake()
  {
    base.Awake();
    used = 0;
  }

  /// <summary>
  /// おわった
  /// </summary>
  public void Finish(int useFlag)
  {
    // Clears the finished entry's bit; the wheel keeps turning while another entry is still
    // reserved.
    used &= ~useFlag;
    if (!this.IsBusy())
    {
      this.StopWheelAnimation();
    }
  }

  protected override DecopartsManager.Param
    IsUsable(Character chara)
  {
    // Single-use wheels reject anyone while occupied.
    if (!simultaneousUse && used != 0)
    {
      return null;
    }
    var relativePoint = chara.transform.localPosition - transform.localPosition;
    for (int i = 0; i < entryPoints.Length; ++i)
    {
      var entryPoint = RevisionTurn(entryPoints[i]);
      var ent = 1 << i;
      if ((ent & used) != 0) continue; // 使用中
      if ((entryPoint - relativePoint).sqrMagnitude >
          ENTRY_DISTANCE_LIMIT_SQR) continue; // 届かない距離
      used |= ent;
      // The clone, not the template, is adjusted below, so repeated uses start from the same local
      // data.
      RoutineParam param = (RoutineParam)this.m_Param[i].Clone();
      // Entry, exit and action points are only turned, whereas landing routes are fully
      // transformed by TransformPoint.
      param.entryPoint = RevisionTurn(param.entryPoint);
      param.exitPoint = RevisionTurn(param.exitPoint);
      param.actionPoint = RevisionTurn(param.actionPoint);
      _NormalizeRoutes(param.landingPoints);
      param.useFlag = ent;
      param.minSitTime = this.minSitTime;
      // minSitTime and maxSitTime are not serialized, so the field initializers 5 and 10 apply.
      param.maxSitTime = this.maxSitTime;
      return CreateParam(changeState, param);
    }
    return null;
  }

  /// <summary>
  /// ルートの座標を Transform しちゃいます
  /// </summary>
  /// <param name="routes"></param>
  private void _NormalizeRoutes(Route[] routes)
  {
    for (int i = 0; i < routes.Length; ++i)
    {
      routes[i].p = TransformPoint(routes[i].p);
    }
  }

  public void PlayWheelAnimation()
  {
    // Starting only when the clip is not already playing avoids restarting it on every call.
    if (!wheelAnimation.IsPlaying(wheelAnimName))
    {
      wheelAnimation.Play(wheelAnimName);
    }
  }

  public void StopWheelAnimation()
  {
    wheelAnimation.Stop();

  }
}
