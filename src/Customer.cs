using UnityEngine;

/// <summary>
/// A customer cat of the second island. It comes by the cruise ship with its order
/// (OrderShopModel.CustomerData), queues at the cat shop, and goes back aboard once served or
/// sent away. Its behaviour is the Customer_* states.
/// </summary>
public class Customer : Character
{
	/// <summary>Every kind of customer; the number is the key of its record in the customer book.</summary>
	public enum CUSTOMER_ID
	{
		NONE = 0,
		PATTERN001 = 1,
		PATTERN002,
		PATTERN003,
		PATTERN004,
		PATTERN005,
		PATTERN006,
		PATTERN007,
		PATTERN008,
		PATTERN009,
		PATTERN010,
		PATTERN011,
		PATTERN012,
		PATTERN013,
		PATTERN014,
		PATTERN015,
		PATTERN016,
		PATTERN017,
		PATTERN018,
		PATTERN019,
		PATTERN020,
		/// <summary>Celebrities: rare guests that come only after being unlocked.</summary>
		CELEB001 = 101,
		CELEB002,
		CELEB003,
		/// <summary>Rare customers.</summary>
		RARE001 = 201,
		RARE002,
		RARE003,
	}

	/// <summary>What an item is to a customer, which picks what the customer says of an order.</summary>
	public enum SERIF_GENRE
	{
		NONE = 0,
		FOOD,
		DRINK,
		SWEETS,
		VEGETABLE,
		FRUIT,
		FISH,
		FLOWER,
		GOODS,
	}

	private OrderShopModel.CustomerData m_Data;
	private int m_Island2StackInfoIndex = -1;

	/// <summary>The order the customer came with.</summary>
	public OrderShopModel.CustomerData Data
	{
		get { return m_Data; }
		set { m_Data = value; }
	}

	public CUSTOMER_ID CustomerId
	{
		get { return (m_Data != null) ? m_Data.CustomerId : CUSTOMER_ID.NONE; }
	}

	/// <summary>The waiting slot held (GameController.island2StackInfo), -1 for none; 0 is at the counter.</summary>
	public int Island2StackInfoIndex
	{
		get { return m_Island2StackInfoIndex; }
		set { m_Island2StackInfoIndex = value; }
	}

	public CharacterAnimeManager animeManager
	{
		get { return AnimeManager; }
	}

	/// <summary>Puts the customer on the walk position of the map cell.</summary>
	public void SetPositionByCoord(Vector2Int coord)
	{
		if (MapController.sInstance != null)
		{
			transform.localPosition = MapController.sInstance.GetCharaWalkPositionByCoord(coord);
		}
	}

	/// <summary>True while the customer stands at the counter, ready to hand over its order.</summary>
	public bool CheckOrder()
	{
		return State == CharacterState.Customer_WaitLine;
	}

	/// <summary>The waiting slot held, or null.</summary>
	public GameController.Island2StackInfo GetStackInfo()
	{
		var slots = GameController.island2StackInfo;
		if (slots == null || m_Island2StackInfoIndex < 0 || m_Island2StackInfoIndex >= slots.Length)
		{
			return null;
		}
		return slots[m_Island2StackInfoIndex];
	}
}
