using System.Collections;
using UnityEngine;

/// <summary>
/// State for a cat at the chocolate fountain: it comes by its middle point to its place and sits
/// facing the fountain, or sideways on the rim now and then dipping a paw so that the chocolate
/// ripples, then gets up and leaves the way it came.
/// </summary>
public class CharacterState_Decoparts_ChocolateFountain : CharacterState_DecopartsBase
{
	private const float RIPPLE_LIFE_TIME = 2.0f;

	private ChocolateFountain m_Fountain;
	private ChocolateFountain.RoutineParam m_Param;

	public CharacterState_Decoparts_ChocolateFountain(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_ChocolateFountain)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (m_Fountain != null && m_Param != null)
		{
			m_Fountain.Finish(m_Param.useFlag);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Fountain = (ChocolateFountain)decoparts;
		m_Param = (ChocolateFountain.RoutineParam)param_;

		GotoLinerAssignedCharaAnime(m_Param.entryPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		GotoLinerAssignedCharaAnime(m_Param.middlePoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;

		playing = true;
		SetLookDirection(decoparts.transform.localPosition);
		float time = Random.Range(m_Param.minSitTime, m_Param.maxSitTime);
		if (m_Param.actionType == ChocolateFountain.ActionType.SitSide)
		{
			SetLookDirectionLR(m_Param.middlePoint);
			RunAsyncAndBlockedResume(_Slide(CharaAnime.SitSide, m_Param.middlePoint, m_Param.actionPoint, m_Param.actionTime, m_Param.actionStartTiming));
			yield return null;
			float t = 0f;
			while (t < time && !RequestingAbort())
			{
				if (Random.value < m_Param.shakeHandParsent)
				{
					PlayAnimeAsync(CharaAnime.SitSide_ShakeHand, false);
					_Ripple();
					yield return null;
					t += animeManager.GetAnimeLength(CharaAnime.SitSide_ShakeHand);
				}
				animeManager.PlayLoop(CharaAnime.SitSide);
				WaitForSecondWithRequestingAbort(1.0f);
				yield return null;
				t += 1.0f;
			}
		}
		else
		{
			RunAsyncAndBlockedResume(_Slide(CharaAnime.Sitdown, m_Param.middlePoint, m_Param.actionPoint, m_Param.actionTime, m_Param.actionStartTiming));
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
		}

		RunAsyncAndBlockedResume(_Slide(CharaAnime.Situp, m_Param.actionPoint, m_Param.middlePoint, m_Param.actionTime, 0f));
		yield return null;
		playing = false;

		GotoLinerAssignedCharaAnime(m_Param.entryPoint, character.WalkSpeed, CharaAnime.Walk, true, false, null);
		yield return null;
		SetNormalizePosition();
	}

	/// <summary>A ripple on the chocolate where the cat dips its paw; it fades away by itself.</summary>
	private void _Ripple()
	{
		if (m_Param.ripple == null)
		{
			return;
		}
		var ripple = (GameObject)Object.Instantiate(m_Param.ripple);
		ripple.transform.parent = decoparts.transform;
		ripple.transform.localPosition = m_Param.actionPoint - decoparts.transform.localPosition + CharacterStateBase.NORMALIZE_POSITION_REVISION * Vector3.forward;
		ripple.SetActive(true);
		Object.Destroy(ripple, RIPPLE_LIFE_TIME);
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
