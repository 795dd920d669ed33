using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tailor asks whether to buy the outfits tried on in the accessory shop, for their coin price
/// together. Yes pays and gives each outfit, then hands each to onBought and, all bought, calls
/// onEmpty; no calls onCancel. Too few coins open the caution instead.
/// </summary>
public class AccessorySpeechDialog : DialogBase
{
	[SerializeField] private TextMeshHelper m_PriceText;

	private List<WearAccessoryInfo> m_Targets = new List<WearAccessoryInfo>();
	private Action<WearAccessoryInfo> m_OnBought;
	private Action m_OnEmpty;
	private Action m_OnCancel;

	/// <summary>Takes the outfits to buy, then onBought, onEmpty and onCancel.</summary>
	public override void SetParameter(params object[] args)
	{
		m_Targets = new List<WearAccessoryInfo>((IEnumerable<WearAccessoryInfo>)args[0]);
		m_OnBought = args[1] as Action<WearAccessoryInfo>;
		m_OnEmpty = args[2] as Action;
		m_OnCancel = args[3] as Action;
	}

	protected override void StartOpen()
	{
		if (m_PriceText != null)
		{
			m_PriceText.SetText(Util.Number2StringComma(GetPrice()));
		}
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	private int GetPrice()
	{
		int price = 0;
		foreach (WearAccessoryInfo info in m_Targets)
		{
			price += GameController.sInstance.m_ItemList.GetPrice(info.ToItemList()).count;
		}
		return price;
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		if (iButton.name == "PositiveButton")
		{
			int price = GetPrice();
			if (!PlayerController.AddMoney(-price, true))
			{
				Dictionary<string, int> param = new Dictionary<string, int>();
				param.Add("LostMoney", price - PlayerController.GetMoney());
				UIController.CloseDialog(name, () => UIController.OpenCautionDialog(CautionDialog.CautionType.SHORTAGE_MONEY, param));
				return;
			}
			foreach (WearAccessoryInfo info in m_Targets)
			{
				PlayerController.AddItemCount(info.ToItemList(), 1);
				if (m_OnBought != null)
				{
					m_OnBought(info);
				}
			}
			if (m_OnEmpty != null)
			{
				m_OnEmpty();
			}
			UIController.CloseDialog(name);
		}
		else if (iButton.name == "NegativeButton")
		{
			if (m_OnCancel != null)
			{
				m_OnCancel();
			}
			UIController.CloseDialog(name);
		}
	}
}
