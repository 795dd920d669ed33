/*
 * Runs one explorer dig. StartExploring spends a scoop, assigns a free cat and sets the duration;
 * Update then calls Exploring every frame while the flag is set. Once the elapsed time passes the
 * duration, Exploring fills m_DeliverableItems and calls FinishExploring. State moves from NONE to
 * EXPLORING to FINISH, and back to NONE when SetDeverables finds the list empty. A tap in FINISH
 * runs GetDeliverables, which credits the items, starts the ruby lottery through
 * ExplorerController and opens the result dialog. It then waits for the lottery before clearing
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 探索マネージャー.
/// </summary>
public class ExplorerManager : MonoBehaviour {

	/// <summary>
	/// 探索トラック.
	/// </summary>
	[System.Serializable]
	public class TruckParam
	{
		/// <summary>
		/// 進入ポイント.
		/// </summary>
		public Vector3 entryPoint;

		/// <summary>
		/// ジャンプ地点.
		/// </summary>
		public Vector3 jumpPoint;

		/// <summary>
		/// 猫移動地点.
		/// </summary>
		public Vector3 ridePoint;

		/// <summary>
		/// 中心点(山の中心あたり)
		/// </summary>
		public Vector3 middlePoint;

		/// <summary>
		/// アイテムを投げる地点.
		/// </summary>
		public Vector3 throwPoint;

		/// <summary>
		/// トラックの位置調整
		/// </summary>
		public Vector3 offset;
	}	

    #region ExplorerMemberValu
    /// <summary>
    /// FinishExploring removes an accessory of this name; StartExploring puts on the same name as a
    /// literal string.
    /// </summary>
    private const string WORKING_HELMET_NAME = "CLHEADEXPLORERHELMETDUMMY";

    public enum ExplorerState {
        NONE = -1,
        EXPLORING,
        FINISH,
    }

    /// <summary>
    /// 獲得出来たアイテム
    /// </summary>
    public List<ItemList> m_DeliverableItems;

    /// <summary>
    /// 探索状況.
    /// </summary>
    public ExplorerState m_ExplorerState = ExplorerState.NONE;                

    /// <summary>
    /// 探索アイテム.
    /// </summary>
    public ItemList m_ExplorerItem = ItemList.NONE;

    /// <summary>
    /// 成果物.
    /// </summary>
    public exSprite[] m_Deliverables;

    /// <summary>
    /// 入退出ポイント
    /// </summary>
    public Vector2Int m_EntryCoord = new Vector2Int(12, 28);

    /// <summary>
    /// 探索時間.
    /// </summary>
    public float m_ExplorerTime;

    /// <summary>
    /// 探索開始時間.
    /// </summary>
    public long m_StartExplorerTime;

    /// <summary>
    /// 探索終了経過時間.
    /// </summary>
    public float m_ElapsedTime;

    /// <summary>
    /// 探索終了時間.
    /// </summary>
    public long m_FinishExplorerTime;

    /// <summary>
    /// 獲得アイテム表示.
    /// </summary>
    public GameObject m_GetItem;

    /// <summary>
    /// 砂袋の親.
    /// </summary>
    public GameObject m_SandbagParent;

    /// <summary>
    /// 探索担当の猫.
    /// </summary>
    [HideInInspector]
    public Character m_Cat;    
    private CharacterState_Explorer m_ExplorerCat;

    public bool IsWorkingCat { get; set; }

    /// <summary>
    /// True while a dig is running. Update calls Exploring only while it is set, and SkipTime and
    /// SendSkipTimeActionLog do nothing when it is false.
    /// </summary>
    private bool m_ExplorerFlag = false;
    private bool m_IsWorkingCat = false;

    /// <summary>
    /// アイテムを獲得できるか
    /// </summary>
    private bool m_GetItemEnable = false;
    /// <summary>
    /// Latest elapsed time since m_StartExplorerTime, compared against m_ExplorerTime;
    /// FinishExploring resets it to 0.
    /// </summary>
    private float m_DeltaTime;

    /// <summary>
    /// Records whether the cat already has something on its head, so the helmet isn't stacked on
    /// it.
    /// </summary>
    private bool m_IsWearHead = false;

    [SerializeField]
	public TruckParam m_TruckParam;
    #endregion ExplorerMemberValu

    #region LoadOrStart
    /// <summary>
    /// Resumes a dig whose item and start time were filled in before Start ran; both are needed,
    /// and a zero start time means no dig is running.
    /// </summary>
    private void Start() {
        IsWorkingCat = false;

        if (m_StartExplorerTime != 0 && m_ExplorerItem != ItemList.NONE) {
            m_ExplorerTime = ExplorerParameterSettingsUtil.I.SetExploringTime(m_ExplorerItem);
            m_ExplorerFlag = true;
            m_ExplorerState = ExplorerState.EXPLORING;
        }
    }
    #endregion LoadOrStart

    // Update is called once per frame
    void Update() {
        if (m_ExplorerFlag) {
            Exploring();     // 探索処理.
        }

        // While in FINISH, every frame shows the sandbag and plays its finish clip.
        if (m_ExplorerState == ExplorerState.FINISH) {
            PlaySandbagAnimation(false);
	    }
    }

    /// <summary>
    /// ゲームステートで参照する
    /// </summary>
    /// <returns></returns>
    public int GetSideDiamond() {
        return GameController.GetDiamondSide(ItemList.EXPLORERCAVE);
    }

    /// <summary>
    /// タップ処理
    /// </summary>
    public void OnTap() {
        // Acts only when no dialog panel is in front. GetDeliverables clears m_GetItemEnable at
        // once, so a second tap can't credit the items twice.
        if (m_ExplorerState == ExplorerState.FINISH && Singleton<DialogManager>.I.ForefrontPanel == null) {
            //最前面にパネルがない場合
            if (m_GetItemEnable) {
                StartCoroutine(GetDeliverables());
            }
        }
    }

    public bool IsGetItemEnable() {
        return m_GetItemEnable;
    }

    /// <summary>
    /// 探索開始.
    /// </summary>
    public void StartExploring(string toolName) {               //土を掘る
        // The free-cat check applies only in NONE; in EXPLORING or FINISH the whole call does
        // nothing.
        if (m_ExplorerState == ExplorerState.NONE && PlayerController.GetFreeCatCount() <= 0) {
            UIController.OpenCatEmptyDialog();
            return;
        }
        if (m_ExplorerState == ExplorerState.NONE) {    //NONEなら
            ItemListParam itemList = GameController.sInstance.m_ItemList;
            m_ExplorerState = ExplorerState.EXPLORING;
            // Enum.Parse throws ArgumentException if toolName is not an ItemList name.
            m_ExplorerItem = (ItemList)(System.Enum.Parse(typeof(ItemList), toolName));
            PlayerController.AddItemCount(m_ExplorerItem, -1);     //所持数-1
            UIController.SetExplorerToolItemCount(m_ExplorerItem);
            m_ExplorerTime = ExplorerParameterSettingsUtil.I.SetExploringTime(m_ExplorerItem);
            m_ExplorerFlag = true;
            m_StartExplorerTime = GameController.GetNowTime();
            m_FinishExplorerTime = 0;

            // CatController.Explorer supplies the cat, and the accessory code below uses it
            // without a null check.
            m_Cat = CatController.Explorer(this);
            IsWorkingCat = true;

            if (!TutorialController.IsTutorialEnd("LetsExplorer")) {
                Tutorial_LetsExplorer.OnTapUseScoop();
            }

            // The helmet is put on only when the worker has no head accessory; FinishExploring
            // takes it off again.
            m_IsWearHead = false;
            if (!m_IsWearHead) {
                List<WearAccessoryInfo> infoHas = m_Cat.m_AccessoryManager.GetWearAccessoryInfos();
                foreach (WearAccessoryInfo info in infoHas) {
                    if(AccessoryPartUtil.IsHeadContain(info.Part)) {
                        //頭装備を持っていることがわかったので終了
                        m_IsWearHead = true;
                        break;
                    }
                }
            }
            if (!m_IsWearHead) {
                m_Cat.m_AccessoryManager.SetWearAccessory("CLHEADEXPLORERHELMETDUMMY", true);
                m_IsWearHead = true;

                if (m_Cat != null && m_Cat.m_AccessoryManager != null ) {
                    m_Cat.m_AccessoryManager.ReqLoad(AccessoryPart.HEAD);
                }
            }
        }
    }

    /// <summary>
    /// 探索終了.
    /// </summary>
    public void FinishExploring() {
        // Zeroing the start time keeps Start from resuming this dig. SetDeverables then drops
        // straight to NONE if no items were collected.
        m_ExplorerFlag = false;
        m_ExplorerState = ExplorerState.FINISH;
        m_GetItemEnable = true;
        m_DeltaTime = 0.0f;
        m_StartExplorerTime = 0;
        m_FinishExplorerTime = GameController.GetNowTime();
        SetDeverables();

        if (m_Cat != null) {
            // Only the work helmet is removed; a head accessory the cat already wore stays on.
            if (m_Cat.m_AccessoryManager.IsWearing(WORKING_HELMET_NAME)) {
                m_Cat.m_AccessoryManager.UnsetAccessory(WORKING_HELMET_NAME);
            }
        }

        m_Cat = null;
        m_IsWearHead = false;

        if (!TutorialController.IsTutorialEnd("LetsExplorer")) {
            Tutorial_LetsExplorer.OnFinishExploring();
        }
    }

    /// <summary>
    /// 探索中.
    /// </summary>
    public void Exploring() {
        if (!m_ExplorerFlag) {
            m_ExplorerFlag = true;
        }

        if (m_Cat != null && m_Cat.m_AccessoryManager != null) {
            bool isLoadSuccess;
            if (m_Cat.m_AccessoryManager.IsLoadComplete(out isLoadSuccess, AccessoryPart.NONE)) {
                m_Cat.m_AccessoryManager.ReqVisible();
            }
        }

        // Both fields get the same elapsed value from GetDiffTime.
        m_DeltaTime = GameController.GetDiffTime(m_StartExplorerTime);
        m_ElapsedTime = GameController.GetDiffTime(m_StartExplorerTime);

		// A negative elapsed time restarts the dig from now, so the full duration runs again.
		if(m_DeltaTime < 0) {
			m_StartExplorerTime = GameController.GetNowTime();
		}

		// The dig ends only once elapsed time is strictly greater than the duration.
		if (m_DeltaTime > m_ExplorerTime) {     //指定時間経過したら
			// During the LetsExplorer tutorial the haul is fixed at four silver and two gold.
			if (!TutorialController.IsTutorialEnd("LetsExplorer") && !Tutorial_LetsExplorer.IsFinishExploring()) {
				m_DeliverableItems.Add(ItemList.EXPLORERSILVER);
				m_DeliverableItems.Add(ItemList.EXPLORERSILVER);
				m_DeliverableItems.Add(ItemList.EXPLORERSILVER);
				m_DeliverableItems.Add(ItemList.EXPLORERSILVER);
				m_DeliverableItems.Add(ItemList.EXPLORERGOLD);
				m_DeliverableItems.Add(ItemList.EXPLORERGOLD);
			} else {
				// Random.Range with ints excludes its upper bound, so the +1 makes the maximum
				// reachable. With a minimum and maximum of 6, Range(6, 7) always gives 6.
				int num = UnityEngine.Random.Range(ExplorerParameterSettingsUtil.I.SetExploringMinDeliverablesAtOneTime(m_ExplorerItem), ExplorerParameterSettingsUtil.I.SetExploringMaxDeliverablesAtOneTime(m_ExplorerItem) + 1);
				Debug.LogError ("Count: " + num);
				for (int i = 0; i < num; i++) {
					m_DeliverableItems.Add(ExplorerParameterSettingsUtil.I.LotMineral(m_ExplorerItem));
				}
			}
            FinishExploring();                                          //探索終了
        }
    }

    /// <summary>
    /// 成果物を獲得するコルーチン.
    /// </summary>
    public System.Collections.IEnumerator GetDeliverables() {
        // Cleared before anything else so taps during the coroutine are ignored.
        m_GetItemEnable = false;

        Dictionary<ItemList, int> getItems = new Dictionary<ItemList, int>();
        foreach (ItemList getItem in m_DeliverableItems) {
            ItemListParam.InnerClass itemParam = GameController.sInstance.m_ItemList.Param[(int)getItem];
            // A FacilityItemCount of 0 or 1 credits one of the item; a count of 3 credits three.
            int itemCount = itemParam.FacilityItemCount <= 1 ? 1 : itemParam.FacilityItemCount;
            // Decoration, season and nonseason items go to the box list; every other shop type is
            // added to the player's item count.
            switch (itemParam.ShopType) {
                case ShopType.DECORATION:
                case ShopType.SEASON:
                case ShopType.NONSEASON:
                    PlayerController.AddBoxItemList(getItem, itemCount); break;
                default:
                    PlayerController.AddItemCount(getItem, itemCount); break;
            }

            if (getItems.ContainsKey(getItem)) {
                getItems[getItem] += itemCount;
            } else {
                getItems.Add(getItem, itemCount);
            }
        }

        yield return null;

        // The ruby lottery runs only after the LetsExplorer tutorial has ended.
        if (TutorialController.IsTutorialEnd("LetsExplorer")) {
            ExplorerController.sInstance.sendExploringRubyRequest();
        }

		yield return null;

		// The dialog runs as its own coroutine, so this one carries on while it is open.
		StartCoroutine(UIController.OpenExplorerItemDialog(this));

		if (TutorialController.IsTutorialEnd("LetsExplorer")) {
			// Loops until either lottery callback sets finished; during the tutorial no request is
			// sent, so there is nothing to wait for.
			while(!ExplorerController.GetRequestFinished()) {
				yield return null;
			}
		}

        m_DeliverableItems.Clear();			

		m_SandbagParent.SetActive(false);

        yield return null;

        // With the list now empty, SetDeverables returns the state to NONE, clears the item and
        // hides the sandbag.
        SetDeverables();
    }

    /// <summary>
    /// Hides every deliverable sprite. The sandbag stays visible only while collected items remain;
    /// with none, the manager resets to NONE.
    /// </summary>
    public void SetDeverables () {
        for (int i = 0; i < m_Deliverables.Length; i++) {
            m_Deliverables [i].gameObject.SetActive (false);
        }

        m_SandbagParent.SetActive(true);

        if(GetDeverabelsCount() == 0) {
            m_ExplorerState = ExplorerState.NONE;
            m_ExplorerItem = ItemList.NONE;
            m_SandbagParent.SetActive(false);
        }
    }

    /// <summary>
    /// 砂袋アニメーション
    /// </summary>
    /// <param name="working"></param>
    public void PlaySandbagAnimation(bool working) {
        m_SandbagParent.SetActive(true);
        if (working) {       //探索中.
            // The clip name is the sandbag object's name plus a suffix, so its Animation must hold
            // clips named that way.
            m_SandbagParent.GetComponent<Animation>().Play(m_SandbagParent.name + "_Working");
        } else {             //探索終了.
            m_SandbagParent.GetComponent<Animation>().Play(m_SandbagParent.name + "_Finish");
        }
    }

    /// <summary>
    /// 獲得成果の演出.
    /// </summary>
    private System.Collections.IEnumerator CreateGetItem(ItemList itemName, int count){
        // Spawns count pop-ups half a second apart at the screen position of the first deliverable
        // sprite, so m_Deliverables must not be empty.
        for (int i = 0; i < count; i++) {
            GameObject item = Instantiate(m_GetItem) as GameObject;
            item.transform.parent = UIController.sInstance.m_ShutterIcon;
            Vector3 screenPos = GameController.sInstance.m_MainCamera.WorldToScreenPoint(m_Deliverables[0].transform.position);
            item.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
            // Local z is forced to 1 after the world placement.
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 1);
            item.GetComponent<UIGetItemAnimation>().SetItemSprite(itemName);
            yield return new WaitForSeconds(0.5f);
        }
    }

	/// <summary>
	/// デリバリアイテム数 
	/// </summary>
	public int GetDeverabelsCount() {
		// Equals m_DeliverableItems.Count; a null list throws here.
		int cnt = 0;
		foreach (var v in m_DeliverableItems) {
			cnt++;
		}
		return cnt;
	}

    #region SkipTime
    /// <summary>
    /// 待ち時間を短縮
    /// </summary>
    public void SkipTime() {
        if (!m_ExplorerFlag) {
            return;
        }

		// Moves the start back by the duration times 10,000,000, so the next Exploring call sees
		// the time as passed. A duration of 3600 subtracts 36,000,000,000.
		m_StartExplorerTime = GameController.GetNowTime() - (long)m_ExplorerTime * (long)10000000;
    }

    /// <summary>
    /// ルビーを使って処理を進めたときのログ送信
    /// </summary>
    /// <param name="isSkipAll"></param>
    /// <param name="useRuby"></param>
    /// <param name="useRubyType"></param>
    public void SendSkipTimeActionLog (bool isSkipAll, string useRuby, UseRubyType useRubyType) {
		if (!m_ExplorerFlag) {
			return;
		}
		SendLog(m_ExplorerItem, useRuby, 1, useRubyType);
	}

	private void SendLog(ItemList itemList, string useRuby, int count, UseRubyType useRubyType) {
		UseRubyType actionEvent = useRubyType;
		string targetId = string.Empty;
		string facilityId = string.Empty;

        // A real item logs its name and the parent's name as the facility; NONE logs this object's
        // name with an empty facility id.
        if (ItemList.NONE !=itemList) {
            targetId = itemList.ToString();
            facilityId = this.transform.parent.name.ToString();
        } else {
            targetId = this.name;
        }

        WebRequest.sInstance.sendSkiptimeActionLog(actionEvent.ToString(), targetId, facilityId, count, useRuby);
	}
    #endregion SkipTime
}
