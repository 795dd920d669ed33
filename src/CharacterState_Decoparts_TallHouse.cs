/*
 * Moves a character into a tall house decoration in one of two modes picked by the routine
 * argument. Entering mode walks in through the door, sits with light and smoke on through a first
 * and then a random number of house animations, walks back out and may play a reaction. Ride mode
 * jumps to a landing point, sleeps lying down or sitting for a random time, and jumps back to the
 * entry point. DecopartsRoutine stores house, argument and entry point in fields that the
 * interruption and end handlers use to reset the character and house.
 */
using System.Collections;
using UnityEngine;

public class CharacterState_Decoparts_TallHouse : CharacterState_DecopartsBase
{
    private TallHouse m_Decoparts;                  //!< デコパーツの立ち小屋.
    private TallHouse.RoutineParam m_Param;         //!< 非同期処理で使用するルーチン向けの引数.
    /// <summary>
    /// Vector3.zero until DecopartsRoutine copies entryPoint, so an interruption before that places
    /// the character at the origin.
    /// </summary>
    private Vector3 m_EntryPos = Vector3.zero;      //!< 開始位置

    //! コンストラクタ.
    public CharacterState_Decoparts_TallHouse(Character chara, CharacterAnimeManager anime, object param, bool resume)
        : base(chara, anime, CharacterState.Decoparts_TallHouse) {
    }

    //! 処理終了.
    public override void OnFinished() {
        // Base cleanup runs first here, before the shadow and house are restored.
        base.OnFinished();

        // 影を表示する.
        RestoreShadow();

        // 立ち小屋を動作終了させます.
        if (m_Decoparts != null && m_Param != null) {
            m_Decoparts.Finish(m_Param.useMask);
        }
    }

    //! 中断ポイントへの移動処理.
    protected override IEnumerator OnDecopartsMoving() {

        // 影を表示する.
        RestoreShadow();

        // 開始位置を元に戻す.
        SetPosition(m_EntryPos);

        // 小屋のスケールを元に戻す.
        if (m_Decoparts != null) {
            // Returns the house to unit scale and zero rotation and resets its door before the
            // character moves off.
            m_Decoparts.transform.localScale = Vector3.one;
            m_Decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_Decoparts.ResetDoor();
        }
        
        // The body only starts when this iterator is first stepped; the base move is handed to
        // RunAsyncAndBlockedResume after the house is reset.
        RunAsyncAndBlockedResume(base.OnDecopartsMoving());
        yield return null;
    }
    
    //! デコパーツのルーチン.
    protected override IEnumerator DecopartsRoutine(object param_, bool resumed) {
        m_Decoparts = (TallHouse)decoparts;
        m_Param = (TallHouse.RoutineParam)param_;

        // 出入り口の位置.
        m_EntryPos = m_Param.entryPoint;

        // Action types other than ENTERING and RIDE match no case, and the routine ends at once.
        switch (m_Param.actionType) {
            // 入場モード.
            case TallHouse.ActionType.ENTERING:
                RunAsyncAndBlockedResume(_StayMode());
                yield return null;
                break;
            // 乗車モード.
            case TallHouse.ActionType.RIDE:
                RunAsyncAndBlockedResume(_RideMode());
                yield return null;
                break;
        }
    }
    
    //=============================================================================================
    //! 共通ユーティリティ処理
    //=============================================================================================
    
    //! 立ち小屋の初回アニメーションを再生する処理
    protected IEnumerator _FirstStayAnimation(float animTime) {
        // Waits animTime seconds by summing Time.deltaTime each step (e.g. 2.0 s at 60 fps is
        // about 120 steps), then yields a 1 s WaitForSeconds.
        TallHouse decoHouse = (TallHouse)decoparts;

        float now = 0.0f;
        float limit = animTime;

        decoHouse.PlayTapAnimation();

        while (now < limit) {
            now += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);
    }
    
    //! 立ち小屋のアニメーションを再生する処理
    protected IEnumerator _StayAnimation(float animTime) {
        TallHouse decoHouse = (TallHouse)decoparts;

        float now = 0.0f;
        float limit = animTime;

        decoHouse.PlayAnimation();

        while (now < limit) {
            now += Time.deltaTime;
            yield return null;
        }

        // Adds a random 0.1 to 0.5 s gap between repeated house animations.
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
    }

