/*
 * A dialog panel whose open and close hooks do nothing except start touch checking once fully
 * opened, and whose one handled button closes it.
 */
using UnityEngine;

/// <summary>
/// ÂêàÈñãÈ†òÂüü„ÉÄ„Ç§„Ç¢„É≠„Ç∞
/// </summary>
public class ExperienceDialog : PanelManager
{
    /// <summary>
    /// ÈñãÂßãÊôÇ
    /// </summary>
    //--------------------------------
    protected override void StartOpen()
    {
    }
    //--------------------------------
    protected override void Open()
	{
	}
    //--------------------------------
    protected override void FinishOpen()
    {
    }
    //--------------------------------
    protected override void Opened()
	{
        // CheckTouch runs only in Opened, the last open step, and not in StartOpen, Open or
        // FinishOpen.
        CheckTouch();
    }

    /// <summary>
    /// ÈñãÂßãÊôÇ
    /// </summary>
    //--------------------------------
    protected override void StartClose()
    {
    }
    //--------------------------------
    protected override void Close()
	{
	}
    //--------------------------------
    protected override void FinishClose()
    {
    }

    /// <summary>
    /// „Éú„Çø„É≥Âà§ÂÆö
    /// </summary>
    //--------------------------------
    public override void ButtonReleased( ButtonManager iButton )
	{
		switch (iButton.name)
        {
            case "CloseButton":
                // Buttons are matched by GameObject name, so this case must match the scene
                // object's name; base.name passes this dialog's own object name so UIController
                // knows which dialog to close.
                UIController.CloseDialog( base.name );
                break;

            default:
                break;
        }
    }
}
