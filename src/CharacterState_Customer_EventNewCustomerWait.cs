using System.Collections;
using UnityEngine;

/// <summary>A customer never met before shows itself on deck and waits there for the island's other shows to end.</summary>
public class CharacterState_Customer_EventNewCustomerWait : CharacterState_CustomerBase
{
	public CharacterState_Customer_EventNewCustomerWait(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_EventNewCustomerWait)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		character.SetFront();
		PlayLoop(CharaAnime.Wait);
		while (GameController.sInstance != null && (GameController.sInstance.EventCustomerEffectFlag || GameController.sInstance.ExtendCruiseShipFlag))
		{
			yield return null;
		}
		yield return WaitUnlock();
		character.ChangeState(CharacterState.Customer_EventNewCustomerJump);
	}
}
