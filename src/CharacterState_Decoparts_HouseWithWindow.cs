/*
 * Drives a character through one of three visits to a house decoration, chosen by the action type
 * in the routine parameter: going in to sit and look out of the window, going in to sit and wait,
 * or jumping across a chain of footholds to a sleeping spot and back. DecopartsRoutine must run
 * first. It stores the house, the parameter and the entry point, which the three mode coroutines,
 * OnDecopartsMoving and OnFinished all read. Each mode that uses the door locks the house's own
 * animation and waits for it to settle first. OnFinished restores the shadow that the jumping mode
 * hides and passes the parameter's mask flag to the house's Finish.
 */
using UnityEngine;
using System.Collections;




public class CharacterState_Decoparts_HouseWithWindow : CharacterState_DecopartsBase
{
    /// <summary>
    /// Cast from the base class's decoparts in DecopartsRoutine; it is null until then, which
    /// OnFinished and OnDecopartsMoving both check before touching it.
    /// </summary>
    HouseWithWindow m_Decoparts;
    HouseWithWindow.RoutineParam m_Param;

    /// <summary>
    /// The point every mode walks or jumps back to at the end. It stays Vector3.zero if
    /// DecopartsRoutine never ran, so OnDecopartsMoving would then place the character at the
    /// origin.
    /// </summary>
    Vector3 m_EntryPos = Vector3.zero;

    /// <summary>
    /// param and resume are ignored here; DecopartsRoutine receives its own parameter and casts it.
    /// </summary>
    public CharacterState_Decoparts_HouseWithWindow( Character chara, CharacterAnimeManager anime, object param, bool resume )
        : base( chara, anime, CharacterState.Decoparts_HouseWithWindow)
    {

    }

    /// <summary>
    /// Runs the base cleanup, then brings back the shadow that _RideMode hides. The house is only
    /// told to finish when DecopartsRoutine has set both fields, so a state ended before the
    /// routine began leaves the house untouched.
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
    /// Puts the character back at the entry point and returns the house to its unscaled, unrotated
    /// form with the door reset and the window shut, then hands over to the base routine.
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
        // The base routine goes to RunAsyncAndBlockedResume and this coroutine yields one frame,
        // the same hand-off every mode below uses after each call.
        RunAsyncAndBlockedResume(base.OnDecopartsMoving(), null,null);
        
