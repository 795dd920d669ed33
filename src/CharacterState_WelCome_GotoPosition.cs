using System.Collections;
using UnityEngine;

/// <summary>The welcoming cat steps into its place in the row and turns to the ship.</summary>
public class CharacterState_WelCome_GotoPosition : CharacterStateBase
{
	public CharacterState_WelCome_GotoPosition(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.WelCome_GotoPosition, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		int index = (param_ is int) ? (int)param_ : 0;
		GotoWalkLiner(Singleton<WelComeManager>.I.GetStandPosition(index));
		yield return null;
		if (!RequestingAbort())
		{
			SetLookDirection(Singleton<WelComeManager>.I.GetLookPosition());
			character.ChangeState(CharacterState.WelCome_Wait, index);
		}
	}
}
