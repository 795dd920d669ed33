using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A performer on the stage: it stands by at its waiting place until the stage starts a show,
/// walks on to its start point and plays its part (a singer's part when the show makes it one),
/// then bows. On an encore it goes back to stand by for the next show, else it leaves the stage.
/// </summary>
public class CharacterState_Decoparts_StagePerfomer : CharacterState_DecopartsBase
{
	/// <summary>Where the performer is; bit flags so the stage can test several at once.</summary>
	[Flags]
	public enum AnimationState
	{
		None = 0,
		/// <summary>On the way to the waiting place.</summary>
		Walking = 1,
		/// <summary>Standing by at the waiting place.</summary>
		Wait = 2,
		/// <summary>Walking on to the start point.</summary>
		Entry = 4,
		FirstAction = 8,
		LoopAction = 16,
		LastAction = 32,
		/// <summary>The part is over; bowing.</summary>
		Finish = 64,
		Leave = 128,
		/// <summary>Every state of a show in progress.</summary>
		All = Entry | FirstAction | LoopAction | LastAction,
	}

	private Stage m_Stage;
	private Stage.Performer m_Performer;
	private Stage.Performance m_Performance;
	private bool m_Encore;
	private GameObject m_Micstand;
	private bool m_Leading;

	public AnimationState PerformerState { get; private set; }

	/// <summary>Set when the show is cut short (by the stage, or by a performer leaving).</summary>
	public bool AbortPerformance { get; set; }

	/// <summary>True once the performer has left the stage.</summary>
	public bool QuitState { get; private set; }

	public CharacterState_Decoparts_StagePerfomer(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_StagePerfomer)
	{
	}

	/// <summary>The stage starts the show.</summary>
	public void StartPerformance(Stage.Performance performance)
	{
		m_Performance = performance;
		m_Encore = false;
		AbortPerformance = false;
		PerformerState = AnimationState.Entry;
	}

	/// <summary>The stage wants the performers again for another show.</summary>
	public void Encore()
	{
		m_Encore = true;
	}

	/// <summary>Another performer left; a show in progress cannot go on without it.</summary>
	public void NotifyLeave(CharacterState_Decoparts_StagePerfomer state)
	{
		if ((PerformerState & AnimationState.All) != 0) {
			AbortPerformance = true;
		}
	}

	public override void OnFinished()
	{
		base.OnFinished();
		_EndShowProps();
		if (m_Stage != null && m_Performer != null) {
			m_Stage.NotifyLeave(this);
			m_Stage.ReleasePerformer(m_Performer);
			m_Performer = null;
		}
		PerformerState = AnimationState.Leave;
		QuitState = true;
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_EndShowProps();
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Stage = (Stage)decoparts;
		m_Performer = m_Stage.AssignPerformer(character, this);
		if (m_Performer == null) {
			// No part for it in this show: it watches instead.
			QuitState = true;
			character.ChangeState(CharacterState.Decoparts_Stage, new DecopartsManager.Param(m_Stage, new Stage.RoutineParam(), CharacterState.Decoparts_Stage));
			yield break;
		}
		playing = true;

		while (true) {
			RunAsyncAndBlockedResume(_StandBy());
			yield return null;
			if (m_Performance == null || RequestingAbort()) {
				break;
			}

			RunAsyncAndBlockedResume(_Perform());
			yield return null;

			PerformerState = AnimationState.Finish;
			RunAsyncAndBlockedResume(_Bow());
			yield return null;

			if (!m_Encore || AbortPerformance || RequestingAbort()) {
				break;
			}
			m_Encore = false;
			m_Performance = null;
			PerformerState = AnimationState.Walking;
			Vector3[] repeat = m_Stage.TransformPoint(m_Stage.perfomerRepeatRoute);
			if (repeat.Length > 0) {
				GotoRunningLinerNoNormalize(repeat, false);
				yield return null;
			}
		}

		// Leaves the stage.
		PerformerState = AnimationState.Leave;
		playing = false;
		m_Stage.NotifyLeave(this);
		m_Stage.ReleasePerformer(m_Performer);
		m_Performer = null;
		Vector3[] route = m_Stage.TransformPoint(m_Stage.perfomerOutRoute);
		if (route.Length > 0) {
			GotoRunningLinerNoNormalize(route, true);
			yield return null;
		}
		if (m_Stage.perfomerLastPoint.Length > 0) {
			Vector3 last = m_Stage.TransformPoint(m_Stage.perfomerLastPoint[UnityEngine.Random.Range(0, m_Stage.perfomerLastPoint.Length)]);
			GotoRunningLinerNoNormalize(last, true);
			yield return null;
		}
		QuitState = true;
		character.LastUseDecopartsTime = GameController.GetNowTime();
	}

