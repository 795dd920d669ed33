/*
 * The customer jumps down to the ship's landing point, walks the pier route without being
 * abortable, then switches to the park-going state; each yield waits for the move started just
 * before it.
 */
using System.Collections;
using UnityEngine;

/// <summary>Welcomed, the customer jumps down from the ship and walks along the pier.</summary>
public class CharacterState_Customer_CruiseShipGo : CharacterState_CustomerBase
{
	public CharacterState_Customer_CruiseShipGo(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_CruiseShipGo)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		// With no manager there are no positions to use, so the state ends without moving on.
		if (Manager == null)
		{
			yield break;
		}
		PlayJumpMotionAsync(Manager.GetShipFootPosition());
		yield return null;
		WalkRoute(Manager.GetPierRoute(), false);
		yield return null;
		character.ChangeState(CharacterState.Customer_CenterParkGo);
	}
}
