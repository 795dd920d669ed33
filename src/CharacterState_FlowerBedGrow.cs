using System.Collections;
using UnityEngine;

/// <summary>A cat watering each flower bed of one kind once.</summary>
public class CharacterState_FlowerBedGrow : CharacterStateWorkBase
{
	public CharacterState_FlowerBedGrow(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.FlowerBedGrow)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var targets = CharacterState_TreeGrow.FindObjects(GameController.sInstance.m_FlowerBedBox, (ItemList)param_);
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
