using System.Collections;
using UnityEngine;

/// <summary>Sent away without its order, the customer leaves the line angry or heartbroken and heads back.</summary>
public class CharacterState_Customer_OrderCancel : CharacterState_CustomerBase
{
	public CharacterState_Customer_OrderCancel(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_OrderCancel)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		LeaveLine();
		character.SetFront();
		PlayAngryOrHeartBrokenAnimeAsync();
		yield return null;
		character.ChangeState(CharacterState.Customer_Walk);
	}
}
