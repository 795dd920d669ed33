/*
 * Drives a character through sitting at one of four seats of a table decoration and then leaving
 * it. DecopartsRoutine stores the routine argument and the table in fields, walks the character to
 * sitStartPoint, sits at sitPoint, waits, stands and walks to entryPoint. When teaPourFlag is set,
 * it also plays seat-specific tea and teapot animations chosen by param.index. OnFinished and
 * OnDecopartsMoving show the shadow again and call Finish on the table through the same two
 * fields. On interruption, ResetTable first returns every seat's tea animation to its default.
 */
using System.Collections;
using UnityEngine;

public class CharacterState_Decoparts_Table : CharacterState_DecopartsBase
{
    // 座席の数
    private const int SEATCOUNT = 4;

    /// <summary>
    /// Both fields stay null until DecopartsRoutine runs, so the end and interruption handlers
    /// check them before calling Finish.
    /// </summary>
    private Table table;                                //!< 机本体
    private Table.RoutineParam param;                   //!< 保存用Routine用引数

    //! コンストラクタ.
    public CharacterState_Decoparts_Table(Character chara, CharacterAnimeManager anime, object param, bool resume)
        : base(chara, anime, CharacterState.Decoparts_Table) {
    }

    //! 処理終了.
    public override void OnFinished() {

        // Finish is skipped when the state ends before DecopartsRoutine has stored the table and
        // its argument.
        if (table != null && param != null) {
            table.Finish(param);
        }

        // 影を表示する
        animeManager.SetActiveShadow(true);

        RestoreShadow();

        base.OnFinished();
    }

    /** @brief 中断時の移動先 */
    protected override IEnumerator OnDecopartsMoving() {
        // This override has no yield, so these steps run as soon as it is called, before the
        // returned base enumerator is stepped. Tea animations are reset only when the tea flow was
        // chosen, and ResetTable relies on table, which DecopartsRoutine sets right after param.
        if (param != null && param.teaPourFlag) {
            ResetTable();
        }

        // 影を表示する
        animeManager.SetActiveShadow(true);

        RestoreShadow();

        if (table != null && param != null) {
            table.Finish(param);
        }

        return base.OnDecopartsMoving();
    }


    
    // 机のポットのアニメーションをリセットする.
    public void ResetTable() {
        // Plays the default tea animation on every seat 0 to 3, not only the seat in use; table
        // must already be set.
        for (int i = 0; i < SEATCOUNT; i++) {
            table.PlayTeaAnimationDefault(i);
        }
    }

