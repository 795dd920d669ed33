/*
 * Turns the customer to the front and starts the game controller's new-customer effect on it. It
 * repeats a glad animation until the controller clears its effect flag, then moves on to the
 * event's closing state.
 */
using System.Collections;
using UnityEngine;

/// <summary>The new customer is presented: the opening show plays over it while it jumps for joy.</summary>
public class CharacterState_Customer_EventNewCustomerGladWait : CharacterState_CustomerBase
{
	public CharacterState_Customer_EventNewCustomerGladWait(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_EventNewCustomerGladWait)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		character.SetFront();
		if (GameController.sInstance != null)
		{
			GameController.sInstance.EventCustomerEffect(character.transform);
		}
		// The do-while plays the animation at least once, and with no game controller it ends
		// after that single play.
		do
		{
			PlayAnimeAsync(CharaAnime.Glad, 1, false);
			yield return null;
		}
		while (GameController.sInstance != null && GameController.sInstance.EventCustomerEffectFlag);
		character.ChangeState(CharacterState.Customer_EventNewCustomerEnd);
	}
}
