/*
 * Drives a character through one of three visits to a house decoration, picked by the action type
 * in the routine parameter: entering to sit and use the window, entering to sit and wait, or
 * jumping across footholds to a sleeping spot and back. The walk in follows a list of points to
 * the door, then a list across the threshold. The walk out runs the threshold list again and then
 * the door list reversed before reaching the entry point. DecopartsRoutine must run first, because
 * it stores the house, the parameter and the entry point that the modes, OnDecopartsMoving and
 * OnFinished read. The window visit either crawls through the window or stands and looks,
 * depending on isLieProne.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;





public class CharacterState_Decoparts_HouseWithWindow2 : CharacterState_DecopartsBase
{
    /// <summary>
    /// Cast from the base class's decoparts in DecopartsRoutine; it is null before that, and
    /// OnFinished and OnDecopartsMoving test for it.
    /// </summary>
    HouseWithWindow2 m_Decoparts;
    HouseWithWindow2.RoutineParam m_Param;

    /// <summary>
    /// End point of every mode. It is left at Vector3.zero if DecopartsRoutine never ran, which
    /// OnDecopartsMoving would then use as the character's position.
    /// </summary>
    Vector3 m_EntryPos = Vector3.zero;








    /// <summary>
    /// param and resume are not read; DecopartsRoutine receives and casts its own parameter.
    /// </summary>
    public CharacterState_Decoparts_HouseWithWindow2( Character chara, CharacterAnimeManager anime, object param, bool resume )
        : base( chara, anime, CharacterState.Decoparts_HouseWithWindow2)
    {

    }


    /// <summary>
    /// Base cleanup comes first, then the shadow hidden by _RideMode is restored. Finish is only
    /// called once DecopartsRoutine has set both the house and the parameter.
    /// </summary>
    public override void OnFinished()
    {
        base.OnFinished();
        RestoreShadow();

        if(m_Decoparts != null && m_Param != null)
        {
            m_Decoparts.Finish(m_Param.useMask);
        }

    }

    /// <summary>
    /// Resets the character to the entry point and the house to unit scale, zero rotation, a reset
    /// door and a closed window, then hands over to the base routine.
    /// </summary>
    protected override IEnumerator OnDecopartsMoving()
    {

        //ここで家に入る演出をしておく。



        RestoreShadow();

        SetPosition(m_EntryPos);
        //完成形に戻しておく
        if (m_Decoparts != null)
        {
            m_Decoparts.transform.localScale = Vector3.one;
            m_Decoparts.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_Decoparts.ResetDoor();
            m_Decoparts.CloseWindow();
        }
        RunAsyncAndBlockedResume(base.OnDecopartsMoving(), null,null);
        
        yield return null;
    }





    /// <summary>
    /// Keeps the cast house, parameter and entry point for the other members, then runs the mode
    /// named by actionType. Any other value starts nothing; a decoration or parameter of another
    /// type throws InvalidCastException at the cast.
    /// </summary>
    protected override IEnumerator DecopartsRoutine(object param_,bool resumed )
    {


        m_Decoparts = (HouseWithWindow2)decoparts;
        m_Param = (HouseWithWindow2.RoutineParam)param_;
        m_EntryPos = m_Param.entryPoint;

        switch( m_Param.actionType )
        {
            case HouseWithWindow2.ActionType.WINDOW:
                RunAsyncAndBlockedResume(_WindowMode(), null,null );
                yield return null;
                break;

            case HouseWithWindow2.ActionType.ENTERING:
                RunAsyncAndBlockedResume(_StayMode(), null,null);
                yield return null;
                break;

            case HouseWithWindow2.ActionType.RIDE:
                RunAsyncAndBlockedResume(_RideMode(), null,null);
                yield return null;
                break;

        }

    }






    /// <summary>
    /// Entering shows the back and leaving the front, with the side flipped by objManager.TurnFlag
    /// and again between the two cases. With TurnFlag true the character faces left going in and
    /// right coming out.
    /// </summary>
    void UpdateCharacterDivision( bool IsEnteringRoom )
    {

        if (IsEnteringRoom)
        {
            character.SetBack();

            if (objManager.TurnFlag)
            {
                character.SetLeft();
            }
            else
            {
                character.SetRight();
            }
        }
        else
        {
            character.SetFront();


            if (objManager.TurnFlag)
            {
                character.SetRight();
            }
            else
            {
                character.SetLeft();
            }
        }

    }

    IEnumerator _WindowMode()
    {

        HouseWithWindow2.EnteringAndWindow param = m_Param.enteringAndWindowParams;

        List<Vector3> toDoorPositions = param.toDoorPoints;
        List<Vector3> thresholdPosition = param.thresholdPoints;
        Vector3 stayPosition = param.stayPoint;

        // The approach to the door happens before the house animation is locked, so the house may
        // still be animating while the character walks up.
        GotoRunningLinerNoNormalize( toDoorPositions.ToArray() ,false);
        yield return null;

        UpdateCharacterDivision(true);


        animeManager.Play(CharaAnime.Wait);
        yield return new WaitForSeconds(0.5f);


        // The door opens only after the locked house animation has stopped, and the lock is
        // released once the door closes behind the character.
        m_Decoparts.RequestLockAnimation(true);

        while (m_Decoparts.IsAnimating())
        {
            yield return null;
        }
        m_Decoparts.OpenDoor();


        GotoRunningLinerNoNormalize( thresholdPosition.ToArray(),false);
        yield return null;

        GotoRunningLinerNoNormalize(stayPosition,false);
        yield return null;


        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);


        // playing is true only between sitting down and the exit wait being passed.
        playing = true;

        m_Decoparts.SetLight(true);
        m_Decoparts.SetSmog(true);

        animeManager.Play(CharaAnime.Sit);

        // Adds 0.1 to local z: a stay point at z 1.5 seats the character at z 1.6.
        Vector3 sitDownPosition = character.transform.localPosition;
        sitDownPosition += Vector3.forward * 0.1f;
        SetPosition(sitDownPosition);
        UpdateCharacterDivision(false);



        // isLieProne chooses between crawling prone through windowThresholdPoint to windowToPoint
        // and back, or standing and being placed at windowToPoint directly. Both branches end
        // reset to stayPoint after a 2 s pause.
        if (param.isLieProne)
        {


            //ここで窓を開ける処理を実行する
            PlayLoop(CharaAnime.LieProne);
            yield return null;

            yield return new WaitForSeconds(2f);

            // The character is placed at windowFromPoint without walking before the window opens.
            SetPosition( param.windowFromPoint );
            yield return null;


            m_Decoparts.OpenWindow();
            yield return null;

            PlayAnimeAndMoveAsync(CharaAnime.LieProne, param.windowThresholdPoint, 0.2f);
            yield return null;

            PlayAnimeAndMoveAsync(CharaAnime.LieProne, param.windowToPoint, 0.2f);
            yield return null;

            PlayLoop(CharaAnime.Lay);
            yield return null;

            // Float Random.Range, so the view time can be any value from minViewSec to maxViewSec
            // inclusive.
            WaitForSecondWithRequestingAbort( Random.Range(param.minViewSec,param.maxViewSec) );
            yield return null;

            PlayLoop(CharaAnime.LieProne);
            yield return null;

            PlayAnimeAndMoveAsync(CharaAnime.LieProne, param.windowThresholdPoint, 0.2f);
            yield return null;

            PlayAnimeAndMoveAsync(CharaAnime.LieProne, param.windowFromPoint, 0.2f);
            yield return null;

            m_Decoparts.CloseWindow();
            yield return null;


            SetPosition(param.stayPoint);
            yield return null;

            yield return new WaitForSeconds(2f);

            yield return null;


        }
        else
        {

            // The facing is turned toward windowToPoint before the character is placed there.
            SetLookDirection(param.windowToPoint);

            PlayLoop(CharaAnime.Wait);
            yield return null;

            yield return new WaitForSeconds(2f);

            SetPosition( param.windowToPoint );
            yield return null;


            m_Decoparts.OpenWindow();
            yield return null;

            WaitForSecondWithRequestingAbort( Random.Range(param.minViewSec,param.maxViewSec) );
            yield return null;

            m_Decoparts.CloseWindow();
            yield return null;


            SetPosition(param.stayPoint);
            yield return null;

            yield return new WaitForSeconds(2f);

            yield return null;


        }

        // Checked every frame: leaving needs the house animation stopped and CanExitRoom true.
        m_Decoparts.RequestLockAnimation(true);
        while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom() )
        {
            yield return null;
        }


        // No step back is taken here, so the walk out starts from stayPoint, where both window
        // branches left the character.
        playing = false;

        m_Decoparts.SetLight(false);
        m_Decoparts.SetSmog(false);

        m_Decoparts.OpenDoor();



        //enterPointにもてくで表示する
        GotoRunningLinerNoNormalize(thresholdPosition.ToArray(), false);
        yield return null;

        toDoorPositions.Reverse();
        GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);
        yield return null;

        GotoRunningLinerNoNormalize(m_EntryPos, false);
        yield return null;


        SetNormalizePosition();
        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);




        // The int Random.Range excludes 4, so 3 falls through with no reaction: a one-in-four
        // chance each for Glad, FarmCare, Tumble then Surprise, or nothing.
        switch (Random.Range(0, 4))
        {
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




        yield return null;
    }



    /// <summary>
    /// Same path in and out as _WindowMode, with a random sit between minStaySec and maxStaySec in
    /// place of the window visit.
    /// </summary>
    IEnumerator _StayMode()
    {

        HouseWithWindow2.Entering param = m_Param.enteringParams;

        List<Vector3> toDoorPositions = param.toDoorPoints;
        List<Vector3> thresholdPositions = param.thresholdPoints;
        Vector3 stayPosition = param.stayPoint;


        // The door approach runs before the house animation is locked.
        GotoRunningLinerNoNormalize( toDoorPositions.ToArray(), false );
        yield return null;

        UpdateCharacterDivision(true);


        animeManager.Play(CharaAnime.Wait);
        yield return new WaitForSeconds(0.5f);

        m_Decoparts.RequestLockAnimation(true);

        while (m_Decoparts.IsAnimating())
        {
            yield return null;
        }
        m_Decoparts.OpenDoor();


        GotoRunningLinerNoNormalize(thresholdPositions.ToArray(), false);
        yield return null;

        GotoRunningLinerNoNormalize(stayPosition, false);
        yield return null;


        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);


        playing = true;

        m_Decoparts.SetLight(true);
        m_Decoparts.SetSmog(true);

        animeManager.Play(CharaAnime.Sit);

        Vector3 sitDownPosition = character.transform.localPosition;
        sitDownPosition += Vector3.forward * 0.1f;
        SetPosition(sitDownPosition);
        UpdateCharacterDivision(false);



        //待つ
        WaitForSecondWithRequestingAbort( Random.Range(param.minStaySec, param.maxStaySec));
        yield return null;


        // Leaving waits until the house animation has stopped and CanExitRoom is true.
        m_Decoparts.RequestLockAnimation(true);
        while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom())
        {
            yield return null;
        }



        // The walk out starts from the seated spot, still 0.1 forward of stayPoint, since no step
        // back is taken here.
        playing = false;

        m_Decoparts.SetLight(false);
        m_Decoparts.SetSmog(false);

        m_Decoparts.OpenDoor();


        //enterPointにもてくで表示する
        GotoRunningLinerNoNormalize(thresholdPositions.ToArray(), false);
        yield return null;

        // The list is this visit's own copy (ToMap), so reversing it leaves the next visit's path as it is.
        toDoorPositions.Reverse();
        GotoRunningLinerNoNormalize(toDoorPositions.ToArray(), false);
        yield return null;

        GotoRunningLinerNoNormalize(m_EntryPos, false);
        yield return null;


        SetNormalizePosition();
        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);



        switch (Random.Range(0, 4))
        {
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







    /// <summary>
    /// Jumps to each landing point in order, walks to the sleep point and crouches for a random
    /// time between minSleepSec and maxSleepSec, walks back to the last landing point, then jumps
    /// to the entry point. landingPoints must hold at least one entry, since the return reads its
    /// last element.
    /// </summary>
    IEnumerator _RideMode()
    {
        var param = m_Param.ridingParams;

        var entryPosition = m_Param.entryPoint;
        var landingPositions = param.landingPoints;
        var sleepPosition = param.sleepPoint;



        // The shadow is hidden for the whole ride and brought back by OnFinished or
        // OnDecopartsMoving.
        HideShadow();





        //椅子から順に足場となる場所に飛んでいく

        for (var i = 0; i < landingPositions.Length; i++)
        {
            var landingPosition = landingPositions[i];
            var basePosition = GetPosition();

            // The control point is the midpoint plus twice JumpVector. A jump from (1,0,0) to
            // (3,0,0) uses (2,0,0) plus 2 times JumpVector, bowing the path in that direction.
            var bezier = new Bezier2(
                basePosition,
                (basePosition + landingPosition) * 0.5f + Character.JumpVector * 2f,
                landingPosition
                );


            // RIGHT when the target has the greater x, UP when it has the greater y; equal
            // coordinates set neither flag.
            character.Direction = (Character.DIRECTION)(
                (basePosition.x < landingPosition.x ? Character.DIRECTION.RIGHT : 0) |
                (basePosition.y < landingPosition.y ? Character.DIRECTION.UP : 0)
            );
            PlayAnimeAsync(CharaAnime.Jump1);
            yield return null;


            character.Direction = (Character.DIRECTION)(
                (basePosition.x < landingPosition.x ? Character.DIRECTION.RIGHT : 0) |
                (basePosition.y < landingPosition.y ? Character.DIRECTION.UP : 0)
            );
            animeManager.Play(CharaAnime.Jump2);

            {
                // The curve parameter is the elapsed time divided by the Jump2 length, sampled
                // once per frame. The point at 1 is set after the loop because the loop stops
                // short of it, and a zero length skips straight to it.
                var limit = animeManager.GetAnimeLength(CharaAnime.Jump2);
                var time = 0f;
                while (time < limit)
                {
                    SetPosition(bezier.GetPointAtTime(time / limit));

                    time += Time.deltaTime;
                    yield return null;
                }
            }
            SetPosition(bezier.GetPointAtTime(1f));


            animeManager.PlayLoop(CharaAnime.HalfSitting);
            yield return null;

            yield return new WaitForSeconds(0.2f);
        }



        //眠れる椅子に向かう

        SetLookDirection(sleepPosition);
        GotoWalkLinerNoNormalize(sleepPosition);
        yield return null;


        //座る

        animeManager.PlayLoop(CharaAnime.Crouch);
        WaitForSecondWithRequestingAbort(Random.Range(param.minSleepSec, param.maxSleepSec));
        yield return null;






        //ジャンプを逆にやって部屋に入る


        SetLookDirection(landingPositions[landingPositions.Length - 1]);
        GotoWalkLinerNoNormalize(landingPositions[landingPositions.Length - 1]);
        yield return null;


        // The jump back starts from the last landing point, reached by walking there from the
        // sleep point.
        var basePosition_ = landingPositions[landingPositions.Length - 1];
        {
            var bezier = new Bezier2(
                basePosition_,
                (basePosition_ + entryPosition) * 0.5f + Character.JumpVector * 2f,
                entryPosition
                );


            // The conditions are written the other way round, so an entry point level with the
            // base in x or y still sets RIGHT or UP, unlike the outward jumps.
            character.Direction = (Character.DIRECTION)(
                (entryPosition.x < basePosition_.x ? 0 : Character.DIRECTION.RIGHT) |
                (entryPosition.y < basePosition_.y ? 0 : Character.DIRECTION.UP)
            );
            PlayAnimeAsync(CharaAnime.Jump1);
            yield return null;


            character.Direction = (Character.DIRECTION)(
                (entryPosition.x < basePosition_.x ? 0 : Character.DIRECTION.RIGHT) |
                (entryPosition.y < basePosition_.y ? 0 : Character.DIRECTION.UP)
            );
            animeManager.Play(CharaAnime.Jump2);

            {
                var limit = animeManager.GetAnimeLength(CharaAnime.Jump2);
                var time = 0f;
                while (time < limit)
                {
                    SetPosition(bezier.GetPointAtTime(time / limit));

                    time += Time.deltaTime;
                    yield return null;
                }
            }

        }
        // Places the character exactly on entryPosition, since the curve loop ends before its end
        // point.
        SetPosition(entryPosition);


        PlayAnimeAsync(CharaAnime.Jump3);
        yield return null;

        yield return null;

    }



}