        yield return null;
    }


    /// <summary>
    /// Stores the cast house and parameter for the other methods. An action type outside the three
    /// cases starts no mode, and the routine ends after the casts; a decoration or parameter of
    /// another type makes a cast throw InvalidCastException.
    /// </summary>
    protected override IEnumerator DecopartsRoutine(object param_,bool resumed )
    {
        m_Decoparts = (HouseWithWindow)decoparts;
        m_Param = (HouseWithWindow.RoutineParam)param_;
        m_EntryPos = m_Param.entryPoint;

        switch( m_Param.actionType )
        {
            case HouseWithWindow.ActionType.WINDOW:
                RunAsyncAndBlockedResume(_WindowMode(), null,null );
                yield return null;
                break;

            case HouseWithWindow.ActionType.ENTERING:
                RunAsyncAndBlockedResume(_StayMode(), null,null);
                yield return null;
                break;

            case HouseWithWindow.ActionType.RIDE:
                RunAsyncAndBlockedResume(_RideMode(), null,null);
                yield return null;
                break;

        }
    }





    /// <summary>
    /// Sets the facing: entering shows the back, leaving shows the front, and the side flips with
    /// objManager.TurnFlag and again between the two. With TurnFlag false the character faces right
    /// going in and left coming out; with it true, the reverse.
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


    /// <summary>
    /// Walks in through the door, sits, crawls to the window and lies there for a random time,
    /// crawls back, then waits until the house allows leaving and walks out to the entry point.
    /// </summary>
    IEnumerator _WindowMode()
    {

        HouseWithWindow.EnteringAndWindow param = m_Param.enteringAndWindowParams;

        Vector3 thresholdPosition = param.thresholdPoint;
        Vector3 stayPosition = param.stayPoint;

        UpdateCharacterDivision(true);


        animeManager.Play(CharaAnime.Wait);
        yield return new WaitForSeconds(0.5f);


        // The house animation is locked, and the door opens only once any running house animation
        // has stopped; the lock is released right after the door closes behind the character.
        m_Decoparts.RequestLockAnimation(true);

        while (m_Decoparts.IsAnimating())
        {
            yield return null;
        }
        m_Decoparts.OpenDoor();


        GotoRunningLinerNoNormalize( thresholdPosition,false);
        yield return null;

        GotoRunningLinerNoNormalize(stayPosition,false);
        yield return null;


        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);


        // playing stays true from sitting down until just before the door is opened to leave.
        playing = true;

        m_Decoparts.SetLight(true);
        m_Decoparts.SetSmog(true);

        animeManager.Play(CharaAnime.Sit);

        Vector3 sitDownPosition = character.transform.localPosition;
        // Vector3.forward * 0.1f adds 0.1 to local z, so a stay point at z 2.0 puts the seated
        // character at z 2.1.
        sitDownPosition += Vector3.forward * 0.1f;
        SetPosition(sitDownPosition);
        UpdateCharacterDivision(false);


        //ここで窓を開ける処理を実行する
        PlayLoop(CharaAnime.LieProne);
        yield return null;

        yield return new WaitForSeconds(2f);

        // The character is placed at windowFromPoint without walking, then crawls through
        // windowThresholdPoint to windowToPoint; later it retraces the same two points in reverse.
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

        // Random.Range with float bounds gives a view time from minViewSec to maxViewSec, both
        // ends inclusive.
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


        // Setting stayPoint drops the forward sit offset, so the 0.1 step back further down is
        // measured from stayPoint itself.
        SetPosition(param.stayPoint);
        yield return null;

        yield return new WaitForSeconds(2f);

        yield return null;

        m_Decoparts.RequestLockAnimation(true);
        // Leaving waits, checked once per frame, until the house animation has stopped and
        // CanExitRoom returns true.
        while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom() )
        {
            yield return null;
        }


        Vector3 sitUpPosition = character.transform.localPosition;
        sitUpPosition += Vector3.back * 0.1f;
        SetPosition(sitUpPosition);

        playing = false;

        m_Decoparts.SetLight(false);
        m_Decoparts.SetSmog(false);

        m_Decoparts.OpenDoor();

        GotoRunningLinerNoNormalize(thresholdPosition, false);
        yield return null;

        GotoRunningLinerNoNormalize(m_EntryPos, false);
        yield return null;

        SetNormalizePosition();

        m_Decoparts.CloseDoor();
        m_Decoparts.RequestLockAnimation(false);



        // Random.Range with int bounds excludes the upper one, so this picks 0 to 3. The unhandled
        // 3 means no reaction, giving one chance in four each for Glad, FarmCare, Tumble then
        // Surprise, or nothing.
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
    /// Same way in and out as _WindowMode, but the character only sits for a random time between
    /// minStaySec and maxStaySec instead of going to the window.
    /// </summary>
    IEnumerator _StayMode()
    {

        HouseWithWindow.Entering param = m_Param.enteringParams;

        Vector3 thresholdPosition = param.thresholdPoint;
        Vector3 stayPosition = param.stayPoint;

        UpdateCharacterDivision(true);


        animeManager.Play(CharaAnime.Wait);
        yield return new WaitForSeconds(0.5f);

        m_Decoparts.RequestLockAnimation(true);

        while (m_Decoparts.IsAnimating())
        {
            yield return null;
        }
        m_Decoparts.OpenDoor();


        GotoRunningLinerNoNormalize(thresholdPosition, false);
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


        m_Decoparts.RequestLockAnimation(true);
        while (m_Decoparts.IsAnimating() || !m_Decoparts.CanExitRoom())
        {
            yield return null;
        }



        Vector3 sitUpPosition = character.transform.localPosition;
        sitUpPosition += Vector3.back * 0.1f;
        // Steps 0.1 back from the seated spot, undoing the forward sit offset before walking out.
        SetPosition(sitUpPosition);

        playing = false;

        m_Decoparts.SetLight(false);
        m_Decoparts.SetSmog(false);

        m_Decoparts.OpenDoor();

        GotoRunningLinerNoNormalize(thresholdPosition, false);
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
    /// Jumps from the current position to each landing point in order, walks to the sleep point and
    /// crouches there for a random time, walks back to the last landing point, then makes one jump
    /// down to the entry point. landingPoints needs at least one entry, since the return indexes
    /// its last element.
    /// </summary>
    IEnumerator _RideMode()
    {
        var param = m_Param.ridingParams;

        var entryPosition = m_Param.entryPoint;
        var landingPositions = param.landingPoints;
        var sleepPosition = param.sleepPoint;



        // The shadow stays hidden for the whole ride; OnFinished and OnDecopartsMoving bring it
        // back.
        HideShadow();





        //椅子から順に足場となる場所に飛んでいく

        for (var i = 0; i < landingPositions.Length; i++)
        {
            var landingPosition = landingPositions[i];
            var basePosition = GetPosition();
            // Quadratic curve whose control point is the midpoint lifted by twice JumpVector. From
            // (0,0,0) to (2,0,0) the control point is (1,0,0) plus 2 times JumpVector, so the path
            // bows out in that direction.
            var bezier = new Bezier2(
                basePosition,
                (basePosition + landingPosition) * 0.5f + Character.JumpVector * 2f,
                landingPosition
                );


            // RIGHT is set when the target lies at greater x and UP when it lies at greater y;
            // with neither, the cast of 0 sets no flag.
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
                // Each frame the position follows the curve at time divided by the Jump2 length.
                // The loop stops before reaching 1, so the end point is set after it; a zero
                // length skips the loop and lands at once.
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

            // A 0.2 s pause in HalfSitting before the next jump, or before the walk to the sleep
            // point after the last one.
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


        // The return jump starts from the last landing point, which the character walked back to
        // from the sleep point just before.
        var basePosition_ = landingPositions[landingPositions.Length - 1];
        {
            var bezier = new Bezier2(
                basePosition_,
                (basePosition_ + entryPosition) * 0.5f + Character.JumpVector * 2f,
                entryPosition
                );


            // The comparisons are inverted here, so equal coordinates set RIGHT or UP, where the
            // outward jumps set neither. A base x of 3 and an entry x of 3 gives RIGHT.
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
        // Snaps exactly onto entryPosition, which the last frame of the loop stops short of.
        SetPosition(entryPosition);


        PlayAnimeAsync(CharaAnime.Jump3);
        yield return null;

        yield return null;

    }



}
