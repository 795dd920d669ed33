using System;
using UnityEngine;

/// <summary>
/// A text entry field: Open brings up the device's keyboard with the text so far; when it closes,
/// the entered text is kept (and shown in m_Text) and the callback hears whether it was entered
/// or cancelled. m_Secure shows the text as dots.
/// </summary>
public class Keyboard : MonoBehaviour
{
	public enum RESULT
	{
		SUCCESS,
		CANCEL,
	}

	private const char SECURE_CHAR = '●';

	[SerializeField]
	private TextMeshHelper m_Text = null;
	[SerializeField]
	private bool m_Secure = false;

	private string m_Value = string.Empty;
	private TouchScreenKeyboard m_Keyboard = null;
	private Action<RESULT, string> m_OnClosed = null;

	public void Open(Action<RESULT, string> onClosed)
	{
		m_OnClosed = onClosed;
		m_Keyboard = TouchScreenKeyboard.Open(m_Value);
	}

	public string GetText()
	{
		return m_Value;
	}

	public void Clear()
	{
		m_Value = string.Empty;
		Show();
	}

	void Update()
	{
		if (m_Keyboard == null || !(m_Keyboard.done || m_Keyboard.wasCanceled))
		{
			return;
		}
		RESULT result = m_Keyboard.wasCanceled ? RESULT.CANCEL : RESULT.SUCCESS;
		if (result == RESULT.SUCCESS)
		{
			m_Value = m_Keyboard.text ?? string.Empty;
			Show();
		}
		m_Keyboard = null;
		Action<RESULT, string> onClosed = m_OnClosed;
		m_OnClosed = null;
		if (onClosed != null)
		{
			onClosed(result, m_Value);
		}
	}

	private void Show()
	{
		if (m_Text != null)
		{
			m_Text.SetText(m_Secure ? new string(SECURE_CHAR, m_Value.Length) : m_Value);
		}
	}
}
