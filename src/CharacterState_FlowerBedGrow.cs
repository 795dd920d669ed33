/*
 * Sends a cat to each flower bed that is growing the item given as the parameter, and waters it
 * once with the repeated watering animation. The list is built before the cat moves, so each bed
 * is checked again with IsAlive when its turn comes. An abort stops the remaining visits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A cat watering once each flower bed where the seed grows.</summary>
public class CharacterState_FlowerBedGrow : CharacterStateWorkBase
{
	public CharacterState_FlowerBedGrow(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.FlowerBedGrow)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		// The beds where the seed grows.
		var targets = new List<GameObject>();
		foreach (FlowerBedManager bed in GameController.sInstance.m_FlowerBedBox.GetComponentsInChildren<FlowerBedManager>())
		{
			if (bed.m_GrowState == FlowerBedManager.GrowState.GROWING && bed.m_GrowItem == (ItemList)param_)
			{
				targets.Add(bed.gameObject);
			}
		}
		foreach (var target in targets)
		{
			if (RequestingAbort())
			{
				break;
			}
			if (!IsAlive(target))
			{
				continue;
			}
			GotoBeside(target.transform.localPosition, false);
			yield return null;
			PlayWork(CharaAnime.WateringRepeat, 2);
			yield return null;
		}
	}
}
