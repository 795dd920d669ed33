using System.Collections;
using UnityEngine;

/// <summary>
/// A running tutorial: its progress through its steps and what a step does. A step speaks, points
/// with the arrows, opens an explaining panel, moves the camera, or waits for the player (the
/// shop to open, an item to be tapped and bought, a bought object to be placed, a popup to open,
/// a building to be finished); a finished wait goes on to the next step. Going to a step clears
/// the arrows and the wait. The game's reports (the On... calls) come through the controller;
/// a tutorial whose IsAbort answers true ends. TutorialBase2 maps the progress to its steps.
/// </summary>
public abstract class TutorialBase : MonoBehaviour
{
	/// <summary>The camera size for looking closely at an object.</summary>
	public const float NEAR_CAMERA_SIZE = 6.0f;

	private enum WaitType
	{
		NONE,
		SHOP_OPEN,
		SHOP_ITEM,
		SHOP_ACCEPT,
		PLACE_OBJECT,
		POPUP_OPEN,
		POPUP_ITEM,
		TAP_BUTTON,
		BUILD_COMPLETION,
	}

	public TutorialLine line;

	private Tutorial m_Data;
	private int m_Progress = 0;
	private bool m_Running = false;
	/// <summary>Counts the steps gone to, so that what a step left pending does not reach a later one.</summary>
	private int m_StepToken = 0;

	/// <summary>Counts the moves asked for, so that only the latest pending move is made.</summary>
	private int m_MoveToken = 0;

	private WaitType m_Wait = WaitType.NONE;
	private string m_WaitName = null;
	private bool m_WaitAccept = false;
	private bool m_ArrowOnAccept = false;
	private ShopType m_WaitShopType;
	private Tutorial.PopupType m_WaitPopup;
	private Tutorial.BuildingType m_WaitBuilding;
	private Tutorial.ButtonType m_WaitButton;
	private ObjectManager m_PlacingObject = null;
	private int m_PlacedCount = 0;
	private bool m_ForceDisposition = false;
	private ProcessingFacilityManager m_WaitFacility = null;
	private bool m_FacilityWasBaking = false;
	private TreeManager m_WaitTree = null;

	/// <summary>How many steps a closed popup or shop sends the tutorial back (1 unless a step says).</summary>
	public int PrevTutorialOffset { get; set; }

	public Tutorial Data
	{
		get { return m_Data; }
	}

	public string TutorialName
	{
		get { return (m_Data != null) ? m_Data.Name : string.Empty; }
	}

	public int Progress
	{
		get { return m_Progress; }
	}

	public bool IsRunning
	{
		get { return m_Running; }
	}

	/// <summary>Runs the step progress (a step a saved game stopped at when resumed).</summary>
	public void Begin(Tutorial data, TutorialLine tutorialLine, int progress, bool resumed)
	{
		m_Data = data;
		line = tutorialLine;
		m_Running = true;
		m_Progress = progress;
		OnBegin();
		if (resumed)
		{
			OnTutorialResume(progress);
		}
		else
		{
			OnTutorialStart();
		}
		if (!m_Running)
		{
			return;
		}
		if (IsAbort())
		{
			End();
			return;
		}
		GoTo(progress);
	}

	#region Progress

	public void NextTutorial()
	{
		NextTutorial(0f);
	}

	/// <summary>Goes to the next step after delay seconds.</summary>
	public void NextTutorial(float delay)
	{
		MoveTutorial(m_Progress + 1, delay);
	}

	public void MoveTutorial(int progress)
	{
		MoveTutorial(progress, 0f);
	}

	/// <summary>Goes to the step progress after delay seconds; a later call replaces a pending one.</summary>
	public void MoveTutorial(int progress, float delay)
	{
		if (!m_Running)
		{
			return;
		}
		m_MoveToken++;
		if (delay > 0f || TutorialController.IsPlayingEffect || TutorialLine.IsStopped)
		{
			StartCoroutine(_MoveLater(m_MoveToken, progress, delay));
			return;
		}
		GoTo(progress);
	}

