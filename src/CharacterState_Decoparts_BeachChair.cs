using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat dozing in the beach chair: it sits up into it, lies down and sleeps while the
/// chair swings it gently, then settles, wakes and gets out.
/// </summary>
public class CharacterState_Decoparts_BeachChair : CharacterState_DecopartsBase
{
	private BeachChair m_Chair;
	private Vector3 m_EntryPos;
	private bool m_Inside;

	public CharacterState_Decoparts_BeachChair(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_BeachChair)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		if (m_Chair == null)
		{
			return;
		}
		if (m_Inside)
		{
			SetPosition(m_EntryPos);
			SetNormalizePosition();
		}
		m_Chair.Finish();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		m_Inside = false;
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Chair = (BeachChair)decoparts;
		var param = (BeachChair.RoutineParam)param_;
		Vector3 basePos = decoparts.transform.localPosition;
		m_EntryPos = basePos + param.entryPoint;
		Vector3 sitPos = basePos + param.sitPoint;
		Vector3 sleepPos = basePos + param.sleepPoint;

		GotoRunningLinerNoNormalize(m_EntryPos, false);
		yield return null;

		m_Inside = true;
		HideShadow();
		SetDirection(false);
		RunAsyncAndBlockedResume(_Slide(CharaAnime.Sitdown, m_EntryPos, sitPos, m_Chair.sitTime, m_Chair.sitStartTiming));
		yield return null;
		animeManager.PlayLoop(CharaAnime.Sit);
		WaitForSecondWithRequestingAbort(1.0f);
		yield return null;

		playing = true;
		SetPosition(sleepPos);
		PlayAnimeAsync(CharaAnime.SleepBegin, false);
		yield return null;
		animeManager.PlayLoop(CharaAnime.Sleeping);
		RunAsyncAndBlockedResume(_Swing(sleepPos, Random.Range(m_Chair.minSleepTime, m_Chair.maxSleepTime)));
		yield return null;
		PlayAnimeAsync(CharaAnime.SleepEnd, false);
		yield return null;
		playing = false;

		SetPosition(sitPos);
		RunAsyncAndBlockedResume(_Slide(CharaAnime.Situp, sitPos, m_EntryPos, m_Chair.sitTime, 0f));
		yield return null;
		m_Inside = false;
		RestoreShadow();
		SetNormalizePosition();
	}

	/// <summary>
	/// Swings the sleeping cat about a point swingOffset above it, faster and wider up to the
	/// chair's limits, for the time given (or until asked to stop), then lets it come to rest.
	/// </summary>
	private IEnumerator _Swing(Vector3 restPos, float time)
	{
		Vector3 pivot = restPos + Vector3.up * m_Chair.swingOffset;
		float speed = m_Chair.firstSwingSpeed;
		float angle = 0f;
		float dir = 1f;
		float t = 0f;
		while (t < time && !RequestingAbort())
		{
			float dt = Time.deltaTime;
			t += dt;
			speed = Mathf.Min(speed + m_Chair.swingAccele * dt, m_Chair.maxSwingSpeed);
			float limit = Mathf.Min(m_Chair.maxSwingAngle, speed * m_Chair.swingCofficient);
			angle += dir * speed * dt;
			if (angle > limit)
			{
				angle = limit;
				dir = -1f;
			}
			else if (angle < -limit)
			{
				angle = -limit;
				dir = 1f;
			}
			_PlaceOnSwing(pivot, restPos.z, angle);
			yield return null;
		}
		while (Mathf.Abs(angle) > 0.01f)
		{
			angle = Mathf.MoveTowards(angle, 0f, m_Chair.firstSwingSpeed * Time.deltaTime);
			_PlaceOnSwing(pivot, restPos.z, angle);
			yield return null;
		}
		SetRotate(0f);
		SetPosition(restPos);
	}

	private void _PlaceOnSwing(Vector3 pivot, float z, float angle)
	{
		Vector3 p = pivot + Quaternion.Euler(0f, 0f, angle) * (Vector3.down * m_Chair.swingOffset);
		p.z = z;
		SetPosition(p);
		SetRotate(angle);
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
