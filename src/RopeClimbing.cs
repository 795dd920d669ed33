/*
 * Hands out rope-climbing routines from a list of per-entry action point definitions. IsUsable
 * reserves the first free entry point within reach and marks its bit in m_UseMask. It returns a
 * routine with world-space entry, approach, action and shared exit points plus the climbing
 * direction. The caller later passes the routine's useFlag to Finish to release it. In single-use
 * mode, any reservation blocks the others.
 */
using UnityEngine;

/// <summary>
/// ロープクライミング
/// </summary>
public class RopeClimbing : DecopartsManager
{
  /// <summary>
  /// 登る方向
  /// </summary>
  public enum CLIMBING_DIRECTION
  {
    LEFT, // 左
    RIGHT, // 右
  }

  [System.Serializable]
  public class ActionPointParam
  {
    /// <summary>
    /// Entry point in the decoration's local space; RevisionTurn or TransformPoint converts it
    /// where it is used.
    /// </summary>
    [SerializeField]
    public Vector3 EntryPoint;
    [SerializeField]
    private Vector3[] m_toActionPoints;
    [SerializeField]
    private Vector3 m_actionPoint;
    [SerializeField]
    private CLIMBING_DIRECTION m_direction;

    /// <summary>
    /// Waypoints leading from the entry point to the action point, converted as a whole by
    /// TransformPoint in IsUsable.
    /// </summary>
    public Vector3[] ToActionPoints
    {
      get
      {
        return m_toActionPoints;
      }
    }

    public Vector3 ActionPoint
    {
      get
      {
        return m_actionPoint;
      }
    }

    public CLIMBING_DIRECTION Direction
    {
      get
      {
        return m_direction;
      }
    }
  }

  /// <summary>
  /// 同時使用ができるのか
  /// </summary>
  [SerializeField]
  private bool simultaneousUse;


  [SerializeField]
  private CharacterState nextCharacterState =
    CharacterState.Decoparts_RopeClimbing;

  /// <summary>
  /// パラメータ定義
  /// </summary>
  [SerializeField]
  private ActionPointParam[] m_actionPointParam;

  /// <summary>
  /// 終了座標
  /// </summary>
  [SerializeField]
  private Vector3 m_ExitPoint;




  /// <summary>
  /// SE
  /// </summary>
  public SoundManager.SE m_actionSE;

  /// <summary>
  /// Bit i is set while m_actionPointParam[i] is reserved.
  /// </summary>
  private int m_UseMask;

  /// <summary>
  /// 全てのエントリポイントの配列
  /// </summary>
  private Vector3[] entryPointsArray;

  public Vector3[] EntryPointsArray {
    get {
      // Built once on first access and cached, so later changes to m_actionPointParam are not
      // reflected.
      if (this.entryPointsArray == null)
      {
        int length = this.m_actionPointParam.Length;
        this.entryPointsArray = new Vector3[length];
        for (int i =0; i < length; ++i) {
          this.entryPointsArray[i] = m_actionPointParam[i].EntryPoint;
        }
      }
      return entryPointsArray;
    }
  }



  /// <summary>
  /// [劇団員用]エントリポイントの取得
  /// </summary>
  /// <returns>エントリポイントの配列</returns>
  public override Vector3[] GetEntryPoints()
  {
    return RevisionTurn(EntryPointsArray);
  }



  /// <summary>
  /// もしかしたら他キャラ使用中か
  /// </summary>
  public override bool IsBusy()
  {
    return m_UseMask != 0;
  }

  /// <summary>
  /// 全てが使用中か
  /// </summary>
  public override bool IsAllBusy()
  {
    // Simultaneous mode is full only when every definition's bit is set; for example, three
    // definitions need mask 7.
    return !simultaneousUse && m_UseMask != 0 ||
           simultaneousUse && m_UseMask == (1 << m_actionPointParam.Length) - 1;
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
      return (1 << entryPointIndex & m_UseMask) != 0;
    }
    // Single-use mode treats any reservation as blocking every entry point.
    return m_UseMask != 0;
  }
  protected override void Awake()
  {
    base.Awake();
    m_UseMask = 0;
  }

  public void OnDecopartsMoving()
  {
  }

  public void Finish(int useFlag)
  {
    // useFlag is the single bit IsUsable stored in the routine, so only that entry is released; 0
    // changes nothing.
    m_UseMask &= ~useFlag;
  }

  protected override DecopartsManager.Param
    IsUsable(Character chara)
  {
    if (!simultaneousUse && m_UseMask != 0)
    {
      return null;
    }
    var relativePoint = chara.transform.localPosition - transform.localPosition;
    for (int i = 0; i < m_actionPointParam.Length; ++i)
    {
      // The turned local entry point is used only for the distance test; the routine gets
      // TransformPoint results.
      var entryPoint = RevisionTurn(m_actionPointParam[i].EntryPoint);
      var ent = 1 << i;
      if ((ent & m_UseMask) != 0) continue; // 使用中
      if ((entryPoint - relativePoint).sqrMagnitude >
          ENTRY_DISTANCE_LIMIT_SQR) continue; // 届かない距離
      // Reserved before the routine is returned, so later callers skip this entry.
      m_UseMask |= ent;
      RoutineParam param = new RoutineParam();
      param.useFlag = ent;
      param.entryPoint = TransformPoint(m_actionPointParam[i].EntryPoint);
      param.toActionPoints = TransformPoint(m_actionPointParam[i].ToActionPoints);
      param.actionPoint = TransformPoint(m_actionPointParam[i].ActionPoint);
      param.exitPoint = TransformPoint(m_ExitPoint);
      param.direction = m_actionPointParam[i].Direction;
      return CreateParam(nextCharacterState, param);
    }
    return null;
  }


  [System.Serializable]
  public class RoutineParam
  {
    /// <summary>
    /// Bit identifying the reserved entry, handed back to Finish.
    /// </summary>
    public int useFlag;
    public Vector3 entryPoint;
    public Vector3[] toActionPoints;
    public Vector3 actionPoint;
    public Vector3 startSlidePoint;
    public Vector3 exitPoint;
    public CLIMBING_DIRECTION direction;
  }
}
