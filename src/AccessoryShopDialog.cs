/**
 * @brief アイテム交換ショップ.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DynamicAtlas;

/**
 * @brief アイテム交換ショップ.
 */
public class AccessoryShopDialog : AccessoryDialogBase
{
	/// <summary>
	/// Prefix given to coordinate mannequin names. ButtonReleased treats a press as a coordinate
	/// tap when the button name starts with it. The rest of the name holds the head and body names
	/// joined by "_".
	/// </summary>
	protected static readonly string COORDINATE_NAME_TOP = "COORDINATE_";
	/// <summary>
	/// Prefix given to recommend mannequin names. Removing it from the button name leaves the wear
	/// name, which is passed to CheckLoadComplete and OnTapRecommendMannequin.
	/// </summary>
	protected static readonly string RECOMMEND_NAME_TOP = "RECOMMEND_";

	/**
	 * マネキンを表示する最大の高さ.
	 */
	private readonly float SHOW_MANNEQUIN_MAX_HEIGHT = 850;
	/**
	 * マネキンを表示する最小の高さ.
	 */
	private readonly float SHOW_MANNEQUIN_MIN_HEIGHT = -850;

	/**
	 * キャッシュされているScriptの配列
	 */
	private List<AccessoryShopShelf> m_CachedShelfScripts;

	/// <summary>
	/// キャッシュされているScriptの配列
	/// </summary>
	private List<AccessoryShopShelf> CachedShelfScripts
	{
		// Builds the list lazily. A null or empty list is refilled from the AccessoryShopShelf
		// components of the coordinate, recommend, head and body shelf dictionaries, in that
		// order. After ClearCachedShelfScripts sets it to null, the next read rebuilds it from
		// whatever shelves exist at that moment.
		get
		{
			if (m_CachedShelfScripts == null)
				m_CachedShelfScripts = new List<AccessoryShopShelf>();

			// An empty list counts as not yet built. The refill is therefore tried again on each
			// read, which happens every frame from Update, until at least one shelf component is
			// found.
			if (m_CachedShelfScripts.Count == 0)
			{
				m_CachedShelfScripts.AddRange(GetShopShelfComponents(m_CoordinateShelfs));
				m_CachedShelfScripts.AddRange(GetShopShelfComponents(m_RecommendShelfs));
				m_CachedShelfScripts.AddRange(GetShopShelfComponents(m_HeadShelfs));
				m_CachedShelfScripts.AddRange(GetShopShelfComponents(m_BodyShelfs));
			}

			return m_CachedShelfScripts;
		}
	}

	/**
	 * @brief オープン開始処理.
	 */
	protected override void StartOpen ()
	{
		System.GC.Collect();

		base.StartOpen();

		// Dresses the dialog's preview character in the game character's current accessory prefabs
		// and then syncs its animation, so the preview starts out matching the character.
		m_UICharacterAccessory.SetAccessories(m_GameCharacterAccessory.GetAccessoryPrefabList(), false);

		m_UICharacterAnime.SyncAccessoryAnime(true);

		// Seeds m_CachedWearingWear with the wear entries the character already has on, keyed by
		// wear name. Accessories with no wear info are ignored, and the ContainsKey check stops a
		// second accessory of the same wear from throwing on Add. ButtonReleased later splits this
		// cache into owned and unowned items.
		foreach (Accessory iAccessory in m_GameCharacterAccessory.GetAccessoryList()) {
			WearAccessoryInfo accessoryInfo = AccessoryUtil.GetWearAccessoryInfo(iAccessory);
			if( accessoryInfo != null ){
				if(!m_CachedWearingWear.ContainsKey(accessoryInfo.name)){
					m_CachedWearingWear.Add (accessoryInfo.name, accessoryInfo);
				}
			}
		}

		m_OKButtonText.SetTextByKeyString("WEAR_UI_CHANGE");

		// The web button is shown only when m_IsShowAccessoryNews is set. SetActiveWebButton does
		// nothing if the header child is not found.
		SetActiveWebButton(AccessoryNetworkHelper.m_IsShowAccessoryNews);
	}

	/// <summary>
	/// 開始処理の終了処理
	/// </summary>
	protected override void FinishOpen()
	{
		// チュートリアル中かどうか
		if (!TutorialController.IsTutorialEnd("BuyAccessoryShop") && Tutorial_BuyAccessoryShop.m_IsAutoScrollRequest)
		{
			// Reached only during the BuyAccessoryShop tutorial when it has asked for an auto
			// scroll. The view scrolls to the tutorial's target mannequin with no vertical
			// adjustment and an empty completion callback. The returned object is dereferenced
			// directly, so that mannequin must already exist here.
			var targetObj = GetMannequinForTutorial(Tutorial_BuyAccessoryShop.TARGET_ITEM);
			var pos = targetObj.transform.position;
			var yadjust = 0.0f;
			var callback = new Action(() => { });

			StartAutoScroll(pos, yadjust, callback);
		}
	}

	/**
	 * @brief クローズ開始処理.
	 */
	protected override void StartClose ()
	{
		// After the base close, pending accessory loads are cancelled on the mannequins of all
		// four dictionaries. The shelf script cache is then cleared and dropped, so the next open
		// rebuilds it.
		base.StartClose();

		CancelLoad();

		ClearCachedShelfScripts();
	}

