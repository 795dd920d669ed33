/*
 * Runs the plain seated stay at a four-seat table: walk to sitStartPoint, sit at sitPoint facing
 * lookPoint, wait a random minSitTime to maxSitTime seconds, stand and walk to entryPoint.
 * DecopartsRoutine stores the table and argument in fields that OnFinished and OnDecopartsMoving
 * check before calling Finish on the table.
 */
using System.Collections;
using UnityEngine;

public class CharacterState_Decoparts_TableFourNonAction : CharacterState_DecopartsBase
{
    // 座席の数
    private const int SEATCOUNT = 4;

    /// <summary>
    /// Null until DecopartsRoutine runs; both handlers skip Finish in that case.
    /// </summary>
    private TableFourNonAction m_Table;                             //!< 机本体
    private TableFourNonAction.RoutineParam m_Param;                //!< 渡すパラメータ

    //! コンストラクタ.
    public CharacterState_Decoparts_TableFourNonAction(Character chara, CharacterAnimeManager anime, object param, bool resume)
        : base(chara, anime, CharacterState.Decoparts_TableFourNonAction) {
    }

    //! 処理終了.
    public override void OnFinished() {

        if (m_Table != null && m_Param != null) {
            m_Table.Finish(m_Param);
        }

        base.OnFinished();
    }

    /** @brief 中断時の移動先 */
    protected override IEnumerator OnDecopartsMoving() {

        // No yield here, so Finish runs immediately when this is called, before the base
        // enumerator is stepped.
        if (m_Table != null && m_Param != null) {
            m_Table.Finish(m_Param);
        }

        return base.OnDecopartsMoving();
    }
    
    //! デコパーツのルーチン.
    protected override IEnumerator DecopartsRoutine(object param_, bool resumed) {

        m_Param = (TableFourNonAction.RoutineParam)param_;
        m_Table = (TableFourNonAction)decoparts;

        KeepGotoNoNormalize(m_Param.sitStartPoint);
        yield return null;

        // キャラクターの方向を決める.
        character.Direction = character.GetDirectionByVector(m_Param.sitStartPoint - m_Param.sitPoint);

        // 座る
        PlayAnimeAndMoveAsync(CharaAnime.Sitdown2, m_Param.sitPoint, m_Table.sittingTime);
        yield return null;

        // 視線合わせ
        SetLookDirection(m_Param.lookPoint);

        // 座る待機
        PlayLoop(CharaAnime.Sit2);
        // Float Random.Range includes both bounds.
        float sitTime = Random.Range(m_Table.minSitTime, m_Table.maxSitTime);
        WaitForSecondWithRequestingAbort(sitTime);
        yield return null;

        // 座る状態から元の立ち位置に戻る。
        SetLookDirection(m_Param.sitStartPoint);
        PlayAnimeAndMoveAsync(CharaAnime.Situp2, m_Param.sitStartPoint, m_Table.sittingTime);
        yield return null;

        // 最終地点まで移動
        GotoRunningOrWalkNoNormalizeIfAbort(m_Param.entryPoint);
        yield return null;
    }

}
