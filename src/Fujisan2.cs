using System;
using UnityEngine;

/// <summary>
/// The mountain: a cat climbs up the path, poses at the top and slides down the far side. Each entry point
/// has its own way up and down.
/// </summary>
public class Fujisan2 : DecopartsManager
{
	public enum MoveType
	{
		/// <summary>Taken as a slide.</summary>
		Unknown,
		Run,
		Slide,
	}

	/// <summary>One leg of the slide down.</summary>
	[Serializable]
	public class Route
	{
		public Vector3 p;
		public MoveType moveType = MoveType.Slide;
		public float charaRotate;
		/// <summary>Faces the other way than the way of travel.</summary>
		public bool reverseLR;
		public bool front = true;
		/// <summary>Units a second.</summary>
		public float slideSpeed = 2f;
		/// <summary>The slide ends with this leg.</summary>
		public bool end;

		public Route Clone()
		{
			return (Route)MemberwiseClone();
		}
	}

	/// <summary>The way of one entry point, from the decoration's centre.</summary>
	[Serializable]
	public class ClimbRoute
	{
		public Vector3 entryPoint;
		public Vector3[] toActionPoints = new Vector3[0];
		/// <summary>The top, where the cat poses.</summary>
		public Vector3 actionPoint;
		public Vector3 startSlidePoint;
		public Route[] slide = new Route[0];
		public Vector3 exitPoint;
		/// <summary>Legs run before the cat tires and walks the rest of the way up.</summary>
		public int climbTiredCount = 2;
	}

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3[] toActionPoints;
		public Vector3 actionPoint;
		public Vector3 startSlidePoint;
		public Route[] slide;
		public Vector3 exitPoint;
		public int climbTiredCount;
		public int useFlag;
	}

	[SerializeField]
	private ClimbRoute[] routes = new ClimbRoute[0];

	/// <summary>Where a sliding cat sits, from its point on the slide.</summary>
	public Vector3 sitdownOffset;

	/// <summary>Seconds to sit down on the slide.</summary>
	public float sitdownTime = 0.3f;

	private int used;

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
		return IsBusy();
	}

	public void Finish(int useFlag)
	{
		used &= ~useFlag;
	}

	/// <summary>The mountain is being moved: its own animation stops in its first pose.</summary>
	public void OnDecopartsMoving()
	{
		var anim = GetComponent<Animation>();
		if (anim != null) {
			anim.Stop();
			anim.Sample();
		}
	}

	protected override Param IsUsable(Character chara)
	{
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < routes.Length; ++i) {
			int mask = 1 << i;
			var route = routes[i];
			if ((used & mask) != 0) {
				continue;
			}
			if ((RevisionTurn(route.entryPoint) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.entryPoint = TransformPoint(route.entryPoint);
			param.toActionPoints = TransformPoint(route.toActionPoints);
			param.actionPoint = TransformPoint(route.actionPoint);
			param.startSlidePoint = TransformPoint(route.startSlidePoint);
			param.slide = Array.ConvertAll(route.slide, r => {
				var leg = r.Clone();
				leg.p = TransformPoint(r.p);
				return leg;
			});
			param.exitPoint = TransformPoint(route.exitPoint);
			param.climbTiredCount = route.climbTiredCount;
			param.useFlag = mask;
			used |= mask;
			return CreateParam(CharacterState.Decoparts_ClimbMt, param);
		}
		return null;
	}
}
