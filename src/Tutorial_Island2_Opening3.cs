/*
 * Teaches the customer book: after a 5 second wait and a speech, it reveals the book, points at
 * it, and walks the player through opening the PATTERN006 entry, the reward dialog, the PATTERN015
 * entry and the detail comment. After further speeches, it spawns three customers, unlocks the
 * second order line with its button, and points at the current cruise ship. Step methods set
 * arrows and camera moves. Update polls dialog state by Progress and advances when a named dialog
 * becomes forefront or when no dialog is showing. The cached dialogs and photo objects are looked
 * up lazily and kept across steps.
 */
using System;
using UnityEngine;

public class Tutorial_Island2_Opening3 : TutorialBase2<Tutorial_Island2_Opening3>
{
	public enum StateList
	{
		WAIT_5_SEC,
		SPEECH62,
		APPEAR_CUSTOMER_BOOK,
		WAIT_TAP_CUSTOMER_BOOK,
		WAIT_TAP_CUSTOMER_PATTERN006,
		WAIT_SHOW_RUBY_DIALOG,
		WAIT_RESHOW_CUSTOMER_PATTERN006,
		SPEECH63,
		WAIT_RESHOW_CUSTOMER_BOOK_TOP_1,
		WAIT_TAP_CUSTOMER_PATTERN015,
		SPEECH69,
		WAIT_RESHOW_CUSTOMER_BOOK_TOP_2,
		SPEECH73,
		WAIT_CLOSE_CUSTOMER_BOOK,
		SPEECH64,
		UNLOCK_ORDER_LINE,
		ARROW
	}

	public static Tutorial_Island2_Opening3 sInstance = null;

	/// <summary>
	/// Offset of the arrow drawn above the customer book object in the game view.
	/// </summary>
	private static readonly Vector3 m_GameCameraOffset = new Vector3(0.35f, -1f, -1f);

	/// <summary>
	/// Offset of the UI arrow drawn over a photo entry inside the book dialog.
	/// </summary>
	private static readonly Vector3 m_UICameraOffset = new Vector3(0f, 200f, -10f);

	private CustomerBookDialog m_DialogCustomerBook;

	private CustomerBookDetailDialog m_DialogCustomerBookDetail;

	private CustomerBookAchieveAcceptDialog m_DialogCustomerBookAchieveAccept;

	private CustomerBookDialogPhotoObject m_Pattern006PhotoObject;

	private CustomerBookDialogPhotoObject m_Pattern015PhotoObject;

	public void WAIT_5_SEC()
	{
		this.SaveProgress();
		// The delay is passed straight to NextTutorial, giving the 5 second pause before SPEECH62.
		base.NextTutorial(5f);
	}

