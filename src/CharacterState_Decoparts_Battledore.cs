/*
 * Each cat on the battledore piece runs its own copy of this state. The two cats find each other
 * through GetEnemy and coordinate only through PlayState. After walking in by the turn points, a
 * cat calls Assign and waits. If the partner arrives in time, the driver runs the whole rally: it
 * moves the shuttlecock and makes both cats face, swing and react, while the other cat idles in
 * _Follow. Either way the cat calls Release, walks back out by the turn points and records the
 * time. Balls belong to the cat that made them and are destroyed when its state moves or finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battledore: two cats take their places and wait for each other, then hit the shuttlecock back and
/// forth. A missed shot falls to the ground; the one that missed is cross, the other glad, and play
/// goes on until the playing time is up. The cat that plays first drives the rally.
/// </summary>
public class CharacterState_Decoparts_Battledore : CharacterState_DecopartsBase
{
	private Battledore m_Decoparts;
	private Battledore.RoutineParam m_Param;
	private Vector3 m_ThrowPoint;
	private GameObject m_Ball;
	/// <summary>
	/// Fallen shuttlecocks left on the ground; _ClearBalls destroys them together with the flying
	/// one.
	/// </summary>
	private List<GameObject> m_DroppedBalls = new List<GameObject>();

	/// <summary>Where the cat is in the game.</summary>
	public Battledore.BattledoreState PlayState { get; private set; }

	public CharacterState_Decoparts_Battledore(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Battledore)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		PlayState = Battledore.BattledoreState.NONE;
		_ClearBalls();
		// Release and Finish run only when the routine got far enough to set these fields.
		if (m_Decoparts != null && m_Param != null) {
			m_Decoparts.Release(this, m_Param);
			m_Decoparts.Finish(m_Param);
		}
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		// ABORT makes the partner's _Playing checks fail, which ends a rally on either side.
		PlayState = Battledore.BattledoreState.ABORT;
		_ClearBalls();
		return base.OnDecopartsMoving();
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Param = (Battledore.RoutineParam)param_;
		m_Decoparts = (Battledore)decoparts;
		m_ThrowPoint = m_Decoparts.GetThrowPosition(m_Param);

		foreach (var point in m_Param.turnPoints) {
			GotoRunningLinerNoNormalize(point, false);
			yield return null;
		}
		GotoRunningLinerNoNormalize(m_ThrowPoint, false);
		yield return null;

		m_Decoparts.Assign(this, m_Param);
		PlayState = Battledore.BattledoreState.WAIT;
		playing = true;
		character.SetFrontOrBack(m_Param.isFront);
		animeManager.PlayLoop(CharaAnime.Wait);

		RunAsyncAndBlockedResume(_WaitEnemy());
		yield return null;

		var enemy = m_Decoparts.GetEnemy(m_Param);
		// Play starts only if the partner arrived while waiting and no abort was requested;
		// otherwise the cat acts heartbroken.
		if (_EnemyIn(enemy) && !RequestingAbort()) {
			PlayState = Battledore.BattledoreState.PLAYING;
			if (_IsDriver(enemy)) {
				RunAsyncAndBlockedResume(_Rally(enemy));
			} else {
				RunAsyncAndBlockedResume(_Follow(enemy));
			}
			yield return null;
			// The driver may already have set this cat to FINISH; an ABORT set meanwhile is kept.
			if (PlayState == Battledore.BattledoreState.PLAYING) {
				PlayState = Battledore.BattledoreState.FINISH;
			}
			animeManager.PlayLoop(CharaAnime.Wait);
			PlayAnimeAsync(CharaAnime.Glad, 1, false);
			yield return null;
		} else {
			PlayState = Battledore.BattledoreState.NOT_EXIST_ENEMY;
			PlayAnimeAsync(CharaAnime.Heartbroken, 2, false);
			yield return null;
		}

		playing = false;
		m_Decoparts.Release(this, m_Param);
		// Walks back through the turn points in reverse order, then on to the exit point.
		for (int i = m_Param.turnPoints.Count - 1; i >= 0; --i) {
			GotoWalkLinerNoNormalize(m_Param.turnPoints[i]);
			yield return null;
		}
		GotoWalkLinerNoNormalize(m_Param.exitPoint);
		yield return null;
		character.LastUseDecopartsTime = GameController.GetNowTime();
	}

	private IEnumerator _WaitEnemy()
	{
		// Waits up to waitTimeLimit seconds. Every waitActionInterval seconds the cat looks left
		// or right at random, and if no partner exists and no cat is heading here, it sends one
		// free cat to the piece.
		float limit = m_Decoparts.waitTimeLimit;
		float actionTimer = 0f;
		while (!_EnemyIn(m_Decoparts.GetEnemy(m_Param)) && !RequestingAbort() && limit > 0f) {
			float dt = Time.deltaTime;
			limit -= dt;
			actionTimer -= dt;
			// actionTimer starts at 0, so the first action happens on the first frame.
			if (actionTimer < 0f) {
				if (m_Decoparts.GetEnemy(m_Param) == null && decoparts.GetGotoDecopartsChara() == 0) {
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

	/// <summary>
	/// The shuttlecock flies from hitter to receiver; the receiver returns it at the throw rate,
	/// else it falls and the one that missed serves again.
	/// </summary>
	private IEnumerator _Rally(CharacterState_Decoparts_Battledore enemy)
	{
		// Gives a partner still in WAIT up to one second to switch to PLAYING.
		float wait = 1f;
		while (enemy.PlayState == Battledore.BattledoreState.WAIT && wait > 0f) {
			wait -= Time.deltaTime;
			yield return null;
		}
		var hitter = this;
		float time = 0f;
		// Only the flight, fall and pause loops add to time, so the rally lasts playingTime
		// seconds of those.
		while (time < m_Decoparts.playingTime && _Playing(enemy)) {
			var receiver = hitter == this ? enemy : this;
			hitter._FaceTo(receiver);
			receiver._FaceTo(hitter);
			// The same shuttlecock is reused across returned hits and made again only after a miss
			// destroyed it.
			if (m_Ball == null) {
				m_Ball = m_Decoparts.GenerateSuccessBall();
			}
			hitter.PlayAnimeAsync(CharaAnime.SwingDownArms, 1, false);

			Vector3 from = hitter._HandPosition();
			Vector3 to = receiver._HandPosition();
			// The arc's peak is a random point between the minimum and maximum ball heights.
			Vector3 height = Vector3.Lerp(m_Decoparts.minBallHeight, m_Decoparts.maxBallHeight, UnityEngine.Random.value);
			var path = new Bezier2(from, (from + to) * 0.5f + height, to);
			// Flight time is path length over ball speed times timeScale; for example, length 4 at
			// speed 2 and scale 1 takes 2 s.
			float flight = path.GetLength() / Mathf.Max(m_Decoparts.ballSpeed * m_Decoparts.timeScale, 0.01f);
			float t = 0f;
			while (t < flight && _Playing(enemy)) {
				t += Time.deltaTime;
				time += Time.deltaTime;
				_SetBallPosition(m_Ball, path.GetPointAtTime(Mathf.Clamp01(t / flight)));
				yield return null;
			}
			// If either cat stopped playing mid-flight, the rally ends and the ball is cleared
			// below.
			if (!_Playing(enemy)) {
				break;
			}

			// With succeedThrowRate 0.8, about four shots in five are returned, and the receiver
			// becomes the next hitter.
			if (UnityEngine.Random.value < m_Decoparts.succeedThrowRate) {
				hitter = receiver;
				continue;
			}

			// Missed: the shuttlecock drops inside the target area.
			Vector3 drop = decoparts.transform.localPosition + m_Decoparts.GetTargetPosition(m_Param);
			// The fall arcs from the receiver's hand to a point in the target area, and it runs to
			// the ground even if play stops mid-fall.
			var fall = new Bezier2(to, (to + drop) * 0.5f + Character.JumpVector * 0.5f, drop);
			float fallTime = fall.GetLength() / Mathf.Max(m_Decoparts.ballSpeed * m_Decoparts.timeScale, 0.01f);
			t = 0f;
			while (t < fallTime) {
				t += Time.deltaTime;
				time += Time.deltaTime;
				_SetBallPosition(m_Ball, fall.GetPointAtTime(Mathf.Clamp01(t / fallTime)));
				yield return null;
			}
			Object.Destroy(m_Ball);
			m_Ball = null;
			// The flying shuttlecock is replaced by a separate fallen one, which stays on the
			// ground until _ClearBalls.
			var dropped = m_Decoparts.GenerateFailedBall();
			_SetBallPosition(dropped, drop);
			m_DroppedBalls.Add(dropped);

			// The receiver missed, so it reacts as the loser and the hitter as the winner.
			receiver._React(false);
			hitter._React(true);
			float pause = 1.5f;
			while (pause > 0f && _Playing(enemy)) {
				pause -= Time.deltaTime;
				time += Time.deltaTime;
				yield return null;
			}
			// The cat that missed serves next.
			hitter = receiver;
		}
		_ClearBalls();
		// Setting the follower to FINISH is what ends its _Follow loop.
		if (enemy != null && enemy.PlayState == Battledore.BattledoreState.PLAYING) {
			enemy.PlayState = Battledore.BattledoreState.FINISH;
		}
	}

	/// <summary>The other cat plays while the driver keeps the rally going.</summary>
	private IEnumerator _Follow(CharacterState_Decoparts_Battledore enemy)
	{
		while (PlayState == Battledore.BattledoreState.PLAYING && _EnemyIn(enemy) && !RequestingAbort()) {
			yield return null;
		}
	}

	private void _React(bool won)
	{
		if (won) {
			if (UnityEngine.Random.value < m_Decoparts.succeedGladRate) {
				PlayAnimeAsync(CharaAnime.Glad, 1, false);
			}
		} else if (UnityEngine.Random.value < m_Decoparts.failedAngryRate) {
			PlayAnimeAsync(CharaAnime.ShortAngry, 1, false);
		} else {
			PlayAnimeAsync(CharaAnime.Surprise, 1, false);
		}
	}

	private void _FaceTo(CharacterState_Decoparts_Battledore other)
	{
		SetLookDirectionLR(other.GetPosition(), false);
		character.SetFrontOrBack(m_Param.isFront);
		animeManager.UpdateImage();
	}

	private Vector3 _HandPosition()
	{
		Vector3 hand = m_Decoparts.handOffset;
		// The hand offset is mirrored in x when the cat does not face right.
		if ((character.Direction & Character.DIRECTION.RIGHT) == 0) {
			hand.x = -hand.x;
		}
		return GetPosition() + hand;
	}

	/// <summary>Puts a ball at a point on the map (where the cats are).</summary>
	private void _SetBallPosition(GameObject ball, Vector3 p)
	{
		if (ball == null) {
			return;
		}
		p += m_Decoparts.ballOffset;
		var root = character.transform.parent;
		// The point is in the space of the cats' parent, so TransformPoint turns it into the world
		// position; without a parent it is used unchanged.
		ball.transform.position = root != null ? root.TransformPoint(p) : p;
	}

	private void _ClearBalls()
	{
		if (m_Ball != null) {
			Object.Destroy(m_Ball);
			m_Ball = null;
		}
		foreach (var ball in m_DroppedBalls) {
			if (ball != null) {
				Object.Destroy(ball);
			}
		}
		m_DroppedBalls.Clear();
	}

	/// <summary>The cat that plays first drives; with both or neither first, the lower index does.</summary>
	private bool _IsDriver(CharacterState_Decoparts_Battledore enemy)
	{
		// A differing isFirst decides; on a tie the lower index drives, so both cats agree
		// whenever their indexes differ.
		if (m_Param.isFirst != enemy.m_Param.isFirst) {
			return m_Param.isFirst;
		}
		return m_Param.index < enemy.m_Param.index;
	}

	private bool _Playing(CharacterState_Decoparts_Battledore enemy)
	{
		// Also false once the piece pairs this cat with a different partner.
		return PlayState == Battledore.BattledoreState.PLAYING && !RequestingAbort()
			&& enemy != null && enemy.PlayState == Battledore.BattledoreState.PLAYING && m_Decoparts.GetEnemy(m_Param) == enemy;
	}

	private static bool _EnemyIn(CharacterState_Decoparts_Battledore enemy)
	{
		return enemy != null && enemy.PlayState != Battledore.BattledoreState.NONE && enemy.PlayState != Battledore.BattledoreState.NOT_EXIST_ENEMY;
	}
}
