using System.Collections;
using UnityEngine;

/// <summary>A cat mending the broken boat at the fishery, until it is asked to do something else.</summary>
public class CharacterState_BoatRepair : CharacterStateWorkBase
{
	public CharacterState_BoatRepair(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.BoatRepair)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var fishery = param_ as FisheryManager;
		if (fishery == null)
		{
			yield break;
		}
		GotoBeside(fishery.transform.localPosition, true);
		yield return null;
		while (fishery != null && !RequestingAbort())
		{
			PlayWork(CharaAnime.Hammer);
			yield return null;
		}
	}
}
