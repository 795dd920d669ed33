using System.Collections;
using UnityEngine;

/// <summary>
/// A cat in the stage's audience: it takes the seat the stage gives it (seats move as the crowd
/// grows or shrinks), watches and cheers when the stage asks, and leaves when the stage sends the
/// audience away, or when no show comes for a long while.
/// </summary>
public class CharacterState_Decoparts_Stage : CharacterState_DecopartsBase
{
	/// <summary>Seconds an audience waits for a show before it gives up.</summary>
	private const float PATIENCE = 90f;

	private Stage m_Stage;
	private Stage.Visitor m_Visitor;
	private Stage.VisitorAction m_Action = Stage.VisitorAction.None;
	private long m_ActionTime;
	private bool m_Quit;

	public CharacterState_Decoparts_Stage(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Stage)
	{
	}

	/// <summary>The stage asks for a reaction at the time given (GameController time).</summary>
	public void Action(Stage.VisitorAction action, long time)
	{
		m_Action = action;
		m_ActionTime = time;
	}

	/// <summary>The stage sends the audience away.</summary>
	public void Quit()
	{
		m_Quit = true;
	}

	public override void OnFinished()
	{
		base.OnFinished();
		_Release();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		_Release();
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Stage = (Stage)decoparts;
		m_Visitor = m_Stage.AssignVisitor(character, this);
		if (m_Visitor == null) {
			SetLookDirection(m_Stage.GetLookPoint());
			PlayAnimeAsync(CharaAnime.Heartbroken2, 2, false);
			yield return null;
			yield break;
		}
		playing = true;

		bool watched = false;
		float idle = 0f;
		float actionTimer = UnityEngine.Random.Range(m_Stage.minVisitorActionInterval, m_Stage.maxVisitorActionInterval);
		while (!m_Quit && !RequestingAbort()) {
			Vector3 seat = m_Stage.GetVisitorPosition(m_Visitor);
			if ((seat - GetPosition()).sqrMagnitude > 0.0001f) {
				GotoRunningLinerNoNormalize(seat, true);
				yield return null;
				SetLookDirection(m_Stage.GetLookPoint());
				animeManager.PlayLoop(CharaAnime.Wait);
				continue;
			}

			if (m_Action != Stage.VisitorAction.None && GameController.GetNowTime() >= m_ActionTime) {
				var action = m_Action;
				m_Action = Stage.VisitorAction.None;
				SetLookDirection(m_Stage.GetLookPoint());
				if (action == Stage.VisitorAction.Glad) {
					PlayAnimeAsync(UnityEngine.Random.Range(0, 2) == 0 ? CharaAnime.Glad : CharaAnime.GladMute2, 1, true);
				} else {
					PlayAngryOrHeartBrokenAnimeAsync();
				}
				yield return null;
				animeManager.PlayLoop(CharaAnime.Wait);
				continue;
			}

			float dt = Time.deltaTime;
			if (m_Stage.NowPerformance) {
				watched = true;
				idle = 0f;
			} else {
				idle += dt;
				if (idle > PATIENCE) {
					break;
				}
			}
			actionTimer -= dt;
			if (actionTimer < 0f) {
				actionTimer = UnityEngine.Random.Range(m_Stage.minVisitorActionInterval, m_Stage.maxVisitorActionInterval);
				SetLookDirection(m_Stage.GetLookPoint());
				if (m_Stage.NowPerformance) {
					// Cheers the show now and then.
					if (UnityEngine.Random.Range(0, 3) == 0) {
						m_Stage.PlayCheerSE();
					}
					PlayAnimeAsync(UnityEngine.Random.Range(0, 2) == 0 ? CharaAnime.GladMute : CharaAnime.GladMute2, 2, true);
				} else {
					LookAround(1f, true);
				}
				yield return null;
				SetLookDirection(m_Stage.GetLookPoint());
				animeManager.PlayLoop(CharaAnime.Wait);
				continue;
			}
			yield return null;
		}

		bool satisfied = m_Quit && watched;
		_Release();
		playing = false;
		if (RequestingAbort()) {
			yield break;
		}
		if (!satisfied) {
			PlayAngryOrHeartBrokenAnimeAsync();
			yield return null;
		}
		Escape(m_Stage.GetLookPoint(), 3);
		yield return null;
		if (satisfied) {
			character.LastUseDecopartsTime = GameController.GetNowTime();
		}
	}

	private void _Release()
	{
		if (m_Stage != null && m_Visitor != null) {
			m_Stage.ReleaseVisitor(m_Visitor);
		}
		m_Visitor = null;
	}
}
