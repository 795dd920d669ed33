using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen of the game: keeps the dialogs by name and opens and closes them, and drives the
/// screen's own parts (counters, badges, the experience gauge, the facility panel, the fishing
/// buttons, effects). Dialogs register themselves (AddToDialogList); one not registered is looked
/// for under this object, then made from Resources/Dialog/&lt;name&gt;.
/// Arguments given to OpenDialog reach the dialog as a SetParameter(object[]) message.
/// </summary>
public class UIController : MonoBehaviour
{
	public enum BadgeType
	{
		NORMAL,
		NEW,
	}

	private const string OPEN_ANIMATION = "OpenDialog";
	private const string CLOSE_ANIMATION = "CloseDialog";
	private const string DIALOG_PATH = "Dialog/";

	public static UIController sInstance = null;

	private static Dictionary<string, GameObject> s_DialogList = new Dictionary<string, GameObject>();

	public Camera m_UICamera;
	public exSpriteBorder m_BackGround;
	/// <summary>Where the icons of gained items fly to.</summary>
	public Transform m_ShutterIcon;
	public GameObject m_ExperienceGauge;
	public exAtlas m_UIAtlas;
	public GameObject m_ColorfulStarParticle;

	[SerializeField]
	private GameObject m_ClackerParticle = null;
	[SerializeField]
	private GameObject m_UINamePlate = null;
	[SerializeField]
	private GameObject m_NormalUI = null;
	[SerializeField]
	private GameObject m_FishingUI = null;
	[SerializeField]
	private GameObject m_FishingRodButton = null;
	[SerializeField]
	private ProcessingFacilityUI m_FacilityUI = null;
	[SerializeField]
	private GameObject m_PresentIcon = null;
	/// <summary>Takes the player home from a friend's island; shown only there.</summary>
	[SerializeField]
	private GameObject m_HomeButton = null;
	/// <summary>The buttons of the player's own island (shop, friends, account, settings, ...); hidden on a friend's island.</summary>
	[SerializeField]
	private GameObject[] m_OwnIslandButtons = new GameObject[0];
	/// <summary>The shop button's badges, one for each BadgeType.</summary>
	[SerializeField]
	private GameObject[] m_ShopBadges = new GameObject[0];
	[SerializeField]
	private TextMeshHelper m_MoneyText = null;
	[SerializeField]
	private TextMeshHelper m_RubyText = null;
	[SerializeField]
	private TextMeshHelper m_CatCountText = null;
	[SerializeField]
	private TextMeshHelper m_LevelText = null;
	[SerializeField]
	private exSpriteBase m_ExperienceBar = null;
	[SerializeField]
	private ItemIconSprite m_HarvestItemIcon = null;
	[SerializeField]
	private TextMeshHelper m_HarvestItemCountText = null;
	[SerializeField]
	private ItemIconSprite m_ExplorerToolIcon = null;
	[SerializeField]
	private TextMeshHelper m_ExplorerToolCountText = null;

	private GameObject m_ClackerInstance = null;

	void Awake()
	{
		sInstance = this;
		if (m_UICamera == null)
		{
			m_UICamera = UICamera.Get();
		}
		if (m_HomeButton != null)
		{
			m_HomeButton.SetActive(FriendIslandController.In());
		}
		foreach (GameObject button in m_OwnIslandButtons)
		{
			button.SetActive(!FriendIslandController.In());
		}
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	void Update()
	{
		// The shown money runs on to the player's money, a tenth of the gap a frame.
		PlayerController player = PlayerController.sInstance;
		int gap = player.m_Money - player.m_DummyMoney;
		if (gap != 0)
		{
			PlayerController.AddDummyMoney((gap / 10 != 0) ? gap / 10 : Math.Sign(gap), false);
		}
		if (m_MoneyText != null)
		{
			m_MoneyText.SetText(Util.Number2StringComma(player.m_DummyMoney));
		}
		if (m_RubyText != null)
		{
			m_RubyText.SetText(Util.Number2StringComma(player.m_Ruby));
		}
	}

	/// <summary>The screen's buttons: the waiting customers, the shop, friends, the account, the way home and the settings.</summary>
	public void ButtonReleased(ButtonManager iButton)
	{
		switch (iButton.name)
		{
		case "OrderLineButton":
			OpenDialog(OrderLineDialog.DIALOG_NAME);
			break;
		case "ShopButton":
			// Not over an object being placed: that is set down and paid, or given back, first.
			if (!TouchController.GetMovingModeFlag())
			{
				OpenDialog("DialogSHOP");
			}
			break;
		case "FriendButton":
			OpenDialog("DialogFriend");
			break;
		case "FriendIslandButton":
			OpenDialog("DialogMoveFriendIsland", false);
			break;
		case "FriendListButton":
			WebRequest.sInstance.GetFriendList(result => OpenDialog("DialogSearchMeowing", result.friends), null);
			break;
		case "AccountButton":
			OpenDialog("DialogModelChange");
			break;
		case "HomeButton":
			FriendIslandController.BackToHome(false);
			break;
		case "SettingButton":
			OpenDialog(SettingDialog.DIALOG_NAME);
			break;
		default:
			return;
		}
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonTap);
	}

