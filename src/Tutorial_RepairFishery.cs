using UnityEngine;

/// <summary>
/// 漁船の修理: when the fishing boat has broken, it is tapped and its repair started.
/// </summary>
public class Tutorial_RepairFishery : TutorialBase2<Tutorial_RepairFishery>
{
	/// <summary>
	/// The boat's dialog opened for the broken boat, or its repair was started.
	/// </summary>
	public static void OnTapBrokenBoat()
	{
		if (Instance == null)
		{
			return;
		}
		if (Instance.Progress == (int)StateList.TAP_BOAT)
		{
			Instance.NextTutorial();
		}
		else if (Instance.Progress == (int)StateList.TAP_REPAIR && FisheryManager.IsUsingBoatRepairing())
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
		this.Speech(Tutorial.SpeechCatType.AKINDO, "REPAIRFISHERY1", 0f, true);
	}
	public void TAP_BOAT()
	{
		var boat = FisheryController.sInstance.GetUsingBoatObject();
		if (boat == null)
		{
			this.QuitTutorial();
			return;
		}
		this.MoveCamera(boat.transform.position);
		this.ActiveArrowOnField(boat.transform, Vector3.up * 3f);
	}
	public void TAP_REPAIR()
	{
		Transform button = TutorialUtility.FindDeep(FisheryBoatDialog.sInstance.transform, "RepairButton");
		if (button != null)
		{
			this.line.ActiveUIArrow(new Vector3(0f, 100f, -5f), button);
		}
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "REPAIRFISHERY2", 0.5f, true);
	}

	protected override void Update()
	{
		base.Update();
		if (this.Progress == (int)StateList.WAIT_BROKEN && FisheryManager.IsBrokenUsingBoat())
		{
			this.NextTutorial();
		}
	}

	private enum StateList : int
	{
		WAIT_BROKEN,
		MSG0,
		TAP_BOAT,
		TAP_REPAIR,
		MSG1,
	}
}
