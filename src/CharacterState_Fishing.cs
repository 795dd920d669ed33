using System.Collections;
using UnityEngine;

/// <summary>
/// A cat fishing at a fishing point: it goes there, casts, and waits for a bite until it is asked
/// to do something else. EscapeFish plays the miss when the fish gets away.
/// </summary>
public class CharacterState_Fishing : CharacterStateWorkBase
{
	private bool m_Escaped;

	public CharacterState_Fishing(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: this(chara, anime, CharacterState.Fishing2)
	{
	}

	protected CharacterState_Fishing(Character chara, CharacterAnimeManager anime, CharacterState state)
		: base(chara, anime, state)
	{
	}

	/// <summary>The fish got away: the cat shows its disappointment and waits again.</summary>
	public void EscapeFish()
	{
		m_Escaped = true;
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var point = param_ as FishingPoint;
		if (point != null)
		{
			GotoMapPosition(point.GetPosition(), true, false);
			yield return null;
		}
		character.SetFront();
		PlayAnimeAsync(CharaAnime.FishingStart, 1, false);
		yield return null;
		while (!RequestingAbort())
		{
			if (m_Escaped)
			{
				m_Escaped = false;
				PlayAnimeAsync(CharaAnime.FishingFailed, 1, false);
				yield return null;
				PlayAnimeAsync(CharaAnime.FishingStart, 1, false);
				yield return null;
			}
			FishingIdle();
			yield return null;
		}
	}

	/// <summary>What the cat does each frame while it waits with the rod out.</summary>
	protected virtual void FishingIdle()
	{
		animeManager.PlayLoop(CharaAnime.FishingWait);
	}
}
