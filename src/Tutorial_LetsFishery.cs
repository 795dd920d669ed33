using UnityEngine;

/// <summary>
/// 漁業を始めよう: the first boat is bought in the shop (the harbour has none when it opens); then
/// the boat is tapped, a route chosen and the boat sent out.
/// </summary>
public class Tutorial_LetsFishery : TutorialBase2<Tutorial_LetsFishery>
{
	/// <summary>
	/// The boat's dialog opened for a boat that is not broken.
	/// </summary>
	public static void OnTapFisheryBoat()
	{
		if (Instance != null && Instance.Progress == (int)StateList.TAP_BOAT)
		{
			Instance.NextTutorial();
		}
	}

	/// <summary>
	/// A route was chosen in the boat's dialog.
	/// </summary>
	public static void OnTapFisheryRoute()
	{
		if (Instance != null
		&&	(Instance.Progress == (int)StateList.TAP_BOAT || Instance.Progress == (int)StateList.TAP_ROUTE))
		{
			Instance.MoveTutorial((int)StateList.TAP_START);
		}
	}

	/// <summary>
	/// The boat was sent out.
	/// </summary>
	public static void OnTapStartFishery()
	{
		if (Instance != null
		&&	Instance.Progress >= (int)StateList.TAP_BOAT && Instance.Progress <= (int)StateList.TAP_START)
		{
			Instance.MoveTutorial((int)StateList.MSG1);
		}
	}

	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "FISHERY1", 0f, true);
	}
	public void SHOP0()
	{
		if (FisheryController.sInstance.GetUsingBoatObject() != null)
		{
			this.MoveTutorial((int)StateList.TAP_BOAT);
			return;
		}
		this.SetArrowOnShopButtonAndWait(ShopType.FISHERYBOAT);
	}
	public void SHOP1()
	{
		// The boat's own buy speech takes the purchase, which the update sees.
		this.SetArrowOnShopItemAndWait(FisheryController.sInstance.GetNextBoatInShop().ToString(), true, false, true);
	}
	public void TAP_BOAT()
	{
		this.SaveProgress();
		var boat = FisheryController.sInstance.GetUsingBoatObject();
		if (boat == null)
		{
			this.QuitTutorial();
			return;
		}
		this.MoveCamera(boat.transform.position);
		this.ActiveArrowOnField(boat.transform, Vector3.up * 3f);
	}
	public void TAP_ROUTE()
	{
		Transform routes = TutorialUtility.FindDeep(FisheryBoatDialog.sInstance.transform, "FrontPage");
		if (routes != null && routes.childCount > 0)
		{
			this.line.ActiveUIArrow(new Vector3(0f, 100f, -5f), routes.GetChild(0));
		}
	}
	public void TAP_START()
	{
		Transform button = TutorialUtility.FindDeep(FisheryBoatDialog.sInstance.transform, "StartButton");
		if (button != null)
		{
			this.line.ActiveUIArrow(new Vector3(0f, 100f, -5f), button);
		}
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "FISHERY2", 0.5f, true);
	}

	protected override void Update()
	{
		base.Update();
		// The boat bought goes into use at the harbour.
		if ((this.Progress == (int)StateList.SHOP0 || this.Progress == (int)StateList.SHOP1)
		&&	FisheryController.sInstance.GetUsingBoatObject() != null)
		{
			this.MoveTutorial((int)StateList.TAP_BOAT);
		}
	}

	private enum StateList : int
	{
		MSG0,
		SHOP0,
		SHOP1,
		TAP_BOAT,
		TAP_ROUTE,
		TAP_START,
		MSG1,
	}
}
