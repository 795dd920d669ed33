using UnityEngine;

/// <summary>
/// 釣りエサ作り: the bait factory is opened and a bait is made in it.
/// </summary>
public class Tutorial_FishingCreateBait : TutorialBase2<Tutorial_FishingCreateBait>
{
	private Transform baitFactory;

	/// <summary>
	/// The bait factory's panel opened.
	/// </summary>
	public static void OnTapBaitFactory()
	{
		if (Instance != null && Instance.Progress == (int)StateList.TAP_FACTORY)
		{
			Instance.NextTutorial();
		}
	}

	public void START()
	{
		this.baitFactory = FishingController.GetBaitFactory();
		// エサ工場がない、または既にエサを持っている
		if (this.baitFactory == null || TutorialUtility.GetBaitCount() > 0)
		{
			this.QuitTutorial();
			return;
		}
		this.NextTutorial();
	}
	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.CAT, "BAIT1", 0f, true);
	}
	public void TAP_FACTORY()
	{
		this.baitFactory = FishingController.GetBaitFactory();
		if (this.baitFactory == null)
		{
			this.QuitTutorial();
			return;
		}
		this.MoveCamera(this.baitFactory.position + new Vector3(0f, 3.5f, 0f), TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowAndWaitPopupOpen(Tutorial.PopupType.FACILITY, this.baitFactory, new Vector3(0f, 3.5f, 4f), ItemList.FISHBAITFACTORY.ToString());
	}
	public void MAKE_BAIT()
	{
		// A closed panel sends the tutorial back to tapping the factory.
		this.ActiveArrowOnPopupItemAndWait(Tutorial.PopupType.FACILITY, "Button_0");
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.CAT, "BAIT2", 0.5f, true);
	}

	private enum StateList : int
	{
		START,
		MSG0,
		TAP_FACTORY,
		MAKE_BAIT,
		MSG1,
	}
}
