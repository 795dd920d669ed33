using System.Collections;
using UnityEngine;

/// <summary>
/// Two cats before the shrine: each walks to its place, waits for the other, and once both are
/// there they dance to the shrine's music for as long as it plays, then leave by the exit way.
/// </summary>
public class CharacterState_Decoparts_Shrine2 : CharacterState_DecopartsBase
{
	private Shrine2 m_Decoparts;
	private Shrine2.RoutineParam m_Param;
	private bool m_PlayingBGM;

	/// <summary>True while the cat is at its place before the shrine.</summary>
	public bool Sitting { get; private set; }

	public CharacterState_Decoparts_Shrine2(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Shrine2)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		Sitting = false;
		if (m_Decoparts != null && m_Param != null) {
			_StopBGM();
			m_Decoparts.Release(this, m_Param);
			m_Decoparts.Finish(m_Param.useMask, m_Param.characterIndex);
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		Sitting = false;
		if (m_Decoparts != null) {
			_StopBGM();
		}
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (Shrine2.RoutineParam)param_;
		m_Decoparts = (Shrine2)decoparts;
		m_Decoparts.Assign(this, m_Param);

		if (m_Param.toSitPoints != null && m_Param.toSitPoints.Length > 0) {
			GotoRunningLinerNoNormalize(m_Param.toSitPoints, false);
			yield return null;
		}
		GotoWalkLinerNoNormalize(m_Param.sitPoint);
		yield return null;

		_FaceShrine();
		Sitting = true;
		playing = true;
		animeManager.PlayLoop(CharaAnime.Wait);

		RunAsyncAndBlockedResume(_WaitPartner());
		yield return null;

		var partner = m_Decoparts.GetPartner(m_Param);
		if (partner != null && partner.Sitting && !RequestingAbort()) {
			// The first of the two to see the pair complete starts the music.
			if (!partner.m_PlayingBGM) {
				m_Decoparts.RequestPlayBGM();
				m_PlayingBGM = true;
			}
			m_Decoparts.PlayTapAnimation();
			RunAsyncAndBlockedResume(_Dance());
			yield return null;
			_StopBGM();
			_FaceShrine();
			PlayAnimeAsync(CharaAnime.Glad, 2, false);
			yield return null;
		} else {
			PlayAnimeAsync(CharaAnime.Heartbroken, 2, false);
			yield return null;
		}

		Sitting = false;
		playing = false;
		if (m_Param.toExitPoints != null && m_Param.toExitPoints.Length > 0) {
			GotoRunningLinerNoNormalize(m_Param.toExitPoints, false);
			yield return null;
		}
		GotoWalkLinerNoNormalize(m_Param.exitPoint);
		yield return null;
		character.LastUseDecopartsTime = GameController.GetNowTime();
	}

	/// <summary>Looks about until the other cat sits too, calling a free cat when none is coming.</summary>
	private IEnumerator _WaitPartner()
	{
		float limit = m_Param.maxWaitTimeSec;
		float actionTimer = 0f;
		while (!_PartnerSitting() && !RequestingAbort() && limit > 0f) {
			float dt = Time.deltaTime;
			limit -= dt;
			actionTimer -= dt;
			if (actionTimer < 0f) {
				if (m_Decoparts.GetPartner(m_Param) == null && decoparts.GetGotoDecopartsChara() == 0) {
					CatController.GotoFreeCatToDecoparts(objManager, false, 1);
				}
				var before = character.Direction;
				character.SetLeftOrRight(UnityEngine.Random.Range(0, 2) == 0);
				if (character.Direction != before) {
					animeManager.UpdateImage();
				}
				actionTimer = m_Param.waitActionInterval;
			}
			yield return null;
		}
	}

	/// <summary>Dances while the music lasts, as long as the partner stays.</summary>
	private IEnumerator _Dance()
	{
		float t = 0f;
		while (t < m_Param.sitTimeSec && _PartnerSitting() && !RequestingAbort()) {
			CharaAnime anime = UnityEngine.Random.Range(0, 3) == 0 ? CharaAnime.FastDance : CharaAnime.Dance;
			animeManager.PlayLoop(anime);
			float length = Mathf.Max(animeManager.GetAnimeLength(anime) * 2f, 0.5f);
			float end = Mathf.Min(t + length, m_Param.sitTimeSec);
			while (t < end && _PartnerSitting() && !RequestingAbort()) {
				t += Time.deltaTime;
				yield return null;
			}
			if (UnityEngine.Random.Range(0, 2) == 0) {
				character.SetLeftOrRight((character.Direction & Character.DIRECTION.RIGHT) != 0);
				animeManager.UpdateImage();
			}
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	private bool _PartnerSitting()
	{
		var partner = m_Decoparts.GetPartner(m_Param);
		return partner != null && partner.Sitting;
	}

	private void _FaceShrine()
	{
		SetLookDirectionLR(decoparts.transform.localPosition, false);
		character.SetBack();
		animeManager.UpdateImage();
	}

	private void _StopBGM()
	{
		if (m_PlayingBGM) {
			m_PlayingBGM = false;
			m_Decoparts.RequestStopBGM();
		}
	}
}
