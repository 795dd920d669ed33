using UnityEngine;

/// <summary>
/// A customer's photo in the customer book: its picture (a shadow until it is a friend), its
/// name, a star per title reached and a mark while its page has news.
/// </summary>
public class CustomerBookDialogPhotoObject : MonoBehaviour
{
	private static readonly Color LOCK_COLOR = new Color(0.2f, 0.2f, 0.2f, 1f);

	[SerializeField] private exSprite m_Photo;
	[SerializeField] private TextMeshHelper m_Name;
	[SerializeField] private GameObject m_EventMark;
	/// <summary>One star per title.</summary>
	[SerializeField] private GameObject[] m_Stars = new GameObject[CustomerCatBookSetting.TITLE_COUNT];

	private Customer.CUSTOMER_ID m_CustomerId = Customer.CUSTOMER_ID.NONE;

	public Customer.CUSTOMER_ID CustomerId
	{
		get { return m_CustomerId; }
	}

	public void SetUp(CustomerCatBookSetting.InnerClass param)
	{
		m_CustomerId = param.CustomerId;
		name = param.CustomerId.ToString();
		CustomerBookManager book = CustomerBookManager.sInstance;
		bool friend = book != null && book.IsFriend(m_CustomerId);
		if (m_Photo != null)
		{
			if (!string.IsNullOrEmpty(param.PhotoName))
			{
				m_Photo.textureName = param.PhotoName;
			}
			m_Photo.color = friend ? Color.white : LOCK_COLOR;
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
		int reached = 0;
		if (friend)
		{
			CustomerCatBookSetting.RANK rank = book.GetRank(m_CustomerId);
			reached = (int)rank;
		}
		for (int i = 0; i < m_Stars.Length; i++)
		{
			if (m_Stars[i] != null)
			{
				m_Stars[i].SetActive(i < reached);
			}
		}
		if (m_EventMark != null)
		{
			m_EventMark.SetActive(book != null && book.HasEvent(m_CustomerId));
		}
	}
}
