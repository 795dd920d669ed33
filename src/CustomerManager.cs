using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The customers of the second island. They come by the cruise ship, one every arrival interval
/// while there is room for them (more as the ship grows), each with an order drawn for it; they
/// queue at the cat shop and go back aboard once served or sent away. The orders waiting, the
/// next arrival and the count of cleared orders are kept in the player's prefs.
/// </summary>
public class CustomerManager : MonoBehaviour
{
	private const string PREFS_KEY = "CustomerManager.SaveData";

	/// <summary>What is kept between sessions.</summary>
	[Serializable]
	public class SaveData
	{
		public List<OrderShopModel.CustomerData> orders = new List<OrderShopModel.CustomerData>();
		/// <summary>When the next customer comes (ticks).</summary>
		public long nextArrival;
		public int totalOrder;
		public List<Customer.CUSTOMER_ID> unlocked = new List<Customer.CUSTOMER_ID>();
		/// <summary>The customers that have come at least once.</summary>
		public List<Customer.CUSTOMER_ID> met = new List<Customer.CUSTOMER_ID>();
		public bool isSecondOrderLineUnlocked;
		public bool isCruiseShipUnlocked;
	}

	public static CustomerManager sInstance;

	/// <summary>True once the second island's own order line (ShopLineManager) is open.</summary>
	public bool m_IsSecondOrderLineUnlocked = false;

	/// <summary>The customer cat of a kind with no cat of its own.</summary>
	[SerializeField] private Customer m_CustomerPrefab;
	/// <summary>Where the customers are put (the map's characters).</summary>
	[SerializeField] private Transform m_CustomerBox;
	/// <summary>Where customers stand aboard, from the docked ship's position.</summary>
	[SerializeField] private Vector3 m_ShipDeckOffset = new Vector3(0f, 1.0f, 0f);
	/// <summary>Where they land when they get off, from the docked ship's position.</summary>
	[SerializeField] private Vector3 m_ShipFootOffset = new Vector3(2.0f, -1.0f, 0f);
	/// <summary>The way from the landing along the pier (map positions).</summary>
	[SerializeField] private Vector3[] m_PierRoute = new Vector3[0];
	/// <summary>The middle of the island, from where the customers join the line.</summary>
	[SerializeField] private Vector3 m_CenterParkPosition = new Vector3(-8.0f, -4.0f, 0f);
	/// <summary>Seconds between two customers' coming.</summary>
	[SerializeField] private float m_ArrivalInterval = 90.0f;
	/// <summary>Customers at once with the smallest ship; each larger ship adds m_CapacityPerShipLevel.</summary>
	[SerializeField] private int m_BaseCapacity = 3;
	[SerializeField] private int m_CapacityPerShipLevel = 2;

	private List<Customer> m_Customers = new List<Customer>();
	/// <summary>Orders whose customer has not come yet.</summary>
	private List<OrderShopModel.CustomerData> m_Queue = new List<OrderShopModel.CustomerData>();
	private SaveData m_SaveData = new SaveData();
	private CustomerLotController m_LotController = new CustomerLotController();
	private bool m_Lock;
	private bool m_Loaded;

	public CustomerLotController LotContoller
	{
		get { return m_LotController; }
	}

	/// <summary>Customers come only once the ship has been shown to the player.</summary>
	public bool IsCruiseShipUnlocked
	{
		get { return m_SaveData.isCruiseShipUnlocked || TutorialController.IsTutorialEnd("Island2_Opening1"); }
		set
		{
			if (m_SaveData.isCruiseShipUnlocked != value)
			{
				m_SaveData.isCruiseShipUnlocked = value;
				Save();
			}
		}
	}

	/// <summary>The customers on the island, from the first come.</summary>
	public static List<Customer> GetCustomerList()
	{
		if (sInstance == null)
		{
			return new List<Customer>();
		}
		sInstance.m_Customers.RemoveAll(customer => customer == null);
		return new List<Customer>(sInstance.m_Customers);
	}

	private void Awake()
	{
		sInstance = this;
		if (m_CustomerBox == null)
		{
			m_CustomerBox = transform;
		}
		Load();
	}

