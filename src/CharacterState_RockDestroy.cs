using System.Collections;
using UnityEngine;

/// <summary>A cat breaking a rock: it works at it until the thing is gone.</summary>
public class CharacterState_RockDestroy : CharacterStateWorkBase
{
	public CharacterState_RockDestroy(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.RockDestroy)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		return WorkUntilGone(param_ as GameObject, CharaAnime.Pickaxe);
	}
}
