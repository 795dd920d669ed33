using UnityEngine;
using System.Collections;

/// <summary>
/// State for a character at the wedding gazebo: it sits down on the bench (hearts pop once every
/// seat is taken), or takes a run and dives onto the cushions.
/// </summary>
public class CharacterState_Decoparts_WeddingGazebo : CharacterState_DecopartsBase
{
	private WeddingGazebo.RoutineParam m_Param;
	private bool m_Finished;

	public CharacterState_Decoparts_WeddingGazebo(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_WeddingGazebo)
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
		m_Param = (WeddingGazebo.RoutineParam)param_;
		WeddingGazebo gazebo = (WeddingGazebo)decoparts;
		// Counted once per visit, as Finish takes it back.
		gazebo.CountUpSitCount();
		Vector3 basePos = decoparts.transform.localPosition;
		Vector3 entryPos = basePos + m_Param.entryPoint;
		Vector3 actionPos = basePos + m_Param.actionPoint;
		Vector3 startPos = Vector3.Lerp(entryPos, actionPos, m_Param.actionStartTiming);

		GotoWalkLinerNoNormalize(startPos);
		yield return null;
		if (RequestingAbort())
		{
			_Finish();
			yield break;
		}
		playing = true;

		if (m_Param.actionType == WeddingGazebo.ActionType.Sit)
		{
			character.Direction = character.GetDirectionByVector(entryPos - actionPos);
			animeManager.UpdateImage();
			PlayAnimeAndMoveAsync(CharaAnime.Sitdown, actionPos, m_Param.actionTime);
			yield return null;
			HideShadow();
			PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSitTime, m_Param.maxSitTime));
			yield return null;
			RestoreShadow();
			PlayAnimeAndMoveAsync(CharaAnime.Situp, startPos, m_Param.situpTime);
			yield return null;
		}
		else
		{
			RunAsyncAndBlockedResume(_Dive(gazebo, startPos, actionPos + decoparts.RevisionTurn(m_Param.diveLandingOffset)));
			yield return null;
			// Lies there a moment, then gets up.
			WaitForSecondWithRequestingAbort(Random.Range(m_Param.minSitTime, m_Param.maxSitTime) * 0.5f);
			yield return null;
			PlayAnimeAndMoveAsync(CharaAnime.Situp, GetPosition(), m_Param.situpTime);
			yield return null;
			RestoreShadow();
		}
		playing = false;
		_Finish();

		GotoRunningOrWalkNoNormalizeIfAbort(entryPos);
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>An arc up from the start and down onto the landing, jumping first and diving from the switch timing.</summary>
	private IEnumerator _Dive(WeddingGazebo gazebo, Vector3 from, Vector3 to)
	{
		SetLookDirection(to);
		HideShadow();
		float height = m_Param.diveJumpHeight > 0f ? m_Param.diveJumpHeight : DEFAULT_JUMP_HEIGHT;
		var bezier = new Bezier2(from, (from + to) * 0.5f + Character.JumpVector * height, to);
		float time = m_Param.actionTime > 0f ? m_Param.actionTime : 0.8f;
		animeManager.Play(CharaAnime.Jump2);
		bool diving = false;
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			float rate = Mathf.Clamp01(t / time);
			if (!diving && rate >= m_Param.action2StartTiming)
			{
				diving = true;
				animeManager.Play(CharaAnime.Dive);
			}
			SetPosition(bezier.GetPointAtTime(rate));
			yield return null;
		}
		SetPosition(to);
		gazebo.EmmitDustParticle();
		PlayLoop(CharaAnime.LieProne);
	}

	private void _Finish()
	{
		if (m_Finished || decoparts == null || m_Param == null)
		{
			return;
		}
		m_Finished = true;
		((WeddingGazebo)decoparts).Finish(m_Param.useFlag);
	}
}
