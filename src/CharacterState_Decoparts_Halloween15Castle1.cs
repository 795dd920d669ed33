/*
 * Drives a character through one visit to the Halloween castle decoration. The routine parameter
 * picks one of three scripted visits: entering to look out of a window, entering to stay a while,
 * or jumping across landing points to rest on the castle. DecopartsRoutine stores the decoration,
 * the parameter and the entry point in fields, then hands the chosen mode coroutine to
 * RunAsyncAndBlockedResume. The window and stay visits share one pattern. On entry the character
 * locks the decoration's animation, waits until it stops, opens the door, walks through, closes it
 * and turns on light and smoke. On leaving it waits for IsAnimating to end and CanExitRoom to
 * allow it, then walks its path backwards. OnDecopartsMoving and OnFinished use the stored fields
 * to return the character to the entry point and reset or finish the decoration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ハロウィンの城
/// </summary>
public class CharacterState_Decoparts_Halloween15Castle1 : CharacterState_DecopartsBase
{
    /// <summary>
    /// Decoration this state acts on. It is set from decoparts at the start of DecopartsRoutine and
    /// is null until then, which is why OnFinished and OnDecopartsMoving test it.
    /// </summary>
    Halloween15Castle1 m_Decoparts = null;
    /// <summary>
    /// Routine parameter for this visit. It selects the mode and supplies every path point and
    /// timing, and OnFinished passes its useMask to Finish.
    /// </summary>
    Halloween15Castle1.RoutineParam m_Param = null;
    /// <summary>
    /// Entry point from the parameter: the spot the character leaves from and returns to.
    /// OnDecopartsMoving puts the character back here.
    /// </summary>
    Vector3 m_EntryPos = Vector3.zero;


    public CharacterState_Decoparts_Halloween15Castle1(Character chara, CharacterAnimeManager anime, object param, bool resume) : base(chara,anime, CharacterState.Decoparts_Halloween15Castle1)
    {

    }

    /// <summary>
    /// Brings back the shadow the ride visit hides. Only when DecopartsRoutine has already stored
    /// both the decoration and the parameter does it let the decoration finish with useMask.
    /// </summary>
    public override void OnFinished()
    {
        base.OnFinished();

        RestoreShadow();

        if (this.m_Decoparts != null && this.m_Param != null)
        {
            this.m_Decoparts.Finish(this.m_Param.useMask);
        }
    }

    /// <summary>
    /// When the decoration is moved mid-visit, the character is put back at the entry point. The
    /// decoration's scale, rotation, door, effect object and window are reset before the base
    /// handling runs.
    /// </summary>
    protected override IEnumerator OnDecopartsMoving()
    {
        RestoreShadow();

        SetPosition(m_EntryPos);

        // ギミックに持たせておいた初期状態に移行
        if (this.m_Decoparts != null)
        {
            this.m_Decoparts.transform.localScale = Vector3.one;
            this.m_Decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);
            this.m_Decoparts.ResetDoor();
            this.m_Decoparts.ResetPhenomObject();
            this.m_Decoparts.CloseWindow();
        }

        // 新しくアクションつける場合はこれを継承して問題なければ使っていく
        RunAsyncAndBlockedResume(base.OnDecopartsMoving());

        yield return null;
    }

    protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
    {
        // If param_ is not a Halloween15Castle1.RoutineParam, the as cast gives null and reading
        // entryPoint on the next line throws NullReferenceException.
        m_Decoparts = decoparts as Halloween15Castle1;
        m_Param = param_ as Halloween15Castle1.RoutineParam;
        m_EntryPos = m_Param.entryPoint;

        // Each mode is handed to RunAsyncAndBlockedResume and followed by one yield. An action
        // type not listed here ends the routine with no movement.
        switch ( m_Param.actionType)
        {
            case Halloween15Castle1.ActionType.WINDOW:
                RunAsyncAndBlockedResume(_WindowMode());
                yield return null;
                break;

            case Halloween15Castle1.ActionType.ENTERING:
                RunAsyncAndBlockedResume(_StayMode());
                yield return null;
                break;

            case Halloween15Castle1.ActionType.RIDE:
                RunAsyncAndBlockedResume(_RideMode());
                yield return null;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// キャラの体の向きを指定されたとおりに更新
    /// </summary>
    /// <param name="IsEnteringRoom"></param>
    private void UpdateCharacterDivision(bool IsEnteringRoom)
    {
        // まずは向いている向きをZ軸に対し同方向に向ける。
        if(IsEnteringRoom)
        {
            // Entering faces the back and leaving faces the front, while TurnFlag picks the side.
            // The same flag gives opposite sides in the two cases: with TurnFlag set, the
            // character faces back-left on entering and front-right on leaving.
            this.character.SetBack();
            if( this.objManager.TurnFlag)
            {
                // 左第一
                this.character.SetLeft();
            }
            else 
            {
                // 右第一
                this.character.SetRight();
            }

        }
        else
        {
            this.character.SetFront();
            if (this.objManager.TurnFlag)
            {
                // 右第一
                this.character.SetRight();
            }
            else
            {
                // 左第一
                this.character.SetLeft();
            }
        }
    }

    /// <summary>
    /// 窓見の動作
    /// </summary>
    private IEnumerator _WindowMode()
    {
        Halloween15Castle1.EnteringAndWindow param = m_Param.enteringAndWindowParams;

        List<Vector3> toDoorPositions = param.toDoorPoints;
        List<Vector3> thresholdPosition = param.thresholdPoints;
        Vector3 stayPosition = param.stayPoint;

        // 入場
        this.GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);
        yield return null;
        // Turns toward the door once the character stands in front of it.
        UpdateCharacterDivision(true);
        animeManager.PlayLoop(CharaAnime.Wait);
        yield return new WaitForSeconds(0.5f);

        // 正面待機

        m_Decoparts.RequestLockAnimation(true);
        // The lock is requested first. The loop then waits frame by frame until IsAnimating is
        // false, and only then does the door open.
        while (m_Decoparts.IsAnimating())
        {
            yield return null;
        }
        m_Decoparts.OpenDoor();

        // ドア裏
        this.GotoRunningLinerNoNormalize(thresholdPosition.ToArray(), false);
        yield return null;
        this.GotoRunningLinerNoNormalize(stayPosition, false, 1.0f);
        yield return null;

        // The door shuts behind the character and the lock is released. playing stays true for the
        // whole time inside and is cleared only after the exit wait further down.
        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);
        playing = true;


        m_Decoparts.SetLight(true);
        m_Decoparts.SetSmog(true);

        animeManager.Play(CharaAnime.Sit, null);
        // The sitting spot is the current local position moved 0.1 along +Z; for example, (1, 2,
        // 0) becomes (1, 2, 0.1).
        Vector3 sitDownPosition = this.character.transform.localPosition;
        sitDownPosition += Vector3.forward * 0.1f;
        SetPosition(sitDownPosition);

        UpdateCharacterDivision(false);

        m_Decoparts.PlayPhenomAnimation();
        // isLieProne chooses between crawling to the window and walking there standing. Both
        // branches open the window, wait, close it and return to stayPoint.
        if (param.isLieProne)
        {
            PlayLoop(CharaAnime.LieProne);
            yield return null;

            // ちょっと座っておく
            yield return new WaitForSeconds(2.0f);
            // Jumps straight to the window start point, then crawls through windowThresholdPoint
            // to windowToPoint with 0.2 passed for each leg.
            SetPosition(param.windowFromPoint);
            yield return null;

            m_Decoparts.OpenWindow();
            yield return null;

            // 起き上がって前進
            PlayAnimeAndMoveAsync(CharaAnime.LieProne, param.windowThresholdPoint, 0.2f);
            yield return null;
            PlayAnimeAndMoveAsync(CharaAnime.LieProne, param.windowToPoint, 0.2f);
            yield return null;
            // 寝そべる
            PlayLoop(CharaAnime.Lay);
            yield return null;
            // ちょっと寝そべっておく
            this.WaitForSecondWithRequestingAbort(UnityEngine.Random.Range(param.minViewSec, param.maxViewSec));
            yield return null;

            // 起き上がって後退
            PlayLoop(CharaAnime.LieProne);
            yield return null;
            PlayAnimeAndMoveAsync(CharaAnime.LieProne, param.windowThresholdPoint, 0.2f);
            yield return null;
            PlayAnimeAndMoveAsync(CharaAnime.LieProne, param.windowFromPoint, 0.2f);
            yield return null;

            m_Decoparts.CloseWindow();
            yield return null;


            // 定位置に戻る
            SetPosition(param.stayPoint);
            yield return null;

            // ちょっと座っておく
            yield return new WaitForSeconds(2.0f);
            yield return null;
        }
        else
        {
            // In the standing branch, each leg first turns toward the next point and then walks to
            // it: window start, threshold, then windowToPoint, which is requested twice.
            SetLookDirection(param.windowFromPoint);
            PlayLoop(CharaAnime.Wait);
            yield return null;

            // ちょっと座っておく
            yield return new WaitForSeconds(2.0f);
            KeepGotoNoNormalize(param.windowFromPoint);
            yield return null;

            SetLookDirection(param.windowThresholdPoint);
            KeepGotoNoNormalize(param.windowThresholdPoint);
            yield return null;

            SetLookDirection(param.windowToPoint);
            KeepGotoNoNormalize(param.windowToPoint);
            yield return null;

            KeepGotoNoNormalize(param.windowToPoint);
            yield return null;

            m_Decoparts.OpenWindow();
            yield return null;
            // Faces right when windowToPoint lies to the right of the threshold, otherwise left,
            // so the character looks outward through the window.
            character.Direction = param.windowThresholdPoint.x < param.windowToPoint.x ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT;

            PlayLoop(CharaAnime.Wait);
            yield return null;
            // ちょっと座っておく
            yield return new WaitForSeconds(2.0f);

            // Random.value lies in [0, 1], so about 60 percent of visits play the pose sequence
            // and the rest play the witch laugh.
            if (UnityEngine.Random.value < 0.6f)
            {
                PlayAnimeAndWaitTime(CharaAnime.SigPoseReserve, false);
                yield return null;

                animeManager.PlayLoop(CharaAnime.SigPose, false);
                WaitForSecondWithRequestingAbort( 2.0f);

                yield return null;

                PlayAnimeAndWaitTime(CharaAnime.SigPoseReserve, false);
                yield return null;
            }
            else
            {
                // 魔女笑い
                PlayAnimeAsync(CharaAnime.Witch, false);
                yield return null;
            }

            // The fever animation starts after either reaction.
            m_Decoparts.PlayFeverAnimation();


            PlayLoop(CharaAnime.Wait);
            yield return null;
            // ちょっと座っておく
            yield return new WaitForSeconds(2.0f);


            m_Decoparts.CloseWindow();
            yield return null;


            // 定位置に戻る
            SetLookDirection(param.windowThresholdPoint);
            KeepGotoNoNormalize(param.windowThresholdPoint);
            yield return null;

            SetLookDirection(param.windowFromPoint);
            KeepGotoNoNormalize(param.windowFromPoint);
            yield return null;


            // Snaps back to stayPoint rather than walking the last leg.
            SetPosition(param.stayPoint);
            yield return null;

            // ちょっと座っておく
            yield return new WaitForSeconds(2.0f);
            yield return null;
        }


        m_Decoparts.RequestLockAnimation(true);

        // Leaving waits until the decoration has no animation running and CanExitRoom allows it.
        // Only then are playing, light and smoke switched off and the door opened.
        while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom())
        {
            yield return null;
        }

        playing = false;
        m_Decoparts.SetLight(false);
        m_Decoparts.SetSmog(false);

        // 退場
        // ドアオープン
        m_Decoparts.OpenDoor();


        GotoRunningLinerNoNormalize(thresholdPosition.ToArray(), false);
        yield return null;

        // ドア正面
        toDoorPositions.Reverse();
        GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);
        yield return null;

        // The final leg goes to the stored entry point, the same place OnDecopartsMoving uses.
        GotoRunningLinerNoNormalize(m_EntryPos, false, 1.0f);
        yield return null;

        // レンダーキューを戻しておく
        this.SetNormalizePosition();

        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);

        // 庭に戻り、遊ぶ。
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
            case 1:
                PlayAnimeAsync(CharaAnime.FarmCare, false);
                yield return null;
                break;
            case 2:
                PlayAnimeAsync(CharaAnime.Tumble, false);
                yield return null;
                PlayAnimeAsync(CharaAnime.Surprise, false);
                yield return null;
                break;
        }

        // Unlike the stay visit, every window visit ends with Escape from the decoration centre,
        // passing 3.
        Escape(decoparts.GetCenter(), 3);
        yield return null;
    }

    /// <summary>
    /// 入室して滞在する動作
    /// </summary>
    private IEnumerator _StayMode()
    {
        // Uses the same entry and exit sequence as the window visit but has no window scene. The
        // character sits for a random time between minStaySec and maxStaySec and then leaves.
        Halloween15Castle1.Entering param = m_Param.enteringParams;
        List<Vector3> toDoorPositions = param.toDoorPoints;
        List<Vector3> thresholdPositions = param.thresholdPoints;
        Vector3 stayPosition = param.stayPoint;


        // 入場
        this.GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);
        yield return null;
        UpdateCharacterDivision(true);
        animeManager.PlayLoop(CharaAnime.Wait);
        yield return new WaitForSeconds(0.5f);

        // 正面待機

        m_Decoparts.RequestLockAnimation(true);
        while (m_Decoparts.IsAnimating())
        {
            yield return null;
        }
        m_Decoparts.OpenDoor();

        // ドア裏
        this.GotoRunningLinerNoNormalize(thresholdPositions.ToArray(), false);
        yield return null;
        this.GotoRunningLinerNoNormalize(stayPosition, false, 1.0f);
        yield return null;

        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);
        playing = true;

        m_Decoparts.SetLight(true);
        m_Decoparts.SetSmog(true);

        animeManager.Play(CharaAnime.Sit, null);
        Vector3 sitDownPosition = this.character.transform.localPosition;
        sitDownPosition += Vector3.forward * 0.1f;
        SetPosition(sitDownPosition);

        UpdateCharacterDivision(false);

        WaitForSecondWithRequestingAbort(UnityEngine.Random.Range(param.minStaySec, param.maxStaySec));
        yield return null;

        m_Decoparts.RequestLockAnimation(true);

        while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom())
        {
            yield return null;
        }

        playing = false;
        m_Decoparts.SetLight(false);
        m_Decoparts.SetSmog(false);

        // 退場
        // ドアオープン
        m_Decoparts.OpenDoor();


        GotoRunningLinerNoNormalize(thresholdPositions.ToArray(), false);
        yield return null;

        // ドア正面
        toDoorPositions.Reverse();
        GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);
        yield return null;

        GotoRunningLinerNoNormalize(m_EntryPos, false, 1.0f);
        yield return null;

        // レンダーキューを戻しておく
        this.SetNormalizePosition();

        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);

        // 庭に戻り、遊ぶ。
        switch (UnityEngine.Random.Range(0, 4))
        {
            // The value is 0 to 3: Glad, FarmCare, Tumble then Surprise, or nothing for 3. No
            // Escape follows in this visit.
            case 0:
                PlayAnimeAsync(CharaAnime.Glad, false);
                yield return null;
                break;
            case 1:
                PlayAnimeAsync(CharaAnime.FarmCare, false);
                yield return null;
                break;
            case 2:
                PlayAnimeAsync(CharaAnime.Tumble, false);
                yield return null;
                PlayAnimeAsync(CharaAnime.Surprise, false);
                yield return null;
                break;
            default:
                break;
        }



    }

    private IEnumerator _RideMode()
    {
        // The ride visit jumps from point to point along landingPoints and walks to sleepPoint to
        // crouch for a random time. It then walks back to the last landing point and jumps
        // straight to the entry point.
        Halloween15Castle1.Riding param = m_Param.ridingParams;
        Vector3 entryPosition = m_Param.entryPoint;

        Vector3[] landingPositions = param.landingPoints;
        Vector3 sleepPosition = param.sleepPoint;

        // The shadow stays hidden for the whole ride. Only RestoreShadow in OnFinished or
        // OnDecopartsMoving brings it back.
        HideShadow();

        for (int i = 0; i < landingPositions.Length; i++)
        {
            Vector3 landingPosition = landingPositions[i];

            Vector3 basePosition = GetPosition();


            // The curve runs from the current position to the landing point, with its middle
            // control point at the midpoint raised by twice Character.JumpVector. For base (0,0,0)
            // and landing (2,0,0), that control point is (1,0,0) + 2 × JumpVector.
            Bezier2 bezier = new Bezier2(basePosition, (basePosition + landingPosition) * 0.5f + Character.JumpVector * 2.0f, landingPosition);

            // Direction combines two flags. It is right if the landing point has larger x, else
            // left; back if it has larger y, else front. Equal values give left and front.
            this.character.Direction =
                (basePosition.x < landingPosition.x ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT) |
                (basePosition.y < landingPosition.y ? Character.DIRECTION.BACK : Character.DIRECTION.FRONT);
            PlayAnimeAsync(CharaAnime.Jump1, false);
            yield return null;


            // ジャンプ飛行
            this.character.Direction =
                (basePosition.x < landingPosition.x ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT) |
                (basePosition.y < landingPosition.y ? Character.DIRECTION.BACK : Character.DIRECTION.FRONT);
            animeManager.Play(CharaAnime.Jump2, null);
            // The flight lasts one Jump2 clip. t grows by Time.deltaTime each frame, so t / limit
            // runs from 0 up to just below 1; a limit of 0 skips the loop.
            float limit = animeManager.GetAnimeLength(CharaAnime.Jump2);
            for (float t = 0.0f; t < limit; )
            {
                SetPosition(bezier.GetPointAtTime(t / limit));
                t += Time.deltaTime;
                yield return null;
            }

            // 着地
            SetPosition(bezier.GetPointAtTime(1));
            animeManager.PlayLoop(CharaAnime.HalfSitting);
            yield return null;

            yield return new WaitForSeconds(0.2f);
        }

        SetLookDirection(sleepPosition);
        this.GotoWalkLinerNoNormalize(sleepPosition);
        yield return null;
        animeManager.PlayLoop(CharaAnime.Crouch);


        // The crouch lasts a random time between minSleepSec and maxSleepSec.
        WaitForSecondWithRequestingAbort(UnityEngine.Random.Range(param.minSleepSec, param.maxSleepSec));
        yield return null;

        

        // An empty landingPoints array skips the loop above and makes this index -1, which throws
        // IndexOutOfRangeException.
        SetLookDirection(landingPositions[landingPositions.Length - 1]);
        this.GotoWalkLinerNoNormalize(landingPositions[landingPositions.Length - 1]);
        yield return null;


        Vector3 basePosition2 = landingPositions[landingPositions.Length - 1];
        {
            // The return jump uses the same raised-midpoint curve, from the last landing point to
            // the entry point.
            Bezier2 bezier = new Bezier2(basePosition2, (basePosition2 + entryPosition) * 0.5f + Character.JumpVector * 2.0f, entryPosition);

            // The comparisons run the other way here: left only if the entry point has smaller x,
            // front only if it has smaller y. Equal values therefore give right and back.
            this.character.Direction =
                (entryPosition.x < basePosition2.x ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT) |
                (entryPosition.y < basePosition2.y ? Character.DIRECTION.FRONT : Character.DIRECTION.BACK);

            PlayAnimeAsync(CharaAnime.Jump1, false);
            yield return null;


            // ジャンプ飛行
            this.character.Direction =
                (entryPosition.x < basePosition2.x ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT) |
                (entryPosition.y < basePosition2.y ? Character.DIRECTION.FRONT : Character.DIRECTION.BACK);
            animeManager.Play(CharaAnime.Jump2, null);
            float limit = animeManager.GetAnimeLength(CharaAnime.Jump2);
            for (float t = 0.0f; t < limit; )
            {
                SetPosition(bezier.GetPointAtTime(t / limit));
                t += Time.deltaTime;
                yield return null;
            }


        }

        // Ends exactly on the entry point, since the flight loop stops short of the curve end, and
        // then plays Jump3.
        SetPosition(entryPosition);
        PlayAnimeAsync(CharaAnime.Jump3, false);
        yield return null;
        yield return null;



        yield break;
    }


}
