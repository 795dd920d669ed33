using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touches on the island, read through the game camera: a tap taps the object under the finger
/// (cats, decorations, and the objects that answer OnTap); a drag pans the camera; two fingers
/// zoom; a long press on a placed object picks it up. While an object is being placed (moving
/// mode) dragging it moves it over the grid, and the assist buttons decide, cancel, store or turn it.
/// A tap on a field opens its popup, whose icon is dragged over the fields to harvest or plant them;
/// a tap on the idle explorer opens the tools' popup, whose tool dragged onto it starts a dig;
/// a tap on an empty flower bed opens the seeds' popup, whose seed dragged over the beds plants them;
/// the watering can on the meter of a tree waiting for water, dragged onto the trees, waters them.
/// Buttons and the screen's UI read their own touches.
/// </summary>
public class TouchController : MonoBehaviour
{
	private const float DRAG_START_PIXELS = 10.0f;
	private const float LONG_PRESS_TIME = 0.8f;
	private const float MIN_CAMERA_SIZE = 6.0f;
	private const float MAX_CAMERA_SIZE = 20.0f;
	/// <summary>How far (world units) the assist buttons sit below the footprint of the object being placed.</summary>
	private const float ASSIST_BELOW = 1.0f;

	public static TouchController sInstance = null;
	/// <summary>False while a dialog, a speech or a sequence holds the island's touches.</summary>
	public static bool m_TouchableFlag = true;

	public Camera m_GameCamera;
	public Camera m_UICamera;
	/// <summary>Follows the game camera's zoom; it draws the placing aids.</summary>
	public Camera m_TouchAssistCamera;

	[SerializeField]
	private FieldCautionText m_FieldCautionPrefab = null;
	/// <summary>The popup over a tapped field: its icons are named HARVEST (the sickle) or after a
	/// crop, and dragging one over the fields harvests or plants them (FieldManager.CheckType).</summary>
	[SerializeField]
	private GameObject m_FieldPopUp = null;
	/// <summary>The popup over the idle explorer: its icons are named after the digging tools.</summary>
	[SerializeField]
	private GameObject m_ExplorerPopUp = null;
	/// <summary>The popup over an empty flower bed: its icons are named after the flower seeds, and
	/// dragging one over the beds plants them (FlowerBedManager.Plant).</summary>
	[SerializeField]
	private GameObject m_FlowerBedPopUp = null;

	private static bool s_MovingMode = false;
	private static bool s_RubyPurchase = false;
	private static bool s_Touching = false;
	private static List<string> s_FacilityNames = null;

	private bool m_PurchaseFlag = false;
	private bool m_RepositFlag = false;
	private ObjectManager m_MovingObject = null;
	private GameObject m_HitObj = null;

	private bool m_Dragging = false;
	private bool m_DragObject = false;
	private bool m_LongPressed = false;
	private float m_PressTime = 0.0f;
	private Vector3 m_BeganScreenPos;
	private Vector3 m_LastScreenPos;
	private float m_PinchDistance = 0.0f;
	private string m_DragIcon = null;

