/*
 * Moves a character along the Halloween15House2 decoration's route list, one step per route entry,
 * and then leaves. DecopartsRoutine runs _GoRoutes over the forward routes. For each entry,
 * _GoRoutes walks, runs, jumps, waits, sleeps or fires a decoration gimmick. It reports through
 * the exit and goReversePath fields whether it reached an end entry or a turn-back entry. After a
 * wait, the routine acts on those flags. A turn-back runs the exit routes in reverse mode. If no
 * end entry was reached, the character is handed to the GotoDecoparts state. Then a random
 * reaction plays, and if an end entry was reached the character walks to the entry point.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ハロウィンの家
/// </summary>
public class CharacterState_Decoparts_Halloween15House2 : CharacterState_DecopartsBase
{
    Halloween15House2.RoutineParam m_Param = null;
    Halloween15House2 m_Decoparts = null;
    /// <summary>
    /// Action of the previous route entry. It is updated only after an entry that neither ended nor
    /// turned back, and JUMP reads it to skip the offset on consecutive jumps. As a field, it
    /// carries over into the reverse-mode run.
    /// </summary>
    Halloween15House2.ActionType beforeActionType;

    /// <summary>
    /// Set by _GoRoutes when it reaches a route entry marked end. DecopartsRoutine then walks to
    /// the entry point instead of changing state.
    /// </summary>
    public bool exit = false;
    /// <summary>
    /// Set by _GoRoutes when it reaches an entry marked reversePoint. DecopartsRoutine clears it
    /// and runs the exit routes.
    /// </summary>
    public bool goReversePath = false;

    public CharacterState_Decoparts_Halloween15House2(Character chara, CharacterAnimeManager anime, object param, bool resume) : base(chara,anime, CharacterState.Decoparts_Halloween15House2)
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
            (this.decoparts as Halloween15House2).Finish(this.m_Param.useFlag);
        }
    }

    /// <summary>
    /// When the decoration is moved, the visit stops: playing is cleared, the shadow restored and
    /// every gimmick stopped. The gimmicks are stopped only once DecopartsRoutine has stored the
    /// decoration and the parameter.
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

        m_Decoparts = decoparts as Halloween15House2;
        m_Param = param_ as Halloween15House2.RoutineParam;

        // playing is set before the route run and cleared only in OnDecopartsMoving.
        playing = true;

        RunAsyncAndBlockedResume(_GoRoutes(m_Param.routes));
        yield return null;

        animeManager.PlayLoop(CharaAnime.Wait);
        yield return new WaitForSeconds(m_Decoparts.waitTimeOnTop);

        yield return null;

        // If an abort was requested during the routes or the wait, none of the leaving steps below
        // run.
        if (!RequestingAbort())
        {
            if (goReversePath)
            {
                goReversePath = false;
                RunAsyncAndBlockedResume(_GoRoutes(m_Param.exit, true));
                yield return null;
            }
            // exit is false when no end entry was reached, either after a turn-back or because the
            // list ran out. In that case the character switches to the GotoDecoparts state and
            // Exit is called.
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
                // Random.Range(0, 3) gives 0, 1 or 2, so exactly one of the three reactions always
                // plays.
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
    private IEnumerator _GoRoutes(Halloween15House2.Route[] routes, bool reverse = false)
    {
        // An empty routes array does nothing and leaves both flags unchanged.
        for (int i = 0; i < routes.Length; i++)
        {
            // ここからスタートで、
            Halloween15House2.Route nowRoute = routes[i];

            Vector3 fromPosition = GetPosition();
            // Route points are stored relative to the decoration's baseOffset.
            Vector3 toPosition = nowRoute.p + this.m_Decoparts.baseOffset;
            float charaRotate = this.decoparts.IsTurned() ? -nowRoute.charaRotate : nowRoute.charaRotate;

            float moveSpeed = character.WalkSpeed;
            CharaAnime animeType = CharaAnime.Walk;

            this.character.Direction = this._GetDirection(fromPosition, toPosition);
            Halloween15House2.ActionType moveType = nowRoute.actionType;

            switch (nowRoute.actionType)
            {
                case Halloween15House2.ActionType.WALK:
                    {
                        animeManager.PlayLoop(animeType);
                        // たまにチラツキそうだったけどおそらく大丈夫だろう
                        GotoWalkLinerNoNormalize(toPosition);
                        yield return null;
                    }
                    break;

                case Halloween15House2.ActionType.RUN:
                    {
                        moveSpeed = ((float)character.RunningSpeed) * nowRoute.runningSpeed;

                        animeType = CharaAnime.Run;
                        animeManager.PlayLoop(animeType);
                        GotoRunningLiner(toPosition, false, true);
                        yield return null;
                    }
                    break;

                case Halloween15House2.ActionType.JUMP:
                    {
                        // The offset is added only when the previous entry was not a JUMP, so a
                        // chain of jumps applies it on the first jump only. RevisionTurn adjusts
                        // jumpOffset for the decoration.
                        Vector3 jOffset = this.beforeActionType == Halloween15House2.ActionType.JUMP ?
                                            Vector3.zero : this.m_Decoparts.RevisionTurn(m_Decoparts.jumpOffset);

                        PlayJumpMotionAsync(toPosition + jOffset, m_Decoparts.jumpSpeed);
                        yield return null;
                    }
                    break;

                case Halloween15House2.ActionType.ACTION:
                    {
                        // Waits waitTime seconds in place, counted with Time.deltaTime, before
                        // firing the gimmick. In reverse mode, Lighting is first set to !reverse,
                        // which is false there.
                        animeManager.PlayLoop(CharaAnime.Wait);
                        float wait_time = 0.0f;

                        while (wait_time < nowRoute.waitTime)
                        {
                            wait_time += Time.deltaTime;
                            yield return null;
                        }
                        if (reverse)
                        { 
                            m_Decoparts.Lighting = !reverse;
                        }
                        // After the gimmick call, the character waits twice waitTimeOnTop; for
                        // example, 3 seconds when waitTimeOnTop is 1.5.
                        this.m_Decoparts.GimikEventCall(nowRoute.gimikType, nowRoute.waitTime, reverse);

                        // ギミック待機
                        yield return new WaitForSeconds(m_Decoparts.waitTimeOnTop * 2.0f);

                    }
                    break;
                case Halloween15House2.ActionType.WAIT:
                    {
                        animeManager.PlayLoop(CharaAnime.Wait);
                        // WAIT snaps straight to the point instead of moving, then waits a random
                        // time between minPlayTime and maxPlayTime.
                        SetPosition(toPosition);
                        this.WaitForSecondWithRequestingAbort(Random.Range(m_Decoparts.minPlayTime, m_Decoparts.maxPlayTime));
                        yield return null;
                        yield return null;
                    }
                    break;
                case Halloween15House2.ActionType.SLEEP:
                    {
                        // These flags are the opposite of _GetDirection's. Moving to larger x
                        // gives LEFT, and from.y below to.y + 0.3 gives FRONT.
                        Character.DIRECTION sitDirection =
                            (fromPosition.x < toPosition.x ? Character.DIRECTION.LEFT : Character.DIRECTION.RIGHT) |
                            (fromPosition.y < toPosition.y + 0.3f ? Character.DIRECTION.FRONT : Character.DIRECTION.BACK);
                        this.character.Direction = sitDirection;

                        animeManager.Play(CharaAnime.SleepBegin, null);
                        float t = 0.0f;
                        float time = nowRoute.actionTime;
                        while (t < time)
                        {
                            t += Time.deltaTime;
                            // Slides in a straight line over actionTime seconds. t / time can pass
                            // 1 on the last frame, but Vector3.Lerp clamps it, and the position is
                            // snapped to toPosition afterward.
                            SetPosition(Vector3.Lerp(fromPosition, toPosition, t / time));
                            yield return null;
                        }


                        animeManager.PlayLoop(CharaAnime.Sleeping);
                        SetPosition(toPosition);
                        
                        this.WaitForSecondWithRequestingAbort(Random.Range(m_Decoparts.minPlayTime, m_Decoparts.maxPlayTime));
                        yield return null;
                        yield return null;

                        
                    }
                    break;
            }

            // ルートがのこってないかチェック
            if (nowRoute.reversePoint)
            {
                // A turn-back entry ends the whole coroutine at once, so later entries and the
                // beforeActionType update are skipped.
                goReversePath = true;
                yield break;
            }
            else if (nowRoute.end)
            {
                // An end entry only leaves the loop; the flag is read later by DecopartsRoutine.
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
        // The horizontal flag is RIGHT when the target has larger x. The vertical flag is BACK
        // unless the target is more than 0.3 lower; for example, from.y 1.0 and to.y 0.8 gives 1.0
        // < 1.1, so BACK.
        Character.DIRECTION dir =
            (from.x < to.x ? Character.DIRECTION.RIGHT : Character.DIRECTION.LEFT) |
            (from.y < to.y + 0.3f ? Character.DIRECTION.BACK : Character.DIRECTION.FRONT);

        return dir;
    }


}
