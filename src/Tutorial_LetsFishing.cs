using UnityEngine;

/// <summary>
/// 釣りを始めよう: the broken fishing place is tapped and mended (opened), then how to fish and how
/// to fight a fish is shown.
/// </summary>
public class Tutorial_LetsFishing : TutorialBase2<Tutorial_LetsFishing>
{
	/// <summary>
	/// The broken fishing place was tapped.
	/// </summary>
	public static void OnTapBrokenFishPoint()
	{
		if (Instance != null && Instance.Progress == (int)StateList.TAP_BROKEN_POINT)
		{
			Instance.NextTutorial();
		}
	}

	public void START()
	{
		// 既に釣り場が直っていたら説明だけ
		if (FishingController.sInstance.HasExtended())
		{
			this.MoveTutorial((int)StateList.MSG1);
			return;
		}
		this.NextTutorial();
	}
	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "FISHING1", 0f, true);
	}
	public void TAP_BROKEN_POINT()
	{
		this.SaveProgress();
		BrokenFishingObject point = TutorialUtility.GetBrokenFishingObject();
		if (point == null)
		{
			this.NextTutorial();
			return;
		}
		this.MoveCamera(point.transform.position, TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowOnField(point.transform, Vector3.up * 2f);
	}
	public void WAIT_EXTEND()
	{
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "FISHING2", 0.5f, true);
	}
	public void ANIME0()
	{
		this.OpenDialog("FISHINGTUTORIALTITLE1", "FISHINGTUTORIALCOMMENT1", this.line.Controller.m_animeHowToFishingPrefab,
						"Tutorial_HowToFishing");
	}
	public void ANIME1()
	{
		this.OpenDialog("FISHINGBATTLETUTORIALTITLE1", "FISHINGBATTLETUTORIALCOMMENT1", this.line.Controller.m_animeFightFishPrefab,
						"Tutorial_FightFish");
	}

	protected override void Update()
	{
		base.Update();
		// Mending takes its time after the tap; the tutorial goes on once the place is open.
		if ((this.Progress == (int)StateList.TAP_BROKEN_POINT || this.Progress == (int)StateList.WAIT_EXTEND)
		&&	FishingController.sInstance.HasExtended())
		{
			this.MoveTutorial((int)StateList.MSG1);
		}
	}

	private enum StateList : int
	{
		START,
		MSG0,
		TAP_BROKEN_POINT,
		WAIT_EXTEND,
		MSG1,
		ANIME0,
		ANIME1,
	}
}
