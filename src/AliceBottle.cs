/*
 * Runs a bottle decoration that characters enter through entry points and then jump into.
 * Occupancy is a bitmask named used, with bit i for entry point i. IsUsable sets a bit and returns
 * a RoutineParam with turn-corrected entry, middle and action points plus the point's ActionState,
 * and Finish clears that bit again. The lid animation and two coroutines fade the lid sprite and
 * then the water sprite in or out. KillPlay drops the routes and the actor, resets the lid, fades
 * it and the water back in and hides the water root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class AliceBottle : DecopartsManager
{
    [System.Serializable]
    public class RoutineParam
    {
        public ActionState State;
        public Vector3 entryPoint;
        public Vector3 middlePoint;
        public Vector3 actionPoint;

        public int index;
        public int useFlag;
        public bool ready;
    }
    public enum ActionState
    {
        ACTOR,
        VISITOR,
    }
    public enum ActorStateType
    {
        BOTTLE,
        BATH,
    }

    [SerializeField]
    List<RoutineParam> m_HasRoute;              // アクターが向かうべきパス
    [SerializeField]
    Character m_Actor;                          // アクターを固定
    [SerializeField]
    ActorStateType m_ActorStateType;            // アクターのステートタイプ

    [SerializeField]
    Vector3[] m_EntryPoints;                    // 目標地点
    [SerializeField]
    Vector3[] m_MiddlePoints;                   // 中間地点
    [SerializeField]
    Vector3[] m_ActionPoints;                   // 最終目標地点（アクター用）
    [SerializeField]
    ActionState[] m_States;                     // 中間、乗り込み調整用

    [SerializeField]
    float m_limitTime;                          // 時間制限

    [SerializeField]
    bool simultaneousUse;                       // 同時使用許可

    /// <summary>
    /// Bitmask of claimed entry points: entry point i owns the value 1 &lt;&lt; i.
    /// </summary>
    int used;                                   // 乗り込み状態
    public Vector3 JumpOffset;

    public CharacterState changeState = CharacterState.Decoparts_AliceBottle;
    public Vector3 BaseOffset = new Vector3(0.0f, 0.0f, 0.012f);    // 当たり判定の調整用（水面へのめり込み防止）
    public float waitTimeOnTop = 0.5f;          // 中間地点からアクター所定へ跳ねる直前の待機
    public float SitTime = 0.4f;                // 跳ね終了時の待機
    public float JumpHeight = 4.0f;             // 跳ねる高度
    [SerializeField]
    float m_WaitTime = 6.0f;                    // アクターの待機時間
    [SerializeField]
    float m_MinPlayTime = 10.0f;                // 滞在最小時間
    [SerializeField]
    float m_MaxPlayTime = 30.0f;                // 滞在最大時間
    [SerializeField]
    float m_FadeTime = 1.2f;                    // 薬剤のフェード時間

    [SerializeField]
    Animation m_Lid;                            // フタのアニメーション
    [SerializeField]
    exSprite m_Water;                           // 薬剤のスプライト
    [SerializeField]
    Vector3 m_LidPos;                           // フタの位置初期値
    [SerializeField]
    GameObject m_RipplePrefab;                  // 波紋エフェクト用オブジェクト
    [SerializeField]
    Vector3 m_RippleOffset;                     // 波紋エフェクトの位置オフセット
    [SerializeField]
    GameObject m_WaterRoot;                     // Cylyndorオブジェクト親（画面外に移動する段階で表示をOFFにする目印）

    [SerializeField]
    private bool enableBaseRoute;

    public float WaitTime { get { return m_WaitTime; } }
    public float LimitTime { get { return m_limitTime; } set { m_limitTime = value; } }
    public ActorStateType StateType { get { return m_ActorStateType; } }
    public Character Actor { get { return m_Actor; } set { m_Actor = value; } }

    /// <summary>パスを設定</summary>
    public void AddHasRoute(RoutineParam pRoute)
    {
        m_HasRoute.Add(pRoute);
    }
    /// <summary>エントリーポイントを取得する</summary>
    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(this.m_EntryPoints);
    }
    /// <summary>
    /// 使用中ならばTRUEが返る
    /// </summary>
    public override bool IsBusy()
    {
        return used != 0;
    }
    /// <summary>
    /// フル入場状態ならTRUE(捨てパラメータ)
    /// </summary>
    public override bool IsAllBusy()
    {
        // With simultaneous use, full means every entry point bit is set: 3 points give (1 << 3) -
        // 1 = 7, binary 111. Without it, any set bit counts as full.
        return (!simultaneousUse && used != 0) || (simultaneousUse && used == ((1 << m_EntryPoints.Length) - 1));
    }
    /// <summary>
    /// 使用中は生成を行わないのでTRUEが返る
    /// </summary>
    public override bool IsPlayingAnimation()
    {
        // Without simultaneous use, any occupant blocks spawning; with it, only a full bottle
        // does.
        return !simultaneousUse ? IsBusy() : IsAllBusy();
    }
    /// <summary>
    /// 指定エントリーポイントが使用中かどうか
    /// </summary>
    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        if (simultaneousUse)
        {
            // Tests only the bit for this entry point, so other occupied points do not block it.
            return (((1 << entryPointIndex) & used) != 0);
        }
        else
        {
            return (used != 0);
        }
    }

    protected override void Awake()
    {
        // 基礎の初期化を行う
        base.Awake();

        used = 0;
        m_HasRoute = new List<RoutineParam>();
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public void Finish(int pFlag, int pIndex)
    {
        // Clears only the bits in pFlag, which is the useFlag handed out by IsUsable, so other
        // occupants stay registered.
        used &= ~pFlag;
        // The time limit is reset on every release, whichever entry point is released.
        m_limitTime = 0.0f;

        if (pIndex == 0) // 何も流れていないパス(仮)
        {
            m_HasRoute.Clear();
        }
    }

    /// <summary>
    /// GetParamを利用しなくなった時の処理
    /// </summary>
    public void ResetCharacter()
    {
        if (this.m_Actor != null)
        {
            this.m_Actor = null;
        }
    }

    /// <summary>
    /// 水面オブジェの可視状態を切り替える
    /// </summary>
    public void ToggleWaterRoot(bool pVisible)
    {
        // SetActive is called only when the state really changes; a missing water root makes this
        // do nothing.
        if (this.m_WaterRoot != null)
        {
            if (pVisible)                           // 表示
            {
                if (!m_WaterRoot.activeSelf)
                {
                    this.m_WaterRoot.SetActive(pVisible);
                }
            }
            else                                    // 非表示
            {
                if (m_WaterRoot.activeSelf)
                {
                    this.m_WaterRoot.SetActive(pVisible);
                }
            }
        }
    }

    /// <summary>
    /// 波紋エフェクトを生成
    /// </summary>
    public void RippleCreate(Vector3 pPoint)
    {
        if (m_RipplePrefab != null)
        {
            // A new ripple is created on every call; the position is the world point plus the
            // turn-corrected offset.
            GameObject _temp = GameObject.Instantiate(m_RipplePrefab) as GameObject;
            _temp.transform.position = pPoint + RevisionTurn(m_RippleOffset);
            _temp.transform.rotation = Quaternion.identity;
            // This SetParent is called on the GameObject with this part's transform.
            _temp.SetParent(transform);
            _temp.SetActive(true);
        }
    }
    /// <summary>
    /// 強制的にプレイを終了する
    /// </summary>
    public void KillPlay()
    {
        // Order of steps: routes are cleared and the actor dropped first, then the lid is stopped
        // and put back, then the lid and water fade in while the water root is hidden.
        m_HasRoute.Clear();
        ResetCharacter();
        ToggleLid(false, false);
        StartCoroutine(_Fade(true));
        ToggleWaterRoot(false);
    }

    /// <summary>
    /// 蓋と薬剤のアニメーションを切り替える
    /// </summary>
    public void ToggleLid(bool pPlay = true, bool pReverse = false)
    {
        if (m_Lid == null)
        {
            return;
        }

        if (pPlay)
        {
            // Both branches below play the chosen name, so the clip depends only on pReverse.
            string _animName = !pReverse ? "ALICEBOTTLE_LID" : "ALICEBOTTLE_LID_REVERSE";

            if (!pReverse)
            {
                m_Lid.Play(_animName);
            }
            else
            {
                m_Lid.Play(_animName);
            }


            // The fade direction follows pReverse: the forward clip fades the lid and water out,
            // and the reverse clip fades them back in.
            StartCoroutine(_Fade(pReverse));
        }
        else
        {
            m_Lid.Stop();
            // Stopping leaves the lid wherever the clip left it, so its position is restored from
            // m_LidPos.
            m_Lid.transform.localPosition = m_LidPos;
        }
    }

    IEnumerator _Fade(bool pVisible)
    {
        // Alpha rises or falls linearly with elapsed frame time: with a 1.2 s fade, 0.6 s in gives
        // alpha 0.5. If m_FadeTime is zero or less, the loop is skipped and only the final enable
        // state is applied.
        for (float _t = 0.0f; _t < m_FadeTime; _t += Time.deltaTime)
        {
            if (pVisible)
            {
                m_Lid.gameObject.GetComponent<exSprite>().enabled = pVisible;
                m_Lid.gameObject.GetComponent<exSprite>().color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.0f), Color.white, _t / m_FadeTime);
            }
            else
            {
                m_Lid.gameObject.GetComponent<exSprite>().color = Color.Lerp(Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f), _t / m_FadeTime);
            }

            yield return null;
        }

        m_Lid.gameObject.GetComponent<exSprite>().enabled = pVisible;

        // The water fade starts only after the lid fade has finished, so the two fades run one
        // after the other.
        yield return StartCoroutine(_FadeWater(pVisible));
    }

    IEnumerator _FadeWater(bool pVisible)
    {
        for (float _t = 0.0f; _t < m_FadeTime; _t += Time.deltaTime)
        {
            if (pVisible)
            {
                m_Water.enabled = pVisible;
                m_Water.color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.0f), Color.white, _t / m_FadeTime);
            }
            else
            {
                m_Water.color = Color.Lerp(Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f), _t / m_FadeTime);
            }

            yield return null;
        }

        m_Water.enabled = pVisible;

        yield return null;
    }
    /// <summary>
    /// プレイ時間を返す
    /// </summary>
    public float GetPlayTime()
    {
        // Float Random.Range can return either bound, so the play time lies between the minimum
        // and maximum inclusive.
        return UnityEngine.Random.Range(m_MinPlayTime, m_MaxPlayTime);
    }

    protected override Param IsUsable(Character chara)
    {
        // Without simultaneous use this refuses as soon as any bit is set, because IsAllBusy
        // treats one occupant as full.
        if (IsAllBusy())
        {
            return null;
        }

        var localSrcPos = chara.transform.localPosition - transform.localPosition;

        // m_MiddlePoints, m_ActionPoints and m_States are indexed in parallel, so each needs at
        // least as many elements as m_EntryPoints.
        for (int i = 0; i < m_EntryPoints.Length; i++)
        {
            Vector3 localDestPos = RevisionTurn(m_EntryPoints[i]);
            int useFlag = 1 << i;

            // 使用中ならば
            if ((useFlag & used) != 0)
            {
                continue;
            }
            // 距離規定オーバー
            if ((localDestPos - localSrcPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // 使用始め
            used |= useFlag;
            var param = new RoutineParam();

            param.entryPoint = RevisionTurn(m_EntryPoints[i]);
            param.middlePoint = RevisionTurn(m_MiddlePoints[i]);
            param.actionPoint = RevisionTurn(m_ActionPoints[i]);

            param.State = m_States[i];
            param.useFlag = useFlag;
            param.index = i;

            return CreateParam(changeState, param);
        }

        return null;
    }
}
