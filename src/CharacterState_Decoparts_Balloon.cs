using System.Collections;
using UnityEngine;

/// <summary>
/// Two cats ride the balloon: each jumps into the basket and waits for the other; once both are in,
/// the balloon rises and comes down again, then they jump out. Alone too long, a cat gives up.
/// </summary>
public class CharacterState_Decoparts_Balloon : CharacterState_DecopartsBase
{
	private Balloon m_Decoparts;
	private Balloon.RoutineParam m_Param;

	/// <summary>True while the cat is in the basket.</summary>
	public bool Boarded { get; private set; }

	/// <summary>True while the cat rides the rising balloon.</summary>
	public bool Flying { get; private set; }

	public CharacterState_Decoparts_Balloon(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Balloon)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		Boarded = false;
		Flying = false;
		if (m_Decoparts != null && m_Param != null) {
			m_Decoparts.Release(this, m_Param);
			m_Decoparts.Finish(m_Param);
			if (m_Decoparts.GetPartner(m_Param) == null) {
				m_Decoparts.LidSetDefault();
			}
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		Boarded = false;
		Flying = false;
		if (m_Decoparts != null && m_Param != null) {
			m_Decoparts.LidSetDefault();
			SetPosition(m_Param.ridePoint);
		}
		RestoreShadow();
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (Balloon.RoutineParam)param_;
		m_Decoparts = (Balloon)decoparts;

		GotoRunningLinerNoNormalize(m_Param.jumpPoint, false);
		yield return null;
		PlayJumpMotionAsync(m_Param.ridePoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;

		m_Decoparts.Assign(this, m_Param);
		Boarded = true;
		playing = true;
		HideShadow();
		SetLookDirectionLR(decoparts.transform.localPosition, false);
		character.SetFront();
		animeManager.PlayLoop(CharaAnime.Wait);

		RunAsyncAndBlockedResume(_WaitPartner());
		yield return null;

		var partner = m_Decoparts.GetPartner(m_Param);
		if (partner != null && partner.Boarded && !RequestingAbort()) {
			RunAsyncAndBlockedResume(_Fly());
			yield return null;
			PlayAnimeAsync(CharaAnime.Glad, 2, false);
			yield return null;
		} else {
			PlayAnimeAsync(CharaAnime.Heartbroken, 2, false);
			yield return null;
		}

		Boarded = false;
		playing = false;
		m_Decoparts.Release(this, m_Param);
		RestoreShadow();
		PlayJumpMotionAsync(m_Param.jumpPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
		yield return null;
		GotoWalkLinerNoNormalize(m_Param.entryPoint);
		yield return null;
		character.LastUseDecopartsTime = GameController.GetNowTime();
	}

	/// <summary>Looks about in the basket until the other cat is in too.</summary>
	private IEnumerator _WaitPartner()
	{
		float limit = m_Decoparts.maxWaitTime;
		float actionTimer = 0f;
		while (!_PartnerBoarded() && !RequestingAbort() && limit > 0f) {
			float dt = Time.deltaTime;
			limit -= dt;
			actionTimer -= dt;
			if (actionTimer < 0f) {
				if (m_Decoparts.GetPartner(m_Param) == null && decoparts.GetGotoDecopartsChara() == 0) {
					CatController.GotoFreeCatToDecoparts(objManager, false, 1);
				}
				var before = character.Direction;
				character.SetLeftOrRight(UnityEngine.Random.Range(0, 2) == 0);
				character.SetFrontOrBack(UnityEngine.Random.Range(0, 2) == 0);
				if (character.Direction != before) {
					animeManager.UpdateImage();
				}
				actionTimer = m_Decoparts.waitActionInterval;
			}
			yield return null;
		}
	}

	/// <summary>
	/// The first cat to see both aboard starts the balloon; the cats rise with it by charaOffset and
	/// come down as it ends.
	/// </summary>
	private IEnumerator _Fly()
	{
		Flying = true;
		var anim = m_Param.balloonAnimation;
		var partner = m_Decoparts.GetPartner(m_Param);
		if (anim != null && !anim.isPlaying && (partner == null || !partner.Flying || m_Param.characterIndex == 0)) {
			anim.Play();
		}
		float length = 3f;
		if (anim != null && anim.clip != null && anim.clip.length > 0f) {
			length = anim.clip.length;
		}
		character.SetFront();
		animeManager.PlayLoop(CharaAnime.GladMute);
		float t = 0f;
		while (t < length) {
			t += Time.deltaTime;
			float height = Mathf.Sin(Mathf.PI * Mathf.Clamp01(t / length)) * m_Param.charaOffset;
			SetPosition(m_Param.ridePoint + Character.JumpVector * height);
			yield return null;
		}
		SetPosition(m_Param.ridePoint);
		animeManager.PlayLoop(CharaAnime.Wait);
		Flying = false;
		while (anim != null && anim.isPlaying) {
			yield return null;
		}
		if (m_Param.characterIndex == 0 || m_Decoparts.GetPartner(m_Param) == null) {
			m_Decoparts.LidSetDefault();
		}
	}

	private bool _PartnerBoarded()
	{
		var partner = m_Decoparts.GetPartner(m_Param);
		return partner != null && partner.Boarded;
	}
}
