/*
 * Walks a character along the dome's waypoints to a seat, has it sit facing away and looking up
 * for a random time, then walks it back out the same way. All positions are offsets from the
 * decoration's local position. _Finish releases the dome once through Finish(useMask). The
 * m_Finished flag turns every later call into a no-op, so the routine, an abort, a moving
 * decoration and OnFinished can each call it without repeating the release.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character sitting under the star-festival dome to look at the sky for a while.
/// </summary>
public class CharacterState_Decoparts_StarFesDome : CharacterState_DecopartsBase
{
	private StarFesDome.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_StarFesDome(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_StarFesDome)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		// Restored here too, since the state can end while the character sits with its shadow
		// hidden.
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
		m_Param = (StarFesDome.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;

		foreach (var point in m_Param.wayPoint)
		{
			GotoWalkLinerNoNormalize(basePos + point);
			yield return null;
		}
		// Taken after the last waypoint, so the way back starts from where the approach really
		// ended.
		Vector3 sitStartPos = GetPosition();
		GotoWalkLinerNoNormalize(sitPos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}

		// Sits looking up at the sky.
		playing = true;
		character.SetBack();
		SetDirection(Random.Range(0, 2) == 0);
		PlayAnimeAsync(CharaAnime.Sitdown, false);
		yield return null;
		HideShadow();
		PlayLoop(CharaAnime.Sit);
		WaitForSecondWithRequestingAbort(Random.Range(m_Param.minActionTime, m_Param.maxActionTime));
		yield return null;
		PlayAnimeAsync(CharaAnime.Situp, false);
		yield return null;
		RestoreShadow();
		character.SetFront();
		playing = false;
		_Finish();

		GotoRunningOrWalkNoNormalizeIfAbort(sitStartPos);
		yield return null;
		// Starts at Count-2 because sitStartPos already stands for the last waypoint. With
		// waypoints A, B, C the return goes sitStartPos, B, A, entry. With no waypoints the loop
		// is skipped.
		for (int i = m_Param.wayPoint.Count - 2; i >= 0; i--)
		{
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + m_Param.wayPoint[i]);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((StarFesDome)decoparts).Finish(m_Param.useMask);
	}
}
