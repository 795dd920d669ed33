using System.Collections;
using UnityEngine;

/// <summary>The new customer is known from now on and joins the line.</summary>
public class CharacterState_Customer_EventNewCustomerEnd : CharacterState_CustomerBase
{
	public CharacterState_Customer_EventNewCustomerEnd(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_EventNewCustomerEnd)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		if (Manager != null && customer != null)
		{
			Manager.SetMet(customer.CustomerId);
		}
		PlayLoop(CharaAnime.Wait);
		yield return null;
		JoinLine();
	}
}
