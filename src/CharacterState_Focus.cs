using System.Collections;

/// <summary>The cat stands still facing the viewer while it is looked at (until asked to do something else).</summary>
public class CharacterState_Focus : CharacterStateBase
{
	public CharacterState_Focus(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Focus, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		character.SetFront();
		animeManager.PlayLoop(CharaAnime.Wait);
		while (!RequestingAbort())
		{
			yield return null;
		}
	}
}
