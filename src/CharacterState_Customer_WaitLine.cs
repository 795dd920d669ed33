using System.Collections;
using UnityEngine;

/// <summary>The customer stands at the counter, first in line, until its order is served or it is sent away.</summary>
public class CharacterState_Customer_WaitLine : CharacterState_CustomerBase
{
	public CharacterState_Customer_WaitLine(Character chara, CharacterAnimeManager anime, object param, bool resume)
		: base(chara, anime, CharacterState.Customer_WaitLine)
	{
	}

	public override IEnumerator Routine(object param_, bool resumed)
	{
		var info = (customer != null) ? customer.GetStackInfo() : null;
		if (info != null)
		{
			character.Direction = info.Direction;
			animeManager.UpdateImage();
		}
		PlayLoop(CharaAnime.Wait);
		while (!RequestingAbort())
		{
			WaitForSecondWithRequestingAbort(Random.Range(3.0f, 6.0f));
			yield return null;
			if (!RequestingAbort())
			{
				PlayAnimeAsync(CharaAnime.Glad);
				yield return null;
				PlayLoop(CharaAnime.Wait);
			}
		}
	}

	/// <summary>The customer at the counter, tapped, is served as its shop is: its order opens.</summary>
	protected override void TapReaction()
	{
		ShopOrderIsland2Manager shop = ShopOrderIsland2Manager.sInstance;
		if (shop != null)
		{
			shop.ButtonReleased(shop.GetComponent<ButtonManager>());
		}
	}
}
