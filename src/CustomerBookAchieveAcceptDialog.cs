/*
 * Shows a customer title's name, reward icon and count from the book settings. On OK or Accept it
 * gives the reward, records it as taken, and refreshes the customer's detail dialog once this one
 * has closed. SetParameter must supply the customer and the title before the dialog opens. The
 * rank's numeric value indexes both TitleKeys and the achievement list.
 */
using UnityEngine;

/// <summary>
/// Hands over the reward of a title a customer has reached: it shows the reward, and OK gives it
/// and marks the title's reward as taken.
/// </summary>
public class CustomerBookAchieveAcceptDialog : DialogBase
{
	public const string DIALOG_NAME = "DialogCustomerBookAchieveAccept";

	[SerializeField] private TextMeshHelper m_Title;
	[SerializeField] private ItemIconSprite m_RewardIcon;
	[SerializeField] private TextMeshHelper m_RewardCount;

	/// <summary>
	/// LOCK stays the rank when no title is passed, which makes Accept give nothing.
	/// </summary>
	private Customer.CUSTOMER_ID m_CustomerId = Customer.CUSTOMER_ID.NONE;
	private CustomerCatBookSetting.RANK m_Rank = CustomerCatBookSetting.RANK.LOCK;

	/// <summary>Takes the customer (Customer.CUSTOMER_ID) and the title (CustomerCatBookSetting.RANK).</summary>
	public override void SetParameter(params object[] args)
	{
		// Fewer than two arguments leave both fields unchanged; an argument of the wrong type
		// leaves only its own field unchanged.
		if (args == null || args.Length < 2)
		{
			return;
		}
		if (args[0] is Customer.CUSTOMER_ID)
		{
			m_CustomerId = (Customer.CUSTOMER_ID)args[0];
		}
		if (args[1] is CustomerCatBookSetting.RANK)
		{
			m_Rank = (CustomerCatBookSetting.RANK)args[1];
		}
	}

	private CustomerCatBookSetting.InnerClass GetParam()
	{
		CustomerBookManager book = CustomerBookManager.sInstance;
		return (book != null && book.BookSettings != null) ? book.BookSettings.GetParam(m_CustomerId) : null;
	}

	protected override void StartOpen()
	{
		CustomerCatBookSetting.InnerClass param = GetParam();
		if (param == null)
		{
			return;
		}
		int slot = (int)m_Rank;
		// The bounds check keeps a rank beyond the configured titles from reading past TitleKeys;
		// such a title keeps whatever text it had.
		if (m_Title != null && slot >= 0 && slot < param.TitleKeys.Length && !string.IsNullOrEmpty(param.TitleKeys[slot]))
		{
			m_Title.SetTextByKeyString(param.TitleKeys[slot]);
		}
		ItemList reward = param.GetRewardItem(m_Rank);
		if (m_RewardIcon != null)
		{
			// The icon is hidden when the title has no reward item, though the count is still
			// shown.
			m_RewardIcon.gameObject.SetActive(reward != ItemList.NONE);
			if (reward != ItemList.NONE)
			{
				m_RewardIcon.SetSprite(reward);
			}
		}
		if (m_RewardCount != null)
		{
			m_RewardCount.SetText("x" + param.GetRewardCount(m_Rank));
		}
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "OkButton":
		case "AcceptButton":
			Accept();
			// Accept runs before the close starts; the detail page refresh waits for the close
			// callback.
			UIController.CloseDialog(DIALOG_NAME, () =>
			{
				var detail = UIController.GetDialog<CustomerBookDetailDialog>(CustomerBookDetailDialog.DIALOG_NAME);
				if (detail != null)
				{
					detail.Refresh();
				}
			});
			break;
		case "CloseButton":
			UIController.CloseDialog(DIALOG_NAME);
			break;
		}
	}

	/// <summary>Gives the reward once: a title whose reward was taken gives nothing more.</summary>
	private void Accept()
	{
		CustomerBookManager book = CustomerBookManager.sInstance;
		CustomerCatBookSetting.InnerClass param = GetParam();
		if (book == null || param == null || m_Rank == CustomerCatBookSetting.RANK.LOCK)
		{
			return;
		}
		CustomerBookModel.Info record;
		// Pays out only while the record says cleared but not received, so a second press gives
		// nothing. A customer with no record gets nothing either.
		if (!book.CreateSaveData().achievement.TryGetValue(((int)m_CustomerId).ToString(), out record)
			|| record.IsAchieveClearedList[(int)m_Rank] != (int)CustomerBookManager.AchieveState.CLEARED_NOT_RECEIVE)
		{
			return;
		}
		ItemList reward = param.GetRewardItem(m_Rank);
		int count = param.GetRewardCount(m_Rank);
		if (reward != ItemList.NONE && count > 0)
		{
			ItemUtility.AddItem(reward, count);
		}
		// Marked as received even when the item is NONE or the count is zero, so such a title
		// still counts as taken.
		book.UpdateAcceptAchieveRecord(m_CustomerId, m_Rank);
		if (CustomerBookGameObject.sInstance != null)
		{
			CustomerBookGameObject.sInstance.Check();
		}
	}
}
