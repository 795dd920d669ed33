/*
 * Continues the opening after the order is cleared: the camera follows the first listed customer
 * with touch off, and waits until that customer is in Customer_CruiseShipInJump and playing the
 * Glad animation. It then restores touch and stops tracking, plays customer speech 2 and red apron
 * cat speech 61. m_Customer links the first step to the polling in Update, which acts only at
 * Progress 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial_Island2_Opening2 : TutorialBase2<Tutorial_Island2_Opening2>
{
	public enum StateList
	{
		WAIT_BEFORE_BYEBYE,
		CUSTOMERSPEECH2,
		SPEECH61
	}

	public static Tutorial_Island2_Opening2 sInstance = null;

	private static readonly Vector3 m_GameCameraOffset = new Vector3(0f, 3f, -1f);

	private Customer m_Customer;

	public void WAIT_BEFORE_BYEBYE()
	{
		this.SaveProgress();
		TouchController.m_TouchableFlag = false;
		List<Customer> customerList = CustomerManager.GetCustomerList();
		if (customerList == null || customerList.Count == 0)
		{
			Debug.LogError("Invalid Tutorial");
			base.NextTutorial(0f);
			return;
		}
		this.m_Customer = customerList[0];
		GameCamera.StartTracking(this.m_Customer.transform, Tutorial_Island2_Opening2.m_GameCameraOffset);
	}

	public void CUSTOMERSPEECH2()
	{
		this.SaveProgress();
		TouchController.m_TouchableFlag = true;
		GameCamera.StopTracking();
		base.Speech(Tutorial.SpeechCatType.CUSTOMER_PATTERN006, 2, 0f, true);
	}

	public void SPEECH61()
	{
		this.SaveProgress();
		base.Speech(Tutorial.SpeechCatType.RED_EPRON_CAT, 61, 0f, true);
	}

	private void Update()
	{
		base.Update();
		if (Tutorial_Island2_Opening2.sInstance == null)
		{
			Tutorial_Island2_Opening2.sInstance = this;
		}
		int progress = this.Progress;
		if (progress != 0)
		{
			return;
		}
		// A lost customer or an empty list skips the wait so the tutorial cannot stall.
		if (this.m_Customer == null || CustomerManager.GetCustomerList().Count == 0)
		{
			base.NextTutorial(0f);
		}
		else if (this.m_Customer.State == CharacterState.Customer_CruiseShipInJump && this.m_Customer.animeManager.CurrentAnime == CharaAnime.Glad)
		{
			TouchController.m_TouchableFlag = true;
			GameCamera.StopTracking();
			base.NextTutorial(0f);
		}
	}
}
