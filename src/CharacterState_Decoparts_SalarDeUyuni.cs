/*
 * Walks a character to the salt flat's middle point, switches on the decopart's mask and
 * reflection-walks it to the action point. There it plays random reflection poses for a random
 * time, then walks back to the middle and goes to the entry point. The mask is switched off only
 * when the decopart no longer reports IsBusy, so another character still on it keeps it. _Finish
 * releases the place once, passing useFlag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character walking out onto the mirror of the salt flat, where its reflection shows
/// under it, posing there a while and walking back.
/// </summary>
public class CharacterState_Decoparts_SalarDeUyuni : CharacterState_DecopartsBase
{
	private SalarDeUyuni.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_SalarDeUyuni(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SalarDeUyuni)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Finish();
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (SalarDeUyuni.RoutineParam)param_;
		SalarDeUyuni salar = (SalarDeUyuni)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 middlePos = basePos + m_Param.middlePoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;

		GotoWalkLinerNoNormalize(middlePos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Onto the water: from here the reflection shows.
		playing = true;
		HideShadow();
		salar.SetActiveMask(true);
		_ReflectionWalk(actionPos);
		yield return null;

		float time = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		float t = 0f;
		while (t < time && !RequestingAbort())
		{
			// The character counts as facing front unless the BACK bit is set in its direction
			// flags.
			bool front = (character.Direction & Character.DIRECTION.BACK) == 0;
			// Picks 0 to 3. Three cases play a one-off pose, and the fourth loops a facing-matched
			// wait for 2 seconds.
			switch (Random.Range(0, 4))
			{
				case 0:
					PlayAnimeAsync(CharaAnime.ReflectionGlad);
					break;
				case 1:
					PlayAnimeAsync(CharaAnime.ReflectionSigPose);
					break;
				case 2:
					PlayAnimeAsync(CharaAnime.ReflectionCrouch);
					break;
				default:
					PlayLoop(front ? CharaAnime.ReflectionWaitFront : CharaAnime.ReflectionWaitBack);
					WaitForSecondWithRequestingAbort(2.0f);
					break;
			}
			yield return null;
			// Every pass counts 2 seconds toward the stay, whichever case ran.
			t += 2.0f;
			SetDirection(Random.Range(0, 2) == 0);
		}

		_ReflectionWalk(middlePos);
		yield return null;
		playing = false;
		RestoreShadow();
		_Finish();
		if (!salar.IsBusy())
		{
			salar.SetActiveMask(false);
		}
		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
	}

	/// <summary>Walks on the mirror with the walk that shows the reflection, front or back as it goes.</summary>
	private void _ReflectionWalk(Vector3 to)
	{
		SetLookDirection(to);
		bool front = (character.Direction & Character.DIRECTION.BACK) == 0;
		// Only x and y count toward the distance, and the move time is that length over WalkSpeed.
		// For example, 3 units at speed 1.5 takes 2 seconds.
		float length = ((Vector2)(to - GetPosition())).magnitude;
		PlayLoopAnimeAndMoveAsync(front ? CharaAnime.ReflectionWalkFront : CharaAnime.ReflectionWalkBack, to, length / character.WalkSpeed);
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((SalarDeUyuni)decoparts).Finish(m_Param.useFlag);
	}
}
