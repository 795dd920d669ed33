using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stack of open dialogs. Only the forefront dialog runs its open/close steps and reads
/// touches; the dialogs it covers wait under it with the state they had and come back to the front
/// when it has closed.
/// </summary>
public class DialogManager : Singleton<DialogManager>
{
	private DialogBase m_ForefrontPanel = null;
	private List<DialogBase> m_CoveredPanels = new List<DialogBase>();

	protected override void Initialize()
	{
	}

	/// <summary>
	/// The dialog in front. Setting it moves that dialog to the front; the one it replaces is
	/// covered if it is still open.
	/// </summary>
	public DialogBase ForefrontPanel
	{
		get
		{
			// A destroyed dialog compares equal to null; drop the reference to it.
			if (m_ForefrontPanel == null)
			{
				m_ForefrontPanel = null;
			}
			return m_ForefrontPanel;
		}
		set
		{
			if (value == m_ForefrontPanel)
			{
				return;
			}
			m_CoveredPanels.Remove(value);
			if (m_ForefrontPanel != null && m_ForefrontPanel.IsOpening())
			{
				m_CoveredPanels.Add(m_ForefrontPanel);
			}
			m_ForefrontPanel = value;
		}
	}

	/// <summary>The dialog that comes back when the one in front closes.</summary>
	public DialogBase CoveredPanel
	{
		get
		{
			for (int i = m_CoveredPanels.Count - 1; i >= 0; i--)
			{
				if (m_CoveredPanels[i] != null && m_CoveredPanels[i].IsOpening())
				{
					return m_CoveredPanels[i];
				}
			}
			return null;
		}
	}

	/// <summary>Brings a dialog that starts opening to the front.</summary>
	public void PushDialog(DialogBase dialog)
	{
		if (dialog == m_ForefrontPanel)
		{
			return;
		}
		m_CoveredPanels.Remove(dialog);
		if (m_ForefrontPanel != null && m_ForefrontPanel.IsOpening())
		{
			// The caution is replaced rather than covered, so it never comes back.
			if (m_ForefrontPanel.name == CautionDialog.DIALOG_NAME)
			{
				m_ForefrontPanel.Dismiss();
			}
			else
			{
				m_CoveredPanels.Add(m_ForefrontPanel);
			}
		}
		m_ForefrontPanel = dialog;
	}

	/// <summary>Takes a closed dialog off the stack; the last covered one comes to the front.</summary>
	public void PopDialog(DialogBase dialog)
	{
		m_CoveredPanels.Remove(dialog);
		if (m_ForefrontPanel != dialog)
		{
			return;
		}
		m_ForefrontPanel = null;
		while (m_CoveredPanels.Count > 0)
		{
			DialogBase covered = m_CoveredPanels[m_CoveredPanels.Count - 1];
			m_CoveredPanels.RemoveAt(m_CoveredPanels.Count - 1);
			if (covered != null && covered.IsOpening())
			{
				m_ForefrontPanel = covered;
				break;
			}
		}
	}

	/// <summary>Forgets the covered dialogs; the one in front stays.</summary>
	public void ClearStack()
	{
		m_CoveredPanels.Clear();
	}

	public bool HasOpenedDialog(DialogBase dialog)
	{
		if (dialog == null)
		{
			return false;
		}
		return dialog == ForefrontPanel || m_CoveredPanels.Contains(dialog);
	}

	public bool IsForefront(DialogBase dialog)
	{
		return dialog != null && dialog == ForefrontPanel;
	}

	public bool IsShowingDialog()
	{
		return ForefrontPanel != null;
	}
}
