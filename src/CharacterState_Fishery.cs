using System.Collections;
using UnityEngine;

/// <summary>A cat out on a fishing boat: it goes aboard at the fishery and stays away until it is asked to do something else.</summary>
public class CharacterState_Fishery : CharacterStateWorkBase
{
	public CharacterState_Fishery(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Fishery)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var fishery = FisheryManager.sInstance;
		if (fishery != null && !resumed)
		{
			GotoBeside(fishery.transform.localPosition, true);
			yield return null;
		}
		SetVisible(false);
		while (!RequestingAbort())
		{
			yield return null;
		}
		SetVisible(true);
	}
}
