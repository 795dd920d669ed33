using System.Collections;
using UnityEngine;

/// <summary>A newly bought cat: it greets the player at the shop, then goes off to walk.</summary>
public class CharacterState_Purchase : CharacterStateWorkBase
{
	public CharacterState_Purchase(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Purchase)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		character.SetFront();
		PlayAnimeAsync(CharaAnime.Surprise, 1, false);
		yield return null;
		PlayAnimeAsync(CharaAnime.Glad, 3, false);
		yield return null;
	}
}
