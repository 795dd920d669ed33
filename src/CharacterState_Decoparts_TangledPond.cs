/*
 * Moves a character across a pond decoration by scripted jumps. DecopartsRoutine turns the
 * argument's offsets into positions by adding the pond's local position, and runs to
 * jumpStartPoint. It then either jumps into the water to sit for a random time before jumping out
 * to jumpFinishPoint, or hops across three jump points to jumpFinishPoint, and finally walks to
 * exitPoint. Every hop uses three clips: Jump1 in place, Jump2 while following a curved path timed
 * by the clip length, and Jump3 in place. OnFinished and OnDecopartsMoving call Finish with
 * useFlag once the argument is stored.
 */
using System.Collections;
using UnityEngine;

public class CharacterState_Decoparts_TangledPond : CharacterState_DecopartsBase
{
    /// <summary>
    /// Null until DecopartsRoutine runs; both end handlers check it before calling Finish.
    /// </summary>
    private TangledPond.RoutineParam routineParam;                              //!< 保存用Routine用引数
    /// <summary>
    /// Set from GetPosition() when DecopartsRoutine starts.
    /// </summary>
    private Vector3 defaultPosition = Vector3.zero;                             //!< 開始時の位置.

    //! コンストラクタ.
    public CharacterState_Decoparts_TangledPond(Character chara, CharacterAnimeManager anime, object param, bool resume)
        : base(chara, anime, CharacterState.Decoparts_TangledPond) {
    }

    //! 終了処理
    public override void OnFinished() {

        base.OnFinished();

        if (decoparts != null && routineParam != null) {
            ((TangledPond)decoparts).Finish(routineParam.useFlag);
        }
    }
    //! 中断時の移動先.
    protected override IEnumerator OnDecopartsMoving() {
        // This method is an iterator, so nothing here runs until it is first stepped; the base
        // move is handed off first, then playing is cleared and the pond finished.
        RunAsyncAndBlockedResume(base.OnDecopartsMoving());

        playing = false;

        if (decoparts != null && routineParam != null) {
            ((TangledPond)decoparts).Finish(routineParam.useFlag);
        }
        yield return null;
    }

    //! デコパーツのルーチン.
    protected override IEnumerator DecopartsRoutine(object param_, bool resumed) {
        routineParam = (TangledPond.RoutineParam)param_;
        TangledPond bigpond = (TangledPond)decoparts;

        // 初期位置を保存しておく.
        defaultPosition = GetPosition();

        // 各位置をデコパーツ基準に変換する.
        Vector3 entryPosition = decoparts.transform.localPosition + routineParam.entryPoint;
        // Every routine point is an offset from the pond's local position; e.g. a pond at (5,0,0)
        // and a jumpStartPoint of (1,0,2) give (6,0,2). jumpPoint needs at least three entries.
        Vector3 jumpStartPoint = decoparts.transform.localPosition + routineParam.jumpStartPoint;
        Vector3[] jumpPoint = { decoparts.transform.localPosition + routineParam.jumpPoint[0],
                                            decoparts.transform.localPosition + routineParam.jumpPoint[1],
                                            decoparts.transform.localPosition + routineParam.jumpPoint[2] };
        Vector3 jumpFinishPoint = decoparts.transform.localPosition + routineParam.jumpFinishPoint;
        Vector3 exitPosition = decoparts.transform.localPosition + routineParam.exitPoint;
        Vector3 sitPosition = decoparts.transform.localPosition + routineParam.sitPoint;
        Vector3 landingPosition = decoparts.transform.localPosition + routineParam.landingPoint;
        
        // playing is set before the first move and cleared in OnDecopartsMoving on interruption.
        playing = true;

        // 飛び込み開始地点に移動して.
        GotoRunningLinerNoNormalize(jumpStartPoint,false, 1.0f);
        yield return null;

        // 座る処理があるパターン
        if (routineParam.isSit) {
            // Curve from jumpStartPoint to landingPosition whose middle control point is their
            // midpoint raised by 2 times Character.JumpVector, which bends the path into an arc.
            Bezier2 bezier = new Bezier2(jumpStartPoint, (jumpStartPoint + landingPosition) * 0.5f + Character.JumpVector * 2.0f, landingPosition);

            // ジャンプ台に上がるモーションの再生.
            SetDirection(false);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump1);
            // Jump1 plays in place; the loop polls IsPlaying each step and moves on only once the
            // clip ends.
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // 水中の座る場所まで飛び込む.
            SetDirection(false);
            character.SetFront();
            // The shadow is off while the character is in and on the water and comes back before
            // the final Jump3 on shore.
            animeManager.SetActiveShadow(false);
            animeManager.Play(CharaAnime.Jump2);

            // Path progress is elapsed time over the Jump2 clip length, clamped to 0 to 1; e.g. a
            // 0.5 s clip after 0.32 s puts the character at curve time 0.64.
            float time = animeManager.GetAnimeLength(CharaAnime.Jump2);
            float t = 0.0f;
            while (animeManager.IsPlaying()) { 
                float clampT = Mathf.Clamp01(t / time);
                SetPosition(bezier.GetPointAtTime(clampT));
                t += Time.deltaTime;
                yield return null;
            }
            // Snaps to the curve end, because the clip can finish before t reaches its length and
            // leave the last step short of it.
            SetPosition(bezier.GetPointAtTime(1.0f));

            // 水中着水モーションの再生
            bigpond.LandingAnimation();
            bigpond.PlayRipple();

            // 飛び込み終了.
            SetDirection(false);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump3);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // 座る待機アニメーション.
            animeManager.PlayLoop(CharaAnime.Sit);

