using UnityEngine;

/// <summary>
/// 探検を始めよう: the broken cave is tapped and opened, a scoop is made at the scoop factory and
/// the first dig is done with it. The first dig of the tutorial finds a set yield (ExplorerManager).
/// </summary>
public class Tutorial_LetsExplorer : TutorialBase2<Tutorial_LetsExplorer>
{
	private static bool finishExploring = false;

	/// <summary>
	/// The broken cave was tapped.
	/// </summary>
	public static void OnTapBrokenExplorerCave()
	{
		if (Instance != null && Instance.Progress == (int)StateList.TAP_CAVE)
		{
			Instance.NextTutorial();
		}
	}

	/// <summary>
	/// The tutorial waits for the scoop factory's panel, and it is the one open.
	/// </summary>
	public static bool IsOnCloseJewelryStudioUI()
	{
		if (Instance == null || Instance.Progress != (int)StateList.TAP_SCOOP_FACTORY)
		{
			return false;
		}
		Transform factory = ExplorerController.GetScoopFactory();
		ProcessingFacilityManager open = TutorialUtility.GetOpenFacility();
		return factory != null && open != null && open.transform == factory;
	}

	/// <summary>
	/// The scoop factory's panel opened.
	/// </summary>
	public static void OnTapCreateScoop()
	{
		if (Instance != null && Instance.Progress == (int)StateList.TAP_SCOOP_FACTORY)
		{
			Instance.NextTutorial();
		}
	}

	/// <summary>
	/// A dig was started with a scoop.
	/// </summary>
	public static void OnTapUseScoop()
	{
		if (Instance != null && Instance.Progress <= (int)StateList.TAP_EXPLORER && Instance.Progress >= (int)StateList.MSG1)
		{
			Instance.MoveTutorial((int)StateList.WAIT_EXPLORING);
		}
	}

	/// <summary>
	/// A dig has ended.
	/// </summary>
	public static void OnFinishExploring()
	{
		finishExploring = true;
		if (Instance != null && Instance.Progress == (int)StateList.WAIT_EXPLORING)
		{
			Instance.NextTutorial();
		}
	}

	/// <summary>
	/// The tutorial's dig has ended (in this run, or as saved).
	/// </summary>
	public static bool IsFinishExploring()
	{
		return finishExploring || (Instance != null && Instance.Progress > (int)StateList.WAIT_EXPLORING);
	}

	public void START()
	{
		// 既に洞窟が開いていたらスコップ作りから
		if (ExplorerController.sInstance.HasExtended())
		{
			this.MoveTutorial((int)StateList.MSG1);
			return;
		}
		this.NextTutorial();
	}
	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "EXPLORER1", 0f, true);
	}
	public void TAP_CAVE()
	{
		this.SaveProgress();
		BrokenExplorerCave cave = TutorialUtility.GetBrokenExplorerCave();
		if (cave == null)
		{
			this.NextTutorial();
			return;
		}
		this.MoveCamera(cave.transform.position, TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowOnField(cave.transform, Vector3.up * 2f);
	}
	public void WAIT_EXTEND()
	{
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "EXPLORER2", 0.5f, true);
	}
	public void TAP_SCOOP_FACTORY()
	{
		this.SaveProgress();
		// A scoop at hand goes straight to digging.
		if (PlayerController.GetItemCount(ItemList.EXPLORERSCOOP) > 0)
		{
			this.MoveTutorial((int)StateList.TAP_EXPLORER);
			return;
		}
		Transform factory = ExplorerController.GetScoopFactory();
		if (factory == null)
		{
			this.QuitTutorial();
			return;
		}
		this.MoveCamera(factory.position + new Vector3(0f, 3.5f, 0f), TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowOnField(factory, new Vector3(0f, 3.5f, 4f));
	}
	public void MAKE_SCOOP()
	{
		this.ActiveArrowOnPopupItemAndWait(Tutorial.PopupType.FACILITY, "Button_0");
	}
	public void WAIT_SCOOP()
	{
		this.SaveProgress();
		// The made scoop is taken from the factory.
		Transform factory = ExplorerController.GetScoopFactory();
		if (factory != null)
		{
			this.ActiveArrowOnField(factory, new Vector3(0f, 3.5f, 4f));
		}
	}
	public void TAP_EXPLORER()
	{
		this.SaveProgress();
		ExplorerManager explorer = TutorialUtility.GetExplorer();
		if (explorer == null)
		{
			this.QuitTutorial();
			return;
		}
		this.MoveCamera(explorer.transform.position, TutorialBase.NEAR_CAMERA_SIZE);
		this.ActiveArrowOnField(explorer.transform, Vector3.up * 2f);
	}
	public void WAIT_EXPLORING()
	{
		this.SaveProgress();
	}
	public void MSG2()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "EXPLORER3", 0.5f, true);
	}

	protected override void Update()
	{
		base.Update();
		switch (this.Progress)
		{
		case (int)StateList.TAP_CAVE:
		case (int)StateList.WAIT_EXTEND:
			if (ExplorerController.sInstance.HasExtended())
			{
				this.MoveTutorial((int)StateList.MSG1);
			}
			break;
		case (int)StateList.WAIT_SCOOP:
			if (PlayerController.GetItemCount(ItemList.EXPLORERSCOOP) > 0)
			{
				this.NextTutorial();
			}
			break;
		}
	}

	private enum StateList : int
	{
		START,
		MSG0,
		TAP_CAVE,
		WAIT_EXTEND,
		MSG1,
		TAP_SCOOP_FACTORY,
		MAKE_SCOOP,
		WAIT_SCOOP,
		TAP_EXPLORER,
		WAIT_EXPLORING,
		MSG2,
	}
}
