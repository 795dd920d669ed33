/*
 * Manages a dome decoration where each entry point is a slot held as a bit in sits. IsUsable
 * claims the first free entry point within range of the character and randomly picks one of two
 * sit types. For type 1 it adds m_wayPoint as a route, then wraps the param with changeState.
 * TapAction starts every particle system, and Finish stops them all while freeing the slot's bit.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarFesDome : DecopartsManager
{
    #region SerializeField
    [SerializeField]
    private Vector3[] entryPoints;

    [SerializeField]
    private Vector3[] sitPoints;

    [SerializeField]
    private List<Vector3> m_wayPoint;

    /// <summary>
    /// Bit i set means entry point i is claimed.
    /// </summary>
    private int sits;

    [SerializeField]
    private List<ParticleSystem> m_particles;

    [SerializeField]
    private CharacterState changeState = CharacterState.Decoparts_StarFesDome; // 状態遷移先

    [SerializeField]
    private float sideSitTime = 0.8f;

    [SerializeField]
    private float sideSitStartTiming = 0.7f;

    [SerializeField]
    private float minSitTime = 5.0f;

    [SerializeField]
    private float maxSitTime = 10.0f;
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
        // The mask width comes from sitPoints.Length; 2 sit points give mask 3, so all busy means
        // bits 0 and 1 are both set.
        int mask = ((1 << sitPoints.Length) - 1);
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

    public override void TapAction()
    {
        foreach(ParticleSystem particle in m_particles)
            particle.Play();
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
        // Frees only this param's bits, then stops every particle system that TapAction starts.
        sits &= ~useMask;

        foreach (ParticleSystem particle in m_particles)
            particle.Stop();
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

            if ((sits & mask) != 0)
            {
                continue;
            }

            Vector2 diff = new Vector2(p.x - charaPos.x, p.y - charaPos.y);
            if (diff.sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // Random.Range with int bounds returns 0 to 99, so 51 to 99 (49 values) give type 0
            // and 0 to 50 (51 values) give type 1. Type also indexes sitPoints, which therefore
            // needs at least two entries.
            int type = (UnityEngine.Random.Range(0, 100) > 50) ? 0 : 1;

            var param = new RoutineParam
            {
                entryPoint = p,
                sitPoint = RevisionTurn(sitPoints[type]),
                type = type,
                useMask = mask,
                minActionTime = this.minSitTime,
                maxActionTime = this.maxSitTime,
            };

            // Only type 1 gets the way points, each passed through RevisionTurn; for type 0
            // wayPoint stays empty.
            if (type == 1)
            {
                foreach (Vector3 point in m_wayPoint)
                {
                    param.wayPoint.Add(RevisionTurn(point));
                }
            }

            // Claims the slot before handing the param on; the first matching entry point wins.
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
        public Vector3 sitPoint;
        /// <summary>
        /// Bit of the claimed entry point, cleared again by Finish.
        /// </summary>
        public int useMask;
        public int type;
        public List<Vector3> wayPoint = new List<Vector3>();
        public float minActionTime;
        public float maxActionTime;
    }
}
