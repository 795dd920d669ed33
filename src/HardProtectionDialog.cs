using UnityEngine;

/// <summary>
/// Tells an adult that this month's purchase limit is reached ("DialogHardProtection"), opened
/// with the message and the amount that an unlock would allow; its button closes it.
/// </summary>
public class HardProtectionDialog : DialogBase
{
	[SerializeField]
	private TextMeshHelper m_MessageText = null;
	[SerializeField]
	private TextMeshHelper m_UnlockLimitText = null;

	public override void SetParameter(params object[] args)
	{
		m_MessageText.SetText(args[0] as string);
		m_UnlockLimitText.SetText(Util.Number2StringComma((int)args[1]));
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
		case "CloseButton":
			UIController.CloseDialog(name);
			break;
		}
	}
}
