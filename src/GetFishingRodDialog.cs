/*
 * Dialog shown when a rod is obtained. SetUp fills the icon and the name from the item. Opening
 * shows a clacker particle effect and plays the rod-get sound. Closing first asks the shop to open
 * its equip speech dialog, then hides the particles and deactivates the dialog.
 */
using UnityEngine;

public class GetFishingRodDialog : DialogBase {

	public override void ButtonReleased(ButtonManager iButton)
	{
		// Buttons are matched by GameObject name. Only "CloseButton" does anything.
		switch (iButton.name)
		{
            case "CloseButton":
				UIController.CloseDialog(transform.name, "CloseGetFishingRodDialog", null);
				break;
		}
	}

    protected override void StartOpen()
    {
        UIController.sInstance.ShowClackerParticle(this.transform);

        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.RodGet, -1);
    }

    protected override void Open() { }
	protected override void FinishOpen() { }
	protected override void Opened()
	{
		CheckTouch();
	}

    protected override void StartClose()
    {
		ShopDialog.sInstance.OpenEquipSpeechDialog();
    }

    protected override void Close() { }
	protected override void FinishClose()
	{
		UIController.sInstance.HideClackerParticle();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 引数に応じて必要な値をセットアップする。
	/// </summary>
	/// <param name="item"> 入手した竿。 </param>
	public void SetUp(ItemList item)
	{
        transform.FindChild("Item").GetComponent<ItemIconSprite>().SetSprite(item, null);
		// The rod enum's name is used as the text key for its display name.
		transform.FindChild("Name").GetComponent<TextMeshHelper>().SetTextByKeyString(item.ToString(), true, string.Empty);
	}

	/// <summary>
	/// ダイアログ内のお金表示を取得するか
	/// </summary>
	/// <returns><c>true</c> if this instance is money enable; otherwise, <c>false</c>.</returns>
	public override bool IsMoneyEnable()
	{
		return false;
	}
}