            // The sit pose is placed at sitPosition, moving the character there from
            // landingPosition.
            SetPosition(sitPosition);

            // 座る時間分座る
            float time_sit = Random.Range(routineParam.minSitTime, routineParam.maxSitTime);
            float t_sit = 0.0f;
            // The sit wait counts frame time only and does not check for an abort.
            while (time_sit > t_sit) {
                t_sit += Time.deltaTime;
                yield return null;
            }

            // 岸に上がる
            SetPosition(landingPosition);

            // 岸に上がるモーションの再生.
            bezier = new Bezier2(landingPosition, (landingPosition + jumpFinishPoint) * 0.5f + Character.JumpVector * 2.0f, jumpFinishPoint);

            // The exit jump starts from landingPosition again, so the character has been snapped
            // back there from sitPosition before the curve to jumpFinishPoint.
            SetDirection(false);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump1);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // LandingAnimation plays on the pond here as the character leaves the water, after
            // Jump1 and before Jump2.
            bigpond.LandingAnimation();

            SetDirection(false);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump2);

            time = animeManager.GetAnimeLength(CharaAnime.Jump2);
            t = 0.0f;
            while (animeManager.IsPlaying()) {
                float clampT = Mathf.Clamp01(t / time);
                SetPosition(bezier.GetPointAtTime(clampT));
                t += Time.deltaTime;
                yield return null;
            }
            SetPosition(bezier.GetPointAtTime(1.0f));

            SetDirection(false);
            character.SetFront();
            // The shadow comes back before the final Jump3 on shore.
            animeManager.SetActiveShadow(true);
            animeManager.Play(CharaAnime.Jump3);
            while (animeManager.IsPlaying()) {
                yield return null;
            }
        }
        // 座る処理のないパターン
        else {
            // Without sitting, the character hops from the start to jumpPoint[0], [1], [2] and
            // then jumpFinishPoint: four curves built like the sitting jump, all using
            // SetDirection(true).
            Bezier2 bezier = new Bezier2(jumpStartPoint, (jumpStartPoint + jumpPoint[0]) * 0.5f + Character.JumpVector * 2.0f, jumpPoint[0]);
            // ジャンプ台に上がるモーションの再生.
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump1);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // 飛び込みモーションの再生.
            SetDirection(true);
            character.SetFront();
            // The shadow stays off across all four hops until the last Jump3.
            animeManager.SetActiveShadow(false);
            animeManager.Play(CharaAnime.Jump2);

            float time = animeManager.GetAnimeLength(CharaAnime.Jump2);
            float t = 0.0f;
            while (animeManager.IsPlaying()) {
                float clampT = Mathf.Clamp01(t / time);
                SetPosition(bezier.GetPointAtTime(clampT));
                t += Time.deltaTime;
                yield return null;
            }
            SetPosition(bezier.GetPointAtTime(1.0f));

            // 飛び込みモーションの再生.
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump3);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // ジャンプ台に上がるモーションの再生.
            bezier = new Bezier2(jumpPoint[0], (jumpPoint[0] + jumpPoint[1]) * 0.5f + Character.JumpVector * 2.0f, jumpPoint[1]);
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump1);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // 飛び込みモーションの再生.
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump2);

            time = animeManager.GetAnimeLength(CharaAnime.Jump2);
            t = 0.0f;
            while (animeManager.IsPlaying()) {
                float clampT = Mathf.Clamp01(t / time);
                SetPosition(bezier.GetPointAtTime(clampT));
                t += Time.deltaTime;
                yield return null;
            }
            SetPosition(bezier.GetPointAtTime(1.0f));

            // 飛び込みモーションの再生.
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump3);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // ジャンプ台に上がるモーションの再生.
            bezier = new Bezier2(jumpPoint[1], (jumpPoint[1] + jumpPoint[2]) * 0.5f + Character.JumpVector * 2.0f, jumpPoint[2]);
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump1);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // 飛び込みモーションの再生.

            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump2);

            time = animeManager.GetAnimeLength(CharaAnime.Jump2);
            t = 0.0f;
            while (animeManager.IsPlaying()) {
                float clampT = Mathf.Clamp01(t / time);
                SetPosition(bezier.GetPointAtTime(clampT));
                t += Time.deltaTime;
                yield return null;
            }
            SetPosition(bezier.GetPointAtTime(1.0f));

            // 飛び込みモーションの再生.
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump3);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // ジャンプ台に上がるモーションの再生.
            bezier = new Bezier2(jumpPoint[2], (jumpPoint[2] + jumpFinishPoint) * 0.5f + Character.JumpVector * 2.0f, jumpFinishPoint);
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump1);
            while (animeManager.IsPlaying()) {
                yield return null;
            }

            // 飛び込みモーションの再生.
            SetDirection(true);
            character.SetFront();
            animeManager.Play(CharaAnime.Jump2);

            time = animeManager.GetAnimeLength(CharaAnime.Jump2);
            t = 0.0f;
            while (animeManager.IsPlaying()) {
                float clampT = Mathf.Clamp01(t / time);
                SetPosition(bezier.GetPointAtTime(clampT));
                t += Time.deltaTime;
                yield return null;
            }
            SetPosition(bezier.GetPointAtTime(1.0f));

            // After this last landing the routine walks to exitPosition; that walk is its final
            // statement, with no yield after it.
            SetDirection(true);
            character.SetFront();
            animeManager.SetActiveShadow(true);
            animeManager.Play(CharaAnime.Jump3);
            while (animeManager.IsPlaying()) {
                yield return null;
            }
        }

        // 所定の位置まで移動する.
        GotoWalkLinerNoNormalize(exitPosition);
    }
}
