/*
 * Walks the cat beside the pen given as the parameter. While any of its animals is still growing
 * and no abort is requested, the cat repeats a cycle: feed, wait, gather, wait. It always ends
 * with a glad animation, even after an abort.
 */
using System.Collections;
using UnityEngine;

/// <summary>A cat looking after the animals of a pen, feeding them and gathering what they give, while they make their goods.</summary>
public class CharacterState_CareAnimal : CharacterStateWorkBase
{
	public CharacterState_CareAnimal(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.CareAnimal)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var pen = param_ as GameObject;
		if (!IsAlive(pen))
		{
			yield break;
		}
		var animals = pen.GetComponent<DomesticAnimalManager>();
		GotoBeside(pen.transform.localPosition, false);
		yield return null;
		while (IsAlive(pen) && animals.IsAnyAnimalGrowing() && !RequestingAbort())
		{
			PlayWork(CharaAnime.Food, 2);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Wait);
			// Each wait is drawn anew, from 2 to 5 seconds, so two waits add between 4 and 10
			// seconds to every cycle.
			WaitForSecondWithRequestingAbort(Random.Range(2.0f, 5.0f));
			yield return null;
			PlayWork(CharaAnime.Gathering);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecondWithRequestingAbort(Random.Range(2.0f, 5.0f));
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.Glad, 2);
		yield return null;
	}
}
