using System.Collections;
using UnityEngine;

/// <summary>The cat lies down and sleeps where it stands until woken or rested.</summary>
public class CharacterState_Sleep : CharacterStateBase
{
	public CharacterState_Sleep(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Sleep, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		PlayAnimeAsync(CharaAnime.SleepBegin);
		yield return null;
		animeManager.PlayLoop(CharaAnime.Sleeping);
		WaitForSecondWithRequestingAbort(Random.Range(10.0f, 30.0f));
		yield return null;
		PlayAnimeAsync(CharaAnime.SleepEnd, false);
		yield return null;
	}
}
