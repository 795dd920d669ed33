using System;
using UnityEngine;

/// <summary>
/// Asks the purchase password that the player's safety setting requires ("DialogPassword"),
/// opened with the action it lets through: OK has the server check the typed password
/// (WebRequest.CheckSettingPassword); a right one closes the dialog and runs the action, a wrong
/// one is cleared to be typed again.
/// </summary>
public class PasswordDialog : DialogBase
{
	private const string STATUS_OK = "ok";

	[SerializeField]
	private Keyboard m_PasswordInput = null;

	private Action m_OnSuccess = null;
	private bool m_Sending = false;

	public override void SetParameter(params object[] args)
	{
		m_OnSuccess = args[0] as Action;
		m_PasswordInput.Clear();
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "PasswordInputButton":
			m_PasswordInput.Open(null);
			break;
		case "OkButton":
			Check();
			break;
		case "CloseButton":
			UIController.CloseDialog(name);
			break;
		}
	}

	private void Check()
	{
		if (m_Sending)
		{
			return;
		}
		m_Sending = true;
		WebRequest.sInstance.CheckSettingPassword(m_PasswordInput.GetText(), result =>
		{
			m_Sending = false;
			if (result.status != STATUS_OK)
			{
				m_PasswordInput.Clear();
				return;
			}
			Action onSuccess = m_OnSuccess;
			m_OnSuccess = null;
			UIController.CloseDialog(name, onSuccess);
		}, () => m_Sending = false);
	}
}
