/*
 * Seats characters on an umbrella part, with one slot per entry point tracked as a bit in sits,
 * and spawns rain while anyone is seated. IsUsable picks the first free entry within reach, sets
 * its bit and returns a RoutineParam whose useMask is that bit, so Finish(useMask) frees the slot.
 * While IsBusy holds, Update starts a CreateRainDrop coroutine whenever none is waiting. The
 * coroutine waits m_RainDropInterval and clears the waiting flag, then instantiates a rain line
 * and a rain drop at one shared random index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Bigサイズに座る傘クラス。
/// </summary>
public class BigUmbrella : DecopartsManager
{
    /// <summary>
    /// State passed to CreateParam, so a prefab can send characters to a state other than the
    /// default one.
    /// </summary>
    [SerializeField] CharacterState changeState = CharacterState.Decoparts_BigUmbrella;
    
    // 入口座標
    [SerializeField]
    private Vector3[] entryPoints; 

    // 座る座標
    [SerializeField]
    private Vector3[] sitPoints;    
    
    [SerializeField]
    private float sideSitTime = 0.8f;    

    [SerializeField]
    private float sideSitStartTiming = 0.7f;

    // 最小の利用時間
    [SerializeField]
    private float minSitTime = 5f;

    // 最大の利用時間
    [SerializeField]
    private float maxSitTime = 10f;

    // 寝る確率
    [SerializeField]
    private int sleepPro = 50;

    // 座っているキャラ数
    int sits = 0;

    [SerializeField] GameObject m_RainLine = null;
    [SerializeField] List<Transform> m_RainLinePoints;
    [SerializeField] GameObject m_RainDrop = null;
    [SerializeField] List<Transform> m_RainDropPoints;
    [SerializeField] float m_RainDropInterval = 1.5f;
    bool m_RainDropWaiting;



    public BigUmbrella()
    {
    }

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoints);
    }

    public override bool IsBusy()
    {
        return sits != 0;
    }

    public override bool IsAllBusy()
    {
        // Mask over the sitPoints count: with 2 seats the mask is 3, and the umbrella is full only
        // when bits 0 and 1 are both set.
        int mask = (1 << sitPoints.Length) - 1;
        return (sits & mask) == mask;
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return (sits & (1 << entryPointIndex)) != 0;
    }

    public override bool IsPlayingAnimation()
    {
        return IsAllBusy();
    }

    protected override void Awake()
    {
        base.Awake();

        sits = 0;
    }


    public void Finish(int useMask)
    {
        // useMask is the bit from RoutineParam.useMask, not a slot index.
        sits &= ~useMask;
    }

    protected override void Update()
    {
        base.Update();

        // Rain only falls while at least one seat is taken, one drop per m_RainDropInterval.
        if (!IsBusy() || m_RainDropWaiting)
        {
            return;
        }
        // Set before the coroutine starts, so later frames return early until CreateRainDrop
        // clears the flag after its wait.
        m_RainDropWaiting = true;
        StartCoroutine(CreateRainDrop());
    }

    /// <summary>
    /// Determines whether [is usable] [the specified character].
    /// </summary>
    /// <param name="chara">The chara.</param>
    /// <returns>
    ///   The routine parameter if usable; otherwise, <c>null</c>.
    /// </returns>
    protected override Param IsUsable(Character chara)
    {
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;

        for (int i = 0; i < entryPoints.Length; ++i)
        {
            // エントリポイントは使用中フラグの添え字にもなる
            Vector3 entryPoint = RevisionTurn(entryPoints[i]);
            // sitPoints is read at the same index, so it needs at least as many elements as
            // entryPoints.
            int mask = 1 << i;
            
            // 使用中は動作出来ない
            if ((sits & mask) != 0)
            {
                continue;
            }

            // 使用範囲外なら無視
            if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            var retParam = new RoutineParam();
            retParam.entryPoint = entryPoint;
            retParam.sitPoint = RevisionTurn(sitPoints[i]);
            retParam.useMask = mask;
            retParam.minActionTime = this.minSitTime;
            retParam.maxActionTime = this.maxSitTime;
            retParam.sleepPro = this.sleepPro;
            
            // create
            sits |= retParam.useMask;
            // The seat bit is set just before CreateParam, so the slot stays reserved until Finish
            // clears it.
            return CreateParam(changeState, retParam);
        }
        return null;
    }

    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3 sitPoint;
        public int useMask;
        public float minActionTime;
        public float maxActionTime;
        public int sleepPro;
    }


    /// <summary>
    /// Create the rain drop.
    /// </summary>
    /// <returns>The rain drop.</returns>
    public IEnumerator CreateRainDrop()
    {
        yield return new WaitForSeconds(m_RainDropInterval);
        m_RainDropWaiting = false;
        // One random index picks both the line position and the drop position, so m_RainLinePoints
        // needs at least as many entries as m_RainDropPoints.
        int randomId = UnityEngine.Random.Range(0, m_RainDropPoints.Count);
        
        GameObject rainline = (GameObject)Instantiate(m_RainLine);
        rainline.transform.parent = this.transform;
        rainline.transform.localPosition = m_RainLinePoints[randomId].transform.localPosition;
        
        GameObject raindrop = (GameObject)Instantiate(m_RainDrop);
        raindrop.transform.parent = this.transform;
        raindrop.transform.localPosition = m_RainDropPoints[randomId].transform.localPosition;

        // Unity's null check becomes true once the spawned line object is destroyed; the waiting
        // flag was already cleared, so this loop does not hold up the next drop.
        while (rainline != null)
        {
            yield return null;
        }
    }
}
