using UnityEngine;

/// <summary>
/// A flower bed: a seed is planted, grows for the seed's wait time (cats water it), and the
/// flower the seed drew is picked, counted in the flower dictionary and paid in experience.
/// </summary>
public class FlowerBedManager : MonoBehaviour
{
	public enum GrowState
	{
		NONE = -1,		// nothing planted
		GROWING,
		FINISH,			// the flower can be picked
	}

	private const long TICKS_PER_SECOND = 10000000;

	public GrowState m_GrowState = GrowState.NONE;
	public int m_FieldId;
	/// <summary>The seed planted.</summary>
	public ItemList m_GrowItem = ItemList.NONE;
	/// <summary>The flower the seed grows, drawn when it is planted.</summary>
	public ItemList m_FlowerItem = ItemList.NONE;
	/// <summary>When the seed was planted (GameController.GetNowTime), 0 when nothing is.</summary>
	public long m_PlantTime = 0;
	/// <summary>Seconds the seed needs, and seconds it has grown.</summary>
	public float m_GrowTime;
	public float m_ElapsedTime;
	/// <summary>Shows the bed's flower; hidden while nothing grows.</summary>
	public exSprite m_Texture;

	void Start()
	{
		// A bed restored from the save keeps growing from its plant time.
		if (m_PlantTime != 0 && m_GrowItem != ItemList.NONE)
		{
			m_GrowTime = GameController.GetItemParam(m_GrowItem).WaitTime;
			if (m_FlowerItem == ItemList.NONE)
			{
				m_FlowerItem = FlowerBedSettingsUtil.I.LotFlower(m_GrowItem);
			}
			m_GrowState = GrowState.GROWING;
			ShowFlower(false);
		}
	}

	void Update()
	{
		if (m_GrowState != GrowState.GROWING)
		{
			return;
		}
		m_ElapsedTime = GameController.GetDiffTime(m_PlantTime);
		if (m_ElapsedTime < 0f)
		{
			// A plant time in the future grows from now.
			m_PlantTime = GameController.GetNowTime();
			m_ElapsedTime = 0f;
		}
		if (m_ElapsedTime >= m_GrowTime)
		{
			m_GrowState = GrowState.FINISH;
			ShowFlower(true);
		}
	}

	void OnTap()
	{
		ObjectManager objManager = GetComponent<ObjectManager>();
		if (objManager != null && !objManager.IsFixed())
		{
			return;
		}
		switch (m_GrowState)
		{
		case GrowState.FINISH:
			Harvest();
			break;
		case GrowState.GROWING:
			OpenGrowMeter();
			break;
		}
	}

	/// <summary>Plants one of the seed the player has; false when none is had or the bed is in use.</summary>
	public bool Plant(ItemList seed)
	{
		if (m_GrowState != GrowState.NONE || seed == ItemList.NONE)
		{
			return false;
		}
		if (!PlayerController.AddItemCount(seed, -1))
		{
			return false;
		}
		m_GrowItem = seed;
		m_FlowerItem = FlowerBedSettingsUtil.I.LotFlower(seed);
		m_GrowTime = GameController.GetItemParam(seed).WaitTime;
		m_PlantTime = GameController.GetNowTime();
		m_ElapsedTime = 0f;
		m_GrowState = GrowState.GROWING;
		ShowFlower(false);
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Seeding, -1);
		CatController.FlowerBedGrow(transform.localPosition, seed);
		return true;
	}

	/// <summary>Picks the flower: it goes to the items and the dictionary, and a star pays its experience.</summary>
	public void Harvest()
	{
		if (m_GrowState != GrowState.FINISH)
		{
			return;
		}
		if (!PlayerController.AddItemCount(m_FlowerItem, 1))
		{
			return;
		}
		FlowerBedController.I.AddTotalCountDictionary(m_FlowerItem, 1);
		GameController.CreateExpStar(gameObject, m_FlowerItem);
		EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.PatchHarvesting, -1);
		m_GrowState = GrowState.NONE;
		m_GrowItem = ItemList.NONE;
		m_FlowerItem = ItemList.NONE;
		m_PlantTime = 0;
		m_ElapsedTime = 0f;
		ShowFlower(false);
	}

	/// <summary>Finishes the growing at once (time bought with rubies).</summary>
	public void SkipTime()
	{
		if (m_GrowState != GrowState.GROWING)
		{
			return;
		}
		m_PlantTime = GameController.GetNowTime() - (long)m_GrowTime * TICKS_PER_SECOND;
	}

	private void OpenGrowMeter()
	{
		GrowMeter meter = GrowMeter.sInstance;
		if (meter == null)
		{
			return;
		}
		meter.ResetManager();
		meter.m_FlowerBed = this;
		meter.transform.position = transform.position;
		meter.Apply(m_GrowItem, 1.0f);
		meter.CountFlag = true;
		meter.gameObject.SetActive(true);
	}

	private void ShowFlower(bool bloom)
	{
		if (m_Texture == null)
		{
			return;
		}
		m_Texture.gameObject.SetActive(m_GrowState != GrowState.NONE);
		if (m_GrowState != GrowState.NONE)
		{
			m_Texture.textureName = bloom ? m_FlowerItem.ToString() : m_GrowItem.ToString();
		}
	}
}
