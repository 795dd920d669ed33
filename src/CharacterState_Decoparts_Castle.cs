using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State for a cat exploring the castle. From the relay point it goes from route to route (each
/// route's next routes are a bit mask), preferring routes it has not just taken and leaving alone
/// the single-cat routes another cat is on. A route is a list of actions: moves (walk, run, jump,
/// slide) to points, and at them looking, waiting, sleeping, sitting or posing, opening and closing
/// the doors and startling the castle's gimmicks. After a return route, or when asked to stop, it
/// leaves by the entry point.
/// </summary>
public class CharacterState_Decoparts_Castle : CharacterState_DecopartsBase
{
	private const int MAX_ROUTES = 8;
	/// <summary>Seconds a route is avoided after it was last taken.</summary>
	private const long RECENT_ROUTE_SECONDS = 10;

	private Castle m_Castle;
	private Castle.RoutineParam m_Param;
	private bool m_Assigned;
	/// <summary>Doors this cat holds open.</summary>
	private int m_DoorOpenCount;
	private Castle.Route m_UsingRoute;
	private bool m_InCastle;

	public CharacterState_Decoparts_Castle(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Decoparts_Castle)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		SetRotate(0f);
		RestoreShadow();
		if (m_Castle == null || m_Param == null)
		{
			return;
		}
		_ReleaseRoute();
		for (; m_DoorOpenCount > 0; m_DoorOpenCount--)
		{
			m_Castle.CloseDoor();
		}
		if (m_InCastle)
		{
			SetPosition(m_Param.entryPoint);
			SetNormalizePosition();
		}
		if (m_Assigned)
		{
			m_Assigned = false;
			m_Castle.Release();
		}
		m_Castle.SetNotUsingIndex(m_Param.index);
	}

	protected override IEnumerator OnDecopartsMoving()
	{
		m_InCastle = false;
		SetRotate(0f);
		if (m_Castle != null)
		{
			// The castle shuts its doors itself while it is moved.
			m_DoorOpenCount = 0;
			m_UsingRoute = null;
			m_Castle.ResetUsingFlag();
		}
		RunAsyncAndBlockedResume(base.OnDecopartsMoving());
		yield return null;
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		m_Castle = (Castle)decoparts;
		m_Param = (Castle.RoutineParam)param_;
		m_Castle.Assign();
		m_Assigned = true;

		GotoRunningLinerNoNormalize(m_Param.entryPoint, false);
		yield return null;
		m_InCastle = true;
		playing = true;
		GotoRunningLinerNoNormalize(m_Castle.TransformPoint(m_Castle.relayPoint), false);
		yield return null;

		var taken = new List<int>();
		int mask = m_Castle.relayRouteMask;
		for (int count = 0; ; count++)
		{
			bool leave = RequestingAbort() || count >= MAX_ROUTES || (count > 0 && Random.Range(0, 100) < m_Castle.exitParsent);
			int index = _ChooseRoute(mask, leave, taken);
			if (index < 0)
			{
				break;
			}
			var route = m_Castle.routes[index];
			_UseRoute(route);
			if (!route.disableHistory)
			{
				taken.Add(index);
			}

			SetRotate(route.charaRotate);
			foreach (var action in route.actions)
			{
				RunAsyncAndBlockedResume(_Act(action));
				yield return null;
			}
			SetRotate(0f);
			_ReleaseRoute();

			if (route.returnRoute)
			{
				break;
			}
			mask = route.nextRoutes;
		}
		playing = false;

		for (; m_DoorOpenCount > 0; m_DoorOpenCount--)
		{
			m_Castle.CloseDoor();
		}
		GotoRunningLinerNoNormalize(m_Param.entryPoint, false);
		yield return null;
		m_InCastle = false;
		RestoreShadow();
		SetNormalizePosition();
	}

	/// <summary>
	/// A route from the mask that can be taken now: a return route when leaving if there is one,
	/// else one not taken lately. -1 when there is none.
	/// </summary>
	private int _ChooseRoute(int mask, bool leave, List<int> taken)
	{
		var usable = new List<int>();
		var fresh = new List<int>();
		var returns = new List<int>();
		long now = GameController.GetNowTime();
		for (int i = 0; i < m_Castle.routes.Length && i < 31; i++)
		{
			var route = m_Castle.routes[i];
			if ((mask & (1 << i)) == 0 || (route.usableSingle && route.isUsing))
			{
				continue;
			}
			usable.Add(i);
			if (route.returnRoute)
			{
				returns.Add(i);
			}
			if (!taken.Contains(i) && now - route.lastUseTime > RECENT_ROUTE_SECONDS)
			{
				fresh.Add(i);
			}
		}
		if (leave)
		{
			return returns.Count > 0 ? returns[Random.Range(0, returns.Count)] : -1;
		}
		var pick = fresh.Count > 0 ? fresh : usable;
		return pick.Count > 0 ? pick[Random.Range(0, pick.Count)] : -1;
	}

	private void _UseRoute(Castle.Route route)
	{
		route.lastUseTime = GameController.GetNowTime();
		if (route.usableSingle)
		{
			route.isUsing = true;
			m_UsingRoute = route;
		}
	}

	private void _ReleaseRoute()
	{
		if (m_UsingRoute != null)
		{
			m_UsingRoute.isUsing = false;
			m_UsingRoute = null;
		}
	}

	/// <summary>Does one action: the door first, then the move to its point, then what it does there.</summary>
	private IEnumerator _Act(Castle.Action action)
	{
		Castle.ActionType type = action.type;
		Vector3 to = m_Castle.TransformPoint(action.point + _RandomOffset(action.randomPosition)) + m_Castle.baseOffset;

		if ((type & Castle.ActionType.OpenDoor) != 0)
		{
			m_Castle.OpenDoor();
			m_DoorOpenCount++;
		}

		if ((type & Castle.ActionType.Jump) != 0)
		{
			HideShadow();
			PlayJumpMotionAsync(to, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		else if ((type & Castle.ActionType.Slide) != 0)
		{
			SetLookDirection(to);
			PlayLoopAnimeAndTransformAsync(CharaAnime.Sit, to, ((Vector2)(to - GetPosition())).magnitude / Mathf.Max(character.RunningSpeed, 0.01f));
			yield return null;
		}
		else if ((type & (Castle.ActionType.Run | Castle.ActionType.Escape)) != 0)
		{
			GotoRunningLinerNoNormalize(to, false);
			yield return null;
		}
		else if ((type & Castle.ActionType.Walk) != 0)
		{
			GotoLinerAssignedCharaAnime(to, character.WalkSpeed, CharaAnime.Walk, true, false, null);
			yield return null;
		}

		if (action.gimik != Castle.GimikType.None)
		{
			m_Castle.PlayGimik(action.gimik);
			PlayAnimeAsync(CharaAnime.Surprise, false);
			yield return null;
		}
		if ((type & Castle.ActionType.LookAt) != 0)
		{
			SetLookDirection(m_Castle.TransformPoint(action.paramPoint));
		}
		if ((type & Castle.ActionType.LookAround) != 0)
		{
			LookAround(_Time(action));
			yield return null;
		}
		if ((type & Castle.ActionType.Wait) != 0)
		{
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecondWithRequestingAbort(_Time(action));
			yield return null;
		}
		if ((type & Castle.ActionType.Sit) != 0)
		{
			Vector3 standPos = GetPosition();
			PlayAnimeAndMoveAsync(CharaAnime.Sitdown, standPos + m_Castle.RevisionTurn(m_Castle.sitdownOffset), -1f);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(_Time(action));
			yield return null;
			PlayAnimeAndMoveAsync(CharaAnime.Situp, standPos, -1f);
			yield return null;
		}
		if ((type & Castle.ActionType.Sleep) != 0)
		{
			PlayAnimeAsync(CharaAnime.SleepBegin, false);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Sleeping);
			WaitForSecondWithRequestingAbort(_Time(action));
			yield return null;
			PlayAnimeAsync(CharaAnime.SleepEnd, false);
			yield return null;
		}
		if ((type & Castle.ActionType.Pose) != 0)
		{
			PlayAnimeAsync(Random.Range(0, 2) == 0 ? CharaAnime.GladPose : CharaAnime.Glad, false);
			yield return null;
		}
		if ((type & Castle.ActionType.CloseDoor) != 0 && m_DoorOpenCount > 0)
		{
			m_DoorOpenCount--;
			m_Castle.CloseDoor();
		}
		if ((type & Castle.ActionType.Jump) != 0)
		{
			RestoreShadow();
		}
		animeManager.PlayLoop(CharaAnime.Wait);
	}

	/// <summary>A time between the action's two numbers.</summary>
	private static float _Time(Castle.Action action)
	{
		return Random.Range(Mathf.Min(action.paramFloat1, action.paramFloat2), Mathf.Max(action.paramFloat1, action.paramFloat2));
	}

	private static Vector3 _RandomOffset(float radius)
	{
		if (radius <= 0f)
		{
			return Vector3.zero;
		}
		Vector2 v = Random.insideUnitCircle * radius;
		return new Vector3(v.x, v.y, 0f);
	}
}
