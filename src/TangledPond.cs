using System;
using UnityEngine;

/// <summary>
/// The pond: a cat either leaps in and sits in the water a while, or hops across the three stepping stones.
/// </summary>
public class TangledPond : DecopartsManager
{
	/// <summary>The points of one side of the pond, from the decoration's centre.</summary>
	[Serializable]
	public class Route
	{
		public Vector3 entryPoint;
		public Vector3 jumpStartPoint;
		/// <summary>The three stepping stones, in the order hopped.</summary>
		public Vector3[] jumpPoint = new Vector3[3];
		public Vector3 jumpFinishPoint;
		public Vector3 exitPoint;
		/// <summary>Where the cat lands in the water and climbs out from.</summary>
		public Vector3 landingPoint;
		/// <summary>Where it sits in the water.</summary>
		public Vector3 sitPoint;
	}

	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 jumpStartPoint;
		public Vector3[] jumpPoint;
		public Vector3 jumpFinishPoint;
		public Vector3 exitPoint;
		public Vector3 landingPoint;
		public Vector3 sitPoint;
		public bool isSit;
		public float minSitTime;
		public float maxSitTime;
		public int useFlag;
	}

	[SerializeField]
	private Route[] routes = new Route[0];

	/// <summary>Chance in percent that the cat goes into the water.</summary>
	[SerializeField]
	private int sitPercent = 50;

	[SerializeField]
	private float minSitTime = 3f;

	[SerializeField]
	private float maxSitTime = 6f;

	/// <summary>The splash where a cat lands in the water or leaves it.</summary>
	[SerializeField]
	private Animation landingAnimation;

	[SerializeField]
	private Animation rippleAnimation;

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

	public void LandingAnimation()
	{
		if (landingAnimation != null) {
			landingAnimation.Stop();
			landingAnimation.Play();
		}
	}

	public void PlayRipple()
	{
		if (rippleAnimation != null) {
			rippleAnimation.Stop();
			rippleAnimation.Play();
		}
	}

	protected override Param IsUsable(Character chara)
	{
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < routes.Length; ++i) {
			int mask = 1 << i;
			var route = routes[i];
			if ((used & mask) != 0 || route.jumpPoint == null || route.jumpPoint.Length < 3) {
				continue;
			}
			Vector3 entryPoint = RevisionTurn(route.entryPoint);
			if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.entryPoint = entryPoint;
			param.jumpStartPoint = RevisionTurn(route.jumpStartPoint);
			param.jumpPoint = RevisionTurn(route.jumpPoint);
			param.jumpFinishPoint = RevisionTurn(route.jumpFinishPoint);
			param.exitPoint = RevisionTurn(route.exitPoint);
			param.landingPoint = RevisionTurn(route.landingPoint);
			param.sitPoint = RevisionTurn(route.sitPoint);
			param.isSit = UnityEngine.Random.Range(0, 100) < sitPercent;
			param.minSitTime = minSitTime;
			param.maxSitTime = maxSitTime;
			param.useFlag = mask;
			used |= mask;
			return CreateParam(CharacterState.Decoparts_TangledPond, param);
		}
		return null;
	}
}
