/*
 * Scripts the opening of the second island: a speech, a camera pan to the cruise ship's end
 * position, the first ship arrival, a tutorial customer built from order 0 with pattern
 * PATTERN006, a grant of that order's items, and waits for the player to tap the customer and
 * clear the order. Step methods run their action and either advance at once, advance from a camera
 * or ship callback, or leave Update to poll Progress 4, 6 and 8. m_Customer is shared across steps
 * and re-read from the first entry of the customer list. Touch input is turned off during the
 * camera and ship moves and turned back on afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial_Island2_Opening1 : TutorialBase2<Tutorial_Island2_Opening1>
{
	public enum StateList
	{
		SPEECH60,
		FOCUS_CRUISE_SHIP,
		WAIT_CRUISE_SHIP,
		SUMMON_CUSTOMER,
		TRACK_CUSTOMER,
		GAVE_ORDER_ITEM,
		WAIT_TAP_CUSTOMER,
		CUSTOMERSPEECH1,
		WAIT_CLEAR_ORDER
	}

	public static Tutorial_Island2_Opening1 sInstance = null;

	/// <summary>
	/// Camera and arrow offset from the customer's transform, used both for camera tracking and for
	/// the tap arrow.
	/// </summary>
	private static readonly Vector3 m_GameCameraOffset = new Vector3(0f, 3f, -1f);

	private Customer m_Customer;

	private DialogBase m_DialogOrderShopIsland2;

	private bool m_isStartCameraTrack;

	private static readonly float FOCUS_GAME_CAMERA_SIZE = 8f;

	/// <summary>
	/// Order id 0 is used for the coin lot, the serif, the generated order and the item grant, so
	/// all four refer to the same order entry.
	/// </summary>
	private static int TUTORIAL_ORDER_ID = 0;

	public bool IsCruiseShipUnlocked()
	{
		// Progress 3 is the SUMMON_CUSTOMER index, so the ship counts as unlocked once the ship
		// arrival steps are done.
		return 3 <= this.Progress;
	}

	public void SPEECH60()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.RED_EPRON_CAT, 60, 0f, true);
	}

	public void FOCUS_CRUISE_SHIP()
	{
		this.SaveProgress();
		TouchController.m_TouchableFlag = false;
		// Touch stays off from here until the ship arrival callback in WAIT_CRUISE_SHIP turns it
		// back on.
		GameCamera.MoveHighSpeed(CruiseShipManager.sInstance.GetCruiseEndPosition(), -1f, delegate
		{
			base.NextTutorial(0f);
		});
	}

	public void WAIT_CRUISE_SHIP()
	{
		// Set before the ship moves, and set again in later steps, so the flag is already true if
		// a saved progress resumes at any of them.
		CustomerManager.sInstance.IsCruiseShipUnlocked = true;
		CruiseShipManager.sInstance.FirstCruiseShipMove(delegate
		{
			TouchController.m_TouchableFlag = true;
			base.NextTutorial(0f);
		}, 8f);
	}

	public void SUMMON_CUSTOMER()
	{
		this.SaveProgress();
		List<Customer> customerList = CustomerManager.GetCustomerList();
		CustomerManager.sInstance.IsCruiseShipUnlocked = true;
		// A customer is generated only when the list exists and is empty; if one already exists,
		// the step just advances and TRACK_CUSTOMER picks up the first listed customer.
		if (customerList != null && customerList.Count <= 0)
		{
			List<OrderShopModel.SpecialPresent> specialPresentList = new List<OrderShopModel.SpecialPresent>
			{
				new OrderShopModel.SpecialPresent
				{
					// A single present with ItemId -1 is passed as the special present list.
					ItemId = -1
				}
			};
			int nyanCoin = CustomerUtil.LotNyanCoinCount(Customer.CUSTOMER_ID.PATTERN006, Tutorial_Island2_Opening1.TUTORIAL_ORDER_ID);
			string serif = CustomerUtil.GetRandomSerif(Customer.CUSTOMER_ID.PATTERN006, Tutorial_Island2_Opening1.TUTORIAL_ORDER_ID);
			OrderShopModel.CustomerData tutorialOrder = CustomerManager.sInstance.TutorialGenerateOrder(Tutorial_Island2_Opening1.TUTORIAL_ORDER_ID, Customer.CUSTOMER_ID.PATTERN006, nyanCoin, specialPresentList, false, serif);
			this.m_Customer = CustomerManager.sInstance.TutorialGenerateCustomer(tutorialOrder);
		}
		base.NextTutorial(0f);
	}

	public void TRACK_CUSTOMER()
	{
		this.SaveProgress();
		CustomerManager.sInstance.IsCruiseShipUnlocked = true;
		TouchController.m_TouchableFlag = false;
		List<Customer> customerList = CustomerManager.GetCustomerList();
		// With no customer to follow, the error is logged and the step is skipped so the tutorial
		// does not stall.
		if (customerList == null || customerList.Count == 0)
		{
			Debug.LogError("Invalid Tutorial");
			base.NextTutorial(0f);
			return;
		}
		this.m_Customer = customerList[0];
	}

	public void GAVE_ORDER_ITEM()
	{
		CustomerManager.sInstance.IsCruiseShipUnlocked = true;
		OrderListIsland2.InnerClass param = GameController.sInstance.OrderListIsland2.GetParam(Tutorial_Island2_Opening1.TUTORIAL_ORDER_ID);
		// ItemList and CountList are read in parallel by index; NONE entries are skipped, so the
		// player receives exactly the items the tutorial order asks for.
		for (int i = 0; i < param.ItemList.Count; i++)
		{
			if (param.ItemList[i] != ItemList.NONE)
			{
				PlayerController.AddItemCount(param.ItemList[i], param.CountList[i]);
			}
		}
		base.NextTutorial(0f);
	}

	public void WAIT_TAP_CUSTOMER()
	{
		this.SaveProgress();
		CustomerManager.sInstance.IsCruiseShipUnlocked = true;
		TouchController.m_TouchableFlag = true;
		GameCamera.StopTracking();
		List<Customer> customerList = CustomerManager.GetCustomerList();
		if (customerList == null || customerList.Count == 0)
		{
			Debug.LogError("Invalid Tutorial");
			base.NextTutorial(0f);
			return;
		}
		this.m_Customer = customerList[0];
		// The arrow shares the tracking offset, so it appears at the same point the camera had
		// been following.
		base.line.ActiveGameArrow(Tutorial_Island2_Opening1.m_GameCameraOffset, this.m_Customer.transform);
	}

	public void CUSTOMERSPEECH1()
	{
		// Waits 1 second before speaking, and unlike the other speeches passes false as its last
		// argument.
		base.Speech(Tutorial.SpeechCatType.CUSTOMER_PATTERN006_NO_IMG, 1, 1f, false);
	}

	public void WAIT_CLEAR_ORDER()
	{
		this.SaveProgress();
		List<Customer> customerList = CustomerManager.GetCustomerList();
		if (customerList == null || customerList.Count == 0)
		{
			Debug.LogError("Invalid Tutorial");
			base.NextTutorial(0f);
			return;
		}
		this.m_Customer = customerList[0];
	}

	private void Update()
	{
		base.Update();
		if (Tutorial_Island2_Opening1.sInstance == null)
		{
			Tutorial_Island2_Opening1.sInstance = this;
		}
		switch (this.Progress)
		{
		// TRACK_CUSTOMER: camera tracking starts once the customer reaches Customer_CruiseShipGo,
		// and the flag keeps it from being restarted every frame.
		case 4:
			if (this.m_Customer == null)
			{
				base.NextTutorial(0f);
				return;
			}
			if (this.m_Customer.State == CharacterState.Customer_CruiseShipGo && !this.m_isStartCameraTrack)
			{
				GameCamera.StartTrackingWithDetail(this.m_Customer.transform, Tutorial_Island2_Opening1.m_GameCameraOffset, GameCamera.TrackingCameraHighSpeed, Tutorial_Island2_Opening1.FOCUS_GAME_CAMERA_SIZE);
				this.m_isStartCameraTrack = true;
			}
			// The step ends as soon as the customer is in any state other than these five, which
			// means it has reached the order point; a destroyed customer (null) also ends it.
			if (this.m_Customer.State != CharacterState.Hide && this.m_Customer.State != CharacterState.Customer_CruiseShipGo && this.m_Customer.State != CharacterState.Customer_CenterParkGo && this.m_Customer.State != CharacterState.Customer_WaitStand && this.m_Customer.State != CharacterState.Customer_Wait)
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		case 6:
			// WAIT_TAP_CUSTOMER: the island 2 order dialog is looked up once and cached; the step
			// advances when that dialog becomes the forefront dialog, meaning the player tapped
			// the customer.
			if (this.m_DialogOrderShopIsland2 == null)
			{
				this.m_DialogOrderShopIsland2 = UIController._GetDialog("DialogShopOrderIsland2").GetComponent<DialogBase>();
			}
			if (this.m_DialogOrderShopIsland2 != null && Singleton<DialogManager>.I.IsForefront(this.m_DialogOrderShopIsland2))
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		// WAIT_CLEAR_ORDER: advances once the customer leaves Hide, Customer_WaitLine and
		// Customer_WaitStand, or once it is gone.
		case 8:
			if (this.m_Customer == null)
			{
				base.NextTutorial(0f);
				return;
			}
			if (this.m_Customer.State != CharacterState.Hide && this.m_Customer.State != CharacterState.Customer_WaitLine && this.m_Customer.State != CharacterState.Customer_WaitStand)
			{
				base.NextTutorial(0f);
				return;
			}
			break;
		default:
			return;
		}
	}
}