	#region Dialogs

	public static void AddDialog(GameObject dialog)
	{
		if (dialog != null)
		{
			s_DialogList[dialog.name] = dialog;
		}
	}

	/// <summary>The dialog object of that name, or null.</summary>
	public static GameObject _GetDialog(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		GameObject dialog;
		if (s_DialogList.TryGetValue(name, out dialog) && dialog != null)
		{
			return dialog;
		}
		if (sInstance != null)
		{
			Transform child = FindChildDeep(sInstance.transform, name);
			if (child != null)
			{
				s_DialogList[name] = child.gameObject;
				return child.gameObject;
			}
			GameObject prefab = Resources.Load(DIALOG_PATH + name) as GameObject;
			if (prefab != null)
			{
				dialog = (GameObject)Instantiate(prefab);
				dialog.name = name;
				dialog.transform.SetParent(sInstance.transform, false);
				dialog.SetActive(false);
				s_DialogList[name] = dialog;
				return dialog;
			}
		}
		return null;
	}

	public static T GetDialog<T>(string name) where T : Component
	{
		GameObject dialog = _GetDialog(name);
		return (dialog != null) ? dialog.GetComponent<T>() : null;
	}

	/// <summary>Opens a dialog in front; args go to its SetParameter.</summary>
	public static void OpenDialog(string name, params object[] args)
	{
		GameObject dialog = _GetDialog(name);
		if (dialog == null)
		{
			Debug.LogWarning("Dialog not found: " + name);
			return;
		}
		dialog.SetActive(true);
		if (args != null && args.Length > 0)
		{
			dialog.SendMessage("SetParameter", args, SendMessageOptions.DontRequireReceiver);
		}

		DialogBase dialogBase = dialog.GetComponent<DialogBase>();
		if (dialogBase != null)
		{
			AddRubyDialog addRuby = dialogBase as AddRubyDialog;
			if (addRuby != null)
			{
				// The ruby shop opens itself once its price list has come.
				addRuby.SetItemList();
			}
			else
			{
				dialogBase.PlayOpenAnimation(OPEN_ANIMATION, dialogBase);
			}
			return;
		}
		PanelManager panel = dialog.GetComponent<PanelManager>();
		if (panel != null)
		{
			panel.PlayOpenAnimation(OPEN_ANIMATION, panel);
		}
	}

	/// <summary>Closes a dialog; afterClose runs when it has closed (at once when it is not open).</summary>
	public static void CloseDialog(string name, Action afterClose = null)
	{
		GameObject dialog = _GetDialog(name);
		if (dialog == null || !dialog.activeInHierarchy)
		{
			if (afterClose != null)
			{
				afterClose();
			}
			return;
		}
		DialogBase dialogBase = dialog.GetComponent<DialogBase>();
		if (dialogBase != null)
		{
			dialogBase.CloseDialog(afterClose);
			return;
		}
		PanelManager panel = dialog.GetComponent<PanelManager>();
		if (panel != null)
		{
			panel.PlayCloseAnimation(CLOSE_ANIMATION, afterClose);
			return;
		}
		dialog.SetActive(false);
		if (afterClose != null)
		{
			afterClose();
		}
	}

