using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The huge maze: a cat walks its way through the maze along one of the routes, stopping to look about,
/// and leaves by the exit. The bell rings while cats are inside.
/// </summary>
public class HugeMaze : DecopartsManager
{
	public enum MoveState
	{
		WAIT,
		ACTION,
		FINISH,
		ABORT,
	}

	/// <summary>One step of a route.</summary>
	[Serializable]
	public class ActionParam
	{
		/// <summary>The point reached, from the decoration's centre (on the map in a RoutineParam).</summary>
		public Vector3 p;
		public CharaAnime anime = CharaAnime.Walk;
		/// <summary>Units a second.</summary>
		public float speed = 1f;
		public float charaRotate;
		/// <summary>Faces the other way than the way of travel.</summary>
		public bool isRight;
		public bool isFront = true;
		/// <summary>Stops at the point and plays the animation (Wait: looks about).</summary>
		public bool isStay;
		public bool isJump;
		public int actionCount = 1;
		/// <summary>Chance from 0 to 1 that a cat looking about gets lost and downcast.</summary>
		public float actionRate;

		public ActionParam Clone()
		{
			return (ActionParam)MemberwiseClone();
		}
	}

	[Serializable]
	public class Route
	{
		public Vector3 entryPoint;
		public Vector3 exitPoint;
		public List<ActionParam> actions = new List<ActionParam>();
	}

	public class RoutineParam
	{
		public List<ActionParam> actions;
		public Vector3 exitPoint;
		public int useMask;
	}

	[SerializeField]
	private Route[] routes = new Route[0];

	[SerializeField]
	private Animation bellAnimation;

	/// <summary>Seconds between two rings of the bell.</summary>
	[SerializeField]
	private float bellInterval = 5f;

	private int used;
	private float bellWait;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(Array.ConvertAll(routes, r => r.entryPoint));
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		int mask = (1 << routes.Length) - 1;
		return (used & mask) == mask;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (used & (1 << entryPointIndex)) != 0;
	}

	public override bool IsPlayingAnimation()
	{
		return bellAnimation != null && bellAnimation.isPlaying;
	}

	public void Finish(int useMask)
	{
		used &= ~useMask;
		if (used == 0) {
			StopBellAnimation();
		}
	}

	public void StopBellAnimation()
	{
		if (bellAnimation != null) {
			bellAnimation.Stop();
		}
		bellWait = 0f;
	}

	protected override void Update()
	{
		base.Update();
		if (used == 0 || bellAnimation == null) {
			return;
		}
		bellWait -= Time.deltaTime;
		if (bellWait <= 0f) {
			bellAnimation.Play();
			bellWait = bellInterval;
		}
	}

	protected override Param IsUsable(Character chara)
	{
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < routes.Length; ++i) {
			int mask = 1 << i;
			if ((used & mask) != 0) {
				continue;
			}
			var route = routes[i];
			if ((RevisionTurn(route.entryPoint) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.actions = new List<ActionParam>();
			foreach (var action in route.actions) {
				var copy = action.Clone();
				copy.p = TransformPoint(action.p);
				param.actions.Add(copy);
			}
			param.exitPoint = TransformPoint(route.exitPoint);
			param.useMask = mask;
			used |= mask;
			return CreateParam(CharacterState.Decoparts_HugeMaze, param);
		}
		return null;
	}
}
