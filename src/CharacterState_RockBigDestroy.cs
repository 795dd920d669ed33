using System.Collections;
using UnityEngine;

/// <summary>A cat breaking a big rock: it works at it until the thing is gone.</summary>
public class CharacterState_RockBigDestroy : CharacterStateWorkBase
{
	public CharacterState_RockBigDestroy(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.RockBigDestroy)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		return WorkUntilGone(param_ as GameObject, CharaAnime.Pickaxe);
	}
}
