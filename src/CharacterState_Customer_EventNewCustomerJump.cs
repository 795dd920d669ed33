/*
 * Jumps the new customer to the ship's foot position when a manager exists, then switches to the
 * state that walks it in.
 */
using System.Collections;
using UnityEngine;

/// <summary>The new customer jumps down from the ship.</summary>
public class CharacterState_Customer_EventNewCustomerJump : CharacterState_CustomerBase
{
	public CharacterState_Customer_EventNewCustomerJump(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_EventNewCustomerJump)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		if (Manager != null)
		{
			PlayJumpMotionAsync(Manager.GetShipFootPosition());
			yield return null;
		}
		character.ChangeState(CharacterState.Customer_EventNewCustomer);
	}
}
