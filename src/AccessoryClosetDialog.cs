/*
 * Runs the closet variant of the accessory dialog. On open it shows the character's name and
 * current accessories and caches each worn item's wear info by name. Button releases then do one
 * of three things: apply the cached wear to the character and close, open the copy dialog while
 * this one stays hidden, or drop the cache and switch to the shop. The registered part lists are
 * always emptied, and the assortment reload does nothing.
 */
using System.Linq;

/// <summary>
/// アクセサリクローゼットダイアログ.
/// </summary>
public class AccessoryClosetDialog : AccessoryDialogBase
{
	/// <summary>
	/// 開くタイミングで一度だけ呼ばれる.
	/// 初期化処理はここで.
	/// </summary>
	protected override void StartOpen()
	{
		base.StartOpen();

		m_CharacterName.text		= m_GameCharacter.m_NName;
		m_UICharacterAccessory.SetAccessories(m_GameCharacterAccessory.GetAccessoryList(),false);

		// つけてる装備の初期化.
		foreach (Accessory accessory in this.m_GameCharacterAccessory.GetAccessoryList())
		{
			WearAccessoryInfo info = AccessoryUtil.GetWearAccessoryInfo(accessory);
			// When two accessories resolve to the same wear name, the first one found is kept and
			// the later one is skipped; null info is ignored.
			if (info != null && !m_CachedWearingWear.ContainsKey(info.name))
			{
				m_CachedWearingWear.Add(info.name, info);
			}
		}
	}

	/// <summary>
	/// 閉じるタイミングで一度だけ呼ばれる.
	/// 終了処理はここで.
	/// </summary>
	protected override void FinishClose()
	{
		base.FinishClose();

		// キャラクターネームプレートを非表示にする
		UIController.sInstance.HideUINamePlate();
	}

	/// <summary>
	/// 選択後のアクセサリーのリスト再生成.
	/// </summary>
	protected override void ReloadAssortment()
	{
	}

	/// <summary>
	/// 登録済みのアクセサリー情報をロードする
	/// </summary>
	protected override void LoadRegisteredWearAccessoryInfo()
	{
		this.m_RegisteredRecommendParts.Clear();
		this.m_RegisteredHeadParts.Clear();
		this.m_RegisteredFaceParts.Clear();
		this.m_RegisteredBodyParts.Clear();
	}

	/// <summary>
	/// ボタンリリースイベント用通知メソッド
	/// </summary>
	/// <param name='iButton'>
	/// The released button
	/// </param>
	public override void ButtonReleased(ButtonManager iButton)
	{
		base.ButtonReleased(iButton);

		// 家に服を返して直接渡す.
		if (iButton.name == "ChangeButton")
		{
			// The base handler has already run. The early return keeps a closing dialog from also
			// reaching the copy and shop checks below.
			this.SetAccessoryToGameCharacter(this.m_CachedWearingWear.Values.ToList());
			UIController.CloseDialog(this.name);
			return;
		}
		if (iButton.name == "CopyButton")
		{
			// The copy dialog gets a reference to this dialog, which is only deactivated. Its
			// cached wear therefore survives while the copy dialog is open.
			UIController.sInstance.OpenDialogAccessoryCopy(this);
			TouchController.m_TouchableFlag = true;
			this.gameObject.SetActive(false);
		}
		else if (iButton.name == "AnchorButton_Shop")
		{
			// The cache is cleared before closing, so choices made here are not carried into the
			// shop.
			m_CachedWearingWear.Clear();
			UIController.CloseDialog(name);
			UIController.OpenDialogAccessoryShop(m_GameCharacter);
		}
	}

	/// <summary>
	/// 所持金を表示するかどうか.
	/// </summary>
	/// <returns>true:表示する false:表示しない</returns>
	public override bool IsMoneyEnable()
	{
		return true;
	}

	/// <summary>
	/// バックグラウンド有効
	/// </summary>
	public override bool IsBackgroundEnable()
	{
		return false;
	}
}
