using UnityEngine;

/// <summary>
/// A customer's page in the book: its name and picture, the title it has, how far it is to the
/// next, what it says ("Comment"), and the reward of a title reached but not yet taken.
/// </summary>
public class CustomerBookDetailDialog : DialogBase
{
	public const string DIALOG_NAME = "DialogCustomerBookDetail";

	[SerializeField] private exSprite m_Photo;
	[SerializeField] private TextMeshHelper m_Name;
	[SerializeField] private TextMeshHelper m_Title;
	/// <summary>Orders still to clear for the next title.</summary>
	[SerializeField] private TextMeshHelper m_Remaining;
	/// <summary>The bar towards the next title, scaled along x.</summary>
	[SerializeField] private exSprite m_Gauge;
	/// <summary>Shown for each title reached.</summary>
	[SerializeField] private GameObject[] m_TitleMarks = new GameObject[CustomerCatBookSetting.TITLE_COUNT];
	/// <summary>Takes the reward of a title reached.</summary>
	[SerializeField] private GameObject m_AcceptButton;

	private Customer.CUSTOMER_ID m_CustomerId = Customer.CUSTOMER_ID.NONE;

	public Customer.CUSTOMER_ID CustomerId
	{
		get { return m_CustomerId; }
	}

	/// <summary>Takes the customer (Customer.CUSTOMER_ID) whose page opens.</summary>
	public override void SetParameter(params object[] args)
	{
		if (args != null && args.Length > 0 && args[0] is Customer.CUSTOMER_ID)
		{
			m_CustomerId = (Customer.CUSTOMER_ID)args[0];
		}
	}

	protected override void StartOpen()
	{
		CustomerBookManager book = CustomerBookManager.sInstance;
		if (book != null)
		{
			book.UpdateOpened(m_CustomerId);
		}
		if (CustomerBookGameObject.sInstance != null)
		{
			CustomerBookGameObject.sInstance.Check();
		}
		Refresh();
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	/// <summary>Shows the page as the book has it now.</summary>
	public void Refresh()
	{
		CustomerBookManager book = CustomerBookManager.sInstance;
		CustomerCatBookSetting.InnerClass param = (book != null && book.BookSettings != null) ? book.BookSettings.GetParam(m_CustomerId) : null;
		if (param == null)
		{
			return;
		}
		// A customer not met yet shows its shadow, no name and what it says before its first title.
		bool friend = book.IsFriend(m_CustomerId);
		CustomerCatBookSetting.RANK rank = book.GetRank(m_CustomerId);
		int reached = (int)rank;
		if (m_Photo != null && !string.IsNullOrEmpty(param.PhotoName))
		{
			m_Photo.textureName = param.PhotoName;
		}
		if (m_Photo != null)
		{
			m_Photo.color = friend ? Color.white : new Color(0.2f, 0.2f, 0.2f, 1f);
		}
		if (m_Name != null)
		{
			if (friend)
			{
				m_Name.SetTextByKeyString(param.NameKey);
			}
			else
			{
				m_Name.SetText("???");
			}
		}
		if (m_Title != null)
		{
			string key = (reached > 0 && reached - 1 < param.TitleKeys.Length) ? param.TitleKeys[reached - 1] : null;
			if (string.IsNullOrEmpty(key))
			{
				m_Title.SetText(string.Empty);
			}
			else
			{
				m_Title.SetTextByKeyString(key);
			}
		}
		Transform comment = transform.FindChild("Comment");
		TextMeshHelper commentText = (comment != null) ? comment.GetComponentInChildren<TextMeshHelper>(true) : null;
		if (commentText != null)
		{
			string key = (reached >= 0 && reached < param.CommentKeys.Length) ? param.CommentKeys[reached] : null;
			if (string.IsNullOrEmpty(key))
			{
				commentText.SetText(string.Empty);
			}
			else
			{
				commentText.SetTextByKeyString(key, true);
			}
		}
		if (m_Remaining != null)
		{
			m_Remaining.SetText((friend ? book.GetCountRemaining(m_CustomerId) : 0).ToString());
		}
		if (m_Gauge != null)
		{
			m_Gauge.scale = new Vector2(friend ? book.GetCountPercent(m_CustomerId) : 0f, 1f);
		}
		for (int i = 0; i < m_TitleMarks.Length; i++)
		{
			if (m_TitleMarks[i] != null)
			{
				m_TitleMarks[i].SetActive(i < reached);
			}
		}
		if (m_AcceptButton != null)
		{
			m_AcceptButton.SetActive(book.GetNotReceiveAchievement(m_CustomerId) != CustomerCatBookSetting.RANK.LOCK);
		}
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "AcceptButton":
			{
				CustomerBookManager book = CustomerBookManager.sInstance;
				CustomerCatBookSetting.RANK rank = (book != null) ? book.GetNotReceiveAchievement(m_CustomerId) : CustomerCatBookSetting.RANK.LOCK;
				if (rank != CustomerCatBookSetting.RANK.LOCK)
				{
					UIController.OpenDialog(CustomerBookAchieveAcceptDialog.DIALOG_NAME, m_CustomerId, rank);
				}
			}
			break;
		case "CloseButton":
			UIController.CloseDialog(DIALOG_NAME, () =>
			{
				var bookDialog = UIController.GetDialog<CustomerBookDialog>(CustomerBookDialog.DIALOG_NAME);
				if (bookDialog != null)
				{
					bookDialog.Refresh();
				}
			});
			break;
		}
	}
}
