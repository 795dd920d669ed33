using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the accessory shop and the closet: a cat (the one the dialog was opened for) and its
/// figure beside rows of shelves with mannequins wearing the outfits on offer. Tapping a
/// mannequin tries its outfit on the figure; the outfit tried on is kept by name in
/// m_CachedWearingWear until it is bought or put on the cat. The shelves come in four rows, each
/// with its badge: outfit sets, recommended pieces, head pieces and body pieces; the head and
/// body rows are laid out here, the others by the dialog.
/// </summary>
public class AccessoryDialogBase : DialogBase
{
	[Serializable]
	public class Prefabs
	{
		public CoordinateShelf CoordinateShelf;
		public GameObject RecommendShelf;
		public GameObject HeadShelf;
		public GameObject BodyShelf;
		public AccessoryMannequin AccessoryMannequin;
	}

	/// <summary>The label of each row of shelves, put on the row's first shelf.</summary>
	[Serializable]
	public class Badges
	{
		public GameObject Coordinate;
		public GameObject Recommend;
		public GameObject Head;
		public GameObject Body;
	}

	/// <summary>A shelf's place: x and z, and y times the shelf's number from the top.</summary>
	protected static readonly Vector3 SHELF_POSITION_COEFFICIENT = new Vector3(0f, -420f, -1f);
	/// <summary>The badge's place on its row's first shelf.</summary>
	protected static readonly Vector3 BADGE_POSITION_OFFSET = new Vector3(-260f, 170f, -2f);
	/// <summary>Space between the mannequins on a shelf.</summary>
	private const float DISPLAY_SPACE = 210f;
	/// <summary>Height of the mannequins over their shelf.</summary>
	private const float DISPLAY_HEIGHT = 40f;
	/// <summary>Speed of the scroll to a place, as the part of the way done each frame.</summary>
	private const float AUTO_SCROLL_RATE = 0.2f;
	/// <summary>The tutorial's arrow over the mannequin it points at.</summary>
	private static readonly Vector3 TUTORIAL_ARROW_OFFSET = new Vector3(0f, 250f, -1f);

	[SerializeField] protected Prefabs m_Prefabs = new Prefabs();
	[SerializeField] protected Badges m_Badges = new Badges();
	[SerializeField] protected TextMeshHelper m_CharacterName;
	/// <summary>The figure the outfits are tried on.</summary>
	[SerializeField] protected CharacterAccessoryManager m_UICharacterAccessory;
	[SerializeField] protected CharacterAnimeManager m_UICharacterAnime;
	[SerializeField] protected GameObject m_OKButton;
	[SerializeField] protected TextMeshHelper m_OKButtonText;

	/// <summary>The cat the dialog was opened for.</summary>
	protected Character m_GameCharacter;
	protected CharacterAccessoryManager m_GameCharacterAccessory;
	/// <summary>The outfits tried on, by name.</summary>
	protected Dictionary<string, WearAccessoryInfo> m_CachedWearingWear = new Dictionary<string, WearAccessoryInfo>();

	protected Dictionary<ItemList, WearAccessoryInfo> m_RegisteredCoordinateParts = new Dictionary<ItemList, WearAccessoryInfo>();
	protected Dictionary<ItemList, WearAccessoryInfo> m_RegisteredRecommendParts = new Dictionary<ItemList, WearAccessoryInfo>();
	protected Dictionary<ItemList, WearAccessoryInfo> m_RegisteredHeadParts = new Dictionary<ItemList, WearAccessoryInfo>();
	protected Dictionary<ItemList, WearAccessoryInfo> m_RegisteredFaceParts = new Dictionary<ItemList, WearAccessoryInfo>();
	protected Dictionary<ItemList, WearAccessoryInfo> m_RegisteredBodyParts = new Dictionary<ItemList, WearAccessoryInfo>();

	/// <summary>The shelves of each row by their number in the row.</summary>
	protected Dictionary<int, GameObject> m_CoordinateShelfs = new Dictionary<int, GameObject>();
	protected Dictionary<int, GameObject> m_RecommendShelfs = new Dictionary<int, GameObject>();
	protected Dictionary<int, GameObject> m_HeadShelfs = new Dictionary<int, GameObject>();
	protected Dictionary<int, GameObject> m_BodyShelfs = new Dictionary<int, GameObject>();

