/// <summary>
/// Waits until the order lot controller reports at least 15 total orders, then saves progress and
/// plays AKINDO speech 54. Update polls only at Progress 0.
/// </summary>
public class Tutorial_Island2_MakeoverShop : TutorialBase2<Tutorial_Island2_MakeoverShop>
{
	public enum StateList
	{
		WAIT_CLEAR_ORDER_COUNT_15,
		AKINDOSPEECH54
	}

	public static Tutorial_Island2_MakeoverShop sInstance = null;

	public bool IsUnlockedMakeoverShopShelf()
	{
		// The shelf counts as unlocked from Progress 1, after the 15-order wait.
		return 1 <= this.Progress;
	}

	public void WAIT_CLEAR_ORDER_COUNT_15()
	{
		this.SaveProgress();
	}

	public void AKINDOSPEECH54()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.AKINDO, 54, 0f, true);
	}

	private void Update()
	{
		base.Update();
		if (Tutorial_Island2_MakeoverShop.sInstance == null)
		{
			Tutorial_Island2_MakeoverShop.sInstance = this;
		}
		switch (this.Progress)
		{
		case 0:
			// A TotalOrder of 14 keeps waiting; 15 or more advances.
			if (15 <= CustomerManager.sInstance.LotContoller.TotalOrder)
			{
				base.NextTutorial(0f);
			}
			break;
		}
	}
}
