using System.Collections;
using UnityEngine;

/// <summary>
/// The street stall: the clerk takes its place behind the stall and the customer its place in front. Once both
/// are there the stall opens (cats nearby come to watch), the clerk serves a while and the customer
/// eats, then tries its luck; the stall closes and both leave.
/// </summary>
public class CharacterState_Decoparts_StreetStall : CharacterState_DecopartsBase
{
	private StreetStall m_Decoparts;
	private StreetStall.RoutineParam m_Param;
	private bool m_Opened;

	/// <summary>True while the cat is in its place at the stall.</summary>
	public bool Ready { get; private set; }

	/// <summary>True while the clerk serves.</summary>
	public bool Serving { get; private set; }

	public CharacterState_Decoparts_StreetStall(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_StreetStall)
	{
	}

	private bool IsClerk { get { return m_Param.type == StreetStall.ActionType.Clerk; } }

	public override void OnFinished()
	{
		base.OnFinished();
		Ready = false;
		Serving = false;
		if (m_Decoparts != null && m_Param != null) {
			_Close();
			m_Decoparts.Release(this, m_Param);
			m_Decoparts.Finish(m_Param);
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		Ready = false;
		Serving = false;
		if (m_Decoparts != null && m_Param != null) {
			_Close();
			m_Decoparts.ResetFoodParam();
		}
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (StreetStall.RoutineParam)param_;
		m_Decoparts = (StreetStall)decoparts;

		GotoRunningLinerNoNormalize(m_Param.middlePoint, false);
		yield return null;
		GotoWalkLinerNoNormalize(m_Param.actionPoint);
		yield return null;

		m_Decoparts.Assign(this, m_Param);
		Ready = true;
		playing = true;
		_FaceStall();
		animeManager.PlayLoop(CharaAnime.Wait);

		RunAsyncAndBlockedResume(_WaitPartner());
		yield return null;

		if (_PartnerReady() && !RequestingAbort()) {
			RunAsyncAndBlockedResume(IsClerk ? _Serve() : _Eat());
			yield return null;
		} else {
			PlayAnimeAsync(CharaAnime.Heartbroken, 2, false);
			yield return null;
		}

		Ready = false;
		playing = false;
		m_Decoparts.Release(this, m_Param);
		GotoWalkLinerNoNormalize(m_Param.middlePoint);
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
					CatController.GotoFreeCatToDecoparts(m_Param.objManager, false, 1);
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
		_FaceStall();
	}

	/// <summary>The clerk opens the stall and works a number of times while the customer stays.</summary>
	private IEnumerator _Serve()
	{
		m_Opened = true;
		Serving = true;
		m_Decoparts.ResetFoodParam();
		m_Decoparts.SetActiveFood(true);
		m_Decoparts.SummonVisitor(character);
		int count = UnityEngine.Random.Range(m_Decoparts.minActionCount, m_Decoparts.maxActionCount + 1);
		for (int i = 0; i < count && _PartnerReady() && !RequestingAbort(); ++i) {
			switch (UnityEngine.Random.Range(0, 3)) {
			case 0:
				PlayAnimeAsync(CharaAnime.FarmCare, 1, false);
				break;
			case 1:
				PlayAnimeAsync(CharaAnime.GladMute, 1, false);
				break;
			default:
				PlayAnimeAsync(CharaAnime.Wait, 1, false);
				break;
			}
			yield return null;
		}
		Serving = false;
		animeManager.PlayLoop(CharaAnime.Wait);
		// The customer's last bite and its luck come before the stall closes.
		float wait = 3f;
		while (_PartnerReady() && wait > 0f && !RequestingAbort()) {
			wait -= Time.deltaTime;
			yield return null;
		}
		_Close();
		PlayAnimeAsync(CharaAnime.Glad, 1, false);
		yield return null;
	}

	/// <summary>The customer eats what it is served while the clerk serves, then tries its luck.</summary>
	private IEnumerator _Eat()
	{
		var food = m_Param.food;
		float wait = 2f;
		while (!_PartnerServing() && _PartnerReady() && wait > 0f) {
			wait -= Time.deltaTime;
			yield return null;
		}
		_PlayFood(food, food != null ? food.AppearAnimName : null);
		PlayAnimeAsync(CharaAnime.EatBegin, 1, false);
		yield return null;
		while (_PartnerServing() && !RequestingAbort()) {
			animeManager.PlayLoop(CharaAnime.EatMiddle);
			if (food != null && food.EatAnimNames != null && food.EatAnimNames.Length > 0) {
				_PlayFood(food, food.EatAnimNames[UnityEngine.Random.Range(0, food.EatAnimNames.Length)]);
			}
			float interval = UnityEngine.Random.Range(m_Param.minEatInterval, m_Param.maxEatInterval);
			float t = 0f;
			while (t < interval && _PartnerServing() && !RequestingAbort()) {
				t += Time.deltaTime;
				yield return null;
			}
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.EatEnd, 1, false);
		yield return null;
		_PlayFood(food, food != null ? food.VanishAnimName : null);
		if (RequestingAbort()) {
			yield break;
		}
		if (UnityEngine.Random.value < m_Decoparts.winningRate) {
			PlayAnimeAsync(CharaAnime.Glad, 3, false);
		} else {
			PlayAngryOrHeartBrokenAnimeAsync();
		}
		yield return null;
	}

	private void _PlayFood(StreetStall.Food food, string clip)
	{
		if (food == null || food.animation == null || string.IsNullOrEmpty(clip) || food.animation.GetClip(clip) == null) {
			return;
		}
		food.animation.Play(clip);
	}

	/// <summary>Only the clerk that opened the stall closes it.</summary>
	private void _Close()
	{
		if (m_Opened) {
			m_Opened = false;
			m_Decoparts.SetActiveFood(false);
			m_Decoparts.LeaveVisitor();
		}
	}

	private void _FaceStall()
	{
		SetLookDirectionLR(decoparts.transform.localPosition, false);
		character.SetFrontOrBack(IsClerk);
		animeManager.UpdateImage();
	}

	private bool _PartnerReady()
	{
		var partner = m_Decoparts.GetPartner(m_Param);
		return partner != null && partner.Ready;
	}

	private bool _PartnerServing()
	{
		var partner = m_Decoparts.GetPartner(m_Param);
		return partner != null && partner.Ready && partner.Serving;
	}
}
