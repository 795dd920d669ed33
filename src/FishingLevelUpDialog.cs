using System;
using UnityEngine;

/// <summary>
/// The fishing level up ("DialogFishingLevelUp"): the fishing level just reached, with one button
/// that closes it and then calls the onClose it was opened with.
/// </summary>
public class FishingLevelUpDialog : DialogBase
{
	[SerializeField]
	private TextMeshHelper m_LevelText = null;

	private Action m_OnClose = null;

	public override void SetParameter(params object[] args)
	{
		m_OnClose = args[0] as Action;
	}

	protected override void StartOpen()
	{
		m_LevelText.SetText(FishingController.GetLevel().ToString());
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		if (iButton.name == "OkButton")
		{
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonClose);
			UIController.CloseDialog(name, m_OnClose);
		}
	}
}