	void Awake()
	{
		sInstance = this;
		if (m_GameCamera == null)
		{
			m_GameCamera = GameCamera.Get();
		}
		if (m_UICamera == null)
		{
			m_UICamera = UICamera.Get();
		}
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	/// <summary>The object the last touch began on.</summary>
	public GameObject HitObj
	{
		get { return m_HitObj; }
	}

	#region Flags

	public static void SetMovingModeFlag(bool flag)
	{
		s_MovingMode = flag;
	}

	public static bool GetMovingModeFlag()
	{
		return s_MovingMode;
	}

	/// <summary>The object being placed was bought with rubies.</summary>
	public static void SetRubyRubyPurchaseFlag(bool flag)
	{
		s_RubyPurchase = flag;
	}

	public static bool GetTouchingFlag()
	{
		return s_Touching;
	}

	public void SetPurchaseFlag(bool flag)
	{
		m_PurchaseFlag = flag;
	}

	public bool GetPurchaseFlag()
	{
		return m_PurchaseFlag;
	}

	public void SetRepositFlag(bool flag)
	{
		m_RepositFlag = flag;
	}

	public bool GetRepositFlag()
	{
		return m_RepositFlag;
	}

	public void SetMovingObject(ObjectManager obj)
	{
		m_MovingObject = obj;
		ObjectManager.m_MovingObject = obj;
	}

	#endregion

	#region Kinds of item

	/// <summary>The names of the processing facilities: buildings whose object is a facility.</summary>
	public static IEnumerable<string> facilityNames
	{
		get
		{
			if (s_FacilityNames == null && GameController.sInstance != null && GameController.sInstance.m_ItemList != null)
			{
				s_FacilityNames = new List<string>();
				foreach (ItemListParam.InnerClass param in GameController.sInstance.m_ItemList.Param)
				{
					string name = param.ObjectName.ToString();
					if (param.ShopType == ShopType.BUILDING && PrefabHas<ProcessingFacilityManager>(name))
					{
						s_FacilityNames.Add(name);
					}
				}
			}
			return (s_FacilityNames != null) ? s_FacilityNames : new List<string>();
		}
	}

	public static bool IsFacility(string itemName)
	{
		return PrefabHas<ProcessingFacilityManager>(itemName);
	}

	public static bool IsAmuse(string itemName)
	{
		return PrefabHas<AmuseBuildingManager>(itemName);
	}

	private static bool PrefabHas<T>(string itemName) where T : Component
	{
		if (GameController.sInstance == null || string.IsNullOrEmpty(itemName))
		{
			return false;
		}
		GameObject prefab = GameController.sInstance.GetItemPrefab(itemName);
		return prefab != null && prefab.GetComponent<T>() != null;
	}

	#endregion

	#region Placing

	/// <summary>The grid point of the cell under a world point, and its coordinate.</summary>
	public Vector3 CheckNearPoint(Vector3 position, out Vector2Int coord)
	{
		// A cell's own point lies in its middle in grid space (Position2NearCoord measures from
		// where the cats stand, two units to the left).
		Vector2 grid = MapController.sInstance.WorldPosition2GridPosition(position);
		coord = MapController.sInstance.ClampCoord(new Vector2Int(Mathf.FloorToInt(grid.x), Mathf.FloorToInt(grid.y)));
		return MapController.sInstance.GetPositionByCoord(coord);
	}

	/// <summary>
	/// Starts placing an object: bought now (purchase, with rubies when ruby), taken from the box
	/// (no earlier place) or picked up from the island.
	/// </summary>
	public void ItemDisposition(GameObject obj, bool purchase, bool ruby)
	{
		ObjectManager objManager = obj.GetComponent<ObjectManager>();
		if (objManager == null)
		{
			return;
		}
		SetMovingObject(objManager);
		m_PurchaseFlag = purchase;
		m_RepositFlag = !purchase && objManager.m_OldCoord == Vector2Int.minValue;
		s_RubyPurchase = ruby;
		SetMovingModeFlag(true);
		OpenObjectMoveAssist(objManager, purchase);
	}

	/// <summary>Puts the object being placed where it stands, when the ground there is free.</summary>
	public void OnPushDecideButton()
	{
		ObjectManager objManager = m_MovingObject;
		if (objManager == null)
		{
			return;
		}
		if (!MapController.sInstance.IsSpaced(objManager.m_Coord, objManager.EdgeLength(), objManager))
		{
			CreateFieldCaution(objManager.transform, GameString.GetString("FIELDCAUTION4"), Color.red);
			return;
		}
		objManager.SetOnMap(objManager.m_Coord);
		objManager.m_OldCoord = Vector2Int.minValue;
		if (m_PurchaseFlag)
		{
			Pay(objManager);
		}
		else if (m_RepositFlag)
		{
			// Set down again, it leaves the box.
			PlayerController.AddBoxItemList(objManager.m_Item, -1);
		}

		if (AssistButtons.sInstance != null)
		{
			AssistButtons.sInstance.ClearTargetObject();
		}
		CloseObjectMoveAssist();
		SetMovingObject(null);
		SetMovingModeFlag(false);
		m_PurchaseFlag = false;
		m_RepositFlag = false;
		s_RubyPurchase = false;
		GameController.sInstance.m_ConnectDecoPart.AllDecoPartCheck();
		GameController.sInstance.m_ConnectTileDecoPart.AllDecoPartCheck();
		AutoSave.SaveWhenNextFrame(true);
	}

	/// <summary>
	/// A bought object is paid for once it is set down (its price now counts it among its kind);
	/// a facility then starts being built.
	/// </summary>
	private static void Pay(ObjectManager objManager)
	{
		ItemList item = objManager.m_Item;
		int price = GameController.GetCoinPriceAfterFixed(item);
		if (price > 0 && PlayerController.AddMoney(-price))
		{
			PlayerController.AddDummyMoney(-price, true);
			WebRequest.sInstance.sendUseMoneyActionLog(price, item.ToString());
		}
		int catCoin = GameController.GetCatCoinPrice(item);
		if (catCoin > 0 && PlayerController.SubCatCoin(catCoin, ((int)item).ToString()))
		{
			PlayerController.AddDisplayCatCoin(-catCoin, true);
		}
		ProcessingFacilityManager facility = objManager.GetComponent<ProcessingFacilityManager>();
		if (facility != null)
		{
			facility.SetBuilding();
			CatController.Build(objManager.gameObject);
		}
	}

	/// <summary>Puts a picked up object back where it was and ends placing.</summary>
	public void ReturnOldPosithin(ObjectManager objManager)
	{
		if (objManager != null && objManager.m_OldCoord != Vector2Int.minValue)
		{
			objManager.SetOnMap(objManager.m_OldCoord);
			objManager.m_OldCoord = Vector2Int.minValue;
		}
		CloseObjectMoveAssist();
		SetMovingObject(null);
		SetMovingModeFlag(false);
		m_RepositFlag = false;
	}

	public void CloseObjectMoveAssist()
	{
		if (AssistButtons.sInstance != null)
		{
			AssistButtons.sInstance.gameObject.SetActive(false);
		}
	}

	private void OpenObjectMoveAssist(ObjectManager objManager, bool purchase)
	{
		AssistButtons assist = AssistButtons.sInstance;
		if (assist == null)
		{
			return;
		}
		assist.gameObject.SetActive(true);
		assist.SetTargetObject(objManager.gameObject);
		if (purchase)
		{
			assist.PurchasePattern();
		}
		else if (objManager.GetComponent<DecopartsManager>() != null)
		{
			assist.MoveDecoPattern();
		}
		else
		{
			assist.MoveNonDecoPattern();
		}
		FollowAssist(objManager);
	}

	/// <summary>Keeps the assist buttons under the object being placed.</summary>
	private void FollowAssist(ObjectManager objManager)
	{
		AssistButtons assist = AssistButtons.sInstance;
		Camera uiCamera = (m_UICamera != null) ? m_UICamera : UICamera.Get();
		Camera gameCamera = GameCameraOrMain();
		if (assist == null || uiCamera == null || gameCamera == null)
		{
			return;
		}
		// Below the footprint, clear of the object so that it can still be dragged.
		Vector3 screen = gameCamera.WorldToScreenPoint(objManager.transform.position + Vector3.down * (objManager.EdgeLength() + ASSIST_BELOW));
		Vector3 world = uiCamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0.0f));
		assist.transform.position = new Vector3(world.x, world.y, assist.transform.position.z);
	}

	/// <summary>Moves the object being placed to the grid point under a world point.</summary>
	private void MoveObjectTo(Vector3 world)
	{
		Vector2Int coord;
		Vector3 point = CheckNearPoint(world, out coord);
		m_MovingObject.m_Coord = coord;
		// As placed objects stand: one unit up, and lower rows in front.
		m_MovingObject.transform.localPosition = new Vector3(point.x, point.y - 1, point.y - 10);
		FollowAssist(m_MovingObject);
	}

	/// <summary>Lifts a placed object off the grid and starts moving it.</summary>
	private void PickUp(ObjectManager objManager)
	{
		if (!objManager.IsFixed())
		{
			return;
		}
		objManager.m_OldCoord = objManager.m_Coord;
		MapController.sInstance.SetObjectType(objManager.m_Coord, objManager.EdgeLength(), -1, objManager);
		ItemDisposition(objManager.gameObject, false, false);
	}

	#endregion

	/// <summary>A notice that rises over an object and fades away.</summary>
	public void CreateFieldCaution(Transform target, string text, Color color, int iconCount = -1, Vector3? position = null)
	{
		if (m_FieldCautionPrefab == null || target == null)
		{
			Debug.Log(text);
			return;
		}
		FieldCautionText caution = (FieldCautionText)Instantiate(m_FieldCautionPrefab);
		caution.transform.parent = target.parent;
		caution.transform.localScale = Vector3.one;
		caution.m_TextMeshHelper = caution.GetComponent<TextMeshHelper>();
		caution.SetParam(text, color, iconCount, position.HasValue ? position.Value : target.position);
	}

	void Update()
	{
		if (!m_TouchableFlag || Singleton<DialogManager>.I.ForefrontPanel != null || PanelManager.IsVisible())
		{
			s_Touching = false;
			m_Dragging = false;
			return;
		}

		if (Input.touchCount >= 2)
		{
			Pinch();
			return;
		}
		m_PinchDistance = 0.0f;

		TouchPhase phase;
		Vector3 position;
		if (!ReadTouch(out phase, out position))
		{
			return;
		}
		switch (phase)
		{
		case TouchPhase.Began:
			Began(position);
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			if (s_Touching)
			{
				Moved(position);
			}
			break;
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			if (s_Touching)
			{
				Ended(phase == TouchPhase.Ended);
			}
			break;
		}
	}

	private void Began(Vector3 position)
	{
		s_Touching = false;
		m_HitObj = null;
		// A touch on the screen's UI belongs to the UI.
		RaycastHit hit;
		Camera uiCamera = (m_UICamera != null) ? m_UICamera : UICamera.Get();
		if (uiCamera != null && Physics.Raycast(uiCamera.ScreenPointToRay(position), out hit) && UIController.IsUIObject(hit.transform))
		{
			if ((m_FieldPopUp != null && hit.transform.parent == m_FieldPopUp.transform)
			||	(m_ExplorerPopUp != null && hit.transform.parent == m_ExplorerPopUp.transform)
			||	(m_FlowerBedPopUp != null && hit.transform.parent == m_FlowerBedPopUp.transform))
			{
				m_DragIcon = hit.transform.name;
				s_Touching = true;
			}
			return;
		}
		CloseFieldPopUp();
		Camera camera = GameCameraOrMain();
		if (camera == null)
		{
			return;
		}
		s_Touching = true;
		m_Dragging = false;
		m_LongPressed = false;
		m_PressTime = 0.0f;
		m_BeganScreenPos = position;
		m_LastScreenPos = position;
		if (Physics.Raycast(camera.ScreenPointToRay(position), out hit))
		{
			m_HitObj = hit.transform.gameObject;
			// The watering can on a tree's meter is dragged onto the trees as a popup's icon.
			if (m_HitObj.name == "WateringCan" && GrowMeter.sInstance != null && m_HitObj.transform.parent == GrowMeter.sInstance.transform)
			{
				m_DragIcon = m_HitObj.name;
			}
		}
		// A touch beside them closes the facility panel and the grow meter too; one on the meter (a UI
		// part shown over the island) keeps it open for its button.
		if (m_HitObj == null || !UIController.IsUIObject(m_HitObj.transform))
		{
			UIController.AllPopUpClose();
		}
		// A finger on the object being placed takes it, though something (the broken bridge) stands in front.
		m_DragObject = s_MovingMode && m_MovingObject != null &&
			Array.Exists(Physics.RaycastAll(camera.ScreenPointToRay(position)), under => under.transform.IsChildOf(m_MovingObject.transform));
	}

	private void Moved(Vector3 position)
	{
		Camera camera = GameCameraOrMain();
		if (m_DragIcon != null)
		{
			DragIcon(camera, position);
			return;
		}
		if (!m_Dragging && Vector3.Distance(position, m_BeganScreenPos) > DRAG_START_PIXELS)
		{
			m_Dragging = true;
		}

		if (m_Dragging)
		{
			if (m_DragObject && m_MovingObject != null)
			{
				MoveObjectTo(camera.ScreenToWorldPoint(position));
			}
			else
			{
				// The island follows the finger.
				Vector3 delta = camera.ScreenToWorldPoint(m_LastScreenPos) - camera.ScreenToWorldPoint(position);
				camera.transform.position += new Vector3(delta.x, delta.y, 0.0f);
				if (s_MovingMode && m_MovingObject != null)
				{
					FollowAssist(m_MovingObject);
				}
			}
		}
		else if (!m_LongPressed && !s_MovingMode)
		{
			m_PressTime += Time.deltaTime;
			if (m_PressTime >= LONG_PRESS_TIME && m_HitObj != null)
			{
				ObjectManager objManager = m_HitObj.GetComponent<ObjectManager>();
				if (objManager != null && m_HitObj.GetComponent<ButtonManager>() == null)
				{
					m_LongPressed = true;
					PickUp(objManager);
				}
			}
		}
		m_LastScreenPos = position;
	}

	private void Ended(bool tapped)
	{
		s_Touching = false;
		if (m_DragIcon != null)
		{
			CloseFieldPopUp();
			return;
		}
		if (tapped && !m_Dragging && !m_LongPressed && m_HitObj != null && !s_MovingMode)
		{
			Tap(m_HitObj);
		}
		m_Dragging = false;
		m_DragObject = false;
	}

	/// <summary>Taps an object of the island; buttons take their taps themselves.</summary>
	private void Tap(GameObject obj)
	{
		if (obj.GetComponent<ButtonManager>() != null)
		{
			return;
		}
		Character chara = obj.GetComponent<Character>();
		if (chara != null)
		{
			chara.Tap();
			return;
		}
		DecopartsManager decoparts = obj.GetComponent<DecopartsManager>();
		if (decoparts != null)
		{
			if (decoparts.IsTapEnable())
			{
				decoparts.TapAction();
				decoparts.ResetTapInterval();
			}
			return;
		}
		FieldManager field = obj.GetComponent<FieldManager>();
		if (field != null)
		{
			OpenFieldPopUp(field);
		}
		ExplorerManager explorer = obj.GetComponent<ExplorerManager>();
		if (explorer != null && explorer.m_ExplorerState == ExplorerManager.ExplorerState.NONE)
		{
			OpenPopUp(m_ExplorerPopUp, explorer.transform);
		}
		FlowerBedManager flowerBed = obj.GetComponent<FlowerBedManager>();
		if (flowerBed != null && flowerBed.m_GrowState == FlowerBedManager.GrowState.NONE && m_FlowerBedPopUp != null)
		{
			// The seeds whose season and level are unlocked.
			HashSet<ItemList> seeds = FlowerBedSettingsUtil.I.FlowerSeedList;
			foreach (Transform icon in m_FlowerBedPopUp.transform)
			{
				icon.gameObject.SetActive(seeds.Contains(CropOf(icon.name)));
			}
			OpenPopUp(m_FlowerBedPopUp, flowerBed.transform);
		}
		obj.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
		if (obj.GetComponent<ObjectManager>() != null || obj.GetComponent<ExplorerManager>() != null)
		{
			GameController.SetCameraPositionDiff(obj.transform.position, obj.transform);
		}
	}

	/// <summary>Shows over a field the sickle when its crop is ripe, or the crops the player's level
	/// has unlocked when it is empty.</summary>
	private void OpenFieldPopUp(FieldManager field)
	{
		GrowMeter meter = GrowMeter.sInstance;
		if (meter != null && field.m_State == FieldManager.FieldState.GROWING)
		{
			// A growing field shows its meter, whose button ends the wait for rubies.
			meter.ResetManager();
			meter.Farm = field;
			meter.transform.position = field.transform.position;
			meter.Apply(field.m_GrowItem, 1.0f);
			meter.CountFlag = true;
			meter.gameObject.SetActive(true);
			return;
		}
		Camera uiCamera = (m_UICamera != null) ? m_UICamera : UICamera.Get();
		if (m_FieldPopUp == null || uiCamera == null || field.m_State == FieldManager.FieldState.GROWING)
		{
			return;
		}
		foreach (Transform icon in m_FieldPopUp.transform)
		{
			bool show = (icon.name == "HARVEST") ? field.m_State == FieldManager.FieldState.FINISH :
				field.m_State == FieldManager.FieldState.NONE && GameController.GetItemParam(CropOf(icon.name)).UnLockLevel <= PlayerController.GetLevel();
			icon.gameObject.SetActive(show);
		}
		OpenPopUp(m_FieldPopUp, field.transform);
	}

	/// <summary>Shows the popup on the screen over the island's object.</summary>
	private void OpenPopUp(GameObject popUp, Transform target)
	{
		Camera uiCamera = (m_UICamera != null) ? m_UICamera : UICamera.Get();
		if (popUp == null || uiCamera == null)
		{
			return;
		}
		Vector3 screen = GameCameraOrMain().WorldToScreenPoint(target.position);
		Vector3 world = uiCamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0.0f));
		popUp.transform.position = new Vector3(world.x, world.y, popUp.transform.position.z);
		popUp.SetActive(true);
	}

	private void CloseFieldPopUp()
	{
		m_DragIcon = null;
		if (m_FieldPopUp != null)
		{
			m_FieldPopUp.SetActive(false);
		}
		if (m_ExplorerPopUp != null)
		{
			m_ExplorerPopUp.SetActive(false);
		}
		if (m_FlowerBedPopUp != null)
		{
			m_FlowerBedPopUp.SetActive(false);
		}
	}

	/// <summary>The icon dragged over a field harvests it, or plants it while the player has the crop;
	/// a tool dragged onto the explorer starts a dig while the player has one; the watering can
	/// waters a tree.</summary>
	private void DragIcon(Camera camera, Vector3 position)
	{
		RaycastHit hit;
		if (camera == null || !Physics.Raycast(camera.ScreenPointToRay(position), out hit))
		{
			return;
		}
		if (m_ExplorerPopUp != null && m_ExplorerPopUp.activeSelf)
		{
			ExplorerManager explorer = hit.transform.GetComponent<ExplorerManager>();
			if (explorer != null && PlayerController.GetItemCount(CropOf(m_DragIcon)) > 0)
			{
				explorer.StartExploring(m_DragIcon);
			}
			return;
		}
		FlowerBedManager flowerBed = hit.transform.GetComponent<FlowerBedManager>();
		if (flowerBed != null && m_FlowerBedPopUp != null && m_FlowerBedPopUp.activeSelf)
		{
			flowerBed.Plant(CropOf(m_DragIcon));
			return;
		}
		TreeManager tree = hit.transform.GetComponent<TreeManager>();
		if (tree != null && m_DragIcon == "WateringCan")
		{
			tree.Water();
			return;
		}
		FieldManager field = hit.transform.GetComponent<FieldManager>();
		if (field != null && (m_DragIcon == "HARVEST" || PlayerController.GetItemCount(CropOf(m_DragIcon)) > 0))
		{
			field.CheckType(m_DragIcon);
		}
	}

	private static ItemList CropOf(string iconName)
	{
		return Enum.IsDefined(typeof(ItemList), iconName) ? (ItemList)Enum.Parse(typeof(ItemList), iconName) : ItemList.NONE;
	}

	private void Pinch()
	{
		Camera camera = GameCameraOrMain();
		if (camera == null)
		{
			return;
		}
		// A finger lifted ends the pinch and the touch: what fingers stay do not pan.
		if (IsLifted(Input.GetTouch(0)) || IsLifted(Input.GetTouch(1)))
		{
			s_Touching = false;
			return;
		}
		s_Touching = true;
		m_Dragging = true;
		float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
		if (m_PinchDistance > 0.0f && distance > 0.0f)
		{
			float size = Mathf.Clamp(camera.orthographicSize * m_PinchDistance / distance, MIN_CAMERA_SIZE, MAX_CAMERA_SIZE);
			camera.orthographicSize = size;
			if (m_TouchAssistCamera != null)
			{
				m_TouchAssistCamera.orthographicSize = size;
			}
			if (s_MovingMode && m_MovingObject != null)
			{
				FollowAssist(m_MovingObject);
			}
		}
		m_PinchDistance = distance;
	}

	private static bool IsLifted(Touch touch)
	{
		return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
	}

	private Camera GameCameraOrMain()
	{
		if (m_GameCamera != null)
		{
			return m_GameCamera;
		}
		return GameCamera.Get();
	}

	/// <summary>The first touch, or the left mouse button when nothing touches the screen.</summary>
	public static bool ReadTouch(out TouchPhase phase, out Vector3 position)
	{
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			phase = touch.phase;
			position = touch.position;
			return true;
		}
		position = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			phase = TouchPhase.Began;
			return true;
		}
		if (Input.GetMouseButtonUp(0))
		{
			phase = TouchPhase.Ended;
			return true;
		}
		if (Input.GetMouseButton(0))
		{
			phase = TouchPhase.Moved;
			return true;
		}
		phase = TouchPhase.Canceled;
		return false;
	}
}
