/*
 * Waters, once each, every tree under the valuable-tree box whose item matches the parameter,
 * walking beside each one before the long watering animation. Trees gone by their turn are
 * skipped, and an abort ends the round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A cat watering each young tree of one kind once.</summary>
public class CharacterState_TreeGrow : CharacterStateWorkBase
{
	public CharacterState_TreeGrow(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.TreeGrow)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var targets = FindObjects(GameController.sInstance.m_ValuableTreeBox, (ItemList)param_);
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
			PlayWork(CharaAnime.WateringLong);
			yield return null;
		}
	}

	/// <summary>The objects of that item under the box.</summary>
	public static List<GameObject> FindObjects(GameObject box, ItemList item)
	{
		// Only direct children of the box are looked at, and a null box gives an empty list.
		var list = new List<GameObject>();
		if (box == null)
		{
			return list;
		}
		foreach (Transform child in box.transform)
		{
			var obj = child.GetComponent<ObjectManager>();
			if (obj != null && obj.m_Item == item)
			{
				list.Add(child.gameObject);
			}
		}
		return list;
	}
}
