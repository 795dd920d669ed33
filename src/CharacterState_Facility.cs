using System.Collections;
using UnityEngine;

/// <summary>
/// A cat working a processing facility: it goes to the facility and steps inside (hidden), the
/// facility shows it at work, and it comes out when the facility says the work is over.
/// </summary>
public class CharacterState_Facility : CharacterStateWorkBase
{
	private bool m_End;

	public CharacterState_Facility(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Facility)
	{
	}

	/// <summary>The facility is done with the cat.</summary>
	public void EndWorking()
	{
		m_End = true;
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var building = param_ as GameObject;
		var facility = building != null ? building.GetComponent<ProcessingFacilityManager>() : null;
		if (facility == null)
		{
			yield break;
		}
		if (!resumed)
		{
			// Measured from the game root as CatController.Facility does: the bait and scoop factories stand
			// inside the fishing spot and the cave.
			GotoBeside(building.transform.position - GameController.sInstance.m_Game.transform.position, true);
			yield return null;
		}
		SetVisible(false);
		if (!resumed && facility != null)
		{
			facility.PlayWalkAnimation(character);
		}
		while (!m_End && IsAlive(building))
		{
			yield return null;
		}
		SetVisible(true);
		PlayAnimeAsync(CharaAnime.Glad);
		yield return null;
	}
}
