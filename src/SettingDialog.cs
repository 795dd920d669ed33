using UnityEngine;

/// <summary>
/// The settings ("DialogSetting"), opened by the screen's settings button: a switch for the music
/// and one for the push notices. A tap turns its switch over and keeps the setting in the prefs;
/// the island's music stops or starts at once. The close button closes it.
/// </summary>
public class SettingDialog : DialogBase
{
	public const string DIALOG_NAME = "DialogSetting";

	[SerializeField]
	private OnOffButton m_BGMButton = null;
	[SerializeField]
	private OnOffButton m_PushButton = null;

	protected override void StartOpen()
	{
		SetSwitch(m_BGMButton, PrefsAccessor.GetUseBGM());
		SetSwitch(m_PushButton, PrefsAccessor.GetUsePush());
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		SoundManager sound = EL_Singleton<SoundManager>.GetInstance();
		if (iButton.name == "BGMButton")
		{
			sound.Play(SoundManager.SE.CommonTap);
			m_BGMButton.toggle();
			PrefsAccessor.SetUseBGM(m_BGMButton.m_IsOn);
			if (m_BGMButton.m_IsOn)
			{
				sound.PlayBGM(SoundManager.GetMainBGM());
			}
			else
			{
				sound.StopBGM();
			}
		}
		else if (iButton.name == "PushButton")
		{
			sound.Play(SoundManager.SE.CommonTap);
			m_PushButton.toggle();
			PrefsAccessor.SetUsePush(m_PushButton.m_IsOn);
		}
		else if (iButton.name == "CloseButton")
		{
			sound.Play(SoundManager.SE.CommonClose);
			UIController.CloseDialog(name);
		}
	}

	private static void SetSwitch(OnOffButton button, bool on)
	{
		if (on)
		{
			button.On();
		}
		else
		{
			button.Off();
		}
	}
}
