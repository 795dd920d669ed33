/*
 * Runs a cat stirring a HalloweenPan as a coroutine. The cat runs to the entry point, jumps to the
 * landing point beside the pan, and walks to the action point. There it hides the pan's rod while
 * playing the stirring loop for a random time, then shows the rod again, is glad, and jumps back
 * down. m_OnTop records whether the cat is up by the pan. OnFinished and OnDecopartsMoving use it
 * and the rod to leave the pan and cat in their normal state however the visit ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat stirring the Halloween pan: it jumps up beside the pan, takes the stirring rod
/// (the pan's own rod is hidden meanwhile), stirs a while and jumps back down.
/// </summary>
public class CharacterState_Decoparts_HalloweenPan : CharacterState_DecopartsBase
{
	private HalloweenPan m_Pan;
	private HalloweenPan.RoutineParam m_Param;
	private Vector3 m_EntryPos;
	/// <summary>
	/// True from the jump up until the jump back down lands.
	/// </summary>
	private bool m_OnTop;

	public CharacterState_Decoparts_HalloweenPan(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_HalloweenPan)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Pan == null || m_Param == null)
		{
			return;
		}
		// A cat ended while up by the pan is set back at the entry point, so it is not left in
		// mid-air or on the pan.
		if (m_OnTop)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_Pan.Finish(m_Param.useFlag);
	}

	/// <summary>
	/// The rod is shown again here because a move during the stirring would otherwise leave the pan
	/// without it.
	/// </summary>
	protected override IEnumerator OnDecopartsMoving()
	{
		m_OnTop = false;
		if (m_Pan != null)
		{
			m_Pan.SetActiveRod(true);
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Pan = (HalloweenPan)decoparts;
		m_Param = (HalloweenPan.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + m_Param.entryPoint;
		// LandingPoint is capitalized unlike the other points; it is still an offset from the
		// pan's local position.
		Vector3 landingPos = basePos + m_Param.LandingPoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;
		// Set before the jump starts, so a state ended mid-jump still counts as on top and is
		// returned to the entry point.
		m_OnTop = true;
		HideShadow();
		PlayJumpMotionAsync(landingPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		GotoLinerAssignedCharaAnime(actionPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		// Stirs with the rod.
		playing = true;
		// Faces left or right toward the pan's own position.
		SetLookDirectionLR(basePos);
		m_Pan.SetActiveRod(false);
		animeManager.PlayLoop(CharaAnime.HalloweenPan);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minActionTime, m_Param.maxActionTime));
		yield return null;
		// The rod is shown again before the glad motion, so it is visible as soon as stirring
		// stops, even after an abort.
		m_Pan.SetActiveRod(true);
		playing = false;
		PlayAnimeAsync(CharaAnime.Glad);
		yield return null;

		GotoLinerAssignedCharaAnime(landingPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		PlayJumpMotionAsync(m_EntryPos, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		m_OnTop = false;
		RestoreShadow();
		SetNormalizePosition();
	}
}
