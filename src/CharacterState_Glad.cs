using System.Collections;
using UnityEngine;

/// <summary>The cat jumps for joy a few times, then goes back to walking.</summary>
public class CharacterState_Glad : CharacterStateBase
{
	public CharacterState_Glad(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Glad, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		character.SetFront();
		PlayAnimeAsync(CharaAnime.Glad, Random.Range(2, 4));
		yield return null;
	}
}
