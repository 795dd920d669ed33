/*
 * Manages a telescope decoration where entry point i pairs with sit point i, and each pair is a
 * slot held as a bit in sits. IsUsable claims the first free pair within range of the character.
 * It passes on the turned entry and sit points and the sit time range, wrapped with changeState.
 * Finish frees the slot's bit.
 */
using UnityEngine;

public class StarFesTelescope : DecopartsManager
{
    #region SerializeField
    [SerializeField]
    private Vector3[] entryPoints;

    [SerializeField]
    private Vector3[] sitPoints;

    /// <summary>
    /// Bit i set means entry point i and sit point i are claimed.
    /// </summary>
    private int sits;

    [SerializeField]
    private CharacterState changeState = CharacterState.Decoparts_StarFesTelescope; // 状態遷移先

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
        // The mask width comes from sitPoints.Length; 3 sit points give 7, so all three bits must
        // be set.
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
        // Clears only the given bits; for example sits 3 with useMask 2 leaves 1.
        sits &= ~useMask;
    }

    /// <summary>
    /// 戦場の遷移想定？
    /// </summary>
    protected override DecopartsManager.Param IsUsable(Character chara)
    {
        Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
        for (int i = 0, imax = entryPoints.Length; i < imax; ++i)
        {
            Vector3 p = RevisionTurn(entryPoints[i]);
            int mask = 1 << i;

            if ((sits & mask) != 0)
            {
                continue;
            }

            // This distance uses the full 3D difference, so z counts too, unlike the x and y check
            // of the other StarFes parts.
            if ((p - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }

            // sitPoints is read with the entry index, so it needs at least as many entries as
            // entryPoints.
            var param = new RoutineParam
            {
                entryPoint = p,
                sitPoint = RevisionTurn(sitPoints[i]),
                useMask = mask,
                minActionTime = this.minSitTime,
                maxActionTime = this.maxSitTime,
            };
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
        public Vector3 sitPoint;
        public int useMask;
        public float minActionTime;
        public float maxActionTime;
    }
}
