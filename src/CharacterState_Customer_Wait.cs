using System.Collections;
using UnityEngine;

/// <summary>The line is full: the customer waits in the park, looking around, until a place is free.</summary>
public class CharacterState_Customer_Wait : CharacterState_CustomerBase
{
	public CharacterState_Customer_Wait(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_Wait)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		PlayLoop(CharaAnime.Wait);
		while (!RequestingAbort())
		{
			LookAround(LINE_CHECK_INTERVAL);
			yield return null;
			if (customer != null && GameController.GetBlankIsland2StackInfo(customer) >= 0)
			{
				// The place taken has asked for the wait there.
				yield break;
			}
		}
	}
}
