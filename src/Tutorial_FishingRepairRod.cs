using UnityEngine;

/// <summary>
/// 釣り竿の修理: when a rod has broken, the rod box is opened, the broken rod chosen and its repair
/// started.
/// </summary>
public class Tutorial_FishingRepairRod : TutorialBase2<Tutorial_FishingRepairRod>
{
	/// <summary>
	/// A rod of the rod dialog was tapped: the broken one leads to the repair button, one already
	/// being repaired ends the guide.
	/// </summary>
	public static void OnTapRod(ItemList rod)
	{
		if (Instance == null
		||	Instance.Progress < (int)StateList.TAP_ROD_BOX || Instance.Progress > (int)StateList.TAP_REPAIR)
		{
			return;
		}
		string rodName = rod.ToString();
		if (FishingController.IsRodRepairing(rodName))
		{
			Instance.MoveTutorial((int)StateList.MSG1);
		}
		else if (FishingController.IsRodBroken(rodName))
		{
			if (Instance.Progress != (int)StateList.TAP_REPAIR)
			{
				Instance.MoveTutorial((int)StateList.TAP_REPAIR);
			}
		}
		else if (Instance.Progress == (int)StateList.TAP_REPAIR)
		{
			Instance.MoveTutorial((int)StateList.TAP_ROD);
		}
	}

	/// <summary>
	/// The repair button of the rod dialog was tapped.
	/// </summary>
	public static void OnTapRepairButton()
	{
		if (Instance != null && Instance.Progress == (int)StateList.TAP_REPAIR)
		{
			Instance.NextTutorial();
		}
	}

	public void WAIT_BROKEN()
	{
		this.SaveProgress();
	}
	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "REPAIRROD1", 0f, true);
	}
	public void TAP_ROD_BOX()
	{
		FishingRodBox box = TutorialUtility.GetFishingRodBox();
		if (box == null)
		{
			this.QuitTutorial();
			return;
		}
		this.MoveCamera(box.transform.position, TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowOnField(box.transform, Vector3.up * 2f);
	}
	public void TAP_ROD()
	{
	}
	public void TAP_REPAIR()
	{
		Transform button = TutorialUtility.IsFishingRodDialogOpen()
			? TutorialUtility.FindDeep(FishingRodDialog._sInstance.transform, "RepairButton") : null;
		if (button != null)
		{
			this.line.ActiveUIArrow(new Vector3(0f, 100f, -5f), button);
		}
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "REPAIRROD2", 0.5f, true);
	}

	protected override void Update()
	{
		base.Update();
		switch (this.Progress)
		{
		case (int)StateList.WAIT_BROKEN:
			if (TutorialUtility.GetBrokenRod() != ItemList.NONE)
			{
				this.NextTutorial();
			}
			break;
		case (int)StateList.TAP_ROD_BOX:
			if (TutorialUtility.IsFishingRodDialogOpen())
			{
				this.NextTutorial();
			}
			break;
		case (int)StateList.TAP_ROD:
		case (int)StateList.TAP_REPAIR:
			if (!TutorialUtility.IsFishingRodDialogOpen())
			{
				this.MoveTutorial((int)StateList.TAP_ROD_BOX);
			}
			break;
		}
	}

	private enum StateList : int
	{
		WAIT_BROKEN,
		MSG0,
		TAP_ROD_BOX,
		TAP_ROD,
		TAP_REPAIR,
		MSG1,
	}
}
