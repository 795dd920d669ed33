/*
 * Sends the cat from one growing field of the crop in param to another, acting at each, until no
 * such field is left or an abort is requested, and then it rejoices. _GetNearField picks each
 * field by scoring every growing field as squared distance times a random factor and taking the
 * lowest score.
 */
using System.Collections;
using UnityEngine;

/// <summary>A cat tending the fields of one crop, field after field, while any of them still grows.</summary>
public class CharacterState_Farming : CharacterStateWorkBase
{
	public CharacterState_Farming(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Farming)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var type = (ItemList)param_;
		bool watering = false;
		while (!RequestingAbort())
		{
			var field = _GetNearField(type);
			if (field == null)
			{
				break;
			}
			GotoBeside(field.transform.localPosition, false);
			yield return null;
			// This flips every round, so visits alternate between watering and field care,
			// starting with watering.
			watering = !watering;
			PlayWork(watering ? CharaAnime.Watering : CharaAnime.FarmCare, 2);
			yield return null;
			animeManager.PlayLoop(CharaAnime.Wait);
			WaitForSecondWithRequestingAbort(Random.Range(1.0f, 3.0f));
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.Glad, 2);
		yield return null;
	}

	private FieldManager _GetNearField(ItemList type)
	{
		var fields = FieldManager.GetGrowingField(type);
		if (fields == null)
		{
			return null;
		}
		FieldManager result = null;
		float distance = float.MaxValue;
		foreach (var field in fields)
		{
			if (field == null)
			{
				continue;
			}
			float d = (field.transform.localPosition - GetPosition()).sqrMagnitude;
			// A random lean keeps the cat from staying at one field.
			d *= Random.Range(1.0f, 3.0f);
			// For example, squared distances 4 and 9 with factors 3 and 1.2 score 12 and 10.8, so
			// the farther field wins.
			if (d < distance)
			{
				distance = d;
				result = field;
			}
		}
		return result;
	}
}
