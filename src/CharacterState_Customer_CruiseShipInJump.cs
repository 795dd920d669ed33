/*
 * Jumps the customer onto the ship's deck when a manager exists, and skips the jump otherwise. It
 * then turns the customer to the front, plays a glad animation and switches to the on-board
 * waiting state.
 */
using System.Collections;
using UnityEngine;

/// <summary>The customer jumps aboard and rejoices on deck.</summary>
public class CharacterState_Customer_CruiseShipInJump : CharacterState_CustomerBase
{
	public CharacterState_Customer_CruiseShipInJump(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_CruiseShipInJump)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		if (Manager != null)
		{
			PlayJumpMotionAsync(Manager.GetShipDeckPosition());
			yield return null;
		}
		character.SetFront();
		PlayAnimeAsync(CharaAnime.Glad, 2, false);
		yield return null;
		character.ChangeState(CharacterState.Customer_CruiseShipInWait);
	}
}
