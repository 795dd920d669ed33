/*
 * Runs church-decoration characters as per-frame coroutines. Audience members walk a chain of
 * offset points to a seat, then sit and cheer. Singers walk a route to a stage spot, wait there
 * for the show to start, and then sing. Both read the decoration instance and offsets from the
 * param passed to Routine, and both loop while the decoration reports Playing and no abort is
 * requested. After a completed show each character cheers, walks out and stamps
 * LastUseDecopartsTime; otherwise it may leave angrily. Singers set and clear the decoration's
 * shared Singing flag, and the audience waits on that flag before leaving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Audience state. Routine casts its param to Xmas2015BigChurch.AudienceParam, so any other param
/// type throws at the first step.
/// </summary>
public class CharacterState_Decoparts_Xmas2015BigChurchAudience : CharacterStateBase {
	private Xmas2015BigChurch m_Decoparts;
	private Xmas2015BigChurch.AudienceParam m_Param;
	private ObjectManager m_Model;
	private bool exit = false;

	public CharacterState_Decoparts_Xmas2015BigChurchAudience(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Xmas2015BigChurchAudience, CharacterStateType.Play)
	{
		RoutineTraits = Character.ROUTINE_TRAITS.DelayMovedState;
	}

	/// <summary>
	/// True while the decoration exists, is still Playing, and this state has no pending abort; the
	/// performance loop stops on the first frame any of these fails.
	/// </summary>
	private bool _IsContinued()
	{
		return m_Decoparts != null && m_Decoparts.Playing && !RequestingAbort();
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		m_Param = (Xmas2015BigChurch.AudienceParam)param_;
		m_Decoparts = m_Param.Instance;
		// Each waypoint is the decoration's local position plus a per-audience offset: a base of
		// (10,0,0) with ThreholdPoint (2,1,0) gives (12,1,0).
		Vector3 basePosition = m_Decoparts.transform.localPosition;
		Vector3 entryPosition = basePosition + m_Param.EntryPoint;
		Vector3 thresholdPosition = basePosition + m_Param.ThreholdPoint;
		Vector3 middlePosition = basePosition + m_Param.MiddlePoint;
		Vector3 actionPosition = basePosition + m_Param.ActionPoint;
		Vector3 exitPosition = basePosition + m_Param.ExitPoint;
		Vector3 endPosition = m_Decoparts.GetCenter();
		m_Model = m_Decoparts.GetComponent<ObjectManager>();
		// The entry leg passes the raw EntryPoint offset together with the decoration's
		// ObjectManager, while the later legs pass the summed positions.
		GotoRunning(m_Model, m_Param.EntryPoint, false);
		yield return null;
		SetLookDirection(thresholdPosition);
		GotoRunningLinerNoNormalize(thresholdPosition, false, 1f);
		yield return null;
		SetLookDirection(middlePosition);
		GotoRunningLinerNoNormalize(middlePosition, false, 1f);
		yield return null;
		GotoRunningLinerNoNormalize(actionPosition, false, 1f);
		// The shadow stays hidden while seated and is turned back on only in the two leaving
		// branches below.
		animeManager.SetActiveShadow(false);
		yield return null;

		if (m_Decoparts == null)
		{
			PlayAnimeAsync(CharaAnime.Angry, false);
			yield return null;
			QuitCurrentState();
			yield return null;
		}

		bool played = false;
		while (_IsContinued())
		{

			// Random.value lies in [0,1], so the cheer sound fires on about one pass in ten.
			if(Random.value > 0.9f)
			{
				m_Decoparts.PlayCheerSE();
			}

			// Values 0-79 (80%) play Sit2 four times and 80-99 (20%) play GladMute2 twice.
			int random = Random.Range(0, 100);

			played = true;
			// Facing is re-read every pass, so a turn of the decoration during the show is
			// followed on the next iteration.
			character.Direction = m_Decoparts.IsTurned()
						  ? Character.DIRECTION.FRONT_RIGHT
						  : Character.DIRECTION.BACK_RIGHT;

			if(random < 80)
			{
				PlayAnimeAsync(CharaAnime.Sit2, 4, false);
			}
			else
			{	
				PlayAnimeAsync(CharaAnime.GladMute2, 2, false);
			}

			yield return null;
		}
		// played stays false when the loop never ran, for example when Playing was already false
		// on arrival; that case is handled like an abort.
		bool abort = RequestingAbort() || !played;

		if (m_Decoparts != null && !abort)
		{
			// Waits frame by frame until a singer clears the shared Singing flag, so the audience
			// does not leave before the singers finish.
			while (m_Decoparts.Singing)
			{

				PlayAnimeAsync(CharaAnime.GladMute2, 2, false);
				yield return null;
			}
			m_Decoparts.PlayCheerSE();
			PlayAnimeAsync(CharaAnime.Glad, false);
			yield return null;
			animeManager.SetActiveShadow(true);
			SetLookDirection(exitPosition);
			GotoRunningLinerNoNormalize(exitPosition, false, 1f);
			yield return null;

			//クールタイムの設定
			character.LastUseDecopartsTime = GameController.GetNowTime();
		}
		else  if (Random.Range(0,100) < 70)
		{
			// Reached on abort or when no show was played: for 0-69 of 0-99 (70%) the character
			// sulks and walks to the exit; otherwise it quits in place.
			PlayAnimeAsync(CharaAnime.Angry, false);
			yield return null;
			animeManager.SetActiveShadow(true);
			SetLookDirection(exitPosition);
			GotoRunningLinerNoNormalize(exitPosition, false, 1f);
			yield return null;
		}
		QuitCurrentState();
		yield return null;
	}

}

/// <summary>
/// Singer state: registers itself with the decoration, walks its route to a stage spot and waits
/// there for the show to start.
/// </summary>
public class CharacterState_Decoparts_Xmas2015BigChurchSinger : CharacterStateBase {
    private Xmas2015BigChurch m_Decoparts;
    private Xmas2015BigChurch.SingerParam m_Param;
    private ObjectManager m_Model;
    private bool exit = false;
    private bool first = false;

    public CharacterState_Decoparts_Xmas2015BigChurchSinger(Character chara, CharacterAnimeManager anime, object param, bool resume)
        : base(chara, anime, CharacterState.Decoparts_Xmas2015BigChurchSinger, CharacterStateType.Play)
    {
        RoutineTraits = Character.ROUTINE_TRAITS.DelayMovedState;
    }

    private bool _IsContinued()
    {
        return m_Decoparts != null && m_Decoparts.Playing && !RequestingAbort();
    }



    public override IEnumerator Routine(object param_, bool resumed)
    {

        m_Param = (Xmas2015BigChurch.SingerParam)param_;
        m_Decoparts = m_Param.Instance;
        Vector3 basePosition = m_Decoparts.transform.localPosition;
        Vector3 entryPosition = basePosition + m_Param.EntryPoint;
        Vector3 actionPosition = basePosition + m_Param.ActionPoint;
        Vector3 exitPosition = basePosition + m_Param.ExitPoint;
        Vector3 endPosition = m_Decoparts.GetCenter();
        m_Model = m_Decoparts.GetComponent<ObjectManager>();
        GotoRunning(m_Model, m_Param.EntryPoint, false);
        yield return null;
        // SingerAssign runs only after the entry move, and it hands this state and its param to
        // the decoration.
        m_Decoparts.SingerAssign(this, m_Param);
        yield return null;
        // Blocks until _CenterRoute has walked every leg or stopped at an End leg.
        RunAsyncAndBlockedResume(_CenterRoute(m_Param.Routes));
        yield return null;
        SetLookDirection(actionPosition);


        yield return null;


        // Idle wait that ends when the decoration starts Playing, when MaxWaitTime seconds run
        // out, or when the model is no longer fixed. Every WaitActionInterval seconds the singer
        // faces a random one of four directions. actionTimer starts at 0, so the first turn
        // happens on the first frame.
        animeManager.PlayLoop(CharaAnime.Wait, false);
        float actionTimer = 0;
        float limit = m_Decoparts.MaxWaitTime;
        while (limit > 0.0f && m_Decoparts.Playing == false && m_Model.IsFixed())
        {
            if (!m_Model.IsFixed())
            {
                PlayAnimeAsync(CharaAnime.Angry, false);
                yield return null;
                SetPosition(endPosition);
                QuitCurrentState();
                yield return null;
            }

            float deltaTime = Time.deltaTime;
            actionTimer -= deltaTime;
            limit -= deltaTime;
            if (actionTimer < 0.0f)
            {
                Character.DIRECTION beforeDirection = character.Direction;
                character.SetLeftOrRight(UnityEngine.Random.Range(0, 2) == 0);
                character.SetFrontOrBack(UnityEngine.Random.Range(0, 2) == 0);
                actionTimer = m_Decoparts.WaitActionInterval;
                // The image is refreshed only when the random pick actually changed the facing,
                // for example from back-left to back-right.
                if (character.Direction != beforeDirection)
                    animeManager.UpdateImage();
            }
            yield return null;
        }

        if (m_Decoparts == null)
        {
            PlayAnimeAsync(CharaAnime.Angry, false);
            yield return null;
            QuitCurrentState();
            yield return null;
        }

        bool played = false;
        while (_IsContinued())
        {
            if (Random.value > 0.9f)
            {
                m_Decoparts.PlayCheerSE();
            }

            int random = UnityEngine.Random.Range(0, 100);

            played = true;
            // The first singing pass raises the shared Singing flag, which keeps the audience
            // seated.
            if (!m_Decoparts.Singing)
            {
                m_Decoparts.Singing = true;
            }
            // Singers face front normally and back when the decoration is turned.
            character.Direction = m_Decoparts.IsTurned()
              ? Character.DIRECTION.BACK
              : Character.DIRECTION.FRONT;


            if (random < 80)
            {
                PlayAnimeAsync(CharaAnime.Sing, 2, false);
            }
            else
            {
                PlayAnimeAsync(CharaAnime.Sing, 2, false);
            }

            yield return null;
        }
        animeManager.PlayLoop(CharaAnime.Wait, false);
        // Staggers the exit by Index: singer 0 leaves at once and singer 3 waits 1.5 seconds.
        yield return new WaitForSeconds(m_Param.Index * 0.5f);
        bool abort = RequestingAbort() || !played;

        if (m_Decoparts != null && !abort)
        {
            m_Decoparts.PlayCheerSE();
            PlayAnimeAsync(CharaAnime.Glad, false);
            yield return null;
            // The reverse route is walked only while the model is still fixed; after that, Singing
            // is cleared so the waiting audience can leave.
            if (m_Model.IsFixed())
            {
                RunAsyncAndBlockedResume(_CenterRoute(m_Param.ReverseRoutes));
                yield return null;
            }
            m_Decoparts.Singing = false;
            SetLookDirection(exitPosition);
            GotoRunningLinerNoNormalize(exitPosition, false, 1f);
            yield return null;

            //クールタイムの設定
            character.LastUseDecopartsTime = GameController.GetNowTime();
        }
        else if (Random.Range(0, 100) < 70)
        {
            PlayAnimeAsync(CharaAnime.Angry, false);
            yield return null;
            // On this path the singer walks to the decoration's center, not to its exit point.
            SetLookDirection(endPosition);
            GotoRunningLinerNoNormalize(endPosition, false, 1f);
            yield return null;
        }
        QuitCurrentState();
        yield return null;
    }



    /// <summary>
    /// Walks the legs in order, each as a looping animation toward the leg's Point. A leg's
    /// duration is its planar (x,y) distance divided by DefaultSpeed: a (3,4) step at speed 2 takes
    /// 2.5 seconds. A leg marked End sets exit and stops the walk after that leg.
    /// </summary>
    private IEnumerator _CenterRoute(List<Xmas2015BigChurch.Route> pRoute)
    {
        int n = 0;
        while (n < pRoute.ToArray().Length)
        {
            Xmas2015BigChurch.Route _route = pRoute[n];
            Vector3 fromPosition = GetPosition();
            Vector3 toPosition = _route.Point;
            // If the model is no longer fixed, the singer plays Angry, is put back at the leg's
            // start and quits the state.
            if (!m_Model.IsFixed())
            {
                PlayAnimeAsync(CharaAnime.Angry, false);
                yield return null;
                SetPosition(fromPosition);
                QuitCurrentState();
                yield return null;
            }
            SetLookDirection(toPosition);
            animeManager.UpdateImage();
            PlayLoopAnimeAndTransformAsync(_route.Anime, toPosition, 0.0f, ((Vector2)(toPosition - fromPosition)).magnitude / m_Decoparts.DefaultSpeed);
            yield return null;
            if (_route.End)
            {
                exit = true;
                yield break;
            }
            n++;
        }
        yield break;
    }



}
