using System.Collections;

/// <summary>The cat shows off its outfit, posing until asked to do something else.</summary>
public class CharacterState_AccessoryPose : CharacterStateBase
{
	public CharacterState_AccessoryPose(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.AccessoryPose, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		character.SetFront();
		PlayAnimeAsync(CharaAnime.Glad);
		yield return null;
		animeManager.PlayLoop(CharaAnime.GladPose);
		while (!RequestingAbort())
		{
			yield return null;
		}
	}
}
