using UnityEngine;

/// <summary>
/// 漁船のレベルアップ: once the shop has a better fishing boat for the player, it is pointed out
/// there.
/// </summary>
public class Tutorial_LevelUpFishery : TutorialBase2<Tutorial_LevelUpFishery>
{
	private ItemList newBoat = ItemList.NONE;

	/// <summary>
	/// A new boat was tapped in the shop.
	/// </summary>
	public static void OnTapNewBoat()
	{
		if (Instance != null && Instance.Progress == (int)StateList.SHOP1)
		{
			Instance.NextTutorial();
		}
	}

	public void WAIT_NEW_BOAT()
	{
		this.SaveProgress();
	}
	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "FISHERYBOAT1", 0f, true);
	}
	public void SHOP0()
	{
		this.SetArrowOnShopButtonAndWait(ShopType.FISHERYBOAT);
	}
	public void SHOP1()
	{
		this.newBoat = FisheryController.sInstance.GetNextBoatInShop();
		if (this.newBoat == ItemList.NONE)
		{
			// Bought before it was pointed at: wait for the next boat.
			this.MoveTutorial((int)StateList.WAIT_NEW_BOAT);
			return;
		}
		this.SetArrowOnShopItemAndWait(this.newBoat.ToString(), false, false, true);
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "FISHERYBOAT2", 0.5f, true);
	}

	protected override void Update()
	{
		base.Update();
		if (this.Progress == (int)StateList.WAIT_NEW_BOAT)
		{
			ItemList boat = FisheryController.sInstance.GetNextBoatInShop();
			if (boat != ItemList.NONE && Tutorial.IsUnlockedItem(boat) && !FisheryController.GetBoatBuyStatus(boat.ToString()))
			{
				this.NextTutorial();
			}
		}
	}

	private enum StateList : int
	{
		WAIT_NEW_BOAT,
		MSG0,
		SHOP0,
		SHOP1,
		MSG1,
	}
}
