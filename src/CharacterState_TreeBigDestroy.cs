using System.Collections;
using UnityEngine;

/// <summary>A cat felling a big tree: it works at it until the thing is gone.</summary>
public class CharacterState_TreeBigDestroy : CharacterStateWorkBase
{
	public CharacterState_TreeBigDestroy(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.TreeBigDestroy)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		return WorkUntilGone(param_ as GameObject, CharaAnime.Chop);
	}
}