    //! キャラクタの表示割合を更新する.
    private void UpdateCharacterDivision(bool IsEnteringRoom) 
    {
        // Entering puts the character on the back side and leaving puts it on the front side. The
        // left/right choice for a given TurnFlag is mirrored between the two; e.g. TurnFlag true
        // gives left when entering and right when leaving.
        if ((IsEnteringRoom)) 
        {
            character.SetBack();
            if (objManager.TurnFlag) {
                character.SetLeft();
            } 
            else {
                character.SetRight();
            }
        }
        else {
            character.SetFront();
            if (objManager.TurnFlag) {
                character.SetRight();
            }
            else {
                character.SetLeft();
            }       
        }
    }

    //! 入場モードの処理内容
    private IEnumerator _StayMode() {
        //! パラメータの位置情報を局所化しておく
        Vector3 entryPosition = m_Param.entryPoint;                             //! 入口
        Vector3 thresholdPosition = m_Param.thresholdPoint;                     //! 入口の1歩先
        Vector3 stayPosition = m_Param.stayPoint;                               //! 休憩先

        //! キャラクタの表示割合を変更する
        UpdateCharacterDivision(true);

        //! アニメーションは何も移動していない状態で変更するので, 待機アニメーションを仕込んでおく
        animeManager.Play(CharaAnime.Wait);
        yield return new WaitForSeconds(0.5f);

        //! 立ち小屋の操作をロックし, 外部から影響を受けない様にする
        m_Decoparts.RequestLockAnimation(true);

        //! ドアアニメ中は待機する
        while (m_Decoparts.IsAnimating()) {
            yield return null;
        }

        //! 小屋入場
        m_Decoparts.OpenDoor();
        // The door opens only once IsAnimating reports false with the lock held. The character
        // runs in two straight legs, threshold first so it passes through the doorway, and the
        // door closes once it reaches stayPoint.
        GotoRunningLinerNoNormalize(thresholdPosition,false);
        yield return null;
        GotoRunningLinerNoNormalize(stayPosition,false);
        yield return null;
        m_Decoparts.CloseDoor();

        //! ロックを解除
        m_Decoparts.RequestLockAnimation(false);

        //! エフェクトを登場させる.
        playing = true;
        // playing and the light and smoke effects are switched on together here and off together
        // before leaving, so the two places must stay paired.
        m_Decoparts.SetLight(true);
        m_Decoparts.SetSmog(true);

        //! 入場後は座る
        animeManager.Play(CharaAnime.Sit);

        //! 座り位置調整
        Vector3 sitDownPosition = character.transform.localPosition;
        // Shifts the seated character 0.1 forward; the matching 0.1 back shift before leaving
        // returns it to the same spot, e.g. z 2.0 to 2.1 and back to 2.0.
        sitDownPosition += Vector3.forward * 0.1f;
        SetPosition(sitDownPosition);

        //! 前方側に表示する状態に切り替え.
        UpdateCharacterDivision(false);

        //! 初回アニメーション再生
        RunAsyncAndBlockedResume(_FirstStayAnimation(m_Param.stayAnimTime));
        yield return null;

        //! 複数のアニメーション再生
        for (int stayCount = Random.Range(m_Param.minStayCount, m_Param.maxStayCount);
                        stayCount > 0 && !RequestingAbort(); stayCount--) {
            // Each pass runs one house animation plus its short random gap; an abort request stops
            // further passes but not the one in progress. With a stayCount of zero or less,
            // nothing repeats after the first animation.
            RunAsyncAndBlockedResume(_StayAnimation(m_Param.stayAnimTime));
            yield return null;
        }

        //! 現在再生中のアニメーションが終了する & 独立アニメーションの再生が終了するまで待機し,
        //! その後, 立ち小屋の操作を再開する
        m_Decoparts.RequestLockAnimation(true);
        // Relocks, then waits until the house is idle and CanExitRoom reports true before standing
        // up.
        while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom()) {
            yield return null;
        }

        //! 座り位置調整
        Vector3 sitUpPosition = character.transform.localPosition;
        sitUpPosition += Vector3.back * 0.1f;
        SetPosition(sitUpPosition);
        
        //! エフェクト非表示
        playing = false;
        m_Decoparts.SetLight(false);
        m_Decoparts.SetSmog(false);
        //! 小屋退場
        m_Decoparts.OpenDoor();
        GotoRunningLinerNoNormalize(thresholdPosition, false);
        yield return null;
        GotoRunningLinerNoNormalize(entryPosition, false);
        yield return null;
        SetNormalizePosition();
        m_Decoparts.CloseDoor();