	/**
	 * @brief 品揃えを現在の設定に更新.
	 */
	protected override void ReloadAssortment ()
	{
		//コーデ用の棚、マネキンをすべて削除してリセット
		m_RegisteredCoordinateParts.Clear();
		// Each of the four categories is reset the same way: clear its registered parts, destroy
		// its mannequins, move its badge back under the scroll object, then destroy its shelves.
		foreach (AccessoryMannequin iAccessoryMannequin in m_CoordinateMannequins.Values) {
			UnityEngine.Object.Destroy(iAccessoryMannequin.gameObject);
		}
		m_CoordinateMannequins.Clear();
		// The badge is moved before the shelves are destroyed because the Reposit*Badge methods
		// parent it to shelf 0. In Unity, destroying that shelf would also destroy the badge as
		// its child.
		m_Badges.Coordinate.transform.parent            = m_ScrollObj.transform;
		foreach (GameObject iCoordinateShelfGameObject in m_CoordinateShelfs.Values) {
			UnityEngine.Object.Destroy(iCoordinateShelfGameObject.gameObject);
		}
		// Emptying the shelf dictionary lets the Generate*Shelfs methods rebuild from index 0,
		// since they skip any index already present.
		m_CoordinateShelfs.Clear();
		//おすすめ用の棚、マネキンをすべて削除してリセット
		m_RegisteredRecommendParts.Clear();
		foreach (AccessoryMannequin iAccessoryMannequin in m_RecommendMannequins.Values) {
			UnityEngine.Object.Destroy(iAccessoryMannequin.gameObject);
		}
		m_RecommendMannequins.Clear();
		m_Badges.Recommend.transform.parent             = m_ScrollObj.transform;
		foreach (GameObject iRecommendShelfGameObject in m_RecommendShelfs.Values) {
			UnityEngine.Object.Destroy(iRecommendShelfGameObject.gameObject);
		}
		m_RecommendShelfs.Clear();
		//帽子用の棚、マネキンをすべて削除してリセット
		m_RegisteredHeadParts.Clear();
		foreach (AccessoryMannequin iAccessoryMannequin in m_HeadMannequins.Values) {
			UnityEngine.Object.Destroy(iAccessoryMannequin.gameObject);
		}
		m_HeadMannequins.Clear();
		m_Badges.Head.transform.parent                  = m_ScrollObj.transform;
		foreach (GameObject iHeadShelfGameObject in m_HeadShelfs.Values) {
			UnityEngine.Object.Destroy(iHeadShelfGameObject.gameObject);
		}
		m_HeadShelfs.Clear();
		//体用の棚、マネキンをすべて削除してリセット
		m_RegisteredBodyParts.Clear();
		foreach (AccessoryMannequin iAccessoryMannequin in m_BodyMannequins.Values) {
			UnityEngine.Object.Destroy(iAccessoryMannequin.gameObject);
		}
		m_BodyMannequins.Clear();
		m_Badges.Body.transform.parent                  = m_ScrollObj.transform;
		foreach (GameObject iBodyShelfGameObject in m_BodyShelfs.Values) {
			UnityEngine.Object.Destroy(iBodyShelfGameObject.gameObject);
		}
		m_BodyShelfs.Clear();
	}

	/**
	 * @brief 着用済みの衣装情報を読み込む.
	 */
	protected override void LoadRegisteredWearAccessoryInfo ()
	{
		//コーデ用の棚から衣装情報を読み込む
		foreach (AccessoryCoordinateShelfModel coordinateShelfModel in AccessoryNetworkHelper.GetCoordinateSpace()) {
			// Each coordinate entry registers two items, its head and its body, each looked up
			// separately. An id whose wear info is null is left out. GetEnableCoordinateShelfItems
			// drops any pair missing either info, so every id GenerateCoordinateMannequin indexes
			// here is present.
			foreach (AccessoryCoordinateParts coordinatePartsModel in coordinateShelfModel.items) {
				ItemList itemId_Head           = (ItemList)coordinatePartsModel.headId;
				ItemList itemId_Body           = (ItemList)coordinatePartsModel.bodyId;
				// The ContainsKey guard lets the same item appear on several shelves without Add
				// throwing. The first occurrence is the one stored.
				if (!m_RegisteredCoordinateParts.ContainsKey(itemId_Head)) {
					WearAccessoryInfo accessoryInfo = EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(itemId_Head);
					if (accessoryInfo != null) {
						m_RegisteredCoordinateParts.Add(itemId_Head, accessoryInfo);
					}
				}
				if (!m_RegisteredCoordinateParts.ContainsKey(itemId_Body)) {
					WearAccessoryInfo accessoryInfo = EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(itemId_Body);
					if (accessoryInfo != null) {
						m_RegisteredCoordinateParts.Add(itemId_Body, accessoryInfo);
					}
				}
			}
		}
		//おすすめ棚から衣装情報を読み込む
		foreach (AccessoryRecommendShelfModel recommendShelfModel in AccessoryNetworkHelper.GetRecommendSpace()) {
			// Recommend, head and body shelves hold plain int item ids. Each is cast to ItemList
			// and registered once, in the same way as above.
			foreach (int recommendPartsId in recommendShelfModel.items) {
				ItemList itemId = (ItemList)recommendPartsId;
				if (!m_RegisteredRecommendParts.ContainsKey(itemId)) {
					WearAccessoryInfo accessoryInfo = EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(itemId);
					if (accessoryInfo != null) {
						m_RegisteredRecommendParts.Add(itemId, accessoryInfo);
					}
				}
			}
		}
		//帽子棚から衣装情報を読み込む
		foreach (AccessoryHeadShelfModel headShelfModel in AccessoryNetworkHelper.GetHeadSpace()) {
			foreach (int headPartsId in headShelfModel.items) {
				ItemList itemId = (ItemList)headPartsId;
				if (!m_RegisteredHeadParts.ContainsKey(itemId)) {
					WearAccessoryInfo accessoryInfo = EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(itemId);
					if (accessoryInfo != null) {
						m_RegisteredHeadParts.Add(itemId, accessoryInfo);
					}
				}
			}
		}
		//体棚から衣装情報を読み込む
		foreach (AccessoryBodyShelfModel bodyShelfModel in AccessoryNetworkHelper.GetBodySpace()) {
			foreach (int bodyPartsId in bodyShelfModel.items) {
				ItemList itemId = (ItemList)bodyPartsId;
				if (!m_RegisteredBodyParts.ContainsKey(itemId)) {
					WearAccessoryInfo accessoryInfo = EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(itemId);
					if (accessoryInfo != null) {
						m_RegisteredBodyParts.Add(itemId, accessoryInfo);
					}
				}
			}
		}
	}

