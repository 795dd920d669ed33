using System.Collections;
using UnityEngine;

/// <summary>
/// The rickshaw: the cat of seat 0 pulls, the cat of the other seat rides. Each gets into place and waits
/// for the other; together they chat a few turns, then the puller runs and the rickshaw goes for a
/// while before both get off.
/// </summary>
public class CharacterState_Decoparts_Rickhaw : CharacterState_DecopartsBase
{
	private Rickhaw m_Decoparts;
	private Rickhaw.RoutineParam m_Param;
	private bool m_Driving;

	/// <summary>True while the cat is in its place on the rickshaw.</summary>
	public bool Ready { get; private set; }

	public CharacterState_Decoparts_Rickhaw(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Rickhaw)
	{
	}

	private bool IsPuller { get { return m_Param.characterIndex == 0; } }

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		Ready = false;
		if (m_Decoparts != null && m_Param != null) {
			_StopRide();
			m_Decoparts.Release(this, m_Param);
			m_Decoparts.Finish(m_Param);
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		Ready = false;
		if (m_Decoparts != null && m_Param != null) {
			_StopRide();
		}
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (Rickhaw.RoutineParam)param_;
		m_Decoparts = (Rickhaw)decoparts;

		GotoRunningLinerNoNormalize(m_Param.jumpPoint, false);
		yield return null;
		if (IsPuller) {
			GotoWalkLinerNoNormalize(m_Param.ridePoint);
		} else {
			PlayJumpMotionAsync(m_Param.ridePoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		}
		yield return null;

		m_Decoparts.Assign(this, m_Param);
		Ready = true;
		playing = true;
		SetLookDirectionLR(m_Param.lookPoint, false);
		animeManager.PlayLoop(IsPuller ? CharaAnime.Wait : CharaAnime.Sit);

		RunAsyncAndBlockedResume(_WaitPartner());
		yield return null;

		if (_PartnerReady() && !RequestingAbort()) {
			RunAsyncAndBlockedResume(_Chat());
			yield return null;
			RunAsyncAndBlockedResume(_Ride());
			yield return null;
			PlayAnimeAsync(CharaAnime.Glad, 2, false);
			yield return null;
		} else {
			PlayAnimeAsync(CharaAnime.Heartbroken, 2, false);
			yield return null;
		}

		Ready = false;
		playing = false;
		m_Decoparts.Release(this, m_Param);
		if (IsPuller) {
			GotoWalkLinerNoNormalize(m_Param.jumpPoint);
		} else {
			PlayJumpMotionAsync(m_Param.jumpPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		}
		yield return null;
		GotoWalkLinerNoNormalize(m_Param.entryPoint);
		yield return null;
		character.LastUseDecopartsTime = GameController.GetNowTime();
	}

	private IEnumerator _WaitPartner()
	{
		float limit = m_Decoparts.maxWaitTime;
		float actionTimer = 0f;
		while (!_PartnerReady() && !RequestingAbort() && limit > 0f) {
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
				actionTimer = m_Decoparts.waitActionInterval;
			}
			yield return null;
		}
	}

	/// <summary>The two face each other and talk by turns.</summary>
	private IEnumerator _Chat()
	{
		var partner = m_Decoparts.GetPartner(m_Param);
		int turns = UnityEngine.Random.Range(m_Param.minTurm, m_Param.maxTurm + 1);
		for (int i = 0; i < turns && _PartnerReady() && !RequestingAbort(); ++i) {
			SetLookDirectionLR(partner.GetPosition(), false);
			animeManager.UpdateImage();
			// Seat 0 speaks on even turns, the other on odd ones.
			if ((i % 2 == 0) == IsPuller) {
				PlayAnimeAsync(CharaAnime.GladMute, 1, false);
			} else {
				WaitForSecond(Mathf.Max(animeManager.GetAnimeLength(CharaAnime.GladMute), m_Decoparts.waitActionInterval));
			}
			yield return null;
			animeManager.PlayLoop(IsPuller ? CharaAnime.Wait : CharaAnime.Sit);
		}
	}

	/// <summary>The puller runs in place while the rickshaw goes; the passenger sits and enjoys it.</summary>
	private IEnumerator _Ride()
	{
		SetLookDirectionLR(m_Param.lookPoint, false);
		animeManager.UpdateImage();
		float time = UnityEngine.Random.Range(m_Param.minSitTime, m_Param.maxSitTime);
		if (IsPuller) {
			m_Driving = true;
			m_Decoparts.m_IsPlaying = true;
			m_Decoparts.IsOnRickhaw(true);
			animeManager.PlayLoop(CharaAnime.Run);
			float t = 0f;
			while (t < time && _PartnerReady() && !RequestingAbort()) {
				t += Time.deltaTime;
				CharacterAnimeManager.PlayRunningSE = true;
				yield return null;
			}
			_StopRide();
			animeManager.PlayLoop(CharaAnime.Wait);
		} else {
			// The ride lasts as long as the puller runs.
			float wait = 1f;
			while (!m_Decoparts.m_IsPlaying && wait > 0f && _PartnerReady()) {
				wait -= Time.deltaTime;
				yield return null;
			}
			animeManager.PlayLoop(CharaAnime.SitShake);
			while (m_Decoparts.m_IsPlaying && !RequestingAbort()) {
				yield return null;
			}
			animeManager.PlayLoop(CharaAnime.Sit);
		}
	}

	private void _StopRide()
	{
		if (m_Driving) {
			m_Driving = false;
			m_Decoparts.m_IsPlaying = false;
			m_Decoparts.IsOnRickhaw(false);
		}
	}

	private bool _PartnerReady()
	{
		var partner = m_Decoparts.GetPartner(m_Param);
		return partner != null && partner.Ready;
	}
}
