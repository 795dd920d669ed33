/// <summary>
/// Waits for at least 5 total orders, saves progress and plays cat speech 68, then guides the
/// player to the building shop button and to the NYANKO shop item. Only the first two steps save
/// progress, and Update polls a condition only at Progress 0.
/// </summary>
public class Tutorial_Island2_NewCat : TutorialBase2<Tutorial_Island2_NewCat>
{
	public enum StateList
	{
		WAIT_CLEAR_ORDER_COUNT_5,
		SPEECH68,
		WAIT_TAP_SHOP_BUTTON,
		WAIT_TAP_SHOP_ITEM
	}

	public static Tutorial_Island2_NewCat sInstance = null;

	public void WAIT_CLEAR_ORDER_COUNT_5()
	{
		this.SaveProgress();
	}

	public void SPEECH68()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.CAT, 68, 0f, true);
	}

	public void WAIT_TAP_SHOP_BUTTON()
	{
		base.SetArrowOnShopButtonAndWait(ShopType.BUILDING);
	}

	public void WAIT_TAP_SHOP_ITEM()
	{
		base.SetArrowOnShopItemAndWait(ItemList.NYANKO.ToString(), false, false, true);
	}

	private void Update()
	{
		base.Update();
		if (Tutorial_Island2_NewCat.sInstance == null)
		{
			Tutorial_Island2_NewCat.sInstance = this;
		}
		switch (this.Progress)
		{
		case 0:
			// For example, 4 orders keep this step waiting and 5 orders advance it.
			if (5 <= CustomerManager.sInstance.LotContoller.TotalOrder)
			{
				base.NextTutorial(0f);
			}
			break;
		}
	}
}
