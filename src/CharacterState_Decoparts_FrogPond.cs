/*
 * Runs a cat watching a FrogPond as a coroutine. The cat walks to the entry point and then the
 * watching point, faces the look point, and either sits for the whole watch time or stands with a
 * glad motion halfway through. It then walks off to a separate exit point. The pond and parameter
 * are kept so that OnFinished can return the parameter's useFlag through Finish, whether the visit
 * finished or was cut short.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat watching the singing frogs of the pond: it goes to its watching point, sits or
/// stands there looking at the frogs for the watch time, and leaves by its exit point.
/// </summary>
public class CharacterState_Decoparts_FrogPond : CharacterState_DecopartsBase
{
	private FrogPond m_Pond;
	private FrogPond.RoutineParam m_Param;

	public CharacterState_Decoparts_FrogPond(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_FrogPond)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		// Skips Finish when the state ends before DecopartsRoutine has cast the pond and
		// parameter.
		if (m_Pond != null && m_Param != null)
		{
			m_Pond.Finish(m_Param.useFlag);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Pond = (FrogPond)decoparts;
		m_Param = (FrogPond.RoutineParam)param_;
		// All four points are offsets from the pond's local position, so each can differ while the
		// pond stands anywhere.
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 watchingPos = basePos + m_Param.watchingPoint;
		Vector3 exitPos = basePos + m_Param.exitPoint;
		Vector3 lookPos = basePos + m_Param.lookPoint;

		GotoLinerAssignedCharaAnime(entryPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoLinerAssignedCharaAnime(watchingPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		playing = true;
		SetLookDirection(lookPos);
		// Any actionType other than Sit takes the standing branch.
		if (m_Param.actionType == FrogPond.ActionType.Sit)
		{
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(m_Param.watchTime);
			yield return null;
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
		}
		else
		{
			animeManager.PlayLoop(CharaAnime.Wait);
			// The standing wait is split around the glad motion: a watchTime of 6 gives 3 seconds,
			// glad, then 3 more seconds, plus the motion's own length.
			float half = m_Param.watchTime * 0.5f;
			WaitForSecondWithRequestingAbort(half);
			yield return null;
			PlayAnimeAsync(CharaAnime.Glad);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecondWithRequestingAbort(half);
			yield return null;
		}
		playing = false;

		// Leaves by exitPoint, not the way it came, so entry and exit can lie on different sides
		// of the pond.
		GotoLinerAssignedCharaAnime(exitPos, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		SetNormalizePosition();
	}
}