	private void OnDestroy()
	{
		if (sInstance == this)
		{
			Save();
			sInstance = null;
		}
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			Save();
		}
	}

	private void OnApplicationQuit()
	{
		Save();
	}

	//-----------------------------------------------------------------------------------
	// Save data
	//-----------------------------------------------------------------------------------
	private void Load()
	{
		m_SaveData = null;
		string json = PlayerPrefs.GetString(PREFS_KEY, string.Empty);
		if (!string.IsNullOrEmpty(json))
		{
			try
			{
				m_SaveData = JsonConvert.DeserializeObject<SaveData>(json);
			}
			catch (JsonException e)
			{
				Debug.LogWarning("Customer save data unreadable: " + e.Message);
			}
		}
		if (m_SaveData == null)
		{
			m_SaveData = new SaveData();
		}
		m_LotController.TotalOrder = m_SaveData.totalOrder;
		m_LotController.Unlocked = m_SaveData.unlocked;
		m_IsSecondOrderLineUnlocked = m_SaveData.isSecondOrderLineUnlocked;
	}

	/// <summary>Keeps the orders waiting, less leaving's: the state it was sent to starts only later.</summary>
	private void Save(Customer leaving = null)
	{
		var orders = new List<OrderShopModel.CustomerData>();
		foreach (var customer in m_Customers)
		{
			if (customer != null && customer != leaving && customer.Data != null && !IsLeaving(customer))
			{
				orders.Add(customer.Data);
			}
		}
		orders.AddRange(m_Queue);
		m_SaveData.orders = orders;
		m_SaveData.totalOrder = m_LotController.TotalOrder;
		m_SaveData.unlocked = m_LotController.Unlocked;
		m_SaveData.isSecondOrderLineUnlocked = m_IsSecondOrderLineUnlocked;
		PlayerPrefs.SetString(PREFS_KEY, JsonConvert.SerializeObject(m_SaveData));
	}

	/// <summary>The customers that were waiting come back, straight into line (on the second island).</summary>
	public void SaveDataLoad()
	{
		if (m_Loaded)
		{
			return;
		}
		m_Loaded = true;
		foreach (var data in m_SaveData.orders)
		{
			Customer customer = Spawn(data, false);
			if (customer == null)
			{
				continue;
			}
			if (GameController.GetBlankIsland2StackInfo(customer, true) < 0)
			{
				customer.transform.localPosition = CharacterStateBase.NormalizePosition(m_CenterParkPosition);
				customer.ChangeState(CharacterState.Customer_Wait);
			}
		}
		m_SaveData.orders.Clear();
		Save();
	}

	/// <summary>
	/// True when customers wait on the second island (asked from the first): some were left in
	/// line, or the time for the next one has come.
	/// </summary>
	public bool HasNewCustomer()
	{
		if (m_SaveData.orders.Count > 0 || m_Queue.Count > 0)
		{
			return true;
		}
		return IsCruiseShipUnlocked && TutorialController.IsTutorialEnd("Island2_Opening3")
			&& m_SaveData.nextArrival > 0 && GameController.GetNowTime() >= m_SaveData.nextArrival;
	}

	//-----------------------------------------------------------------------------------
	// Coming
	//-----------------------------------------------------------------------------------
	private void Update()
	{
		if (PlayerController.sInstance == null || !PlayerController.sInstance.IsSecondMap() || !m_Loaded)
		{
			return;
		}
		m_Customers.RemoveAll(customer => customer == null);
		if (m_Lock || !IsCruiseShipUnlocked || CruiseShipManager.sInstance == null || CruiseShipManager.sInstance.CurrentCruiseShip() == null)
		{
			return;
		}
		int present = CountStaying();
		if (m_Queue.Count > 0)
		{
			if (present < GetCapacity())
			{
				var data = m_Queue[0];
				m_Queue.RemoveAt(0);
				Spawn(data);
				Save();
			}
			return;
		}
		// Customers come by themselves once the island's opening is done.
		if (!TutorialController.IsTutorialEnd("Island2_Opening3") || present >= GetCapacity())
		{
			return;
		}
		long now = GameController.GetNowTime();
		if (m_SaveData.nextArrival <= 0)
		{
			m_SaveData.nextArrival = GameController.GetAfterTime(m_ArrivalInterval);
			return;
		}
		if (now < m_SaveData.nextArrival)
		{
			return;
		}
		m_SaveData.nextArrival = GameController.GetAfterTime(m_ArrivalInterval);
		var exclude = new List<Customer.CUSTOMER_ID>();
		foreach (var customer in m_Customers)
		{
			exclude.Add(customer.CustomerId);
		}
		Customer.CUSTOMER_ID customerId = m_LotController.LotCustomerId(exclude);
		if (customerId != Customer.CUSTOMER_ID.NONE)
		{
			GenerateCustomer(-1, customerId, -1, null, false);
		}
	}

	/// <summary>How many customers there may be at once, by the ship's size.</summary>
	private int GetCapacity()
	{
		int level = Mathf.Max(0, (int)MapController.GetCruiseShipLevel());
		int capacity = m_BaseCapacity + m_CapacityPerShipLevel * level;
		if (GameController.island2StackInfo != null)
		{
			capacity = Mathf.Min(capacity, GameController.island2StackInfo.Length);
		}
		return capacity;
	}

	private int CountStaying()
	{
		int count = 0;
		foreach (var customer in m_Customers)
		{
			if (customer != null && !IsLeaving(customer))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// An order for the customer: a drawn order when orderId is -1, drawn cat coins when nyanCoin
	/// is -1, drawn presents when none are given. Null when no order can be drawn.
	/// </summary>
	public OrderShopModel.CustomerData CreateOrder(int orderId, Customer.CUSTOMER_ID customerId, int nyanCoin, List<OrderShopModel.SpecialPresent> specialPresents, bool isOnline, string serif)
	{
		if (orderId < 0)
		{
			orderId = CustomerUtil.LotOrderId(customerId);
			if (orderId < 0)
			{
				return null;
			}
		}
		var data = new OrderShopModel.CustomerData();
		data.CustomerId = customerId;
		data.OrderId = orderId;
		data.NyanCoin = (nyanCoin < 0) ? CustomerUtil.LotNyanCoinCount(customerId, orderId) : nyanCoin;
		data.SpecialPresents = (specialPresents != null) ? specialPresents : OrderIsland1CharaManager.LotSpecialPresents();
		data.IsOnline = isOnline;
		data.Serif = (serif != null) ? serif : CustomerUtil.GetRandomSerif(customerId, orderId);
		return data;
	}

	/// <summary>A customer comes at once with the order (see CreateOrder); false when it cannot.</summary>
	public bool GenerateCustomer(int orderId, Customer.CUSTOMER_ID customerId, int nyanCoin, List<OrderShopModel.SpecialPresent> specialPresents, bool isOnline)
	{
		var data = CreateOrder(orderId, customerId, nyanCoin, specialPresents, isOnline, null);
		if (data == null)
		{
			return false;
		}
		bool spawned = Spawn(data) != null;
		Save();
		return spawned;
	}

	/// <summary>Makes an order and lets its customer come with the next ship.</summary>
	public OrderShopModel.CustomerData TutorialGenerateOrder(int orderId, Customer.CUSTOMER_ID customerId, int nyanCoin, List<OrderShopModel.SpecialPresent> specialPresents, bool isOnline, string serif)
	{
		var data = CreateOrder(orderId, customerId, nyanCoin, specialPresents, isOnline, serif);
		if (data != null)
		{
			m_LotController.Unlock(customerId);
			m_Queue.Add(data);
			Save();
		}
		return data;
	}

	/// <summary>The customer of an order made by TutorialGenerateOrder comes at once.</summary>
	public Customer TutorialGenerateCustomer(OrderShopModel.CustomerData data)
	{
		if (data == null)
		{
			return null;
		}
		m_Queue.Remove(data);
		Customer customer = Spawn(data);
		Save();
		return customer;
	}

	/// <summary>
	/// Puts the order's customer aboard the ship: a customer never met before shows itself with
	/// the new customer event, the others wait aboard to be welcomed (unless not aboard: those
	/// coming back into line).
	/// </summary>
	private Customer Spawn(OrderShopModel.CustomerData data, bool aboard = true)
	{
		CustomerCatSetting setting = GameController.sInstance != null ? GameController.sInstance.CustomerCatSetting : null;
		CustomerCatSetting.InnerClass param = (setting != null) ? setting.GetParam(data.CustomerId) : null;
		Customer prefab = (param != null && param.Prefab != null) ? param.Prefab : m_CustomerPrefab;
		if (prefab == null)
		{
			Debug.LogWarning("No customer cat for " + data.CustomerId);
			return null;
		}
		Customer customer = (Customer)Instantiate(prefab);
		customer.name = data.CustomerId.ToString();
		customer.transform.parent = m_CustomerBox;
		customer.transform.localScale = Vector3.one;
		customer.transform.localPosition = GetShipDeckPosition();
		customer.Data = data;
		if (param != null && customer.m_AccessoryManager != null)
		{
			foreach (string accessory in param.Accessories)
			{
				customer.m_AccessoryManager.SetWearAccessory(accessory);
			}
		}
		m_Customers.Add(customer);
		if (!m_SaveData.met.Contains(data.CustomerId))
		{
			customer.ChangeState(CharacterState.Customer_EventNewCustomerWait);
		}
		else if (aboard)
		{
			customer.ChangeState(CharacterState.Hide);
			Singleton<WelComeManager>.I.AddCustomer(customer);
		}
		return customer;
	}

	/// <summary>The customer has shown itself for the first time.</summary>
	public void SetMet(Customer.CUSTOMER_ID customerId)
	{
		if (!m_SaveData.met.Contains(customerId))
		{
			m_SaveData.met.Add(customerId);
			Save();
		}
	}

	//-----------------------------------------------------------------------------------
	// Orders
	//-----------------------------------------------------------------------------------
	/// <summary>The order of the customer first in line (or the first on the island), or null.</summary>
	public OrderShopModel.CustomerData CurrentCustomerData()
	{
		Customer first = null;
		foreach (var customer in m_Customers)
		{
			if (customer == null || customer.Data == null || IsLeaving(customer))
			{
				continue;
			}
			if (first == null)
			{
				first = customer;
				continue;
			}
			int index = customer.Island2StackInfoIndex;
			int firstIndex = first.Island2StackInfoIndex;
			if (index >= 0 && (firstIndex < 0 || index < firstIndex))
			{
				first = customer;
			}
		}
		return (first != null) ? first.Data : null;
	}

	/// <summary>The customer of that kind on the island (not leaving), or null.</summary>
	public Customer GetCustomerID(Customer.CUSTOMER_ID customerId)
	{
		foreach (var customer in m_Customers)
		{
			if (customer != null && customer.CustomerId == customerId && !IsLeaving(customer))
			{
				return customer;
			}
		}
		return null;
	}

	/// <summary>The customer's order is served: it counts in the book and the customer leaves glad.</summary>
	public void ClearOrder(Customer customer)
	{
		if (customer == null)
		{
			return;
		}
		m_LotController.AddOrderCount();
		if (CustomerBookManager.sInstance != null)
		{
			CustomerBookManager.sInstance.AddClearOrderCount(customer.CustomerId);
		}
		customer.ChangeState(CharacterState.Customer_OrderSuccess);
		Save(customer);
	}

	/// <summary>The customer is sent away without its order.</summary>
	public void CancelOrder(Customer customer)
	{
		if (customer == null)
		{
			return;
		}
		customer.ChangeState(CharacterState.Customer_OrderCancel);
		Save(customer);
	}

	/// <summary>Every customer in line is sent away.</summary>
	public void ByeByeAllCat()
	{
		foreach (var customer in GetCustomerList())
		{
			if (!IsLeaving(customer))
			{
				CancelOrder(customer);
			}
		}
	}

	/// <summary>True once the customer is on its way back to the ship (or aboard).</summary>
	public static bool IsLeaving(Customer customer)
	{
		switch (customer.State)
		{
		case CharacterState.Customer_OrderSuccess:
		case CharacterState.Customer_OrderCancel:
		case CharacterState.Customer_Walk:
		case CharacterState.Customer_CruiseShipIn:
		case CharacterState.Customer_CruiseShipInJump:
		case CharacterState.Customer_CruiseShipInWait:
			return true;
		}
		return false;
	}

	//-----------------------------------------------------------------------------------
	// The ship
	//-----------------------------------------------------------------------------------
	/// <summary>While locked (the ship is being extended) no customer comes nor leaves with the ship.</summary>
	public void SetLock(bool isLock)
	{
		m_Lock = isLock;
	}

	public bool IsLock()
	{
		return m_Lock;
	}

	/// <summary>True while a customer jumps aboard.</summary>
	public bool CheckCruiseShipInJump()
	{
		foreach (var customer in m_Customers)
		{
			if (customer != null && customer.State == CharacterState.Customer_CruiseShipInJump)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>The customers waiting aboard to sail leave now.</summary>
	public void ApplyCruiseShipInWait()
	{
		foreach (var customer in GetCustomerList())
		{
			if (customer.State == CharacterState.Customer_CruiseShipInWait)
			{
				RemoveCustomer(customer);
			}
		}
	}

	/// <summary>The customer has sailed away.</summary>
	public void RemoveCustomer(Customer customer)
	{
		if (customer == null)
		{
			return;
		}
		GameController.ReleaseIsland2StackInfo(customer);
		m_Customers.Remove(customer);
		customer.Destroy();
		Save();
	}

	/// <summary>Where customers stand aboard the docked ship.</summary>
	public Vector3 GetShipDeckPosition()
	{
		return CharacterStateBase.NormalizePosition(GetDockPosition() + m_ShipDeckOffset);
	}

	/// <summary>Where customers land on getting off.</summary>
	public Vector3 GetShipFootPosition()
	{
		return CharacterStateBase.NormalizePosition(GetDockPosition() + m_ShipFootOffset);
	}

	/// <summary>The way along the pier from the landing.</summary>
	public Vector3[] GetPierRoute()
	{
		var route = new Vector3[m_PierRoute.Length];
		for (int i = 0; i < route.Length; i++)
		{
			route[i] = CharacterStateBase.NormalizePosition(m_PierRoute[i]);
		}
		return route;
	}

	public Vector3 GetCenterParkPosition()
	{
		return CharacterStateBase.NormalizePosition(m_CenterParkPosition);
	}

	/// <summary>The docked ship's position in the customers' space.</summary>
	private Vector3 GetDockPosition()
	{
		if (CruiseShipManager.sInstance == null)
		{
			return Vector3.zero;
		}
		Vector3 world = CruiseShipManager.sInstance.GetCruiseEndPosition();
		return (m_CustomerBox != null) ? m_CustomerBox.InverseTransformPoint(world) : world;
	}
}
