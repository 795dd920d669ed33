using System.Collections;
using UnityEngine;

/// <summary>The welcoming cat waits in its row facing the ship and rejoices at each customer getting off.</summary>
public class CharacterState_WelCome_Wait : CharacterStateBase
{
	public CharacterState_WelCome_Wait(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.WelCome_Wait, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		WelComeManager manager = Singleton<WelComeManager>.I;
		int seen = manager.WelcomeCount;
		SetLookDirection(manager.GetLookPosition());
		PlayLoop(CharaAnime.Wait);
		while (!RequestingAbort())
		{
			if (manager.WelcomeCount != seen)
			{
				seen = manager.WelcomeCount;
				PlayAnimeAsync(CharaAnime.Glad, 1, true);
				yield return null;
				PlayLoop(CharaAnime.Wait);
			}
			yield return null;
		}
	}
}
