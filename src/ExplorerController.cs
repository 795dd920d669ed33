/*
 * Scene singleton that connects the explorer facility to save data and the server. When function
 * info loads, it reveals the explorer locater if the function is unlocked or recorded in prefs.
 * Save data comes in through SetSaveDataToBroken and SetSaveDataToExploring and goes out through
 * GetBrokenInfo and GetExploringInfo, which read the broken cave and the ExplorerManager.
 * sendExploringRubyRequest resets the static lottery fields, and its callbacks fill them in.
 * ExplorerManager.GetDeliverables waits on GetRequestFinished until one of those callbacks sets
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 探索所。
/// </summary>
public class ExplorerController : MonoBehaviour {

	private const FunctionType m_MyFunctionType = FunctionType.EXPLORER;
	/// <summary>
	/// Assigned in Awake, so any access before this object wakes sees null; if there are two
	/// instances, the later Awake wins.
	/// </summary>
	public static ExplorerController sInstance;

	[SerializeField]
	private GameObject m_ExplorerLocater;
	[SerializeField]
	private GameObject m_ExplorerCave;
	[SerializeField]
	private ExtendBuildingObject m_BrokenExplorerCave;
	[SerializeField]
	private ExplorerManager m_ExplorerManager;

	/// <summary>
	/// These fields are static so ExplorerManager's coroutine can read them through the static
	/// getters; they describe only the most recent lottery request.
	/// </summary>
	private static bool m_GetRuby = false;
	private static int m_GetRubyCount = 0;
	private static bool m_RequestFinished = false;

	private ExplorerController() {}

	/// <summary>
	/// Awake.
	/// </summary>
	void Awake() {
		sInstance = this;
	}

	private void UnlockExplorer() {
		m_ExplorerLocater.SetActive(true);
	}

	/// <summary>
	/// Raises the function info loaded event.
	/// </summary>
	public void OnFunctionInfoLoaded() {
		// An already unlocked function only needs the locater shown.
		if (FunctionController.I.IsFunctionUnlocked(m_MyFunctionType)) {
			UnlockExplorer();
			return;
		} 

		// If prefs record the function but the unlocked list doesn't, it is added to that list
		// before the locater is shown.
		if (FunctionController.I.HasPrefsAccessorFunction(m_MyFunctionType)) {
			FunctionController.I.AddUnlockedFunction(m_MyFunctionType);
			UnlockExplorer();
			return;
		}
	}

	/// <summary>
	/// Raises the friend function info loaded event.
	/// </summary>
	public void OnFriendFunctionInfoLoaded() {
		// The friend variant checks prefs only and never adds to the unlocked list.
		if (FunctionController.I.HasPrefsAccessorFunction(m_MyFunctionType)) {
			UnlockExplorer();
		} 
	}
		
	public static void SetLetteryRubyResult (bool result) {
		m_GetRuby = result;
	}

	public static bool GetLotteryRubyResult () {
		return m_GetRuby;
	}

	public static int GetLotteryRubyCount () {
		return m_GetRubyCount;
	}

	public static bool GetRequestFinished () {
		return m_RequestFinished;
	}

	public static Transform GetScoopFactory() {
		// Looks up a hierarchy path under the root object named Game. If no object has that name,
		// GameObject.Find returns null and the .transform access throws; if the path is missing,
		// FindChild returns null.
		return GameObject.Find("Game").transform.FindChild("ExplorerLocater/ExplorerCave/SCOOPFACTORY");
	}

	public void SetSaveDataToBroken (long startTime, bool hasExtended) {
		m_BrokenExplorerCave.SetSaveData(startTime, hasExtended);
		// The extended flag decides which of the two cave objects is active, broken or working.
		if(hasExtended) {
			UnlockExploring();
		} else {
			LockExploring();
		}
	}

	public ExplorerModel.BrokenInfo GetBrokenInfo () {
		ExplorerModel.BrokenInfo info = new ExplorerModel.BrokenInfo();
		// The start time is saved as a string; SetSaveDataToBroken takes it back as a long.
		info.extendStartTime = m_BrokenExplorerCave.GetExtendStartTime().ToString();
		info.hasExtended = m_BrokenExplorerCave.HasExtended();
		return info;
	}

	public void LockExploring() {
		m_BrokenExplorerCave.gameObject.SetActive(true);
		m_ExplorerCave.gameObject.SetActive(false);
	}

	public void UnlockExploring() {
		m_BrokenExplorerCave.gameObject.SetActive(false);
		m_ExplorerCave.gameObject.SetActive(true);
	}

	public bool HasExtended () {
		return m_BrokenExplorerCave.HasExtended();
	}

	public void SetSaveDataToExploring (string item, string time, List<string> deliverables, bool isExploring) {
        // An empty item or the name "NONE" means no saved dig, and the manager is left untouched.
        if (string.IsNullOrEmpty(item) || ItemList.NONE.ToString() == item) {
            return;
        }
		m_ExplorerManager.m_ExplorerItem = GameController.GetItemNameByName(item);
		m_ExplorerManager.m_ExplorerTime = ExplorerParameterSettingsUtil.I.SetExploringTime(m_ExplorerManager.m_ExplorerItem);
		// long.Parse throws FormatException if the saved time isn't a whole number.
		m_ExplorerManager.m_StartExplorerTime = long.Parse(time);
		// Restored deliverables are appended to whatever the manager's list already holds.
		foreach (string deliverable in deliverables) {
			m_ExplorerManager.m_DeliverableItems.Add(GameController.GetItemNameByName(deliverable));
		}

		// Saved deliverables mean the dig had already ended, so FinishExploring puts the manager
		// in FINISH with its sandbag showing.
		if (m_ExplorerManager.m_DeliverableItems.Count != 0) {
			m_ExplorerManager.FinishExploring();
		}

		if (isExploring) {
			// A cat is reassigned through CatController, and one Exploring call sets the flag so
			// Update keeps driving the dig each frame.
			m_ExplorerManager.m_Cat = CatController.ResumeExplorer(m_ExplorerManager);
			m_ExplorerManager.Exploring();
		}
	}

	public ExplorerModel.ExploringInfo GetExploringInfo () {
		ExplorerModel.ExploringInfo info = new ExplorerModel.ExploringInfo();
		info.item = m_ExplorerManager.m_ExplorerItem.ToString();
		info.time = m_ExplorerManager.m_StartExplorerTime.ToString();
		foreach (ItemList deliverable in m_ExplorerManager.m_DeliverableItems) {
			info.deliverables.Add(deliverable.ToString());
		}

		// isExploring is set only in EXPLORING state, not in FINISH or NONE.
		if (m_ExplorerManager.m_ExplorerState == ExplorerManager.ExplorerState.EXPLORING) {
			info.isExploring = true;
		}

		return info;
	}

	public void sendExploringRubyRequest () {
		SetLetteryRubyResult(false);
		// Clearing these before sending means a waiting GetDeliverables blocks until this
		// request's own callback runs.
		m_RequestFinished = false;
		m_GetRubyCount = 0;
		Singleton<HTTPRequest2>.I.RequestAPI<ExplorerRubyLotteryModel>("/explorer/rubylottery",
			new APISuccess<ExplorerRubyLotteryModel>((result) => {
				if(result != null) {
					Debug.Log("[exploringRuby]" + result.IS_WIN);
					Debug.Log("[exploringRubyCount]" + result.RUBY_COUNT);
					SetLetteryRubyResult(result.IS_WIN);
					m_RequestFinished = true;
					if(result.IS_WIN) {
						m_GetRubyCount = result.RUBY_COUNT;
					} else {
						m_GetRubyCount = 0;
					}
				} else {
					// A null result counts as a loss but still sets finished, so the waiting
					// coroutine moves on.
					SetLetteryRubyResult(false);
					m_RequestFinished = true;
					m_GetRubyCount = 0;
				}
				SetConnectionIcon(true);
			}),
			() => {
				Debug.Log("[exploringRuby]network error");
				SetLetteryRubyResult(false);
				m_RequestFinished = true;
				m_GetRubyCount = 0;
				SetConnectionIcon(true);
				return;
			},
			null,
			true
		);
	}

	void SetConnectionIcon(bool flag) {
		WebRequest.sInstance.m_VisibleConnectingPanel = flag;
	}
}
