using System.Collections;
using UnityEngine;

/// <summary>The customer goes to its place in line (param: the GameController.Island2StackInfo) and stands there, stepping up as places ahead free; at the first place it goes to the counter.</summary>
public class CharacterState_Customer_WaitStand : CharacterState_CustomerBase
{
	public CharacterState_Customer_WaitStand(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_WaitStand)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		var info = param_ as GameController.Island2StackInfo;
		if (info == null && customer != null)
		{
			info = customer.GetStackInfo();
		}
		if (info != null)
		{
			GotoWalkLinerNoNormalize(info.Pos);
			yield return null;
			if (RequestingAbort())
			{
				yield break;
			}
			character.Direction = info.Direction;
			animeManager.UpdateImage();
		}
		PlayLoop(CharaAnime.Wait);
		if (customer != null && customer.Island2StackInfoIndex == 0)
		{
			character.ChangeState(CharacterState.Customer_WaitLine, info);
			yield break;
		}
		while (!RequestingAbort())
		{
			WaitForSecondWithRequestingAbort(LINE_CHECK_INTERVAL);
			yield return null;
			if (customer != null && !RequestingAbort())
			{
				// A free place ahead asks for this state again there.
				GameController.GetBlankIsland2StackInfo(customer, false, true);
			}
		}
	}
}
