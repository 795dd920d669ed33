using System.Collections;
using UnityEngine;

/// <summary>
/// A cat digging at the explorer site: it climbs onto the truck, scoops while the dig goes on and
/// throws the earth out now and then, and climbs down when the dig is over.
/// </summary>
public class CharacterState_Explorer : CharacterStateWorkBase
{
	public CharacterState_Explorer(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Explorer)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var explorer = param_ as ExplorerManager;
		if (explorer == null)
		{
			yield break;
		}
		Vector3 basePosition = explorer.transform.localPosition;
		var truck = explorer.m_TruckParam;
		if (resumed)
		{
			SetPosition(basePosition + truck.ridePoint);
		}
		else
		{
			GotoMapPosition(basePosition + truck.entryPoint, true, false);
			yield return null;
			PlayJumpMotionAsync(basePosition + truck.jumpPoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
			PlayJumpMotionAsync(basePosition + truck.ridePoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		HideShadow();
		PlayAnimeAsync(CharaAnime.TruckBegin, 1, false);
		yield return null;
		while (explorer != null && explorer.m_ExplorerState == ExplorerManager.ExplorerState.EXPLORING)
		{
			PlayAnimeAsync(CharaAnime.Scooping, Random.Range(2, 5), false);
			yield return null;
			PlayAnimeAsync(CharaAnime.TruckThrow, 1, false);
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.TruckEnd, 1, false);
		yield return null;
		RestoreShadow();
		if (explorer != null)
		{
			PlayJumpMotionAsync(basePosition + truck.middlePoint, DEFAULT_JUMP_SPEED, DEFAULT_JUMP_HEIGHT);
			yield return null;
		}
		PlayAnimeAsync(CharaAnime.Glad, 2);
		yield return null;
	}
}
