/*
 * Runs the scene start-up for the game controller and its per-frame work. In the "Decoparts"
 * scene, Start only sets atlas compression and checks resource downloads. In other scenes it
 * preloads accessory resources, fills the order hash table and loads save data, then sets
 * island-specific state and creates scene objects. It then starts server requests, backups and
 * logs, and clears the static flags used when returning home. Update drains a queue of deferred
 * actions a few at a time, runs SecondStart once, animates the camera, handles Escape and polls
 * whether to summon the tram. Static helpers back up, register, authenticate and restore island
 * data through the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GameController : MonoBehaviour
{
	/// <summary>
	/// Set only by AdvancedBackup and cleared when the dialog opened by _BackupRoutine is
	/// dismissed; while it is true the post-start backup waits 0.2 s instead of 1 s and reports its
	/// result.
	/// </summary>
	public static bool InAdvancedBackup
	{
		get;
		private set;
	}

	/// <summary>
	/// Unity calls this once before the first Update. Save data must load before FirstObjectSet,
	/// object creation and the later server and log steps; a load failure returns early, so none of
	/// them run.
	/// </summary>
	private void Start()
	{
		if (Application.loadedLevelName == "Decoparts")
		{
			DynamicAtlas.DynamicAtlasManager.IsCompressAtlas = PrefsAccessor.GetSavingDeco();
			bool flag;
			// A false result from CheckDownLoadList starts the version dictionary download; the
			// out flag is not used here.
			if (!Singleton<ResourceManager>.I.CheckDownLoadList(out flag))
			{
				Singleton<ResourceManager>.I.DownloadVersionDicStart();
			}
		}
		else
		{
			// The returned resources are discarded, so these calls matter only for what
			// GetAccessoryResource does on its own.
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_ARM_R");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_BACK_SPECK_1");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_BACK_SPECK_2");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_BODY_2_BASE");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_CHEEKS_R");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_EAR_R");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_EYE");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_HACHI");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_LEG_FRONT");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_LEG_R");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_SABI_L");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_TAIL_BASE");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_TORA_BACK");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_TORA_HEAD");
			AccessoryResourceHolder.I.GetAccessoryResource("CLCOLOR_TORA_TAIL_1");
			// OrderHashList is static and filled only while empty, so a reloaded scene does not
			// add the same OrderId keys again, which Dictionary.Add would reject. Each order
			// param's hash is stored under its OrderId.
			if (this.m_OrderList != null && GameController.OrderHashList.Count <= 0)
			{
				ulong num = 0uL;
				for (int i = 0; i < this.m_OrderList.Param.Length; i++)
				{
					num = Island1OrderUtil.GenerateOrderHash(this.m_OrderList.Param[i]);
					GameController.OrderHashList.Add(this.m_OrderList.Param[i].OrderId, num);
				}
			}
			try
			{
				// When the flag reads true, the map loads with the second argument true and
				// FirstObjectSet places objects before the flag is written again.
				if (PrefsAccessor.GetFirstActive())
				{
					SaveDataManager.Load(GameController.m_loadMapNo, true);
					this.FirstObjectSet();
					PrefsAccessor.SetFirstActive(true);
				}
				else
				{
					SaveDataManager.Load(GameController.m_loadMapNo, false);
					// The flower dictionary save step runs only on the player's own island.
					if (!FriendIslandController.In())
					{
						SaveDataManager.StartUniteFlowerDictionarySaveData();
					}
					if (PlayerController.sInstance != null && PlayerController.sInstance.GetMapType() == MAP_TYPE.SECOND_MAP)
					{
						SystemSaveModel systemData = SaveDataManager.GetSaveData().m_commonData.systemData;
						// FirstObjectSet runs here only if the second island save exists but
						// isCreateSecondMap is still false; setting the flag stops it from
						// repeating on later starts that see the same data.
						if (!systemData.isCreateSecondMap && SaveDataManager.GetSaveData().m_secondIslandData != null)
						{
							this.FirstObjectSet();
							systemData.isCreateSecondMap = true;
						}
					}
				}
				// Both polling flags reset on every start and only the first-map branch below can
				// set them; Update reads them to decide when to summon the tram.
				this.m_isCheckSecondBuild = false;
				this.m_isCheckSecondCustomer = false;
				if (PlayerController.sInstance.GetMapType() == MAP_TYPE.FIRST_MAP)
				{
					// The dialogs returned here are discarded.
					UIController.GetDialog<ShopOrderIsland2Dialog>("DialogShopOrderIsland2");
					UIController.GetDialog<ShopOrderDialog>("DialogShopOrder");
					if (PlayerController.I.IsSecondMapOpened())
					{
						// The build check turns on when the time since leaving the second island
						// is less than its remaining work time. Example: left 100 ago with 300 of
						// work left, 100 < 300, so the check is on and Update later compares
						// elapsed time since m_startTime against 300, in GetDiffTime's units.
						SaveDataManager.IslandObjectTime timerList = SaveDataManager.GetTimerList(MAP_TYPE.SECOND_MAP);
						if (timerList != null && !timerList.isNothing)
						{
							SaveDataModel_2.SecondIslandData secondIslandData = SaveDataManager.GetSaveData().m_secondIslandData;
							if (secondIslandData != null)
							{
								long leaveTime = secondIslandData.map.leaveTime;
								this.m_otherMapBuildTimer = this.GetWorkRestTime(timerList);
								if (GameController.GetDiffTime(leaveTime) < (long)this.m_otherMapBuildTimer)
								{
									this.m_isCheckSecondBuild = true;
								}
							}
						}
						// The customer check is enabled whenever the second map is open, whatever
						// the timers say.
						this.m_isCheckSecondCustomer = true;
					}
					// Baseline Update uses to measure elapsed time for the second island build
					// check.
					this.m_startTime = GameController.GetNowTime();
				}
				if (PlayerController.sInstance.GetMapType() == MAP_TYPE.SECOND_MAP)
				{
					// The static stack table is rebuilt with thirteen entries on every second-map
					// start, each with a grid coordinate, world position and facing direction,
					// replacing any earlier array.
					GameController.island2StackInfo = new GameController.Island2StackInfo[13];
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[0], null, new Vector2Int(13, 12), new Vector3(-9.28f, -0.47f, 0.79f), Character.DIRECTION.BACK_RIGHT, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[1], null, new Vector2Int(14, 12), new Vector3(-10f, -2f, -2.01f), Character.DIRECTION.BACK_RIGHT, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[2], null, new Vector2Int(15, 12), new Vector3(-9f, -2.5f, -3.01f), Character.DIRECTION.BACK, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[3], null, new Vector2Int(16, 11), new Vector3(-8.16f, -2.99f, -5.01f), Character.DIRECTION.BACK, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[4], null, new Vector2Int(16, 10), new Vector3(-7.72f, -3.7f, -6.01f), Character.DIRECTION.BACK, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[5], null, new Vector2Int(16, 9), new Vector3(-7.39f, -4.41f, -6.01f), Character.DIRECTION.BACK, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[6], null, new Vector2Int(16, 8), new Vector3(-7.3f, -5.02f, -6.01f), Character.DIRECTION.BACK, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[7], null, new Vector2Int(15, 7), new Vector3(-7.7f, -5.69f, -6.01f), Character.DIRECTION.BACK_RIGHT, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[8], null, new Vector2Int(14, 7), new Vector3(-8.37f, -6.16f, -6.01f), Character.DIRECTION.BACK_RIGHT, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[9], null, new Vector2Int(13, 7), new Vector3(-9.05f, -6.51f, -6.01f), Character.DIRECTION.BACK_RIGHT, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[10], null, new Vector2Int(12, 7), new Vector3(-9.53f, -6.86f, -6.01f), Character.DIRECTION.BACK_RIGHT, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[11], null, new Vector2Int(11, 8), new Vector3(-10.35f, -7.04f, -6.01f), Character.DIRECTION.BACK_RIGHT, false);
					GameController.SetIsland2StackInfo(ref GameController.island2StackInfo[12], null, new Vector2Int(11, 9), new Vector3(-11.22f, -7.196f, -6.01f), Character.DIRECTION.BACK_RIGHT, false);
					UIController.GetDialog<ShopOrderIsland2Dialog>("DialogShopOrderIsland2");
					UIController.GetDialog<ShopOrderDialog>("DialogShopOrder");
					UIController.GetDialog<ShopOrderIsland2Dialog>("DialogCustomerBook");
				}
				// Reached only when the load and setup above did not throw.
				GameController.m_loadMapNo = -1;
			}
			catch (Exception ex)
			{
				// On a friend island the player is sent home. Otherwise LoadFinishFlag is cleared,
				// all save data and the error are sent to the server before the process is killed,
				// and the save is marked dirty. The return skips the rest of Start.
				Debug.LogError("errorSaveData!!   " + ex);
				if (FriendIslandController.In())
				{
					FriendIslandController.BackToHome(true);
				}
				else
				{
					SaveDataManager.LoadFinishFlag = false;
					Dictionary<string, string> allSaveData = SaveDataManager.GetAllSaveData();
					base.StartCoroutine(this._SendErrorAndProcessKill(allSaveData, ex.ToString()));
					SaveDataManager.SetDirty();
				}
				return;
			}
			try
			{
				// BGM restarts only outside the boot start, and the main theme is skipped when
				// returning home with the move-friend dialog about to open.
				if (!GameController.IsStartBoot())
				{
					EL_Singleton<SoundManager>.GetInstance().StopBGM();
					if (!GameController.BackToHome || GameController.DontOpenMoveFriendIslandDialog)
					{
						this._StartPlayBGM(SoundManager.GetMainBGM());
					}
				}
			}
			catch (Exception message)
			{
				Debug.LogError(message);
			}
			// CreateSceneObjects has no try, so an exception here ends Start. Each later creation
			// step has its own try, so one failure is only logged and the rest still run.
			this.CreateSceneObjects();
			try
			{
				// Cat food and flower seeds are created only on a friend island whose matching
				// flag is set.
				if (FriendIslandController.In() && FriendIslandController.IsCatFood)
				{
					this.CreateCatFood();
				}
			}
			catch (Exception message2)
			{
				Debug.LogError(message2);
			}
			try
			{
				if (FriendIslandController.In() && FriendIslandController.IsButterfly)
				{
					this.CreateFlowerSeed();
				}
			}
			catch (Exception message3)
			{
				Debug.LogError(message3);
			}
			try
			{
				this.CreateStarRock();
			}
			catch (Exception message4)
			{
				Debug.LogError(message4);
			}
			try
			{
				MapController.sInstance.SetEmptyCoord();
			}
			catch (Exception message5)
			{
				Debug.LogError(message5);
			}
			try
			{
				this.CreateFreeCat();
			}
			catch (Exception message6)
			{
				Debug.LogError(message6);
			}
			try
			{
				this.CreateCustomer();
			}
			catch (Exception message7)
			{
				Debug.LogError(message7);
			}
			try
			{
				ForceDispositionManager.Apply();
			}
			catch (Exception message8)
			{
				Debug.LogError(message8);
			}
			// Enables the Escape-to-quit handling in Update; before this point Escape is ignored.
			GameController.m_Quit = true;
			// Own island only: server requests, login bonus, present box, server status and the
			// second-map camera. Friend islands only move the camera to the seaside.
			if (!FriendIslandController.In())
			{
				try
				{
					WebRequest.sInstance.WebRequestStart();
				}
				catch (Exception message9)
				{
					Debug.LogError(message9);
				}
				try
				{
					GameController.OpenLogInBonus();
					this.CheckPresentBox();
				}
				catch (Exception message10)
				{
					Debug.LogError(message10);
				}
				try
				{
					GameController.SetServerStatus();
				}
				catch (Exception message11)
				{
					Debug.LogError(message11);
				}
				if (PlayerController.sInstance != null && PlayerController.sInstance.GetMapType() == MAP_TYPE.SECOND_MAP)
				{
					Camera camera = GameCamera.Get();
					if (camera != null)
					{
						camera.transform.position = GameCamera.POSITION_DEFAULT_ISLAND2;
						camera.GetComponent<Camera>().orthographicSize = 12.125f;
					}
					// When ExtendAreaManager reports the area extended, the first child
					// ObjectManager named DRESSMAKER gets ChangeText if it has an
					// UnreleasedObjectManager; the loop stops at that first match either way.
					if (EL_Singleton<ExtendAreaManager>.GetInstance().IsExtended(13))
					{
						ObjectManager[] componentsInChildren = GameController.sInstance.m_Game.GetComponentsInChildren<ObjectManager>();
						int i = 0;
						while (i < componentsInChildren.Length)
						{
							ObjectManager objectManager = componentsInChildren[i];
							if (objectManager != null && objectManager.name == "DRESSMAKER")
							{
								UnreleasedObjectManager component = objectManager.GetComponent<UnreleasedObjectManager>();
								if (component != null)
								{
									component.ChangeText();
									break;
								}
								break;
							}
							else
							{
								i++;
							}
						}
					}
				}
			}
			else if (PlayerController.sInstance.IsFirstMap())
			{
				GameCamera.InstantMove(GameCamera.POSITION_SEASIDE, 10f);
			}
			else
			{
				GameCamera.InstantMove(GameCamera.POSITION_SEASIDE_ISLAND2, 10f);
			}
			// Backup and start logs run only on a fresh start of the player's own island, not on a
			// return home. The coroutine sends the backup after a delay, while BackupToLocalData
			// writes the same dictionary at once.
			if (!FriendIslandController.In() && !GameController.BackToHome)
			{
				Dictionary<string, string> allSaveData2 = SaveDataManager.GetAllSaveData();
				base.StartCoroutine(this._BackupRoutine(allSaveData2));
				SaveDataManager.BackupToLocalData(allSaveData2);
				// Each log payload is wrapped in brackets to form a one-element JSON array.
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(0, 0, 0, "/Start", null) + "]");
				WebRequest.sInstance.sendLogData("[" + LogController.GenerateLogDataJson(7, 0, 0, string.Concat(new object[]{
					"/BootStartButton/Lv",
					PlayerController.GetLevel()
				}), null) + "]");
			}
			if (FriendIslandController.In())
			{
				FunctionController.I.OnFriendSaveDataLoaded();
			}
			else
			{
				FunctionController.I.OnSaveDataLoaded();
			}
			this.VersionUpCheck();
			// BackToHome and DontOpenMoveFriendIslandDialog are each consumed once here, so the
			// move-friend dialog and tutorial flag reset happen only on the start that follows a
			// return home.
			if (GameController.BackToHome)
			{
				if (!GameController.DontOpenMoveFriendIslandDialog)
				{
					UIController.OpenDialog("DialogMoveFriendIsland", new object[]
					{
						true
					});
				}
				TutorialLine.StopTutorial = false;
				TutorialLine.StopTutorialByNews = false;
				GameController.BackToHome = false;
			}
			if (GameController.DontOpenMoveFriendIslandDialog)
			{
				GameController.DontOpenMoveFriendIslandDialog = false;
			}
			this._ManageFriendAtlas();
			// Baseline time for resume handling.
			this.m_ResumeTime = GameController.GetNowTime();
			Singleton<GameService>.I.AutoLogInGameService();
			AchievementController.sInstance.ResentUnlockAchievements();
			if (!FriendIslandController.In())
			{
				PlayerController.SetRemoteNotification();
			}
			if (!FriendIslandController.In())
			{
				FishingController.sInstance.m_FishingPoint.Initialize();
			}
			if (!FriendIslandController.In())
			{
				if (PlayerController.sInstance.IsFirstMap())
				{
					WebRequest.sInstance.sendLoadIslandActionLog(1);
				}
				else if (PlayerController.sInstance.IsSecondMap())
				{
					WebRequest.sInstance.sendLoadIslandActionLog(2);
				}
			}
			bool flag2;
			// The download check from the Decoparts path is repeated at the end of the normal
			// path.
			if (!Singleton<ResourceManager>.I.CheckDownLoadList(out flag2))
			{
				Singleton<ResourceManager>.I.DownloadVersionDicStart();
			}
		}
	}

	/// <summary>
	/// Plays the clip, then resets the BGM volume to the default.
	/// </summary>
	private void _StartPlayBGM(BGMClips clip)
	{
		EL_Singleton<SoundManager>.GetInstance().PlayBGM(clip);
		EL_Singleton<SoundManager>.GetInstance().SetBGMVolume(SoundManager.DefaultBGMVolume);
	}

	/// <summary>
	/// Going home reloads the scene, which reads back the island saved here. With InAdvancedBackup
	/// set, the backup in _BackupRoutine reports its result in a dialog.
	/// </summary>
	public static void AdvancedBackup()
	{
		GameController.InAdvancedBackup = true;
		GameController.SaveAll();
		FriendIslandController.BackToHome(false);
	}

	/// <summary>
	/// Tries the partial island data first; if that fails for any reason, it tries the old format
	/// with the same callbacks. The failure list from the first attempt is dropped.
	/// </summary>
	public static void Restore(string userId, Action onSuccess, Action<List<string>> onFailure)
	{
		GameController.LoadAdvancedData(userId, onSuccess, delegate(List<string> _arg)
		{
			GameController.LoadOldAdvancedData(userId, onSuccess, onFailure);
		});
	}

	private static void LoadAdvancedData(string userId, Action onSuccess, Action<List<string>> onFailure)
	{
		// An empty or null common field counts as failure. The list passed to onFailure is null on
		// both failure paths.
		WebRequest.sInstance.LoadIslandDataPartial(userId, delegate(IslandPartialModel result)
		{
			if (string.IsNullOrEmpty(result.common))
			{
				onFailure(null);
			}
			else
			{
				// Island strings go in order: island_1, then island_2.
				List<string> list = new List<string>();
				list.Add(result.island_1);
				list.Add(result.island_2);
				// Both island strings are written even when null. Setting the first-active flag
				// marks the first start done, so the next Start loads this data as it is.
				SaveDataManager.WriteStringData(result.common, list);
				PrefsAccessor.SetFirstActive(true);
				PlayerPrefs.Save();
				if (onSuccess != null)
				{
					onSuccess();
				}
			}
		}, delegate
		{
			if (onFailure != null)
			{
				onFailure(null);
			}
		});
	}

	private static void LoadOldAdvancedData(string userId, Action onSuccess, Action<List<string>> onFailure)
	{
		WebRequest.sInstance.LoadIslandDataOld(userId, onSuccess, onFailure);
	}

	/// <summary>
	/// The fields are posted as alternating key/value strings. onSuccessed runs only when the error
	/// code is SUCCESS; a server error opens the network error dialog, and a transport error is
	/// only logged, with no callback.
	/// </summary>
	public static void CreateAdvancedAccount(string email, string password, string confirmPassword, string secretQuestionType, string secretQuestionAnswer, Action onSuccessed)
	{
		Singleton<HTTPRequest2>.I.RequestAPI<RegisterModel>("/register/createnyankoaccount", HTTP.MakePostParams2(new string[]
		{
			"email",
			email,
			"password",
			password,
			"confirmPassword",
			confirmPassword,
			"secretQuestionType",
			secretQuestionType,
			"secretQuestionAnswer",
			secretQuestionAnswer
		}), new APISuccess<RegisterModel>(delegate(RegisterModel result)
		{
			ErrorCode errorCode = result.GetErrorCode();
			if (errorCode != ErrorCode.SUCCESS)
			{
				UIController.OpenNetworkErrorDialog(result.error, null);
			}
			else
			{
				onSuccessed();
			}
		}), delegate
		{
			Debug.LogError("SaveBackup. Request Error");
		}, null, true);
	}

	/// <summary>
	/// The device's unique id is sent with the credentials; on SUCCESS, the returned userId is
	/// converted to a string and the island data is restored.
	/// </summary>
	public static void AuthAdvancedAccount(string email, string password, Action onSuccess, Action<List<string>> onFailure)
	{
		string uniqueDeviceId = NetworkNative.getUniqueDeviceId();
		Singleton<HTTPRequest2>.I.RequestAPI<RegisterModel>("/register/authnyanko", HTTP.MakePostParams2(new string[]
		{
			"email",
			email,
			"password",
			password,
			"uniqueId",
			uniqueDeviceId
		}), new APISuccess<RegisterModel>(delegate(RegisterModel result)
		{
			ErrorCode errorCode = result.GetErrorCode();
			if (errorCode != ErrorCode.SUCCESS)
			{
				UIController.OpenNetworkErrorDialog(result.error, null);
			}
			else
			{
				GameController.Restore(result.userId.ToString(), onSuccess, onFailure);
			}
		}), delegate
		{
			Debug.LogError("SaveBackup. Request Error");
		}, null, true);
	}

	/// <summary>
	/// The delay counts down by frame deltaTime: 1 s normally, 0.2 s in advanced backup, about 60
	/// or 12 frames at 60 fps. The advanced path reports the result in a dialog that clears
	/// InAdvancedBackup when dismissed.
	/// </summary>
	private IEnumerator _BackupRoutine(Dictionary<string, string> jsonData)
	{
		float delay = (!GameController.InAdvancedBackup) ? 1f : 0.2f;
		while (delay > 0f)
		{
			delay -= Time.deltaTime;
			yield return null;
		}
		if (!GameController.InAdvancedBackup)
		{
			SaveDataManager.Backup(jsonData, null, false);
		}
		else
		{
			SaveDataManager.Backup(jsonData, delegate(bool suucess)
			{
				Action onDispose = delegate()
				{
					GameController.InAdvancedBackup = false;
				};
				if (suucess)
				{
					UIController.OpenOkDialogStartCoroutine("hoge", "ok", onDispose, null, false);
				}
				else
				{
					UIController.OpenOkDialogStartCoroutine("huge", "error", onDispose, null, false);
				}
			}, false);
		}
		yield break;
	}

	/// <summary>
	/// Each KeyValuePair is appended through its ToString, giving "[key, value]" pieces joined with
	/// no separator. finished is set by success, error, or a throw. The wait lasts at most 30 s of
	/// frame time, and the process is killed in every case.
	/// </summary>
	private IEnumerator _SendErrorAndProcessKill(Dictionary<string, string> _jsonData, string errMsg)
	{
		bool finished = false;
		string jsonData = string.Empty;
		foreach (KeyValuePair<string, string> data in _jsonData)
		{
			jsonData += data;
		}
		try
		{
			Singleton<HTTPRequest2>.I.RequestAPI<EmptyModel>("/save/errorbackuplog", HTTP.MakePostParams2(new string[]
			{
				"data",
				jsonData,
				"msg",
				errMsg
			}), new APISuccess<EmptyModel>(delegate(EmptyModel result)
			{
				finished = true;
			}), delegate
			{
				finished = true;
			}, null, true);
		}
		catch (Exception)
		{
			finished = true;
		}
		float timeout = 30f;
		while (!finished && timeout > 0f)
		{
			timeout -= Time.deltaTime;
			yield return null;
		}
		Native.ProcessKillCommit();
		yield break;
	}

	/// <summary>
	/// Skipped on friend islands; the debug daily bonus flag selects "1", otherwise "0" is sent.
	/// </summary>
	public static void OpenLogInBonus(bool isResume = false)
	{
		if (FriendIslandController.In())
		{
			return;
		}
		if (Property.debugDaylyBonus)
		{
			WebRequest.sInstance.StartLoginBonus("1", isResume);
		}
		else
		{
			WebRequest.sInstance.StartLoginBonus("0", isResume);
		}
	}

	/// <summary>
	/// Campaign parameters reset first, only if an EventController exists; then the server status
	/// is set and fish dictionary data is sent.
	/// </summary>
	public static void SetServerStatus()
	{
		if (FriendIslandController.In())
		{
			return;
		}
		if (EventController.sInstance != null)
		{
			EventController.sInstance.ResetCampaignParameter();
		}
		ServerStatusController.sInstance.SetServerStatus();
		EventFishDictionaryController.I.SendData();
	}

	/// <summary>
	/// The present icon shows only when the returned list is non-empty; no failure callback is
	/// given, so the icon stays as it was on failure.
	/// </summary>
	public void CheckPresentBox()
	{
		if (FriendIslandController.In())
		{
			return;
		}
		WebRequest sInstance = WebRequest.sInstance;
		Action<PresentListModel> onSuccess = delegate(PresentListModel result)
		{
			UIController.SetPresentIconVisibility(result.list.Count > 0);
		};
		sInstance.GetPresentList(onSuccess, null);
	}

	/// <summary>
	/// Called once from Update when m_SecondStartFlag is set. It rechecks deco part connections
	/// and, when a LINE matching token exists, starts polling for it.
	/// </summary>
	public void SecondStart()
	{
		if (Application.loadedLevelName == "Decoparts")
		{
			return;
		}
		this.m_UnderConnectDecoPart.AllDecoPartCheck();
		this.m_ConnectDecoPart.AllDecoPartCheck();
		if (LINEMatching.CheckLineMatchingToken())
		{
			base.StartCoroutine(this.CheckLineMatching());
		}
	}

	private void Update()
	{
		// Deferred actions run only while neither the shop nor a dialog panel is open.
		bool flag = true;
		if (ShopDialog.sInstance != null && ShopDialog.sInstance.GetState() == PanelState.OPENED)
		{
			flag = false;
		}
		if (DialogBase.sInstance != null && DialogBase.sInstance.GetState() == PanelState.OPENED)
		{
			flag = false;
		}
		if (this.m_lateAction.Count > 0)
		{
			if (flag)
			{
				// m_lateActionTime counts frames. When it reaches zero, up to LATE_ACT_CNT actions
				// from the head of the queue run, then the countdown resets to LATE_ACT_FRAME.
				// Example: with 3 per batch and 5 queued, 3 run and 2 wait for the next batch.
				this.m_lateActionTime--;
				if (this.m_lateActionTime <= 0)
				{
					List<GameController.LateAction> list = new List<GameController.LateAction>();
					for (int i = 0; i < LATE_ACT_CNT; i++)
					{
						if (i >= this.m_lateAction.Count)
						{
							break;
						}
						this.m_lateAction[i].func(this.m_lateAction[i].argv);
						list.Add(this.m_lateAction[i]);
						// argv is unboxed as Vector2Int, so every queued action's argument must be
						// a Vector2Int or this cast throws.
						if (this.m_lateCoords.Contains((Vector2Int)this.m_lateAction[i].argv))
						{
							this.m_lateCoords.Remove((Vector2Int)this.m_lateAction[i].argv);
						}
					}
					// The window is computed from the count before removal. Example: count 10 and
					// batch 3 give [7, 10); if any entry of m_releaseCntList falls in it, the GC
					// and asset unload run once.
					int num = this.m_lateAction.Count - LATE_ACT_CNT;
					int num2 = this.m_lateAction.Count;
					foreach (int num3 in this.m_releaseCntList)
					{
						if (num3 >= num && num3 < num2)
						{
							GC.Collect();
							Resources.UnloadUnusedAssets();
							break;
						}
					}
					// Executed actions are removed only after the loop, so indices stay stable
					// while it runs.
					foreach (GameController.LateAction item in list)
					{
						this.m_lateAction.Remove(item);
					}
					// Once the queue is empty, all three deco part sets are rechecked and timed
					// resource unloading starts.
					if (this.m_lateAction.Count <= 0)
					{
						this.m_UnderConnectDecoPart.AllDecoPartCheck();
						this.m_ConnectDecoPart.AllDecoPartCheck();
						this.m_ConnectTileDecoPart.AllDecoPartCheck();
						base.StartCoroutine("UnloadResourceRoutine");
					}
					this.m_lateActionTime = LATE_ACT_FRAME;
				}
			}
		}
		if (this.m_SecondStartFlag)
		{
			this.SecondStart();
			this.m_SecondStartFlag = false;
		}
		this.ServerRequestCheck();
		if (this.m_CameraMoveFlag)
		{
			// Progress is clamped to 1 so CameraMove sees the end state exactly once, then it
			// resets to 0 for the next move.
			this.m_CameraMoveDeltaTime += Time.deltaTime;
			if (this.m_CameraMoveDeltaTime >= 1f)
			{
				this.m_CameraMoveDeltaTime = 1f;
				this.m_CameraMoveFlag = false;
			}
			this.CameraMove();
			if (this.m_CameraMoveDeltaTime == 1f)
			{
				this.m_CameraMoveDeltaTime = 0f;
			}
		}
		if (this.m_CameraSizeFlag)
		{
			this.m_CameraSizeDeltaTime += Time.deltaTime;
			if (this.m_CameraSizeDeltaTime >= 1f)
			{
				this.m_CameraSizeDeltaTime = 1f;
				this.m_CameraSizeFlag = false;
			}
			// When the size animation ends, a camera move starts at rate 1, so a size change
			// always chains into a move.
			this.CameraSize();
			if (this.m_CameraSizeDeltaTime == 1f)
			{
				this.m_CameraSizeDeltaTime = 0f;
				this.m_CameraMoveRate = 1f;
				this.m_CameraMoveFlag = true;
			}
		}
		if (GameController.m_Quit)
		{
			// Escape quits only after Start set m_Quit, with no front panel and no processing
			// facility UI open; in moving mode, pending purchase flags are cleared first.
			if (Input.GetKeyDown(KeyCode.Escape) && Singleton<DialogManager>.I.ForefrontPanel == null && !UIController.IsOpenProcessingFacilityUI())
			{
				if (TouchController.GetMovingModeFlag() && TouchController.sInstance.GetPurchaseFlag())
				{
					TouchController.sInstance.SetPurchaseFlag(false);
					TouchController.SetRubyRubyPurchaseFlag(false);
				}
				Native.applicationQuit();
			}
		}
		// When the level-up dialog opens, the return skips the tram check for this frame.
		if (this.IsTouchFree())
		{
			if (PlayerController.GetLvUpFlag())
			{
				UIController.OpenDialog("DialogLevelUp", null);
				EL_Singleton<SoundManager>.GetInstance().PlayJingle(SoundManager.JINGLE.LevelUp);
				return;
			}
		}
		if (this.m_isCheckSecondBuild || this.m_isCheckSecondCustomer)
		{
			// Counts frames and checks every OTHER_MAP_CHECK_TIMER frames. The flags clear only
			// when a tram object exists; otherwise the check repeats at the next interval.
			this.m_checkTimer++;
			if (this.m_checkTimer >= OTHER_MAP_CHECK_TIMER)
			{
				bool flag2 = false;
				if (this.m_isCheckSecondBuild && GameController.GetDiffTime(this.m_startTime) >= (long)this.m_otherMapBuildTimer)
				{
					flag2 = true;
				}
				if (this.m_isCheckSecondCustomer && CustomerManager.sInstance.HasNewCustomer())
				{
					flag2 = true;
				}
				if (flag2)
				{
					TramController tramObject = MapController.I.GetTramObject();
					if (tramObject != null)
					{
						tramObject.SummonApronTram();
						this.m_isCheckSecondBuild = false;
						this.m_isCheckSecondCustomer = false;
					}
				}
				this.m_checkTimer = 0;
			}
		}
	}

	/// <summary>
	/// Waits each interval in m_releaseTimeList in turn, collecting garbage and unloading unused
	/// assets after each one.
	/// </summary>
	private IEnumerator UnloadResourceRoutine()
	{
		foreach (float interval in this.m_releaseTimeList)
		{
			yield return new WaitForSeconds(interval);
			GC.Collect();
			Resources.UnloadUnusedAssets();
		}
		yield break;
	}

	public void GetMyIslandSuccess()
	{
		UIController.OpenDialog("DialogLineMatchingMenu", null);
		// Clearing the flag lets CheckLineMatching send another request.
		this.isGetMyIslandAccess = false;
	}

	public void GetMyIslandfailed()
	{
		Debug.Log("GetMyIslandfailedError");
		UIController.OpenOkDialogStartCoroutine(string.Empty, GameString.GetString("INVITE_MYISLAND_ERROR_TEXT1", false, true), null, null, false);
		this.isGetMyIslandAccess = false;
	}

	/// <summary>
	/// True when another rod in the fishing rod shop list has params, is unlocked at the current
	/// fishing level and has a larger WaitTime than the given rod. Example: given rod 10, unlocked
	/// rod 20 gives true.
	/// </summary>
	public bool checkRod1(ItemList rod)
	{
		ItemListParam.InnerClass[] param = GameController.sInstance.m_ItemList.Param;
		List<ItemListParam.InnerClass> list = (from c in param
		where c.ShopType == ShopType.FISHINGROD
		select c).ToList<ItemListParam.InnerClass>();
		ItemListParam.InnerClass innerClass = (from c in param
		where c.ObjectName == rod
		select c).FirstOrDefault<ItemListParam.InnerClass>();
		for (int i = 0; i < list.Count; i++)
		{
			FishingRodParam.Param rodParam = FishingController.GetRodParam(list[i].ObjectName);
			if (rodParam != null)
			{
				if (rodParam.UnlockFishingLevel <= FishingController.GetLevel())
				{
					if (rod != list[i].ObjectName)
					{
						if (innerClass.WaitTime < list[i].WaitTime)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same comparison as checkRod1, but rods qualify by purchase status instead of unlock level,
	/// and their params only need to exist.
	/// </summary>
	public bool checkRod2(ItemList rod)
	{
		ItemListParam.InnerClass[] param = GameController.sInstance.m_ItemList.Param;
		List<ItemListParam.InnerClass> list = (from c in param
		where c.ShopType == ShopType.FISHINGROD
		select c).ToList<ItemListParam.InnerClass>();
		ItemListParam.InnerClass innerClass = (from c in param
		where c.ObjectName == rod
		select c).FirstOrDefault<ItemListParam.InnerClass>();
		for (int i = 0; i < list.Count; i++)
		{
			if (FishingController.GetRodBuyStatus(list[i].ObjectName.ToString()))
			{
				if (rod != list[i].ObjectName)
				{
					FishingRodParam.Param rodParam = FishingController.GetRodParam(list[i].ObjectName);
					if (rodParam != null)
					{
						if (innerClass.WaitTime < list[i].WaitTime)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// After 1 s, it polls every frame while the token exists. A GetMyIsland request goes out only
	/// when no panel is in front, any boot opening has ended and no request is pending;
	/// isGetMyIslandAccess prevents overlapping requests until a callback clears it.
	/// </summary>
	public IEnumerator CheckLineMatching()
	{
		yield return new WaitForSeconds(1f);
		while (LINEMatching.CheckLineMatchingToken())
		{
			if (BootController.sInstance != null)
			{
				if (BootController.sInstance.m_opening == null && Singleton<DialogManager>.I.ForefrontPanel == null)
				{
					if (!this.isGetMyIslandAccess)
					{
						this.isGetMyIslandAccess = true;
						WebRequest.sInstance.GetMyIsland(delegate(FriendMyIslandModel result)
						{
							this.GetMyIslandSuccess();
						}, delegate()
						{
							this.GetMyIslandfailed();
						}, true);
					}
				}
			}
			else if (Singleton<DialogManager>.I.ForefrontPanel == null && !this.isGetMyIslandAccess)
			{
				this.isGetMyIslandAccess = true;
				WebRequest.sInstance.GetMyIsland(delegate(FriendMyIslandModel result)
				{
					this.GetMyIslandSuccess();
				}, delegate()
				{
					this.GetMyIslandfailed();
				}, true);
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// On the player's own island, user parameters are saved every 300 s of frame time; on friend
	/// islands the timer does not advance.
	/// </summary>
	private void ServerRequestCheck()
	{
		if (FriendIslandController.In())
		{
			return;
		}
		this.m_ServerRequestTimer += Time.deltaTime;
		if (this.m_ServerRequestTimer > 300f)
		{
			WebRequest.sInstance.SaveUserParamater();
			this.m_ServerRequestTimer = 0f;
		}
	}

	/// <summary>
	/// Always returns 0.
	/// </summary>
	public int GetBeachOrder()
	{
		return 0;
	}

	/// <summary>
	/// Prefabs loaded from Resources are cached by name. A failed load is not cached, so it is
	/// retried on every call.
	/// </summary>
	public GameObject GetItemPrefab(string prefabName)
	{
		if (this.m_ItemPrefabs.ContainsKey(prefabName))
		{
			return this.m_ItemPrefabs[prefabName];
		}
		GameObject gameObject = Resources.Load(prefabName) as GameObject;
		if (gameObject != null)
		{
			this.m_ItemPrefabs.Add(prefabName, gameObject);
		}
		return gameObject;
	}
}
