using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skater on the ice stage: it stands by at its waiting place until the stage starts a show,
/// skates on along its way in and dances its part (a singer's part, or a part full of falls when it
/// wipes out), then bows. On an encore it dances once more and goes back to stand by; else it
/// skates off the ice.
/// </summary>
public class CharacterState_Decoparts_IceStagePerfomer : CharacterState_DecopartsBase
{
	/// <summary>Where the skater is; bit flags so the stage can test several at once.</summary>
	[Flags]
	public enum AnimationState
	{
		None = 0,
		/// <summary>On the way to the waiting place.</summary>
		Walking = 1,
		/// <summary>Standing by at the waiting place.</summary>
		Wait = 2,
		/// <summary>Standing by, playing about while waiting.</summary>
		WaitAction = 4,
		/// <summary>Skating on and dancing the show.</summary>
		Dance = 8,
		EncoreFirstAction = 16,
		EncoreLoopAction = 32,
		EncoreLastAction = 64,
		/// <summary>The part is over; bowing.</summary>
		Finish = 128,
		Leave = 256,
	}

	private IceStage m_Stage;
	private IceStage.Performer m_Performer;
	private IceStage.Performance m_Performance;
	private bool m_Encore;
	private bool m_Wipeout;
	private GameObject m_Micstand;
	private bool m_Leading;

	public AnimationState PerformerState { get; private set; }

	/// <summary>Set when the show is cut short (by the stage, or by a skater leaving).</summary>
	public bool AbortPerformance { get; set; }

	/// <summary>True once the skater has left the ice.</summary>
	public bool QuitState { get; private set; }

	public CharacterState_Decoparts_IceStagePerfomer(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_IceStagePerfomer)
	{
	}

	/// <summary>The stage starts the show.</summary>
	public void StartPerformance(IceStage.Performance performance)
	{
		m_Performance = performance;
		m_Encore = false;
		AbortPerformance = false;
		PerformerState = AnimationState.Dance;
	}

	/// <summary>The stage wants an encore: one more dance, then the skaters stand by again.</summary>
	public void Encore()
	{
		m_Encore = true;
	}

	/// <summary>Another skater left; a show in progress cannot go on without it.</summary>
	public void NotifyLeave(CharacterState_Decoparts_IceStagePerfomer state)
	{
		if (_InShow(PerformerState)) {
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
		m_Stage = (IceStage)decoparts;
		m_Performer = m_Stage.AssignPerformer(character, this);
		if (m_Performer == null) {
			// No part for it in this show: it watches instead.
			QuitState = true;
			character.ChangeState(CharacterState.Decoparts_IceStage, new DecopartsManager.Param(m_Stage, new IceStage.RoutineParam(), CharacterState.Decoparts_IceStage));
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
			RunAsyncAndBlockedResume(_EncoreDance());
			yield return null;
			_EndShowProps();
			m_Performance = null;
			if (RequestingAbort()) {
				break;
			}
			PerformerState = AnimationState.Walking;
			Vector3[] repeat = m_Stage.TransformPoint(m_Stage.perfomerRepeatRoute);
			if (repeat.Length > 0) {
				GotoRunningLinerNoNormalize(repeat, false);
				yield return null;
			}
		}

		// Skates off the ice.
		PerformerState = AnimationState.Leave;
		playing = false;
		_EndShowProps();
		m_Stage.NotifyLeave(this);
		int index = m_Performer.index;
		m_Stage.ReleasePerformer(m_Performer);
		m_Performer = null;
		if (m_Stage.perfomerOutRoute.Length > 0) {
			RunAsyncAndBlockedResume(_SkateRoute(m_Stage.perfomerOutRoute[index % m_Stage.perfomerOutRoute.Length], true));
			yield return null;
		}
		if (m_Stage.perfomerLastPoint.Length > 0) {
			Vector3 last = m_Stage.TransformPoint(m_Stage.perfomerLastPoint[index % m_Stage.perfomerLastPoint.Length]);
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
			// The place follows the skater's number, which changes when others leave.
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
				PerformerState = AnimationState.WaitAction;
				if (UnityEngine.Random.Range(0, 2) == 0) {
					PlayAnimeAsync(CharaAnime.GladMute, 1, true);
				} else {
					LookAround(1f, true);
				}
				yield return null;
				if (m_Performance == null) {
					PerformerState = AnimationState.Wait;
					SetLookDirection(m_Stage.GetLookPoint());
					animeManager.PlayLoop(CharaAnime.Wait);
				}
				continue;
			}
			yield return null;
		}
	}

