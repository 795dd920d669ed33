/*
 * Walks the new customer along the way-in route, then switches to the state where it waits, glad,
 * through the presentation.
 */
using System.Collections;
using UnityEngine;

/// <summary>The new customer walks along the pier into the park.</summary>
public class CharacterState_Customer_EventNewCustomer : CharacterState_CustomerBase
{
	public CharacterState_Customer_EventNewCustomer(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_EventNewCustomer)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		WalkRoute(GetWayIn(), false);
		yield return null;
		character.ChangeState(CharacterState.Customer_EventNewCustomerGladWait);
	}
}
