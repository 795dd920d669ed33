using System.Collections;
using UnityEngine;

/// <summary>A cat called to welcome the customers goes over the island to the foot of the pier (param: its place in the welcome row).</summary>
public class CharacterState_WelCome_GotoBridge : CharacterStateBase
{
	public CharacterState_WelCome_GotoBridge(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.WelCome_GotoBridge, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		int index = (param_ is int) ? (int)param_ : 0;
		GotoMapPosition(Singleton<WelComeManager>.I.GetStandPosition(index), true, true);
		yield return null;
		if (!RequestingAbort())
		{
			character.ChangeState(CharacterState.WelCome_GotoPosition, index);
		}
	}
}
