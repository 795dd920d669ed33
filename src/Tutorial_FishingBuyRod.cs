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
		// The repair request is answered first; the speech comes when the rod dialog has closed.
		this.NextTutorial(1f);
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
		this.SetArrowOnShopItemAndWait(this.rodToBuy.ToString(), true, true, true);
	}
	public void MSG1()
	{
		this.Speech(Tutorial.SpeechCatType.AKINDO, "BUYROD2", 0.5f, true);
	}

	public override void OnTutorialResume(int progress)
	{
		this.rodToBuy = TutorialUtility.GetRodToBuy(FishingController.GetEquipRod());
	}

	/// <summary>
	/// A rod bought any other way ends the tutorial while it points at the shop.
	/// </summary>
	public override bool IsAbort()
	{
		return this.Progress >= (int)StateList.SHOP0 && this.Progress <= (int)StateList.SHOP1
			&& this.rodToBuy != ItemList.NONE && FishingController.GetRodBuyStatus(this.rodToBuy.ToString());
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
