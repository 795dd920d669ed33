/*
 * Coordinates a rickshaw decoration that seats one character per entry point. IsUsable finds the
 * first free entry point within reach of a character, sets that entry's bit in the used mask and
 * returns a routine parameter with world-space entry, jump, ride and look points plus sit timing.
 * The character's state then registers itself with Assign, looks up the opposite seat through
 * GetPartner, and leaves through Release or Finish; of these, only Finish clears the used bit.
 * IsOnRickhaw swaps which of two flag objects is active.
 */
using UnityEngine;

/// <summary>
/// 人力車
/// </summary>
public class Rickhaw : DecopartsManager
{
  /// <summary>
  /// 乗車人 
  /// </summary>
  public bool m_IsPlaying;

  /// <summary>
  /// 車のプレイヤーが存在するか
  /// </summary>
  public bool m_IsRiderAssign;

  /// <summary>
  /// Indexed by entry point and sized in Awake. Slot i holds the character riding from entry i, or
  /// null once it has left.
  /// </summary>
  private CharacterState_Decoparts_Rickhaw[] charas; //nullが格納されている間だけは同時使用可能
  /// <summary>
  /// Bit i is set while entry point i is reserved; for example, 0b10 means only entry 1 is taken.
  /// IsUsable sets bits and Finish clears them.
  /// </summary>
  private int used; //0でないとき使用中

  // 進ませるかどうかのフラグオブジェクト
  [SerializeField] private GameObject onRickhaw;
  [SerializeField] private GameObject offRickhaw;

  [SerializeField]
  private Vector3[] m_EntryPoints;
  [SerializeField]
  private Vector3[] m_JumpPoints;
  [SerializeField]
  private Vector3[] m_RidePoints;
  [SerializeField]
  private Vector3 m_LookPoint;

  /// <summary>
  /// もう一人乗客がくじ引きに失敗した時、相手の変化までの待ち時間
  /// </summary>
  [SerializeField]
  public float
    maxWaitTime = 10f;

  /// <summary>
  /// 向かい合い会話の間隔
  /// </summary>
  [SerializeField] public float waitActionInterval = 0.5f;

  /// <summary>
  /// 車に乗った時の止まっている時間
  /// </summary>
  [SerializeField]
  private float minSitTime = 5f;
  [SerializeField]
  private float maxSitTime = 10f;

  [SerializeField]
  private int minTurm = 2;
  [SerializeField]
  private int maxTurm = 4;

  [SerializeField]
  private CharacterState changeState = CharacterState.Decoparts_Rickhaw;

  /// <summary>
  /// [劇団員用]エントリポイントの取得
  /// </summary>
  /// <returns>エントリポイントの配列</returns>
  public override Vector3[] GetEntryPoints()
  {
    return RevisionTurn(m_EntryPoints);
  }


  /// <summary>
  /// 使用中か
  /// </summary>
  public override bool IsBusy()
  {
    return used != 0;
  }

  /// <summary>
  /// 特定のエントリポイントが使用中か
  /// </summary>
  public override bool IsBusyByEntryPoint(int entryPointIndex)
  {
    // Tests only bit entryPointIndex. With used = 0b01, index 0 gives true and index 1 gives
    // false.
    return (1 << entryPointIndex & used) != 0;
  }

  /// <summary>
  /// [劇団員用]使用中かを取得する
  /// 使用中フラグはcharaで格納されている限り。
  /// </summary>
  /// <returns>true:使用中</returns>
  public override bool IsPlayingAnimation()
  {
    return IsAllBusy();
  }

  /// <summary>
  /// パラメータ
  /// </summary>
  public class RoutineParam
  {
    public Vector3 entryPoint;
    public Vector3 jumpPoint;
    public Vector3 ridePoint;
    public Vector3 lookPoint;
    public float minSitTime;
    public float maxSitTime;
    public int characterIndex;
    public int minTurm;
    public int maxTurm;
  }

