using System.Collections;
using UnityEngine;

/// <summary>At the ship the customer waits (while the ship is being extended) and then boards it.</summary>
public class CharacterState_Customer_CruiseShipIn : CharacterState_CustomerBase
{
	public CharacterState_Customer_CruiseShipIn(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_CruiseShipIn)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		PlayLoop(CharaAnime.Wait);
		yield return WaitUnlock();
		if (Manager != null)
		{
			SetLookDirection(Manager.GetShipDeckPosition());
		}
		character.ChangeState(CharacterState.Customer_CruiseShipInJump);
	}
}
