using System;
using UnityEngine;

/// <summary>
/// Asks the player's birth year and month before a first ruby purchase ("DialogBirth"): each field
/// opens the keyboard; OK sends them to the server (WebRequest.UpdateUserAge), whose age bracket
/// then decides what the player may buy, closes the dialog and runs the action it was opened with
/// (the purchase going on).
/// </summary>
public class BirthDialog : DialogBase
{
	[SerializeField]
	private Keyboard m_YearInput = null;
	[SerializeField]
	private Keyboard m_MonthInput = null;

	private Action m_OnStored = null;
	private bool m_Sending = false;

	public override void SetParameter(params object[] args)
	{
		m_OnStored = args[0] as Action;
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "YearInputButton":
			m_YearInput.Open(null);
			break;
		case "MonthInputButton":
			m_MonthInput.Open(null);
			break;
		case "OkButton":
			Send();
			break;
		case "CloseButton":
			UIController.CloseDialog(name);
			break;
		}
	}

	// A year and month not yet typed as numbers are not sent; the server refuses a month that is
	// no birth month.
	private void Send()
	{
		int year;
		int month;
		if (m_Sending || !int.TryParse(m_YearInput.GetText(), out year) || !int.TryParse(m_MonthInput.GetText(), out month))
		{
			return;
		}
		m_Sending = true;
		WebRequest.sInstance.UpdateUserAge(year, month, result =>
		{
			m_Sending = false;
			UIController.CloseDialog(name, m_OnStored);
		}, () => m_Sending = false);
	}
}
