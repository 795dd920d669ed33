/*
 * Walks the player through buying a bakery from the building shop. START0 drops the tutorial if a
 * bakery already exists; otherwise it steps through a speech, the shop button, the BAKERY item and
 * the purchase wait.
 */
using UnityEngine;

/// <summary>
/// パン屋建設
/// </summary>
public class Tutorial_Bakery : TutorialBase2<Tutorial_Bakery>
{
	public void START0()
	{
		// 既にパン屋を建ててたらチュートリアル中止
		if (TutorialUtility.GetBakery() != null)
		{
			this.QuitTutorial();
			return;
		}
		this.NextTutorial(0);
	}


	public void MSG0()
	{
		this.Speech(Tutorial.SpeechCatType.AKINDO, 8, 0, true);
	}
	public void SHOP0()
	{
		this.SetArrowOnShopButtonAndWait(ShopType.BUILDING);
	}
	public void SHOP1()
	{
		this.SetArrowOnShopItemAndWait("BAKERY", true);
	}
	public void WAIT_PURCHASE()
	{
		this.WaitPurchaseObjectIfEndForceDisposition("BAKERY");
	}

	public override bool IsAbort()
	{
		// The bakery check is skipped here, so a bakery bought during this step does not abort the
		// tutorial before the step ends.
		if (this.Progress == (int)StateList.WAIT_PURCHASE)
		{
			return false;
		}
		return TutorialUtility.GetBakery() != null;
	}

	public enum StateList : int
	{
		START0,
		MSG0,
		SHOP0,
		SHOP1,
		WAIT_PURCHASE,
	}
}
