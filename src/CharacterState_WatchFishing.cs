using System.Collections;
using UnityEngine;

/// <summary>A cat watching another fish: it goes to its spot and sits cheering until asked to do something else.</summary>
public class CharacterState_WatchFishing : CharacterStateBase
{
	public class Parameter
	{
		/// <summary>Where the cat watches from.</summary>
		public Vector3 position;
		/// <summary>What it looks at.</summary>
		public Vector3 lookAt;

		public Parameter(Vector3 position_, Vector3 lookAt_)
		{
			position = position_;
			lookAt = lookAt_;
		}
	}

	public CharacterState_WatchFishing(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.WatchFishing, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		var param = param_ as Parameter;
		if (param == null)
		{
			yield break;
		}
		GotoMapPosition(param.position, true, true);
		yield return null;
		while (!RequestingAbort())
		{
			SetLookDirection(param.lookAt);
			animeManager.PlayLoop(CharaAnime.Sit2);
			WaitForSecondWithRequestingAbort(Random.Range(3.0f, 8.0f));
			yield return null;
			PlayAnimeAsync(CharaAnime.GladMute2, 2);
			yield return null;
		}
	}
}
