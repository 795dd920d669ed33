using System.Collections;
using UnityEngine;

/// <summary>The customer walks from the pier into the park and joins the line there.</summary>
public class CharacterState_Customer_CenterParkGo : CharacterState_CustomerBase
{
	public CharacterState_Customer_CenterParkGo(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_CenterParkGo)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		if (Manager != null)
		{
			GotoWalkLinerNoNormalize(Manager.GetCenterParkPosition());
			yield return null;
		}
		JoinLine();
	}
}
