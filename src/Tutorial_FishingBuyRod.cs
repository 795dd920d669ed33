/// <summary>
/// 釣り竿の購入: when the player sets a broken rod to be repaired, the shopkeeper shows where to
/// buy another rod to fish with meanwhile. It starts only then (OnNeedAnotherRod).
/// </summary>
public class Tutorial_FishingBuyRod : TutorialBase2<Tutorial_FishingBuyRod>
{
	private ItemList rodToBuy = ItemList.NONE;

	/// <summary>
	/// The player asked for a repair in the rod dialog.
	/// </summary>
	public static void OnNeedAnotherRod()
	{
		if (TutorialController.IsTutorialEnd("FishingBuyRod") || Instance != null)
		{
			return;
		}
		// Only a broken rod is repaired.
		if (TutorialUtility.GetBrokenRod() == ItemList.NONE)
		{
			return;
		}
		TutorialController.StartTutorial("FishingBuyRod");
	}

	public void START()
	{
		this.rodToBuy = TutorialUtility.GetRodToBuy(FishingController.GetEquipRod());
		if (this.rodToBuy == ItemList.NONE)
		{
			// 買える釣り竿がないので終了
			this.QuitTutorial();
			return;
		}
		// The repair request is answered first; the speech comes when the rod dialog has closed
		// (the update), as the fishing screen covers the shop button while it is open.
	}
	public void MSG0()
	{
		this.Speech(Tutorial.SpeechCatType.AKINDO, "BUYROD1", 0f, true);
	}
	public void SHOP0()
	{
		this.SetArrowOnShopButtonAndWait(ShopType.FISHINGROD);
	}
	public void SHOP1()
	{
		// The rod's own buy speech takes the purchase, which the update sees.
		this.SetArrowOnShopItemAndWait(this.rodToBuy.ToString(), true, false, true);
	}
	public void MSG1()
	{
		this.Speech(Tutorial.SpeechCatType.AKINDO, "BUYROD2", 0.5f, true);
	}

	public override void OnTutorialResume(int progress)
	{
		this.rodToBuy = TutorialUtility.GetRodToBuy(FishingController.GetEquipRod());
	}

	protected override void Update()
	{
		base.Update();
		switch (this.Progress)
		{
		case (int)StateList.START:
			if (!TutorialUtility.IsFishingRodDialogOpen())
			{
				this.NextTutorial();
			}
			break;
		case (int)StateList.SHOP0:
		case (int)StateList.SHOP1:
			// The rod bought, here or any other way, ends the tutorial with its speech.
			if (this.rodToBuy != ItemList.NONE && FishingController.GetRodBuyStatus(this.rodToBuy.ToString()))
			{
				this.MoveTutorial((int)StateList.MSG1);
			}
			break;
		}
	}

	private enum StateList : int
	{
		START,
		MSG0,
		SHOP0,
		SHOP1,
		MSG1,
	}
}
