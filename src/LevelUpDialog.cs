using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level up ("DialogLevelUp"): the level the player has just reached and the items that level
/// unlocks, with one button that closes it.
/// </summary>
public class LevelUpDialog : DialogBase
{
	[SerializeField]
	private TextMeshHelper m_LevelText = null;
	[SerializeField]
	private TextMeshHelper m_ItemText = null;

	protected override void StartOpen()
	{
		int level = PlayerController.GetDummyLevel();
		m_LevelText.SetText(level.ToString());
		List<string> names = new List<string>();
		LevelController.InnerClass[] table = GameController.sInstance.m_LevelController.Param;
		if (level < table.Length)
		{
			LevelController.InnerClass row = table[level];
			foreach (ItemList item in new ItemList[] { row.LevelUnLockItem_0, row.LevelUnLockItem_1, row.LevelUnLockItem_2,
				row.LevelUnLockItem_3, row.LevelUnLockItem_4, row.LevelUnLockItem_5 })
			{
				if (item != ItemList.NONE)
				{
					names.Add(GameString.GetString(item.ToString(), true, true));
				}
			}
		}
		m_ItemText.SetText(string.Join("\n", names.ToArray()));
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		if (iButton.name == "OkButton")
		{
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonClose);
			UIController.CloseDialog(name, OpenShop);
		}
	}

	// The level at which customers come (ShopLineManager) opens the first island's shop.
	private static void OpenShop()
	{
		if (PlayerController.GetDummyLevel() >= 5 && ShopLevelController.GetShopLevel() == ShopLevelController.CLOSED_LEVEL
			&& PlayerController.sInstance.IsFirstMap() && ShopOrderManager.sInstance != null)
		{
			ShopOrderManager.sInstance.OpenShop();
		}
	}
}
