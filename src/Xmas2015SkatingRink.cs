using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Christmas skating rink: each cat that comes takes one free part at random: skating laps of
/// the rink (two ways), dancing on the centre stage (three ways) or watching from one of four seats.
/// </summary>
public class Xmas2015SkatingRink : DecopartsManager
{
	public enum ActionType
	{
		SKATE1,
		SKATE2,
		CENTER1,
		CENTER2,
		CENTER3,
		AUDIENCE1,
		AUDIENCE2,
		AUDIENCE3,
		AUDIENCE4,
	}

	/// <summary>One point of a lap, from the rink's centre.</summary>
	[Serializable]
	public class SkateRoute
	{
		public Vector3 p;
	}

	/// <summary>How a lap speeds up: from initSpeed, speedWeight more each point, down to minSpeed at the end.</summary>
	[Serializable]
	public class SkateParam
	{
		public float initSpeed = 1f;
		public float speedWeight = 0.05f;
		public float minSpeed = 0.3f;
	}

	/// <summary>The ways onto (or off) the ice for each part, from the rink's centre.</summary>
	[Serializable]
	public class Threashould
	{
		public List<Vector3> m_Skate1 = new List<Vector3>();
		public List<Vector3> m_Skate2 = new List<Vector3>();
		public List<Vector3> m_Center1 = new List<Vector3>();
		public List<Vector3> m_Center2 = new List<Vector3>();
		public List<Vector3> m_Center3 = new List<Vector3>();
		public List<Vector3> m_Audience1 = new List<Vector3>();
		public List<Vector3> m_Audience2 = new List<Vector3>();
		public List<Vector3> m_Audience3 = new List<Vector3>();
		public List<Vector3> m_Audience4 = new List<Vector3>();
	}

	public class RoutineParam
	{
		public ActionType actionType;
		/// <summary>From the rink's position.</summary>
		public Vector3 entryPoint;
		public Vector3 exitPoint;
		public int useFlag;
	}

	[SerializeField] private List<Vector3> m_EntryPoints = new List<Vector3>();
	/// <summary>Where a cat that came by the entry of the same index leaves.</summary>
	[SerializeField] private List<Vector3> m_ExitPoints = new List<Vector3>();

	public Threashould m_ThreashouldStart = new Threashould();
	public Threashould m_ThreashouldEnd = new Threashould();
	public List<SkateRoute> m_Skate1Routes = new List<SkateRoute>();
	public List<SkateRoute> m_Skate1RoutesFinale = new List<SkateRoute>();
	public List<SkateRoute> m_Skate2Routes = new List<SkateRoute>();
	public List<SkateRoute> m_Skate2RoutesFinale = new List<SkateRoute>();
	public SkateParam m_Skate1Param = new SkateParam();
	public SkateParam m_Skate2Param = new SkateParam();
	/// <summary>What the audience watches, from the rink's centre.</summary>
	public Vector3 m_AudienceLookPoint;

	private const int ACTION_COUNT = 9;
	private int used;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(m_EntryPoints.ToArray());
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		int mask = (1 << ACTION_COUNT) - 1;
		return (used & mask) == mask;
	}

	public override bool IsPlayingAnimation()
	{
		return IsAllBusy();
	}

	public void Finish(int useFlag)
	{
		used &= ~useFlag;
	}

	protected override Param IsUsable(Character chara)
	{
		if (IsAllBusy()) {
			return null;
		}
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < m_EntryPoints.Count; ++i) {
			Vector3 entryPoint = RevisionTurn(m_EntryPoints[i]);
			if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var free = new List<int>();
			for (int action = 0; action < ACTION_COUNT; ++action) {
				if ((used & (1 << action)) == 0) {
					free.Add(action);
				}
			}
			int chosen = free[UnityEngine.Random.Range(0, free.Count)];
			var param = new RoutineParam();
			param.actionType = (ActionType)chosen;
			param.entryPoint = entryPoint;
			param.exitPoint = i < m_ExitPoints.Count ? RevisionTurn(m_ExitPoints[i]) : entryPoint;
			param.useFlag = 1 << chosen;
			used |= param.useFlag;
			return CreateParam(CharacterState.Decoparts_Xmas2015SkatingRink, param);
		}
		return null;
	}
}