    //! デコパーツのルーチン.
    protected override IEnumerator DecopartsRoutine(object param_, bool resumed) {

        // The explicit casts throw if the argument or the attached decoration is of another type.
        param = (Table.RoutineParam)param_;
        table = (Table)decoparts;

        // KeepGotoNoNormalize starts the move, and yield return null suspends this iterator until
        // its driver steps it again, the pattern used after every queued action below. Facing is
        // then taken from sitStartPoint minus sitPoint, the direction from the seat back toward
        // the start point.
        KeepGotoNoNormalize(param.sitStartPoint);
        yield return null;

        // キャラクターの方向を決める.
        character.Direction = character.GetDirectionByVector(param.sitStartPoint - param.sitPoint);

        // 座る
        PlayAnimeAndMoveAsync(CharaAnime.Sitdown2, param.sitPoint, table.sittingTime);
        yield return null;

        // 視線合わせ
        SetLookDirection(param.lookPoint);

        // 影消去
        animeManager.SetActiveShadow( false );

        // 移動
        if (param.teaPourFlag) {
            // param.index picks the seat: 0 and 1 only play a tea animation while sitting, and 2
            // and 3 also pour from the left or right teapot. An index outside 0 to 3 matches no
            // case, so the routine ends while still seated. The shadow hidden above stays off in
            // these branches until OnFinished or OnDecopartsMoving shows it.
            switch (param.index)    {
                // 左上
                case 0:
                    // 座って待機
                    PlayLoop(CharaAnime.Sit2);
                    // The seat's tea animation runs from here until PlayTeaAnimationEnd, which is
                    // called only after the walk to entryPoint.
                    table.PlayTeaAnimationBegin(0);
                    // Float Random.Range includes both ends, so the stay lasts between minSitTime
                    // and maxSitTime seconds.
                    float sitTime0 = Random.Range(table.minSitTime, table.maxSitTime);
                    WaitForSecondWithRequestingAbort(sitTime0);
                    yield return null;

                    // 座る状態から元の立ち位置に戻る。
                    SetLookDirection(param.sitStartPoint);
                    PlayAnimeAndMoveAsync(CharaAnime.Situp2, param.sitStartPoint, table.sittingTime);
                    yield return null;

                    // 最終地点まで移動
                    GotoRunningOrWalkNoNormalizeIfAbort(param.entryPoint);

                    // アニメーションをストップ
                    table.PlayTeaAnimationEnd(0);

                    yield return null;
                    break;
                // 右上
                case 1:
                    // 座って待機
                    PlayLoop(CharaAnime.Sit2);
                    table.PlayTeaAnimationBegin(1);
                    float sitTime1 = Random.Range(table.minSitTime, table.maxSitTime);
                    WaitForSecondWithRequestingAbort(sitTime1);
                    yield return null;

                    // 座る状態から元の立ち位置に戻る。
                    SetLookDirection(param.sitStartPoint);
                    PlayAnimeAndMoveAsync(CharaAnime.Situp2, param.sitStartPoint, table.sittingTime);
                    yield return null;

                    // 最終地点まで移動
                    GotoRunningOrWalkNoNormalizeIfAbort(param.entryPoint);

                    // アニメーションをストップ
                    table.PlayTeaAnimationEnd(1);

                    yield return null;
                    break;
                // 左下
                case 2:
                    // 座って待機
                    PlayLoop(CharaAnime.Sit2);
                    WaitForSecondWithRequestingAbort(1.0f);
                    yield return null;


                    // ポットのアニメーション開始
                    PlayLoopOnlyOnce(CharaAnime.TeaPourBegin);
                    // Pouring is three timed phases (begin 0.25 s, middle 3.0 s, end 0.25 s), with
                    // the character and left teapot animations started together in each.
                    table.PlayTeapotBeginAnimationL();
                    yield return null;
                    WaitForSecondWithRequestingAbort(0.25f);
                    yield return null;

                    // ポットのアニメーション
                    PlayLoopOnlyOnce(CharaAnime.TeaPourMiddle);
                    table.PlayTeapotMiddleAnimationL();
                    // This seat's tea animation starts during the middle pour phase, not at
                    // sit-down as for seats 0 and 1.
                    table.PlayTeaAnimationBegin(2);
                    yield return null;
                    WaitForSecondWithRequestingAbort(3.0f);
                    yield return null;

                    // ポットのアニメーション終了
                    PlayLoopOnlyOnce(CharaAnime.TeaPourEnd);
                    table.PlayTeapotEndAnimationL();
                    yield return null;
                    WaitForSecondWithRequestingAbort(0.25f);
                    yield return null;

                    // Fidget loop: each pass shakes with a 74% chance (rolls 26 to 99 of 0 to 99)
                    // for 1 to 4 repeats, otherwise sits 2 to 10 s. It repeats while the roll is
                    // above 10 (89%) and no abort is requested, so it always runs at least once
                    // and averages about nine passes (1 / 0.11).
                    do {
                        // ガタガタする.
                        if (Random.Range(0, 100) > 25) {
                            int repeat = Random.Range(1, 5);
                            PlayAnimeAsync(CharaAnime.SitShake, repeat, false);
                            yield return null;
                        }
                        // 座り.
                        else {
                            PlayLoop(CharaAnime.Sit2);
                            float sitTime = Random.Range(2.0f,10.0f);
                            WaitForSecondWithRequestingAbort(sitTime);
                            yield return null;
                        }

                    } while (Random.Range(0, 100) > 10 && !(RequestingAbort()));

                    // A final sit of minSitTime to maxSitTime seconds follows the fidgeting before
                    // standing.
                    PlayLoop(CharaAnime.Sit2);
                    float lastSitTime1 = Random.Range(table.minSitTime, table.maxSitTime);
                    WaitForSecondWithRequestingAbort(lastSitTime1);
                    yield return null;

                    // 座る状態から元の立ち位置に戻る。
                    SetLookDirection(param.sitStartPoint);
                    PlayAnimeAndMoveAsync(CharaAnime.Situp2, param.sitStartPoint, table.sittingTime);
                    yield return null;

                    // 最終地点まで移動
                    GotoRunningOrWalkNoNormalizeIfAbort(param.entryPoint);

                    // アニメーションをストップ
                    table.PlayTeaAnimationEnd(2);

                    yield return null;
                    break;

                // 右下
                case 3:
                    // 座って待機
                    PlayLoop(CharaAnime.Sit2);
                    WaitForSecondWithRequestingAbort(1.0f);
                    yield return null;

                    // ポットのアニメーション開始
                    PlayLoopOnlyOnce(CharaAnime.TeaPourBegin);
                    // Same pour sequence as seat 2, but with the right teapot and a 2.0 s middle
                    // phase.
                    table.PlayTeapotBeginAnimationR();
                    yield return null;
                    WaitForSecondWithRequestingAbort(0.25f);
                    yield return null;

                    // ポットのアニメーション
                    PlayLoopOnlyOnce(CharaAnime.TeaPourMiddle);
                    table.PlayTeapotMiddleAnimationR();
                    table.PlayTeaAnimationBegin(3);
                    yield return null;
                    WaitForSecondWithRequestingAbort(2.0f);
                    yield return null;

                    // ポットのアニメーション終了
                    PlayLoopOnlyOnce(CharaAnime.TeaPourEnd);
                    table.PlayTeapotEndAnimationR();
                    yield return null;
                    WaitForSecondWithRequestingAbort(0.25f);
                    yield return null;

                    // Same fidget odds and exit rule as seat 2's loop.
                    do {
                        // ゆらゆら
                        if (Random.Range(0, 100) > 25) {
                            int repeat = Random.Range(1, 5);
                            PlayAnimeAsync(CharaAnime.SitShake, repeat, false);
                            yield return null;
                        }
                        // 座り
                        else {
                            PlayLoop(CharaAnime.Sit2);
                            float sitTime = Random.Range(2.0f, 10.0f);
                            WaitForSecondWithRequestingAbort(sitTime);
                            yield return null;
                        }
                    } while (Random.Range(0, 100) > 10 && !(RequestingAbort()));

                    // 待機
                    PlayLoop(CharaAnime.Sit2);
                    float lastSitTime2 = Random.Range(table.minSitTime, table.maxSitTime);
                    WaitForSecondWithRequestingAbort(lastSitTime2);
                    yield return null;

                    // 座る状態から元の立ち位置に戻る。
                    SetLookDirection(param.sitStartPoint);
                    PlayAnimeAndMoveAsync(CharaAnime.Situp2, param.sitStartPoint, table.sittingTime);
                    yield return null;

                    // 最終地点まで移動
                    GotoRunningOrWalkNoNormalizeIfAbort(param.entryPoint);

                    // アニメーションをストップ
                    table.PlayTeaAnimationEnd(3);

                    yield return null;
                    break;
            }
        }
        else {
            // 座る待機
            PlayLoop(CharaAnime.Sit2);
            float sitTime = Random.Range(table.minSitTime, table.maxSitTime);
            WaitForSecondWithRequestingAbort(sitTime);
            yield return null;

            // 座る状態から元の立ち位置に戻る。
            SetLookDirection(param.sitStartPoint);
            PlayAnimeAndMoveAsync(CharaAnime.Situp2, param.sitStartPoint, table.sittingTime);
            // Only this branch shows the shadow again before leaving; the tea branches keep it
            // hidden until the state ends.
            yield return null;

            // 影表示
            animeManager.SetActiveShadow(true);

            // 最終地点まで移動
            GotoRunningOrWalkNoNormalizeIfAbort(param.entryPoint);
            yield return null;
        }
    }


    
}