	/**
	 * @brief ボタンを押したときの処理.
	 * @param iButton 押されたボタン
	 */
	public override void ButtonReleased(ButtonManager iButton)
	{
		base.ButtonReleased (iButton);

		// PositiveButton first splits the cached outfit into items not yet owned (buyTargets) and
		// owned items (haveTargets), before anything is changed.
		if (iButton.name == "PositiveButton")
		{
 	 	 	var buyTargets = GetNotHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList());
 	 	 	var haveTargets = GetHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList());
            
			UpdateBuyButton(buyTargets);

			// With nothing to buy, the character is stripped and re-dressed from the cache, and
			// the dialog closes. For example, a cache holding an owned hat and an unowned shirt
			// gives one buy target, so the purchase speech dialog opens for the shirt instead.
			if (buyTargets.Count == 0)
			{
				//装着先を切り替える
				m_GameCharacterAccessory.UnSetAccessoryAll();
            
				if (m_CachedWearingWear.Count != 0)
				{
					// Because UnSetAccessoryAll runs first, the character ends up wearing exactly
					// the cached entries.
					foreach (WearAccessoryInfo iWearAccessoryInfo in m_CachedWearingWear.Values)
						m_GameCharacterAccessory.SetAccessories(iWearAccessoryInfo.AccessoryList, true);
				}
            
				UIController.CloseDialog(this.name);
			}
			else
			{
				PrintLogCached();

				// The first callback takes a wear entry. It replaces the same part on the
				// character, wears that entry, and refreshes the matching mannequin's price label
				// through SetWearMannequinPrice. The cancel callback strips the character and
				// re-wears the owned items, then the unowned ones, using the two lists captured
				// before the dialog opened.
				UIController.sInstance.OpenDialogAccessorySpeech(
            		buyTargets,
					(wearAccessoryInfo) =>
					{
						m_GameCharacterAccessory.UnSetSamePart(wearAccessoryInfo);
						m_GameCharacterAccessory.SetAccessories(wearAccessoryInfo.AccessoryList, true);
						SetWearMannequinPrice(wearAccessoryInfo.gameObject.name);
					},
            		EmptyCallback,
            		// Cancel
            		() =>
					{
 	 	 	 	 	 	m_GameCharacterAccessory.UnSetAccessoryAll();

						foreach (var it in haveTargets)
						{
 	 	 	 	 	 	 	m_GameCharacterAccessory.UnSetSamePart(it);
 	 	 	 	 	 	 	m_GameCharacterAccessory.SetAccessories(it.AccessoryList, true);
						}

						foreach (var it in buyTargets)
						{
 	 	 	 	 	 	 	m_GameCharacterAccessory.UnSetSamePart(it);
 	 	 	 	 	 	 	m_GameCharacterAccessory.SetAccessories(it.AccessoryList, true);
						}
					}
				);
			}
		}
		else if(iButton.name.IndexOf(RECOMMEND_NAME_TOP)==0)
		{
			// If the tapped recommend mannequin's accessories have not finished loading, a close
			// sound plays (when a SoundManager exists) and the tap is ignored.
			if (!CheckLoadComplete(iButton.name.Replace(RECOMMEND_NAME_TOP, "")))
			{
				if (EL_Singleton<SoundManager>.GetInstance() != null)
				{
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonClose);
				}
				return;
			}
			// After a tap that goes through, the buy button is refreshed from the updated cache.
			OnTapRecommendMannequin(iButton.name.Replace(RECOMMEND_NAME_TOP, ""));
			UpdateBuyButton(GetNotHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList()));
			
 	 	 	var buyTargets = GetNotHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList());
 	 	 	var haveTargets = GetHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList());
			
			UpdateBuyButton(buyTargets);
		}
		else if (iButton.name.IndexOf(COORDINATE_NAME_TOP) == 0)
		{
			// A coordinate name has the form COORDINATE_head_body. After the prefix is removed and
			// the rest split on '_', index 0 is the head name and index 1 the body name. The load
			// check uses the two joined together, matching the key used in m_CoordinateMannequins.
			// For example, "COORDINATE_A_B" gives ["A","B"] and the key "AB".
			string[] buttonInfo = iButton.name.Replace(COORDINATE_NAME_TOP, "").Split('_');
			if (!CheckLoadComplete(buttonInfo[0] + buttonInfo[1]))
			{
				if (EL_Singleton<SoundManager>.GetInstance() != null)
				{
					EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.CommonClose);
				}
				return;
			}
			OnTapCoordinateMannequin(buttonInfo[0], buttonInfo[1]);
			UpdateBuyButton(GetNotHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList()));
			
 	 	 	var buyTargets = GetNotHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList());
			
			UpdateBuyButton(buyTargets);
		}
		else if (iButton.name == "CopyButton")
		{
			// Opens the copy dialog with this dialog as its argument, turns touch back on, and
			// deactivates this dialog's object rather than closing it.
			UIController.sInstance.OpenDialogAccessoryCopy(this);
			TouchController.m_TouchableFlag = true;
			gameObject.SetActive(false);
		}
		else if (iButton.name == "AnchorButton_Closet")
		{
			// The worn cache is cleared before this dialog closes, then the closet opens for
			// m_GameCharacter.
			m_CachedWearingWear.Clear();
			UIController.CloseDialog(this.name);
			UIController.OpenDialogAccessoryCloset(m_GameCharacter);
		}
		else if (iButton.name == "AnchorButton_Web")
		{
			UIController.sInstance.OpenNewsDialog("/accessory/show");
		}
		else
		{
 	 	 	// Any other button only refreshes the buy button from the cache.
 	 	 	var buyTargets = GetNotHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList());
 	 	 	var haveTargets = GetHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList());
            
			UpdateBuyButton(buyTargets);
		}
	}

	public override bool IsMoneyEnable()
	{
		return false;
	}
	
	public override bool IsBackgroundEnable()
	{
		return false;
	}

	/**
	 * @brief コーディネイト詰め合わせ棚をゲームオブジェクトを生成してm_CoordinateShelfsへ登録する.
	 */
	protected override void GenerateCoordinateShelfs ()
	{
		// One shelf is made for each enabled coordinate model. When no model is enabled, no
		// coordinate shelf is made.
		List<AccessoryCoordinateShelfModel> enableCoordinateShelfItems = GetEnableCoordinateShelfItems(AccessoryNetworkHelper.GetCoordinateSpace());

		for (int i = 0, length = Mathf.Max(0, enableCoordinateShelfItems.Count); i < length; i++)
		{
			// Existing indexes are kept, so a repeat call only fills in missing shelves.
			// ReloadAssortment empties the dictionary when a full rebuild is needed.
			if (m_CoordinateShelfs.ContainsKey(i))
			{
				continue;
			}

			GameObject goShelf = UnityEngine.Object.Instantiate(m_Prefabs.CoordinateShelf.gameObject) as GameObject;
			Transform trShelf = goShelf.transform;
			// Removes the "(Clone)" suffix that Instantiate adds to the object name.
			trShelf.name = trShelf.name.Replace("(Clone)", "");
			trShelf.parent = m_ScrollObj.transform;
			// Shelves are stacked by index. Shelf i sits at i times SHELF_POSITION_COEFFICIENT.y,
			// so shelf 2 is two steps below shelf 0.
			trShelf.localPosition = new Vector3(SHELF_POSITION_COEFFICIENT.x, SHELF_POSITION_COEFFICIENT.y * i, SHELF_POSITION_COEFFICIENT.z);
			trShelf.localScale = Vector3.one;

			var shelf = goShelf.transform.GetComponent<CoordinateShelf>();
			// Only the first coordinate shelf shows its label.
			if (i == 0)
			{
				shelf.ShowLabel();
			}
			else
			{
				shelf.HideLabel();
			}

			m_CoordinateShelfs.Add(i, goShelf);
		}
	}

	/**
	 * @brief コーディネイト詰め合わせ棚バッジを配置場所を調整する.
	 */
	protected override void RepositCoordinateBadge()
	{
		// The badge is hidden while there are no coordinate shelves. Otherwise it is parented to
		// shelf 0, which exists whenever the count is non-zero because the generator fills keys
		// from 0 upward.
		if (m_CoordinateShelfs.Count == 0)
		{
			m_Badges.Coordinate.SetActive(false);
		}
		else
		{
			m_Badges.Coordinate.SetActive(true);

			Transform trBadge = m_Badges.Coordinate.transform;
			trBadge.parent = m_CoordinateShelfs[0].transform;
			trBadge.localPosition = BADGE_POSITION_OFFSET;
			trBadge.localScale = Vector3.one;
		}
	}

	/**
	 * @brief コーディネイト詰め合わせ棚に装着するマネキンをゲームオブジェクトを生成してm_CoordinateMannequinsへ登録する.
	 */
	protected override void GenerateCoordinateMannequin ()
	{
		// Rebuilds the same filtered list as GenerateCoordinateShelfs, so index i here matches
		// m_CoordinateShelfs[i]. The shelves and LoadRegisteredWearAccessoryInfo must run first,
		// because both dictionaries are indexed directly and throw KeyNotFoundException on a
		// missing key.
		List<AccessoryCoordinateShelfModel> enableCoordinateShelfItems = GetEnableCoordinateShelfItems(AccessoryNetworkHelper.GetCoordinateSpace());

		for (int i = 0; i < enableCoordinateShelfItems.Count; i++)
		{
			AccessoryCoordinateShelfModel shelfParam = enableCoordinateShelfItems[i];
			for (int j = 0; j < shelfParam.items.Count; j++)
			{
				//登録されている衣装を探す
				WearAccessoryInfo waInfo_Head = m_RegisteredCoordinateParts[(ItemList)shelfParam.items[j].headId];
				WearAccessoryInfo waInfo_Body = m_RegisteredCoordinateParts[(ItemList)shelfParam.items[j].bodyId];
				//指定位置へマネキンを設置
				if (m_CoordinateMannequins.ContainsKey(waInfo_Head.name + waInfo_Body.name))
				{
					//すでに生成済みのマネキンは再利用
					var am = m_CoordinateMannequins[waInfo_Head.name + waInfo_Body.name];
					// A mannequin that already exists for this head and body pair stays where it
					// is and is only reset.
					am.NormalCharacterAccessoryManager.Reset();
				}
				else
				{
					AccessoryMannequin iAccessoryMannequin = UnityEngine.Object.Instantiate(m_Prefabs.AccessoryMannequin) as AccessoryMannequin;
					Transform trMannequin                  = iAccessoryMannequin.transform;
					// Both part names are put into the name so ButtonReleased can split them back
					// out. The button object gets the same name because the press reports the
					// button's name.
					trMannequin.name                       = COORDINATE_NAME_TOP + waInfo_Head.name + "_" + waInfo_Body.name;
					trMannequin.parent                     = m_CoordinateShelfs[i].transform;
					trMannequin.localScale                 = Vector3.one;
					// GetDisplayPosition chooses slot j out of the item count on this shelf.
					trMannequin.localPosition              = GetDisplayPosition(j, shelfParam.items.Count);

					iAccessoryMannequin.NormalCharacterButton.gameObject.name = trMannequin.name;
					// Every head accessory and then every body accessory is put on the mannequin,
					// with its animation synced after each one.
					waInfo_Head.AccessoryList.ForEach(delegate(Accessory obj) { iAccessoryMannequin.NormalCharacterAccessoryManager.SetAccessory(obj); iAccessoryMannequin.SyncAccessoryAnime(); });
					waInfo_Body.AccessoryList.ForEach(delegate(Accessory obj) { iAccessoryMannequin.NormalCharacterAccessoryManager.SetAccessory(obj); iAccessoryMannequin.SyncAccessoryAnime(); });
					iAccessoryMannequin.NormalCharacter.SetLeft();
					iAccessoryMannequin.NormalCharacterButton.CallBackClass                       = gameObject;
					iAccessoryMannequin.NormalCharacterButton.SetDefaultScale(new Vector3(100, 100, 1f));
					// Coordinate mannequins hide their price and, through
					// SetWearMannequinCoordinate, show the recommend marker.
					iAccessoryMannequin.ToHidePrice();

					SetWearMannequinCoordinate(iAccessoryMannequin);
					SetWearMannequinSpecialPose(waInfo_Head, waInfo_Body, iAccessoryMannequin);

					iAccessoryMannequin.NormalCharacterAnimeManager.SyncAccessoryAnime(true);

					m_CoordinateMannequins.Add(waInfo_Head.name + waInfo_Body.name, iAccessoryMannequin);
					// Reset right after setup. CheckShowMannequinss calls StartLoad for this
					// mannequin only once its shelf is inside the visible band.
					iAccessoryMannequin.NormalCharacterAccessoryManager.Reset();
				}
			}
		}
	}
	
	/**
	 * @brief コーディネイト詰め合わせで配置するアイテムかどうかを返す
	 */
	private List<AccessoryCoordinateShelfModel> GetEnableCoordinateShelfItems(List<AccessoryCoordinateShelfModel> baseSpace)
	{
		// モデルをコピーして、配置対象にしているアイテムだけ残してリストを構成する。
		var modelList = new List<AccessoryCoordinateShelfModel>();
		// Builds new shelf models instead of changing baseSpace. It keeps only pairs whose head
		// and body both have wear info and item params with ShopType ACCESSORIES_BUYABLE. A shelf
		// left with no pairs is dropped, so indexes close up: if the first network shelf has no
		// buyable pair, the second becomes index 0.
		foreach (AccessoryCoordinateShelfModel shelfItem in baseSpace)
		{
			var shelfModel = new AccessoryCoordinateShelfModel();
			shelfModel.items = new List<AccessoryCoordinateParts>();
			
			foreach (AccessoryCoordinateParts partsItem in shelfItem.items)
			{
				ItemList itemName_headId   = (ItemList)partsItem.headId;
				ItemList itemName_bodyId   = (ItemList)partsItem.bodyId;
				
				WearAccessoryInfo waInfo_Head = EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(itemName_headId);
				WearAccessoryInfo waInfo_Body = EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(itemName_bodyId);
				
				if (waInfo_Head != null &&
					waInfo_Body != null)
				{
					ItemListParam.InnerClass paramHead = GameController.GetItemParam(itemName_headId);
					ItemListParam.InnerClass paramBody = GameController.GetItemParam(itemName_bodyId);
					
					// 頭と体セットで販売対象でないといけない
					if (paramHead != null &&
						paramHead.ShopType == ShopType.ACCESSORIES_BUYABLE &&
						paramBody != null &&
						paramBody.ShopType == ShopType.ACCESSORIES_BUYABLE)
					{
						shelfModel.items.Add(partsItem);
					}
				}
			}
			if (0 < shelfModel.items.Count())
			{
				modelList.Add(shelfModel);
			}
		}
		return modelList;
	}
	
	
	/**
	 * @brief おすすめ用の衣装詰め合わせ棚をゲームオブジェクトを生成してm_RecommendShelfsへ登録する.
	 */
	protected override void GenerateRecommendShelfs ()
	{
		List<AccessoryRecommendShelfModel> enableRecommendShelfItems = GetEnableRecommendShelfItems(AccessoryNetworkHelper.GetRecommendSpace());
		
		// Unlike coordinate shelves, at least one recommend shelf is always made (Max(1, ...)),
		// even when no recommend model is enabled.
		for (int i = 0, length = Mathf.Max(1, enableRecommendShelfItems.Count); i < length; i++)
		{
			if (m_RecommendShelfs.ContainsKey(i))
			{
				continue;
			}
			
			GameObject goShelf = UnityEngine.Object.Instantiate(m_Prefabs.RecommendShelf) as GameObject;
			Transform trShelf = goShelf.transform;
			trShelf.name = trShelf.name.Replace("(Clone)", "");
			trShelf.parent = m_ScrollObj.transform;

			// Recommend shelves continue below the coordinate shelves: shelf i sits at row i +
			// m_CoordinateShelfs.Count. With two coordinate shelves, recommend shelf 0 lands on
			// row 2, so the coordinate shelves must be generated first.
			trShelf.localPosition = new Vector3(SHELF_POSITION_COEFFICIENT.x, SHELF_POSITION_COEFFICIENT.y * (i + m_CoordinateShelfs.Count), SHELF_POSITION_COEFFICIENT.z);
			trShelf.localScale = Vector3.one;
			
			m_RecommendShelfs.Add(i, goShelf);
		}
	}
	
	/**
	 * @brief おすすめ用の衣装詰め合わせ棚バッジを配置場所を調整する.
	 */
	protected override void RepositRecommendBadge()
	{
		// Same badge placement as the coordinate badge. Once the generator has run there is at
		// least one recommend shelf, so the badge is shown.
		if (m_RecommendShelfs.Count == 0)
		{
			m_Badges.Recommend.SetActive(false);
		}
		else
		{
			m_Badges.Recommend.SetActive(true);
			
			Transform trBadge = m_Badges.Recommend.transform;
			trBadge.parent = m_RecommendShelfs[0].transform;
			trBadge.localPosition = BADGE_POSITION_OFFSET;
			trBadge.localScale = Vector3.one;
		}
	}
	
	protected override void Update()
	{
		base.Update();

		// The visible-band check runs only in the OPEN, FINISH_OPEN and OPENED states.
		if (GetState() == PanelState.OPEN
			|| GetState() == PanelState.FINISH_OPEN
			|| GetState() == PanelState.OPENED) {
			CheckShowMannequinss();
		}
	}

	/// <summary>
	/// 引数のShelfの直下にあるScriptのリストを返す
	/// </summary>
	/// <param name="shelfs"></param>
	/// <returns></returns>
	private List<AccessoryShopShelf> GetShopShelfComponents(Dictionary<int, GameObject> shelfs)
	{
		List<AccessoryShopShelf> scripts = new List<AccessoryShopShelf>();

		foreach (KeyValuePair<int, GameObject> pair in shelfs)
		{
			// Shelves without an AccessoryShopShelf component are left out. The order follows the
			// dictionary's enumeration.
			var script = pair.Value.GetComponent<AccessoryShopShelf>();
			if (script != null)
				scripts.Add(script);
		}

		return scripts;
	}

	/// <summary>
	/// マネキンを表示するかどうかのチェックを行う
	/// </summary>
	private void CheckShowMannequinss()
	{
		Vector3 scrollViewLocalPosition = m_ScrollObj.transform.localPosition;
		float currentMannequinPositionY = scrollViewLocalPosition.y;

		foreach (var script in CachedShelfScripts)
		{
			// A shelf is in range when the scroll object's local y plus the shelf's local y lies
			// between -850 and 850. For example, a scroll y of 1200 and a shelf y of -600 give
			// 600, so its mannequins load. A shelf at -2400 gives -1200, so its mannequins are
			// reset.
			float positionY = (currentMannequinPositionY + script.CachedTransform.localPosition.y);

			bool isShowMannequin = positionY <= SHOW_MANNEQUIN_MAX_HEIGHT && positionY >= SHOW_MANNEQUIN_MIN_HEIGHT;

			foreach (AccessoryMannequin mannequin in script.CachedMannequins)
			{
				if (isShowMannequin)
				{
					// Runs every frame for every mannequin on a cached shelf, calling StartLoad or
					// Reset each time.
					mannequin.NormalCharacterAccessoryManager.StartLoad();
				}
				else
				{
					mannequin.NormalCharacterAccessoryManager.Reset();
				}
			}
		}
	}

	/// <summary>
	/// キャッシュされているシェルフスクリプトを参照破棄する
	/// </summary>
	private void ClearCachedShelfScripts()
	{
		// Null means nothing is cached. Otherwise each shelf is cleared and the list is dropped,
		// so CachedShelfScripts rebuilds it on its next read.
		if (m_CachedShelfScripts == null)
			return;
		foreach (AccessoryShopShelf shelf in m_CachedShelfScripts)
		{
			shelf.Clear();
		}
		m_CachedShelfScripts = null;
	}

	/// <summary>
	/// Runs every frame after Update, whatever the panel state, adjusting load priority and body
	/// visibility.
	/// </summary>
	void LateUpdate()
	{
		// ロード優先度と表示状態を更新
		UpdatePriority();
	}

	private void CancelLoad()
	{
		CancelLoad(m_CoordinateMannequins);
		CancelLoad(m_RecommendMannequins);
		CancelLoad(m_HeadMannequins);
		CancelLoad(m_BodyMannequins);
	}
	
	private void CancelLoad(Dictionary<string, AccessoryMannequin> dic)
	{
		// Null or empty dictionaries are skipped. Mannequins without a NormalCharacter or its
		// accessory manager are passed over.
		if (dic == null)
		{
			return;
		}
		
		if (dic.Count <= 0)
		{
			return;
		}
		
		foreach (var pair in dic)
		{
			if (pair.Value.NormalCharacter != null && pair.Value.NormalCharacter.m_AccessoryManager != null)
			{
				pair.Value.NormalCharacter.m_AccessoryManager.CancelLoad();
			}
		}
	}
	
	private void UpdatePriority()
	{
		// Coordinate mannequins are passed fast=true, so they stay at HIGH priority while loading.
		// The other three categories get their priority from their distance to the camera.
		UpdatePriority(m_BodyMannequins, false);
		UpdatePriority(m_HeadMannequins, false);
		UpdatePriority(m_RecommendMannequins, false);
		UpdatePriority(m_CoordinateMannequins, true);
	}
	
	private void UpdatePriority(Dictionary<string, AccessoryMannequin> dic, bool fast = false)
	{
		if (dic == null)
		{
			return;
		}
		
		if (dic.Count <= 0)
		{
			return;
		}
		
		// Needs both the scroll object and the UI camera. If either is missing, nothing is updated
		// this frame.
		if (m_ScrollObj == null)
		{
			return;
		}
		
		var cam = UICamera.Get();
		if (cam == null)
		{
			return;
		}
		
		foreach (var pair in dic)
		{
			if (pair.Value.NormalCharacter != null && pair.Value.NormalCharacter.m_AccessoryManager != null)
			{
				// ロード済かどうかチェック。ロード済ならビジビリティ同期処理を入れる。
				bool isLoading = false;
				// A loaded mannequin has its body shown, and ReqVisible is called only when
				// SetBodyVisible returns true. A mannequin still loading keeps its body hidden.
				if (pair.Value.NormalCharacter.m_AccessoryManager.IsLoadComplete(out isLoading))
				{
					if (pair.Value.SetBodyVisible(true))
					{
						pair.Value.NormalCharacter.m_AccessoryManager.ReqVisible();
					}
				}
				else
				{
					pair.Value.SetBodyVisible(false);
					
					// 対象オブジェクトの画面からの距離によって優先度を下げる
					var trans = pair.Value.transform;
					// Priority is HIGH when the mannequin's world y is within 500 of the camera's
					// y. With the camera at 0, a mannequin at -450 is HIGH and one at -600 is LOW.
					var pos = trans.position;
					
					// 画面付近は優先度を上げ、遠い場合は優先度を下げる
					if (Mathf.Abs((pos.y - cam.transform.position.y)) <= 500 || fast)
					{
						pair.Value.NormalCharacter.m_AccessoryManager.SetPriority(ResourceLoader.PRIORITY.HIGH);
					}
					else
					{
						pair.Value.NormalCharacter.m_AccessoryManager.SetPriority(ResourceLoader.PRIORITY.LOW);
					}
				}
			}
		}
	}
	
	/**
	 * @brief おすすめ用の衣装詰め合わせ棚に装着するマネキンをゲームオブジェクトを生成してm_RecommendMannequinsへ登録する.
	 */
	protected override void GenerateRecommendMannequin ()
	{
		// Uses the same filtered list as GenerateRecommendShelfs, so index i matches
		// m_RecommendShelfs[i]. Mannequins are keyed by wear name. An existing one gets its price
		// refreshed, since the owned count may have changed since it was built.
		List<AccessoryRecommendShelfModel> enableRecommendShelfItems = GetEnableRecommendShelfItems(AccessoryNetworkHelper.GetRecommendSpace());

		for (int i = 0; i < enableRecommendShelfItems.Count; i++)
		{
			AccessoryRecommendShelfModel shelfParam = enableRecommendShelfItems[i];
			for (int j = 0; j < shelfParam.items.Count; j++)
			{
				//登録されている衣装を探す
				WearAccessoryInfo waInfo = m_RegisteredRecommendParts[(ItemList)shelfParam.items[j]];
				//指定位置へマネキンを設置
				if (m_RecommendMannequins.ContainsKey(waInfo.name))
				{
					//すでに生成済みのマネキンは価格を更新して再利用
					var am = m_RecommendMannequins[waInfo.name];
					SetWearMannequinPrice(waInfo.name, am);
					am.NormalCharacterAccessoryManager.Reset();
				}
				else
				{
					AccessoryMannequin iAccessoryMannequin = UnityEngine.Object.Instantiate(m_Prefabs.AccessoryMannequin) as AccessoryMannequin;
					Transform trMannequin                  = iAccessoryMannequin.transform;
					// The RECOMMEND_ prefix plus the wear name becomes both the object name and
					// the button name, and ButtonReleased reads it back.
					trMannequin.name                       = RECOMMEND_NAME_TOP + waInfo.name;
					trMannequin.parent                     = m_RecommendShelfs[i].transform;
					trMannequin.localScale                 = Vector3.one;
					trMannequin.localPosition              = GetDisplayPosition(j, shelfParam.items.Count);

					iAccessoryMannequin.NormalCharacterButton.gameObject.name = trMannequin.name;
					waInfo.AccessoryList.ForEach(delegate(Accessory obj) { iAccessoryMannequin.NormalCharacterAccessoryManager.SetAccessory(obj); iAccessoryMannequin.SyncAccessoryAnime(); });
					iAccessoryMannequin.NormalCharacter.SetLeft();
					iAccessoryMannequin.NormalCharacterButton.CallBackClass                       = gameObject;
					iAccessoryMannequin.NormalCharacterButton.SetDefaultScale(new Vector3(100, 100, 1f));

					// Sets the price or sold-out state, turns on the recommend marker, and applies
					// any special pose for this wear.
					SetWearMannequinPrice(waInfo.name, iAccessoryMannequin);
					SetWearMannequinRecommend(iAccessoryMannequin);
					SetWearMannequinSpecialPose(waInfo, iAccessoryMannequin);

					iAccessoryMannequin.NormalCharacterAnimeManager.SyncAccessoryAnime(true);

					m_RecommendMannequins.Add(waInfo.name, iAccessoryMannequin);
					iAccessoryMannequin.NormalCharacterAccessoryManager.Reset();
				}
			}
		}
	}
	
	/**
	 * @brief おすすめ用の衣装詰め合わせ棚で配置するアイテムかどうかを返す
	 */
	private List<AccessoryRecommendShelfModel> GetEnableRecommendShelfItems(List<AccessoryRecommendShelfModel> baseSpace)
	{
		// モデルをコピーして、配置対象にしているアイテムだけ残してリストを構成する。
		var modelList = new List<AccessoryRecommendShelfModel>();
		// Keeps buyable items. A non-buyable item is kept only while the player holds at least
		// one. Items with no wear info or no item param are dropped, as are shelves left empty.
		foreach (AccessoryRecommendShelfModel shelfItem in baseSpace)
		{
			var shelfModel = new AccessoryRecommendShelfModel();
			shelfModel.items = new List<int>();
			
			foreach (int partsItem in shelfItem.items)
			{
				ItemList itemName = (ItemList)partsItem;
				
				WearAccessoryInfo waInfo = EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(itemName);
				
				if (waInfo != null)
				{
					ItemListParam.InnerClass param = GameController.GetItemParam(itemName);
					if (param != null)
					{
						if (param.ShopType == ShopType.ACCESSORIES_BUYABLE)
						{
							shelfModel.items.Add(partsItem);
						}
						// ShopType が ACCESSORIES_NONBUYABLE であり、保持している数が1以上ならば shelf に登録(非売品)
						else if (param.ShopType == ShopType.ACCESSORIES_NONBUYABLE
							&& 0 < PlayerController.GetItemCount(itemName))
						{
							shelfModel.items.Add(partsItem);
						}
					}
				}
			}
			if (0 < shelfModel.items.Count)
			{
				modelList.Add(shelfModel);
			}
		}
		return modelList;
	}
	
	protected void SetWearMannequinPrice(string name)
	{
		// Searches the recommend, head and body mannequins in that order, and the first match is
		// updated. Coordinate mannequins and unknown names are left alone.
		if(m_RecommendMannequins.ContainsKey(name))
		{
			SetWearMannequinPrice(name, m_RecommendMannequins[name]);
		}
		else if(m_HeadMannequins.ContainsKey(name))
		{
			SetWearMannequinPrice(name, m_HeadMannequins[name]);
		}
		else if(m_BodyMannequins.ContainsKey(name))
		{
			SetWearMannequinPrice(name, m_BodyMannequins[name]);
		}
	}
	
	protected override void SetWearMannequinPrice(string name, AccessoryMannequin mannequin)
	{
		// With an owned count of 0, the mannequin shows in stock with its price in Ruby or Coin,
		// chosen by isRuby. Any other count shows it as sold out.
		ItemList waInfo_Name = GameController.GetItemNameByName(name);
		if ( PlayerController.GetItemCount(waInfo_Name) == 0 ) {
			mannequin.ToInStock();
			ItemListParam.PriceParam wearpriceparam = GameController.sInstance.m_ItemList.GetPrice( waInfo_Name );
			if (wearpriceparam.isRuby){
				mannequin.SetPrice(wearpriceparam.count, "Ruby");
			} else{
				mannequin.SetPrice(wearpriceparam.count, "Coin");
			}
		} else {
			mannequin.ToSoldOut();
		}
	}
	
	/// <summary>
	/// Coordinate and recommend mannequins both call EnableRecommend.
	/// </summary>
	protected void SetWearMannequinCoordinate(AccessoryMannequin mannequin)
	{
		mannequin.EnableRecommend ();
	}
	
	protected void SetWearMannequinRecommend(AccessoryMannequin mannequin)
	{
		mannequin.EnableRecommend ();
	}
	
	protected void OnTapCoordinateMannequin (string headName, string bodyName)
	{
		WearAccessoryInfo headInfo = null;
		WearAccessoryInfo bodyInfo = null;
		// The head name is searched in DHead, then DEye, then DMouth. The body name is searched in
		// DBodyUp, then DBodyDown. OnTapMannequin runs only if both are found; otherwise the tap
		// does nothing.
		if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DHead.ContainsKey(headName))
		{
			headInfo = EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DHead[headName];
		}
		else if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DEye.ContainsKey(headName))
		{
			headInfo = EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DEye[headName];
		}
		else if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DMouth.ContainsKey(headName))
		{
			headInfo = EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DMouth[headName];
		}
		if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DBodyUp.ContainsKey(bodyName))
		{
			bodyInfo = EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DBodyUp[bodyName];
		}
		else if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DBodyDown.ContainsKey(bodyName))
		{
			bodyInfo = EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DBodyDown[bodyName];
		}
		if (headInfo != null &&
			bodyInfo != null)
		{
			OnTapMannequin(headInfo, bodyInfo);
		}
	}
	
	protected void OnTapRecommendMannequin(string wearName)
	{
		// Checks the five part dictionaries in order and passes the first match to OnTapMannequin.
		// A name found in none of them does nothing.
		if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DHead.ContainsKey(wearName))
		{
			OnTapMannequin(EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DHead[wearName]);
		}
		else if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DEye.ContainsKey(wearName))
		{
			OnTapMannequin(EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DEye[wearName]);
		}
		else if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DMouth.ContainsKey(wearName))
		{
			OnTapMannequin(EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DMouth[wearName]);
		}
		else if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DBodyUp.ContainsKey(wearName))
		{
			OnTapMannequin(EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DBodyUp[wearName]);
		}
		else if (EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DBodyDown.ContainsKey(wearName))
		{
			OnTapMannequin(EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs.DBodyDown[wearName]);
		}
	}

	/// <summary>
	/// Webボタンの表示・非表示設定
	/// </summary>
	/// <param name="value"></param>
	private void SetActiveWebButton(bool value)
	{
		// The path is looked up relative to this dialog's transform.
		var buttonTransform = transform.FindChild("Header/AnchorButton_Web");
		if (buttonTransform != null)
		{
			buttonTransform.gameObject.SetActive(value);
		}

	}
}
