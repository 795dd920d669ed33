/*
 * A decoration that one cat at a time uses to run through the fire ring. IsUsable picks the first
 * route whose entry point lies within ENTRY_DISTANCE_LIMIT_SQR of the character. It packs that
 * route's path, end point, animation and speed into a RoutineParam and marks the ring busy. The
 * single busy flag answers every busy query until Finish clears it.
 */
using System;
using UnityEngine;

/// <summary>
/// Circus piece, the fire ring: a cat runs or leaps through the ring along one of the routes.
/// </summary>
public class CircusFireRing : DecopartsManager
{
	[Serializable]
	public class Route
	{
		public Vector3 entryPoint;
		/// <summary>Points passed on the way, from the decoration's centre.</summary>
		public Vector3[] movePath;
		public Vector3 endPoint;
		public CharaAnime anime = CharaAnime.Run;
		/// <summary>Units a second.</summary>
		public float speed = 3f;
	}

	public class RoutineParam
	{
		public Vector3[] movePath;
		public Vector3 endPoint;
		public CharaAnime anime;
		public float speed;
	}

	[SerializeField]
	private Route[] routes = new Route[0];

	private bool busy;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(Array.ConvertAll(routes, r => r.entryPoint));
	}

	public override bool IsBusy()
	{
		return busy;
	}

	public override bool IsAllBusy()
	{
		return busy;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return busy;
	}

	public override bool IsPlayingAnimation()
	{
		return busy;
	}

	public void Finish()
	{
		busy = false;
	}

	protected override Param IsUsable(Character chara)
	{
		if (busy) {
			return null;
		}
		// Compared in the decoration's local frame as squared distances, so no square root is
		// taken.
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		foreach (var route in routes) {
			if ((RevisionTurn(route.entryPoint) - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.movePath = TransformPoint(route.movePath ?? new Vector3[0]);
			param.endPoint = TransformPoint(route.endPoint);
			param.anime = route.anime;
			// A speed of zero or below falls back to one unit a second, and a null path becomes an
			// empty one.
			param.speed = route.speed > 0f ? route.speed : 1f;
			busy = true;
			return CreateParam(CharacterState.Decoparts_CircusFireRing, param);
		}
		return null;
	}
}
