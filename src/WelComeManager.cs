using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The welcome of the customers the cruise ship brings: they wait aboard while some of the
/// island's free cats gather at the foot of the pier, then get off one by one past the cats,
/// who rejoice at each, and the cats go back to their walk.
/// </summary>
public class WelComeManager : Singleton<WelComeManager>
{
	private enum Phase
	{
		IDLE,
		GATHER,
		RELEASE,
	}

	/// <summary>Cats that welcome at most.</summary>
	private const int MAX_CATS = 3;
	/// <summary>Seconds the customers wait for the cats to gather at most.</summary>
	private const float GATHER_TIMEOUT = 15.0f;
	/// <summary>Seconds between two customers getting off.</summary>
	private const float RELEASE_INTERVAL = 1.5f;
	/// <summary>Distance between the cats standing in the welcome row.</summary>
	private const float ROW_SPACE = 1.0f;
	/// <summary>The row stands this far aside of the pier's end.</summary>
	private static readonly Vector3 ROW_OFFSET = new Vector3(-1.5f, -1.0f, 0f);

	private List<Customer> m_Aboard = new List<Customer>();
	private List<Character> m_Cats = new List<Character>();
	private Phase m_Phase = Phase.IDLE;
	private float m_Time;
	private int m_WelcomeCount;

	/// <summary>Customers got off so far; a waiting cat rejoices whenever it grows.</summary>
	public int WelcomeCount
	{
		get { return m_WelcomeCount; }
	}

	/// <summary>True while customers wait aboard to be welcomed.</summary>
	public bool IsReady()
	{
		m_Aboard.RemoveAll(customer => customer == null);
		return m_Aboard.Count > 0;
	}

	/// <summary>A customer waits aboard (hidden) for its welcome.</summary>
	public void AddCustomer(Customer customer)
	{
		if (customer != null && !m_Aboard.Contains(customer))
		{
			m_Aboard.Add(customer);
		}
	}

	/// <summary>Where the cat of place index in the welcome row stands.</summary>
	public Vector3 GetStandPosition(int index)
	{
		Vector3 end = Vector3.zero;
		CustomerManager manager = CustomerManager.sInstance;
		if (manager != null)
		{
			Vector3[] pier = manager.GetPierRoute();
			end = (pier.Length > 0) ? pier[pier.Length - 1] : manager.GetShipFootPosition();
		}
		return CharacterStateBase.NormalizePosition(end + ROW_OFFSET + new Vector3(-ROW_SPACE * index, -ROW_SPACE * 0.5f * index, 0f));
	}

	/// <summary>Where the welcoming cats look: the ship.</summary>
	public Vector3 GetLookPosition()
	{
		return CustomerManager.sInstance != null ? CustomerManager.sInstance.GetShipDeckPosition() : Vector3.zero;
	}

	private void Update()
	{
		m_Aboard.RemoveAll(customer => customer == null);
		m_Cats.RemoveAll(cat => cat == null);
		CustomerManager manager = CustomerManager.sInstance;
		switch (m_Phase)
		{
		case Phase.IDLE:
			if (m_Aboard.Count == 0 || manager == null || manager.IsLock())
			{
				return;
			}
			if (CatController.sInstance != null)
			{
				Character[] cats = CatController.GetFreeWalkCat(MAX_CATS);
				for (int i = 0; i < cats.Length; i++)
				{
					if (cats[i] is Customer)
					{
						continue;
					}
					m_Cats.Add(cats[i]);
					cats[i].ChangeState(CharacterState.WelCome_GotoBridge, m_Cats.Count - 1);
				}
			}
			m_Phase = Phase.GATHER;
			m_Time = 0f;
			break;
		case Phase.GATHER:
			m_Time += Time.deltaTime;
			if (m_Time >= GATHER_TIMEOUT || m_Cats.TrueForAll(cat => cat.State == CharacterState.WelCome_Wait))
			{
				m_Phase = Phase.RELEASE;
				m_Time = RELEASE_INTERVAL;
			}
			break;
		case Phase.RELEASE:
			if (manager != null && manager.IsLock())
			{
				return;
			}
			m_Time += Time.deltaTime;
			if (m_Time < RELEASE_INTERVAL)
			{
				return;
			}
			m_Time = 0f;
			if (m_Aboard.Count > 0)
			{
				Customer customer = m_Aboard[0];
				m_Aboard.RemoveAt(0);
				customer.ChangeState(CharacterState.Customer_CruiseShipGo);
				if (m_Cats.Count > 0 && CustomerBookManager.sInstance != null)
				{
					CustomerBookManager.sInstance.AddWelcomeOrderCount(customer.CustomerId);
				}
				m_WelcomeCount++;
				return;
			}
			foreach (var cat in m_Cats)
			{
				cat.ChangeState(CharacterState.WelCome_End);
			}
			m_Cats.Clear();
			m_Phase = Phase.IDLE;
			break;
		}
	}
}
