/*
 * Guides building an apiary and buying a bee from the animal shop. The SKIP steps probe the game
 * state: an existing apiary jumps to SKIP2, and SKIP2 jumps to SKIP4, which quits, when at least
 * one bee exists. While Progress is between SHOP_A1 and SHOP_A2, Update also jumps to SKIP2 as
 * soon as an apiary appears. IsAbort ends the tutorial once any honey is held.
 */
using UnityEngine;

/// <summary>
/// 養蜂
/// </summary>
public class Tutorial_Beekeeping : TutorialBase2<Tutorial_Beekeeping>
{
	private Transform				apiary;
	private Transform[]				bee;


	public void SKIP0()
	{
		this.apiary		= TutorialUtility.GetApiary();
		// もし既に養蜂場が建ってたら
		if (this.apiary != null)
		{
			this.MoveTutorial((int)StateList.SKIP2);
		}
		else
		{
			this.NextTutorial();
		}
	}
	public void MSG0()
	{
		this.Speech(Tutorial.SpeechCatType.AKINDO, 4, 0, true);
	}
	public void SKIP1()
	{
		// 養蜂場の取得
		this.apiary		= TutorialUtility.GetApiary();
		// もし既に養蜂場が建ってたら
		if (this.apiary != null)
		{
			// SKIP1 repeats the SKIP0 check after the speech, so an apiary built during the speech
			// is skipped too.
			this.MoveTutorial((int)StateList.SKIP2);
		}
		else
		{
			this.NextTutorial();
		}
	}
	public void SHOP_A1()
	{
		this.SetArrowOnShopButtonAndWait(ShopType.ANIMAL);
	}
	public void SHOP_A2()
	{
		this.SetArrowOnShopItemAndWait("APIARY", true);
	}
	public void SHOP_A3()
	{
		this.WaitPurchaseObjectIfEndForceDisposition("APIARY");
	}
	public void WAIT_SHOP_A3()
	{
		this.NextTutorial(3);
	}
	public void SKIP2()
	{
		this.apiary		= TutorialUtility.GetApiary();
		// もしミツバチが既にいたら
		if (this._GetBeeCount() >= 1)
		{
			this.MoveTutorial((int)StateList.SKIP4);
		}
		else
		{
			this.NextTutorial();
		}
	}
	public void MSG1()
	{
		this.Speech(Tutorial.SpeechCatType.AKINDO, 5, 0, true);
	}
	public void SKIP3()
	{
		// Re-runs the bee check after the MSG1 speech.
		this.SKIP2();
	}
	public void SHOP_B1()
	{
		this.SetArrowOnShopButtonAndWait(ShopType.ANIMAL);
	}
	public void SHOP_B2()
	{
		this.SetArrowOnShopItemAndWait("BEE", true);
	}
	public void SKIP4()
	{
		this.QuitTutorial();
	}
	public void MSG2()
	{
		this.bee		= TutorialUtility.GetBee();
		this.Speech(Tutorial.SpeechCatType.AKINDO, 6, 0, true);
	}
	public void SKIP5()
	{
		this.SKIP4();
	}
	public void SHOP_C1()
	{
		this.SetArrowOnShopButtonAndWait(ShopType.ANIMAL);
	}
	public void SHOP_C2()
	{
		this.SetArrowOnShopItemAndWait("BEE", true);
	}


	/// <summary>
	/// ミツバチ数の取得
	/// </summary>
	private int _GetBeeCount()
	{
		// The apiary is only fetched when missing, but bee is refreshed on every call. A null
		// array counts as zero bees.
		if (this.apiary == null)
		{
			this.apiary		= TutorialUtility.GetApiary();
		}
		this.bee			= TutorialUtility.GetBee();
		return (this.bee != null) ? this.bee.Length : 0;
	}

	protected override void Update()
	{
		base.Update();
		// This range test relies on SHOP_A1 and SHOP_A2 staying adjacent in StateList. Reordering
		// the enum changes which steps it covers.
		if ((int)StateList.SHOP_A1 <= this.Progress
		&&	this.Progress <= (int)StateList.SHOP_A2)
		{
			// 養蜂場
			Transform	  t		= TutorialUtility.GetApiary();
			if (t != null)
			{
				this.MoveTutorial((int)StateList.SKIP2);
			}
		}
	}

	public override bool IsAbort()
	{
		return (PlayerController.GetItemCount(ItemList.HONEY) > 0);
	}

	public enum StateList : int
	{
		SKIP0,
		MSG0,
		SKIP1,
		SHOP_A1,
		SHOP_A2,
		SHOP_A3,
		WAIT_SHOP_A3,
		SKIP2,
		MSG1,
		SKIP3,
		SHOP_B1,
		SHOP_B2,
		SKIP4,
	}
}
