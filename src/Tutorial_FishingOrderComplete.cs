/// <summary>
/// 釣りの注文: the first order asking for fish is finished. Until then no customer comes for fish
/// by itself on the first island (ShopLineManager).
/// </summary>
public class Tutorial_FishingOrderComplete : TutorialBase2<Tutorial_FishingOrderComplete>
{
	/// <summary>
	/// An order asking for fish was cleared, or its customer sent away.
	/// </summary>
	public static void OnFinishFishingOrder()
	{
		if (Instance != null && Instance.Progress == (int)StateList.WAIT_FINISH_ORDER)
		{
			Instance.NextTutorial(1f);
		}
	}

	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.CAT, "FISHINGORDER1", 0f, true);
	}
	public void WAIT_FINISH_ORDER()
	{
		this.SaveProgress();
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.CAT, "FISHINGORDER2", 0f, true);
	}

	private enum StateList : int
	{
		MSG0,
		WAIT_FINISH_ORDER,
		MSG1,
	}
}
