/*
 * Walks a character through the ryotei's threshold points to its seat and sits it facing front or
 * back by seat index. It stays there for a random time; at the front seat it eats whenever the
 * stand is not closed. It then stands up, walks the thresholds back in reverse and returns to the
 * entry point. _Finish releases the place once, passing useMask.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character taking a seat at the ryotei: the front seat faces the counter and eats
/// while the kitchen is cooking, the back seat (taken only beside someone) sits facing out.
/// </summary>
public class CharacterState_Decoparts_Ryotei : CharacterState_DecopartsBase
{
	private const int FRONT_NUMBER = 0;

	private Ryotei.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_Ryotei(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Ryotei)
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
		m_Param = (Ryotei.RoutineParam)param_;
		Ryotei ryotei = (Ryotei)decoparts;
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 sitPos = basePos + m_Param.sitPoint;
		// A null threshold list counts as empty, so sitting then starts from where the character
		// already stands.
		Vector3[] thresholds = m_Param.threthouldPoints ?? new Vector3[0];
		bool front = m_Param.index == FRONT_NUMBER;

		for (int i = 0; i < thresholds.Length; i++)
		{
			GotoWalkLinerNoNormalize(basePos + thresholds[i]);
			yield return null;
		}
		// The spot where the last threshold walk ended is both where sitting starts and where the
		// character stands back up to.
		Vector3 sitStartPos = GetPosition();
		if (RequestingAbort())
		{
			_Finish();
			GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
			yield return null;
			yield break;
		}

		// Sits down at its place.
		playing = true;
		SetDirection(!front);
		character.SetFrontOrBack(!front);
		animeManager.UpdateImage();
		PlayAnimeAndMoveAsync(front ? CharaAnime.Sitdown2 : CharaAnime.Sitdown, sitPos, m_Param.sitTime);
		yield return null;
		HideShadow();

		float stay = Random.Range(m_Param.minActionTime, m_Param.maxActionTime);
		float t = 0f;
		while (t < stay && !RequestingAbort())
		{
			// The front seat eats while the kitchen is at work; otherwise it waits.
			if (front && !ryotei.IsRyouteiStandClose())
			{
				PlayAnimeAsync(CharaAnime.EatFood);
				yield return null;
				// An eating pass adds its animation length, at least 0.5 seconds, plus the 1
				// second wait below. For example, a 2 second eat adds 3 to t.
				t += Mathf.Max(animeManager.GetAnimeLength(CharaAnime.EatFood), 0.5f);
				PlayLoop(CharaAnime.EatFoodWait);
			}
			else
			{
				PlayLoop(front ? CharaAnime.Sit2 : CharaAnime.SitBack);
			}
			WaitForSecondWithRequestingAbort(1.0f);
			yield return null;
			t += 1.0f;
		}

		RestoreShadow();
		PlayAnimeAndMoveAsync(front ? CharaAnime.Situp2 : CharaAnime.Situp, sitStartPos, m_Param.sitTime);
		yield return null;
		playing = false;
		character.SetFront();

		// The loop starts at the second-last threshold because standing up already returned the
		// character to the last one. With three thresholds it walks to index 1, then 0; with one
		// or none it skips the loop.
		for (int i = thresholds.Length - 2; i >= 0; i--)
		{
			GotoRunningOrWalkNoNormalizeIfAbort(basePos + thresholds[i]);
			yield return null;
		}
		_Finish();
		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
		SetNormalizePosition();
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((Ryotei)decoparts).Finish(m_Param.useMask);
	}
}
