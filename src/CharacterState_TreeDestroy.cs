using System.Collections;
using UnityEngine;

/// <summary>A cat felling a tree: it works at it until the thing is gone.</summary>
public class CharacterState_TreeDestroy : CharacterStateWorkBase
{
	public CharacterState_TreeDestroy(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.TreeDestroy)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		return WorkUntilGone(param_ as GameObject, CharaAnime.Chop);
	}
}