  public void Finish(RoutineParam param)
  {
    int index = param.characterIndex;
    // Clears only this entry's bit. The & 31 keeps the shift amount in 0–31, the same range C#
    // already applies to int shifts.
    used &= ~(1 << (index & 31));
    this.charas[index] = null;
    // The rider flag is cleared whichever slot finishes, whereas Assign and Release touch it only
    // for slot 0.
    this.m_IsRiderAssign = false;
  }

  /// <summary>
  /// 人力車が進んでるかを切り替える
  /// </summary>
  public void IsOnRickhaw(bool isOn)
  {
    if (isOn)
    {
      onRickhaw.SetActive(true);
      offRickhaw.SetActive(false);
    }
    else
    {
      onRickhaw.SetActive(false);
      offRickhaw.SetActive(true);
    }
  }


  protected override void Awake()
  {
    base.Awake();
    // charas must match m_EntryPoints in length because IsUsable hands out indices from that
    // array.
    this.charas = new CharacterState_Decoparts_Rickhaw[this.m_EntryPoints.Length];
    this.used = 0;
  }

  /// <summary>
  /// 使う
  /// </summary>
  public void Assign(CharacterState_Decoparts_Rickhaw chara,
                     RoutineParam param)
  {
    this.charas[param.characterIndex] = chara;
    // 乗客1
    if (param.characterIndex == 0)
    {
      //  プレイヤーのみ  乗客1の時
      this.m_IsRiderAssign = true;
    }
  }

  public void Release(CharacterState_Decoparts_Rickhaw chara,
                      RoutineParam param)
  {
    int index = param.characterIndex;
    // Compares references, so a slot already reassigned to another character is not cleared by a
    // late Release. The used bit stays set until Finish.
    if ((object)this.charas[index] == (object)chara)
    {
      this.charas[index] = null;
    }
    if (index == 0) this.m_IsRiderAssign = false;
  }

  public CharacterState_Decoparts_Rickhaw GetPartner(RoutineParam param)
  {
    int index = param.characterIndex;
    // Mirrors the index across the array: with two entry points, index 0 pairs with 1 and 1 pairs
    // with 0. The result is null while the partner slot is empty.
    return this.charas[this.m_EntryPoints.Length - 1 - index];
  }

  public int GetPartnerCount(RoutineParam param)
  {
    int count = 0;
    // Counts every occupied slot, including the caller's own; param is not consulted.
    foreach (CharacterState_Decoparts_Rickhaw chara in this.charas)
    {
      if (chara != null) ++count;
    }
    return count;
  }

  /// <summary>
  /// [人間用]使用可能かどうか
  /// </summary>
  protected override DecopartsManager.Param IsUsable(
    Character chara)
  {
    // The character's offset is turned here instead of the entry points, so the distance test
    // happens in the rickshaw's unturned local frame.
    var relativePoint = RevisionTurn(chara.transform.localPosition - transform.localPosition);
    for (int i = 0; i < m_EntryPoints.Length; ++i)
    {
      var ent = 1 << i;
      if ((ent & used) != 0) continue; // 使用中
      if ((m_EntryPoints[i] - relativePoint).sqrMagnitude >
          ENTRY_DISTANCE_LIMIT_SQR) continue; // 届かない距離
      // The bit is reserved here, before the character's state calls Assign, so a later caller
      // skips this entry.
      used |= ent;
      RoutineParam routineParam = new RoutineParam();
      routineParam.entryPoint = TransformPoint(m_EntryPoints[i]);
      routineParam.jumpPoint = TransformPoint(m_JumpPoints[i]);
      routineParam.ridePoint = TransformPoint(m_RidePoints[i]);
      routineParam.lookPoint = TransformPoint(m_LookPoint);
      routineParam.minSitTime = this.minSitTime;
      routineParam.maxSitTime = this.maxSitTime;
      routineParam.minTurm = this.minTurm;
      routineParam.maxTurm = this.maxTurm;
      // characterIndex is the key that Assign, Release, GetPartner and Finish use into charas and
      // used.
      routineParam.characterIndex = i;
      return CreateParam(changeState, routineParam);
    }
    // Null when every entry is reserved or none lies within ENTRY_DISTANCE_LIMIT_SQR.
    return null;
  }
}
