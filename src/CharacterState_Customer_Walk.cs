using System.Collections;
using UnityEngine;

/// <summary>The customer walks back from the park along the pier to the ship.</summary>
public class CharacterState_Customer_Walk : CharacterState_CustomerBase
{
	public CharacterState_Customer_Walk(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_Walk)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		LeaveLine();
		WalkRoute(GetWayBack(), false);
		yield return null;
		character.ChangeState(CharacterState.Customer_CruiseShipIn);
	}
}
