using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat at the Alice bottle. The actor comes to the rim, the lid lifts and fades, and it
/// hops down into the bottle with a ripple, where it sits (or bathes) for its play time before
/// hopping out and the lid closes again. A visitor stands by to watch: it waits a while for an
/// actor and then watches until the actor's time runs out.
/// </summary>
public class CharacterState_Decoparts_AliceBottle : CharacterState_DecopartsBase
{
	/// <summary>Longest a visitor watches one actor, whatever the actor's time.</summary>
	private const float MAX_WATCH_TIME = 60.0f;

	private AliceBottle m_Bottle;
	private AliceBottle.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	private bool m_InBottle;
	private bool m_LidOpened;

	public CharacterState_Decoparts_AliceBottle(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_AliceBottle)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Bottle == null || m_Param == null)
		{
			return;
		}
		if (m_InBottle)
		{
			m_InBottle = false;
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		if (m_LidOpened)
		{
			m_LidOpened = false;
			m_Bottle.ToggleLid(true, true);
			m_Bottle.ToggleWaterRoot(false);
		}
		if (m_Bottle.Actor == character)
		{
			m_Bottle.ResetCharacter();
		}
		m_Bottle.Finish(m_Param.useFlag, m_Param.index);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		m_InBottle = false;
		m_LidOpened = false;
		if (m_Bottle != null)
		{
			m_Bottle.KillPlay();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Bottle = (AliceBottle)decoparts;
		m_Param = (AliceBottle.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		GotoRunningLinerNoNormalize(middlePos, false);
		yield return null;

		// Only one actor at a time; a second one watches instead.
		bool actor = m_Param.State == AliceBottle.ActionState.ACTOR && (m_Bottle.Actor == null || m_Bottle.Actor == character);
		if (actor)
		{
			m_Bottle.Actor = character;
			RunAsyncAndBlockedResume(_Act(basePos, middlePos));
		}
		else
		{
			RunAsyncAndBlockedResume(_Watch());
		}
		yield return null;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		SetNormalizePosition();
	}

	private IEnumerator _Act(Vector3 basePos, Vector3 middlePos)
	{
		Vector3 insidePos = basePos + m_Param.actionPoint + m_Bottle.BaseOffset;

		// The lid lifts away; then the cat hops in.
		animeManager.PlayLoop(CharaAnime.Wait);
		WaitForSecond(m_Bottle.waitTimeOnTop);
		yield return null;
		m_LidOpened = true;
		m_Bottle.ToggleWaterRoot(true);
		m_Bottle.ToggleLid(true, false);
		m_InBottle = true;
		HideShadow();
		PlayJumpMotionAsync(insidePos + m_Bottle.RevisionTurn(m_Bottle.JumpOffset), DEFAULT_JUMP_SPEED, m_Bottle.JumpHeight);
		yield return null;
		SetPosition(insidePos);
		m_Bottle.RippleCreate(character.transform.position);
		animeManager.PlayLoop(CharaAnime.Wait);
		WaitForSecond(m_Bottle.SitTime);
		yield return null;

		// Stays for its play time, which the watchers can see running down.
		playing = true;
		m_Bottle.AddHasRoute(m_Param);
		m_Param.ready = true;
		SetDirection(false);
		PlayAnimeAsync(CharaAnime.Sitdown, false);
		yield return null;
		animeManager.PlayLoop(m_Bottle.StateType == AliceBottle.ActorStateType.BATH ? CharaAnime.HalfSitting : CharaAnime.Sit);
		m_Bottle.LimitTime = m_Bottle.GetPlayTime();
		while (m_Bottle.LimitTime > 0f && !RequestingAbort())
		{
			m_Bottle.LimitTime -= Time.deltaTime;
			yield return null;
		}
		m_Bottle.LimitTime = 0f;
		PlayAnimeAsync(CharaAnime.Situp, false);
		yield return null;
		playing = false;

		// Hops out; the lid comes back.
		m_Bottle.RippleCreate(character.transform.position);
		PlayJumpMotionAsync(middlePos, DEFAULT_JUMP_SPEED, m_Bottle.JumpHeight);
		yield return null;
		m_InBottle = false;
		RestoreShadow();
		m_LidOpened = false;
		m_Bottle.ToggleLid(true, true);
		m_Bottle.ToggleWaterRoot(false);
		m_Bottle.ResetCharacter();
		PlayAnimeAsync(CharaAnime.Glad, false);
		yield return null;
	}

	/// <summary>Waits up to WaitTime for an actor, then watches while it plays.</summary>
	private IEnumerator _Watch()
	{
		SetLookDirectionLR(decoparts.transform.localPosition);
		animeManager.PlayLoop(CharaAnime.Wait);
		float t = 0f;
		bool watched = false;
		while (!RequestingAbort() && t < MAX_WATCH_TIME)
		{
			bool acting = m_Bottle.Actor != null && m_Bottle.Actor != character && m_Bottle.LimitTime > 0f;
			if (acting)
			{
				watched = true;
			}
			else if (watched || t >= m_Bottle.WaitTime)
			{
				break;
			}
			t += Time.deltaTime;
			yield return null;
		}
		if (watched)
		{
			PlayAnimeAsync(CharaAnime.Glad, false);
			yield return null;
		}
	}
}
