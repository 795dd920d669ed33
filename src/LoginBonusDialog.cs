using UnityEngine;

/// <summary>
/// The day's login bonus ("DialogLoginBonus"), opened with the server's LoginBonusModel: the day of
/// the cycle reached (mark) and what was given that day; the gift itself waits in the present box.
/// Its button closes it.
/// </summary>
public class LoginBonusDialog : PanelManager
{
	[SerializeField]
	private TextMeshHelper m_DayText = null;
	[SerializeField]
	private TextMeshHelper m_CountText = null;

	public void SetParameter(params object[] args)
	{
		LoginBonusModel bonus = args[0] as LoginBonusModel;
		if (bonus == null)
		{
			return;
		}
		m_DayText.SetText(bonus.mark.ToString());
		m_CountText.SetText((bonus.addItem != null) ? "x" + bonus.addItem.count : string.Empty);
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	protected override void FinishClose()
	{
		gameObject.SetActive(false);
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "OkButton":
		case "CloseButton":
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonClose);
			UIController.CloseDialog(name);
			break;
		}
	}
}
