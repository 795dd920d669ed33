/// <summary>
/// Runs a tutorial that waits until the player holds at least 3000 cat coins, plays AKINDO speeches
/// 52 and 53, then points the player to the building shop button and the cruise ship extension
/// item. Every step method except the last saves progress before it acts. Update polls a condition
/// only at Progress 0.
/// </summary>
public class Tutorial_Island2_CruiseShip : TutorialBase2<Tutorial_Island2_CruiseShip>
{
	public enum StateList
	{
		WAIT_CATCOIN_OVER_3000,
		AKINDOSPEECH52,
		AKINDOSPEECH53,
		WAIT_TAP_SHOP_BUTTON,
		WAIT_TAP_SHOP_ITEM
	}

	public static Tutorial_Island2_CruiseShip sInstance = null;

	public bool IsUnlockedCruiseShipShelf()
	{
		// True from Progress 1 onward, meaning once the coin-waiting step at index 0 has been
		// passed.
		return 1 <= this.Progress;
	}

	public void WAIT_CATCOIN_OVER_3000()
	{
		this.SaveProgress();
	}

	public void AKINDOSPEECH52()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.AKINDO, 52, 0f, true);
	}

	public void AKINDOSPEECH53()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.AKINDO, 53, 0f, true);
	}

	public void WAIT_TAP_SHOP_BUTTON()
	{
		this.SaveProgress();
		base.SetArrowOnShopButtonAndWait(ShopType.BUILDING);
	}

	public void WAIT_TAP_SHOP_ITEM()
	{
		base.SetArrowOnShopItemAndWait(ItemList.CRUISESHIP_EXTEND.ToString(), false, false, true);
	}

	private void Update()
	{
		base.Update();
		if (Tutorial_Island2_CruiseShip.sInstance == null)
		{
			Tutorial_Island2_CruiseShip.sInstance = this;
		}
		switch (this.Progress)
		{
		case 0:
			if (3000 <= PlayerController.GetCatCoin())
			{
				base.NextTutorial(0f);
			}
			break;
		}
	}
}
