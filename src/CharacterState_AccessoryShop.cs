using System.Collections;
using UnityEngine;

/// <summary>
/// A cat taken to the accessory shop to try on outfits: it runs to the shop and waits in front of
/// it, counted as busy, until it is asked to do something else (the shop dialog closing).
/// </summary>
public class CharacterState_AccessoryShop : CharacterStateWorkBase
{
	public CharacterState_AccessoryShop(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.AccessoryShop)
	{
	}

	protected override IEnumerator WorkRoutine(object param_, bool resumed)
	{
		var shop = param_ as GameObject;
		if (shop != null)
		{
			GotoBeside(shop.transform.localPosition, true);
			yield return null;
		}
		character.SetFront();
		PlayAnimeAsync(CharaAnime.Glad, 2);
		yield return null;
		animeManager.PlayLoop(CharaAnime.Wait);
		while (!RequestingAbort())
		{
			yield return null;
		}
	}
}