	/// <summary>Closes a dialog and then sends message to receiver (to the dialog when null).</summary>
	public static void CloseDialog(string name, string message, GameObject receiver)
	{
		GameObject dialog = _GetDialog(name);
		CloseDialog(name, () =>
		{
			GameObject target = (receiver != null) ? receiver : dialog;
			if (target != null && !string.IsNullOrEmpty(message))
			{
				target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		});
	}

	/// <summary>Closes the popups over the island: the grow meter and the facility panel.</summary>
	public static void AllPopUpClose()
	{
		if (GrowMeter.sInstance != null)
		{
			GrowMeter.sInstance.CountFlag = false;
			GrowMeter.sInstance.gameObject.SetActive(false);
		}
		CloseFacility();
	}

	public static void OpenCautionDialog(CautionDialog.CautionType type, Dictionary<string, int> param = null)
	{
		CautionDialog dialog = GetDialog<CautionDialog>(CautionDialog.DIALOG_NAME);
		if (dialog == null)
		{
			Debug.LogWarning("Caution: " + type);
			return;
		}
		dialog.SetCaution(type, param);
		OpenDialog(CautionDialog.DIALOG_NAME);
	}

	/// <summary>No cat is free for the work.</summary>
	public static void OpenCatEmptyDialog()
	{
		OpenCautionDialog(CautionDialog.CautionType.CAT_EMPTY);
	}

	/// <summary>Only one rod is repaired at a time: tells which rod is under repair.</summary>
	public static void OpenCautionDialogOfExistRepair(ItemList rod, ItemList repairingRod)
	{
		Dictionary<string, int> param = new Dictionary<string, int>();
		param.Add("RodId", (int)rod);
		param.Add("RepairingRodId", (int)repairingRod);
		OpenCautionDialog(CautionDialog.CautionType.EXIST_REPAIR, param);
	}

	/// <summary>A message with one OK button; onClose runs when it is closed.</summary>
	public static IEnumerator OpenOkDialog(string title, string message, Action onClose, Action onOpen, bool smallText)
	{
		// Waits for a caution already showing, which the message would replace.
		CautionDialog dialog = GetDialog<CautionDialog>(CautionDialog.DIALOG_NAME);
		while (dialog != null && dialog.IsOpening())
		{
			yield return null;
		}
		if (dialog == null)
		{
			Debug.LogWarning("Message: " + message);
			if (onClose != null)
			{
				onClose();
			}
			yield break;
		}
		dialog.SetMessage(title, message, onClose, smallText);
		OpenDialog(CautionDialog.DIALOG_NAME);
		if (onOpen != null)
		{
			onOpen();
		}
	}

	public static void OpenOkDialogStartCoroutine(string title, string message, Action onClose, Action onOpen, bool smallText)
	{
		if (sInstance == null)
		{
			Debug.LogWarning("Message: " + message);
			if (onClose != null)
			{
				onClose();
			}
			return;
		}
		sInstance.StartCoroutine(OpenOkDialog(title, message, onClose, onOpen, smallText));
	}

	/// <summary>A server error: its message (error[1]), or the generic one.</summary>
	public static void OpenNetworkErrorDialog(List<string> error, Action onClose)
	{
		string message = (error != null && error.Count > 1) ? error[1] : GameString.GetString("NETWORK_ERROR_FATAL");
		OpenOkDialogStartCoroutine(string.Empty, message, onClose, null, false);
	}

	/// <summary>
	/// Asks to spend rubies: rubyCount for the target's own wait (skip), allRubyCount for every
	/// wait of its kind (0: not offered); count is how many waits the skip covers, which the
	/// targets log themselves.
	/// </summary>
	public static void OpenUseRubyDialog(int rubyCount, GameObject target, CautionDetailType type, int allRubyCount = 0, int count = 1)
	{
		UseRubyDialog dialog = GetDialog<UseRubyDialog>(UseRubyDialog.DIALOG_NAME);
		if (dialog == null)
		{
			Debug.LogWarning("Use ruby dialog not found");
			return;
		}
		dialog.SetUp(rubyCount, target, type, allRubyCount, count);
		OpenDialog(UseRubyDialog.DIALOG_NAME);
	}

	public static void OpenPasswordDialog(Action onSuccess)
	{
		OpenDialog("DialogPassword", onSuccess);
	}

	public static void OpenHardProtectionDialog(string message, int unlockLimitYen)
	{
		OpenDialog("DialogHardProtection", message, unlockLimitYen);
	}

	/// <summary>A help page of the server in the web view dialog.</summary>
	public static void OpenWebView(string path)
	{
		OpenDialog("DialogNews", path);
	}

	public void OpenNewsDialog(string path)
	{
		OpenWebView(path);
	}

	public static void OpenCustomerBookDialog()
	{
		OpenDialog("DialogCustomerBook");
	}

	/// <summary>The order of a cat at the island-1 shop (its cat or chara manager).</summary>
	public static void OpenShopOrderDialog(MonoBehaviour cat)
	{
		OpenDialog("DialogShopOrder", cat);
	}

	/// <summary>The order of the customer at the island-2 shop.</summary>
	public static void OpenShopOrderDialog(OrderShopModel.CustomerData customer)
	{
		OpenDialog("DialogShopOrderIsland2", customer);
	}

	public ShopOrderDialog GetShopOrderDialog()
	{
		return GetDialog<ShopOrderDialog>("DialogShopOrder");
	}

	/// <summary>Takes the order line list away at once, without its close animation.</summary>
	public void CloseShopLineDialogNonAnimation()
	{
		GameObject dialog = _GetDialog("DialogOrderLine");
		if (dialog == null || !dialog.activeInHierarchy)
		{
			return;
		}
		DialogBase dialogBase = dialog.GetComponent<DialogBase>();
		if (dialogBase != null)
		{
			dialogBase.CloseNonAnimation();
			return;
		}
		PanelManager panel = dialog.GetComponent<PanelManager>();
		if (panel != null)
		{
			panel.CloseNonAnimation();
		}
	}

	/// <summary>Refreshes the order line list when it shows.</summary>
	public static void UpdateOrderLineList()
	{
		GameObject dialog = _GetDialog("DialogOrderLine");
		if (dialog != null && dialog.activeInHierarchy)
		{
			dialog.SendMessage("UpdateOrderLineList", SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void OpenGetFishingRodDialog(ItemList rod)
	{
		GetFishingRodDialog dialog = GetDialog<GetFishingRodDialog>("DialogGetFishingRod");
		if (dialog == null)
		{
			return;
		}
		dialog.gameObject.SetActive(true);
		dialog.SetUp(rod);
		OpenDialog("DialogGetFishingRod");
	}

	public static void OpenFishingLevelUpDialog(Action onClose)
	{
		OpenDialog("DialogFishingLevelUp", onClose);
	}

	public static void OpenFishingExtendDialog(ExtendBuildingObject extend)
	{
		OpenDialog("DialogFishingExtend", extend);
	}

	public static void OpenExplorerExtendDialog(ExtendBuildingObject extend)
	{
		OpenDialog("DialogExplorerExtend", extend);
	}

	/// <summary>Shows what the explorer brought back and waits until the dialog is closed.</summary>
	public static IEnumerator OpenExplorerItemDialog(ExplorerManager explorer)
	{
		OpenDialog("DialogExplorerItem", explorer);
		GameObject dialog = _GetDialog("DialogExplorerItem");
		while (dialog != null && dialog.activeInHierarchy)
		{
			yield return null;
		}
	}

	public static void OpenDialogAccessoryShop(Character character)
	{
		OpenDialog("DialogAccessoryShop", character);
	}

	public static void OpenDialogAccessoryCloset(Character character)
	{
		OpenDialog("DialogAccessoryCloset", character);
	}

	public void OpenDialogAccessoryCopy(AccessoryDialogBase from)
	{
		OpenDialog("DialogAccessoryCopy", from);
	}

	/// <summary>The shopkeeper asks whether to buy the accessories worn on trial.</summary>
	public void OpenDialogAccessorySpeech(IEnumerable<WearAccessoryInfo> targets, Action<WearAccessoryInfo> onBought, Action onEmpty, Action onCancel)
	{
		OpenDialog("DialogAccessorySpeech", targets, onBought, onEmpty, onCancel);
	}

	/// <summary>Closes a dialog, then opens the accessory shop for a cat near the shop.</summary>
	public void OpenAccessoryShopDialogAfterClose(string closeName)
	{
		CloseDialog(closeName, () =>
		{
			foreach (AmuseBuildingManager amuse in FindObjectsOfType<AmuseBuildingManager>())
			{
				if (amuse.name == "ACCESSORYSHOP")
				{
					AccessoryUtil.OpenAccessoryShopDialog(amuse.gameObject);
					return;
				}
			}
		});
	}

	/// <summary>
	/// Closes a dialog, then opens the shop; with topPage it starts on its top page, and a category
	/// opens that category's shelves.
	/// </summary>
	public void OpenShopDialogAfterClose(string closeName, bool topPage, string category)
	{
		CloseDialog(closeName, () =>
		{
			ShopDialog shop = GetDialog<ShopDialog>("DialogSHOP");
			if (shop != null && topPage)
			{
				shop.SetNextOpenFirstShelf();
			}
			OpenDialog("DialogSHOP");
			if (shop != null && !string.IsNullOrEmpty(category))
			{
				StartCoroutine(OpenShopCategory(shop, category));
			}
		});
	}

	private IEnumerator OpenShopCategory(ShopDialog shop, string category)
	{
		// The shelves are built when the shop starts opening.
		while (shop.GetState() == PanelState.START_OPEN)
		{
			yield return null;
		}
		shop.OnTappedCategoryButton(category);
	}

	#endregion

	#region Screen

	/// <summary>Closes the item shutter: it slides off the screen.</summary>
	public static void CloseShutter(bool immediately)
	{
		if (ShutterParentManager.sInstance != null)
		{
			ShutterParentManager.sInstance.Close();
		}
	}

	public void HideUINamePlate()
	{
		if (m_UINamePlate != null)
		{
			m_UINamePlate.SetActive(false);
		}
	}

	/// <summary>Free cats over all cats.</summary>
	public static void SetCatCount()
	{
		if (sInstance == null || sInstance.m_CatCountText == null)
		{
			return;
		}
		sInstance.m_CatCountText.SetText(PlayerController.GetFreeCatCount() + "/" + PlayerController.GetAllCatCount());
	}

	/// <summary>The crop just harvested and how many the player has.</summary>
	public static void SetHarvestItemCount(ItemList item)
	{
		if (sInstance == null)
		{
			return;
		}
		SetItemCount(sInstance.m_HarvestItemIcon, sInstance.m_HarvestItemCountText, item);
	}

	/// <summary>The explorer's tool and how many the player has left.</summary>
	public static void SetExplorerToolItemCount(ItemList tool)
	{
		if (sInstance == null)
		{
			return;
		}
		SetItemCount(sInstance.m_ExplorerToolIcon, sInstance.m_ExplorerToolCountText, tool);
	}

	private static void SetItemCount(ItemIconSprite icon, TextMeshHelper text, ItemList item)
	{
		if (item == ItemList.NONE)
		{
			return;
		}
		if (icon != null)
		{
			icon.SetSprite(item);
		}
		if (text != null)
		{
			text.SetText(GetItemCountText(PlayerController.GetItemCount(item)));
		}
	}

	public static string GetItemCountText(int count)
	{
		return "×" + count.ToString();
	}

	public static void SetPresentIconVisibility(bool visible)
	{
		if (sInstance != null && sInstance.m_PresentIcon != null)
		{
			sInstance.m_PresentIcon.SetActive(visible);
		}
	}

	public static void ShopBadgeOn(int index, BadgeType type)
	{
		SetShopBadge(type, true);
	}

	public static void ShopBadgeOff(BadgeType type)
	{
		SetShopBadge(type, false);
	}

	private static void SetShopBadge(BadgeType type, bool on)
	{
		if (sInstance == null || (int)type >= sInstance.m_ShopBadges.Length || sInstance.m_ShopBadges[(int)type] == null)
		{
			return;
		}
		sInstance.m_ShopBadges[(int)type].SetActive(on);
	}

	/// <summary>Shows the experience and level as displayed (the dummy values that follow the stars).</summary>
	public static void UpdateDisplayExp()
	{
		if (sInstance == null)
		{
			return;
		}
		if (sInstance.m_LevelText != null)
		{
			sInstance.m_LevelText.SetText(PlayerController.GetDummyLevel().ToString());
		}
		if (sInstance.m_ExperienceBar != null)
		{
			int next = PlayerController.GetDummyNextLevelExperience();
			float rate = (next > 0) ? Mathf.Clamp01((float)PlayerController.GetDummyExperience() / next) : 1.0f;
			sInstance.m_ExperienceBar.scale = new Vector2(rate, 1.0f);
		}
	}

	/// <summary>Swaps the screen's buttons for the fishing ones (and the rod button with rodButton).</summary>
	public static void SetFishingUI(bool fishing, bool rodButton)
	{
		if (sInstance == null)
		{
			return;
		}
		if (sInstance.m_NormalUI != null)
		{
			sInstance.m_NormalUI.SetActive(!fishing);
		}
		if (sInstance.m_FishingUI != null)
		{
			sInstance.m_FishingUI.SetActive(fishing);
		}
		if (sInstance.m_FishingRodButton != null)
		{
			sInstance.m_FishingRodButton.SetActive(fishing && rodButton);
		}
	}

	/// <summary>Opens the grow meter beside an extension under work.</summary>
	public static void GrowMeterActiveOn(ExtendBuildingObject extend, Vector3 position)
	{
		GrowMeter meter = GrowMeter.sInstance;
		if (meter == null)
		{
			return;
		}
		meter.ResetManager();
		meter.ExtendBuilding = extend;
		meter.transform.position = position;
		meter.CountFlag = true;
		meter.gameObject.SetActive(true);
	}

	#endregion

	#region Facility

	public static void SetFacility(ProcessingFacilityManager facility)
	{
		if (sInstance == null || sInstance.m_FacilityUI == null)
		{
			return;
		}
		sInstance.m_FacilityUI.gameObject.SetActive(true);
		sInstance.m_FacilityUI.UISet(facility);
		// The stock shutter shows with the panel, by count until a product is queued.
		if (ShutterParentManager.sInstance != null)
		{
			ShutterParentManager.sInstance.Open();
			ShutterParentManager.sInstance.SetStepSort(false);
			ShutterNormalManager.sInstance.SetInnerShutter();
		}
	}

	/// <summary>Shows the queue of a facility when its panel is open.</summary>
	public static void SetFacilityReserve(List<ItemList> waitItems, ProcessingFacilityManager facility)
	{
		if (IsOpenProcessingFacilityUI() && sInstance.m_FacilityUI.m_Manager == facility)
		{
			sInstance.m_FacilityUI.SetWaitFrame(waitItems);
		}
	}

	public static void CloseFacility()
	{
		if (IsOpenProcessingFacilityUI())
		{
			sInstance.m_FacilityUI.gameObject.SetActive(false);
			CloseShutter(true);
		}
	}

	/// <summary>Closes the facility panel when it shows this facility.</summary>
	public static void CloseMineFacilityUI(ProcessingFacilityManager facility)
	{
		if (IsOpenProcessingFacilityUI() && sInstance.m_FacilityUI.m_Manager == facility)
		{
			CloseFacility();
		}
	}

	public static bool IsOpenProcessingFacilityUI()
	{
		return sInstance != null && sInstance.m_FacilityUI != null && sInstance.m_FacilityUI.gameObject.activeInHierarchy;
	}

	#endregion

	#region Effects

	/// <summary>Fires the party popper over parent (over the screen when null).</summary>
	public void ShowClackerParticle(Transform parent = null)
	{
		HideClackerParticle();
		if (m_ClackerParticle == null)
		{
			return;
		}
		m_ClackerInstance = (GameObject)Instantiate(m_ClackerParticle);
		m_ClackerInstance.transform.parent = (parent != null) ? parent : transform;
		m_ClackerInstance.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		m_ClackerInstance.SetActive(true);
	}

	public void HideClackerParticle()
	{
		if (m_ClackerInstance != null)
		{
			Destroy(m_ClackerInstance);
			m_ClackerInstance = null;
		}
	}

	/// <summary>Makes an effect under parent that removes itself after lifeTime seconds.</summary>
	public static GameObject InstantiateParticle(GameObject prefab, Transform parent, Vector3 localPosition, float lifeTime)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject particle = (GameObject)Instantiate(prefab);
		particle.transform.parent = parent;
		particle.transform.localPosition = localPosition;
		particle.SetActive(true);
		Destroy(particle, lifeTime);
		return particle;
	}

	/// <summary>Puts an item's image on a sprite at a uniform scale.</summary>
	public static void SetItemSpriteAutoScale(exSprite sprite, ItemList item, float scale)
	{
		SpriteUtility.SetItemSprite(sprite, item);
		if (sprite != null)
		{
			sprite.scale = new Vector2(scale, scale);
		}
	}

	public static void SetItemSpriteAutoScaleFromName(exSprite sprite, string textureName, float scale)
	{
		SpriteUtility.SetSpriteFromName(sprite, textureName);
		if (sprite != null)
		{
			sprite.scale = new Vector2(scale, scale);
		}
	}

	#endregion

	/// <summary>Whether an object belongs to the screen's UI (lies under this controller).</summary>
	public static bool IsUIObject(Transform obj)
	{
		return sInstance == null || obj.IsChildOf(sInstance.transform);
	}

	private static Transform FindChildDeep(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChildDeep(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
