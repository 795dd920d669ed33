/*
 * Runs one character's tour of the snow castle. After registering with the castle and running to
 * the relay point, it repeatedly picks a free route from a bitmask, starting with relayRouteMask
 * and then the chosen route's nextRoutes. It performs each route action through _DoAction and
 * releases the route. It stops when a route is a return route, when no route is free, at
 * MAX_ROUTE_COUNT, or on a random exitParsent roll. m_History steers choices away from routes
 * already taken. m_OpenDoorCount balances door opens and closes, and _Release undoes the route,
 * the doors and the castle assignment once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// State for a character exploring the snow castle: from the relay point it takes one of the
/// castle's routes, doing each route action (walks, jumps, doors, naps, poses, gimmicks), goes on
/// to one of the routes that may follow, and leaves once a route leads out or it has had enough.
/// </summary>
public class CharacterState_Decoparts_SnowCastle2 : CharacterState_DecopartsBase
{
	/// <summary>Routes taken at most, so a castle whose routes loop still lets the cat go.</summary>
	private const int MAX_ROUTE_COUNT = 8;

	private SnowCastle2 m_Castle;
	private SnowCastle2.RoutineParam m_Param;
	/// <summary>
	/// The single-use route this character currently holds; _EndRoute frees it and the routes tied
	/// to it.
	/// </summary>
	private SnowCastle2.Route m_UsingRoute;
	/// <summary>
	/// Routes taken on this visit, unless a route disables history; _ChooseRoute prefers routes not
	/// in it.
	/// </summary>
	private List<SnowCastle2.Route> m_History = new List<SnowCastle2.Route>();
	/// <summary>
	/// Number of door opens not yet matched by a close; _CloseDoors closes the rest.
	/// </summary>
	private int m_OpenDoorCount;
	/// <summary>
	/// Ensures Release is called on the castle only once after Assign.
	/// </summary>
	private bool m_Assigned;

	public CharacterState_Decoparts_SnowCastle2(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_SnowCastle2)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		RestoreShadow();
		_Release();
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		if (m_Castle != null)
		{
			m_Castle.ResetUsingFlag();
		}
		m_UsingRoute = null;
		_Release();
		if (m_Param != null)
		{
			// entryPoint is used as is here and at the end of the routine, unlike the relay point,
			// which goes through TransformPoint.
			SetPosition(m_Param.entryPoint);
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Castle = (SnowCastle2)decoparts;
		m_Param = (SnowCastle2.RoutineParam)param_;
		m_Castle.Assign();
		m_Assigned = true;
		Vector3 relayPos = m_Castle.TransformPoint(m_Castle.relayPoint);

		GotoRunningLinerNoNormalize(relayPos, false);
		yield return null;
		playing = true;

		int mask = m_Castle.relayRouteMask;
		for (int count = 0; count < MAX_ROUTE_COUNT && !RequestingAbort(); count++)
		{
			var route = _ChooseRoute(mask);
			if (route == null)
			{
				break;
			}
			_UseRoute(route);
			for (int i = 0; i < route.actions.Length && !RequestingAbort(); i++)
			{
				RunAsyncAndBlockedResume(_DoAction(route.actions[i]));
				yield return null;
			}
			_EndRoute();
			if (route.returnRoute)
			{
				break;
			}
			mask = route.nextRoutes;
			// exitParsent is a percent chance, rolled after each route that is not a return route,
			// of ending the tour early.
			if (Random.Range(0, 100) < m_Castle.exitParsent)
			{
				// Had enough: back by the relay point.
				GotoRunningOrWalkNoNormalizeIfAbort(relayPos);
				yield return null;
				break;
			}
		}
		playing = false;
		_CloseDoors();
		RestoreShadow();
		if (RequestingAbort())
		{
			GotoRunningOrWalkNoNormalizeIfAbort(relayPos);
			yield return null;
		}
		GotoRunningOrWalkNoNormalizeIfAbort(m_Param.entryPoint);
		yield return null;
		SetNormalizePosition();
		_Release();
	}

	/// <summary>A random route of the mask that is free and that this cat has not just taken.</summary>
	private SnowCastle2.Route _ChooseRoute(int mask)
	{
		var candidates = new List<SnowCastle2.Route>();
		var fallback = new List<SnowCastle2.Route>();
		// Bit i of the mask stands for routes[i], for i up to 30. For example, a mask of 5 allows
		// routes 0 and 2.
		for (int i = 0; i < m_Castle.routes.Length && i < 31; i++)
		{
			if ((mask & (1 << i)) == 0)
			{
				continue;
			}
			var route = m_Castle.routes[i];
			// Routes with no actions, and single-use routes already held by someone, are never
			// chosen.
			if (route == null || route.actions == null || (route.usableSingle && route.isUsing))
			{
				continue;
			}
			fallback.Add(route);
			if (!m_History.Contains(route))
			{
				candidates.Add(route);
			}
		}
		if (candidates.Count == 0)
		{
			// When every free route has been taken before, any free route may be chosen again.
			candidates = fallback;
		}
		if (candidates.Count == 0)
		{
			return null;
		}
		return candidates[Random.Range(0, candidates.Count)];
	}

	private void _UseRoute(SnowCastle2.Route route)
	{
		route.lastUseTime = GameController.GetNowTime();
		if (!route.disableHistory)
		{
			m_History.Add(route);
		}
		if (route.usableSingle)
		{
			m_UsingRoute = route;
			_SetUsing(route, true);
		}
	}

	private void _EndRoute()
	{
		if (m_UsingRoute != null)
		{
			_SetUsing(m_UsingRoute, false);
			m_UsingRoute = null;
		}
	}

	/// <summary>A single-use route and the routes tied to it are taken or freed together.</summary>
	private void _SetUsing(SnowCastle2.Route route, bool use)
	{
		route.isUsing = use;
		for (int i = 0; i < m_Castle.routes.Length && i < 31; i++)
		{
			// relationalRoute is a bitmask of other routes that are marked used or free together
			// with this one.
			if ((route.relationalRoute & (1 << i)) != 0 && m_Castle.routes[i] != null)
			{
				m_Castle.routes[i].isUsing = use;
			}
		}
	}

	private IEnumerator _DoAction(SnowCastle2.Action action)
	{
		var type = action.type;
		Vector3 point = m_Castle.TransformPoint(action.point);
		if (action.randomPosition > 0f)
		{
			Vector2 offset = Random.insideUnitCircle * action.randomPosition;
			point += new Vector3(offset.x, offset.y, 0f);
		}
		// The wait time is random between the two parameters, in either order. For example, 5 and
		// 2 give 2 to 5 seconds.
		float time = Random.Range(Mathf.Min(action.paramFloat1, action.paramFloat2), Mathf.Max(action.paramFloat1, action.paramFloat2));

		// Doors open before the move and close after it.
		if (_Has(type, SnowCastle2.ActionType.OpenDoor))
		{
			m_Castle.OpenDoor();
			m_OpenDoorCount++;
		}
		// Only one move runs per action, tried in the order Jump, Escape, Run, Walk. Escape is a
		// run with an extra 1.5 argument.
		if (_Has(type, SnowCastle2.ActionType.Jump))
		{
			PlayJumpMotionAsync(point, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		else if (_Has(type, SnowCastle2.ActionType.Escape))
		{
			GotoRunningLinerNoNormalize(point, false, 1.5f);
			yield return null;
		}
		else if (_Has(type, SnowCastle2.ActionType.Run))
		{
			GotoRunningLinerNoNormalize(point, false);
			yield return null;
		}
		else if (_Has(type, SnowCastle2.ActionType.Walk))
		{
			GotoWalkLinerNoNormalize(point);
			yield return null;
		}
		// A close is skipped when no door is counted open, so the count never goes below zero.
		if (_Has(type, SnowCastle2.ActionType.CloseDoor) && m_OpenDoorCount > 0)
		{
			m_Castle.CloseDoor();
			m_OpenDoorCount--;
		}
		if (_Has(type, SnowCastle2.ActionType.LookAt))
		{
			SetLookDirection(m_Castle.TransformPoint(action.paramPoint));
		}
		if (action.gimik != SnowCastle2.GimikType.None)
		{
			m_Castle.PlayGimik(action.gimik);
			PlayAnimeAsync(CharaAnime.Surprise, false);
			yield return null;
		}
		if (_Has(type, SnowCastle2.ActionType.LookAround))
		{
			// Looking around lasts at least one second.
			LookAround(Mathf.Max(time, 1f));
			yield return null;
		}
		if (_Has(type, SnowCastle2.ActionType.Wait))
		{
			PlayLoop(CharaAnime.Wait);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
		}
		if (_Has(type, SnowCastle2.ActionType.Sit))
		{
			PlayAnimeAsync(CharaAnime.Sitdown, false);
			yield return null;
			PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
			PlayAnimeAsync(CharaAnime.Situp, false);
			yield return null;
		}
		if (_Has(type, SnowCastle2.ActionType.Sleep))
		{
			HideShadow();
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(time);
			yield return null;
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
			RestoreShadow();
		}
		if (_Has(type, SnowCastle2.ActionType.Pose))
		{
			PlayAnimeAsync(CharaAnime.GladPose, false);
			yield return null;
		}
	}

	private static bool _Has(SnowCastle2.ActionType type, SnowCastle2.ActionType flag)
	{
		// ActionType is used as flags, so one action can open a door, move, sit and pose in that
		// order.
		return ((int)type & (int)flag) != 0;
	}

	private void _CloseDoors()
	{
		for (; m_OpenDoorCount > 0; m_OpenDoorCount--)
		{
			m_Castle.CloseDoor();
		}
	}

	private void _Release()
	{
		if (m_Castle == null)
		{
			return;
		}
		_EndRoute();
		_CloseDoors();
		if (m_Assigned)
		{
			m_Assigned = false;
			m_Castle.Release();
		}
	}
}
