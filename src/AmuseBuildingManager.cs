using UnityEngine;

/// <summary>
/// A building for the cats' amusement (the accessory shop). Bought, it is built once it is set
/// down, over its item's wait time, under its cover while cats hammer at it; then a tap opens it
/// (with ten times its experience) and from then on a tap opens the shop for a free cat. The save
/// data reads and gives back the build start and the pending opening.
/// </summary>
public class AmuseBuildingManager : MonoBehaviour
{
	private const string COVER_NAME = "BuildingCover";

	public float m_BuildingTime = 0f;
	public float m_BuildingFixedTime = 0f;
	/// <summary>When the building started (GameController.GetNowTime), 0 when none is under way.</summary>
	public long m_BuildingStartTime = 0;
	/// <summary>Built, waiting for its opening tap.</summary>
	public bool m_BuildingCompletionFlag = false;

	private bool m_BuildingFlag = false;
	private bool m_WaitPlacing = false;

	public bool IsBuilding
	{
		get { return m_BuildingFlag; }
	}

	public bool HasBuildingCompletion
	{
		get { return m_BuildingCompletionFlag; }
	}

	void Start()
	{
		if (m_BuildingStartTime != 0 && !m_BuildingCompletionFlag)
		{
			m_BuildingTime = WaitTime();
			m_BuildingFlag = true;
			SetCover(true);
			CatController.ResumeBuild(gameObject);
		}
		else if (m_BuildingCompletionFlag)
		{
			SetCover(true);
		}
	}

	private float WaitTime()
	{
		ObjectManager objManager = GetComponent<ObjectManager>();
		ItemListParam.InnerClass param = (objManager != null) ? GameController.GetItemParam(objManager.m_Item) : null;
		return (param != null) ? param.WaitTime : 0f;
	}

	/// <summary>Just bought: it goes under its cover and is built once it is set down.</summary>
	public void PurchaseSet()
	{
		m_WaitPlacing = true;
		m_BuildingCompletionFlag = false;
		SetCover(true);
	}

	void Update()
	{
		if (m_WaitPlacing)
		{
			ObjectManager objManager = GetComponent<ObjectManager>();
			if (objManager == null || objManager.IsFixed())
			{
				m_WaitPlacing = false;
				m_BuildingStartTime = GameController.GetNowTime();
				m_BuildingTime = WaitTime();
				m_BuildingFlag = true;
				CatController.Build(gameObject);
			}
			return;
		}
		if (!m_BuildingFlag)
		{
			return;
		}
		m_BuildingFixedTime = GameController.GetDiffTime(m_BuildingStartTime);
		if (m_BuildingFixedTime < 0f)
		{
			m_BuildingStartTime = GameController.GetNowTime();
			m_BuildingFixedTime = 0f;
		}
		if (m_BuildingFixedTime >= m_BuildingTime)
		{
			m_BuildingFlag = false;
			m_BuildingFixedTime = 0f;
			m_BuildingStartTime = 0;
			m_BuildingCompletionFlag = true;
		}
	}

	void OnTap()
	{
		if (m_BuildingCompletionFlag)
		{
			Open();
		}
		else if (m_BuildingFlag)
		{
			OpenGrowMeter();
		}
		else if (AccessoryUtil.IsShopReady())
		{
			AccessoryUtil.OpenAccessoryShopDialog(gameObject);
		}
	}

	/// <summary>The opening: the cover comes off and the building's experience (ten times its item's) is paid.</summary>
	private void Open()
	{
		m_BuildingCompletionFlag = false;
		SetCover(false);
		ObjectManager objManager = GetComponent<ObjectManager>();
		ItemListParam.InnerClass param = (objManager != null) ? GameController.GetItemParam(objManager.m_Item) : null;
		if (param != null)
		{
			PlayerController.AddExperience(param.ExperiencePoint * 10);
			PlayerController.AddDummyExperience(param.ExperiencePoint * 10);
		}
		if (GameController.sInstance.m_OpenEffectsPrefab != null)
		{
			GameObject effect = (GameObject)Instantiate(GameController.sInstance.m_OpenEffectsPrefab);
			effect.transform.position = transform.position;
			Destroy(effect, 3.0f);
		}
	}

	/// <summary>Ends the building at once (time bought with rubies).</summary>
	public void SkipTime()
	{
		if (m_BuildingFlag)
		{
			m_BuildingStartTime = GameController.GetNowTime() - (long)(m_BuildingTime * System.TimeSpan.TicksPerSecond);
		}
	}

	/// <summary>Under the cover only the cover shows.</summary>
	private void SetCover(bool covered)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive((child.name == COVER_NAME) == covered);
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
		meter.m_Amuse = this;
		meter.transform.position = transform.position;
		meter.CountFlag = true;
		meter.gameObject.SetActive(true);
	}
}
