using System.Collections;
using UnityEngine;

/// <summary>The order is served: the customer leaves the line glad and heads back.</summary>
public class CharacterState_Customer_OrderSuccess : CharacterState_CustomerBase
{
	public CharacterState_Customer_OrderSuccess(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_OrderSuccess)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		LeaveLine();
		character.SetFront();
		PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;
		character.ChangeState(CharacterState.Customer_Walk);
	}
}
