using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat napping in the baby carriage: it sits up into it, lies down under the closed
/// blind for a while, then gets up and out.
/// </summary>
public class CharacterState_Decoparts_BabyCarriage : CharacterState_DecopartsBase
{
	private BabyCarriage m_Carriage;
	private Vector3 m_EntryPos;
	private bool m_BlindClosed;
	private bool m_Inside;

	public CharacterState_Decoparts_BabyCarriage(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_BabyCarriage)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Carriage == null)
		{
			return;
		}
		if (m_BlindClosed)
		{
			m_BlindClosed = false;
			m_Carriage.OpenBlind();
		}
		if (m_Inside)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_Carriage.Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_BlindClosed)
		{
			m_BlindClosed = false;
			m_Carriage.OpenBlind();
		}
		m_Inside = false;
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Carriage = (BabyCarriage)decoparts;
		var param = (BabyCarriage.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + param.entryPoint;
		Vector3 sitPos = basePos + param.sitPoint;
		Vector3 sleepPos = basePos + param.sleepPoint;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;

		// Sits up into it.
		m_Inside = true;
		HideShadow();
		SetDirection(false);
		RunAsyncAndBlockedResume(_Slide(CharaAnime.Sitdown, m_EntryPos, sitPos, m_Carriage.sitTime, m_Carriage.sitStartTiming));
		yield return null;
		animeManager.PlayLoop(CharaAnime.Sit);
		WaitForSecondWithRequestingAbort(1.0f);
		yield return null;

		// Lies down under the blind.
		playing = true;
		SetPosition(sleepPos);
		PlayAnimeAsync(CharaAnime.SleepBegin, false);
		yield return null;
		m_BlindClosed = true;
		m_Carriage.CloseBlind();
		animeManager.PlayLoop(CharaAnime.Sleeping);
		WaitForSecondWithRequestingAbort(Random.Range(m_Carriage.minSleepTime, m_Carriage.maxSleepTime));
		yield return null;
		m_BlindClosed = false;
		m_Carriage.OpenBlind();
		PlayAnimeAsync(CharaAnime.SleepEnd, false);
		yield return null;
		playing = false;

		// Gets up and out.
		SetPosition(sitPos);
		RunAsyncAndBlockedResume(_Slide(CharaAnime.Situp, sitPos, m_EntryPos, m_Carriage.sitTime, 0f));
		yield return null;
		m_Inside = false;
		RestoreShadow();
		SetNormalizePosition();
	}

	/// <summary>
	/// Plays the animation for time and moves from one point to the other in the part of it that
	/// follows startTiming (a share of time).
	/// </summary>
	private IEnumerator _Slide(CharaAnime anime, Vector3 from, Vector3 to, float time, float startTiming)
	{
		animeManager.Play(anime);
		float start = time * Mathf.Clamp01(startTiming);
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			float r = time - start > 0f ? Mathf.Clamp01((t - start) / (time - start)) : 1f;
			SetPosition(Vector3.Lerp(from, to, r));
			yield return null;
		}
		SetPosition(to);
	}
}
