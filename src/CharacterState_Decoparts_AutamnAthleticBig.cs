/*
 * Keeps a cat on the big frame for a random play time, in up to five passes through the
 * parameter's route list. A pass can end the visit at a slide point, at an interruption point once
 * time is up, or at an end point by time or by chance. Otherwise the cat jumps back to the entry,
 * sometimes first retracing its routes backwards. m_Param.Playing and State report the cat's
 * progress: State switches to WAIT, ROPE or SLIDE during those moves and back to START afterwards,
 * and ends as END. A cat still on the frame when the state finishes is put at the end point.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat on the big autumn climbing frame. Round after round for its play time it runs,
/// jumps, climbs the rope, crawls through the tunnel and tumbles along its route; at a stand-by
/// point it waits while another cat of its kind is on the same part, and at a slide point it may
/// sit down and slide to the bottom, sometimes tumbling off the end. At an end point it may stop;
/// it leaves by its end point.
/// </summary>
public class CharacterState_Decoparts_AutamnAthleticBig : CharacterState_DecopartsBase
{
	/// <summary>
	/// Hard cap on passes, so even a long play time ends after five rounds.
	/// </summary>
	private const int MAX_ROUNDS = 5;

	private AutamnAthleticBig m_Athletic;
	private AutamnAthleticBig.RoutineParam m_Param;
	private bool m_OnFrame;
	/// <summary>
	/// Time.time when play began; _TimeUp measures the random timer from this moment.
	/// </summary>
	private float m_StartTime;

	public CharacterState_Decoparts_AutamnAthleticBig(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_AutamnAthleticBig)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		if (m_Athletic == null || m_Param == null)
		{
			return;
		}
		m_Param.Playing = false;
		m_Param.State = AutamnAthleticBig.State.END;
		if (m_OnFrame)
		{
			SetPosition(m_Param.endPoint);
			SetNormalizePosition();
		}
		m_Athletic.Finish(m_Param.useFlag, m_Param.index);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		// Marks the cat as off the frame, so OnFinished does not move it back to the end point
		// after the relocation.
		m_OnFrame = false;
		SetRotate(0f);
		if (m_Athletic != null)
		{
			m_Athletic.OnMove();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Athletic = (AutamnAthleticBig)decoparts;
		m_Param = (AutamnAthleticBig.RoutineParam)param_;

		GotoRunningLinerNoNormalize(m_Param.entryPoint, false);
		yield return null;
		m_OnFrame = true;
		playing = true;
		HideShadow();
		m_Param.Playing = true;
		// Play time in seconds, drawn once per visit between the frame's minimum and maximum.
		m_Param.timer = Random.Range(m_Athletic.minPlayTime, m_Athletic.maxPlayTime);
		m_StartTime = Time.time;

		bool stop = false;
		for (int round = 0; round < MAX_ROUNDS && !stop; round++)
		{
			m_Param.State = AutamnAthleticBig.State.START;
			bool slid = false;
			// Counts the routes completed in this pass, so the backward trip knows where the cat
			// stopped.
			int reached = 0;
			foreach (var route in m_Param.routes)
			{
				if (route.standBy)
				{
					RunAsyncAndBlockedResume(_StandBy());
					yield return null;
				}
				RunAsyncAndBlockedResume(_Move(route));
				yield return null;
				reached++;

				// Slides only when slide routes exist and CanStateSlide is false; the slide
				// replaces the rest of the pass and rules out the backward trip.
				if (route.slidePoint && m_Param.slide.Length > 0 && !m_Athletic.CanStateSlide())
				{
					RunAsyncAndBlockedResume(_Slide());
					yield return null;
					slid = true;
					break;
				}
				// Interruption points end play only once time is up or an abort is requested.
				if (route.interruption && _TimeUp())
				{
					stop = true;
					break;
				}
				// End points stop play when time is up, and otherwise with endParsent percent
				// chance; for example, 30 stops about three visits in ten.
				if (route.end && (_TimeUp() || Random.Range(0f, 100f) < m_Athletic.endParsent))
				{
					stop = true;
					break;
				}
			}
			// A pass that runs out of time without reaching a stop point also ends play here.
			if (stop || _TimeUp())
			{
				break;
			}

			// Back to the start for another round: along the route when it came that way, else straight.
			if (!slid && Random.Range(0f, 100f) < m_Athletic.reverseParsent)
			{
				// Retraces from the second-to-last reached route back to the first, since the cat
				// already stands at the last one; after reaching 4 routes it moves through indices
				// 2, 1 and 0.
				for (int i = reached - 2; i >= 0; i--)
				{
					RunAsyncAndBlockedResume(_Move(m_Param.routes[i]));
					yield return null;
				}
			}
			// Every new pass starts with a jump back to the entry point.
			PlayJumpMotionAsync(m_Param.entryPoint, m_Athletic.jumpSpeed, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}

		m_Param.State = AutamnAthleticBig.State.END;
		m_Param.Playing = false;
		playing = false;
		SetRotate(0f);
		PlayJumpMotionAsync(m_Param.endPoint, m_Athletic.jumpSpeed, DEFAULT_JUMP_HEIGHT);
		yield return null;
		m_OnFrame = false;
		RestoreShadow();
		SetNormalizePosition();
	}

	private bool _TimeUp()
	{
		// An abort counts as time up, so every time check also ends play on abort.
		return RequestingAbort() || Time.time - m_StartTime >= m_Param.timer;
	}

	/// <summary>Waits a moment, and longer (up to waitTime) while another cat of its kind is on that part.</summary>
	private IEnumerator _StandBy()
	{
		m_Param.State = AutamnAthleticBig.State.WAIT;
		animeManager.PlayLoop(CharaAnime.Wait);
		float waited = 0f;
		// Waits at least waitTimeOnTop and keeps waiting while _Crowded holds, but never past
		// waitTime; when waitTime is shorter than waitTimeOnTop, only the first bound applies.
		while (waited < m_Athletic.waitTimeOnTop || (_Crowded() && waited < m_Athletic.waitTime))
		{
			waited += Time.deltaTime;
			yield return null;
		}
		m_Param.State = AutamnAthleticBig.State.START;
	}

	private bool _Crowded()
	{
		// Only crawl and left or right rope actors can be crowded; every other type waits just the
		// minimum.
		switch (m_Param.Ctype)
		{
			case AutamnAthleticBig.ActorType.CRAWL_VISITOR:
				return m_Athletic.HasStateCrawl();
			case AutamnAthleticBig.ActorType.ROPE_VISITOR_LEFT:
				return m_Athletic.HasStateRopeLeft();
			case AutamnAthleticBig.ActorType.ROPE_VISITOR_RIGHT:
				return m_Athletic.HasStateRopeRight();
		}
		return false;
	}

	private IEnumerator _Move(AutamnAthleticBig.Route route)
	{
		// Route points are shifted by the frame's base offset. The distance uses only x and y, and
		// it sets the duration of rope, crawl and slide moves.
		Vector3 to = route.point + m_Athletic.m_BaseOffset;
		Vector3 from = GetPosition();
		float distance = ((Vector2)(to - from)).magnitude;
		switch (route.actionType)
		{
			case AutamnAthleticBig.ActionType.RUN:
				GotoLinerAssignedCharaAnime(to, character.RunningSpeed * Mathf.Max(route.runningSpeed, 0.01f), CharaAnime.Run, true, false, null);
				yield return null;
				break;
			case AutamnAthleticBig.ActionType.JUMP:
				// A zero or negative route jump height falls back to the default height.
				PlayJumpMotionAsync(to + m_Athletic.RevisionTurn(m_Athletic.m_JumpOffset), m_Athletic.jumpSpeed, route.jumpHeight > 0f ? route.jumpHeight : DEFAULT_JUMP_HEIGHT);
				yield return null;
				break;
			case AutamnAthleticBig.ActionType.ROPE:
				// State shows ROPE only during the climb, and the cat faces away while it climbs.
				m_Param.State = AutamnAthleticBig.State.ROPE;
				character.SetBack();
				animeManager.UpdateImage();
				// Duration is distance over crawl speed, floored at 0.01; for example, 3 units at
				// speed 1.5 take 2 s.
				PlayLoopAnimeAndTransformAsync(CharaAnime.RopeClimbing, to, distance / Mathf.Max(character.CrawlSpeed, 0.01f));
				yield return null;
				m_Param.State = AutamnAthleticBig.State.START;
				break;
			case AutamnAthleticBig.ActionType.CRAWL:
				to += m_Athletic.RevisionTurn(route.crawlOffset);
				SetLookDirection(to);
				// Uses the upward crawl animation when the target lies higher.
				PlayLoopAnimeAndTransformAsync(to.y > from.y ? CharaAnime.CrawlUp : CharaAnime.Crawl, to, distance / Mathf.Max(character.CrawlSpeed, 0.01f));
				yield return null;
				break;
			case AutamnAthleticBig.ActionType.SLIDE:
				SetLookDirection(to);
				PlayLoopAnimeAndTransformAsync(CharaAnime.Sit, to, distance / Mathf.Max(route.slideSpeed, 0.01f));
				yield return null;
				break;
			case AutamnAthleticBig.ActionType.TUMBLE:
				SetLookDirection(to);
				PlayAnimeAndMoveAsync(CharaAnime.Tumble, to + m_Athletic.RevisionTurn(m_Athletic.m_TumbleOffset), m_Athletic.tumbleTime);
				yield return null;
				break;
			case AutamnAthleticBig.ActionType.ACTION:
				GotoLinerAssignedCharaAnime(to, character.WalkSpeed, CharaAnime.Walk, true, false, null);
				yield return null;
				// After walking over, the cat plays Glad or GladPose with equal chance.
				PlayAnimeAsync(Random.Range(0, 2) == 0 ? CharaAnime.Glad : CharaAnime.GladPose, false);
				yield return null;
				break;
		}
		// Every action leaves the cat in the looping wait animation.
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	/// <summary>Sits down and slides to the bottom, maybe tumbling off the end.</summary>
	private IEnumerator _Slide()
	{
		m_Param.State = AutamnAthleticBig.State.SLIDE;
		SetDirection(false);
		PlayAnimeAndMoveAsync(CharaAnime.Sitdown, GetPosition() + m_Athletic.RevisionTurn(m_Athletic.m_SitdownOffset), m_Athletic.sitdownTime);
		yield return null;
		foreach (var route in m_Param.slide)
		{
			Vector3 to = route.point + m_Athletic.m_BaseOffset;
			// A slide route's own speed is used when positive; otherwise the frame's slide speed
			// applies.
			float speed = route.slideSpeed > 0f ? route.slideSpeed : m_Athletic.slideSpeed;
			PlayLoopAnimeAndTransformAsync(CharaAnime.Sit, to, ((Vector2)(to - GetPosition())).magnitude / Mathf.Max(speed, 0.01f));
			yield return null;
		}
		// After the last slide point the cat slides on by the end offset, at the frame's slide
		// speed.
		Vector3 end = GetPosition() + m_Athletic.RevisionTurn(m_Athletic.m_SlideEndOffset);
		PlayLoopAnimeAndTransformAsync(CharaAnime.Sit, end, ((Vector2)(end - GetPosition())).magnitude / Mathf.Max(m_Athletic.slideSpeed, 0.01f));
		yield return null;
		// CanTumble chooses between tumbling off with a surprised look and simply standing up.
		if (m_Athletic.CanTumble())
		{
			PlayAnimeAndMoveAsync(CharaAnime.Tumble, end + m_Athletic.RevisionTurn(m_Athletic.m_TumbleOffset), m_Athletic.tumbleTime);
			yield return null;
			PlayAnimeAsync(CharaAnime.Surprise, false);
			yield return null;
		}
		else
		{
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
		}
		m_Param.State = AutamnAthleticBig.State.START;
	}
}
