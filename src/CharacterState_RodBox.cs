using System.Collections;
using UnityEngine;

/// <summary>A cat mending rods at the rod box, until it is asked to do something else or the box is gone.</summary>
public class CharacterState_RodBox : CharacterStateWorkBase
{
	public CharacterState_RodBox(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.RodBox)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var box = param_ as FishingRodBox;
		if (box == null)
		{
			yield break;
		}
		// The box's way is given in world space.
		Transform parent = character.transform.parent;
		var path = box.GetPath();
		for (int i = 0; i < path.Length; i++)
		{
			path[i] = parent != null ? parent.InverseTransformPoint(path[i]) : path[i];
		}
		if (path.Length > 0)
		{
			if (resumed)
			{
				SetPosition(path[path.Length - 1]);
			}
			else
			{
				GotoMapPath(path, true, false);
				yield return null;
			}
		}
		while (box != null && !RequestingAbort())
		{
			animeManager.PlayLoop(CharaAnime.RepairRod);
			yield return null;
		}
	}
}