	/// <summary>The move waits for its time, and while a ceremony plays or the tutorials are stopped.</summary>
	private IEnumerator _MoveLater(int token, int progress, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		while (TutorialController.IsPlayingEffect || TutorialLine.IsStopped)
		{
			yield return null;
		}
		if (m_Running && token == m_MoveToken)
		{
			GoTo(progress);
		}
	}

	/// <summary>Ends the tutorial for good.</summary>
	public void QuitTutorial()
	{
		End();
	}

	/// <summary>A resumed game starts again at this step.</summary>
	public void SaveProgress()
	{
		if (m_Running)
		{
			TutorialController.SaveProgress(TutorialName, m_Progress);
		}
	}

	private void GoTo(int progress)
	{
		if (!m_Running)
		{
			return;
		}
		m_MoveToken++;
		m_Progress = Mathf.Max(0, progress);
		m_StepToken++;
		PrevTutorialOffset = 1;
		ClearWait();
		if (line != null)
		{
			line.DeactiveAll();
		}
		if (!RunStep(m_Progress))
		{
			// Past the last step.
			End();
		}
	}

	private void End()
	{
		if (!m_Running)
		{
			return;
		}
		if (m_ForceDisposition)
		{
			ForceDisposition();
		}
		m_Running = false;
		ClearWait();
		OnEnd();
		if (line != null && line.Controller != null)
		{
			line.Controller.Finish(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>Runs the step of that progress; false when the tutorial has no such step.</summary>
	protected abstract bool RunStep(int progress);

	/// <summary>Called when the tutorial starts running, before its first step.</summary>
	protected virtual void OnBegin()
	{
	}

	/// <summary>Called when the tutorial stops running.</summary>
	protected virtual void OnEnd()
	{
	}

	protected virtual void Update()
	{
		if (!m_Running || TutorialLine.IsStopped)
		{
			return;
		}
		if (IsAbort())
		{
			End();
			return;
		}
		UpdateWait();
	}

	#endregion

	#region What a step does

	public void Speech(Tutorial.SpeechCatType type, int number, float delay, bool waitTap)
	{
		Speech(type, number.ToString(), delay, waitTap);
	}

	/// <summary>
	/// The speaker says the speech of that name after delay seconds. With waitTap the tutorial
	/// waits for the tap that closes it; else it goes on at once and the speech stays until tapped.
	/// </summary>
	public void Speech(Tutorial.SpeechCatType type, string name, float delay, bool waitTap)
	{
		StartCoroutine(_Speech(m_StepToken, type, Tutorial.GetSpeechKey(type, name), delay, waitTap));
	}

	private IEnumerator _Speech(int token, Tutorial.SpeechCatType type, string key, float delay, bool waitTap)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		if (!m_Running || token != m_StepToken)
		{
			yield break;
		}
		line.ShowSpeech(type, GameString.GetString(key), waitTap, delegate
		{
			if (waitTap && token == m_StepToken)
			{
				NextTutorial();
			}
		});
		if (!waitTap)
		{
			NextTutorial();
		}
	}

	/// <summary>
	/// The explaining panel with its moving picture (clip of animePrefab); closing it goes on.
	/// closePopUp closes the island's popups first.
	/// </summary>
	public void OpenDialog(string titleKey, string commentKey, GameObject animePrefab, string clip, bool closePopUp = true)
	{
		if (closePopUp)
		{
			UIController.AllPopUpClose();
		}
		int token = m_StepToken;
		line.OpenPanel(titleKey, commentKey, animePrefab, clip, delegate
		{
			if (token == m_StepToken)
			{
				NextTutorial();
			}
		});
	}

	public void MoveCamera(Vector3 position)
	{
		GameCamera.MoveHighSpeed(position, -1f, null);
	}

	public void MoveCamera(Vector3 position, float size)
	{
		GameCamera.MoveHighSpeed(position, size, null);
	}

	/// <summary>The arrow over an object of the island.</summary>
	public void ActiveArrowOnField(Transform target)
	{
		ActiveArrowOnField(target, Vector3.zero);
	}

	public void ActiveArrowOnField(Transform target, Vector3 offset)
	{
		line.ActiveGameArrow(offset, target);
	}

	/// <summary>The arrow at a point of the island.</summary>
	public void ActiveGameArrow(Vector3 position)
	{
		line.ActiveGameArrow(position);
	}

	/// <summary>
	/// Points at the shop button and goes on when the shop opens; the shop then shows the shelf of
	/// that kind of goods.
	/// </summary>
	public void SetArrowOnShopButtonAndWait(ShopType shopType)
	{
		m_WaitShopType = shopType;
		if (TutorialUtility.IsShopOpen())
		{
			NextTutorial();
			return;
		}
		if (line.Controller.m_ShopButton != null)
		{
			line.Controller.ActiveShopButton();
			line.ActiveUIArrow(Vector3.zero, line.Controller.m_ShopButton.transform);
		}
		m_Wait = WaitType.SHOP_OPEN;
	}

	/// <summary>
	/// Points at the item in the open shop and goes on when it is tapped; with waitAccept then at
	/// the shopkeeper's buy button (arrowOnAccept) until the item is bought. scrollToItem brings the
	/// item into view. A closed shop sends the tutorial back to its shop button step.
	/// </summary>
	public void SetArrowOnShopItemAndWait(string itemName, bool waitAccept, bool arrowOnAccept = true, bool scrollToItem = false)
	{
		m_Wait = WaitType.SHOP_ITEM;
		m_WaitName = itemName;
		m_WaitAccept = waitAccept;
		m_ArrowOnAccept = arrowOnAccept;
		if (!TutorialUtility.IsShopOpen())
		{
			return;
		}
		if (scrollToItem)
		{
			ShopDialog.sInstance.AutoScrollToItem((int)GameController.GetItemNameByName(itemName));
		}
		PointShopItem();
	}

	private void PointShopItem()
	{
		Transform item = TutorialUtility.IsShopOpen() ? ShopDialog.sInstance.GetItemTransform(m_WaitName) : null;
		if (item != null)
		{
			line.ActiveUIArrow(Vector3.zero, item);
		}
	}

	/// <summary>
	/// Goes on when the bought object is placed. A cancelled placing sends the tutorial back; when
	/// the tutorial ends while the object is still being placed, it is put where it stands.
	/// </summary>
	public void WaitPurchaseObjectIfEndForceDisposition(string itemName)
	{
		WaitPlaceObject(itemName);
		m_ForceDisposition = true;
	}

	/// <summary>Goes on when the object is put down (the decide button of the placing).</summary>
	public void WaitDecideButton(string itemName)
	{
		WaitPlaceObject(itemName);
	}

	private void WaitPlaceObject(string itemName)
	{
		m_Wait = WaitType.PLACE_OBJECT;
		m_WaitName = itemName;
		m_PlacingObject = null;
		m_PlacedCount = TutorialUtility.CountPlacedObjects(itemName);
	}

	/// <summary>Goes on when a building of that kind is finished.</summary>
	public void WaitBuildCompletion(Tutorial.BuildingType type)
	{
		m_Wait = WaitType.BUILD_COMPLETION;
		m_WaitBuilding = type;
	}

	/// <summary>Points at an object of the island and goes on when its popup (of that name, any when null) opens.</summary>
	public void ActiveArrowAndWaitPopupOpen(Tutorial.PopupType type, Transform target, Vector3 offset, string popupName)
	{
		line.ActiveGameArrow(offset, target);
		m_Wait = WaitType.POPUP_OPEN;
		m_WaitPopup = type;
		m_WaitName = popupName;
		if (TutorialUtility.IsPopUpOpen(type, popupName))
		{
			NextTutorial();
		}
	}

	/// <summary>
	/// Points at an item of the open popup and goes on when it is used: a facility starts making
	/// it, a tree starts growing. A closed popup sends the tutorial back.
	/// </summary>
	public void ActiveArrowOnPopupItemAndWait(Tutorial.PopupType type, string itemName)
	{
		m_Wait = WaitType.POPUP_ITEM;
		m_WaitPopup = type;
		m_WaitName = itemName;
		WatchPopUp(type);
		Transform item = TutorialUtility.GetPopUpItem(type, itemName);
		if (item != null)
		{
			line.ActiveUIArrow(Vector3.zero, item);
		}
	}

	/// <summary>Points at a button and goes on when what it does has happened.</summary>
	public void ActiveArrowAndWaitTapButton(Tutorial.ButtonType type)
	{
		m_Wait = WaitType.TAP_BUTTON;
		m_WaitButton = type;
		switch (type)
		{
		case Tutorial.ButtonType.FACILITY_COOK:
			WatchPopUp(Tutorial.PopupType.FACILITY);
			Transform root = TutorialUtility.GetPopUpRoot(Tutorial.PopupType.FACILITY);
			if (root != null)
			{
				line.ActiveUIArrow(Vector3.zero, root);
			}
			break;
		}
	}

	private void WatchPopUp(Tutorial.PopupType type)
	{
		m_WaitFacility = null;
		m_WaitTree = null;
		switch (type)
		{
		case Tutorial.PopupType.FACILITY:
			m_WaitFacility = TutorialUtility.GetOpenFacility();
			m_FacilityWasBaking = m_WaitFacility != null && m_WaitFacility.IsBaking;
			break;
		case Tutorial.PopupType.TREE:
			m_WaitTree = (GrowMeter.sInstance != null) ? GrowMeter.sInstance.Tree : null;
			break;
		}
	}

	private void ClearWait()
	{
		m_Wait = WaitType.NONE;
		m_WaitName = null;
		m_PlacingObject = null;
		m_ForceDisposition = false;
		m_WaitFacility = null;
		m_WaitTree = null;
	}

	private void WaitDone()
	{
		m_Wait = WaitType.NONE;
		m_ForceDisposition = false;
		NextTutorial();
	}

	/// <summary>Back by PrevTutorialOffset steps, to the step that opened what was closed.</summary>
	private void GoBack()
	{
		MoveTutorial(m_Progress - PrevTutorialOffset);
	}

	private void UpdateWait()
	{
		switch (m_Wait)
		{
		case WaitType.SHOP_ITEM:
			// Re-placed every frame: the item's row may be built (by the auto-scroll) after its stand-in was pointed at.
			PointShopItem();
			break;
		case WaitType.PLACE_OBJECT:
			ObjectManager moving = ObjectManager.m_MovingObject;
			if (moving != null && TutorialUtility.IsNamed(moving, m_WaitName))
			{
				m_PlacingObject = moving;
			}
			if ((m_PlacingObject != null && m_PlacingObject != ObjectManager.m_MovingObject && m_PlacingObject.IsFixed())
			||	TutorialUtility.CountPlacedObjects(m_WaitName) > m_PlacedCount)
			{
				WaitDone();
			}
			break;
		case WaitType.POPUP_ITEM:
			if (m_WaitPopup == Tutorial.PopupType.FACILITY && m_WaitFacility != null && m_WaitFacility.IsBaking && !m_FacilityWasBaking)
			{
				WaitDone();
			}
			else if (m_WaitPopup == Tutorial.PopupType.TREE && m_WaitTree != null
			&&	(m_WaitTree.m_State == TreeManager.TreeState.Step2 || m_WaitTree.m_State == TreeManager.TreeState.Step3))
			{
				WaitDone();
			}
			break;
		case WaitType.TAP_BUTTON:
			// Cooking is decided when the panel closes on a facility that is making something.
			if (m_WaitButton == Tutorial.ButtonType.FACILITY_COOK && !UIController.IsOpenProcessingFacilityUI()
			&&	m_WaitFacility != null && m_WaitFacility.IsBaking)
			{
				WaitDone();
			}
			break;
		}
	}

	private void ForceDisposition()
	{
		m_ForceDisposition = false;
		if (m_PlacingObject != null && m_PlacingObject == ObjectManager.m_MovingObject && TouchController.sInstance != null)
		{
			TouchController.sInstance.OnPushDecideButton();
		}
	}

	#endregion

	#region What the player does

	/// <summary>True ends the tutorial; asked before every frame and at the start.</summary>
	public virtual bool IsAbort()
	{
		return false;
	}

	public virtual void OnTutorialStart()
	{
	}

	public virtual void OnTutorialResume(int progress)
	{
	}

	/// <summary>The server skips this tutorial for the player.</summary>
	public virtual void OnTutorialSkipFromServer()
	{
		QuitTutorial();
	}

	public virtual void OnOpenShopDialog()
	{
		if (m_Wait == WaitType.SHOP_OPEN)
		{
			if (ShopDialog.sInstance != null)
			{
				ShopDialog.sInstance.AutoScrollToCategory(m_WaitShopType.ToString());
			}
			WaitDone();
		}
		else if (m_Wait == WaitType.SHOP_ITEM)
		{
			PointShopItem();
		}
	}

	public virtual void OnCloseShopDialog()
	{
		if (m_Wait == WaitType.SHOP_ITEM || m_Wait == WaitType.SHOP_ACCEPT)
		{
			GoBack();
		}
	}

	public virtual void OnShopButtonReleased(string buttonName, string itemName, bool akindo)
	{
		if (itemName != m_WaitName)
		{
			return;
		}
		if (m_Wait == WaitType.SHOP_ITEM && !akindo)
		{
			if (!m_WaitAccept)
			{
				WaitDone();
				return;
			}
			m_Wait = WaitType.SHOP_ACCEPT;
			line.DeactiveUIArrow();
			if (m_ArrowOnAccept && TutorialUtility.IsShopOpen() && ShopDialog.sInstance.AkindoDialog != null)
			{
				line.ActiveUIArrow(Vector3.zero, ShopDialog.sInstance.AkindoDialog.m_BuyButton.transform);
			}
		}
		else if ((m_Wait == WaitType.SHOP_ACCEPT || (m_Wait == WaitType.SHOP_ITEM && m_WaitAccept)) && akindo && !(DialogBase.sInstance is CautionDialog))
		{
			WaitDone();
		}
	}

	public virtual void OnAssistButtonCancel(ObjectManager target)
	{
		if (m_Wait == WaitType.PLACE_OBJECT && target != null && TutorialUtility.IsNamed(target, m_WaitName))
		{
			m_ForceDisposition = false;
			GoBack();
		}
	}

	public virtual void OnBuildCompletion(Tutorial.BuildingType type)
	{
		if (m_Wait == WaitType.BUILD_COMPLETION && m_WaitBuilding == type)
		{
			WaitDone();
		}
	}

	public virtual void OnPopUpOpen(Tutorial.PopupType type, string name)
	{
		if (m_Wait == WaitType.POPUP_OPEN && m_WaitPopup == type && (m_WaitName == null || m_WaitName == name))
		{
			WaitDone();
		}
	}

	public virtual void OnPopUpClose(Tutorial.PopupType type)
	{
		if (m_Wait == WaitType.POPUP_ITEM && m_WaitPopup == type)
		{
			GoBack();
		}
		else if (m_Wait == WaitType.TAP_BUTTON && type == Tutorial.PopupType.FACILITY
		&&		 (m_WaitFacility == null || !m_WaitFacility.IsBaking))
		{
			GoBack();
		}
	}

	public virtual void OnFinishOpenDialog(string dialogName)
	{
	}

	public virtual void OnPurchaseNewCat(Character character)
	{
	}

	public virtual void OnSeed(FieldManager field, ItemList item)
	{
	}

	public virtual void OnHarvest(FieldManager field)
	{
	}

	public virtual void OnTreeGrowStart(TreeManager tree)
	{
	}

	public virtual void OnGrowth(TreeManager tree)
	{
	}

	public virtual void OnGrowth(AnimalManager animal)
	{
	}

	public virtual void OnCompletionItem(ItemList item)
	{
	}

	public virtual void OnClearOrder(OrderIsland1CharaManager cat)
	{
	}

	public virtual void OnCancelOrder(OrderIsland1CharaManager cat)
	{
	}

	public virtual void OnCatByebye()
	{
	}

	public virtual void OnPreOpenPlayerShop()
	{
	}

	public virtual void OnOpenPlayerShop()
	{
	}

	#endregion
}
