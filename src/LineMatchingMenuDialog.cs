using UnityEngine;

/// <summary>
/// Asks whether to become friends with the player who sent the LINE invitation
/// ("DialogLineMatchingMenu"). Yes asks the server to make the friendship at once; its answer
/// (GameController.FriendQuickPermitSuccessInGameScene) opens the friends' islands. No forgets the
/// invitation.
/// </summary>
public class LineMatchingMenuDialog : DialogBase
{
	private bool m_Requesting = false;

	protected override void StartOpen()
	{
		m_Requesting = false;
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
		case "YesButton":
			if (m_Requesting)
			{
				return;
			}
			string partner = LINEMatching.GetPartnerLineToken();
			if (string.IsNullOrEmpty(partner))
			{
				UIController.CloseDialog(name);
				return;
			}
			m_Requesting = true;
			WebRequest.sInstance.FriendQuickPermit(partner, result =>
			{
				m_Requesting = false;
				GameController.FriendQuickPermitSuccessInGameScene(result);
			}, () =>
			{
				m_Requesting = false;
				LINEMatching.ClearPartnerLineToken();
				UIController.CloseDialog(name, () => UIController.OpenNetworkErrorDialog(null, null));
			});
			break;
		case "CloseButton":
		case "NoButton":
			LINEMatching.ClearPartnerLineToken();
			UIController.CloseDialog(name);
			break;
		}
	}
}
