/*
 * Walks the cat beside the building given as the parameter and hammers for as long as that
 * building reports it is still being built. When it finishes without an abort request, the cat
 * plays a short glad animation. If the building is already gone, the work ends at once.
 */
using System.Collections;
using UnityEngine;

/// <summary>A cat hammering at a building until it is built.</summary>
public class CharacterState_Build : CharacterStateWorkBase
{
	public CharacterState_Build(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Build)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var building = param_ as GameObject;
		if (!IsAlive(building))
		{
			yield break;
		}
		GotoBeside(building.transform.localPosition, true);
		yield return null;
		while (IsAlive(building) && _IsBuilding(building) && !RequestingAbort())
		{
			PlayWork(CharaAnime.Hammer);
			yield return null;
		}
		if (!RequestingAbort())
		{
			PlayAnimeAsync(CharaAnime.Glad, 2);
			yield return null;
		}
	}

	/// <summary>
	/// Only processing facilities and amusement buildings are checked; any other object counts as
	/// finished, so the hammering loop ends as soon as the cat arrives beside it.
	/// </summary>
	private static bool _IsBuilding(GameObject building)
	{
		var facility = building.GetComponent<ProcessingFacilityManager>();
		if (facility != null)
		{
			return facility.IsBuilding;
		}
		var amuse = building.GetComponent<AmuseBuildingManager>();
		if (amuse != null)
		{
			return amuse.IsBuilding;
		}
		return false;
	}
}
