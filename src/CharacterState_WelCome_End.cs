using System.Collections;
using UnityEngine;

/// <summary>The welcome is over: the cat jumps for joy and goes back to its walk.</summary>
public class CharacterState_WelCome_End : CharacterStateBase
{
	public CharacterState_WelCome_End(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.WelCome_End, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		character.SetFront();
		PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;
	}
}
