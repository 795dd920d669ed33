/*
 * Builds the customer book grid from the book settings. Refresh walks every customer marked
 * IsShowEnable, reuses or creates a photo for each, places it in a row-major grid and hides
 * leftover photos. Pressing a photo opens that customer's detail dialog. StartOpen makes the photo
 * root the scrolling object before the first layout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The customer book: a photo for each customer shown in the book, in rows; a photo opens its
/// customer's page (CustomerBookDetailDialog).
/// </summary>
public class CustomerBookDialog : DialogBase
{
	public const string DIALOG_NAME = "DialogCustomerBook";

	[SerializeField] private CustomerBookDialogPhotoObject m_PhotoPrefab;
	/// <summary>What holds the photos and scrolls.</summary>
	[SerializeField] private Transform m_PhotoRoot;
	[SerializeField] private int m_Columns = 4;
	[SerializeField] private Vector2 m_PhotoSpace = new Vector2(200.0f, 240.0f);

	/// <summary>
	/// Pool of photos kept across refreshes; only the entries in use are active.
	/// </summary>
	private List<CustomerBookDialogPhotoObject> m_Photos = new List<CustomerBookDialogPhotoObject>();

	protected override void StartOpen()
	{
		if (m_PhotoRoot != null)
		{
			m_ScrollObj = m_PhotoRoot.gameObject;
			m_ScrollState = ScrollState.HEIGHT;
		}
		Refresh();
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	/// <summary>Lays the photos out again from the book.</summary>
	public void Refresh()
	{
		CustomerBookManager book = CustomerBookManager.sInstance;
		if (book == null || book.BookSettings == null)
		{
			return;
		}
		Transform root = (m_PhotoRoot != null) ? m_PhotoRoot : transform;
		int index = 0;
		foreach (var param in book.BookSettings.Param)
		{
			if (param == null || !param.IsShowEnable)
			{
				continue;
			}
			if (index >= m_Photos.Count)
			{
				if (m_PhotoPrefab == null)
				{
					// Without a prefab the layout stops, and customers beyond the pool get no
					// photo.
					break;
				}
				var created = (CustomerBookDialogPhotoObject)Instantiate(m_PhotoPrefab);
				created.transform.parent = root;
				created.transform.localScale = Vector3.one;
				var button = created.GetComponentInChildren<ButtonManager>(true);
				if (button != null)
				{
					// Points the photo's button at this dialog, so its presses come to
					// ButtonReleased here.
					button.CallBackClass = gameObject;
				}
				m_Photos.Add(created);
			}
			var photo = m_Photos[index];
			photo.gameObject.SetActive(true);
			// With four columns, index 5 lands at column 1, row 1, which places it at (200, -240,
			// -1). Rows go downward, and a column count below one is treated as one.
			int column = index % Mathf.Max(1, m_Columns);
			int row = index / Mathf.Max(1, m_Columns);
			photo.transform.localPosition = new Vector3(column * m_PhotoSpace.x, -row * m_PhotoSpace.y, -1f);
			photo.SetUp(param);
			index++;
		}
		// Photos left over from a longer earlier list are hidden rather than destroyed.
		for (; index < m_Photos.Count; index++)
		{
			m_Photos[index].gameObject.SetActive(false);
		}
	}

	/// <summary>The photo of the customer once the book has laid it out, or null.</summary>
	public CustomerBookDialogPhotoObject GetPhotoObject(Customer.CUSTOMER_ID customerId)
	{
		foreach (var photo in m_Photos)
		{
			if (photo != null && photo.gameObject.activeSelf && photo.CustomerId == customerId)
			{
				return photo;
			}
		}
		return null;
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		// A press is checked against the photos first, so only buttons outside a photo fall
		// through to the name check.
		var photo = iButton.GetComponentInParent<CustomerBookDialogPhotoObject>();
		if (photo != null)
		{
			UIController.OpenDialog(CustomerBookDetailDialog.DIALOG_NAME, photo.CustomerId);
			return;
		}
		if (iButton.name == "CloseButton")
		{
			UIController.CloseDialog(DIALOG_NAME);
		}
	}
}
