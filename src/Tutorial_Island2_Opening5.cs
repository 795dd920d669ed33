/// <summary>
/// After the customer book, the build shelf of the shop opens on the second island: a speech, then
/// the player is pointed at the building shop and its donut shop.
/// </summary>
public class Tutorial_Island2_Opening5 : TutorialBase2<Tutorial_Island2_Opening5>
{
	public enum StateList
	{
		WAIT_5_SEC,
		SPEECH65,
		WAIT_TAP_SHOP_BUTTON,
		WAIT_TAP_SHOP_ITEM
	}

	public static Tutorial_Island2_Opening5 sInstance = null;

	public bool IsUnlockedBuildShelf()
	{
		// From the speech on, the food shops stay in the shop.
		return 1 <= this.Progress;
	}

	public void WAIT_5_SEC()
	{
		this.SaveProgress();
		base.NextTutorial(5f);
	}

	public void SPEECH65()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.RED_EPRON_CAT, 65, 0f, true);
	}

	public void WAIT_TAP_SHOP_BUTTON()
	{
		this.SaveProgress();
		base.SetArrowOnShopButtonAndWait(ShopType.BUILDING);
	}

	public void WAIT_TAP_SHOP_ITEM()
	{
		base.SetArrowOnShopItemAndWait(ItemList.DONUTSHOP.ToString(), false, false, true);
	}

	protected override void Update()
	{
		base.Update();
		if (Tutorial_Island2_Opening5.sInstance == null)
		{
			Tutorial_Island2_Opening5.sInstance = this;
		}
	}
}