	/// <summary>The mannequins of each row by the outfit's name (head and body names for a set).</summary>
	protected Dictionary<string, AccessoryMannequin> m_CoordinateMannequins = new Dictionary<string, AccessoryMannequin>();
	protected Dictionary<string, AccessoryMannequin> m_RecommendMannequins = new Dictionary<string, AccessoryMannequin>();
	protected Dictionary<string, AccessoryMannequin> m_HeadMannequins = new Dictionary<string, AccessoryMannequin>();
	protected Dictionary<string, AccessoryMannequin> m_BodyMannequins = new Dictionary<string, AccessoryMannequin>();

	private float m_AutoScrollTarget;
	private Action m_AutoScrollCallback;

	/// <summary>Takes the cat (Character) the dialog is for.</summary>
	public override void SetParameter(params object[] args)
	{
		if (args == null || args.Length == 0)
		{
			return;
		}
		m_GameCharacter = args[0] as Character;
		m_GameCharacterAccessory = (m_GameCharacter != null) ? m_GameCharacter.m_AccessoryManager : null;
	}

	//-----------------------------------------------------------------------------------
	// Opening and closing
	//-----------------------------------------------------------------------------------
	/// <summary>Lays the shelves out afresh and puts the figure in nothing yet.</summary>
	protected override void StartOpen()
	{
		m_CachedWearingWear.Clear();
		m_IsAutoScrolling = false;
		m_AutoScrollCallback = null;
		if (m_UICharacterAccessory != null)
		{
			m_UICharacterAccessory.UnSetAccessoryAll();
		}
		if (m_ScrollObj != null)
		{
			m_ScrollState = ScrollState.HEIGHT;
			Vector3 p = m_ScrollObj.transform.localPosition;
			m_ScrollObj.transform.localPosition = new Vector3(p.x, 0f, p.z);
		}

		ReloadAssortment();
		LoadRegisteredWearAccessoryInfo();

		GenerateCoordinateShelfs();
		RepositCoordinateBadge();
		GenerateCoordinateMannequin();

		GenerateRecommendShelfs();
		RepositRecommendBadge();
		GenerateRecommendMannequin();

		GenerateHeadShelfs();
		RepositBadge(m_Badges.Head, m_HeadShelfs);
		GenerateHeadMannequin();

		GenerateBodyShelfs();
		RepositBadge(m_Badges.Body, m_BodyShelfs);
		GenerateBodyMannequin();

		UpdateBuyButton(GetNotHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList()));
	}

	protected override void Opened()
	{
		if (m_IsAutoScrolling)
		{
			UpdateAutoScroll();
			return;
		}
		CheckTouch();
	}

	/// <summary>The cat waiting at the shop while the dialog was open is let go.</summary>
	protected override void FinishClose()
	{
		m_CachedWearingWear.Clear();
		m_IsAutoScrolling = false;
		m_AutoScrollCallback = null;
		if (m_GameCharacter != null && m_GameCharacter.State == CharacterState.AccessoryShop)
		{
			m_GameCharacter.ChangeState(CharacterState.Walk);
		}
	}

	public override void ButtonReleased(ButtonManager iButton)
	{
		string buttonName = iButton.name;
		if (buttonName == "CloseButton" || buttonName == "NegativeButton")
		{
			UIController.CloseDialog(name);
			return;
		}
		WearAccessoryInfo info = FindPartInfo(buttonName);
		if (info == null)
		{
			return;
		}
		if (!CheckLoadComplete(buttonName))
		{
			return;
		}
		OnTapMannequin(info);
	}

	/// <summary>The head or body outfit of a mannequin's button (named after its outfit), or null.</summary>
	private WearAccessoryInfo FindPartInfo(string buttonName)
	{
		if (!m_HeadMannequins.ContainsKey(buttonName) && !m_BodyMannequins.ContainsKey(buttonName))
		{
			return null;
		}
		ItemList item = GameController.GetItemNameByName(buttonName);
		return EL_Singleton<AccessoryManager>.GetInstance().GetWearAccessoryInfo(item);
	}

	//-----------------------------------------------------------------------------------
	// Assortment (the dialogs fill in their own rows)
	//-----------------------------------------------------------------------------------
	/// <summary>Takes away what the rows hold so they can be laid out anew.</summary>
	protected virtual void ReloadAssortment()
	{
	}

	/// <summary>Reads the outfits of each row into the m_Registered*Parts lists.</summary>
	protected virtual void LoadRegisteredWearAccessoryInfo()
	{
	}

	protected virtual void GenerateCoordinateShelfs()
	{
	}

	protected virtual void RepositCoordinateBadge()
	{
		RepositBadge(m_Badges.Coordinate, m_CoordinateShelfs);
	}

	protected virtual void GenerateCoordinateMannequin()
	{
	}

	protected virtual void GenerateRecommendShelfs()
	{
	}

	protected virtual void RepositRecommendBadge()
	{
		RepositBadge(m_Badges.Recommend, m_RecommendShelfs);
	}

	protected virtual void GenerateRecommendMannequin()
	{
	}

	/// <summary>The price tag of a mannequin; no price by default (the closet's own outfits).</summary>
	protected virtual void SetWearMannequinPrice(string name, AccessoryMannequin mannequin)
	{
		mannequin.ToHidePrice();
	}

	/// <summary>
	/// The head row's outfits: those read in for the head and the face, else (the closet) every
	/// head and face outfit the player has.
	/// </summary>
	private List<WearAccessoryInfo> GetHeadItems()
	{
		var items = m_RegisteredHeadParts.Values.Concat(m_RegisteredFaceParts.Values).ToList();
		if (items.Count == 0 && !HasRegisteredParts())
		{
			AccessoryManager.PartPrefabs prefabs = EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs;
			items = GetHaving(prefabs.Head.Concat(prefabs.Eye).Concat(prefabs.Mouth));
		}
		return items;
	}

	/// <summary>The body row's outfits: those read in for the body, else every body outfit the player has.</summary>
	private List<WearAccessoryInfo> GetBodyItems()
	{
		var items = m_RegisteredBodyParts.Values.ToList();
		if (items.Count == 0 && !HasRegisteredParts())
		{
			AccessoryManager.PartPrefabs prefabs = EL_Singleton<AccessoryManager>.GetInstance().m_PartPrefabs;
			items = GetHaving(prefabs.BodyUp.Concat(prefabs.BodyDown));
		}
		return items;
	}

	private bool HasRegisteredParts()
	{
		return m_RegisteredCoordinateParts.Count + m_RegisteredRecommendParts.Count + m_RegisteredHeadParts.Count
			+ m_RegisteredFaceParts.Count + m_RegisteredBodyParts.Count > 0;
	}

	private static List<WearAccessoryInfo> GetHaving(IEnumerable<WearAccessoryInfo> infos)
	{
		return infos.Where(info => info != null && PlayerController.GetItemCount(info.ToItemList()) > 0).ToList();
	}

	protected virtual void GenerateHeadShelfs()
	{
		GeneratePartShelfs(m_HeadShelfs, m_Prefabs.HeadShelf, GetHeadItems().Count, m_CoordinateShelfs.Count + m_RecommendShelfs.Count);
	}

	protected virtual void GenerateHeadMannequin()
	{
		GeneratePartMannequins(m_HeadShelfs, m_HeadMannequins, GetHeadItems());
	}

	protected virtual void GenerateBodyShelfs()
	{
		GeneratePartShelfs(m_BodyShelfs, m_Prefabs.BodyShelf, GetBodyItems().Count, m_CoordinateShelfs.Count + m_RecommendShelfs.Count + m_HeadShelfs.Count);
	}

	protected virtual void GenerateBodyMannequin()
	{
		GeneratePartMannequins(m_BodyShelfs, m_BodyMannequins, GetBodyItems());
	}

	/// <summary>Enough shelves for count outfits, placed below the rows above (first number above).</summary>
	private void GeneratePartShelfs(Dictionary<int, GameObject> shelfs, GameObject prefab, int count, int above)
	{
		if (prefab == null || m_ScrollObj == null)
		{
			return;
		}
		int shelfCount = (count + AccessoryNetworkHelper.SHELF_ITEM_COUNT - 1) / AccessoryNetworkHelper.SHELF_ITEM_COUNT;
		for (int i = 0; i < shelfCount; i++)
		{
			if (shelfs.ContainsKey(i))
			{
				continue;
			}
			GameObject shelf = UnityEngine.Object.Instantiate(prefab) as GameObject;
			shelf.name = shelf.name.Replace("(Clone)", "");
			shelf.transform.parent = m_ScrollObj.transform;
			shelf.transform.localPosition = new Vector3(SHELF_POSITION_COEFFICIENT.x, SHELF_POSITION_COEFFICIENT.y * (i + above), SHELF_POSITION_COEFFICIENT.z);
			shelf.transform.localScale = Vector3.one;
			shelfs.Add(i, shelf);
		}
	}

	/// <summary>A mannequin in each outfit, SHELF_ITEM_COUNT to a shelf; one made before is reused.</summary>
	private void GeneratePartMannequins(Dictionary<int, GameObject> shelfs, Dictionary<string, AccessoryMannequin> mannequins, List<WearAccessoryInfo> items)
	{
		for (int index = 0; index < items.Count; index++)
		{
			WearAccessoryInfo info = items[index];
			int shelfIndex = index / AccessoryNetworkHelper.SHELF_ITEM_COUNT;
			if (!shelfs.ContainsKey(shelfIndex))
			{
				break;
			}
			AccessoryMannequin mannequin;
			if (mannequins.TryGetValue(info.name, out mannequin))
			{
				SetWearMannequinPrice(info.name, mannequin);
				mannequin.NormalCharacterAccessoryManager.Reset();
				continue;
			}
			if (m_Prefabs.AccessoryMannequin == null)
			{
				return;
			}
			int onShelf = Mathf.Min(AccessoryNetworkHelper.SHELF_ITEM_COUNT, items.Count - shelfIndex * AccessoryNetworkHelper.SHELF_ITEM_COUNT);
			mannequin = UnityEngine.Object.Instantiate(m_Prefabs.AccessoryMannequin) as AccessoryMannequin;
			Transform tr = mannequin.transform;
			tr.name = info.name;
			tr.parent = shelfs[shelfIndex].transform;
			tr.localScale = Vector3.one;
			tr.localPosition = GetDisplayPosition(index % AccessoryNetworkHelper.SHELF_ITEM_COUNT, onShelf);
			mannequin.NormalCharacterButton.gameObject.name = info.name;
			foreach (Accessory accessory in info.AccessoryList)
			{
				mannequin.NormalCharacterAccessoryManager.SetAccessory(accessory);
			}
			mannequin.SyncAccessoryAnime();
			mannequin.NormalCharacter.SetLeft();
			mannequin.NormalCharacterButton.CallBackClass = gameObject;
			mannequin.NormalCharacterButton.SetDefaultScale(new Vector3(100, 100, 1f));
			SetWearMannequinPrice(info.name, mannequin);
			SetWearMannequinSpecialPose(info, mannequin);
			mannequins.Add(info.name, mannequin);
			mannequin.NormalCharacterAccessoryManager.Reset();
		}
	}

	/// <summary>Puts the row's badge on its first shelf, or hides it when the row is empty.</summary>
	private void RepositBadge(GameObject badge, Dictionary<int, GameObject> shelfs)
	{
		if (badge == null)
		{
			return;
		}
		if (!shelfs.ContainsKey(0))
		{
			badge.SetActive(false);
			return;
		}
		badge.SetActive(true);
		badge.transform.parent = shelfs[0].transform;
		badge.transform.localPosition = BADGE_POSITION_OFFSET;
		badge.transform.localScale = Vector3.one;
	}

	/// <summary>Where mannequin index of count stands on its shelf: side by side around the middle.</summary>
	protected Vector3 GetDisplayPosition(int index, int count)
	{
		float x = (index - (count - 1) * 0.5f) * DISPLAY_SPACE;
		return new Vector3(x, DISPLAY_HEIGHT, -1f);
	}

	/// <summary>A mannequin in an outfit held in a hand shows the special pose mark.</summary>
	protected void SetWearMannequinSpecialPose(WearAccessoryInfo info, AccessoryMannequin mannequin)
	{
		if (HasSpecialPose(info))
		{
			mannequin.EnableSpecialPose();
		}
	}

	protected void SetWearMannequinSpecialPose(WearAccessoryInfo head, WearAccessoryInfo body, AccessoryMannequin mannequin)
	{
		if (HasSpecialPose(head) || HasSpecialPose(body))
		{
			mannequin.EnableSpecialPose();
		}
	}

	private static bool HasSpecialPose(WearAccessoryInfo info)
	{
		return info != null && info.AccessoryList.Exists(accessory => accessory.specificPartType != Accessory.SpecificPartType.None);
	}

	//-----------------------------------------------------------------------------------
	// Trying on
	//-----------------------------------------------------------------------------------
	/// <summary>True when the mannequin of that key has its outfit loaded (and can be tapped).</summary>
	protected bool CheckLoadComplete(string key)
	{
		AccessoryMannequin mannequin = FindMannequin(key);
		if (mannequin == null || mannequin.NormalCharacterAccessoryManager == null)
		{
			return false;
		}
		bool success;
		return mannequin.NormalCharacterAccessoryManager.IsLoadComplete(out success);
	}

	private AccessoryMannequin FindMannequin(string key)
	{
		AccessoryMannequin mannequin;
		if (m_CoordinateMannequins.TryGetValue(key, out mannequin)
			|| m_RecommendMannequins.TryGetValue(key, out mannequin)
			|| m_HeadMannequins.TryGetValue(key, out mannequin)
			|| m_BodyMannequins.TryGetValue(key, out mannequin))
		{
			return mannequin;
		}
		return null;
	}

	/// <summary>Tries the outfit on the figure in place of what covers the same places; tried on already, takes it off.</summary>
	protected void OnTapMannequin(WearAccessoryInfo info)
	{
		if (info == null)
		{
			return;
		}
		if (m_CachedWearingWear.ContainsKey(info.name))
		{
			m_CachedWearingWear.Remove(info.name);
			if (m_UICharacterAccessory != null)
			{
				m_UICharacterAccessory.UnsetAccessory(info.name);
			}
		}
		else
		{
			TryOn(info);
		}
		SyncFigure();
		Tutorial_BuyAccessoryShop.OnTapAccessoryMannequin(info);
	}

	/// <summary>Tries the set (a head and a body outfit) on the figure.</summary>
	protected void OnTapMannequin(WearAccessoryInfo head, WearAccessoryInfo body)
	{
		TryOn(head);
		TryOn(body);
		SyncFigure();
		Tutorial_BuyAccessoryShop.OnTapAccessoryMannequin(body);
	}

	private void TryOn(WearAccessoryInfo info)
	{
		AccessoryPart part = info.Part;
		foreach (var worn in m_CachedWearingWear.Values.ToList())
		{
			if ((worn.Part & part) != 0)
			{
				m_CachedWearingWear.Remove(worn.name);
			}
		}
		m_CachedWearingWear[info.name] = info;
		if (m_UICharacterAccessory != null)
		{
			m_UICharacterAccessory.UnSetSamePart(info);
			m_UICharacterAccessory.SetAccessories(info.AccessoryList, false);
		}
	}

	/// <summary>Shown again with the outfits of another cat (the copy dialog's pick) tried on in place of the figure's.</summary>
	public void CopyOutfit(List<WearAccessoryInfo> infos)
	{
		gameObject.SetActive(true);
		m_CachedWearingWear.Clear();
		if (m_UICharacterAccessory != null)
		{
			m_UICharacterAccessory.UnSetAccessoryAll();
		}
		foreach (WearAccessoryInfo info in infos)
		{
			TryOn(info);
		}
		SyncFigure();
		UpdateBuyButton(GetNotHavingWearAccessoryInfo(m_CachedWearingWear.Values.ToList()));
	}

	private void SyncFigure()
	{
		if (m_UICharacterAnime != null)
		{
			m_UICharacterAnime.SyncAccessoryAnime(true);
		}
	}

	/// <summary>The outfits of the list the player does not have yet.</summary>
	protected List<WearAccessoryInfo> GetNotHavingWearAccessoryInfo(List<WearAccessoryInfo> infos)
	{
		return infos.Where(info => info != null && PlayerController.GetItemCount(info.ToItemList()) <= 0).ToList();
	}

	/// <summary>The outfits of the list the player has.</summary>
	protected List<WearAccessoryInfo> GetHavingWearAccessoryInfo(List<WearAccessoryInfo> infos)
	{
		return infos.Where(info => info != null && PlayerController.GetItemCount(info.ToItemList()) > 0).ToList();
	}

	/// <summary>The OK button says buy while something tried on is not had yet, else change.</summary>
	protected void UpdateBuyButton(List<WearAccessoryInfo> buyTargets)
	{
		if (m_OKButtonText != null)
		{
			m_OKButtonText.SetTextByKeyString(buyTargets.Count > 0 ? "WEAR_UI_BUY" : "WEAR_UI_CHANGE");
		}
	}

	/// <summary>Dresses the cat in the outfits in place of what it wore.</summary>
	protected void SetAccessoryToGameCharacter(List<WearAccessoryInfo> infos)
	{
		if (m_GameCharacterAccessory == null)
		{
			return;
		}
		m_GameCharacterAccessory.UnSetAccessoryAll();
		foreach (WearAccessoryInfo info in infos)
		{
			m_GameCharacterAccessory.SetAccessories(info.AccessoryList, true);
		}
	}

	/// <summary>Nothing is left to do once every outfit on offer has been bought.</summary>
	protected void EmptyCallback()
	{
	}

	/// <summary>Logs the outfits tried on.</summary>
	protected void PrintLogCached()
	{
		Debug.Log("Accessory tried on: " + string.Join(", ", m_CachedWearingWear.Keys.ToArray()));
	}

	//-----------------------------------------------------------------------------------
	// Tutorial and scrolling
	//-----------------------------------------------------------------------------------
	/// <summary>The mannequin wearing only that outfit, or null while it is not laid out.</summary>
	public GameObject GetMannequinForTutorial(ItemList item)
	{
		AccessoryMannequin mannequin = FindMannequin(item.ToString());
		return (mannequin != null) ? mannequin.gameObject : null;
	}

	/// <summary>Where the tutorial's arrow stands over that mannequin, in the scroll object's space.</summary>
	public Vector3 GetTutorialArrowOffset(ItemList item)
	{
		GameObject mannequin = GetMannequinForTutorial(item);
		if (mannequin == null || m_ScrollObj == null)
		{
			return TUTORIAL_ARROW_OFFSET;
		}
		return m_ScrollObj.transform.InverseTransformPoint(mannequin.transform.position) + TUTORIAL_ARROW_OFFSET;
	}

	/// <summary>The arrow points straight down at the mannequin.</summary>
	public Quaternion GetTutorialArrowQuaternion(ItemList item)
	{
		return Quaternion.identity;
	}

	public GameObject GetOKButton()
	{
		return m_OKButton;
	}

	/// <summary>
	/// Scrolls until the point (world) is in the middle of the dialog, raised by yAdjust; touches
	/// wait meanwhile, and callback runs on arrival.
	/// </summary>
	protected void StartAutoScroll(Vector3 position, float yAdjust, Action callback)
	{
		if (m_ScrollObj == null)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		Transform scroll = m_ScrollObj.transform;
		float scaleY = (scroll.parent != null) ? Mathf.Max(Mathf.Abs(scroll.parent.lossyScale.y), 0.0001f) : 1f;
		m_AutoScrollTarget = scroll.localPosition.y + (transform.position.y - position.y) / scaleY + yAdjust;
		m_AutoScrollCallback = callback;
		m_IsAutoScrolling = true;
	}

	private void UpdateAutoScroll()
	{
		Transform scroll = m_ScrollObj != null ? m_ScrollObj.transform : null;
		if (scroll == null)
		{
			m_IsAutoScrolling = false;
			return;
		}
		Vector3 p = scroll.localPosition;
		float y = Mathf.Lerp(p.y, m_AutoScrollTarget, AUTO_SCROLL_RATE);
		if (Mathf.Abs(m_AutoScrollTarget - y) < 1f)
		{
			y = m_AutoScrollTarget;
		}
		scroll.localPosition = new Vector3(p.x, y, p.z);
		if (y != m_AutoScrollTarget)
		{
			return;
		}
		m_IsAutoScrolling = false;
		Action callback = m_AutoScrollCallback;
		m_AutoScrollCallback = null;
		if (callback != null)
		{
			callback();
		}
	}
}