        //! ロックを解除
        m_Decoparts.RequestLockAnimation(false);

        // Integer Random.Range excludes its upper bound, so values are 0 to 3; value 3 has no
        // case, giving a one-in-four chance of no reaction.
        switch (UnityEngine.Random.Range(0, 4)) {
            case 0:
                PlayAnimeAsync(CharaAnime.Glad);
                yield return null;
                break;

            case 1:
                PlayAnimeAsync(CharaAnime.FarmCare);
                yield return null;
                break;

            case 2:
                PlayAnimeAsync(CharaAnime.Tumble);
                yield return null;
                PlayAnimeAsync(CharaAnime.Surprise);
                yield return null;
                break;
        }
    }
    
    //! 乗車モードの処理内容
    private IEnumerator _RideMode() {
        //! パラメータの位置情報を局所化しておく
        Vector3 entryPosition = m_Param.entryPoint;                             //! 入口
        Vector3 landingPosition = m_Param.landingPoint;                         //! 着陸地点
        Vector3 sleepPosition = m_Param.sleepPoint;                             //! 横になる位置
        Vector3 sitPosition = m_Param.sitPoint;                                 //! 座る位置

        // Point on the landing-to-sit segment at fraction sitStartTiming where the sitting slide
        // starts and ends; e.g. landing (0,0,0), sit (2,1,0) and timing 0.5 give (1,0.5,0).
        Vector3 middlePosition = Vector3.Lerp(landingPosition, sitPosition, m_Param.sitStartTiming);

        //! 乗り込む前に瞬間移動
        HideShadow();
        SetLookDirection(landingPosition);
        PlayJumpMotionAsync(landingPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
        yield return null;

        SetLookDirection(sleepPosition);
        GotoWalkLinerNoNormalize(sleepPosition);
        yield return null;

        //! 横になる or 座って寝る チョイスする
        float t = 0.0f;
        // Integer range 0 to 1 gives an even choice between lying down and sitting.
        switch (Random.Range(0, 2)) {
            //! 横になる
            case 0:
                SetDirection(true);
                PlayAnimeAsync(CharaAnime.SleepBegin);
                yield return null;
                animeManager.PlayLoop(CharaAnime.Sleeping);
                t = 0.0f;
                float limit = Random.Range(m_Param.minSleepSec, m_Param.maxSleepSec);
                while (t < limit) {
                    // An abort request only cuts the sleep loop short; SleepEnd still plays
                    // afterwards.
                    if (RequestingAbort()) {
                        break;
                    }
                    t += Time.deltaTime;
                    yield return null;
                }
                PlayAnimeAsync(CharaAnime.SleepEnd);
                yield return null;
                break;

            //! 座って寝る
            case 1:
                // Facing depends on whether the sleep point lies above the landing point in y.
                if (landingPosition.y < sleepPosition.y) {
                    SetDirection(true);
                }
                else {
                    SetDirection(false);
                }
                animeManager.Play(CharaAnime.Sitdown);
                t = 0.0f;
                float time = m_Param.sitTime;
                // Slides from middlePosition to sitPosition over sitTime. Vector3.Lerp clamps
                // t/time to 1, so the last step's overshoot stays on sitPosition, and a sitTime of
                // 0 or less skips the loop. The first step moves the character from sleepPosition
                // onto this segment.
                while (t < time) {
                    t += Time.deltaTime;
                    SetPosition(Vector3.Lerp(middlePosition, sitPosition, t / time));
                    yield return null;
                }
                animeManager.PlayLoop(CharaAnime.Sit);
                WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSleepSec, m_Param.maxSleepSec));
                yield return null;
                animeManager.Play(CharaAnime.Situp);
                t = 0.0f;
                time = m_Param.sitTime;
                while (t < time) {
                    t += Time.deltaTime;
                    SetPosition(Vector3.Lerp(sitPosition, middlePosition, t / time));
                    yield return null;
                }
                // Ensures the character ends on middlePosition even when a sitTime of 0 or less
                // skipped the slide.
                SetPosition(middlePosition);
                break;
        }

        //! 着地地点に瞬間移動
        SetLookDirection(landingPosition);
        // Walks back to landingPosition from wherever the chosen pose left it, then jumps to the
        // entry point.
        GotoWalkLinerNoNormalize(landingPosition);
        yield return null;

        SetLookDirection(entryPosition);
        PlayJumpMotionAsync(entryPosition, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
        yield return null;
        yield return null;
    }
}