	public void SPEECH62()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.RED_EPRON_CAT, 62, 0f, true);
	}

	public void APPEAR_CUSTOMER_BOOK()
	{
		this.SaveProgress();
		CustomerBookManager.sInstance.ApperCustomerBook();
		CustomerBookGameObject.sInstance.Check();
		// Reveals the book and refreshes its object, then advances; WAIT_TAP_CUSTOMER_BOOK repeats
		// both calls so a resume from that saved step still shows the book.
		base.NextTutorial(0f);
	}

	public void WAIT_TAP_CUSTOMER_BOOK()
	{
		this.SaveProgress();
		CustomerBookManager.sInstance.ApperCustomerBook();
		CustomerBookGameObject.sInstance.Check();
		CustomerCatBookSetting.RANK receivedRank = CustomerBookManager.sInstance.GetReceivedRank(Customer.CUSTOMER_ID.PATTERN006);
		// The arrow and camera move are used only while the PATTERN006 reward is still LOCK; once
		// a rank has been received, the book steps are skipped by advancing at once.
		if (receivedRank == CustomerCatBookSetting.RANK.LOCK)
		{
			Transform transform = CustomerBookManager.sInstance.transform;
			if (transform == null)
			{
				Debug.LogError("Invalid Tutorial");
				base.NextTutorial(0f);
				return;
			}
			base.line.ActiveGameArrow(Tutorial_Island2_Opening3.m_GameCameraOffset, transform);
			GameCamera.MoveHighSpeed(transform.position, -1f, null);
		}
		else
		{
			base.NextTutorial(0f);
		}
	}

	public void WAIT_TAP_CUSTOMER_PATTERN006()
	{
		CustomerCatBookSetting.RANK receivedRank = CustomerBookManager.sInstance.GetReceivedRank(Customer.CUSTOMER_ID.PATTERN006);
		// While still LOCK, the step returns without advancing, and progress comes from Update
		// case 4 when the PATTERN006 detail dialog is forefront.
		if (receivedRank == CustomerCatBookSetting.RANK.LOCK)
		{
			return;
		}
		base.NextTutorial(0f);
	}

	public void WAIT_SHOW_RUBY_DIALOG()
	{
		CustomerCatBookSetting.RANK receivedRank = CustomerBookManager.sInstance.GetReceivedRank(Customer.CUSTOMER_ID.PATTERN006);
		// Same rule as the previous step: Update case 5 advances once the achieve-accept dialog is
		// forefront.
		if (receivedRank == CustomerCatBookSetting.RANK.LOCK)
		{
			return;
		}
		base.NextTutorial(0f);
	}

	public void WAIT_RESHOW_CUSTOMER_PATTERN006()
	{
		this.SaveProgress();
		Transform transform = CustomerBookManager.sInstance.transform;
		if (transform != null)
		{
			base.line.ActiveGameArrow(Tutorial_Island2_Opening3.m_GameCameraOffset, transform);
		}
		// Clearing the cached photo makes Update case 6 look up the PATTERN006 photo again and
		// point the UI arrow at it.
		this.m_Pattern006PhotoObject = null;
	}

	public void SPEECH63()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.RED_EPRON_CAT, 63, 0f, false);
	}

	public void WAIT_RESHOW_CUSTOMER_BOOK_TOP_1()
	{
		this.SaveProgress();
		Transform transform = CustomerBookManager.sInstance.transform;
		if (transform != null)
		{
			base.line.ActiveGameArrow(Tutorial_Island2_Opening3.m_GameCameraOffset, transform);
		}
	}

	public void WAIT_TAP_CUSTOMER_PATTERN015()
	{
		Transform transform = CustomerBookManager.sInstance.transform;
		if (transform != null)
		{
			base.line.ActiveGameArrow(Tutorial_Island2_Opening3.m_GameCameraOffset, transform);
		}
	}

	public void SPEECH69()
	{
		this.SaveProgress();
		// Waits 0.5 seconds before speaking.
		base.Speech(Tutorial.SpeechCatType.RED_EPRON_CAT, 69, 0.5f, false);
	}

	public void WAIT_RESHOW_CUSTOMER_BOOK_TOP_2()
	{
		this.SaveProgress();
		Transform transform = CustomerBookManager.sInstance.transform;
		if (transform != null)
		{
			base.line.ActiveGameArrow(Tutorial_Island2_Opening3.m_GameCameraOffset, transform);
		}
		// The detail dialog is cached because the comment box below needs its Comment child; if
		// the dialog cannot be found, the error is logged and the step is skipped.
		if (this.m_DialogCustomerBookDetail == null)
		{
			this.m_DialogCustomerBookDetail = UIController._GetDialog("DialogCustomerBookDetail").GetComponent<CustomerBookDetailDialog>();
		}
		if (this.m_DialogCustomerBookDetail == null)
		{
			Debug.LogError("Invalid Tutorial");
			base.NextTutorial(0f);
			return;
		}
		Transform uiLineTarget_Transform = this.m_DialogCustomerBookDetail.transform.FindChild("Comment");
		// Draws a fixed-size 825 by 150 highlight box over the detail dialog's Comment child.
		base.line.ActiveUIBox(new Vector3(0f, 0f, -10f), Quaternion.identity, new Vector2(825f, 150f), new Color32(byte.MaxValue, 72, 124, 220), uiLineTarget_Transform);
	}

	public void SPEECH73()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.RED_EPRON_CAT, 73, 0f, false);
	}

	public void WAIT_CLOSE_CUSTOMER_BOOK()
	{
		this.SaveProgress();
	}

	public void SPEECH64()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.RED_EPRON_CAT, 64, 0f, true);
	}

	public void UNLOCK_ORDER_LINE()
	{
		this.SaveProgress();
		bool flag = false;
		// Each of the three customers is attempted in turn; a failure is only logged and does not
		// stop the remaining calls or the order line unlock.
		flag = CustomerManager.sInstance.GenerateCustomer(-1, Customer.CUSTOMER_ID.PATTERN001, -1, null, false);
		if (!flag)
		{
			Debug.LogError("UNLOCK_ORDER_LINE_1");
		}
		flag = CustomerManager.sInstance.GenerateCustomer(-1, Customer.CUSTOMER_ID.PATTERN012, -1, null, false);
		if (!flag)
		{
			Debug.LogError("UNLOCK_ORDER_LINE_2");
		}
		flag = CustomerManager.sInstance.GenerateCustomer(-1, Customer.CUSTOMER_ID.PATTERN017, -1, null, false);
		if (!flag)
		{
			Debug.LogError("UNLOCK_ORDER_LINE_3");
		}
		CustomerManager.sInstance.m_IsSecondOrderLineUnlocked = true;
		TutorialController.IsOrderLineButtonLock = false;
		// Clearing the lock flag and activating the button makes the second order line usable from
		// here on.
		TutorialController.sInstance.m_OrderLineButton.SetActive(true);
		base.NextTutorial(0f);
	}

	public void ARROW()
	{
		this.SaveProgress();
		CruiseShip cruiseShip = CruiseShipManager.sInstance.CurrentCruiseShip();
		if (cruiseShip != null)
		{
			base.line.ActiveGameArrow(new Vector3(1.68f, 2.91f, -1f), cruiseShip.transform);
		}
		Vector2 cruiseEndPosition = CruiseShipManager.sInstance.GetCruiseEndPosition();
		// The camera callback is empty, so this step does not advance on arrival; Update case 16
		// ends it.
		GameCamera.MoveHighSpeed(cruiseEndPosition, -1f, delegate
		{
		});
	}

	private void Update()
	{
		base.Update();
		if (Tutorial_Island2_Opening3.sInstance == null)
		{
			Tutorial_Island2_Opening3.sInstance = this;
		}
		switch (this.Progress)
		{
		// WAIT_TAP_CUSTOMER_BOOK: advances once the book dialog is forefront, meaning the player
		// opened the book.
		case 3:
			if (this.m_DialogCustomerBook == null)
			{
				this.m_DialogCustomerBook = UIController._GetDialog("DialogCustomerBook").GetComponent<CustomerBookDialog>();
			}
			if (this.m_DialogCustomerBook != null && Singleton<DialogManager>.I.IsForefront(this.m_DialogCustomerBook))
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 4:
			if (this.m_DialogCustomerBook == null)
			{
				this.m_DialogCustomerBook = UIController._GetDialog("DialogCustomerBook").GetComponent<CustomerBookDialog>();
			}
			// The photo object is fetched only while the cache is empty, so the UI arrow is set
			// once per lookup instead of every frame; if the photo is not yet available, it is
			// retried next frame.
			if (this.m_DialogCustomerBook != null && this.m_Pattern006PhotoObject == null)
			{
				this.m_Pattern006PhotoObject = this.m_DialogCustomerBook.GetPhotoObject(Customer.CUSTOMER_ID.PATTERN006);
				if (this.m_Pattern006PhotoObject != null)
				{
					base.line.ActiveUIArrow(Tutorial_Island2_Opening3.m_UICameraOffset, this.m_Pattern006PhotoObject.transform);
				}
			}
			if (this.m_DialogCustomerBookDetail == null)
			{
				this.m_DialogCustomerBookDetail = UIController._GetDialog("DialogCustomerBookDetail").GetComponent<CustomerBookDetailDialog>();
			}
			// Advancing needs the detail dialog in front and showing PATTERN006, so opening
			// another customer's entry does not count.
			if (this.m_DialogCustomerBookDetail != null && Singleton<DialogManager>.I.IsForefront(this.m_DialogCustomerBookDetail) && this.m_DialogCustomerBookDetail.CustomerId == Customer.CUSTOMER_ID.PATTERN006)
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 5:
			// WAIT_SHOW_RUBY_DIALOG: advances when the achieve-accept dialog comes to the front.
			if (this.m_DialogCustomerBookAchieveAccept == null)
			{
				this.m_DialogCustomerBookAchieveAccept = UIController._GetDialog("DialogCustomerBookAchieveAccept").GetComponent<CustomerBookAchieveAcceptDialog>();
			}
			if (this.m_DialogCustomerBookAchieveAccept != null && Singleton<DialogManager>.I.IsForefront(this.m_DialogCustomerBookAchieveAccept))
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 6:
			// WAIT_RESHOW_CUSTOMER_PATTERN006 repeats the case 4 check, using the photo cache that
			// the step method cleared.
			if (this.m_DialogCustomerBook == null)
			{
				this.m_DialogCustomerBook = UIController._GetDialog("DialogCustomerBook").GetComponent<CustomerBookDialog>();
			}
			if (this.m_DialogCustomerBook != null && this.m_Pattern006PhotoObject == null)
			{
				this.m_Pattern006PhotoObject = this.m_DialogCustomerBook.GetPhotoObject(Customer.CUSTOMER_ID.PATTERN006);
				if (this.m_Pattern006PhotoObject != null)
				{
					base.line.ActiveUIArrow(Tutorial_Island2_Opening3.m_UICameraOffset, this.m_Pattern006PhotoObject.transform);
				}
			}
			if (this.m_DialogCustomerBookDetail == null)
			{
				this.m_DialogCustomerBookDetail = UIController._GetDialog("DialogCustomerBookDetail").GetComponent<CustomerBookDetailDialog>();
			}
			if (this.m_DialogCustomerBookDetail != null && Singleton<DialogManager>.I.IsForefront(this.m_DialogCustomerBookDetail) && this.m_DialogCustomerBookDetail.CustomerId == Customer.CUSTOMER_ID.PATTERN006)
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 8:
			// WAIT_RESHOW_CUSTOMER_BOOK_TOP_1: advances when the book dialog is in front again.
			if (this.m_DialogCustomerBook == null)
			{
				this.m_DialogCustomerBook = UIController._GetDialog("DialogCustomerBook").GetComponent<CustomerBookDialog>();
			}
			if (this.m_DialogCustomerBook != null && Singleton<DialogManager>.I.IsForefront(this.m_DialogCustomerBook))
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 9:
			if (this.m_DialogCustomerBook == null)
			{
				this.m_DialogCustomerBook = UIController._GetDialog("DialogCustomerBook").GetComponent<CustomerBookDialog>();
			}
			// WAIT_TAP_CUSTOMER_PATTERN015 uses its own photo cache and accepts only the
			// PATTERN015 detail dialog.
			if (this.m_DialogCustomerBook != null && this.m_Pattern015PhotoObject == null)
			{
				this.m_Pattern015PhotoObject = this.m_DialogCustomerBook.GetPhotoObject(Customer.CUSTOMER_ID.PATTERN015);
				if (this.m_Pattern015PhotoObject != null)
				{
					base.line.ActiveUIArrow(Tutorial_Island2_Opening3.m_UICameraOffset, this.m_Pattern015PhotoObject.transform);
				}
			}
			if (this.m_DialogCustomerBookDetail == null)
			{
				this.m_DialogCustomerBookDetail = UIController._GetDialog("DialogCustomerBookDetail").GetComponent<CustomerBookDetailDialog>();
			}
			if (this.m_DialogCustomerBookDetail != null && Singleton<DialogManager>.I.IsForefront(this.m_DialogCustomerBookDetail) && this.m_DialogCustomerBookDetail.CustomerId == Customer.CUSTOMER_ID.PATTERN015)
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 11:
			// WAIT_RESHOW_CUSTOMER_BOOK_TOP_2 advances either when the book is back in front or
			// when no dialog is showing at all, so closing everything also moves on.
			if (this.m_DialogCustomerBook == null)
			{
				this.m_DialogCustomerBook = UIController._GetDialog("DialogCustomerBook").GetComponent<CustomerBookDialog>();
			}
			if (this.m_DialogCustomerBook != null && Singleton<DialogManager>.I.IsForefront(this.m_DialogCustomerBook))
			{
				base.NextTutorial(0f);
				return;
			}
			if (this.m_DialogCustomerBook != null && !Singleton<DialogManager>.I.IsShowingDialog())
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 13:
			// WAIT_CLOSE_CUSTOMER_BOOK: advances once no dialog is showing.
			if (this.m_DialogCustomerBook == null)
			{
				this.m_DialogCustomerBook = UIController._GetDialog("DialogCustomerBook").GetComponent<CustomerBookDialog>();
			}
			if (this.m_DialogCustomerBook != null && !Singleton<DialogManager>.I.IsShowingDialog())
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 16:
			// ARROW: while the welcome manager reports ready, the cruise ship arrow stays; once it
			// does not, the arrow is removed and the tutorial advances.
			if (!Singleton<WelComeManager>.I.IsReady())
			{
				base.line.DeactiveGameArrow();
				base.NextTutorial(0f);
				return;
			}
			break;
		}
	}
}