	/// <summary>Goes to the waiting place and stands by until the show starts.</summary>
	private IEnumerator _StandBy()
	{
		Vector3 waitPoint = Vector3.zero;
		bool placed = false;
		float actionTimer = UnityEngine.Random.Range(1f, 3f);
		while (m_Performance == null && !RequestingAbort()) {
			if (m_Stage.FullPerformer(m_Performer)) {
				yield break;
			}
			// The place follows the performer's number, which changes when others leave.
			Vector3 point = m_Stage.GetPerformerWaitPoint(m_Performer);
			if (!placed || (point - waitPoint).sqrMagnitude > 0.0001f) {
				waitPoint = point;
				placed = true;
				PerformerState = AnimationState.Walking;
				GotoRunningLinerNoNormalize(point, true);
				yield return null;
				if (m_Performance != null) {
					break;
				}
				PerformerState = AnimationState.Wait;
				SetLookDirection(m_Stage.GetLookPoint());
				animeManager.PlayLoop(CharaAnime.Wait);
			}
			actionTimer -= Time.deltaTime;
			if (actionTimer < 0f) {
				actionTimer = UnityEngine.Random.Range(2f, 4f);
				if (UnityEngine.Random.Range(0, 2) == 0) {
					PlayAnimeAsync(CharaAnime.GladMute, 1, true);
				} else {
					LookAround(1f, true);
				}
				yield return null;
				if (m_Performance == null) {
					SetLookDirection(m_Stage.GetLookPoint());
					animeManager.PlayLoop(CharaAnime.Wait);
				}
				continue;
			}
			yield return null;
		}
	}

	/// <summary>Walks on and plays the part of the show.</summary>
	private IEnumerator _Perform()
	{
		var performance = m_Performance;
		int index = m_Performer.index;
		PerformerState = AnimationState.Entry;

		Vector3[] route = m_Stage.TransformPoint(m_Stage.perfomerInRoute);
		if (route.Length > 0) {
			GotoRunningLinerNoNormalize(route, false);
			yield return null;
		}
		if (index < performance.startPoint.Length) {
			GotoRunningLinerNoNormalize(m_Stage.TransformPoint(performance.startPoint[index]), false);
			yield return null;
		}
		m_Micstand = m_Stage.SetActiveMicstand(m_Performer);
		// The first performer leads: music and lights.
		if (index == 0) {
			m_Leading = true;
			m_Stage.PlayStageBGM();
			if (m_Stage.isLightingEnable) {
				m_Stage.SetLight(true);
			}
			m_Stage.PlaySE();
		}
		_FaceAudience(false);

		bool singer = m_Stage.IsSinger(m_Performer);
		PerformerState = AnimationState.FirstAction;
		RunAsyncAndBlockedResume(_PlayActions(singer ? performance.singerFirstActions : performance.firstActions));
		yield return null;
		PerformerState = AnimationState.LoopAction;
		for (int i = 0; i < performance.loopCount && !_Stopped(); ++i) {
			RunAsyncAndBlockedResume(_PlayActions(singer ? performance.singerLoopActions : performance.loopActions));
			yield return null;
		}
		PerformerState = AnimationState.LastAction;
		RunAsyncAndBlockedResume(_PlayActions(singer ? performance.singerLastActions : performance.lastActions));
		yield return null;
		_EndShowProps();
	}

	private IEnumerator _PlayActions(List<Stage.PerformerAction> actions)
	{
		if (actions == null) {
			yield break;
		}
		foreach (var action in actions) {
			if (_Stopped()) {
				yield break;
			}
			_FaceAudience(action.left);
			PlayAnimeAsync(action.anime, Mathf.Max(1, action.loopCount), false);
			yield return null;
		}
	}

	/// <summary>Bows until the stage says whether there is an encore (the others finish too).</summary>
	private IEnumerator _Bow()
	{
		_FaceAudience(false);
		float grace = 1f;
		while (!m_Encore && !RequestingAbort()) {
			if (!_ShowRunning()) {
				grace -= Time.deltaTime;
				if (grace < 0f) {
					break;
				}
			}
			if (!animeManager.IsPlaying()) {
				// Not waited for, so the grace runs out on time.
				animeManager.Play(AbortPerformance ? CharaAnime.Heartbroken2 : CharaAnime.Glad);
			}
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	/// <summary>True while another performer still plays its part.</summary>
	private bool _ShowRunning()
	{
		foreach (var performer in m_Stage.GetPerformers()) {
			if (performer.state != this && (performer.state.PerformerState & AnimationState.All) != 0) {
				return true;
			}
		}
		return false;
	}

	private bool _Stopped()
	{
		return AbortPerformance || RequestingAbort();
	}

	/// <summary>Faces the audience; left turns it the other way (mirrored on a turned stage).</summary>
	private void _FaceAudience(bool left)
	{
		Vector3 center = m_Stage.GetVisitorCenter();
		character.SetFrontOrBack(center.y <= GetPosition().y);
		character.SetLeftOrRight(left != decoparts.IsTurned());
		animeManager.UpdateImage();
	}

	private void _EndShowProps()
	{
		if (m_Stage == null) {
			return;
		}
		if (m_Micstand != null) {
			m_Stage.SetInactiveMicstand(m_Micstand);
			m_Micstand = null;
		}
		if (m_Leading) {
			m_Leading = false;
			m_Stage.StopStageBGM();
			if (m_Stage.isLightingEnable) {
				m_Stage.SetLight(false);
			}
		}
	}
}
