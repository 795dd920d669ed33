using UnityEngine;

/// <summary>
/// 釣り竿の装備: a player without a rod buys one in the shop; then the rod box is opened, a rod
/// chosen and equipped.
/// </summary>
public class Tutorial_FishingEquipRod : TutorialBase2<Tutorial_FishingEquipRod>
{
	private ItemList rodToBuy = ItemList.NONE;

	/// <summary>
	/// A rod of the rod dialog was tapped.
	/// </summary>
	public static void OnTapRod()
	{
		if (Instance != null
		&&	(Instance.Progress == (int)StateList.TAP_ROD_BOX || Instance.Progress == (int)StateList.TAP_ROD))
		{
			Instance.MoveTutorial((int)StateList.TAP_EQUIP);
		}
	}

	/// <summary>
	/// The equip button of the rod dialog was tapped.
	/// </summary>
	public static void OnTapEquipRod()
	{
		if (Instance != null
		&&	Instance.Progress >= (int)StateList.TAP_ROD_BOX && Instance.Progress <= (int)StateList.TAP_EQUIP)
		{
			Instance.MoveTutorial((int)StateList.MSG1);
		}
	}

	public void MSG0()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "EQUIPROD1", 0f, true);
	}
	public void ANIME0()
	{
		this.OpenDialog("EQUIPRODTUTORIALTITLE1", "EQUIPRODTUTORIALCOMMENT1", this.line.Controller.m_animeEquipRodPrefab,
						"Tutorial_EquipRod");
	}
	public void SHOP0()
	{
		this.rodToBuy = TutorialUtility.GetRodToBuy(ItemList.NONE);
		if (FishingController.GetEquipRod() != ItemList.NONE || this.rodToBuy == ItemList.NONE)
		{
			this.MoveTutorial((int)StateList.TAP_ROD_BOX);
			return;
		}
		this.SetArrowOnShopButtonAndWait(ShopType.FISHINGROD);
	}
	public void SHOP1()
	{
		// The rod's own buy speech takes the purchase, which the update sees.
		this.SetArrowOnShopItemAndWait(this.rodToBuy.ToString(), true, false, true);
	}
	public void TAP_ROD_BOX()
	{
		this.SaveProgress();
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
		Transform rods = TutorialUtility.IsFishingRodDialogOpen()
			? TutorialUtility.FindDeep(FishingRodDialog._sInstance.transform, "FrontPage") : null;
		if (rods != null && rods.childCount > 0)
		{
			this.line.ActiveUIArrow(new Vector3(0f, 100f, -5f), rods.GetChild(0));
		}
	}
	public void TAP_EQUIP()
	{
		Transform button = TutorialUtility.IsFishingRodDialogOpen()
			? TutorialUtility.FindDeep(FishingRodDialog._sInstance.transform, "EquipButton") : null;
		if (button != null)
		{
			this.line.ActiveUIArrow(new Vector3(0f, 100f, -5f), button);
		}
	}
	public void MSG1()
	{
		this.SaveProgress();
		this.Speech(Tutorial.SpeechCatType.AKINDO, "EQUIPROD2", 0.5f, true);
	}

	protected override void Update()
	{
		base.Update();
		switch (this.Progress)
		{
		case (int)StateList.SHOP0:
		case (int)StateList.SHOP1:
			// The first rod bought is equipped.
			if (FishingController.GetEquipRod() != ItemList.NONE)
			{
				this.MoveTutorial((int)StateList.TAP_ROD_BOX);
			}
			break;
		case (int)StateList.TAP_ROD_BOX:
			if (TutorialUtility.IsFishingRodDialogOpen())
			{
				this.NextTutorial();
			}
			break;
		case (int)StateList.TAP_ROD:
		case (int)StateList.TAP_EQUIP:
			// A closed rod dialog sends the player back to the rod box.
			if (!TutorialUtility.IsFishingRodDialogOpen())
			{
				this.MoveTutorial((int)StateList.TAP_ROD_BOX);
			}
			break;
		}
	}

	private enum StateList : int
	{
		MSG0,
		ANIME0,
		SHOP0,
		SHOP1,
		TAP_ROD_BOX,
		TAP_ROD,
		TAP_EQUIP,
		MSG1,
	}
}
