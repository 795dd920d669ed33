/*
 * Manages a castle decoration that hands out one character slot per entry point, each slot tracked
 * as a bit in sits. IsUsable claims the first free entry point near the character and builds a
 * RoutineParam whose routes depend on the slot. Slot 0 walks in through m_enterPoints and out
 * through m_leavePoints. Any other slot climbs through m_climbPoints to m_singPoint and leaves
 * toward entry point 0. Finish, given the param's useMask, clears the bit again, and OpenDoor,
 * CloseDoor and the lump methods switch the door objects and lump sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarFesCastle : DecopartsManager
{
    #region SearializeField
    [SerializeField]
    private Vector3[] entryPoints;

    [SerializeField]
    private List<Vector3> m_climbPoints;

    [SerializeField]
    private Vector3 m_singPoint;

    [SerializeField]
    private List<Vector3> m_enterPoints;

    [SerializeField]
    private List<Vector3> m_leavePoints;

    /// <summary>
    /// Bit i set means entry point i is taken; IsUsable sets it and Finish clears it.
    /// </summary>
    private int sits;

    [SerializeField]
    private float m_climbWaitTime;

    [SerializeField]
    private float m_enterWaitTime;

    [SerializeField]
    private GameObject m_openedDoor;

    [SerializeField]
    private GameObject m_closedDoor;

    [SerializeField]
    private List<exSprite> m_lumpSprites;

    [SerializeField]
    private CharacterState changeState = CharacterState.Decoparts_StarFesCastle; // 状態遷移先
    #endregion
    //-----------------------------------------------------------
    //	enum
    //-----------------------------------------------------------
    public enum ActionType
    {
        ENTER,
        CLIMB,

        MAX,
    }

    //-----------------------------------------------------------
    //	Publicメソッド
    //-----------------------------------------------------------

    /// <summary>
    /// 入場位置取得
    /// </summary>
    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoints);
    }

    /// <summary>
    /// 使用中？
    /// </summary>
    public override bool IsBusy()
    {
        return sits != 0;
    }

    /// <summary>
    /// 全て使用中？
    /// </summary>
    public override bool IsAllBusy()
    {
        // All-ones mask over the entry points: 3 points give 7, and with sits 5 (slots 0 and 2
        // taken) 5 & 7 is 5, not 7, so not all busy.
        int mask = ((1 << entryPoints.Length) - 1);
        return (sits & mask) == mask;
    }

    /// <summary>
    /// 使用中？
    /// </summary>
    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return (sits & (1 << entryPointIndex)) != 0;
    }

    /// <summary>
    /// オブジェアニメがプレイ中？
    /// </summary>
    public override bool IsPlayingAnimation()
    {
        return IsAllBusy();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        // Lump sprites are switched off before base.Awake runs.
        SetLump(false);
        base.Awake();

        sits = 0;
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void Finish(int useMask)
    {
        // Clears only the bits in useMask, so other claimed slots stay set; for example sits 5
        // with useMask 1 leaves 4.
        sits &= ~useMask;
    }

    public void OpenDoor()
    {
        m_closedDoor.SetActive(false);
        m_openedDoor.SetActive(true);
    }

    public void CloseDoor()
    {
        m_closedDoor.SetActive(true);
        m_openedDoor.SetActive(false);
    }

    public void SetLump(bool isEnable)
    {
        foreach (var sprite in m_lumpSprites)
        {
            sprite.enabled = isEnable;
        }
    }

    public void SetLumpAlpha(float a)
    {
        foreach (var sprite in m_lumpSprites)
        {
            // The tint stays white, so only the alpha changes, and the same alpha goes to every
            // lump sprite.
            sprite.color = new Color(1, 1, 1, a);
        }
    }

    /// <summary>
    /// 戦場の遷移想定？
    /// </summary>
    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        // Character position relative to this object; only x and y are compared below, so z never
        // blocks entry.
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
        for (int i = 0, imax = entryPoints.Length; i < imax; ++i)
        {
            Vector3 p = RevisionTurn(entryPoints[i]);
            int mask = 1 << i;

            // A claimed slot is skipped, so two characters never share an entry point.
            if ((sits & mask) != 0)
            {
                continue;
            }

            Vector2 diff = new Vector2(p.x - charaPos.x, p.y - charaPos.y);
            if (diff.sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // The slot index doubles as the action: 0 is ENTER with m_enterWaitTime, and any other
            // index uses m_climbWaitTime.
            var param = new RoutineParam
            {
                type = (ActionType)i,
                entryPoint = p,
                useMask = mask,
                waitTime = i == 0 ? m_enterWaitTime : m_climbWaitTime,
            };

            if (i == 0)
            {
                foreach (Vector3 point in m_enterPoints)
                {
                    param.inPoints.Add(RevisionTurn(point));
                }

                foreach (Vector3 point in m_leavePoints)
                {
                    param.outPoints.Add(RevisionTurn(point));
                }
            }
            else
            {
                foreach (Vector3 point in m_climbPoints)
                {
                    param.inPoints.Add(RevisionTurn(point));
                }

                // The sing point is appended after the climb route, so it is the last in point,
                // and the way out is entry point 0.
                param.inPoints.Add(RevisionTurn(m_singPoint));
                param.outPoints.Add(RevisionTurn(entryPoints[0]));
            }

            // Claimed before returning; the first matching slot wins and later ones are not tried.
            sits |= param.useMask;

            return CreateParam(changeState, param);
        }

        // No free entry point lies within range of the character.
        return null;
    }

    //-----------------------------------------------------------
    //	class
    //-----------------------------------------------------------

    public class RoutineParam
    {
        public ActionType type;
        public Vector3 entryPoint;
        /// <summary>
        /// Bit of the claimed slot, to pass back to Finish.
        /// </summary>
        public int useMask;
        public List<Vector3> inPoints = new List<Vector3>();
        public List<Vector3> outPoints = new List<Vector3>();
        public float waitTime;
    }
}
