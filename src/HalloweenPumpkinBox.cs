/*
 * Lets characters use a pumpkin box that has one entry point, counting occupants against
 * m_MaxEnteringCount. IsUsable increments m_EnteringCount and hands over a RoutineParam. It
 * carries the turned jump, sleep and exit points, the lid and parent Animation components, and the
 * timing and rate settings. Finish decrements the count and snaps the lid back to its rest pose.
 * Every busy query comes down to whether the count has reached the maximum, so the entry index is
 * never used.
 */
using UnityEngine;

public class HalloweenPumpkinBox : DecopartsManager {
    [SerializeField]
    private Vector3 m_EntryPoint;
    [SerializeField]
    private Vector3 m_JumpPoint;
    [SerializeField]
    private Vector3 m_SleepPoint;
    [SerializeField]
    private Vector3 m_ExitPoint;

    [SerializeField]
    private int m_MaxEnteringCount = 1;
    [SerializeField]
    private float m_SleepingMinTime = 30f;
    [SerializeField]
    private float m_SleepingMaxTime = 60f;

    [SerializeField]
    private int m_CloseMinTime = 10;
    [SerializeField]
    private int m_CloseMaxTime = 20;

    [SerializeField]
    private int m_SleepLibCloseRate = 50;

    [SerializeField]
    private int m_JumpRate = 50;



    [SerializeField]
    private Animation PumpkinBox_LidAnimation;

    [SerializeField]
    private Animation ParentAnimation;



    /// <summary>
    /// Number of characters inside; raised by IsUsable and lowered by Finish.
    /// </summary>
    private int m_EnteringCount;
    private int m_LockRequestCount;
    private float m_LastExitTime;


    private CharacterState changeState = CharacterState.Decoparts_HalloweenPumpkinBox;

    /// <summary>
    /// Local rest position of the lid, restored by LidSetDefault.
    /// </summary>
    private Vector3 LidDefaultLocalPosition = new Vector3(0f, 1.5f, -0.08f);

    //----------------------------
    // public methods
    //----------------------------

    // エントリーポイントを取得する
    public override Vector3[] GetEntryPoints() {
        // Wraps the single entry point in a one-element array to fit the multi-point interface.
        return RevisionTurn(new[] { m_EntryPoint });
    }

    // 使用中か
    public override bool IsBusy() {
        return m_EnteringCount > 0;
    }

    // 全部使用中か
    public override bool IsAllBusy() {
        return m_EnteringCount >= m_MaxEnteringCount;
    }

    // 指定したエントリーポイントが使われているか
    public override bool IsBusyByEntryPoint(int i) {
        // The box has only one entry, so the index is not consulted.
        return this.IsAllBusy();
    }

    public override bool IsPlayingAnimation() {
        return this.IsAllBusy();
    }

    // Playerからの終了リクエスト
    public void Finish() {
        // The count stays balanced only if each successful IsUsable is matched by exactly one
        // Finish.
        m_EnteringCount--;
        LidSetDefault();
    }

    protected override void Awake() {
        base.Awake();
        m_EnteringCount = 0;
    }

    protected override DecopartsManager.Param IsUsable(Character chara) {
        // With the default m_MaxEnteringCount of 1, one occupant blocks everyone else.
        if (IsAllBusy()) {
            return null;
        }

        // キャラクターの座標
        var charaPos = chara.transform.localPosition - transform.localPosition;

        // 入り口の座標
        var ent = RevisionTurn(m_EntryPoint);

        // The body returns on its first pass either way, so each call admits at most one
        // character.
        for (int i = 0; i < m_MaxEnteringCount; i++) {
            // キャラクターが入り口にいるか
            if ((ent - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
                // A character out of range gets null at once; nothing else is tried.
                return null;
            }

            m_EnteringCount++;

            var param = new RoutineParam();
            param.entryPoint = ent;
            param.jumpPoint = RevisionTurn(m_JumpPoint);
            param.sleepPoint = RevisionTurn(m_SleepPoint);
            param.exitPoint = RevisionTurn(m_ExitPoint);
            // Both Animation references are passed on so the character's routine can drive the lid
            // and the whole box itself.
            param.pumpkinBox_LidAnimation = PumpkinBox_LidAnimation;
            param.sleepingMinTime = m_SleepingMinTime;
            param.sleepingMaxTime = m_SleepingMaxTime;
            param.sleepLibCloseRate = m_SleepLibCloseRate;


            param.jumpRate = m_JumpRate;

            // The integer close times widen into the float fields of RoutineParam here.
            param.closeMinTime = m_CloseMinTime;
            param.closeMaxTime = m_CloseMaxTime;

            param.parentAnimation = ParentAnimation;

            return CreateParam(changeState, param);
        }

        return null;
    }

    public bool IsAnimating() {
        // Reports the Animation on this GameObject, not the lid's.
        return this.GetComponent<Animation>().isPlaying;
    }

    public void LidSetDefault() {
        PumpkinBox_LidAnimation.transform.localPosition = LidDefaultLocalPosition;
        // Rotation is reset in world space, while position is set locally.
        PumpkinBox_LidAnimation.transform.rotation = Quaternion.Euler( Vector3.zero );
    }

    public class RoutineParam {
        public Vector3 entryPoint;
        public Vector3 jumpPoint;
        public Vector3 sleepPoint;
        public Vector3 exitPoint;

        public Animation pumpkinBox_LidAnimation;
        public Animation parentAnimation;

        public float sleepingMinTime;
        public float sleepingMaxTime;

        // Pumpkinの蓋を閉じる確率
        public int sleepLibCloseRate;

        // Pumpkinから飛び出す確率
        public int jumpRate;

        public float closeMinTime;
        public float closeMaxTime;
    }
}
