using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks whether to repair a broken building (the explorer cave, the fishing spot): OK pays the building's price in
/// coins (its BuyMoney) and starts the repair; with too few coins the shortage is shown.
/// </summary>
public class ExtendBuildingDialog : DialogBase
{
	[SerializeField]
	private ItemList m_Building = ItemList.NONE;

	private ExtendBuildingObject m_Extend = null;

	public override void SetParameter(params object[] args)
	{
		m_Extend = args[0] as ExtendBuildingObject;
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		if (iButton.name == "OkButton" && m_Extend != null)
		{
			int cost = GameController.GetItemParam(m_Building).BuyMoney;
			if (!PlayerController.AddMoney(-cost, true))
			{
				Dictionary<string, int> param = new Dictionary<string, int>();
				param.Add("LostMoney", cost - PlayerController.GetMoney());
				UIController.CloseDialog(name, () => UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, param));
				return;
			}
			m_Extend.StartExtend();
		}
		UIController.CloseDialog(name);
	}
}
