/*
 * Moves a character along the Halloween15House3 decoration's route list and then leaves.
 * DecopartsRoutine runs _GoRoutes over the forward routes, and _GoRoutes reports through exit and
 * goReversePath whether it reached an end entry or a turn-back entry. After a wait, a turn-back
 * runs the exit routes in reverse mode. If no end entry was reached, the character is handed to
 * the GotoDecoparts state. A random reaction follows, and an end entry sends the character walking
 * to the entry point. In forward mode, ACTION entries face a fixed diagonal chosen by IsTurned.
 * WAIT entries do not move the character. SIT and SLEEP entries always mark themselves as
 * turn-back points, so reaching one ends the forward run.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ハロウィンの家
/// </summary>
public class CharacterState_Decoparts_Halloween15House3 : CharacterState_DecopartsBase
{
    Halloween15House3.RoutineParam m_Param = null;
    Halloween15House3 m_Decoparts = null;
    /// <summary>
    /// Action of the previous route entry, updated only after an entry that neither ended nor
    /// turned back. JUMP reads it, and the value carries over into the reverse-mode run.
    /// </summary>
    Halloween15House3.ActionType beforeActionType;

    /// <summary>
    /// Set when an end entry is reached. DecopartsRoutine then walks to the entry point instead of
    /// switching to GotoDecoparts.
    /// </summary>
    public bool exit = false;
    /// <summary>
    /// Set when a turn-back entry is reached, including any SIT or SLEEP entry. DecopartsRoutine
    /// clears it and runs the exit routes.
    /// </summary>
    public bool goReversePath = false;

    public CharacterState_Decoparts_Halloween15House3(Character chara, CharacterAnimeManager anime, object param, bool resume) : base(chara,anime, CharacterState.Decoparts_Halloween15House3)
    {
    }


    /// <summary>
    /// Finish runs with the parameter's useFlag only when both decoparts and m_Param are set.
    /// </summary>
    public override void OnFinished()
    {
        base.OnFinished();

        if (this.decoparts != null && this.m_Param != null)
        {
            (this.decoparts as Halloween15House3).Finish(this.m_Param.useFlag);
        }
    }

    /// <summary>
    /// When the decoration is moved, playing is cleared and the shadow restored. Once the
    /// decoration and parameter are stored, every gimmick is also stopped.
    /// </summary>
    protected override IEnumerator OnDecopartsMoving()
    {
        // 新しくアクションつける場合はこれを継承して問題なければ使っていく
        RunAsyncAndBlockedResume(base.OnDecopartsMoving());

        playing = false;

        RestoreShadow();

        if (this.m_Decoparts != null && this.m_Param != null)
        {
            this.m_Decoparts.StopAllGimik();
        }
        yield return null;
    }

    protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
    {

        m_Decoparts = decoparts as Halloween15House3;
        m_Param = param_ as Halloween15House3.RoutineParam;

        // playing stays true until OnDecopartsMoving clears it.
        playing = true;

        RunAsyncAndBlockedResume(_GoRoutes(m_Param.routes));
        yield return null;

        animeManager.PlayLoop(CharaAnime.Wait);
        yield return new WaitForSeconds(m_Decoparts.waitTimeOnTop);

        yield return null;

        // An abort requested during the routes or the wait skips every leaving step below.
        if (!RequestingAbort())
        {
            if (goReversePath)
            {
                goReversePath = false;
                RunAsyncAndBlockedResume(_GoRoutes(m_Param.exit, true));
                yield return null;
            }
            // exit stays false after a turn-back or when the list runs out without an end entry,
            // so the character switches to the GotoDecoparts state and Exit is called.
            if (!exit)
            {
                this.character.ChangeState(CharacterState.GotoDecoparts, new CharacterState_GotoDecoparts.Parameter(objManager));
                yield return null;
                Exit();

                yield return null;
            }

            //退場してから遊んだり遊ばなかったりさせたり好きにさせてみたりしてくっつけます
            switch (Random.Range(0, 3))
            {
                // Random.Range(0, 3) yields 0, 1 or 2, so one reaction always plays.
                case 0:
                    PlayAnimeAsync(CharaAnime.Glad, false);
                    yield return null;
                    break;
                case 1:
                    PlayAnimeAsync(CharaAnime.FarmCare, false);
                    yield return null;
                    break;
                case 2:
                    PlayAnimeAsync(CharaAnime.Surprise, false);
                    yield return null;
                    break;

            }

            if (exit)
            {
                SetLookDirection(this.m_Param.entryPoint);
                GotoWalkLinerNoNormalize(this.m_Param.entryPoint);
                yield return null;
            }

        }
    }

    /// <summary>
    /// ルートごとに行動する
    /// </summary>
    private IEnumerator _GoRoutes(Halloween15House3.Route[] routes, bool reverse = false)
    {
        // An empty routes array does nothing and leaves both flags unchanged.
        for (int i = 0; i < routes.Length; i++)
        {
            // ここからスタートで、
            Halloween15House3.Route nowRoute = routes[i];

            Vector3 fromPosition = GetPosition();
            // Route points are stored relative to the decoration's baseOffset.
            Vector3 toPosition = nowRoute.p + this.m_Decoparts.baseOffset;
            float charaRotate = this.decoparts.IsTurned() ? -nowRoute.charaRotate : nowRoute.charaRotate;

            float moveSpeed = character.WalkSpeed;
            CharaAnime animeType = CharaAnime.Walk;

            this.character.Direction = this._GetDirection(fromPosition, toPosition);
            Halloween15House3.ActionType moveType = nowRoute.actionType;

            if (moveType == Halloween15House3.ActionType.ACTION && !reverse)
            {
                // In forward mode, an ACTION entry overrides the movement-based facing: left-front
                // when the decoration is turned, right-back otherwise. Reverse mode keeps the
                // _GetDirection result.
                this.character.Direction = this.m_Decoparts.IsTurned() ? Character.DIRECTION.LEFT | Character.DIRECTION.FRONT : Character.DIRECTION.RIGHT | Character.DIRECTION.BACK;
            }
            switch (nowRoute.actionType)
            {
                case Halloween15House3.ActionType.WALK:
                    {
                        animeManager.PlayLoop(animeType);
                        // たまにチラツキそうだったけどおそらく大丈夫だろう
                        GotoWalkLinerNoNormalize(toPosition);
                        yield return null;
                    }
                    break;

                case Halloween15House3.ActionType.RUN:
                    {
                        moveSpeed = ((float)character.RunningSpeed) * nowRoute.runningSpeed;

                        animeType = CharaAnime.Run;
                        animeManager.PlayLoop(animeType);
                        GotoRunningLiner(toPosition, false, true);
                        yield return null;
                    }
                    break;

                case Halloween15House3.ActionType.JUMP:
                    {
                        // The offset is applied only when the previous entry was not a JUMP, so
                        // consecutive jumps land on the plain points after the first.
                        Vector3 jOffset = this.beforeActionType == Halloween15House3.ActionType.JUMP ?
                                            Vector3.zero : this.m_Decoparts.RevisionTurn(m_Decoparts.jumpOffset);

                        PlayJumpMotionAsync(toPosition + jOffset, m_Decoparts.jumpSpeed);
                        yield return null;
                    }
                    break;

                case Halloween15House3.ActionType.ACTION:
                    {
                        animeManager.PlayLoop(CharaAnime.Wait);
                        float wait_time = 0.0f;

                        // Waits waitTime seconds, counted with Time.deltaTime, before the gimmick.
                        // In reverse mode, Lighting is first set to false.
                        while (wait_time < nowRoute.waitTime)
                        {
                            wait_time += Time.deltaTime;
                            yield return null;
                        }
                        if (reverse)
                        { 
                            m_Decoparts.Lighting = !reverse;
                        }                        // ギミック起動
                        // After the gimmick call, the wait is twice waitTimeOnTop; for example, 2
                        // seconds when waitTimeOnTop is 1.
                        this.m_Decoparts.GimikEventCall(nowRoute.gimikType, nowRoute.waitTime, reverse);

                        // ギミック待機
                        yield return new WaitForSeconds(m_Decoparts.waitTimeOnTop * 2.0f);

                    }
                    break;
                case Halloween15House3.ActionType.WAIT:
                    {
                        // Unlike SLEEP, WAIT leaves the character where it is and only idles for a
                        // random time between minPlayTime and maxPlayTime.
                        animeManager.PlayLoop(CharaAnime.Wait);
                        this.WaitForSecondWithRequestingAbort(Random.Range(m_Decoparts.minPlayTime, m_Decoparts.maxPlayTime));
                        yield return null;
                        yield return null;
                    }
                    break;
                case Halloween15House3.ActionType.SIT:
                case Halloween15House3.ActionType.SLEEP:
                    {
                        // These flags are the opposite of _GetDirection's: LEFT when moving to
                        // larger x, FRONT when from.y is below to.y + 0.3.
                        Character.DIRECTION sitDirection =
                            (fromPosition.x < toPosition.x ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT) |
                            (fromPosition.y < toPosition.y + 0.3f ? Character.DIRECTION.FRONT : Character.DIRECTION.BACK);
                        this.character.Direction = sitDirection;

                        // SIT slides in while playing Turn and SLEEP while playing SleepBegin. The
                        // slide lasts actionTime seconds, and Vector3.Lerp clamps t / time when it
                        // passes 1.
                        animeManager.Play(moveType == Halloween15House3.ActionType.SIT ? CharaAnime.Turn : CharaAnime.SleepBegin, null);
                        float t = 0.0f;
                        float time = nowRoute.actionTime;
                        while (t < time)
                        {
                            t += Time.deltaTime;
                            SetPosition(Vector3.Lerp(fromPosition, toPosition, t / time));
                            yield return null;
                        }


                        // The loop pose is Sit or Sleeping, and the position is then snapped to
                        // toPosition one frame later.
                        animeManager.PlayLoop(moveType == Halloween15House3.ActionType.SIT ? CharaAnime.Sit : CharaAnime.Sleeping);
                        yield return null;
                        SetPosition(toPosition);
                        this.WaitForSecondWithRequestingAbort(Random.Range(m_Decoparts.minPlayTime, m_Decoparts.maxPlayTime));
                        yield return null;
                        yield return null;

                        // Only a sitting character plays Situp before moving on.
                        if (moveType == Halloween15House3.ActionType.SIT)
                        {
                            animeManager.Play(CharaAnime.Situp, null);
                            yield return null;
                        }
                        // Marks this entry as a turn-back, so the check below always stops the
                        // forward run after any SIT or SLEEP and sets goReversePath.
                        nowRoute.reversePoint = true;
                    }
                    break;
            }

            // ルートがのこってないかチェック
            if (nowRoute.reversePoint)
            {
                // A turn-back ends the coroutine at once, skipping later entries and the
                // beforeActionType update.
                goReversePath = true;
                yield break;
            }
            else if (nowRoute.end)
            {
                // An end entry only leaves the loop.
                exit = true;
                break;
            }



            beforeActionType = moveType;
        }
    }

    /// <summary>
    /// 引数で指定した二次元ベクトルから向く方向を計算する
    /// </summary>
    private Character.DIRECTION _GetDirection(Vector3 from, Vector3 to)
    {
        // RIGHT when the target has larger x. BACK unless the target is more than 0.3 lower; for
        // example, from.y 2.0 and to.y 1.5 gives 2.0 < 1.8 false, so FRONT.
        Character.DIRECTION dir =
            (from.x < to.x ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT) |
            (from.y < to.y + 0.3f ? Character.DIRECTION.BACK : Character.DIRECTION.FRONT);

        return dir;
    }


}
