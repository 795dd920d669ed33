using UnityEngine;

/// <summary>
/// The web view ("DialogNews"): a page of the game's server, opened with its path (the news, the
/// ruby shop's help pages). The device draws the page; the dialog keeps its address (m_UrlText)
/// and its button closes it.
/// </summary>
public class WebViewDialog : DialogBase
{
	[SerializeField]
	private TextMeshHelper m_UrlText = null;

	public override void SetParameter(params object[] args)
	{
		m_UrlText.SetText(Property.ServerURL + (args[0] as string));
	}

	protected override void Opened()
	{
		CheckTouch();
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		if (iButton.name == "CloseButton")
		{
			UIController.CloseDialog(name);
		}
	}
}
