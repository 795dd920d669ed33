using UnityEngine;

/// <summary>
/// One animal of a pen (named after its item: CHICKEN, BEE, COW, PIG). Fed, it makes its product
/// over the product's wait time; the product is then gathered and the animal is hungry again.
/// m_Parent is its pen.
/// </summary>
public class AnimalManager : MonoBehaviour
{
	public enum AnimalState
	{
		NONE,		// hungry
		WAITING,	// fed, making its product
		FINISH,		// the product can be gathered
	}

	private const long TICKS_PER_SECOND = 10000000;

	public AnimalState m_State = AnimalState.NONE;
	public Transform m_Parent;
	/// <summary>When it was fed (GameController.GetNowTime), and the seconds since.</summary>
	public long m_FeedTime = 0;
	public float m_FixedTime;

	/// <summary>What the animal gives.</summary>
	public ItemList Product
	{
		get
		{
			switch (name.Replace("(Clone)", string.Empty))
			{
			case "CHICKEN":
				return ItemList.EGG;
			case "BEE":
				return ItemList.HONEY;
			case "COW":
				return ItemList.MILK;
			case "PIG":
				return ItemList.PORK;
			}
			return ItemList.NONE;
		}
	}

	/// <summary>Seconds the product takes.</summary>
	public float GrowTime
	{
		get
		{
			ItemListParam.InnerClass param = GameController.GetItemParam(Product);
			return (param != null) ? param.WaitTime : 0f;
		}
	}

	void Update()
	{
		if (m_State != AnimalState.WAITING)
		{
			return;
		}
		m_FixedTime = GameController.GetDiffTime(m_FeedTime);
		if (m_FixedTime < 0f)
		{
			m_FeedTime = GameController.GetNowTime();
			m_FixedTime = 0f;
		}
		if (m_FixedTime >= GrowTime)
		{
			m_State = AnimalState.FINISH;
			TutorialController.OnGrowth(this);
		}
	}

	void OnTap()
	{
		if (m_Parent != null)
		{
			m_Parent.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Feeds the hungry animal with the food its product is made from; false when there
	/// is not enough.</summary>
	public bool Feed()
	{
		if (m_State != AnimalState.NONE)
		{
			return false;
		}
		ItemListParam.InnerClass param = GameController.GetItemParam(Product);
		if (param != null && param.Material_0 != ItemList.NONE &&
			!PlayerController.AddItemCount(param.Material_0, -Mathf.Max(1, param.MaterialCount_0)))
		{
			return false;
		}
		m_State = AnimalState.WAITING;
		m_FeedTime = GameController.GetNowTime();
		m_FixedTime = 0f;
		return true;
	}

	/// <summary>Gathers the product; a star pays its experience.</summary>
	public bool Harvest()
	{
		if (m_State != AnimalState.FINISH || !PlayerController.AddItemCount(Product, 1))
		{
			return false;
		}
		GameController.CreateExpStar(gameObject, Product);
		m_State = AnimalState.NONE;
		m_FeedTime = 0;
		m_FixedTime = 0f;
		TutorialController.OnCompletionItem(Product);
		return true;
	}

	/// <summary>Ends the making at once (time bought with rubies).</summary>
	public void SkipTime()
	{
		if (m_State == AnimalState.WAITING)
		{
			m_FeedTime = GameController.GetNowTime() - (long)GrowTime * TICKS_PER_SECOND;
		}
	}
}
