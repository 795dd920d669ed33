/*
 * Runs the free walking loop until an abort. Each pass may first hand the character to a nearby
 * decoration. Otherwise it waits, cheers, does farm care, or steps to a neighbouring map cell,
 * jumping when the map says the step needs it. m_Before remembers the cell left last, so
 * _ChooseNext avoids walking straight back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A free cat strolling from cell to cell over the map, resting now and then, and trying the
/// decorations it passes by.
/// </summary>
public class CharacterState_Walk : CharacterStateBase
{
	/// <summary>Chance in percent, at each cell, to try the decorations around.</summary>
	private const int TRY_DECOPARTS_PERCENT = 20;

	private Vector2Int? m_Before;

	public CharacterState_Walk(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Walk, CharacterStateType.Free)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		var map = MapController.sInstance;
		animeManager.PlayLoop(CharaAnime.Wait);
		while (!RequestingAbort())
		{
			if (_TryDecoparts())
			{
				yield break;
			}
			// Rolls 0 to 99: 0 to 14 wait 1 to 4 seconds, 15 to 17 cheer, 18 and 19 do farm care,
			// and 20 to 99 (80 percent) move. Without a map the character always waits.
			int random = Random.Range(0, 100);
			if (map == null || random < 15)
			{
				animeManager.PlayLoop(CharaAnime.Wait);
				WaitForSecondWithRequestingAbort(Random.Range(1.0f, 4.0f));
				yield return null;
				continue;
			}
			if (random < 18)
			{
				PlayAnimeAsync(CharaAnime.Glad, 2);
				yield return null;
				continue;
			}
			if (random < 20)
			{
				PlayAnimeAsync(CharaAnime.FarmCare);
				yield return null;
				continue;
			}

			Vector2Int current = map.Position2NearCoord(GetPosition());
			Vector2Int next;
			bool jump;
			if (!_ChooseNext(map, current, out next, out jump))
			{
				animeManager.PlayLoop(CharaAnime.Wait);
				WaitForSecondWithRequestingAbort(1.0f);
				yield return null;
				continue;
			}
			m_Before = current;
			Vector3 to = map.GetCharaWalkPositionByCoord(next);
			if (jump)
			{
				PlayJumpMotionAsync(to, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			}
			else
			{
				GotoWalkLinerNoNormalize(to);
			}
			yield return null;
		}
	}

	/// <summary>A random movable neighbour, not going back where it came from while another way is open.</summary>
	private bool _ChooseNext(MapController map, Vector2Int current, out Vector2Int next, out bool jump)
	{
		next = current;
		jump = false;
		var offsets = MapController.gridAdjustOffset;
		// Starting at a random offset and wrapping with the modulo gives each direction an even
		// chance to be met first.
		int start = Random.Range(0, offsets.Length);
		bool found = false;
		for (int i = 0; i < offsets.Length; i++)
		{
			Vector2Int candidate = current + offsets[(start + i) % offsets.Length];
			bool candidateJump, highCost;
			if (!map.IsMovable(current, candidate, out candidateJump, out highCost))
			{
				continue;
			}
			// A high-cost step is passed over on half the rolls, rolled anew for each candidate.
			if (highCost && Random.Range(0, 2) == 0)
			{
				continue;
			}
			// Keeps the first movable candidate but swaps it out while it is the cell just left.
			// The character therefore goes back only when that is the only way open.
			if (!found || (m_Before.HasValue && next == m_Before.Value))
			{
				next = candidate;
				jump = candidateJump;
				found = true;
			}
		}
		return found;
	}

	private bool _TryDecoparts()
	{
		if (MapController.sInstance == null)
		{
			return false;
		}
		// While ForceTryUseDcopartsFrame is above zero, every pass tries the decorations and
		// counts it down by one; otherwise only 20 percent of passes try.
		if (character.ForceTryUseDcopartsFrame > 0)
		{
			character.ForceTryUseDcopartsFrame--;
		}
		else if (Random.Range(0, 100) >= TRY_DECOPARTS_PERCENT)
		{
			return false;
		}
		var use = DecopartsManager.GetUsableDecoparts(character);
		if (use == null)
		{
			return false;
		}
		// Changing state ends this routine, which is why the caller breaks out on true.
		character.ChangeState(use.state, use);
		return true;
	}
}
