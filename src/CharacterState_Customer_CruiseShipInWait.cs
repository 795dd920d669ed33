using System.Collections;
using UnityEngine;

/// <summary>Aboard, the customer goes below until the ship sails with it (not while the ship is being extended).</summary>
public class CharacterState_Customer_CruiseShipInWait : CharacterState_CustomerBase
{
	/// <summary>Seconds aboard before the customer is gone.</summary>
	private const float SAIL_WAIT = 3.0f;

	public CharacterState_Customer_CruiseShipInWait(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_CruiseShipInWait)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		foreach (var renderer in character.GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = false;
		}
		WaitForSecond(SAIL_WAIT);
		yield return null;
		yield return WaitUnlock();
		if (Manager != null)
		{
			Manager.RemoveCustomer(customer);
		}
	}
}
