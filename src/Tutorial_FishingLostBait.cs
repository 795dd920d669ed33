using UnityEngine;

/// <summary>
/// エサ切れ: when the player has used up the baits, the bait factory is shown again to make more.
/// </summary>
public class Tutorial_FishingLostBait : TutorialBase2<Tutorial_FishingLostBait>
{
	// Baits held since the wait began: it ends once they are used up, not while the first is made.
	private bool hadBait = false;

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

	public void WAIT_LOST()
	{
		this.SaveProgress();
	}
	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.CAT, "LOSTBAIT1", 0f, true);
	}
	public void TAP_FACTORY()
	{
		Transform factory = FishingController.GetBaitFactory();
		if (factory == null)
		{
			this.QuitTutorial();
			return;
		}
		this.MoveCamera(factory.position + new Vector3(0f, 3.5f, 0f), TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowAndWaitPopupOpen(Tutorial.PopupType.FACILITY, factory, new Vector3(0f, 3.5f, 4f), ItemList.FISHBAITFACTORY.ToString());
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.CAT, "LOSTBAIT2", 0.5f, true);
	}

	protected override void Update()
	{
		base.Update();
		if (this.Progress == (int)StateList.WAIT_LOST)
		{
			int count = TutorialUtility.GetBaitCount();
			this.hadBait |= count > 0;
			if (this.hadBait && count <= 0)
			{
				this.NextTutorial();
			}
		}
	}

	private enum StateList : int
	{
		WAIT_LOST,
		MSG0,
		TAP_FACTORY,
		MSG1,
	}
}
