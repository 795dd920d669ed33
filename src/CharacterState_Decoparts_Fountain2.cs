using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State for a cat frolicking in the fountain: from its entry it moves from point to point (walking,
/// running or jumping as each point says, with ripples where it lands in the water), at each point
/// doing one of the point's actions: touching the water, sitting or being glad. The next point and
/// the action are drawn by the points' ratios; at an exit point it may leave, and it does so after
/// a number of moves or when asked to stop.
/// </summary>
public class CharacterState_Decoparts_Fountain2 : CharacterState_DecopartsBase
{
	private const int MIN_MOVES = 3;
	private const int MAX_MOVES = 12;

	private Fountain2 m_Fountain;
	private Fountain2.RoutineParam m_Param;

	public CharacterState_Decoparts_Fountain2(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Fountain2)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		if (m_Fountain != null && m_Param != null)
		{
			m_Fountain.Finish(m_Param);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Fountain = (Fountain2)decoparts;
		m_Param = (Fountain2.RoutineParam)param_;
		var points = m_Fountain.movePoints;

		GotoRunningLinerNoNormalize(m_Param.entryPoint, false);
		yield return null;

		int current = m_Param.movePointIndex;
		if (current < 0 || current >= points.Length)
		{
			yield break;
		}
		playing = true;
		RunAsyncAndBlockedResume(_MoveTo(points[current]));
		yield return null;

		for (int moves = 1; ; moves++)
		{
			var point = points[current];
			int action = _Draw(point.actionRatios);
			if (action >= 0 && action < m_Fountain.actions.Length)
			{
				RunAsyncAndBlockedResume(_Act(m_Fountain.actions[action]));
				yield return null;
			}

			bool leave = RequestingAbort() || moves >= MAX_MOVES;
			if (point.exit && (leave || (moves >= MIN_MOVES && Random.Range(0, 2) == 0)))
			{
				break;
			}
			int next = leave ? _NearestExit(points) : _Draw(point.moveRatio);
			if (next < 0 || next >= points.Length)
			{
				break;
			}
			current = next;
			RunAsyncAndBlockedResume(_MoveTo(points[current]));
			yield return null;
		}
		playing = false;

		// Out to the nearest entry point.
		GotoRunningLinerNoNormalize(_NearestEntry(), false);
		yield return null;
		SetNormalizePosition();
	}

	private IEnumerator _MoveTo(Fountain2.MovePoint point)
	{
		Vector3 to = m_Fountain.TransformPoint(point.point);
		switch (point.method)
		{
			case Fountain2.MoveMethod.Walk:
				GotoLinerAssignedCharaAnime(to, character.WalkSpeed, CharaAnime.Walk, true, false, null);
				yield return null;
				break;
			case Fountain2.MoveMethod.Run:
				GotoRunningLinerNoNormalize(to, false);
				yield return null;
				m_Fountain.CreateFrolicRipple(character);
				break;
			case Fountain2.MoveMethod.Jump:
				PlayJumpMotionAsync(to, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
				yield return null;
				m_Fountain.CreateFrolicRipple(character);
				break;
		}
	}

	private IEnumerator _Act(Fountain2.Action action)
	{
		// The direction is given for the fountain as placed; a turned one mirrors it.
		Character.DIRECTION direction = action.direction;
		if (decoparts.IsTurned())
		{
			direction ^= Character.DIRECTION.RIGHT;
		}
		character.Direction = direction;
		animeManager.UpdateImage();
		switch (action.type)
		{
			case Fountain2.ActionType.Touch:
				PlayAnimeAsync(CharaAnime.Touch, false);
				yield return null;
				m_Fountain.CreateTouchRipple(character);
				break;
			case Fountain2.ActionType.Sit:
			{
				Vector3 standPos = GetPosition();
				PlayAnimeAndMoveAsync(CharaAnime.Sitdown, standPos + m_Fountain.RevisionTurn(action.vectorParam1), -1f);
				yield return null;
				animeManager.PlayLoop(CharaAnime.Sit);
				WaitForSecondWithRequestingAbort(Random.Range(action.floatParam1, action.floatParam2));
				yield return null;
				PlayAnimeAndMoveAsync(CharaAnime.Situp, standPos, -1f);
				yield return null;
				break;
			}
			case Fountain2.ActionType.Glad:
				PlayAnimeAsync(CharaAnime.Glad, 2, false);
				yield return null;
				break;
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	/// <summary>An index drawn by the weights, or -1 when there are none.</summary>
	private static int _Draw(List<int> ratios)
	{
		if (ratios == null)
		{
			return -1;
		}
		int total = 0;
		foreach (int r in ratios)
		{
			total += Mathf.Max(r, 0);
		}
		if (total <= 0)
		{
			return -1;
		}
		int roll = Random.Range(0, total);
		for (int i = 0; i < ratios.Count; i++)
		{
			roll -= Mathf.Max(ratios[i], 0);
			if (roll < 0)
			{
				return i;
			}
		}
		return -1;
	}

	private int _NearestExit(Fountain2.MovePoint[] points)
	{
		int best = -1;
		float bestDistance = float.MaxValue;
		for (int i = 0; i < points.Length; i++)
		{
			if (!points[i].exit)
			{
				continue;
			}
			float d = ((Vector2)(m_Fountain.TransformPoint(points[i].point) - GetPosition())).sqrMagnitude;
			if (d < bestDistance)
			{
				bestDistance = d;
				best = i;
			}
		}
		return best;
	}

	private Vector3 _NearestEntry()
	{
		Vector3 best = m_Param.entryPoint;
		float bestDistance = float.MaxValue;
		foreach (var entry in m_Fountain.entryPoints)
		{
			Vector3 p = m_Fountain.TransformPoint(entry);
			float d = ((Vector2)(p - GetPosition())).sqrMagnitude;
			if (d < bestDistance)
			{
				bestDistance = d;
				best = p;
			}
		}
		return best;
	}
}
