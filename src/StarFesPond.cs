/*
 * Manages a pond decoration with two actions chosen by entry point. Index 0 is BOAT, using the
 * boat jump points and waits, and index 1 is STEP_EDGE, using the edge ones. Claimed slots are
 * bits in sits, set by IsUsable and cleared by Finish. Helpers serve the state that receives the
 * param: PlayBoatAnim and StopBoatAnim run the boat clips and put the boat back in place,
 * GetBoatTrans exposes the boat transform, and PlaySplash spawns splash objects and plays a ripple
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarFesPond : DecopartsManager
{
    public enum ActionType
    {
        BOAT,
        STEP_EDGE,

        MAX,
    }

    public enum BoatAnimType
    {
        STAY,
        LANDING,

        MAX,
    }

    /// <summary>
    /// Indexed by BoatAnimType, so the order must stay STAY then LANDING.
    /// </summary>
    private static readonly string[] m_boatAnimName = {"Boat_Staying", "Boat_Landing"};

    #region SerializeField
    [SerializeField]
    private Vector3[] entryPoints;

    /// <summary>
    /// Bit i set means entry point i is claimed.
    /// </summary>
    private int sits;

    [SerializeField]
    private Animation m_boatAnimation;
                         
    [SerializeField]     
    private Vector3[] m_boatJumpPoints;                        
                         
    /// <summary>
    /// The param receives this array reference itself, not a copy, so every param built from it
    /// shares the same waits.
    /// </summary>
    [SerializeField]     
    private float[] m_boatJumpWaits;

    [SerializeField]
    private Vector3[] m_jumpEdgePoints;

    [SerializeField]
    private float[] m_jumpEdgeWaits;

    [SerializeField]
    private GameObject m_splashPrefab;

    [SerializeField]
    private Vector3[] m_splashPosition;

    [SerializeField]
    private float minSitTime = 5.0f;

    [SerializeField]
    private float maxSitTime = 10.0f;

    [SerializeField]
    private CharacterState changeState = CharacterState.Decoparts_StarFesPond; // 状態遷移先
    #endregion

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
        // All-ones mask over the entry points; 2 points give 3, so both bits must be set for all
        // busy.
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
        base.Awake();

        sits = 0;
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void Finish(int useMask)
    {
        sits &= ~useMask;
    }

    public void PlayBoatAnim(BoatAnimType _type)
    {
        // Plays the clip named for _type, then records the boat's local position for StopBoatAnim
        // to restore.
        m_boatAnimation.Play(m_boatAnimName[(int)_type]);

        m_animBasePos = m_boatAnimation.transform.localPosition;
    }

    public void StopBoatAnim()
    {
        // The position is restored only while a clip is still playing; after a clip ends by itself
        // the boat is left where it is.
        if (m_boatAnimation.isPlaying)
        {
            m_boatAnimation.Stop();
            m_boatAnimation.transform.localPosition = m_animBasePos;
        }
    }

    public Transform GetBoatTrans()
    {
        return m_boatAnimation.transform;
    }

    public void PlaySplash()
    {
        if (m_splashPrefab == null)
        {
            return;
        }

        foreach (var splashPos in m_splashPosition)
        {
            // One splash per configured position, parented to this object and placed at the turned
            // offset.
            GameObject splashObject = Instantiate(m_splashPrefab) as GameObject;
            splashObject.transform.parent = transform;
            splashObject.transform.localPosition = RevisionTurn(splashPos);
        }

        SoundManager.GetInstance().Play(SoundManager.SE.Ripple);
    }

    /// <summary>
    /// 戦場の遷移想定？
    /// </summary>
    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        // Character position relative to this object; only x and y are compared below.
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
        for (int i = 0, imax = entryPoints.Length; i < imax; ++i)
        {
            Vector3 p = RevisionTurn(entryPoints[i]);
            int mask = 1 << i;

            // 2個以上はスルー
            if (i >= 2)
            {
                // The search ends here, so indexes 2 and later never map to ActionType values
                // beyond STEP_EDGE.
                break;
            }

            if ((sits & mask) != 0)
            {
                continue;
            }

            Vector2 diff = new Vector2(p.x - charaPos.x, p.y - charaPos.y);
            float magnitude = diff.sqrMagnitude;
            if (magnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // The index picks both actionType and the jump data: 0 uses the boat arrays and 1 the
            // edge arrays.
            var param = new RoutineParam
            {
                entryPoint = p,
                actionType = (ActionType)i,
                useMask = mask,
                jumpWaitTimes = (i == 0) ? m_boatJumpWaits : m_jumpEdgeWaits,
            };

            // Jump points are passed through RevisionTurn one by one into a fresh list, unlike the
            // waits, which stay a shared array.
            Vector3[] jPoints = (i == 0) ? m_boatJumpPoints : m_jumpEdgePoints;
            foreach (var jumpPoint in jPoints)
            {
                param.jumpPoints.Add(RevisionTurn(jumpPoint));
            }

            // Claims the slot before returning; the first matching entry point wins.
            sits |= param.useMask;

            return CreateParam(changeState, param);
        }

        return null;
    }


    //-----------------------------------------------------------
    //	class
    //-----------------------------------------------------------

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public List<Vector3> jumpPoints = new List<Vector3>();
        public float[] jumpWaitTimes;
        public int useMask;
        public ActionType actionType;
    }

    /// <summary>
    /// Boat local position saved by PlayBoatAnim; it is zero until the first play.
    /// </summary>
    private Vector3 m_animBasePos = Vector3.zero;
}
