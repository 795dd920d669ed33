using System;
using UnityEngine;

/// <summary>
/// A fruit tree (BANANATREE, APPLETREE ...): watered, it grows through two stages to bear its
/// fruit (the tree's name less "TREE"); picking the fruit sends it back to wait for water, and
/// after its last harvest the tree dies and can be cleared away.
/// </summary>
public class TreeManager : MonoBehaviour
{
	public enum TreeState
	{
		NONE,		// young, waiting for its first water
		WAIT,		// harvested, waiting for water
		Step2,		// growing
		Step3,		// growing, half way
		FINISH,		// the fruit can be picked
		DIE,		// withered after its last harvest
	}

	private const long TICKS_PER_SECOND = 10000000;
	/// <summary>Harvests a tree gives before it withers.</summary>
	public const int MAX_HARVEST_COUNT = 3;

	public TreeState m_State = TreeState.NONE;
	/// <summary>The fruit the tree bears.</summary>
	public ItemList m_GrowItem = ItemList.NONE;
	/// <summary>Fruits given at one harvest.</summary>
	public int m_FruitCount = 3;
	public int m_HarvestCount = 0;
	/// <summary>When it was last watered (GameController.GetNowTime), 0 when it is not growing.</summary>
	public long m_PlantTime = 0;
	/// <summary>Seconds a growth takes, and seconds grown.</summary>
	public float m_GrowTime;
	public float m_FixedTime;

	void Awake()
	{
		if (m_GrowItem == ItemList.NONE)
		{
			string fruit = name.Replace("(Clone)", string.Empty).Replace("TREE", string.Empty);
			if (Enum.IsDefined(typeof(ItemList), fruit))
			{
				m_GrowItem = (ItemList)Enum.Parse(typeof(ItemList), fruit);
			}
		}
	}

	void Start()
	{
		ItemListParam.InnerClass param = GameController.GetItemParam(m_GrowItem);
		if (param != null)
		{
			m_GrowTime = param.WaitTime;
		}
		ShowFruits(m_State == TreeState.FINISH);
	}

	void Update()
	{
		if (m_State != TreeState.Step2 && m_State != TreeState.Step3)
		{
			return;
		}
		m_FixedTime = GameController.GetDiffTime(m_PlantTime);
		if (m_FixedTime < 0f)
		{
			m_PlantTime = GameController.GetNowTime();
			m_FixedTime = 0f;
		}
		if (m_FixedTime >= m_GrowTime)
		{
			m_State = TreeState.FINISH;
			ShowFruits(true);
			TutorialController.OnGrowth(this);
		}
		else if (m_State == TreeState.Step2 && m_FixedTime >= m_GrowTime / 2f)
		{
			m_State = TreeState.Step3;
		}
	}

	void OnTap()
	{
		ObjectManager objManager = GetComponent<ObjectManager>();
		if (objManager != null && !objManager.IsFixed())
		{
			return;
		}
		switch (m_State)
		{
		case TreeState.FINISH:
			Harvest();
			break;
		case TreeState.DIE:
			if (objManager != null)
			{
				objManager.Destroy();
			}
			break;
		default:
			// A tree waiting for water shows its watering can on the meter.
			OpenGrowMeter();
			break;
		}
	}

	/// <summary>Starts a growth (the meter's watering can dragged onto the tree); cats come to water
	/// the trees of this kind.</summary>
	public void Water()
	{
		if (m_State != TreeState.NONE && m_State != TreeState.WAIT)
		{
			return;
		}
		m_State = TreeState.Step2;
		m_PlantTime = GameController.GetNowTime();
		m_FixedTime = 0f;
		TutorialController.OnTreeGrowStart(this);
		ObjectManager objManager = GetComponent<ObjectManager>();
		CatController.TreeGrow(transform.localPosition, (objManager != null) ? objManager.m_Item : m_GrowItem);
	}

	/// <summary>Picks the fruit; a star pays the experience.</summary>
	public void Harvest()
	{
		if (m_State != TreeState.FINISH || !PlayerController.AddItemCount(m_GrowItem, m_FruitCount))
		{
			return;
		}
		GameController.CreateExpStar(gameObject, m_GrowItem);
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchHarvesting, -1);
		m_HarvestCount++;
		m_State = (m_HarvestCount >= MAX_HARVEST_COUNT) ? TreeState.DIE : TreeState.WAIT;
		m_PlantTime = 0;
		m_FixedTime = 0f;
		ShowFruits(false);
	}

	/// <summary>Ends the growth at once (time bought with rubies).</summary>
	public void SkipTime()
	{
		if (m_State == TreeState.Step2 || m_State == TreeState.Step3)
		{
			m_PlantTime = GameController.GetNowTime() - (long)m_GrowTime * TICKS_PER_SECOND;
		}
	}

	private void ShowFruits(bool show)
	{
		foreach (FruitManager fruit in GetComponentsInChildren<FruitManager>(true))
		{
			fruit.gameObject.SetActive(show);
		}
	}

	private void OpenGrowMeter()
	{
		GrowMeter meter = GrowMeter.sInstance;
		if (meter == null)
		{
			return;
		}
		meter.ResetManager();
		meter.Tree = this;
		meter.transform.position = transform.position;
		meter.Apply(m_GrowItem, 1.0f);
		meter.CountFlag = true;
		meter.gameObject.SetActive(true);
	}
}
