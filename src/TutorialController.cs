using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Nyanko;

/// <summary>
/// Runs the tutorials. Each tutorial of the list starts on its island once its time has come
/// (Tutorial.CanStart) and runs as a TutorialBase on an object of its own with its TutorialLine;
/// several may run at once. Which tutorials have ended and where a tutorial saved its progress is
/// kept in PlayerPrefs, so a tutorial resumes where it saved. The game reports what the player does
/// through the static On... calls, which go to every running tutorial. Also shows the speeches
/// the game asks for (SetSpeech), moves the camera for the game's sequences and shows the screen's
/// shop and order line buttons once the player's level allows them.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public delegate void SpeechCallBack(GameObject speech);

	private static TutorialController s_Instance = null;

	/// <summary>The order line button stays hidden (on the second island until its tutorial opens it).</summary>
	public static bool IsOrderLineButtonLock = false;

	private const string SAVE_KEY = "Tutorial";
	/// <summary>Levels from which the shop and the order line open.</summary>
	private const int SHOP_BUTTON_LEVEL = 2;
	private const int ORDER_LINE_BUTTON_LEVEL = 5;
	/// <summary>The shop sells axes and pickaxes from this level on.</summary>
	private const int TOOL_SHOP_LEVEL = 6;

	// The speakers' balloons.
	public GameObject m_SpeechCat = null;
	public GameObject m_SpeechAkindo = null;
	public GameObject m_SpeechTailor = null;
	public GameObject m_SpeechRedEpronCat = null;
	public GameObject m_SpeechCustomer = null;
	public GameObject m_SpeechCustomerNoImage = null;

	public GameObject m_GameArrowPrefab = null;
	public GameObject m_UIArrowPrefab = null;
	public GameObject m_UIBoxPrefab = null;
	/// <summary>The explaining panel, with "Title" and "Comment" labels and an "Anime" holder.</summary>
	public GameObject m_PanelPrefab = null;

	// The moving pictures of the explaining panels.
	public GameObject m_animeBananaPrefab = null;
	public GameObject m_animeLongTapNyankoPrefab = null;
	public GameObject m_bakeryPrefab = null;
	public GameObject m_animeHowToFishingPrefab = null;
	public GameObject m_animeEquipRodPrefab = null;
	public GameObject m_animeFightFishPrefab = null;

	// The screen's buttons.
	public GameObject m_ShopButton = null;
	public GameObject m_OrderLineButton = null;

	private static readonly Tutorial[] TUTORIALS = new Tutorial[]
	{
		// First island.
		new Tutorial("Bakery", "Tutorial_Bakery", MAP_TYPE.FIRST_MAP, null, ItemList.BAKERY),
		new Tutorial("CreateBread", "Tutorial_CreateBread", MAP_TYPE.FIRST_MAP, "Bakery", ItemList.NONE),
		new Tutorial("Banana", "Tutorial_Banana", MAP_TYPE.FIRST_MAP, null, ItemList.BANANATREE),
		new Tutorial("BananaWatering", "Tutorial_BananaWatering", MAP_TYPE.FIRST_MAP, "Banana", ItemList.NONE),
		new Tutorial("BananaComplete", "Tutorial_BananaComplete", MAP_TYPE.FIRST_MAP, "BananaWatering", ItemList.NONE),
		new Tutorial("Bee", "Tutorial_Beekeeping", MAP_TYPE.FIRST_MAP, null, ItemList.APIARY),
		new Tutorial("BeeComplete", "Tutorial_BeeComplete", MAP_TYPE.FIRST_MAP, "Bee", ItemList.NONE),
		new Tutorial("BeeComplete2", "Tutorial_BeeComplete2", MAP_TYPE.FIRST_MAP, null, ItemList.APIARY),
		new Tutorial("Ax", "Tutorial_Ax", MAP_TYPE.FIRST_MAP, null, ItemList.AX, () => PlayerController.GetLevel() >= TOOL_SHOP_LEVEL),
		new Tutorial("BuyAccessoryShop", "Tutorial_BuyAccessoryShop", MAP_TYPE.FIRST_MAP, null, ItemList.ACCESSORYSHOP),
		new Tutorial("LetsFishing", "Tutorial_LetsFishing", MAP_TYPE.FIRST_MAP, null, ItemList.NONE, IsFishingUnlocked),
		new Tutorial("FishingEquipRod", "Tutorial_FishingEquipRod", MAP_TYPE.FIRST_MAP, "LetsFishing", ItemList.NONE),
		new Tutorial("FishingCreateBait", "Tutorial_FishingCreateBait", MAP_TYPE.FIRST_MAP, "FishingEquipRod", ItemList.NONE),
		new Tutorial("FishingOrderComplete", "Tutorial_FishingOrderComplete", MAP_TYPE.FIRST_MAP, "FishingCreateBait", ItemList.NONE),
		new Tutorial("FishingLostBait", "Tutorial_FishingLostBait", MAP_TYPE.FIRST_MAP, "FishingCreateBait", ItemList.NONE),
		new Tutorial("FishingRepairRod", "Tutorial_FishingRepairRod", MAP_TYPE.FIRST_MAP, "FishingEquipRod", ItemList.NONE),
		new Tutorial("FishingBuyRod", "Tutorial_FishingBuyRod", MAP_TYPE.FIRST_MAP, "FishingEquipRod", ItemList.NONE, null, true),
		new Tutorial("LetsFishery", "Tutorial_LetsFishery", MAP_TYPE.FIRST_MAP, null, ItemList.NONE, IsFisheryUnlocked),
		new Tutorial("RepairFishery", "Tutorial_RepairFishery", MAP_TYPE.FIRST_MAP, "LetsFishery", ItemList.NONE),
		new Tutorial("LevelUpFishery", "Tutorial_LevelUpFishery", MAP_TYPE.FIRST_MAP, "LetsFishery", ItemList.NONE),
		new Tutorial("LetsExplorer", "Tutorial_LetsExplorer", MAP_TYPE.FIRST_MAP, null, ItemList.ZOO_LORITUSU, IsExplorerUnlocked),
		// Second island.
		new Tutorial("Island2_Opening1", "Tutorial_Island2_Opening1", MAP_TYPE.SECOND_MAP, null, ItemList.NONE),
		new Tutorial("Island2_Opening2", "Tutorial_Island2_Opening2", MAP_TYPE.SECOND_MAP, "Island2_Opening1", ItemList.NONE),
		new Tutorial("Island2_Opening3", "Tutorial_Island2_Opening3", MAP_TYPE.SECOND_MAP, "Island2_Opening2", ItemList.NONE),
		new Tutorial("Island2_Opening5", "Tutorial_Island2_Opening5", MAP_TYPE.SECOND_MAP, "Island2_Opening3", ItemList.NONE),
		new Tutorial("Island2_NewCat", "Tutorial_Island2_NewCat", MAP_TYPE.SECOND_MAP, "Island2_Opening3", ItemList.NONE),
		new Tutorial("Island2_MakeoverShop", "Tutorial_Island2_MakeoverShop", MAP_TYPE.SECOND_MAP, "Island2_Opening3", ItemList.NONE),
		new Tutorial("Island2_CruiseShip", "Tutorial_Island2_CruiseShip", MAP_TYPE.SECOND_MAP, "Island2_Opening3", ItemList.NONE),
	};

	private static SaveData s_SaveData = null;
	private static bool s_PlayingEffect = false;

	private readonly List<TutorialBase> m_Running = new List<TutorialBase>();
	private readonly List<TapWait> m_TapWaits = new List<TapWait>();
	private readonly HashSet<string> m_Broken = new HashSet<string>();
	private int m_ModalCount = 0;
	private int m_ButtonLevel = -1;
	private bool m_FacilityPopupOpen = false;
	private bool m_TreePopupOpen = false;

	/// <summary>The scene's controller; one is made when the scene has none.</summary>
	public static TutorialController sInstance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameObject("TutorialController").AddComponent<TutorialController>();
			}
			return s_Instance;
		}
	}

	/// <summary>The opening ceremony of a building plays; tutorials wait with their next step.</summary>
	public static bool IsPlayingEffect
	{
		get { return s_PlayingEffect; }
	}

	void Awake()
	{
		s_Instance = this;
		// The saved tutorials are read again from the device when the scene starts.
		s_SaveData = null;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	void Update()
	{
		UpdateTapWaits();
		if (!IsGameReady())
		{
			return;
		}
		if (FriendIslandController.In())
		{
			return;
		}
		UpdateButtons();
		if (TutorialLine.IsStopped)
		{
			return;
		}
		UpdatePopUps();
		// One tutorial starts at a time, and none while a speech or panel waits for its tap.
		if (m_ModalCount > 0)
		{
			return;
		}
		foreach (Tutorial tutorial in TUTORIALS)
		{
			if (!tutorial.ByCall && CanBegin(tutorial) && tutorial.CanStart(PlayerController.sInstance.GetMapType()))
			{
				Begin(tutorial);
				return;
			}
		}
	}

	private static bool IsGameReady()
	{
		return GameController.sInstance != null && PlayerController.sInstance != null && SaveDataManager.GetLoadFinishFlag();
	}

	#region Start and end

	/// <summary>A tutorial this version does not hold counts as ended.</summary>
	public static bool IsTutorialEnd(string name)
	{
		return Save().ended.Contains(name) || Array.Find(TUTORIALS, t => t.Name == name) == null;
	}

	/// <summary>The running tutorial of that name, or null.</summary>
	public static TutorialBase GetRunningTutorial(string name)
	{
		if (s_Instance == null)
		{
			return null;
		}
		foreach (TutorialBase tutorial in s_Instance.m_Running)
		{
			if (tutorial != null && tutorial.TutorialName == name)
			{
				return tutorial;
			}
		}
		return null;
	}

	/// <summary>Starts a tutorial that the game calls for, when its turn has come; true when it runs.</summary>
	public static bool StartTutorial(string name)
	{
		if (s_Instance == null || !IsGameReady() || TutorialLine.IsStopped || FriendIslandController.In())
		{
			return false;
		}
		Tutorial tutorial = Array.Find(TUTORIALS, t => t.Name == name);
		if (tutorial == null || !s_Instance.CanBegin(tutorial) || !tutorial.CanStart(PlayerController.sInstance.GetMapType()))
		{
			return false;
		}
		return s_Instance.Begin(tutorial) != null;
	}

	private bool CanBegin(Tutorial tutorial)
	{
		return !IsTutorialEnd(tutorial.Name) && GetRunningTutorial(tutorial.Name) == null && !m_Broken.Contains(tutorial.Name);
	}

	private TutorialBase Begin(Tutorial tutorial)
	{
		Type type = tutorial.StepType;
		if (type == null || !typeof(TutorialBase).IsAssignableFrom(type))
		{
			Debug.LogError("TutorialController: no steps " + tutorial.ClassName + " for " + tutorial.Name);
			m_Broken.Add(tutorial.Name);
			return null;
		}
		GameObject obj = new GameObject(tutorial.ClassName);
		obj.transform.parent = transform;
		TutorialLine line = obj.AddComponent<TutorialLine>();
		line.Controller = this;
		TutorialBase step = (TutorialBase)obj.AddComponent(type);
		m_Running.Add(step);
		int progress;
		bool resumed = TryGetProgress(tutorial.Name, out progress);
		step.Begin(tutorial, line, resumed ? progress : 0, resumed);
		return step;
	}

	/// <summary>The tutorial has ended; it never starts again.</summary>
	public void Finish(TutorialBase tutorial)
	{
		m_Running.Remove(tutorial);
		SaveData data = Save();
		if (!data.ended.Contains(tutorial.TutorialName))
		{
			data.ended.Add(tutorial.TutorialName);
		}
		data.progress.RemoveAll(p => p.name == tutorial.TutorialName);
		Write();
		Destroy(tutorial.gameObject);
	}

	public static void SaveProgress(string name, int progress)
	{
		SaveData data = Save();
		Progress saved = data.progress.Find(p => p.name == name);
		if (saved == null)
		{
			saved = new Progress();
			saved.name = name;
			data.progress.Add(saved);
		}
		saved.value = progress;
		Write();
	}

	private static bool TryGetProgress(string name, out int progress)
	{
		Progress saved = Save().progress.Find(p => p.name == name);
		progress = (saved != null) ? saved.value : 0;
		return saved != null;
	}

	private static SaveData Save()
	{
		if (s_SaveData == null)
		{
			string cache = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
			s_SaveData = string.IsNullOrEmpty(cache) ? null : JSONSerializer.Deserialize<SaveData>(cache);
			if (s_SaveData == null)
			{
				s_SaveData = new SaveData();
			}
			if (s_SaveData.ended == null)
			{
				s_SaveData.ended = new List<string>();
			}
			if (s_SaveData.progress == null)
			{
				s_SaveData.progress = new List<Progress>();
			}
		}
		return s_SaveData;
	}

	private static void Write()
	{
		PlayerPrefs.SetString(SAVE_KEY, JSONSerializer.Serialize(Save()));
	}

	private static bool IsFishingUnlocked()
	{
		return FishingController.sInstance != null
			&& PlayerController.GetLevel() >= FishingController.sInstance.m_TutorialParam.UnlockLevel;
	}

	private static bool IsFisheryUnlocked()
	{
		return FisheryController.sInstance != null && FisheryController.sInstance.m_HasExtended;
	}

	private static bool IsExplorerUnlocked()
	{
		return ExplorerController.sInstance != null && FunctionController.I.IsFunctionUnlocked(FunctionType.EXPLORER);
	}

	#endregion

	#region What the player does

	private static void Each(Action<TutorialBase> action)
	{
		if (s_Instance == null || TutorialLine.IsStopped)
		{
			return;
		}
		foreach (TutorialBase tutorial in s_Instance.m_Running.ToArray())
		{
			if (tutorial != null && tutorial.IsRunning)
			{
				action(tutorial);
			}
		}
	}

	/// <summary>A running tutorial guides an order, so the order's items are not dragged.</summary>
	public static bool PlayingOrderTutorial()
	{
		if (s_Instance == null)
		{
			return false;
		}
		foreach (TutorialBase tutorial in s_Instance.m_Running)
		{
			if (tutorial != null && tutorial.IsRunning && tutorial.Data.IsOrder)
			{
				return true;
			}
		}
		return false;
	}

	public static void OnOpenShopDialog()
	{
		Each(t => t.OnOpenShopDialog());
	}

	public static void OnCloseShopDialog()
	{
		Each(t => t.OnCloseShopDialog());
	}

	/// <summary>A shop item (akindo false) or the shopkeeper's buy button (akindo true) was tapped.</summary>
	public static void OnShopButtonReleased(string buttonName, string itemName, bool akindo)
	{
		Each(t => t.OnShopButtonReleased(buttonName, itemName, akindo));
	}

	/// <summary>Placing an object was cancelled.</summary>
	public static void OnAssistButtonCancel(ObjectManager target)
	{
		Each(t => t.OnAssistButtonCancel(target));
	}

	public static void OnFinishOpenDialog(string dialogName)
	{
		Each(t => t.OnFinishOpenDialog(dialogName));
	}

	public static void OnPurchaseNewCat(Character character)
	{
		Each(t => t.OnPurchaseNewCat(character));
	}

	public static void OnSeed(FieldManager field, ItemList item)
	{
		Each(t => t.OnSeed(field, item));
	}

	public static void OnHarvest(FieldManager field)
	{
		Each(t => t.OnHarvest(field));
	}

	public static void OnTreeGrowStart(TreeManager tree)
	{
		Each(t => t.OnTreeGrowStart(tree));
	}

	public static void OnGrowth(TreeManager tree)
	{
		Each(t => t.OnGrowth(tree));
	}

	public static void OnGrowth(AnimalManager animal)
	{
		Each(t => t.OnGrowth(animal));
	}

	public static void OnCompletionItem(ItemList item)
	{
		Each(t => t.OnCompletionItem(item));
	}

	public static void OnBuildCompletion(Tutorial.BuildingType type)
	{
		Each(t => t.OnBuildCompletion(type));
	}

	public static void OnClearOrder(OrderIsland1CharaManager cat)
	{
		Each(t => t.OnClearOrder(cat));
	}

	public static void OnCancelOrder(OrderIsland1CharaManager cat)
	{
		Each(t => t.OnCancelOrder(cat));
	}

	/// <summary>A customer was sent away from the order line.</summary>
	public static void CatByebye()
	{
		Each(t => t.OnCatByebye());
	}

	public static void OnPreOpenPlayerShop()
	{
		Each(t => t.OnPreOpenPlayerShop());
	}

	public static void OnOpenPlayerShop()
	{
		Each(t => t.OnOpenPlayerShop());
	}

	public static void OnStartEffect()
	{
		s_PlayingEffect = true;
	}

	public static void OnStopEffect()
	{
		s_PlayingEffect = false;
	}

	/// <summary>The popups open and close outside the tutorials; their changes go to the tutorials.</summary>
	private void UpdatePopUps()
	{
		bool facilityOpen = UIController.IsOpenProcessingFacilityUI();
		if (facilityOpen != m_FacilityPopupOpen)
		{
			m_FacilityPopupOpen = facilityOpen;
			if (facilityOpen)
			{
				ProcessingFacilityManager facility = TutorialUtility.GetOpenFacility();
				string facilityName = (facility != null) ? facility.name : null;
				Each(t => t.OnPopUpOpen(Tutorial.PopupType.FACILITY, facilityName));
			}
			else
			{
				Each(t => t.OnPopUpClose(Tutorial.PopupType.FACILITY));
			}
		}
		GrowMeter meter = GrowMeter.sInstance;
		bool treeOpen = meter != null && meter.gameObject.activeInHierarchy && meter.Tree != null;
		if (treeOpen != m_TreePopupOpen)
		{
			m_TreePopupOpen = treeOpen;
			if (treeOpen)
			{
				string treeName = meter.Tree.name;
				Each(t => t.OnPopUpOpen(Tutorial.PopupType.TREE, treeName));
			}
			else
			{
				Each(t => t.OnPopUpClose(Tutorial.PopupType.TREE));
			}
		}
	}

	#endregion

	#region Screen

	public void SetMoveCamera(Vector3 position, float size)
	{
		GameCamera.MoveHighSpeed(position, size, null);
	}

	public void ActiveShopButton()
	{
		if (m_ShopButton != null)
		{
			m_ShopButton.SetActive(true);
		}
	}

	public void ActiveOrderLineButton()
	{
		if (m_OrderLineButton != null && !IsOrderLineButtonLock)
		{
			m_OrderLineButton.SetActive(true);
		}
	}

	/// <summary>The buttons are set by the level at the start and opened when a level reaches them.</summary>
	private void UpdateButtons()
	{
		int level = PlayerController.GetLevel();
		if (level == m_ButtonLevel)
		{
			return;
		}
		bool first = m_ButtonLevel < 0;
		m_ButtonLevel = level;
		if (first)
		{
			IsOrderLineButtonLock = PlayerController.sInstance.IsSecondMap() && !IsTutorialEnd("Island2_Opening3");
			if (m_ShopButton != null)
			{
				m_ShopButton.SetActive(level >= SHOP_BUTTON_LEVEL);
			}
			if (m_OrderLineButton != null)
			{
				m_OrderLineButton.SetActive(level >= ORDER_LINE_BUTTON_LEVEL && !IsOrderLineButtonLock);
			}
			return;
		}
		if (level >= SHOP_BUTTON_LEVEL)
		{
			ActiveShopButton();
		}
		if (level >= ORDER_LINE_BUTTON_LEVEL)
		{
			ActiveOrderLineButton();
		}
	}

	public GameObject GetSpeechPrefab(Tutorial.SpeechCatType type)
	{
		switch (type)
		{
		case Tutorial.SpeechCatType.AKINDO:
			return m_SpeechAkindo;
		case Tutorial.SpeechCatType.TAILOR:
			return m_SpeechTailor;
		case Tutorial.SpeechCatType.RED_EPRON_CAT:
			return m_SpeechRedEpronCat;
		case Tutorial.SpeechCatType.CUSTOMER_PATTERN006:
			return m_SpeechCustomer;
		case Tutorial.SpeechCatType.CUSTOMER_PATTERN006_NO_IMG:
			return m_SpeechCustomerNoImage;
		}
		return m_SpeechCat;
	}

	/// <summary>
	/// Shows the text of key, with the names of the items filled in, in a balloon after delay; a
	/// tap hands the balloon to callback (destroys it when there is none).
	/// </summary>
	public void SetSpeech(GameObject speechPrefab, SpeechCallBack callback, string key, float delay, params string[] itemNames)
	{
		StartCoroutine(_SetSpeech(speechPrefab, callback, key, delay, itemNames));
	}

	private IEnumerator _SetSpeech(GameObject speechPrefab, SpeechCallBack callback, string key, float delay, string[] itemNames)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		string text = GameString.GetString(key);
		if (itemNames != null && itemNames.Length > 0)
		{
			object[] names = new object[itemNames.Length];
			for (int i = 0; i < itemNames.Length; i++)
			{
				names[i] = GameString.GetString(itemNames[i], false, true);
			}
			try
			{
				text = string.Format(text, names);
			}
			catch (FormatException)
			{
				Debug.LogWarning("TutorialController: text of " + key + " does not take the names");
			}
		}
		GameObject speech = CreateSpeech(speechPrefab, text, transform);
		WaitTap(speech, true, delegate
		{
			if (callback != null)
			{
				callback(speech);
			}
			else
			{
				Destroy(speech);
			}
		});
	}

	/// <summary>A balloon (the prefab's, or a plain one) that shows text.</summary>
	public GameObject CreateSpeech(GameObject prefab, string text, Transform parent)
	{
		GameObject speech = (prefab != null) ? (GameObject)Instantiate(prefab) : new GameObject();
		speech.name = "TutorialSpeech";
		speech.transform.parent = parent;
		speech.SetActive(true);
		SetLabel(speech, null, text);
		if (speech.GetComponent<SpeechManager>() == null)
		{
			speech.AddComponent<SpeechManager>();
		}
		return speech;
	}

	/// <summary>The explaining panel (the prefab's, or a plain one) with its moving picture playing.</summary>
	public GameObject CreatePanel(string title, string comment, GameObject animePrefab, string clip, Transform parent)
	{
		GameObject panel = (m_PanelPrefab != null) ? (GameObject)Instantiate(m_PanelPrefab) : new GameObject();
		panel.name = "TutorialPanel";
		panel.transform.parent = parent;
		panel.SetActive(true);
		SetLabel(panel, "Title", title);
		SetLabel(panel, "Comment", comment);
		if (animePrefab != null)
		{
			GameObject anime = (GameObject)Instantiate(animePrefab);
			anime.name = animePrefab.name;
			Transform holder = panel.transform.FindChild("Anime");
			anime.transform.parent = (holder != null) ? holder : panel.transform;
			anime.transform.localPosition = Vector3.zero;
			anime.SetActive(true);
			TutorialAnimeBase picture = anime.GetComponentInChildren<TutorialAnimeBase>(true);
			if (picture != null)
			{
				picture.Play(clip);
			}
			else if (!string.IsNullOrEmpty(clip))
			{
				Animation animation = anime.GetComponentInChildren<Animation>(true);
				if (animation != null && animation.GetClip(clip) != null)
				{
					animation.Play(clip);
				}
			}
		}
		return panel;
	}

	/// <summary>Sets the label named name (the first label when null), making one when there is none.</summary>
	private static void SetLabel(GameObject root, string name, string text)
	{
		Transform target = root.transform;
		if (name != null)
		{
			target = root.transform.FindChild(name);
			if (target == null)
			{
				target = new GameObject(name).transform;
				target.parent = root.transform;
			}
		}
		TextMeshHelper helper = target.GetComponentInChildren<TextMeshHelper>(true);
		if (helper != null)
		{
			helper.SetText(text);
			return;
		}
		TextMesh mesh = target.GetComponentInChildren<TextMesh>(true);
		if (mesh == null)
		{
			mesh = target.gameObject.AddComponent<TextMesh>();
		}
		mesh.text = text;
	}

	#endregion

	#region Taps

	/// <summary>
	/// The next tap on the screen closes obj (the newest shown first) and calls onTap; a modal one
	/// holds the island's touches meanwhile.
	/// </summary>
	public void WaitTap(GameObject obj, bool modal, Action onTap)
	{
		TapWait wait = new TapWait();
		wait.m_Object = obj;
		wait.m_Modal = modal;
		wait.m_OnTap = onTap;
		wait.m_Frame = Time.frameCount;
		m_TapWaits.Add(wait);
		if (modal)
		{
			m_ModalCount++;
			TouchController.m_TouchableFlag = false;
		}
	}

	public void CancelTap(GameObject obj)
	{
		for (int i = m_TapWaits.Count - 1; i >= 0; i--)
		{
			if (m_TapWaits[i].m_Object == obj)
			{
				Release(i);
			}
		}
	}

	private void Release(int index)
	{
		TapWait wait = m_TapWaits[index];
		m_TapWaits.RemoveAt(index);
		if (wait.m_Modal && --m_ModalCount <= 0)
		{
			m_ModalCount = 0;
			TouchController.m_TouchableFlag = true;
		}
	}

	private void UpdateTapWaits()
	{
		for (int i = m_TapWaits.Count - 1; i >= 0; i--)
		{
			if (m_TapWaits[i].m_Object == null)
			{
				Release(i);
			}
		}
		if (!IsTapped())
		{
			return;
		}
		// A balloon shown in this frame waits for the next tap.
		for (int i = m_TapWaits.Count - 1; i >= 0; i--)
		{
			TapWait wait = m_TapWaits[i];
			if (wait.m_Frame < Time.frameCount && wait.m_Object.activeInHierarchy)
			{
				Release(i);
				if (wait.m_OnTap != null)
				{
					wait.m_OnTap();
				}
				return;
			}
		}
	}

	private static bool IsTapped()
	{
		if (Input.touchCount > 0)
		{
			return Input.GetTouch(0).phase == TouchPhase.Ended;
		}
		return Input.GetMouseButtonUp(0);
	}

	private class TapWait
	{
		public GameObject m_Object;
		public bool m_Modal;
		public Action m_OnTap;
		public int m_Frame;
	}

	#endregion

	/// <summary>ended: the tutorials that ended; progress: where a running one saved its step.</summary>
	[Serializable]
	public class SaveData
	{
		public List<string> ended = new List<string>();
		public List<Progress> progress = new List<Progress>();
	}

	[Serializable]
	public class Progress
	{
		public string name;
		public int value;
	}
}