	/// <summary>Skates on along its way in and dances the show.</summary>
	private IEnumerator _Perform()
	{
		var performance = m_Performance;
		int index = m_Performer.index;
		PerformerState = AnimationState.Dance;

		if (m_Stage.perfomerInRoute.Length > 0) {
			RunAsyncAndBlockedResume(_SkateRoute(m_Stage.perfomerInRoute[index % m_Stage.perfomerInRoute.Length], false));
			yield return null;
		}
		if (index < performance.startPoint.Length) {
			GotoRunningLinerNoNormalize(m_Stage.TransformPoint(performance.startPoint[index]), false);
			yield return null;
		}
		m_Micstand = m_Stage.SetActiveMicstand(m_Performer);
		// The first skater leads: music and, in a snowy show, the snow.
		if (index == 0) {
			m_Leading = true;
			m_Stage.PlayIceStageBGM();
			if (performance.isSnowing) {
				m_Stage.startEffectInterval(3f);
			}
		}
		_FaceAudience(false);

		bool singer = m_Stage.IsSinger(m_Performer);
		m_Wipeout = !singer && performance.wipeoutLoopActions != null && performance.wipeoutLoopActions.Count > 0
			&& UnityEngine.Random.Range(0, 100) < m_Stage.wipeoutProb;
		var first = m_Wipeout ? performance.wipeoutFirstActions : (singer ? performance.singerFirstActions : performance.firstActions);
		var loop = m_Wipeout ? performance.wipeoutLoopActions : (singer ? performance.singerLoopActions : performance.loopActions);
		var last = m_Wipeout ? performance.wipeoutLastActions : (singer ? performance.singerLastActions : performance.lastActions);
		RunAsyncAndBlockedResume(_PlayActions(first));
		yield return null;
		for (int i = 0; i < performance.loopCount && !_Stopped(); ++i) {
			RunAsyncAndBlockedResume(_PlayActions(loop));
			yield return null;
		}
		RunAsyncAndBlockedResume(_PlayActions(last));
		yield return null;
		if (m_Micstand != null) {
			m_Stage.SetInactiveMicstand(m_Micstand);
			m_Micstand = null;
		}
	}

	/// <summary>The encore: the opening, one round and the ending once more.</summary>
	private IEnumerator _EncoreDance()
	{
		var performance = m_Performance;
		if (performance == null) {
			yield break;
		}
		bool singer = m_Stage.IsSinger(m_Performer);
		PerformerState = AnimationState.EncoreFirstAction;
		RunAsyncAndBlockedResume(_PlayActions(singer ? performance.singerFirstActions : performance.firstActions));
		yield return null;
		PerformerState = AnimationState.EncoreLoopAction;
		RunAsyncAndBlockedResume(_PlayActions(singer ? performance.singerLoopActions : performance.loopActions));
		yield return null;
		PerformerState = AnimationState.EncoreLastAction;
		RunAsyncAndBlockedResume(_PlayActions(singer ? performance.singerLastActions : performance.lastActions));
		yield return null;
		PerformerState = AnimationState.Finish;
		_FaceAudience(false);
		PlayAnimeAsync(CharaAnime.Glad, 1, true);
		yield return null;
	}

	private IEnumerator _PlayActions(List<IceStage.PerformerAction> actions)
	{
		if (actions == null) {
			yield break;
		}
		int index = m_Performer != null ? m_Performer.index : 0;
		Vector3 start = index < m_Performance.startPoint.Length ? m_Performance.startPoint[index] : Vector3.zero;
		foreach (var action in actions) {
			if (_Stopped()) {
				yield break;
			}
			_FaceAudience(action.left);
			int count = Mathf.Max(1, action.loopCount);
			if (action.withJump) {
				// a: the height of the jump, q: its speed.
				Vector3 to = action.withMove ? m_Stage.TransformPoint(start + action.moveTo) : GetPosition();
				PlayJumpMotionAsync(to, action.q > 0f ? action.q : DEFAULT_JUMP_SPEED, action.a > 0f ? action.a : DEFAULT_JUMP_HEIGHT);
				yield return null;
				if (action.anime != CharaAnime.None) {
					PlayAnimeAsync(action.anime, count, false);
					yield return null;
				}
			} else if (action.withMove) {
				Vector3 to = m_Stage.TransformPoint(start + action.moveTo);
				PlayLoopAnimeAndMoveAsync(action.anime, to, animeManager.GetAnimeLength(action.anime) * count);
				yield return null;
			} else {
				PlayAnimeAsync(action.anime, count, false);
				yield return null;
			}
		}
	}

	/// <summary>Skates (or jumps) through the points of a way; now and then it tumbles on the ice.</summary>
	private IEnumerator _SkateRoute(IceStage.Route route, bool abortable)
	{
		if (route == null || route.routes == null) {
			yield break;
		}
		foreach (var point in route.routes) {
			Vector3 to = m_Stage.TransformPoint(point.routePosition);
			if (point.isjumpMove) {
				PlayJumpMotionAsync(to, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			} else {
				GotoSpecifyAnimeLiner(to, CharaAnime.Walk, abortable, 1f);
			}
			yield return null;
			if (!point.isjumpMove && UnityEngine.Random.Range(0, 100) < m_Stage.tumbleProb) {
				PlayAnimeAsync(CharaAnime.Tumble, 1, abortable);
				yield return null;
			}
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
				animeManager.Play(AbortPerformance || m_Wipeout ? CharaAnime.Heartbroken2 : CharaAnime.Glad);
			}
			yield return null;
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	/// <summary>True while another skater still dances its part.</summary>
	private bool _ShowRunning()
	{
		foreach (var performer in m_Stage.GetPerformers()) {
			if (performer.state != this && _InShow(performer.state.PerformerState)) {
				return true;
			}
		}
		return false;
	}

	private static bool _InShow(AnimationState state)
	{
		const AnimationState show = AnimationState.Dance | AnimationState.EncoreFirstAction | AnimationState.EncoreLoopAction | AnimationState.EncoreLastAction;
		return (state & show) != 0;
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
			m_Stage.StopIceStageBGM();
			m_Stage.endEffectInterval();
		}
	}
}
